/*
 * Describes one avatar row and whether the player has unlocked it; CrateInstance reads the row and
 * sets the lock from the price.
 */
namespace APP
{
    /// <summary>
    /// HeadPortrait表的一行：头像，免费头像默认解锁，其它要购买
    /// </summary>
    public class IconInfo
    {
        public int nIconID;
        public string strIconName;
        public int nPrice;
        protected bool m_bLocked;

        public void ClearState()
        {
            // Priced icons start locked and free ones (price 0 or less) start unlocked; calling
            // this again relocks an icon that was unlocked.
            m_bLocked = nPrice > 0;
        }

        public bool IsLocked()
        {
            return m_bLocked;
        }

        public void UnlockIcon()
        {
            m_bLocked = false;
        }

        public static IconInfo CrateInstance(GameDataTableParser p, int nRow)
        {
            IconInfo pInfo = new IconInfo();
            pInfo.nIconID = int.Parse(p.getItem("id", nRow));
            pInfo.strIconName = p.getItem("Name", nRow);
            pInfo.nPrice = int.Parse(p.getItem("Price", nRow));
            pInfo.ClearState();
            return pInfo;
        }
    }
}
