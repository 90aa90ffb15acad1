// Stand-in for the game's servers: the player record laid out as the client's AppConfig parsers read it.
using System.Collections.Generic;

namespace GameServer
{
    public static class Records
    {
        public static void WriteLong(MemoryStream_LittleEndian ms, long v) { ms.WriteUlong((ulong)v); }
        public static void WriteBool(MemoryStream_LittleEndian ms, bool v) { ms.WriteByte((byte)(v ? 1 : 0)); }

        /// <summary>Ticks, coins, diamonds, flowers, golden flowers, Ao coins.</summary>
        public static void WriteMoney(MemoryStream_LittleEndian ms, Money m)
        {
            ms.WriteInt(m.Ticks); ms.WriteInt(m.Coins); ms.WriteInt(m.Diamonds);
            ms.WriteInt(m.Flowers); ms.WriteInt(m.GoldenFlowers); ms.WriteInt(m.AoCoins);
        }

        /// <summary>Unlocked cells, then each item: id, count, and for a component its uuid, durability and kart.</summary>
        public static void WriteParts(MemoryStream_LittleEndian ms, PlayerState p)
        {
            ms.WriteShort(p.StoreCells);
            ms.WriteShort((short)p.Parts.Count);
            foreach (Part part in p.Parts)
            {
                ms.WriteInt(part.Id);
                ms.WriteShort(part.Cnt);
                if (part.Uuid != null)
                {
                    ms.WriteUTF8String(part.Uuid);
                    ms.WriteShort(part.Durability);
                    ms.WriteInt(part.Kart);
                }
            }
        }

        public static void WriteBlueprints(MemoryStream_LittleEndian ms, PlayerState p)
        {
            ms.WriteInt(p.Blueprints.Count);
            foreach (IdCnt b in p.Blueprints) { ms.WriteInt(b.Id); ms.WriteShort((short)b.Cnt); }
        }

        public static void WriteKart(MemoryStream_LittleEndian ms, Kart k)
        {
            ms.WriteInt(k.Id); ms.WriteShort(k.Level); ms.WriteInt(k.Paint); ms.WriteInt(k.Sticker);
            ms.WriteInt(k.Paints.Count); foreach (int c in k.Paints) ms.WriteInt(c);
            ms.WriteInt(k.Stickers.Count); foreach (int c in k.Stickers) ms.WriteInt(c);
        }

        public static void WriteKarts(MemoryStream_LittleEndian ms, PlayerState p)
        {
            ms.WriteShort((short)p.Karts.Count);
            foreach (Kart k in p.Karts) WriteKart(ms, k);
        }

        public static void WriteSkills(MemoryStream_LittleEndian ms, PlayerState p)
        {
            ms.WriteShort(p.SkillPrints);
            ms.WriteByte((byte)p.Skills.Count);
            foreach (Skill s in p.Skills) { ms.WriteByte((byte)s.Id); ms.WriteShort(s.Level); WriteBool(ms, s.Using); }
        }

        public static void WriteMail(MemoryStream_LittleEndian ms, Mail m)
        {
            ms.WriteUTF8String(m.Id); ms.WriteUTF8String(m.Title); ms.WriteUTF8String(m.Content);
            ms.WriteUTF8String(m.Source); ms.WriteUTF8String(m.Time);
            ms.WriteShort((short)m.Rewards.Count);
            foreach (IdCnt r in m.Rewards) { ms.WriteInt(r.Id); ms.WriteInt(r.Cnt); }
        }

        /// <summary>The fetched mail ids, then every mail.</summary>
        public static void WriteMails(MemoryStream_LittleEndian ms, PlayerState p)
        {
            ms.WriteShort((short)p.FetchedMails.Count);
            foreach (string id in p.FetchedMails) ms.WriteUTF8String(id);
            ms.WriteShort((short)p.Mails.Count);
            foreach (Mail m in p.Mails) WriteMail(ms, m);
        }

        public static void WriteCards(MemoryStream_LittleEndian ms, Cards c)
        {
            WriteBool(ms, c.HasLifeCard);
            if (c.HasLifeCard) ms.WriteInt(c.LifeCards);
            ms.WriteInt(c.MonthCardDays);
            ms.WriteInt(c.SuperMonthCardDays);
        }

        public static void WriteRanks(MemoryStream_LittleEndian ms, List<Rank> ranks)
        {
            for (int i = 0; i < 4; i++)
            {
                Rank r = i < ranks.Count ? ranks[i] : new Rank { Name = "" };
                ms.WriteInt(r.Point);
                ms.WriteUTF8String(r.Name ?? "");
            }
        }

