// Stand-in for the game's servers: the one player's state, seeded from seed.json and kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace GameServer
{
    public class IdCnt { public int Id; public int Cnt; }

    public class Money { public int Ticks, Coins, Diamonds, Flowers, GoldenFlowers, AoCoins; }

    /// <summary>A store item; a component (with a uuid) also has its durability and the kart it is on (0 = none).</summary>
    public class Part { public int Id; public short Cnt = 1; public string Uuid; public short Durability; public int Kart; }

    /// <summary>An owned kart: level, current and bought colours, star stage and the four attributes' stones.</summary>
    public class Kart { public int Id; public short Level = 1; public int Paint, Sticker; public List<int> Paints = new List<int>(), Stickers = new List<int>(); public int Star; public int[] Stones = new int[4]; }

    public class Skill { public int Id; public short Level = 1; public bool Using; }

    public class Mail { public string Id, Title, Content, Source, Time; public List<IdCnt> Rewards = new List<IdCnt>(); }

    public class Sign { public int DaysSigned, Month; public bool TodaySigned; public List<int> Accumulated = new List<int>(); public int ActivityIndex = -1; public List<int> ActivitySigned = new List<int>(); }

    public class Cards { public bool HasLifeCard; public int LifeCards, MonthCardDays, SuperMonthCardDays; }

    public class Rank { public int Point; public string Name; }

    /// <summary>A daily task or an achievement, by its id in the Task table: the progress made and whether its reward was taken.</summary>
    public class Achievement { public int Id; public int Progress; public bool Taken; }

    /// <summary>Another player: a friend or a leaderboard entry, with a score per board (xunhuisai, gold, pow, ticket);
    /// online state (0 offline, -2 online, -1 in a race) and the arena he races in, races finished, win rate %, and where
    /// he is (0,0 = unknown).</summary>
    public class OtherPlayer { public string UserId, Nickname, Region, Arena; public int Level, Icon; public Dictionary<string, int> Scores = new Dictionary<string, int>(); public int State, Completed, WinRate, Friendship; public double Lat, Lon; }

    /// <summary>An activity the 11143 push tells the client of: its type id, whether it is open, and its texts.</summary>
    public class Activity { public int TypeId; public string Name = "", OpenTime = "", CloseTime = "", Ext1 = "", Ext2 = "", Ext3 = ""; public bool Open; }

    /// <summary>Online-time coins: the rewards in order, how many are taken, the wait after each, when the next is ready (unix seconds).</summary>
    public class OnLine { public List<int> Rewards = new List<int>(); public int Taken, Wait; public long ReadyAt; }

    /// <summary>Recharge rewards: the cumulative sum (fen) and the ActivityRecharge ids fetched or fetchable; whether the
    /// first-charge package was bought.</summary>
    public class Recharge { public int Total; public List<int> CumulativeFetched = new List<int>(), SingleFetched = new List<int>(), SingleCanGet = new List<int>(); public bool FirstPackageBought; }

    /// <summary>An exchange code the server knows and what it gives; a code gives once.</summary>
    public class Coupon { public string Code; public List<IdCnt> Rewards = new List<IdCnt>(); public bool Used; }

    /// <summary>A player's feedback and when it came (unix seconds).</summary>
    public class Advice { public string Text; public long Time; }

    /// <summary>An announcement of the lobby; its type picks the picture beside it.</summary>
    public class Notice { public int Type; public string Title, Content; }


    public class PlayerState
    {
        public string UserId, Nickname, Phone = "", Region = "";
        public short Level, Cups;
        public int Exp;
        public double WinningPercentage;
        public List<int> ArenaEnterCounts = new List<int>();
        public int Icon;
        public List<int> UnlockedIcons = new List<int>();
        public long RegisterTime;
        public int TimeZone, ServerId;
        public Money Money = new Money();
        public short StoreCells;
        public int GrowPoints;
        public List<Part> Parts = new List<Part>();
        public List<IdCnt> Blueprints = new List<IdCnt>();
        public List<Kart> Karts = new List<Kart>();
        public short SkillPrints;
        public List<Skill> Skills = new List<Skill>();
        public List<Mail> Mails = new List<Mail>();
        public List<string> FetchedMails = new List<string>();
        public int[] LotteryFree = new int[4], LotteryBought = new int[4];
        public int WheelSpins;
        public Sign Sign = new Sign();
        public Cards Cards = new Cards();
        /// <summary>rookie, elite, supreme, tycoon.</summary>
        public List<Rank> Ranks = new List<Rank>();
        public bool SevenSignedToday;
        public int SevenSignDays;
        public bool NewAccount;
        public Dictionary<string, int> Scores = new Dictionary<string, int>();
        /// <summary>The friends' user ids; the players themselves are in Players.</summary>
        public List<string> Friends = new List<string>();
        public List<OtherPlayer> Players = new List<OtherPlayer>();
        public List<Achievement> Tasks = new List<Achievement>(), Achievements = new List<Achievement>();
        /// <summary>The newbie-guide steps done.</summary>
        public List<Activity> Activities = new List<Activity>();
        public OnLine OnLine = new OnLine();
        public Recharge Recharge = new Recharge();
        public List<int> GuideFlags = new List<int>();
        public List<Coupon> Coupons = new List<Coupon>();
        public List<Advice> Advices = new List<Advice>();
        public List<Notice> Announces = new List<Notice>();
        public CompeteState Compete = new CompeteState();
        public List<FriendMail> FriendMails = new List<FriendMail>();
        /// <summary>The friends given a flower today, and the players asked to be friends.</summary>
        public List<string> FlowersSent = new List<string>(), FriendRequestsSent = new List<string>();
        /// <summary>Free voice messages left (below 0: that many paid ones sent), and the friendship and activation the
        /// friend menu shows.</summary>
        public int FreeAudioTalks, Friendship, Activation;

        /// <summary>Adds nCnt of an item, by the kind its id names; says which 11029 sections changed besides money.</summary>
        public Records.Changed Give(int nId, int nCnt)
        {
            switch (APP.IKartMaterial.GetIdTye(nId))
            {
                case APP.KMType.Money:
                    if (nId == APP.IKartMaterial.PrefabTypeID_Coin) Money.Coins += nCnt;
                    else if (nId == APP.IKartMaterial.PrefabTypeID_Diamond) Money.Diamonds += nCnt;
                    else if (nId == APP.IKartMaterial.PrefabTypeID_AoBi) Money.AoCoins += nCnt;
                    else if (nId == APP.IKartMaterial.PrefabTypeID_Exp) Exp += nCnt;
                    return Records.Changed.None;
                case APP.KMType.SkillPrint:
                    SkillPrints += (short)nCnt;
                    return Records.Changed.Skills;
                case APP.KMType.Kart:
                    if (!Karts.Exists(k => k.Id == nId)) Karts.Add(new Kart { Id = nId });
                    return Records.Changed.Karts;
                case APP.KMType.Component:
                    for (int i = 0; i < nCnt; i++) Parts.Add(new Part { Id = nId, Uuid = Guid.NewGuid().ToString("N"), Durability = 100 });
                    return Records.Changed.Parts;
                case APP.KMType.Partment:
                    Part pPart = Parts.Find(x => x.Id == nId);
                    if (pPart == null) Parts.Add(new Part { Id = nId, Cnt = (short)nCnt });
                    else pPart.Cnt += (short)nCnt;
                    return Records.Changed.Parts;
                case APP.KMType.KartPrint:
                    IdCnt pPrint = Blueprints.Find(x => x.Id == nId);
                    if (pPrint == null) Blueprints.Add(new IdCnt { Id = nId, Cnt = nCnt });
                    else pPrint.Cnt += nCnt;
                    return Records.Changed.Blueprints;
            }
            return Records.Changed.None;
        }

        /// <summary>How many of an item the player has (money, skill books, parts, blueprints; a component counts one).</summary>
        public int Count(int nId)
        {
            switch (APP.IKartMaterial.GetIdTye(nId))
            {
                case APP.KMType.Money:
                    if (nId == APP.IKartMaterial.PrefabTypeID_Coin) return Money.Coins;
                    if (nId == APP.IKartMaterial.PrefabTypeID_Diamond) return Money.Diamonds;
                    if (nId == APP.IKartMaterial.PrefabTypeID_AoBi) return Money.AoCoins;
                    return nId == APP.IKartMaterial.PrefabTypeID_Exp ? Exp : 0;
                case APP.KMType.SkillPrint:
                    return SkillPrints;
                case APP.KMType.KartPrint:
                    IdCnt pPrint = Blueprints.Find(x => x.Id == nId);
                    return pPrint == null ? 0 : pPrint.Cnt;
            }
            int nCnt = 0;
            foreach (Part part in Parts) if (part.Id == nId) nCnt += part.Cnt;
            return nCnt;
        }

        /// <summary>Takes nCnt of an item the player has enough of; says which 11029 sections changed besides money.</summary>
        public Records.Changed Take(int nId, int nCnt)
        {
            switch (APP.IKartMaterial.GetIdTye(nId))
            {
                case APP.KMType.Money:
                case APP.KMType.SkillPrint:
                case APP.KMType.KartPrint:
                    return Give(nId, -nCnt);
            }
            for (int i = Parts.Count - 1; i >= 0 && nCnt > 0; i--)
            {
                Part part = Parts[i];
                if (part.Id != nId) continue;
                int n = Math.Min(nCnt, (int)part.Cnt);
                part.Cnt -= (short)n;
                nCnt -= n;
                if (part.Cnt <= 0) Parts.RemoveAt(i);
            }
            return Records.Changed.Parts;
        }

        public static PlayerState Load(string path)
        {
            return JsonConvert.DeserializeObject<PlayerState>(File.ReadAllText(path));
        }

        /// <summary>The seed shipped with the server.</summary>
        public static PlayerState LoadSeed()
        {
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("seed.json"))
            using (var r = new StreamReader(s))
                return JsonConvert.DeserializeObject<PlayerState>(r.ReadToEnd());
        }
    }
}
