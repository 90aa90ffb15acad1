/*
 * One required upgrade item with its needed count and the owned count, which is read once at
 * construction and not refreshed afterward.
 */
namespace APP
{
    /// <summary>
    /// 升级/解锁要消耗的一项：物品，已有数量，需要数量
    /// </summary>
    public class ItemUpgradeObj
    {
        public IKartMaterial pMaterial;
        public int nCollectedCnt;
        public int nTargetCnt;

        public ItemUpgradeObj(IKartMaterial pMaterial, int nTargetCnt)
        {
            this.pMaterial = pMaterial;
            this.nTargetCnt = nTargetCnt;
            nCollectedCnt = AppConfig.g_pInfo.GetMaterialCount(pMaterial.TypeID);
        }
    }
}