        public static void WriteSign(MemoryStream_LittleEndian ms, Sign s)
        {
            ms.WriteByte((byte)s.DaysSigned);
            ms.WriteByte((byte)s.Month);
            WriteBool(ms, s.TodaySigned);
            ms.WriteShort((short)s.Accumulated.Count);
            foreach (int a in s.Accumulated) ms.WriteInt(a);
            ms.WriteByte((byte)(sbyte)s.ActivityIndex);
            if (s.ActivityIndex >= 0)
            {
                ms.WriteShort((short)s.ActivitySigned.Count);
                foreach (int a in s.ActivitySigned) ms.WriteInt(a);
            }
        }

        /// <summary>11001, the login reply, field by field as AppConfig.ParseLoginReturn reads it.</summary>
        public static byte[] LoginReply(PlayerState p, string strMatchSrvEndPt, string strTopLstUrl, int nServerTime)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteUTF8String(p.UserId);
                ms.WriteUTF8String(p.Nickname);
                ms.WriteShort(p.Level);
                ms.WriteInt(p.Exp);
                ms.WriteDouble(p.WinningPercentage);
                ms.WriteShort(p.Cups);
                ms.WriteByte((byte)p.ArenaEnterCounts.Count);
                foreach (int n in p.ArenaEnterCounts) ms.WriteInt(n);
                ms.WriteByte((byte)p.Icon);
                ms.WriteByte((byte)p.UnlockedIcons.Count);
                foreach (int n in p.UnlockedIcons) ms.WriteInt(n);
                ms.WriteUTF8String(p.Phone);
                WriteLong(ms, p.RegisterTime);
                ms.WriteInt(nServerTime);
                ms.WriteInt(p.TimeZone);
                ms.WriteInt(p.ServerId);
                ms.WriteUTF8String(strMatchSrvEndPt);
                ms.WriteUTF8String(strTopLstUrl);
                WriteMoney(ms, p.Money);
                WriteParts(ms, p);
                WriteBlueprints(ms, p);
                WriteKarts(ms, p);
                WriteSkills(ms, p);
                WriteMails(ms, p);
                for (int i = 0; i < 4; i++) ms.WriteByte((byte)p.LotteryFree[i]);
                for (int i = 0; i < 4; i++) ms.WriteInt(p.LotteryBought[i]);
                ms.WriteInt(p.WheelSpins);
                WriteSign(ms, p.Sign);
                WriteCards(ms, p.Cards);
                WriteRanks(ms, p.Ranks);
                WriteBool(ms, p.SevenSignedToday);
                ms.WriteInt(p.SevenSignDays);
                WriteBool(ms, p.NewAccount);
                return ms.ToArray();
            }
        }

        /// <summary>Which sections an 11029 push carries besides level, exp and money.</summary>
        [System.Flags]
        public enum Changed { None = 0, Parts = 1, Blueprints = 2, Karts = 4, Skills = 8, Cards = 16, Ranks = 32, Mails = 64 }

        /// <summary>11029, the asset-change push, as AppConfig.parseUserDataChanged reads it.</summary>
        public static byte[] AssetsChanged(PlayerState p, Changed eChanged)
        {
            using (var ms = new MemoryStream_LittleEndian())
            {
                ms.WriteShort(p.Level);
                ms.WriteInt(p.Exp);
                WriteMoney(ms, p.Money);
                WriteBool(ms, (eChanged & Changed.Parts) != 0); if ((eChanged & Changed.Parts) != 0) WriteParts(ms, p);
                WriteBool(ms, (eChanged & Changed.Blueprints) != 0); if ((eChanged & Changed.Blueprints) != 0) WriteBlueprints(ms, p);
                WriteBool(ms, (eChanged & Changed.Karts) != 0); if ((eChanged & Changed.Karts) != 0) WriteKarts(ms, p);
                WriteBool(ms, (eChanged & Changed.Skills) != 0); if ((eChanged & Changed.Skills) != 0) WriteSkills(ms, p);
                WriteBool(ms, (eChanged & Changed.Cards) != 0); if ((eChanged & Changed.Cards) != 0) WriteCards(ms, p.Cards);
                WriteBool(ms, (eChanged & Changed.Ranks) != 0); if ((eChanged & Changed.Ranks) != 0) WriteRanks(ms, p.Ranks);
                WriteBool(ms, (eChanged & Changed.Mails) != 0); if ((eChanged & Changed.Mails) != 0) WriteMails(ms, p);
                return ms.ToArray();
            }
        }
    }
}
