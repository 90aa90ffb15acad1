// Stand-in for the game's servers: the activities (lottery, lucky wheel, online-time coins, recharge rewards) and the
// shop's exchange of diamonds for coins, answered from the player state and the game's own tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using APP;

namespace GameServer
{
    public partial class Handlers
    {
        readonly Random m_pRandom = new Random();

        void RegisterActivity()
        {
            Register(11035, BuyLottery);
            Register(11110, SpinWheel);
            Register(11146, GetOnLineReward);
            Register(15002, GetRechargeReward);
            m_lstLoginPushes.Add(PushActivities);
        }

        /// <summary>The rows of a table of dt_cfg2, as the client reads them.</summary>
        List<Func<string, string>> ReadTable(string strName)
        {
            var lstRows = new List<Func<string, string>>();
            int nLine;
            GameDataTableParser p = ConfigTable("dt_cfg2", strName, out nLine);
            for (int i = 0; i < nLine; i++)
            {
                int nRow = i;
                lstRows.Add(strCol => p.getItem(strCol, nRow));
            }
            return lstRows;
        }

        /// <summary>A table cell "id,count#id,count".</summary>
        static IDCntPair[] Pairs(string strCell)
        {
            return strCell.Split(CfgStrSeparator.g_strHash, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Split(CfgStrSeparator.g_strComma)).Select(a => new IDCntPair(int.Parse(a[0]), int.Parse(a[1]))).ToArray();
        }

        /// <summary>Takes the price in coins or diamonds; false when the player has too few.</summary>
        static bool Pay(PlayerState p, IDCntPair price)
        {
            int nHave = price.nID == IKartMaterial.PrefabTypeID_Coin ? p.Money.Coins
                : price.nID == IKartMaterial.PrefabTypeID_Diamond ? p.Money.Diamonds : 0;
            if (nHave < price.nCnt)
                return false;
            p.Give(price.nID, -price.nCnt);
            return true;
        }

        /// <summary>After the login: the activity toggles 11143, the online-time coins 11145, the recharge state 15001, whether
        /// the first-charge package was bought 15005.</summary>
        void PushActivities(Session pSession)
        {
            PlayerState p = m_pServer.State;
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(p.Activities.Count);
                foreach (Activity a in p.Activities)
                {
                    ms.WriteInt(a.TypeId);
                    ms.WriteUTF8String(a.Name);
                    ms.WriteUTF8String(a.OpenTime);
                    ms.WriteUTF8String(a.CloseTime);
                    Records.WriteBool(ms, a.Open);
                    if (a.Open)
                    {
                        ms.WriteUTF8String(a.Ext1);
                        ms.WriteUTF8String(a.Ext2);
                        ms.WriteUTF8String(a.Ext3);
                    }
                }
                pSession.Send(11143, ms.ToArray());
            }
            pSession.Send(11145, OnLineState(p));
            pSession.Send(15001, RechargeState(p));
            pSession.Send(15005, new byte[] { (byte)(p.Recharge.FirstPackageBought ? 1 : 0) });
        }

        /// <summary>11145: more to come, the index of the next, the seconds until it is ready, the coins of each.</summary>
        static byte[] OnLineState(PlayerState p)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                Records.WriteBool(ms, p.OnLine.Taken < p.OnLine.Rewards.Count);
                ms.WriteByte((byte)p.OnLine.Taken);
                ms.WriteInt((int)Math.Max(0, p.OnLine.ReadyAt - DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
                ms.WriteUTF8String(string.Join("|", p.OnLine.Rewards));
                return ms.ToArray();
            }
        }

