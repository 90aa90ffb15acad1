// Stand-in for the game's servers: the game city's fruit machine. A round takes bets of 1000 coins on one of seven
// kinds until its end; then three of the 18 slots are drawn, each unit bet on a drawn slot's kind wins that kind's
// odds, and the results, the winners and the coins are pushed. The next round starts when a client asks after the
// settling time (the client shows the results for 15 seconds, then asks).
using System;
using System.Collections.Generic;
using System.Threading;

namespace GameServer
{
    /// <summary>One round: its end, the units bet on each kind (1..7), and once drawn the slots (1..18) and the win.</summary>
    public class StakeRound
    {
        public DateTime End;
        public int[] Units = new int[8];
        public int[] Results;
        public int Won;
        internal Timer pTimer;
    }

    public partial class Handlers
    {
        /// <summary>The kind (the bet buttons' ids 1..7) of each of the 18 slots, going round, as the window shows them.</summary>
        public static readonly int[] StakeSlotKinds = { 1, 2, 3, 1, 4, 2, 1, 5, 3, 6, 1, 2, 4, 3, 1, 7, 2, 5 };
        /// <summary>What one unit on a kind wins, in units, each time a slot of that kind is drawn.</summary>
        public static readonly int[] StakeOdds = { 0, 1, 1, 2, 2, 2, 5, 5 };
        public const int STAKE_UNIT = 1000;

        public double StakeBetSeconds = 60, StakeSettleSeconds = 15;
        public StakeRound CurrentStake;
        readonly Random m_pStakeRandom = new Random();

        void RegisterStake()
        {
            Register(11113, StakeTime);
            Register(11112, PutStake);
        }

        /// <summary>11113 → 11116 all stakes, then 11114 [seconds left (≤ 0 once ended), my stakes, and once ended the
        /// drawn slots]. A new round starts when there is none, or the last one has ended and settled.</summary>
        void StakeTime(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            DateTime now = DateTime.UtcNow;
            if (CurrentStake == null || now >= CurrentStake.End.AddSeconds(StakeSettleSeconds))
            {
                StakeRound pRound = new StakeRound { End = now.AddSeconds(StakeBetSeconds) };
                pRound.pTimer = new Timer(_ => { lock (m_pServer.State) SettleStake(pRound); }, null, TimeSpan.FromSeconds(StakeBetSeconds), Timeout.InfiniteTimeSpan);
                CurrentStake = pRound;
            }
            if (now >= CurrentStake.End)
                SettleStake(CurrentStake);
            pSession.Send(11116, AllStakes(CurrentStake));
            using (var ms = new MemoryStream_LittleEndian())
            {
                // whole seconds, rounded up: the client's countdown never ends before the round does
                int nLeft = (int)Math.Ceiling((CurrentStake.End - now).TotalSeconds);
                ms.WriteInt(nLeft);
                WriteStakes(ms, CurrentStake, 1);
                if (nLeft <= 0)
                {
                    ms.WriteInt(CurrentStake.Results.Length);
                    foreach (int nSlot in CurrentStake.Results) ms.WriteInt(nSlot);
                }
                pSession.Send(11114, ms.ToArray());
            }
        }

        /// <summary>11112 (kind id) → while the round takes bets and the coins reach a unit: the coins spent (11029)
        /// and all stakes (11116); then 11115 [ok, my stakes].</summary>
        void PutStake(Session pSession, MemoryStream_LittleEndian pRequest)
        {
            int nKind = pRequest.ReadInt();
            PlayerState p = m_pServer.State;
            bool bOk = CurrentStake != null && DateTime.UtcNow < CurrentStake.End && nKind >= 1 && nKind <= 7 && p.Money.Coins >= STAKE_UNIT;
            if (bOk)
            {
                p.Money.Coins -= STAKE_UNIT;
                CurrentStake.Units[nKind]++;
                pSession.Send(11029, Records.AssetsChanged(p, Records.Changed.None));
                pSession.Send(11116, AllStakes(CurrentStake));
            }
            using (var ms = new MemoryStream_LittleEndian())
            {
                Records.WriteBool(ms, bOk);
                if (CurrentStake == null) ms.WriteInt(0); else WriteStakes(ms, CurrentStake, 1);
                pSession.Send(11115, ms.ToArray());
            }
        }

        /// <summary>At the round's end, once: three slots drawn, the win paid into the coins, and to the lobby 11117 the
        /// slots, 11118 the winners (nickname, coins) and, on a win, 11029.</summary>
        void SettleStake(StakeRound pRound)
        {
            if (pRound.Results != null)
                return;
            pRound.pTimer.Dispose();
            PlayerState p = m_pServer.State;
            pRound.Results = new int[3];
            for (int i = 0; i < 3; i++)
            {
                int nSlot = m_pStakeRandom.Next(1, StakeSlotKinds.Length + 1);
                int nKind = StakeSlotKinds[nSlot - 1];
                pRound.Results[i] = nSlot;
                pRound.Won += pRound.Units[nKind] * StakeOdds[nKind] * STAKE_UNIT;
            }
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(pRound.Results.Length);
                foreach (int nSlot in pRound.Results) ms.WriteInt(nSlot);
                m_pServer.Push("login", 11117, ms.ToArray());
            }
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteInt(pRound.Won > 0 ? 1 : 0);
                if (pRound.Won > 0)
                {
                    ms.WriteUTF8String(p.Nickname);
                    ms.WriteInt(pRound.Won);
                }
                m_pServer.Push("login", 11118, ms.ToArray());
            }
            if (pRound.Won > 0)
            {
                p.Give(APP.IKartMaterial.PrefabTypeID_Coin, pRound.Won);
                m_pServer.PushAssetsChanged(Records.Changed.None);
            }
        }

        /// <summary>The kinds bet on, each with its units times nScale (1: my stakes; a unit's coins: all stakes).</summary>
        static void WriteStakes(MemoryStream_LittleEndian ms, StakeRound pRound, int nScale)
        {
            List<int> kinds = new List<int>();
            for (int k = 1; k < pRound.Units.Length; k++) if (pRound.Units[k] > 0) kinds.Add(k);
            ms.WriteInt(kinds.Count);
            foreach (int k in kinds) { ms.WriteInt(k); ms.WriteInt(pRound.Units[k] * nScale); }
        }

        /// <summary>11116: all players' stakes on each kind, in coins (this server has one player).</summary>
        static byte[] AllStakes(StakeRound pRound)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                WriteStakes(ms, pRound, STAKE_UNIT);
                return ms.ToArray();
            }
        }
    }
}
