/*
 * Base class for warehouse items, where the id alone decides the category through GetIdTye, and
 * getTypeStringById turns that category into a display label. Subclasses supply the level and
 * quality flags, the attributes and the access paths. CompareTo ranks two items by the competition
 * value of their current attributes, then by quality. GetConsumptionDetail turns id/count pairs
 * into upgrade rows, making a template for each id from AppConfig.g_pInfo.
 */
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// 仓库里的物品（部件，零件，图纸，技能书，货币）的基类
    /// 物品id的范围决定大类，见GetIdTye
    /// </summary>
    public abstract class IKartMaterial
    {
        public const int PrefabTypeID_Cash = 100001;        //人民币（分）
        public const int PrefabTypeID_Coin = 100002;        //金币
        public const int PrefabTypeID_Diamond = 100003;     //钻石
        public const int PrefabTypeID_AoBi = 100004;        //奥币
        public const int PrefabTypeID_Exp = 100005;         //经验
        public const int PrefabTypeID_SkillPrint = 100006;  //技能书

        /// <summary>
        /// 获取途径
        /// </summary>
        public class AccPathCfg
        {
            public readonly int nAccessID;
            public readonly string strResID;
            public readonly string strTitle;
            public readonly string strDescription;

            public AccPathCfg(int nAccessID, string strResID, string strTitle, string strDescription)
            {
                this.nAccessID = nAccessID;
                this.strResID = strResID;
                this.strTitle = strTitle;
                this.strDescription = strDescription;
            }
        }

        /// <summary>
        /// Each entry pairs an access id, as returned by AccessPath, with a resource name, title
        /// and description.
        /// </summary>
        public static readonly AccPathCfg[] g_pAccPathCfg = new AccPathCfg[]
        {
            new AccPathCfg(111001, "C5OL_HuoQu_1", "练习场", "参加练习场比赛可获得"),
            new AccPathCfg(111002, "C5OL_HuoQu_2", "新秀场", "参加新秀场比赛可获得"),
            new AccPathCfg(111003, "C5OL_HuoQu_3", "精英场", "参加精英场比赛可获得"),
            new AccPathCfg(111004, "C5OL_HuoQu_4", "至尊场", "参加至尊场比赛可获得"),
            new AccPathCfg(111008, "C5OL_HuoQu_8", "夺宝", "夺宝可获得"),
        };

        public readonly int TypeID;

        protected IKartMaterial(int nTypeID)
        {
            TypeID = nTypeID;
        }

        public static KMType GetIdTye(int nTypeID)
        {
            // Ids 100001..100099 are currencies and the skill book. They are checked before the
            // range switch because they would otherwise fall into case 1 as Kart; for example
            // 100003 (diamond) gives Money and 100006 gives SkillPrint.
            if (nTypeID > 100000 && nTypeID < 100100)
            {
                return nTypeID == PrefabTypeID_SkillPrint ? KMType.SkillPrint : KMType.Money;
            }
            // Otherwise the hundred-thousands digit picks the category, so 212345 / 100000 = 2
            // gives Component, and 100000 itself or 100100 upward give Kart.
            switch (nTypeID / 100000)
            {
                case 1:
                    return KMType.Kart;
                case 2:
                    return KMType.Component;
                case 3:
                    return KMType.Partment;
                case 4:
                    return KMType.KartPrint;
            }
            // Ids whose quotient is not 1..4 give 0, which is no KMType member, so
            // getTypeStringById returns an empty string for them.
            return 0;
        }

        public static string getTypeStringById(int nTypeID)
        {
            switch (GetIdTye(nTypeID))
            {
                case KMType.Money:
                    return "货币";
                case KMType.Kart:
                    return "赛车";
                case KMType.Component:
                    return "部件";
                case KMType.Partment:
                    return "零件";
                case KMType.KartPrint:
                    return "图纸";
                case KMType.SkillPrint:
                    return "技能书";
            }
            return string.Empty;
        }

        /// <summary>
        /// 消耗列表：每项需要的数量和已有的数量；lstResult为null时新建
        /// </summary>
        public static List<ItemUpgradeObj> GetConsumptionDetail(IDCntPair[] pConsumptions, List<ItemUpgradeObj> lstResult)
        {
            // A passed list is appended to, not cleared, so a caller can collect several
            // consumption arrays into one list.
            if (lstResult == null)
            {
                lstResult = new List<ItemUpgradeObj>();
            }
            if (pConsumptions == null)
            {
                return lstResult;
            }
            // Each pair becomes its own row even when an id repeats, and nothing merges
            // duplicates.
            foreach (IDCntPair pair in pConsumptions)
            {
                lstResult.Add(new ItemUpgradeObj(AppConfig.g_pInfo.CreateMaterialTemplate(pair.nID), pair.nCnt));
            }
            return lstResult;
        }

        public ResInfo GetResInfo()
        {
            return AppConfig.g_pInfo.FindResInfo(TypeID);
        }

        /// <summary>
        /// 等级，小类（部件槽1..4），改装等级，星级，品质；有配置时返回true
        /// </summary>
        public abstract bool GetIntFlg(out int nLevel, out int nSmallType, out int nFramework, out int nStarCnt, out int nQuality);

        /// <summary>
        /// nFlg为0时是当前属性，否则是升级后的属性
        /// </summary>
        public virtual KartAttribute GetAttribute(int nFlg)
        {
            // The default is a freshly constructed KartAttribute whatever nFlg is.
            return new KartAttribute();
        }

        public virtual string GetUUID()
        {
            return null;
        }

        /// <summary>
        /// 获取途径的id列表（见g_pAccPathCfg）
        /// </summary>
        public abstract int[] AccessPath();

        /// <summary>
        /// 比较好坏：战斗力，其次品质
        /// </summary>
        public int CompareTo(IKartMaterial pOther)
        {
            // Compares competition of the current attributes (flag 0), and a positive result means
            // this item ranks higher; a null pOther throws here.
            int nResult = GetAttribute(0).CalcCompetition().CompareTo(pOther.GetAttribute(0).CalcCompetition());
            if (nResult != 0)
            {
                return nResult;
            }
            int nQuality, nOtherQuality;
            // The return value of GetIntFlg is ignored, so an item without config compares with
            // whatever quality its subclass writes to the out parameter.
            GetIntFlg(out _, out _, out _, out _, out nQuality);
            pOther.GetIntFlg(out _, out _, out _, out _, out nOtherQuality);
            return nQuality.CompareTo(nOtherQuality);
        }
    }
}
