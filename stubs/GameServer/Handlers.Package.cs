// Stand-in for the game's servers: buying with diamonds from the diamond store (C5GoldExchangenew), such as the
// large exchange gift package. Cash items are paid through the pay SDK, which sends nothing off Android.
using System.IO;
using APP;

namespace GameServer
{
    public partial class Handlers
    {
        ChargeItem[] m_pDiamondStore;

        void RegisterPackage()
        {
            Register(11057, ChargeStoreDiamond);
        }

        /// <summary>The diamond store as the client reads it from the config bundle.</summary>
        ChargeItem[] DiamondStore()
        {
            if (m_pDiamondStore == null)
            {
                int nLine;
                using (GameDataTableParser p = ConfigTable("dt_cfg2", "C5GoldExchangenew", out nLine))
                    m_pDiamondStore = ChargeItem.ParseTable_DiamondStore(p, nLine);
            }
            return m_pDiamondStore;
        }

        /// <summary>11057 (byte item id) → 11058 [item id, ok]; when the diamonds were enough, they are spent, the
        /// produce and the bonus given, and the 11029 push follows.</summary>
        void ChargeStoreDiamond(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nId = pRequest.ReadByte();
            PlayerState p = m_pServer.State;
            ChargeItem pItem = System.Array.Find(DiamondStore(), c => c.TypeID == nId);
            bool bOk = pItem != null && pItem.consumeItem.nID == IKartMaterial.PrefabTypeID_Diamond && p.Money.Diamonds >= pItem.consumeItem.nCnt;
            Records.Changed eChanged = Records.Changed.None;
            if (bOk)
            {
                p.Money.Diamonds -= pItem.consumeItem.nCnt;
                foreach (IDCntPair produce in pItem.produceItem)
                    eChanged |= p.Give(produce.nID, produce.nCnt);
                if (pItem.extBonusItem.nCnt > 0)
                    eChanged |= p.Give(pItem.extBonusItem.nID, pItem.extBonusItem.nCnt);
            }
            pSession.Send(11058, new byte[] { (byte)nId, (byte)(bOk ? 1 : 0) });
            if (bOk)
                pSession.Send(11029, Records.AssetsChanged(p, eChanged));
        }
    }
}
