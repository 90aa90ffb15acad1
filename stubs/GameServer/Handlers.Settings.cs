// Stand-in for the game's servers: the settings' requests, exchange codes (11033) and feedback (11053).
using System;

namespace GameServer
{
    public partial class Handlers
    {
        /// <summary>Seconds before the same player's next feedback is taken.</summary>
        const int ADVICE_INTERVAL = 600;

        void RegisterSettings()
        {
            Register(11033, ApplyCoupon);
            Register(11053, AdviceMsg);
        }

        /// <summary>11033 (a code) → 11034 [1, n, n × (id, cnt)] and the 11029 push of the rewards; a used or unknown
        /// code → 11034 [0, the reason].</summary>
        void ApplyCoupon(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strCode = pRequest.ReadUTF8String();
            PlayerState p = m_pServer.State;
            Coupon pCoupon = p.Coupons.Find(c => c.Code == strCode);
            string strError = pCoupon == null ? "兑换码不存在" : pCoupon.Used ? "兑换码已被使用" : null;
            Records.Changed eChanged = Records.Changed.None;
            using (var ms = new MemoryStream_LittleEndian())
            {
                Records.WriteBool(ms, strError == null);
                if (strError == null)
                {
                    pCoupon.Used = true;
                    ms.WriteByte((byte)pCoupon.Rewards.Count);
                    foreach (IdCnt r in pCoupon.Rewards)
                    {
                        ms.WriteInt(r.Id);
                        ms.WriteInt(r.Cnt);
                        eChanged |= p.Give(r.Id, r.Cnt);
                    }
                }
                else
                    ms.WriteUTF8String(strError);
                pSession.Send(11034, ms.ToArray());
            }
            if (strError == null)
                pSession.Send(11029, Records.AssetsChanged(p, eChanged));
        }

        /// <summary>11053 (the text) → 11054 [int16 1] when it is kept, [0] when the last one came less than ten minutes ago.</summary>
        void AdviceMsg(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            string strText = pRequest.ReadUTF8String();
            PlayerState p = m_pServer.State;
            long nNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            bool bOk = p.Advices.Count == 0 || nNow - p.Advices[p.Advices.Count - 1].Time >= ADVICE_INTERVAL;
            if (bOk)
                p.Advices.Add(new Advice { Text = strText, Time = nNow });
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteShort((short)(bOk ? 1 : 0));
                pSession.Send(11054, ms.ToArray());
            }
        }
    }
}