        /// <summary>15001: the recharge sum, the cumulative ids fetched, the single ids fetched, the single ids fetchable.</summary>
        static byte[] RechargeState(PlayerState p)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(p.Recharge.Total);
                foreach (List<int> lst in new[] { p.Recharge.CumulativeFetched, p.Recharge.SingleFetched, p.Recharge.SingleCanGet })
                {
                    ms.WriteByte((byte)lst.Count);
                    foreach (int nId in lst)
                        ms.WriteByte((byte)nId);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 11035 [lottery type+1, draws, free] → 11036 [ok, type+1, draws, next free time, rewards] and the 11029 push.
        /// A free draw uses a free count, else the LuckDraw price is paid; each LuckCnt-th draw gives the LuckReward,
        /// the others one of the Rewards at random.
        /// </summary>
        void BuyLottery(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nOrder = pRequest.ReadByte() - 1;
            int nCnt = pRequest.ReadByte();
            bool bFree = pRequest.ReadByte() == 1;
            PlayerState p = m_pServer.State;
            Func<string, string> pRow = ReadTable("LuckDraw").Find(r => r("Type") == nOrder.ToString());

            bool bOk = pRow != null && nCnt > 0;
            if (bOk && bFree && nCnt == 1 && p.LotteryFree[nOrder] > 0)
                p.LotteryFree[nOrder]--;
            else if (bOk)
            {
                IDCntPair price = Pairs(pRow("Price"))[0];
                bOk = Pay(p, new IDCntPair(price.nID, price.nCnt * nCnt));
            }
            if (!bOk)
            {
                pSession.Send(11036, new byte[] { 0 });
                return;
            }

            IDCntPair[] pPool = Pairs(pRow("Rewards"));
            int nLuckCnt = int.Parse(pRow("LuckCnt"));
            var lstRewards = new List<IDCntPair>();
            Records.Changed eChanged = Records.Changed.None;
            for (int i = 0; i < nCnt; i++)
            {
                p.LotteryBought[nOrder]++;
                IDCntPair reward = p.LotteryBought[nOrder] % nLuckCnt == 0 ? Pairs(pRow("LuckReward"))[0] : pPool[m_pRandom.Next(pPool.Length)];
                lstRewards.Add(reward);
                eChanged |= p.Give(reward.nID, reward.nCnt);
            }
            using (var ms = new MemoryStream_LittleEndian())
            {
                Records.WriteBool(ms, true);
                ms.WriteByte((byte)(nOrder + 1));
                ms.WriteByte((byte)nCnt);
                Records.WriteLong(ms, 0);
                ms.WriteShort((short)lstRewards.Count);
                foreach (IDCntPair r in lstRewards) { ms.WriteInt(r.nID); ms.WriteInt(r.nCnt); }
                pSession.Send(11036, ms.ToArray());
            }
            pSession.Send(11029, Records.AssetsChanged(p, eChanged));
        }

        /// <summary>11110 → 11111 [ok, spins left, the LuckyTurntable id hit, its reward] and the 11029 push; [0, why] with no spins.</summary>
        void SpinWheel(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            PlayerState p = m_pServer.State;
            using (var ms = new MemoryStream_LittleEndian())
            {
                if (p.WheelSpins <= 0)
                {
                    Records.WriteBool(ms, false);
                    ms.WriteUTF8String("抽奖次数不足");
                    pSession.Send(11111, ms.ToArray());
                    return;
                }
                p.WheelSpins--;
                List<Func<string, string>> lstSlots = ReadTable("LuckyTurntable");
                Func<string, string> pHit = lstSlots[m_pRandom.Next(lstSlots.Count)];
                var reward = new IDCntPair(int.Parse(pHit("RewardID")), int.Parse(pHit("DisplayCnt")));
                Records.Changed eChanged = p.Give(reward.nID, reward.nCnt);
                Records.WriteBool(ms, true);
                ms.WriteInt(p.WheelSpins);
                ms.WriteInt(int.Parse(pHit("id")));
                ms.WriteInt(1);
                ms.WriteInt(reward.nID);
                ms.WriteInt(reward.nCnt);
                pSession.Send(11111, ms.ToArray());
                pSession.Send(11029, Records.AssetsChanged(p, eChanged));
            }
        }

        /// <summary>11146 → when the next online reward is ready: its coins, the new 11145 state and 11029; then 11147 [ok, coins].</summary>
        void GetOnLineReward(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            PlayerState p = m_pServer.State;
            long lNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            bool bOk = p.OnLine.Taken < p.OnLine.Rewards.Count && lNow >= p.OnLine.ReadyAt;
            int nCoins = 0;
            if (bOk)
            {
                nCoins = p.OnLine.Rewards[p.OnLine.Taken++];
                p.OnLine.ReadyAt = lNow + p.OnLine.Wait;
                p.Give(IKartMaterial.PrefabTypeID_Coin, nCoins);
                pSession.Send(11145, OnLineState(p));
                pSession.Send(11029, Records.AssetsChanged(p, Records.Changed.None));
            }
            using (var ms = new MemoryStream_LittleEndian())
            {
                Records.WriteBool(ms, bOk);
                ms.WriteInt(nCoins);
                pSession.Send(11147, ms.ToArray());
            }
        }

        /// <summary>
        /// 15002 [ActivityRecharge id] → a cumulative reward once the sum reaches its value, a single one when it is fetchable:
        /// the new 15001 state, 11029, then 15003 [ok, its type].
        /// </summary>
        void GetRechargeReward(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nId = pRequest.ReadInt();
            PlayerState p = m_pServer.State;
            Func<string, string> pRow = ReadTable("ActivityRecharge").Find(r => r("Id") == nId.ToString());
            int nType = pRow == null ? 0 : int.Parse(pRow("TypeID"));
            bool bOk = false;
            if (nType == 1 && p.Recharge.Total >= int.Parse(pRow("Value")) && !p.Recharge.CumulativeFetched.Contains(nId))
            {
                p.Recharge.CumulativeFetched.Add(nId);
                bOk = true;
            }
            else if (nType == 2 && p.Recharge.SingleCanGet.Remove(nId))
            {
                p.Recharge.SingleFetched.Add(nId);
                bOk = true;
            }
            if (bOk)
            {
                string[] pIds = pRow("RewardIds").Split(CfgStrSeparator.g_strHash);
                string[] pNums = pRow("RewardNums").Split(CfgStrSeparator.g_strHash);
                Records.Changed eChanged = Records.Changed.None;
                for (int i = 0; i < pIds.Length; i++)
                    eChanged |= p.Give(int.Parse(pIds[i]), int.Parse(pNums[i]));
                pSession.Send(15001, RechargeState(p));
            pSession.Send(15005, new byte[] { (byte)(p.Recharge.FirstPackageBought ? 1 : 0) });
                pSession.Send(11029, Records.AssetsChanged(p, eChanged));
            }
            pSession.Send(15003, new byte[] { (byte)(bOk ? 1 : 0), (byte)nType });
        }
    }
}
