/*
 * Holds the client's global game state in one instance, g_pInfo. That state has three sources:
 * configuration tables parsed from two downloaded asset bundles, player data decoded from
 * little-endian server messages, and small binary files kept on the device. Initialize must run
 * first: it builds the instance, loads settings, chat, mail and email read marks through
 * loadBaseData, then starts loadAllConfig, whose coroutines fetch config.xml and the bundles and
 * signal the host MonoBehaviour by Invoke. Only once kart, store, arena, skill and lottery tables
 * exist can ParseLoginReturn and the parse_s2c_* handlers fill player state; most handlers report
 * which areas changed as a bit flag. Native Android features go through the stored activity object
 * and quietly do nothing without it.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Xml; //解析xml
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using ZXing;
using ZXing.Common;
using UnityEngine.UI;
using System.Linq;
using LitJson;

namespace APP
{
    /** class AppConfig
     *  核心单列类
     *  游戏中全局可访问的核心数据在这个类管理
     *  AppConfig管理两类数据：可持久化和不用持久化的数据
     *  可持久化的数据包括：玩家的材料，车辆，部件，换装等数据，
     *  不需要持久化的数据包括：比赛成绩，联机大厅信息
     */
    public class AppConfig
    {
        /// <summary>
        /// One Item entry from config.xml, holding a bundle name and its version text. getBundleXml
        /// turns the version into an int with int.TryParse, so a version that is not numeric
        /// becomes 0.
        /// </summary>
        public struct ResourceDetail
        {
            public string strName;
            public string strVersion;
            public ResourceDetail(string name, string version)
            {
                this.strName = name;
                this.strVersion = version;
            }
        }
        /// <summary>
        /// Static, so it is computed once when the class is first used. Both getBundleXml and
        /// loadCacheOrDownloadBundleItemAndParse append "configBundles/..." directly to this
        /// prefix.
        /// </summary>
        public static string g_strCfgBundleUrl = CommonConfig.UPDATE_URL_DOWN + BundleManager.downAndroid;
        /// <summary>
        /// Fallback device token; DevId puts it into the composite id only when no SDK id is
        /// available.
        /// </summary>
        public static string nImei = "NoImei";
        /// <summary>
        /// Diamond threshold that IsStoreCellUnlockable compares DiamondCnt against; with 5, a
        /// balance of 4 returns false and 5 returns true.
        /// </summary>
        public const int g_nStoreCellUnlockDiamondCnt = 5;
        /** g_pInfo
         *  核心数据访问的入口
         */
        public static AppConfig g_pInfo = null;

        //<待归类>——纯客户端原生数据
        public string g_strTopLstUrl = null;
        /// <summary>
        /// Set by the constructor to "record/" under g_strAppPath. The constructor deletes and
        /// recreates this folder, so voice files from earlier runs are gone once a new instance
        /// exists.
        /// </summary>
        public readonly string g_strRecordPath;
        /// <summary>
        /// Path of the BinaryFormatter file holding the FriendChatRecorder; SaveFriendChatData
        /// writes it and loadBaseData reads it back.
        /// </summary>
        public readonly string g_strFriendChatFileName;
        /// <summary>
        /// Path of the serialized AppSettingDt; SaveSetting writes it and loadBaseData reads it,
        /// using defaults when it is missing or unreadable.
        /// </summary>
        public readonly string g_strSettingFileName;
        /// <summary>
        /// Path of the serialized List&lt;string&gt; of read system-email ids; SaveEmailRead
        /// rewrites it and deletes it when no email is read.
        /// </summary>
        public readonly string g_strEmailFileName;
        /// <summary>
        /// Path of the guide-flag file that loadBaseData deserializes as a List&lt;int&gt;.
        /// </summary>
        public readonly string g_strFishGuideFlgFileName;
        /// <summary>
        /// Path of the serialized List&lt;FriendEmail&gt; kept by SaveFriendEmailReaded;
        /// loadBaseData appends its entries to m_lstFriendMail.
        /// </summary>
        public readonly string g_strReadFriendEmailFileName;      
        
        //java交互接口
        public AndroidJavaClass g_pUnityAndroidJavaClass;
        /// <summary>
        /// Set from the constructor argument with an `as` cast, so any other object type leaves it
        /// null. Every native wrapper tests it for null and then returns 0, an empty string or does
        /// nothing, which keeps the class usable outside Android.
        /// </summary>
        public AndroidJavaObject g_pUnityAndroidActivity;
        /// <summary>
        /// Per-device folder: persistentDataPath + "/c5ol" + devId + "/". The trailing slash lets
        /// g_strRecordPath and getRandomRecordName build paths by plain string concatenation.
        /// </summary>
        public readonly string g_strAppPath;
        //服务器终端
        public string  strLoginSrvEndPt;
        public string strMatchSrvEndPt;
        /// <summary>
        /// Loaded by loadBaseData, from the settings file or AppSettingDt.NewWithDefault. It holds
        /// the nSysSetting bit field read by the Is*On methods and nSelectedKartIndex used by the
        /// kart selection methods, so none of these work before loadBaseData has run.
        /// </summary>
        protected AppSettingDt m_settingDt;
        /// <summary>
        /// Filled by ParseLoginReturn. Until login it is null, so IsMyFriend, the leaderboard
        /// player queries and the empty-input path of CreateQRCode depend on login having happened.
        /// </summary>
        private string strUserID;

        /** growPoint
         *  成长点数
         */
        public int growPoint;

        /// <summary>
        /// Starts as the devId given to the constructor and can be replaced through SetSdkId; DevId
        /// treats an empty value the same as "NoUuid".
        /// </summary>
        protected string strSdkID;

        /// <summary>
        /// Read from or written to devid.bytes by loadBaseData; DevId uses it only in the "NoUuid"
        /// case.
        /// </summary>
        protected string strMyDevID;

        /// <summary>
        /// Taken from NativeGetAppId, with 1002 used when that returns 0, for example when there is
        /// no Android activity or the native value is empty.
        /// </summary>
        public readonly int nChannelVersion;
       
        /// <summary>
        /// Native version code, or 0 when there is no Android activity.
        /// </summary>
        public readonly int nAppVersion;

        /// <summary>
        /// Server id read from the login reply.
        /// </summary>
        public int nSrvId;

        /// <summary>
        /// Cup count read as a short from the login reply.
        /// </summary>
        public int nCupCnt;
        /**nIconID
         *  头像的id
         */
        public int nIconID;

        /** strNickName
         *  玩家的昵称
         */
        private string strNickName;

        /*cell phone number*/
        public string strPhoneNum;

        /**nPlayerLevel
         *  玩家级别
         *  
         */
        private short nPlayerLevel;

        //玩家经验
        private int nPlayerExp;

        /**fWinningPercentage
         *  玩家的胜率
         */
        private float fWinningPercentage;

        /**enterGameCount
         *  参赛次数
         */
        private int enterGameCount;

        public int NewPlayerNeedPlayGameCount;

        public int m_nMyFriendship;
        public int m_nMyActivation;
        public int m_nResetFreeAudioTalkCnt; // 重置免费语音聊天次数

        public int nLocationSetting; 
        public double nLastLatitude;
        public double nLastLongitude;

        /// <summary>
        /// Built by parse_cfg_Car in table row order, and that order matters. nSelectedKartIndex
        /// indexes this array, CarSkinCfg rows address karts by position, and
        /// GetKartIdByCompetition, GetRandomKart and FilterItem pick karts by fixed positions
        /// counted from the start or the end.
        /// </summary>
        public KartInfo[] m_pKartInfo;
        /// <summary>
        /// Created by PlayerSkill.PrevParse while bundle 1 is parsed; other methods look skills up
        /// by TypeID or by skill type rather than by index.
        /// </summary>
        public PlayerSkill[] m_pMySkills;
        /// <summary>
        /// Room of the current match. UpdateMatchedRoomInfo sets it and ClearRaceData clears it.
        /// The room helpers return null, false, -1 or an empty string while it is null.
        /// </summary>
        public MatchedRoomInfo pCurrentRoom;
        /// <summary>
        /// Reset together with pCurrentRoom and pTreasureBox by ClearRaceData.
        /// </summary>
        public RewardData[] pCurrentReward;
        /// <summary>
        /// IsBoxRewardExist treats this as having rewards only when it and its pRewards array are
        /// non-null and the array is not empty.
        /// </summary>
        public TreasureBox pTreasureBox;

        /// <summary>
        /// Filled by parse_cfg_matchpattern and ordered by nSortIndex. ParseLoginReturn writes the
        /// server's enter counts into it in that same order, and GetArenaItems may return a
        /// filtered copy of it.
        /// </summary>
        protected ArenaItem[] m_lstArenaCfg;
        /**m_pMStore
        *  我的商店
        */
        protected MaterialStore m_pMStore;
        /**
         * m_dictId2Desc
         * id的描述
         */
        protected Dictionary<int, ResInfo> m_dictId2Desc;
        /// <summary>
        /// GetRoadConfig indexes this array directly with a track id, so track ids are expected to
        /// equal row positions in the track table.
        /// </summary>
        protected RoadConfig[] m_pAllRoads;

        /**m_lstBulletin
        * string list接收到的公告	
        */
        public readonly List<string> m_lstBulletin;

        /**
         * m_dictEmailRead
         * 已经阅读的邮件的id
         */
        protected HashSet<string> m_dictEmailRead = null;
        /** lstEmails
        * 用户收到的邮件
        */
        protected List<EmailData> m_lstEmails;
        /**
         * 签到配置
         */
        public SignConfig m_pSignCfg;

        /// <summary>
        /// Flag for showing the sign-in dialog; no code in this class sets it.
        /// </summary>
        public bool isShowSign; //是否显示签到对话框
        
        /// <summary>
        /// Read from the login reply and passed to SignConfig.SetSevenSignData; isCanSign requires
        /// it to be false.
        /// </summary>
        public bool isTodaySigned;//今日是否已签到 
        
        /// <summary>
        /// Consecutive sign count from the login reply; isCanSign allows signing only while it is
        /// below 7.
        /// </summary>
        public int sevenSignDayCount;//连续签到多少天
        /**
         * 抽奖配置
         */
        protected ILottery[] m_pLottery;

        /* {start}公告，背包，月翻牌跑马(快捷获得车辆)*/
        public bool isAnnounce;             //公告
        public bool isPackage;              //背包
        /* {end} 公告，背包，月翻牌跑马(快捷获得车辆)*/
       
        /**
         * 挑战等配置
         */
        protected object[] m_pAchievement;
        /// <summary>
        /// Built by parse_cfg_levelExp, which rewrites each m_nUpgradeExp into a running total.
        /// GetPlayerUpgradeExp therefore returns the cumulative experience needed for the next
        /// level, not the step size.
        /// </summary>
        protected List<PlayerLevelInfo> m_lstPlayerLvCfg;
        /**
         * 商城
         */
        protected ChargeItem[] m_lstCashStoreCfg;
        /// <summary>
        /// Diamond-store items; GetStoreCfg(2) drops entries with a negative display order and
        /// GetStoreCfg(4) returns the array as is.
        /// </summary>
        protected ChargeItem[] m_lstDiamondStoreCfg;
        /// <summary>
        /// Shallow copy of the cash-store array (m_lstCashStoreCfg), not of the diamond store,
        /// sorted by GetRmb from low to high by parse_cfg_C5Charge.
        /// </summary>
        public ChargeItem[] DiamondStoreOrder;
        /**
         * 累计签到
         */
        public bool m_ExtBonus;                          //累计签到额外礼包获得标识
        public bool m_TotalSigns;                        //可进行累计签到奖励

        /**GrandPrix
         * 大奖赛配置档
         */
        public readonly GrandPrixConfig m_pGPrixConfig;
        /*电脑对手的属性*/
        public readonly AiPropertyConfig m_PAiPropertyConfig;
        /* {start}活动开始时间，结束时间，开启周几*/
        public string DJStime { get; internal set; }
        public string DJEtime { get; internal set; }
        public bool DJIsOpen { get; internal set; }
        /* {end} */
        
        /* {start}赌注*/
        protected bool m_bGamblingEnabled;
        /* {end}赌注*/

        /* {start}幸运大转盘*/
        protected bool m_bLuckydrawable;
        /* {end}幸运大转盘*/
       
        /**
         * 好友列表数据
         */
        public readonly Dictionary<string, FriendInfo> m_dictAllFriends;
        
        /**
         * 聊天记录
         */
        protected FriendChatRecorder m_pFriendChatRecorder;

        /**
         * 花和钻石数量
         */
        protected int m_nFlower;
        /// <summary>
        /// Set from the money block by parseStore_money and exposed by GoldenFlowerCnt.
        /// </summary>
        protected int m_nGoldenFlower;
        /// <summary>
        /// Set by parseStore_money, which also copies the value into the material store as AoBi
        /// money; AoCoinCnt returns this field, while aoBiCnt asks the store.
        /// </summary>
        protected int m_nAoCoinCnt;

        /**
         * 好友邮件
         */
        public readonly LinkedList<FriendEmail> m_lstFriendMail;

        /**
         * 头像
         */
        protected IconInfo[] m_pIconInfo;

        /**
         * 大厅中附近的或感兴趣的玩家
         */
        public readonly List<OLPlayerInfo> m_lstNearPlayers;
        /**
         * 感兴趣的玩家
         */
        public readonly List<OLPlayerInfo> m_lstInterestPlayer;

        /** 剩余可用的抽奖次数
         */
        public int m_nRestWheelSpinCnt;
        /// <summary>
        /// Filled by parse_cfg_LuckyTurntable, or set to null when the bundle lacks that table.
        /// WheelFortuneLst exposes it only while m_bWheelFortuneEnabled is true.
        /// </summary>
        protected WheelFortuneItem[] m_lstWheelFortune;
        public bool m_bWheelFortuneEnabled = false;
        public bool isShowConfirmDialog = false;

        /// <summary>
        /// 匹配服务器所需要的参数
        /// </summary>
        protected int MatchTime = 15;

        public bool YunyingHuodong = false;

        /// <summary>
        /// The four point and rank-name pairs come from the login reply and from the rank section
        /// of parseUserDataChanged. Each rank string is matched against DwInfo.dwName in the list
        /// of its tier (0 rookie, 1 elite, 2 supreme, 3 tycoon) by upNeedIntergal,
        /// dwGetSpriteNameByDw and dwCupStr.
        /// </summary>
        public int rookiePoint;
        public string rookieRank;
        public int elitePoint;
        public string eliteRank;
        public int supremePoint;
        public string supremeRank;
        public int tycoonPoint;
        public string tycoonRank;

        /*段位等级和ID的映射表读取*/
        protected List<DwInfo> rookieDwInfoList = new List<DwInfo>();
        protected List<DwInfo> eliteDwInfoList = new List<DwInfo>();
        protected List<DwInfo> supremeDwInfoList = new List<DwInfo>();
        protected List<DwInfo> tycoonDwInfoList = new List<DwInfo>();
        /// <summary>
        /// Holds every row of the MatchingRule table. parse_cfg_MatchRule appends rows to the four
        /// tier lists above by raceType and does not clear them first, so each call adds its rows
        /// to what is already there.
        /// </summary>
        protected List<DwInfo> dwInfoListCfg = new List<DwInfo>();

        /* 竞赛活动  */
        public List<Announce> AnnouncesList;
        /// <summary>
        /// The five lists below start empty. Each Read*Table method appends to its list, or sets
        /// the list to null when the bundle has no such table, so code using these lists has to
        /// handle null.
        /// </summary>
        public List<BountyData> bountyList = new List<BountyData>();
        public List<ChallengeMatchData> challengeMatchList = new List<ChallengeMatchData>();
        public List<ActivityMatchData> activityMatchList = new List<ActivityMatchData>();
        public List<TourMatchData> tourMatchList = new List<TourMatchData>();
        public List<RankingRewardData> rankingRewardList = new List<RankingRewardData>();
        /// <summary>
        /// Searched by the compotetion* methods through a substring match on TypeName; the first
        /// entry that matches wins.
        /// </summary>
        public List<ParentTableData> competitionTogs = new List<ParentTableData>();

        //在线配置项
        public int onLineNeedTime;
        public float onLineUpdateTime;      //Time.time when onLineNeedTime came
        public int onLineCanGetRewardIndex;
        public bool onLineRewardIsOver;
        public List<int> onLineRewardList = new List<int>();

        //充值活动配置项
        public List<RechargeRewardData> rechargeRewardList = new List<RechargeRewardData>();
        public int CumulativeRechargeNum;//玩家连续多少次充值
        public int[] CumulativeGetedRewardID;//已领取的累计充值奖励ID
        public int[] SingleGetedRewardID;//已领取的单笔充值奖励ID
        public int[] SingleCanGetRewardID;//可领取的单笔充值奖励ID
        public bool CumulativeRechargeIsOpen;//累计充值是否开启
        public string CumulativeRechargeOpenTime;//累计充值是否开启
        public bool SingleRechargeIsOPen;//单笔充值是否开启
        public string SingleRechargeOpenTime ;//单笔充值是否开启
        public bool ActivityPackageIsOpen;//活动礼包是否开启
        public bool LargePackageIsOpen;//大礼包是否开启
        public bool ActivityCoinExchangeIsOpen;//金币活动是否开启
        /// <summary>
        /// One UIMainBtnPosData per row of the EventControl table; parse_cfg_EventControl sets it
        /// to null first and leaves it null when the table cannot be read.
        /// </summary>
        public UIMainBtnPosData[] BtnPosItems;
        public bool IsOpenFirstPackage = false;
        public bool IsBuyFirstPackage = false;
        public float[] maxAttribute = new float[4];
        public string nUuid = "NoUuid";

        /// <summary>
        /// Guide flags supplied by the server through parse_s2c_updateFishGuideFlgLst.
        /// checkSavedData clears it for an account that looks brand new.
        /// </summary>
        protected HashSet<int> m_dictNewGuide = new HashSet<int>();

        /// <summary>
        /// Guide flags set on the client through setFishLocalGuiFlg; IsFishGuideFlgExist reports a
        /// flag as present when either set holds it.
        /// </summary>
        protected HashSet<int> m_dictLocalNewGuide = new HashSet<int>();

        /// <summary>
        /// Card counters filled by ParseLoginReturn and by the optional card section of
        /// parseUserDataChanged.
        /// </summary>
        public BuyCardMessage buyCardMessage = new BuyCardMessage();

        #region 构造析构运行函数

        /// <summary>
        /// Private; only Initialize calls it. The Android objects arrive as System.Object and are
        /// cast with `as`, so a wrong or null argument leaves the native fields null. The native
        /// fields are assigned first because the version and app-id calls near the end need the
        /// activity to return real values. The constructor also creates or clears folders on disk,
        /// so constructing twice wipes the recordings again.
        /// </summary>
        private AppConfig(string devId, System.Object AndroidJavaClass_pAndroidJavaClass, System.Object AndroidJavaObject_pAndroidActivity)
        {
            //java交互
            g_pUnityAndroidJavaClass = AndroidJavaClass_pAndroidJavaClass as AndroidJavaClass;
            g_pUnityAndroidActivity = AndroidJavaObject_pAndroidActivity as AndroidJavaObject;

            //其它游戏数据
            m_lstEmails = new List<EmailData>();
            m_lstBulletin = new List<string>();
            m_pGPrixConfig = new GrandPrixConfig();
            this.m_PAiPropertyConfig = new AiPropertyConfig();
            m_dictAllFriends = new Dictionary<string, FriendInfo>();
            m_pFriendChatRecorder = new FriendChatRecorder();
            m_lstFriendMail = new LinkedList<FriendEmail>();
            m_lstNearPlayers = new List<OLPlayerInfo>();
            m_lstInterestPlayer = new List<OLPlayerInfo>();
            // A fresh Stake instance replaces any earlier one each time this constructor runs.
            Stake.g_pInfo = new Stake();

            //录音文件
            g_strAppPath = Application.persistentDataPath + "/c5ol" + devId + "/";

            if (!Directory.Exists(g_strAppPath))
            {
                Directory.CreateDirectory(g_strAppPath);
            }

            g_strRecordPath = g_strAppPath + "record/";
            // Deleting recursively and recreating leaves an empty record folder at every start, so
            // old recordings never pile up.
            if (Directory.Exists(g_strRecordPath))
            {
                Directory.Delete(g_strRecordPath, true);
            }
            Directory.CreateDirectory(g_strRecordPath);

            // These checks only log an error; construction carries on even if a folder could not
            // be made.
            if (!Directory.Exists(g_strAppPath))
            {
                Debug.LogErrorFormat("create folder:{0} failed!", g_strAppPath);
            }

            if (!Directory.Exists(g_strRecordPath))
            {
                Debug.LogErrorFormat("create folder:{0} failed!", g_strRecordPath);
            }

            // Path.Combine joins the file name to the folder path that already ends with "/", so
            // the results are plain file paths inside g_strAppPath.
            g_strSettingFileName = Path.Combine(g_strAppPath, "setting.bytes");
            g_strEmailFileName = Path.Combine(g_strAppPath, "email.bytes");
            g_strFishGuideFlgFileName = Path.Combine(g_strAppPath, "fishguideflg.bytes");
            g_strFriendChatFileName = Path.Combine(g_strAppPath, "friendchat.bytes");
            g_strReadFriendEmailFileName = Path.Combine(g_strAppPath, "friendmail.bytes");

            nAppVersion = this.NativeGetVserionCode();
            // NativeGetAppId runs twice here. For example, a native value of "2005" gives 2005,
            // and an empty value or a missing activity gives 0, which is replaced by 1002. A value
            // that is not numeric makes int.Parse throw while the instance is being built.
            nChannelVersion = NativeGetAppId() == 0 ? 1002 : NativeGetAppId();

            strLoginSrvEndPt = "203.0.113.10:7777";
            // The SDK id starts as the device id passed in; SetSdkId may replace it later.
            strSdkID = devId;
        }

        #endregion

        #region 公共接口函数

        /// <summary>
        /// Static, so it works before Initialize. It looks in persistentDataPath + "/c5ol/", which
        /// has no devId suffix, so the marker is shared by all devices ids on this install.
        /// </summary>
        public static bool IsFileFlgExists(string strName = "fristflg.dat")
        {
            string strFileFlgPath = Application.persistentDataPath + "/c5ol/";
            return File.Exists(Path.Combine(strFileFlgPath, strName));
        }

        /// <summary>
        /// Creates the folder when needed and writes the current short date string. Callers only
        /// test whether the file exists, so its content does not matter.
        /// </summary>
        public static void SetFileFlg(string strName = "fristflg.dat")
        {
            string strFileFlgPath = Application.persistentDataPath + "/c5ol/";
            if (!Directory.Exists(strFileFlgPath))
            {
                Directory.CreateDirectory(strFileFlgPath);
            }
            string strDateTimeFlg = DateTime.Now.ToShortDateString();
            File.WriteAllText(Path.Combine(strFileFlgPath, strName), strDateTimeFlg);
        }
        #region 平台无关代码

        /// <summary>
        /// Works synchronously on the calling thread despite the callback form. It deletes any
        /// existing file (a failed delete is ignored), then writes pData from nOffset to the end.
        /// For example, a 10-byte array with nOffset 4 writes 6 bytes. When nothing remains to
        /// write, onCompleted is called with null without a null check, so a callback must be
        /// supplied on that path.
        /// </summary>
        public static void WriteAllBytesAsync2(string strFileName, byte[] pData, int nOffset, Action<string> onCompleted)
        {
            if (File.Exists(strFileName))
            {
                try
                {
                    File.Delete(strFileName);
                }
                catch (Exception e)
                {
                    
                }
            }
            int nSize = pData.Length - nOffset;
            if (nSize < 1)
            {
                onCompleted(null);
                return;
            }
            // Starts as true and is cleared only after the write and flush succeed, so any
            // exception makes the callback receive null instead of the path.
            bool bException = true;
            
            try
            {
                using (FileStream f = new FileStream(strFileName, FileMode.Create))
                {
                    f.Write(pData, nOffset, pData.Length - nOffset);
                    f.Flush();
                    f.Close();
                }
                bException = false;
            }
            catch (Exception e)
            {

            }
            if (onCompleted != null)
            {
                onCompleted(bException ? null : strFileName);
            }
        }

        /// <summary>
        /// Uses a FileStream opened for asynchronous I/O and BeginWrite. The method returns at once
        /// and onCompleted runs when the write ends, which may be on a thread-pool thread rather
        /// than Unity's main thread. The delete at the top is not guarded, so an exception there
        /// reaches the caller.
        /// </summary>
        public static void WriteAllBytesAsync(string strFileName, byte[] pData, int nOffset, Action<string> onCompleted)
        {
            if (File.Exists(strFileName))
            {
                File.Delete(strFileName);
            }
            int nSize = pData.Length - nOffset;
            if (nSize < 1)
            {
                onCompleted(null);
                return;
            }
            bool bException = true;
            FileStream Fs = null;
            try
            {
                Fs = new FileStream(strFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, 1024, true);
                {
                    // The stream is passed as the async state, so the callback can end the write
                    // and dispose that same stream once the write finishes.
                    Fs.BeginWrite(pData, nOffset, pData.Length - nOffset, new AsyncCallback((ar) =>
                    {
                        var fs = ar.AsyncState as FileStream;
                        try
                        {
                            fs.EndWrite(ar);
                            bException = false;
                        }
                        catch (Exception e)
                        {
                            
                        }



                        fs.Dispose();
                        if (onCompleted != null)
                        {
                            onCompleted(bException ? null : strFileName);
                        }
                    }), Fs);
                }
                // Returning here hands ownership of Fs to the async callback; disposing it here
                // would cut the pending write short.
                return;
            }
            catch (Exception e)
            {

            }
            // Reached only when opening the stream or starting the write threw. The stream is
            // disposed here, and bException is still true, so the callback receives null.
            if (Fs != null)
            {
                Fs.Dispose();
            }
            if (onCompleted != null)
            {
                onCompleted(bException ? null : strFileName);
            }
        }
        /// <summary>
        /// A missing file calls back with a null buffer and a count of 0. Otherwise it allocates a
        /// buffer the size of the file and issues a single BeginRead. The callback passes on the
        /// count from that one EndRead, so callers should use that count rather than the buffer
        /// length.
        /// </summary>
        public static void ReadAllBytesAsync(string strFileName, Action<string,byte[],int> onCompleted)
        {
            if (!File.Exists(strFileName))
            {
                if (onCompleted != null)
                {
                    onCompleted(strFileName, null,0);
                }
                return;
            }

            byte[] byteData = null;
            // Opening the stream and starting the read are not inside a try, so I/O errors at this
            // point reach the caller instead of the callback.
            FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1024, true);
            {
                byteData = new byte[fs.Length];
                fs.BeginRead(byteData, 0, byteData.Length, new AsyncCallback((ar) =>
                {
                    var f = ar.AsyncState as FileStream;
                    int nReadBytes = f.EndRead(ar);
                    f.Dispose();

                    if (onCompleted != null)
                    {
                        onCompleted(strFileName, byteData, nReadBytes);
                    }
                }), fs);
            }
        }

        #endregion
        /// <summary>
        /// Returns null without the Android activity. Otherwise it picks a random .amr path under
        /// the record folder, deletes any file with that name and asks native code to record into
        /// it; StopRecorder later reads the file back.
        /// </summary>
        public RecordInfo StartRecorder()
        {
            if (g_pUnityAndroidActivity != null)
            {
                RecordInfo pInfo = new RecordInfo(true);
                pInfo.strRecordName = getRandomRecordName(strUserID);
                if (File.Exists(pInfo.strRecordName))
                {
                    File.Delete(pInfo.strRecordName);
                }
                g_pUnityAndroidActivity.Call("StartRecoder", pInfo.strRecordName);
                return pInfo;
            }
            return null;
        }

        /// <summary>
        /// Stops native recording and returns the whole file as bytes. It returns null when there
        /// is no activity or the file was never written. pRecord must be non-null when the activity
        /// exists.
        /// </summary>
        public byte[] StopRecorder(RecordInfo pRecord)
        {
            if (g_pUnityAndroidActivity != null)
            {
                g_pUnityAndroidActivity.Call("StopRecoder");
                if (File.Exists(pRecord.strRecordName))
                {
                    byte[] pBytes = File.ReadAllBytes(pRecord.strRecordName);
                    return pBytes;
                }
            }
            return null;
        }

        /// <summary>
        /// Playback runs only when the activity exists and the file is on disk; otherwise it just
        /// logs a warning.
        /// </summary>
        public void PlayerRecord(string strFileName)
        {
            if (g_pUnityAndroidActivity != null && File.Exists(strFileName))
            {
                g_pUnityAndroidActivity.Call("PlayOnce", strFileName);
            }
            else
            {
                Debug.LogWarningFormat("caltefen: cannot playe record[0]:@{1}", g_pUnityAndroidActivity != null, strFileName);
            }
        }

        /// <summary>
        /// The native getAppid result is a string. Empty or null gives 0, and any other text goes
        /// through int.Parse, which throws a FormatException when the text is not numeric.
        /// </summary>
        public int NativeGetAppId()
        {
            if (g_pUnityAndroidActivity != null)
            {
                string strVaule = g_pUnityAndroidActivity.Call<string>("getAppid");
                if (!string.IsNullOrEmpty(strVaule))
                {
                    return int.Parse(strVaule);
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds a title and a share message containing strUserID and passes them to native
        /// ShareContent; without the activity nothing happens.
        /// </summary>
        public void NativeShareContent()
		{
            string title = "终极狂飙：竞赛版";
            string content = string.Format("分享一款超好玩的赛车手游\n来就送超值豪礼哦。\n游戏下载地址：www.racing-game.example；\n我的ID码为：{0}”", strUserID);
			if (g_pUnityAndroidActivity != null)
			{
				g_pUnityAndroidActivity.Call("ShareContent",title,content);
			}
		}

        /// <summary>
        /// Turns the charge item into JSON through PayInfo and passes it to native code. The call
        /// also carries the NetConnection GameObject name, the callback method name onPaySDKShowed
        /// and the item's product type. It returns the native int, or 0 without the activity.
        /// </summary>
        public int NativeShowPaySDK(ChargeItem pItem)
        {
            if (g_pUnityAndroidActivity != null)
            {
                PayInfo ret = PayInfo.CreateInstance(pItem);
                string strPayInfo = ret.ToJsonString();
                return g_pUnityAndroidActivity.Call<int>("U3d2SdkPay", NetConnection.g_pInstance.gameObject.name, "onPaySDKShowed",strPayInfo, pItem.strPaySDKProductType);
            }
            return 0;
        }

        public void NativeSdkLogout()
        {
            if (g_pUnityAndroidActivity != null)
            {
                g_pUnityAndroidActivity.Call("U3d2SdkLogout");
            }
        }

        public void nativeSdkLogin()
        {
            if (g_pUnityAndroidActivity != null)
            {
                g_pUnityAndroidActivity.Call("U3d2SdkLogin");
            }
        }

        public void ExitGame()
        {
            if (g_pUnityAndroidActivity != null)
            {
                Debug.Log("rennovex:调用Java退出游戏弹窗");
                g_pUnityAndroidActivity.Call("exitGame");
            }
        }

        /// <summary>
        /// Sends a quitGame analytics event whose num value comes from the running counter in
        /// TalkData.getNumberAndAddCount, then notifies native code; without the activity neither
        /// happens.
        /// </summary>
        public void NativeOnExitGame()
        {
            if (g_pUnityAndroidActivity != null)
            {
                var tdDic11 = new Dictionary<string, object>();
                String key_quit = "QuitGame";
                int cnum11 = TalkData.getNumberAndAddCount(key_quit);
                tdDic11.Add("num", cnum11);
                TalkingDataGA.OnEvent("quitGame", tdDic11);

                g_pUnityAndroidActivity.Call("U3d2SdkOnExitGame");
            }
        }

        public void YoungCheck()
        {
            if (g_pUnityAndroidActivity != null)
            {
                g_pUnityAndroidActivity.Call("Jiazhang");
            }
        }

        public void UserAgree()
        {
            if (g_pUnityAndroidActivity != null)
            {
                // 调用安卓插件
                g_pUnityAndroidActivity.Call("Disclaimer");
            }
        }

        public void RealName()
        {
            if (g_pUnityAndroidActivity != null)
            {
                g_pUnityAndroidActivity.Call("RealName");
            }
        }

        /// <summary>
        /// Returns the native result, or 0 when there is no activity.
        /// </summary>
        public int NativeShowExit()
        {
            if (g_pUnityAndroidActivity != null)
            {
                return g_pUnityAndroidActivity.Call<int>("U3d2SdkShowExit");
            }
            return 0;
        }

        public void NativeExit()
        {
            if (g_pUnityAndroidActivity != null)
            {
                g_pUnityAndroidActivity.Call("U3d2SdkExit");
            }
        }

        /// <summary>
        /// The result comes back through NetConnection's GameObject and its onLocatedMyself method,
        /// not through a return value.
        /// </summary>
        public void NativeGetLocation()
        {
            if (g_pUnityAndroidActivity != null)
            {
                g_pUnityAndroidActivity.Call("GetMyLocation", NetConnection.g_pInstance.gameObject.name, "onLocatedMyself");
            }
        }

        /// <summary>
        /// Same callback target as NativeGetLocation; the native side shows its location dialog
        /// before locating.
        /// </summary>
        public void NativeShowLocationDlgAndGetLocation()
        {
            if (g_pUnityAndroidActivity != null)
            {
                g_pUnityAndroidActivity.Call("ShowLocationDlgAndGetLocation", NetConnection.g_pInstance.gameObject.name, "onLocatedMyself");
            }
        }

        /// <summary>
        /// Returns 0 when there is no activity.
        /// </summary>
        public int NativeGetEnabledLocationProvider()
        {
            if (g_pUnityAndroidActivity != null)
            {
                return g_pUnityAndroidActivity.Call<int>("GetEnabledLocationProvider");
            }
            return 0;
        }

        public string NativeGetGameId()
        {
            if (g_pUnityAndroidActivity != null)
            {
                return g_pUnityAndroidActivity.Call<string>("getGameId");
            }
            return string.Empty;
        }

        /// <summary>
        /// The native method names are spelled getVserionCode and getVserionName here and must
        /// match the Java side exactly.
        /// </summary>
        public int NativeGetVserionCode()
        {
            if (g_pUnityAndroidActivity != null)
            {
                return g_pUnityAndroidActivity.Call<int>("getVserionCode");
            }
            return 0;
        }

        public string NativeGetVersionName()
        {
            if(g_pUnityAndroidActivity != null)
            {
                return g_pUnityAndroidActivity.Call<string>("getVserionName");
            }
            return string.Empty;
        }

        /// <summary>
        /// Vibrates only when the vibrate bit (8) of nSysSetting is set, so settings must already
        /// be loaded; the default length is 1000 ms.
        /// </summary>
        public void NativeVibrate(long milliseconds = 1000)
        {
            if (IsVibratoOn() && g_pUnityAndroidActivity != null)
            {
                g_pUnityAndroidActivity.Call("Vibrate", milliseconds);
            }
        }

        //返回绝对文件路径
        public string getRandomRecordName(string strRacerId)
        {
            // Joins the record folder, the racer id and two random ints into a file name, for
            // example record folder + "u1_17_42.amr". Two random parts make name clashes between
            // recordings unlikely.
            return string.Format("{0}{1}_{2}_{3}.amr", g_strRecordPath, strRacerId, UnityEngine.Random.Range(0,int.MaxValue), UnityEngine.Random.Range(0, int.MaxValue));
        }

        public void StartScanQRCode(Func<Texture, string, bool> pfnUpdate)
        {
            // Both scan methods use the scanner owned by the NetConnection instance, so that
            // object must exist before scanning starts.
            QRScanner pScanner = NetConnection.g_pInstance.m_pQRScanner;
            pScanner.StartScan(pfnUpdate);
        }

        public void StopScanQRCode()
        {
            QRScanner pScanner = NetConnection.g_pInstance.m_pQRScanner;
            pScanner.StopScan();
        }

        /// <summary>
        /// An empty input falls back to strUserID; the UTF-8 round trip returns the same text. The
        /// string is encoded as a QR code with the ZXing MultiFormatWriter, using a UTF-8
        /// character-set hint and a square size of nQRTextureWH, then copied pixel by pixel into a
        /// new texture.
        /// </summary>
        public Texture2D CreateQRCode(string strUtf8QRString, int nQRTextureWH = 256)
        {
            if (string.IsNullOrEmpty(strUtf8QRString))
            {
                var hKey = System.Text.Encoding.UTF8.GetBytes(strUserID);
                strUtf8QRString = System.Text.Encoding.UTF8.GetString(hKey);          
            }
            Texture2D pQRTexture = new Texture2D(nQRTextureWH, nQRTextureWH);
            BitMatrix bitMatrix;
          
            Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
            hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");          
            bitMatrix = new MultiFormatWriter().encode(strUtf8QRString, BarcodeFormat.QR_CODE, nQRTextureWH, nQRTextureWH, hints);
            // The matrix was requested square, so its Width also serves as the number of rows.
            int height = bitMatrix.Width;
            for (int x = 0; x < bitMatrix.Width; x++)
            {
                for (int y = 0; y < height;y++)
                {
                    if (bitMatrix[x, y])
                    {
                        // The indices are swapped: matrix cell (x, y) is written to texture pixel
                        // (y, x).
                        pQRTexture.SetPixel(y, x, Color.black);
                    }
                    else
                    {
                        pQRTexture.SetPixel(y, x, Color.white);
                    }
                }
            }
            // Apply uploads the SetPixel changes to the GPU; without it the texture would still
            // show its initial contents.
            pQRTexture.Apply();
            return pQRTexture;
        }
        
        /** DispatchOfflineMsg_onLoading
         * C5Game::OnGameLoading接收到匹配信息消息，调用此函数,
         * 比赛开始前调用该函数检测是否需要补发消息
         */
        public void DispatchOfflineMsg_onLoading()
        {
            if (pCurrentRoom == null)
            {
                return;
            }

            for (int i = 0; i < pCurrentRoom.pRacers.Length; i++)
            {
                MatchedRacerInfo pMatchedInfo = pCurrentRoom.pRacers[i];
                if (pMatchedInfo.m_nLocalState == 2)
                {
                    NetConnection.g_pInstance.callRacerOffline(pMatchedInfo);
                }
            }
        }

        /// <summary>
        /// Linear search of the current room by racer id. nIndex is -1 whenever it returns false,
        /// including when there is no room or no racer array. A racer entry with a null strRacerID
        /// would throw at the Equals call.
        /// </summary>
        public bool GetRacerIndex(string strRacerId, out int nIndex)
        {
            nIndex = -1;
            if (pCurrentRoom == null)
            {
                return false;
            }
            MatchedRacerInfo[] pRacers = pCurrentRoom.pRacers;
            if (pRacers == null)
            {
                return false;
            }
            for (nIndex = 0; nIndex < pRacers.Length; nIndex++)
            {
                if (pRacers[nIndex].strRacerID.Equals(strRacerId))
                {
                    return true;
                }
            }
            nIndex = -1;
            return false;
        }

        /// <summary>
        /// Returns -1 when the local player is not in the current room; the empty if block has no
        /// effect.
        /// </summary>
        public int GetRacerIndex()
        {
            int nIndex;
            if (!GetRacerIndex(strUserID, out nIndex))
            {
            }
            return nIndex;
        }

        /// <summary>
        /// Builds this player's racer record from the selected kart, the active skill and the arena
        /// item. Colours without a current choice become 0, a missing active skill becomes -1 for
        /// both id and level, and a null pItem gives 0 entries, 0 points and an empty point name.
        /// m_settingDt.nSelectedKartIndex must be valid.
        /// </summary>
        public MatchedRacerInfo MkMyMatchInfo(ArenaItem pItem)
        {
            MatchedRacerInfo pInfo = new MatchedRacerInfo();
            pInfo.strRacerID = strUserID;
            pInfo.nCompetition = GetSelectedKartInfo().CalcCompetition();
            pInfo.content.nRacerIcon = nIconID;
            pInfo.content.strNickName = strNickName;
            KartInfo pKart = GetSelectedKartInfo();
            pInfo.content.kartAttribute = pKart.GetAttribute(0);
            pInfo.content.nKartId = pKart.GetID();
            pInfo.content.nLevel = nPlayerLevel;
            pInfo.content.nColorId_Paint = pKart.ClrCurrent_Paint == null ? 0 : pKart.ClrCurrent_Paint.nTypeID;
            pInfo.content.nColorId_Sticker = pKart.ClrCurrent_Sticker == null ? 0 : pKart.ClrCurrent_Sticker.nTypeID;
            PlayerSkill pCurrentSkill = GetCurrentActiveSkill();
            if (pCurrentSkill != null)
            {
                pInfo.content.nCurrentSkillId = (short)pCurrentSkill.TypeID;
                pInfo.content.nCurrentSkillLv = (short)pCurrentSkill.GetCurrentLevel();
            }
            else
            {
                pInfo.content.nCurrentSkillId = -1;
                pInfo.content.nCurrentSkillLv = -1;
            }
            if (pItem != null)
            {
                pInfo.content.nEnterCnt = pItem.nEnterCount;
                pInfo.nPoint = pItem.nMatchPoint;
                pInfo.nPointName = pItem.nMatchPointName;
            }
            else
            {
                pInfo.content.nEnterCnt = 0;
                pInfo.nPoint = 0;
                pInfo.nPointName = string.Empty;
            }
            return pInfo;
        }

        #endregion

        #region 设置选项相关成员函数
        /// <summary>
        /// nSysSetting packs the switches as bits: 2 music, 4 effects, 8 vibration, 16 controller.
        /// For example, the value 10 means music and vibration are on and the others off.
        /// </summary>
        public bool IsMusicOn()
        {
            return BitGet(m_settingDt.nSysSetting, 2);
        }

        public bool IsEffectOn()
        {
            return BitGet(m_settingDt.nSysSetting, 4);
        }

        public bool IsVibratoOn()
        {
            return BitGet(m_settingDt.nSysSetting, 8);
        }

        public bool IsControllerOn()
        {
            return BitGet(m_settingDt.nSysSetting, 16);
        }

        /// <summary>
        /// The four setters change only memory; SaveSetting must be called to keep the change on
        /// disk.
        /// </summary>
        public void SetMusicOn(bool bTrue)
        {
            if (bTrue)
            {
                BitSet(ref m_settingDt.nSysSetting, 2);
            }
            else
            {
                BitClr(ref m_settingDt.nSysSetting, 2);
            }
        }

        public void SetEffectOn(bool bTrue)
        {
            if (bTrue)
            {
                BitSet(ref m_settingDt.nSysSetting, 4);
            }
            else
            {
                BitClr(ref m_settingDt.nSysSetting, 4);
            }
        }

        public void SetVibratoOn(bool bTrue)
        {
            if (bTrue)
            {
                BitSet(ref m_settingDt.nSysSetting, 8);
            }
            else
            {
                BitClr(ref m_settingDt.nSysSetting, 8);
            }
        }

        public void SetControllerOn(bool bTrue)
        {
            if (bTrue)
            {
                BitSet(ref m_settingDt.nSysSetting, 16);
            }
            else
            {
                BitClr(ref m_settingDt.nSysSetting, 16);
            }
        }

        /// <summary>
        /// Writes the settings with BinaryFormatter through serialize. Failures are logged and not
        /// thrown, so a failed save leaves the old file or no file.
        /// </summary>
        public void SaveSetting()
        {
            serialize(ref m_settingDt, g_strSettingFileName);
        }

        #endregion

        #region 车辆相关成员函数
        /// <summary>
        /// No bounds check. The index stays valid through SelectNextKart clamping,
        /// SelectBestUnlockKart and checkSavedData; setSelectKartIndex stores any value.
        /// </summary>
        public KartInfo GetSelectedKartInfo()
        {
            return m_pKartInfo[m_settingDt.nSelectedKartIndex];
        }


        /// <summary>
        /// Clamps into range before storing. With 5 karts, 7 becomes 4 and -2 becomes 0.
        /// </summary>
        public KartInfo SelectNextKart(int nextKartIndex)
        {
            int nIndex = nextKartIndex;
            if (nIndex >= m_pKartInfo.Length)
            {
                nIndex = m_pKartInfo.Length - 1;
            }
            else if (nIndex < 0)
            {
                nIndex = 0;
            }
            m_settingDt.nSelectedKartIndex = nIndex;
            return GetSelectedKartInfo();
        }

        /// <summary>
        /// Stores the index without clamping, so a later GetSelectedKartInfo throws if it is out of
        /// range.
        /// </summary>
        public void setSelectKartIndex(int kartIndex)
        {
            m_settingDt.nSelectedKartIndex = kartIndex;
        }

        //调用该函数时默认排序
        public int GetCarIndex(int carId)
        {
            // Starts at 0, so an unknown car id returns 0, the same as the first kart.
            int index = 0;
            for (int i = 0; i < m_pKartInfo.Length; i++)
            {
                if (m_pKartInfo[i].GetID() == carId)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Shows the star-up dot only for an unlocked kart whose initialStar is below highestStar -
        /// 1. The first loop returns true as soon as a slot that is not maxed has its next token
        /// cost covered by growPoint. The second loop then returns true only if the first four
        /// slots are all at their highest stone number.
        /// </summary>
        public bool IsCarRedPotEnable()
        {
            bool iscarupstar = false;
            KartInfo curKart = AppConfig.g_pInfo.GetSelectedKartInfo();
            if (curKart.IsLocked())
                return iscarupstar;
            if (curKart.initialStar < curKart.highestStar - 1)
            {
                for (int i = 0; i < curKart.stoneCurrNumber.Length; i++)
                {
                    int tempValue = 0;
                    // Costs are read from a flat per-slot list with 6 entries per star. For
                    // example, initialStar 1 and stoneCurrNumber 2 give tempValue 8, so the cost
                    // of the next stone is stoneTokenNumber[i][9].
                    tempValue = curKart.stoneCurrNumber[i] + curKart.initialStar * 6;
                    if (curKart.stoneCurrNumber[i] < int.Parse(curKart.highestStoneNum[i]))
                    {
                        if (AppConfig.g_pInfo.growPoint >= int.Parse(curKart.stoneTokenNumber[i][tempValue + 1]))
                        {
                            iscarupstar = true;
                            return iscarupstar;
                        }
                        else
                        {
                            iscarupstar = false;
                        }
                    }

                }
                // Fixed at four slots, unlike the loop above, which uses the array length.
                for (int i = 0; i < 4; i++)
                {
                    if (curKart.stoneCurrNumber[i] >= int.Parse(curKart.highestStoneNum[i]))
                    {
                        iscarupstar = true;
                    }
                    else
                    {
                        iscarupstar = false;
                        return iscarupstar;
                    }
                }
            }
            return iscarupstar;
        }

        public int getSelectKartIndex()
        {
            return m_settingDt.nSelectedKartIndex;
        }

        /// <summary>
        /// Scans from the end, so it picks the unlocked kart with the highest index. If every kart
        /// is locked the index is left unchanged.
        /// </summary>
        public KartInfo SelectBestUnlockKart()
        {
            for (int i = m_pKartInfo.Length - 1; i > -1; i--)
            {
                if (m_pKartInfo[i].IsLocked() == false)
                {
                    m_settingDt.nSelectedKartIndex = i;
                    break;
                }
            }
            return GetSelectedKartInfo();
        }
        /// <summary>
        /// Reports whether moving to the next or previous kart stays in range. With 5 karts and
        /// index 4, bHasNext is false and bHasPrev is true.
        /// </summary>
        public void TestSelectKartNP(out bool bHasNext, out bool bHasPrev)
        {
            int nIndex = m_settingDt.nSelectedKartIndex;
            bHasNext = (nIndex < m_pKartInfo.Length - 1);
            bHasPrev = (nIndex > 0);
        }
        public void TestSelectKartNP(int nIndex, out bool bHasNext, out bool bHasPrev)
        {
            bHasNext = (nIndex < m_pKartInfo.Length - 1);
            bHasPrev = (nIndex > 0);
        }
        #endregion

        #region 赌注
        public bool IsGambingEnabled
        {
            get
            {
                return m_bGamblingEnabled;
            }
        }
        #endregion

        #region 幸运大转盘
        public bool IsLuckydrawEnabled
        {
            get
            {
                return m_bLuckydrawable;
            }
        }
        #endregion

        #region 属性成员
        /// <summary>
        /// Defaults to 15; parse_cfg_C5Property replaces it with the C5_match_Time value.
        /// </summary>
        public int GetMatchTime
        {
            get
            {
                return MatchTime;
            }
        }
        public string UserID
        {
            get
            {
                return strUserID;
            }
        }

        /// <summary>
        /// The three money counts are read from the material store, so m_pMStore must exist (set
        /// while bundle 1 is parsed).
        /// </summary>
        public int CoinCnt
        {
            get
            {
                return m_pMStore.GetMoneyCount(IKartMaterial.PrefabTypeID_Coin);
            }
        }

        public int DiamondCnt
        {
            get
            {
                return m_pMStore.GetMoneyCount(IKartMaterial.PrefabTypeID_Diamond);
            }
        }

        public int aoBiCnt
        {
            get
            {
                return m_pMStore.GetMoneyCount(IKartMaterial.PrefabTypeID_AoBi);
            }
        }

        public void SetSdkId(string newId)
        {
            strSdkID = newId;
        }

        /// <summary>
        /// Builds the id sent with the channel number. For example, strSdkID "abc" with channel
        /// 1002 gives "abc&amp;1002". An empty SDK id or "NoUuid" instead gives strMyDevID +
        /// "-NoUuid-" + nImei + "&amp;" + channel. The channel is read through g_pInfo rather than
        /// this.
        /// </summary>
        public string DevId
        {
            get
            {

                string strSdkIDResult;
                if (string.IsNullOrEmpty(strSdkID))
                {
                    strSdkIDResult = "NoUuid";
                }
                else
                {
                    strSdkIDResult = strSdkID;
                }
                if (strSdkIDResult.Equals("NoUuid"))
                {
                    return strMyDevID + "-" + strSdkIDResult + "-" + nImei.ToString() + "&" + AppConfig.g_pInfo.nChannelVersion.ToString();
                }
                return strSdkIDResult + "&" + AppConfig.g_pInfo.nChannelVersion.ToString();
            }
        }

        public string NickName
        {
            get
            {
                return strNickName;
            }
        }

        
        public int PlayerLevel
        {
            get
            {
                return nPlayerLevel;
            }
        }

        public int PlayerExp
        {
            get
            {
                return nPlayerExp;
            }
        }

        /// <summary>
        /// Truncates instead of rounding: 0.567 becomes "56%".
        /// </summary>
        public string WinRate
        {
            get
            {
                int nRate = (int)(fWinningPercentage * 100);
                return nRate.ToString() + "%";
            }
        }

        public int EnterGameCount
        {
            get
            {
                return enterGameCount;
            }
        }

        /// <summary>
        /// Always returns false in this code.
        /// </summary>
        public bool isNewPlayer
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Needs m_pSignCfg, which parseBundleCfg2 creates, and reports the seven-day sign as open
        /// when fresh rewards were configured.
        /// </summary>
        public bool isOpenSign
        {
            get
            {
                return m_pSignCfg.m_pFreshRewards != null;
            }
        }

        /// <summary>
        /// For example, not signed today with a count of 6 gives true, and a count of 7 gives
        /// false.
        /// </summary>
        public bool isCanSign
        {
            get
            {
                return (!isTodaySigned && sevenSignDayCount < 7);
            }
        }
        #endregion

        #region 车辆相关函数
        /// <summary>
        /// Does not stop at the first match, so when ids repeat the last matching kart's name wins;
        /// an unknown id gives an empty string.
        /// </summary>
        public string GetCarName(int carId)
        {
            string carName = string.Empty;
            for (int i = 0; i < m_pKartInfo.Length; i++)
            {
                if (carId == m_pKartInfo[i].GetID())
                {
                    carName = m_pKartInfo[i].carName;
                }
            }
            return carName;
        }
        #endregion
        #region 用户数据操作接口函数

        /// <summary>
        /// Coin rewards are scaled by the attributes of skills of type 3 and type 5, and experience
        /// by types 1 and 5; other ids give 0. For example, 100 coins with multipliers 1.2 and 1.1
        /// give about 132 after truncation. Skills of those types must exist, since a missing one
        /// makes getSkillby_PlayerSkillType return null.
        /// </summary>
        public int GetTBoxAddValue(ref IDCntPair pair)
        {
            int nResult;
            if (pair.nID == IKartMaterial.PrefabTypeID_Coin)
            {
                float fCoinAttribute = getSkillby_PlayerSkillType(3).GetAttribute(0);
                float fVip = getSkillby_PlayerSkillType(5).GetAttribute(0);
                nResult = (int)(pair.nCnt * fCoinAttribute*fVip);
            }
            else if (pair.nID == IKartMaterial.PrefabTypeID_Exp)
            {
                float fExpAttribute = getSkillby_PlayerSkillType(1).GetAttribute(0);
                float fVip = getSkillby_PlayerSkillType(5).GetAttribute(0);
                nResult = (int)(pair.nCnt * fExpAttribute*fVip);
            }
            else
            {
                nResult = 0;
            }
            return nResult;
        }

        /// <summary>
        /// Linear search by TypeID; returns null when no skill has that type.
        /// </summary>
        protected PlayerSkill getSkillby_PlayerSkillType(int nType)
        {
            foreach (PlayerSkill pInfo in m_pMySkills)
            {
                if (pInfo.TypeID == nType)
                {
                    return pInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first skill whose GetSkillType is 1 and that is in use, or null when there
        /// is none.
        /// </summary>
        public PlayerSkill GetCurrentActiveSkill()
        {
            foreach (PlayerSkill pInfo in m_pMySkills)
            {
                if (pInfo.GetSkillType() == 1 && pInfo.IsUsing())
                {
                    return pInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Needs pCurrentRoom to be set. When the room has no arena item, 10000 is sent as the
        /// enter count.
        /// </summary>
        public byte[] SerializeMyCompetitorInfo()
        {
            CompetitorInfo info;
            ArenaItem pItem = pCurrentRoom.GetAreanItem();
            if (pItem != null)
            {
                info.nEnterCnt = pItem.nEnterCount;
            }
            else
            {
                info.nEnterCnt = 10000;
            }
            return info.ToByteArray();
        }

        public void UpdateMatchedRoomInfo(MatchedRoomInfo pRoomInfo)
        {
            pCurrentRoom = pRoomInfo;
        }

        public bool IsMaterialEnough(IDCntPair pPair)
        {
            return m_pMStore.IsMaterialEnough(pPair);
        }

        public int GetMaterialCount(int nTyeID)
        {
            return m_pMStore.GetMaterialCount(nTyeID);
        }

        //搜索材料，nTypeID的最低位0xff表示所有，否则表示具体的材料
        //数量小于等于16
        public int FindMaterialLst(int nTypeID, List<IKartMaterial> lstResult, Predicate<IKartMaterial> predicate)
        {
            return m_pMStore.FindMaterialLst(nTypeID, lstResult, predicate);
        }

        //遍历材料列表
        public void TraverseMaterial(int nTypeID, Predicate<IKartMaterial> predicate)
        {
            m_pMStore.TraverseMaterial(nTypeID, predicate);
        }


        public List<IKartMaterial> GetMaterialLst(KMType nType = KMType.Component)
        {
            return m_pMStore.GetMaterialLst(nType);
        }

        public IKartMaterial CreateMaterialTemplate(int nTypeID)
        {
            return m_pMStore.CreateMaterialTemplate(nTypeID);
        }

        public List<IKartMaterial> GetComponentLst(int nSlotID)
        {
            return m_pMStore.GetComponentLst(nSlotID);
        }

        public int GetStoreUnlockCellCnt()
        {
            return m_pMStore.GetUnlockCellCnt();
        }

        public int GetSkillPrintCnt()
        {
            return m_pMStore.GetSkillPrintCnt();
        }
        //是否有无主的组件
        public bool HaveFreeComponent(int nComponentType)
        {
            bool bMatchComponent = false;
            m_pMStore.TraverseMaterialLst(KMType.Component, (pComponent) =>
            {
                KartComponent pInfo = (KartComponent)pComponent;
                if (pInfo.getCompentType() == nComponentType)
                {
                    if (pInfo.getOwner() == null)
                    {
                        bMatchComponent = true;
                        return false;
                    }
                }
                return true;
            });
            return bMatchComponent;
        }

        public IKartMaterial FindSinglePartment(int nTypeID)
        {
            return m_pMStore.FindSinglePartment(nTypeID);
        }

        public bool StoreIsFull()
        {
            return m_pMStore.IsFull();
        }

        /// <summary>
        /// Always creates the entry through CreatePartment with the pair's id and count.
        /// </summary>
        public void AddMaterial(ref IDCntPair pPair)
        {
            m_pMStore.AddMaterial(m_pMStore.CreatePartment(pPair.nID, pPair.nCnt));
        }
        #endregion
        /*清除比赛数据*/
        public void ClearRaceData()
        {
            // Only match results are cleared; player, store and kart data stay as they are.
            pCurrentRoom = null;
            pCurrentReward = null;
            pTreasureBox = null;
        }

        #region 房间相关操作函数

        /// <summary>
        /// The predicate works the other way round: returning false selects that racer and ends the
        /// search. The method returns null when there is no room, no racer array or no match.
        /// </summary>
        internal MatchedRacerInfo traverseRacer_AtCurrentRoom(Predicate<MatchedRacerInfo> predicate)
        {
            if (pCurrentRoom == null)
            {
                return null;
            }
            if (pCurrentRoom.pRacers == null)
            {
                return null;
            }
            foreach (MatchedRacerInfo pInfo in pCurrentRoom.pRacers)
            {
                if (!predicate(pInfo))
                {
                    return pInfo;
                }
            }            
            return null;
        }


        /// <summary>
        /// Selects the racer whose strRacerID equals strId, by returning false for that entry.
        /// </summary>
        public MatchedRacerInfo GetRacer_AtCurrentRoom(string strId)
        {
            return traverseRacer_AtCurrentRoom((pInfo) =>
                {
                    if (strId.Equals(pInfo.strRacerID))
                    {
                        return false;
                    }
                    return true;
                });
        }


        public bool IsBoxRewardExist()
        {
            if (pTreasureBox != null && pTreasureBox.pRewards != null
                && pTreasureBox.pRewards.Length > 0)
            {
                return true;
            }
            return false;
        }

        //房间内未初始化完成
        //不要用下列方法 通过nRacerIndexInRoom索引的玩家信息
        public string GetRoomedRacerName(int nRacerIndexInRoom, string strRacerID)
        {
            // strRacerID is not used, and the index is not range-checked; the caller must pass an
            // index that exists in the room's racer array.
            if (pCurrentRoom == null)
            {
                return string.Empty;
            }
            return pCurrentRoom.pRacers[nRacerIndexInRoom].content.strNickName;
        }

        /// <summary>
        /// Finds the index by id first, so it is the index-free way to get a name; it returns an
        /// empty string when the racer is not found.
        /// </summary>
        public string FindRoomedRacerName(string strRacerID)
        {
            int nIndex;
            if (GetRacerIndex(strRacerID, out nIndex))
            {
                return GetRoomedRacerName(nIndex, strRacerID);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns -1 without a room; like GetRoomedRacerName it ignores strRacerID and does not
        /// check the index.
        /// </summary>
        public int GetRoomedRacerIcon(int nRacerIndexInRoom, string strRacerID)
        {
            if(pCurrentRoom == null)
            {
                return -1;
            }
            return pCurrentRoom.pRacers[nRacerIndexInRoom].content.nRacerIcon;
        }
        #endregion

        #region 大奖赛相关接口（次数，甲级，乙级商店，特价条目）
        /** GetArenaItems
        * m_lstArenaCfg的属性接口
        */
        public ArenaItem[] GetArenaItems()
        {
            // All items are returned while the grand prix is enabled, or when there are at most 4.
            // Otherwise a new array keeps only items with whetherOpen set; for example, 6 items
            // with 3 open give 3.
            if (m_pGPrixConfig.IsEnabled)
            {
                return m_lstArenaCfg;
            }
            if (m_lstArenaCfg.Length <= 4)
            {
                return m_lstArenaCfg;
            }
            List<ArenaItem> lstResult = new List<ArenaItem>();
            foreach (ArenaItem i in m_lstArenaCfg)
            {
                if (i.whetherOpen == true)
                {
                    lstResult.Add(i);
                }
            }
            return lstResult.ToArray();
        }
        #endregion

        #region 通过服务器更新用户数据接口函数


        public void setCoinCnt(int coinCnt)
        {
            m_pMStore.SetMoneyCount(IKartMaterial.PrefabTypeID_Coin, coinCnt);
        }


        /// <summary>
        /// Returns null for an unknown id; m_dictId2Desc must already be loaded from IDSummary.
        /// </summary>
        public ResInfo FindResInfo(int nTypeID)
        {
            ResInfo pResult;
            m_dictId2Desc.TryGetValue(nTypeID, out pResult);
            return pResult;
        }

        /// <summary>
        /// Called before components are re-read from the server, so each kart's equipment is
        /// rebuilt from scratch instead of piling up.
        /// </summary>
        protected void clearAllKartEquippedComponents()
        {
            for (int i = 0; i < m_pKartInfo.Length; i++)
            {
                m_pKartInfo[i].clearEquippedComponents();
            }
        }

        /// <summary>
        /// Indexes by id with no bounds check.
        /// </summary>
        public RoadConfig GetRoadConfig(int nID)
        {
            return m_pAllRoads[nID];
        }

        public int GetKartUnlockCnt()
        {
            int nCnt = 0;
            for (int i = 0; i < m_pKartInfo.Length; i++)
            {
                if (!m_pKartInfo[i].IsLocked())
                {
                    nCnt++;
                }
            }
            return nCnt;
        }
        /// <summary>
        /// Returns the live list, so callers see later refreshes and any changes they make affect
        /// this state.
        /// </summary>
        public List<EmailData> GetEmailLst()
        {
            return m_lstEmails;
        }

        /// <summary>
        /// Rebuilds the read set only from the emails currently listed, so read marks for emails
        /// that are no longer listed are dropped. An empty set deletes the file; File.Delete does
        /// nothing for a missing file.
        /// </summary>
        public void SaveEmailRead()
        {
            m_dictEmailRead.Clear();
            foreach (var pInfo in m_lstEmails)
            {
                if (pInfo.IsRead())
                {
                    m_dictEmailRead.Add(pInfo.strID);
                }
            }
            if (m_dictEmailRead.Count == 0)
            {
                File.Delete(g_strEmailFileName);
            }
            else
            {
                List<string> lst = new List<string>(m_dictEmailRead);
                serialize(ref lst, g_strEmailFileName);
            }
        }

        /// <summary>
        /// Keeps friend mails that are marked read and have not expired as of now in UTC. The old
        /// file is deleted first and a new one is written only when something remains.
        /// </summary>
        public void SaveFriendEmailReaded()
        {
            DateTime dtCurrent = DateTime.UtcNow;
            List<FriendEmail> lst = new List<FriendEmail>();
            foreach (FriendEmail pInfo in m_lstFriendMail)
            {
                if (pInfo.IsRead() != 0 && !pInfo.IsExpired(dtCurrent))
                {
                    lst.Add(pInfo);
                }
            }
            if (File.Exists(g_strReadFriendEmailFileName))
            {
                File.Delete(g_strReadFriendEmailFileName);
            }
            if (lst.Count > 0)
            {
                serialize(ref lst, g_strReadFriendEmailFileName);
            }
        }

        /// <summary>
        /// Expired messages are cleared before the emptiness check, so a recorder holding only
        /// expired messages leaves no file.
        /// </summary>
        public void SaveFriendChatData()
        {
            if (File.Exists(g_strFriendChatFileName))
            {
                File.Delete(g_strFriendChatFileName);
            }
            m_pFriendChatRecorder.ClearExpiredMsg();
            if (!m_pFriendChatRecorder.IsEmpty())
            {
                serialize(ref m_pFriendChatRecorder, g_strFriendChatFileName);
            }
        }


        internal void addEmailData(EmailData pEmail)
        {
            m_lstEmails.Add(pEmail);
        }

        /// <summary>
        /// Sorts ascending by GetOrder; List.Sort is not stable, so emails with equal order may
        /// swap places.
        /// </summary>
        internal void sortEmialData()
        {
            m_lstEmails.Sort((pA, pB) =>
                {
                    return pA.GetOrder().CompareTo(pB.GetOrder());
                });
        }

		/// <summary>
		/// Returns true for an unread email that has no rewards, or for any email whose rewards are
		/// not fetched. Despite their names, bRead is true when the email has not been read and
		/// bFatched is true when it has not been fetched.
		/// </summary>
		public bool TipEmail()
		{
			foreach(EmailData pEml in m_lstEmails)
			{
                bool bRead = !pEml.IsRead();
                bool bFatched = !pEml.IsFetched();
                if (bRead)
                {
                    if (pEml.pReWards == null || pEml.pReWards.Length == 0)
                    {
                        return true;
                    }
                }
                if (bFatched)
                {
                    return true;
                }
			}
			return false;
		}
        public void TipSign(out bool bDailySign, out bool bAccumulateSign, out bool bActivitySign)
        {
            m_pSignCfg.TipSignData(out bDailySign, out bAccumulateSign, out bActivitySign);
        }

        /// <summary>
        /// The activity-sign result is replaced by false. The dot then depends on daily or
        /// accumulated sign, either recharge dot, or remaining wheel spins.
        /// </summary>
        public bool TipActivitySign()
        {
            bool bDailySign, bAccumulateSign, bActivitySign;
            TipSign(out  bDailySign, out bAccumulateSign, out bActivitySign);
            bActivitySign = false; // 活动签到暂时不用
            return bDailySign || bAccumulateSign || bActivitySign || IsShowSingleRechargeRedPot()
                || IsShowCumulativeRedPot() || m_nRestWheelSpinCnt > 0;
        }

        public bool IsFishLocalGuideFlgExist(int nFlg)
        {
            return m_dictLocalNewGuide.Contains(nFlg);
        }

        /// <summary>
        /// A HashSet ignores duplicates anyway, so the Contains check changes nothing.
        /// </summary>
        public void setFishLocalGuiFlg(int nFlg)
        {
            if (!m_dictLocalNewGuide.Contains(nFlg))
            {
                m_dictLocalNewGuide.Add(nFlg);
            }
        }

        /// <summary>
        /// A flag counts as set when either the server set or the local set holds it.
        /// </summary>
        public bool IsFishGuideFlgExist(int nFlg)
        {
            if (m_dictNewGuide.Contains(nFlg))
            {
                return true;
            }
            if (m_dictLocalNewGuide.Contains(nFlg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as any lottery reports a free draw.
        /// </summary>
        public bool TipLottery()
        {
            foreach (ILottery pLottery in m_pLottery)
            {
                if (pLottery.IsFree())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A skill counts as upgradeable when IsUpgradeable returns -1.
        /// </summary>
        public bool IsAnySkillUpgradeable()
        {
            foreach (PlayerSkill pInfo in m_pMySkills)
            {
                if (pInfo.IsUpgradeable() == -1)
                {
                    return true;
                }
            }                
            return false;
        }

        public bool IsAnyKartUpgradeable()
        {
            foreach (var pInfo in m_pKartInfo)
            {
                if (pInfo.IsUpgradeable())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The traversal stops at the first component that can be upgraded.
        /// </summary>
        public bool IsAnyComponentUpgradeable()
        {
            bool bEnhanceable = false;
            m_pMStore.TraverseMaterialLst(KMType.Component, (pComponent) =>
            {
                if (((KartComponent)pComponent).IsUpgradeable())
                {
                    bEnhanceable = true;
                    return false;
                }
                return true;
            });
            return bEnhanceable;
        }
        #endregion

        #region 签到相关功能函数
        internal SignConfig GetSignConfig()
        {
            return m_pSignCfg;
        }

        #endregion

        #region 竞赛相关接口
        /// <summary>
        /// parse_cfg_TaskAchievement fills m_pAchievement: slot 0 is the sorted list of every item
        /// by index, slot 1 is the task list and slot 2 is the achievement list. The `as` casts
        /// give null if a slot holds another type.
        /// </summary>
        protected SortedList<int, AchievementItem> GetAchievementList(out List<AchievementItem> lstTask, out List<AchievementItem> lstAchievement)
        {
            SortedList<int, AchievementItem> achievementLst = m_pAchievement[0] as SortedList<int, AchievementItem>;
            lstTask = m_pAchievement[1] as List<AchievementItem>;
            lstAchievement = m_pAchievement[2] as List<AchievementItem>;
            return achievementLst;
        }
        public List<AchievementItem> GetTaskList()
        {
            List<AchievementItem> lstTask, lstAchievement;
            GetAchievementList(out lstTask, out lstAchievement);
            return lstTask;
        }
        public List<AchievementItem> GetAchievementList()
        {
            List<AchievementItem> lstTask, lstAchievement;
            GetAchievementList(out lstTask, out lstAchievement);
            return lstAchievement;
        }

        /// <summary>
        /// Moves every item whose state is 2 to the front of both lists. Inserting each at index 0
        /// reverses their relative order: [A(1), B(2), C(2)] becomes [C, B, A]. One temporary list
        /// is shared and cleared for each call of the helper.
        /// </summary>
        public void ReorderAchievementLst()
        {
            Action<List<AchievementItem>, List<AchievementItem>> fnRmvReorder = (lstSrc, lstTmp) =>
                {
                    lstTmp.Clear();
                    lstSrc.RemoveAll((item) =>
                    {
                        if (item.GetState() == 2)
                        {
                            lstTmp.Add(item);
                            return true;
                        }
                        return false;
                    });
                    foreach (var i in lstTmp)
                    {
                        lstSrc.Insert(0, i);
                    }
                };
            List<AchievementItem> lstTask, lstAchievement;
            GetAchievementList(out lstTask, out lstAchievement);
            List<AchievementItem> lstTmp = new List<AchievementItem>();
            fnRmvReorder(lstTask, lstTmp);
            fnRmvReorder(lstAchievement, lstTmp);
        }

        /// <summary>
        /// Returns true when any task in the task list reports Tip; the sorted list returned
        /// alongside is not used.
        /// </summary>
        public bool TipTaskLst()
        {
            SortedList<int, AchievementItem> achievementLst;
            List<AchievementItem> lstTask, lstAchievement;
            achievementLst = GetAchievementList(out lstTask, out lstAchievement);
            foreach (var pInfo in lstTask)
            {
                if (pInfo.Tip())
                {
                    return true;
                }
            }
            return false;
        }

        public bool TipAchievementLst()
        {
            SortedList<int, AchievementItem> achievementLst;
            List<AchievementItem> lstTask, lstAchievement;
            achievementLst = GetAchievementList(out lstTask, out lstAchievement);
            foreach (var pInfo in lstAchievement)
            {
                if (pInfo.Tip())
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 比赛相关
        /// <summary>
        /// Matches on strMatchMode and returns null when no arena has that mode.
        /// </summary>
        public ArenaItem GetAreanItemById(string strId)
        {
            foreach (var pInfo in m_lstArenaCfg)
            {
                if (pInfo.strMatchMode.Equals(strId))
                {
                    return pInfo;
                }
            }
            return null;
        }
        #endregion

        #region 抽奖相关
        /// <summary>
        /// Indexes m_pLottery by the enum value; a type that parse_cfg_LuckDraw did not fill gives
        /// null.
        /// </summary>
        public ILottery GetLotteryConfig(ILottery.Type nType)
        {
            return m_pLottery[(int)nType];
        }
        #endregion

        #region 签到相关功能函数定义

        public SignConfig.SignReward[] Get30DaySignData(out int nMonth, out int nAcclSignCnt)
        {
            nMonth = m_pSignCfg.m_nCurrentMonth;
            nAcclSignCnt = m_pSignCfg.m_nAccSignCnt;
            return m_pSignCfg.Get30DaySignCfg();
        }
        #endregion

        #region 玩家等级经验
        /// <summary>
        /// Compares with the level of the last row of the level table, so that table must be loaded
        /// and non-empty.
        /// </summary>
        public bool IsMaxPlayerLevel()
        {
            return nPlayerLevel >= m_lstPlayerLvCfg[m_lstPlayerLvCfg.Count - 1].m_nLevel;
        }

        public int GetPlayerUpgradeExp()
        {
            if(IsMaxPlayerLevel())
            {
                return 0;
            }
            // Uses row nPlayerLevel - 1, whose value parse_cfg_levelExp made cumulative. For
            // example, steps of 100, 150 and 200 are stored as 100, 250 and 450, so level 2
            // returns 250.
            return m_lstPlayerLvCfg[nPlayerLevel-1].m_nUpgradeExp;
        }
        #endregion

        #region 每周签到功能函数定义
        public SignConfig.FishReward[] GetFish7DaySignData()
        {
            return m_pSignCfg.m_pFreshRewards;
        }

        public SignConfig.AccmltReward[] GetAcclSignReward()
        {
            return m_pSignCfg.m_pAccumulateRwds;
        }
        #endregion

        #region 商城配置相关功能
        /// <summary>
        /// Picks a kart id by competition value in fixed bands. Below 3500 it is kart 0. Below 5000
        /// it is kart 1 or 2 with even odds, then 2 or 3 below 6500, then 3 or 4 below 8000, each
        /// band only when enough karts exist. For example, 4200 with at least 3 karts gives kart 1
        /// when Random.value exceeds 0.5, otherwise kart 2. Anything else gives kart 4 when more
        /// than 4 karts exist, otherwise kart 0.
        /// </summary>
        public int GetKartIdByCompetition(int nCompetition)
        {
            if (nCompetition < 3500)
            {
                return m_pKartInfo[0].GetID();
            }
            else if (m_pKartInfo.Length > 2 && nCompetition < 5000)
            {
                return UnityEngine.Random.value > 0.5f ? m_pKartInfo[1].GetID() : m_pKartInfo[2].GetID();
            }
            else if (m_pKartInfo.Length > 3 && nCompetition < 6500)
            {
                return UnityEngine.Random.value > 0.5f ? m_pKartInfo[2].GetID() : m_pKartInfo[3].GetID();
            }
            else if (m_pKartInfo.Length > 4 && nCompetition < 8000)
            {
                return UnityEngine.Random.value > 0.5f ? m_pKartInfo[3].GetID() : m_pKartInfo[4].GetID();
            }
            return m_pKartInfo[m_pKartInfo.Length > 4 ? 4 : 0].GetID();
        }

        /// <summary>
        /// Same bands and odds as GetKartIdByCompetition, returning the KartInfo instead of its id.
        /// </summary>
        public KartInfo GetKartByCompetition(int nCompetition)
        {
            if (nCompetition < 3500)
            {
                return m_pKartInfo[0];
            }
            else if (m_pKartInfo.Length > 2 && nCompetition < 5000)
            {
                return UnityEngine.Random.value > 0.5f ? m_pKartInfo[1] : m_pKartInfo[2];
            }
            else if (m_pKartInfo.Length > 3 && nCompetition < 6500)
            {
                return UnityEngine.Random.value > 0.5f ? m_pKartInfo[2] : m_pKartInfo[3];
            }
            else if (m_pKartInfo.Length > 4 && nCompetition < 8000)
            {
                return UnityEngine.Random.value > 0.5f ? m_pKartInfo[3] : m_pKartInfo[4];
            }
            return m_pKartInfo[m_pKartInfo.Length > 4 ? 4 : 0];
        }

        //随机取一辆车
        public KartInfo GetRandomKart()
        {
            int n = UnityEngine.Random.Range(0, m_pKartInfo.Length - 1);
            return m_pKartInfo[n];
        }

        //根据比赛场，示例随机取一辆车
        public KartInfo GetRandomKart(int nCompetition)
        {
            // n is a 1-based position turned into an index at the end. For example, 4700 falls in
            // the "<= 4985" band, so Range(1, 3) gives 1 or 2 and therefore kart 0 or 1. A
            // negative value also lands in that band, because the first test requires a value of
            // at least 0.
            int n = 0;
            if (nCompetition >= 0 && nCompetition <= 4586)
            {
                n = 1;
            }
            else if (nCompetition <= 4985)
            {
                n = UnityEngine.Random.Range(1, 3);
            }
            else if (nCompetition <= 5384)
            {
                n = UnityEngine.Random.Range(1, 4);
            }
            else if (nCompetition <= 6182)
            {
                n = UnityEngine.Random.Range(1, 5);
            }
            else
            {
                n = UnityEngine.Random.Range(2, 5);
            }
            return m_pKartInfo[n - 1];
        }

        //获取商城配置项
        public ChargeItem[] GetStoreCfg(int nFlg)
        {
            // Flag 1 gives cash items minus those with a negative display order and those
            // FilterItem rejects. Flag 2 gives diamond items minus negative display orders. Flags
            // 3 and 4 return the raw arrays, and any other flag returns null.
            if (nFlg == 1)
            {
                List<ChargeItem> lst = new List<ChargeItem>(m_lstCashStoreCfg);
                lst.RemoveAll((p) =>
                {
                    if (p.m_nDspOrder<0)
                    {
                        return true;
                    }
                    return false;
                });
                int ll = m_pKartInfo.Length - 1;
                lst.RemoveAll(p =>FilterItem(p));
                return lst.ToArray();
            }
            else if (nFlg == 2)
            {
                List<ChargeItem> lst = new List<ChargeItem>(m_lstDiamondStoreCfg);
                lst.RemoveAll((p) =>
                {
                    if (p.m_nDspOrder < 0)
                    {
                        return true;
                    }
                    return false;
                });
                return lst.ToArray();
            }
            else if (nFlg == 3)
            {
                return m_lstCashStoreCfg;
            }
            else if (nFlg == 4)
            {
                return m_lstDiamondStoreCfg;
            }
            else
            {
                return null;
            }
        }

       /// <summary>
       /// Returns the first cash item that passes FilterItem, has billing type 3 and does not have
       /// the given TypeID, or null when there is none.
       /// </summary>
       public ChargeItem GetPushPackage(int type)
        {
            List<ChargeItem> lst = new List<ChargeItem>(m_lstCashStoreCfg);
            ChargeItem n = lst.Find(p=> !FilterItem(p) && p.nBillingPointType == 3 && p.TypeID != type);
            return n;
        }
        /// <summary>
        /// Only billing-type-3 packages are filtered, keeping one TypeID chosen from the karts
        /// counted from the end. If either of the last two karts is unlocked, 19 is kept; otherwise
        /// an unlocked kart at ll-2 keeps 18, at ll-3 keeps 17 and at ll-4 keeps 15. With no
        /// unlocked kart among those five, nothing is filtered. Reaching the last test needs at
        /// least five karts. Example: 6 karts with index 3 unlocked and 4 and 5 locked keep only
        /// type 18.
        /// </summary>
        private bool FilterItem(ChargeItem p)
        {
            int ll = m_pKartInfo.Length - 1;
            if (p.nBillingPointType == 3)
            {
                if (!m_pKartInfo[ll].IsLocked() || !m_pKartInfo[ll-1].IsLocked())
                {
                    if (p.TypeID == 19)
                    {
                        return false;
                    }
                    return true;
                }
                else if (!m_pKartInfo[ll - 2].IsLocked())
                {
                    if (p.TypeID == 18)
                    {
                        return false;
                    }
                    return true;
                }
                else if (!m_pKartInfo[ll - 3].IsLocked())
                {
                    if (p.TypeID == 17)
                    {
                        return false;
                    }
                    return true;
                }
                else if (!m_pKartInfo[ll - 4].IsLocked())
                {
                    if (p.TypeID == 15)
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }
        public void IsShowLargeChargeItem()
        {
            if (AppConfig.g_pInfo.LargePackageIsOpen && AppConfig.g_pInfo.DiamondCnt <= 50)
            {
                // The int overload of Random.Range excludes the upper bound, so ids 20 to 23 each
                // come up a quarter of the time.
                int n = UnityEngine.Random.Range(20, 24);//聚花算的大礼包概率 = 1 / 4
                ChargeItem cInfo = FindChargeItemById(1, n);//选择随机聚花算ID
                // The window opens only for an item that exists in the cash store and whose
                // product type contains the "juhuasuan" marker; the call as a whole runs only
                // while the large package is open and diamonds are 50 or fewer.
                if (cInfo != null && cInfo.strPaySDKProductType.Contains("juhuasuan"))
                {
                    UIActivityPackage maPackage = TinyFrameWork.UIManager.GetInstance().ShowWindow(WindowID.WindowID_ActivityPackage, null) as UIActivityPackage;
                    maPackage.ShowPackage(cInfo);
                }
            }
        }

        //通过商品ID获取商品数据
        public ChargeItem FindChargeItemById(int nFlg, int nId)
        {
            // Flag 1 searches the cash store and flag 2 the diamond store; any other flag, or an
            // id not found, returns null.
            if (nFlg == 1)
            {
                foreach (ChargeItem pInfo in m_lstCashStoreCfg)
                {
                    if (pInfo.TypeID == nId)
                    {
                        return pInfo;
                    }
                }
            }
            if (nFlg == 2)
            {
                foreach (ChargeItem pInfo in m_lstDiamondStoreCfg)
                {
                    if (pInfo.TypeID == nId)
                    {
                        return pInfo;
                    }
                }
            }
            return null;
        }
        #endregion

        #region 大奖赛相关功能
        /// <summary>
        /// Enabling stores the begin and end strings and passes the unsigned list to the reward
        /// reset; disabling resets rewards with no list and leaves the stored times as they were.
        /// </summary>
        public void UpdateGrandPrixConfig(bool bEnabled, string strBegin, string strEnd, int[] pUnsignedLst)
        {
            if (bEnabled)
            {
                m_pGPrixConfig.m_strBegin = strBegin;
                m_pGPrixConfig.m_strEnd = strEnd;
                m_pGPrixConfig.ReSetRewardState(true, pUnsignedLst);
            }
            else
            {
                m_pGPrixConfig.ReSetRewardState(false, null);
            }
        }
        /// <summary>
        /// Returns true while at least one grand-prix reward can be fetched.
        /// </summary>
        public bool TipGrandPrixFetchLst()
        {
            return m_pGPrixConfig.GetFirstFetchableReward() != null;
        }
        #endregion
        #region 开启停车位条件
        public bool IsStoreCellUnlockable()
        {
            return this.DiamondCnt >= g_nStoreCellUnlockDiamondCnt;
        }
        #endregion
        #region 好友相关功能
        /** IsMyFriend
         * 検査是自己还是好友
         * 返回结果，2是我自己，1表示在好友列表中，0表示非好友
         */
        public int IsMyFriend(string strID)
        {
            // strUserID must be set, since Equals is called on it; the player's own id is checked
            // before the friend list.
            if (strUserID.Equals(strID))
            {
                return 2;
            }
            if (m_dictAllFriends.ContainsKey(strID))
            {
                return 1;
            }
            return 0;
        }
        
        /// <summary>
        /// Copies the values into a new list before sorting, so the caller may reorder or change
        /// the list without touching m_dictAllFriends.
        /// </summary>
        public List<FriendInfo> GetSortedFriendLst()
        {
            List<FriendInfo> pSortedLst = new List<FriendInfo>(m_dictAllFriends.Count);
            foreach (KeyValuePair<string,FriendInfo> pfriendInfo in m_dictAllFriends)
            {
                pSortedLst.Add(pfriendInfo.Value);
            }

            pSortedLst.Sort(FriendInfo.Compare);
            return pSortedLst;
        }

        /** GetSortedFriendLst_Power
        * 按好友战斗力排序
        */
        public List<FriendInfo> GetSortedFriendLst_Power()
        {
            List<FriendInfo> pSortedLst = new List<FriendInfo>(m_dictAllFriends.Count);
            foreach (KeyValuePair<string, FriendInfo> pfriendInfo in m_dictAllFriends)
            {
                pSortedLst.Add(pfriendInfo.Value);
            }

            pSortedLst.Sort(FriendInfo.ComparePower);
            return pSortedLst;
        }

        /// <summary>
        /// Defers to the chat recorder to decide whether chat deserves a notice.
        /// </summary>
        public bool TipChatRecorder
        {
            get
            {
                return m_pFriendChatRecorder.TipChatRecorder();
            }
        }

        /** updateFriendChatRecorder
        * 去掉过期的聊天记录，首次调用时标记为已初始化并返回true
        */
        public bool updateFriendChatRecorder()
        {
            m_pFriendChatRecorder.ClearExpiredMsg();
            if (!m_pFriendChatRecorder.m_bInitialized)
            {
                m_pFriendChatRecorder.m_bInitialized = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the recorder's live list.
        /// </summary>
        public List<FriendChatHistory> GetChatHistoryLst()
        {
            return m_pFriendChatRecorder.m_lstChatMsg;
        }

        public int GoldenFlowerCnt
        {
            get
            {
                return m_nGoldenFlower;
            }
        }

        public int AoCoinCnt
        {
            get
            {
                return m_nAoCoinCnt;
            }
        }

        public int FlowerCnt
        {
            get
            {
                return m_nFlower;
            }
        }
        #endregion

        #region 头像功能接口
        /// <summary>
        /// Resets every icon; ParseLoginReturn calls this before unlockIcon, so only the ids in the
        /// reply end up unlocked.
        /// </summary>
        protected void lockAllIcon()
        {
            foreach (IconInfo pInfo in m_pIconInfo)
            {
                pInfo.ClearState();
            }
        }

        /// <summary>
        /// Only icons still locked are checked against the unlock list. pOneInfo is copied so the
        /// lambda captures the current icon; each icon costs one linear search of pUnlockLst.
        /// </summary>
        protected void unlockIcon(int[] pUnlockLst)
        {
            IconInfo pOneInfo;
            foreach (IconInfo pInfo in m_pIconInfo)
            {
                pOneInfo = pInfo;
                if (!pOneInfo.IsLocked())
                {
                    continue;
                }
                if (Array.FindIndex(pUnlockLst, (n) => { return n == pOneInfo.nIconID; }) > -1)
                {
                    pOneInfo.UnlockIcon();
                }
            }
        }

        public IconInfo[] GetIconLst()
        {
            return m_pIconInfo;
        }
        #endregion

        #region 车辆查找
        /// <summary>
        /// Returns null when no kart has the id.
        /// </summary>
        public KartInfo FindKartById(int nId)
        {
            return Array.Find(m_pKartInfo, (k) => { return k.GetID() == nId; });
        }
        #endregion
        #region 好友邮件接口

        /// <summary>
        /// Returns true when any friend mail has IsRead() equal to 0.
        /// </summary>
        public bool TipFriendEmail()
        {
            foreach (FriendEmail pInfo in m_lstFriendMail)
            {
                if (pInfo.IsRead() == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /** SetAllNotifyEmailRead
        * 点击好友邮件按钮，进行了好友邮件的检视
        */
        public void SetAllNotifyEmailRead()
        {
            foreach (FriendEmail pInfo in m_lstFriendMail)
            {
                pInfo.SetNotifyEmailRead();
            }
        }
        #endregion

        #region 大转盘功能
        /** WheelFortuneLst
        * 幸运大转盘开启时返回配置列表，否则返回null
        */
        public WheelFortuneItem[] WheelFortuneLst
        {
            get
            {
                return m_bWheelFortuneEnabled ? m_lstWheelFortune : null;
            }
        }
        #endregion

        #region 车辆解锁
        /// <summary>
        /// An unknown kart id counts as not unlocked.
        /// </summary>
        public bool IsKartUnlocked(int nKartId)
        {
            KartInfo pKart = Array.Find(m_pKartInfo, (kk) => { return kk.GetID() == nKartId; });
            if (pKart != null)
            {
                return !pKart.IsLocked();
            }
            return false;
        }

        /// <summary>
        /// Returns null when no kart has the id.
        /// </summary>
        public KartInfo GetKartInfoById(int nKartId)
        {
            KartInfo pKart = Array.Find(m_pKartInfo, (kk) => { return kk.GetID() == nKartId; });
            return pKart;
        }

        /// <summary>
        /// For tier 0 to 3, finds the entry whose dwName equals the player's current rank name and
        /// returns the totalIntegral of the next entry, or of the current one at the top. For
        /// example, ranks A:0, B:100 and C:300 with rank B give 300. An unknown rank or tier gives
        /// 0.
        /// </summary>
        public int upNeedIntergal(int type)
        {
            int fen = 0;
            switch (type)
            {
                case 0:
                    for (int i = 0; i < rookieDwInfoList.Count; i++)
                    {
                        if (rookieDwInfoList[i].dwName.Equals(rookieRank))
                        {
                            if (i < rookieDwInfoList.Count - 1)
                            {
                                fen = rookieDwInfoList[i + 1].totalIntegral;
                            }
                            else
                            {
                                fen = rookieDwInfoList[i].totalIntegral;
                            }
                            break;
                        }
                    }
                    break;
                case 1:
                    for (int i = 0; i < eliteDwInfoList.Count; i++)
                    {
                        if (eliteDwInfoList[i].dwName.Equals(eliteRank))
                        {
                            if (i < eliteDwInfoList.Count - 1)
                            {
                                fen = eliteDwInfoList[i + 1].totalIntegral;
                            }
                            else
                            {
                                fen = eliteDwInfoList[i].totalIntegral;
                            }
                            break;
                        }
                    }
                    break;
                case 2:
                    for (int i = 0; i < supremeDwInfoList.Count; i++)
                    {
                        if (supremeDwInfoList[i].dwName.Equals(supremeRank))
                        {
                            if (i < supremeDwInfoList.Count - 1)
                            {
                                fen = supremeDwInfoList[i + 1].totalIntegral;
                            }
                            else
                            {
                                fen = supremeDwInfoList[i].totalIntegral;
                            }
                            break;
                        }
                    }
                    break;
                case 3:
                    for (int i = 0; i < tycoonDwInfoList.Count; i++)
                    {
                        if (tycoonDwInfoList[i].dwName.Equals(tycoonRank))
                        {
                            if (i < tycoonDwInfoList.Count - 1)
                            {
                                fen = tycoonDwInfoList[i + 1].totalIntegral;
                            }
                            else
                            {
                                fen = tycoonDwInfoList[i].totalIntegral;
                            }
                            break;
                        }
                    }
                    break;
            }
            return fen;
        }

        /* 0 新手 1 精锐 2 至尊 3 土豪 跟排位赛类型获取对应段位的奖杯图片*/
        public string dwGetSpriteNameByDw(int type)
        {
            // Builds "Dw_" plus the entry id, minus 31, 62 or 93 for the elite, supreme and tycoon
            // tiers. For example, an elite entry with id 35 gives "Dw_4". It returns an empty
            // string when the rank is not found.
            string spriteName = string.Empty;
            switch (type)
            {
                case 0:
                    for (int i = 0; i < rookieDwInfoList.Count; i++)
                    {
                        if (rookieDwInfoList[i].dwName.Equals(rookieRank))
                        {
                            spriteName = "Dw_" + rookieDwInfoList[i].id;
                            break;
                        }
                    }
                    break;
                case 1:
                    for (int i = 0; i < eliteDwInfoList.Count; i++)
                    {
                        if (eliteDwInfoList[i].dwName.Equals(eliteRank))
                        {
                            Debug.Log(" rennovex :eliteDwInfoList id =" + eliteDwInfoList[i].id + "rookieDwInfoList[rookieDwInfoList.Count - 1].id =" + rookieDwInfoList[rookieDwInfoList.Count - 1].id);
                            spriteName = "Dw_" + (eliteDwInfoList[i].id - 31);
                            break;
                        }
                    }
                    break;
                case 2:
                    for (int i = 0; i < supremeDwInfoList.Count; i++)
                    {
                        if (supremeDwInfoList[i].dwName.Equals(supremeRank))
                        {
                            spriteName = "Dw_" + (supremeDwInfoList[i].id - 62);
                            break;
                        }
                    }
                    break;
                case 3:
                    for (int i = 0; i < tycoonDwInfoList.Count; i++)
                    {
                        if (tycoonDwInfoList[i].dwName.Equals(tycoonRank))
                        {
                            spriteName = "Dw_" + (tycoonDwInfoList[i].id - 93);
                            break;
                        }
                    }
                    break;
            }
            return spriteName;
        }

        public string dwCupStr(int type)
        {
            // Returns dwSpriteName of the entry matching the player's current rank in the chosen
            // tier, or an empty string.
            string cup = string.Empty;
            switch (type)
            {
                case 0:
                    for (int i = 0; i < rookieDwInfoList.Count; i++)
                    {
                        if (rookieDwInfoList[i].dwName.Equals(rookieRank))
                        {
                         
                            cup = rookieDwInfoList[i].dwSpriteName;
                            break;
                        }
                    }
                    break;
                case 1:
                    for (int i = 0; i < eliteDwInfoList.Count; i++)
                    {
                        if (eliteDwInfoList[i].dwName.Equals(eliteRank))
                        {
                        
                            cup = eliteDwInfoList[i].dwSpriteName;
                            break;
                        }
                    }
                    break;
                case 2:
                    for (int i = 0; i < supremeDwInfoList.Count; i++)
                    {
                        if (supremeDwInfoList[i].dwName.Equals(supremeRank))
                        {
                         
                            cup = supremeDwInfoList[i].dwSpriteName;
                            break;
                        }
                    }
                    break;
                case 3:
                    for (int i = 0; i < tycoonDwInfoList.Count; i++)
                    {
                        if (tycoonDwInfoList[i].dwName.Equals(tycoonRank))
                        {
                        
                            cup = tycoonDwInfoList[i].dwSpriteName;
                            break;
                        }
                    }
                    break;
            }
            return cup;
        }

        /// <summary>
        /// A tier is at its maximum when the points reach the totalIntegral of its last entry. For
        /// example, last entry 2000 with 2000 points gives true. The tier list must not be empty,
        /// or indexing Count - 1 throws; an unknown type returns false.
        /// </summary>
        public bool IsMaxDwLevel(int type)
        {
            bool isMax = false;
            switch (type)
            {
                case 0:
                    if (rookiePoint >= rookieDwInfoList[rookieDwInfoList.Count - 1].totalIntegral)
                    {
                        isMax = true;
                    }
                    else
                    {
                        isMax = false;
                    }
                    break;
                case 1:
                    if (elitePoint >= eliteDwInfoList[eliteDwInfoList.Count - 1].totalIntegral)
                    {
                        isMax = true;
                    }
                    else isMax = false;
                    break;
                case 2:
                    if (supremePoint >= supremeDwInfoList[supremeDwInfoList.Count - 1].totalIntegral)
                        isMax = true;
                    else isMax = false;
                    break;
                case 3:
                    if (tycoonPoint >= tycoonDwInfoList[tycoonDwInfoList.Count - 1].totalIntegral)
                        isMax = true;
                    else isMax = false;
                    break;
                default:
                    break;
            }
            return isMax;
        }

        /// <summary>
        /// Searches the tiers in the order rookie, elite, supreme, tycoon and uses the first entry
        /// whose name matches. info starts null, so the first test always runs.
        /// </summary>
        public string dwCupStr(string dwName)
        {
            string cup = string.Empty;
            DwInfo info = null;

            if (info == null)
            {
                info = rookieDwInfoList.Find(item => (item.dwName == dwName));
            }
            if (info == null)
            {
                info = eliteDwInfoList.Find(item => (item.dwName == dwName));
            }
            if (info == null)
            {
                info = supremeDwInfoList.Find(item => (item.dwName == dwName));
            }
            if (info == null)
            {
                info = tycoonDwInfoList.Find(item => (item.dwName == dwName));
            }
            if (info != null)
            {
                cup = info.dwSpriteName;
            }
            return cup;
        }
        #endregion

        #region 活动
        /// <summary>
        /// Uses substring matching on TypeName, so a short name can match a longer type name; the
        /// first matching entry decides, and with no match the result is false.
        /// </summary>
        public bool compotetionIsOpen(string compotetionTypeName)
        {
            bool state = false;
            for (int i = 0; i < competitionTogs.Count; i++)
            {
                if (competitionTogs[i].TypeName.Contains(compotetionTypeName))
                {
                    state = competitionTogs[i].WhetherOpen;
                    break;
                }
                
            }
            return state;
        }

        /// <summary>
        /// Same matching rule as compotetionIsOpen; returns 0 when nothing matches.
        /// </summary>
        public int compotetionOnLineNum(string compotetionTypeName)
        {
            int num = 0;
            for (int i = 0; i < competitionTogs.Count; i++)
            {
                if (competitionTogs[i].TypeName.Contains(compotetionTypeName))
                {
                    num = competitionTogs[i].OnLineNum;
                    break;
                }
                
            }
            return num;
        }

        /// <summary>
        /// Same matching rule; returns an empty string when nothing matches.
        /// </summary>
        public string compotetionOpenTime(string compotetionTypeName)
        {
            string openTime = string.Empty;
            for (int i = 0; i < competitionTogs.Count; i++)
            {
                if (competitionTogs[i].TypeName.Contains(compotetionTypeName))
                {
                    openTime = competitionTogs[i].OpenTime;
                    break;
                }
                    
            }
            return openTime;
        }


        /// <summary>
        /// 充值活动：
        /// 如果累计充次数不为空，在领取完所有回报项之前则显示红点
        /// </summary>
        public bool IsShowCumulativeRedPot()
        {
            // For each type-1 reward that CumulativeRechargeNum has reached, a null fetched array
            // means true. Otherwise the result is true when the reward id is not in the array. For
            // example, 3 recharges, reward {Id 5, Value 2} and fetched [4] give true. An empty but
            // non-null fetched array leaves the inner loop unrun, so that reward does not turn the
            // result true.
            bool isShowRedPot = false;
            for (int i = 0; i < rechargeRewardList.Count; i++)
            {
                if (rechargeRewardList[i].TypeID == 1)
                {
                    if (AppConfig.g_pInfo.CumulativeRechargeNum >= rechargeRewardList[i].Value)
                    {
                        if (AppConfig.g_pInfo.CumulativeGetedRewardID != null)
                        {
                            for (int j = 0; j < AppConfig.g_pInfo.CumulativeGetedRewardID.Length; j++)
                            {
                                if (rechargeRewardList[i].Id == AppConfig.g_pInfo.CumulativeGetedRewardID[j])
                                {
                                    isShowRedPot = false;
                                    break;
                                }
                                else
                                {
                                    isShowRedPot = true;
                                }
                            }
                            if (isShowRedPot)
                            {
                                break;
                            }
                        }
                        else
                        {
                            isShowRedPot = true;
                            break;
                        }
                    }
                }
            }
            return isShowRedPot;
        }
        /// <summary>
        /// 充值活动：
        /// 如果单笔充值回报项不为空，则显示红点
        /// </summary>
        public bool IsShowSingleRechargeRedPot()
        {
            // Returns true only when the claimable-id array exists and has at least one entry.
            bool isShowRedPot = false;
            if (SingleCanGetRewardID != null)
            {
                if (SingleCanGetRewardID.Length > 0)
                {
                    isShowRedPot = true;
                }
                else
                {
                    isShowRedPot = false;
                }
            }
            else
            {
                isShowRedPot = false;
            }
            return isShowRedPot;
        }

        #endregion

        #region 基础函数

        /// <summary>
        /// Returns true when any bit of the mask is set: (10 &amp; 8) != 0 is true, while (10 &amp;
        /// 4) is 0 and so false.
        /// </summary>
        public static bool BitGet(int nValue, int nMask)
        {
            return ((nValue & nMask) != 0);
        }

        public static void BitSet(ref int nValue, int nMask)
        {
            nValue |= nMask;
        }

        /// <summary>
        /// Clears only the mask bits: 10 with mask 8 gives 2.
        /// </summary>
        public static void BitClr(ref int nValue, int nMask)
        {
            nValue &= (~nMask);
        }

        /// <summary>
        /// Treats a 0 to 255 byte as signed: 200 gives -56 and 255 gives -1, while 127 and below
        /// stay the same. The server parsers use this for counts and indices that may be negative.
        /// </summary>
        public static int Byte2Int(int nByteValue)
        {
            if (nByteValue >= 128)
            {
                nByteValue -= 256;
            }
            return nByteValue;
        }

        /// <summary>
        /// Returns the first address of this host's DNS entry; whether that is IPv4 or IPv6 depends
        /// on the order the resolver returns.
        /// </summary>
        private static string GetLocalIP()
        {
            //获取本地主机名
            string HostName = Dns.GetHostName();
            //根据主机名获取相应的IP地址
            IPHostEntry localhost = Dns.GetHostEntry(HostName);
            IPAddress localaddr = localhost.AddressList[0];
            return localaddr.ToString();
        }

        /// <summary>
        /// File.Create replaces any existing file, and BinaryFormatter needs pData's type to be
        /// serializable. Any exception is logged and swallowed, so callers cannot tell a failed
        /// save from a successful one.
        /// </summary>
        protected static void serialize<T>(ref T pData, string strFileName)
        {
            BinaryFormatter bs = new BinaryFormatter();
            try
            {
                using (FileStream fs = File.Create(strFileName))
                {

                    bs.Serialize(fs, pData);
                    fs.Close();
                }
                Debug.LogFormat("save file: {0} success", strFileName);
            }
            catch (Exception e)
            {
                Debug.LogFormat("save file: {0} fail exceptoin:{1}", strFileName, e.ToString());
            }
        }

        /// <summary>
        /// Returns null for a missing file or for any error while deserializing. The "load file"
        /// log line is written even when deserializing failed.
        /// </summary>
        protected static System.Object deserializeObj(string strFileName)
        {
            if (File.Exists(strFileName))
            {
                BinaryFormatter bs = new BinaryFormatter();
                System.Object pData;
                try
                {

                    using (FileStream fs = File.OpenRead(strFileName))
                    {
                        pData = bs.Deserialize(fs);
                        fs.Close();
                    }

                }
                catch
                {
                    pData = null;
                }
                Debug.LogFormat("load file: {0}", strFileName);
                return pData;
            }
            return null;
        }

        /// <summary>
        /// Loads device-local state in a fixed order: device id, settings, friend chat, read friend
        /// mail, read-email ids, guide flags. Every unreadable file falls back to a default, so it
        /// always returns true. Friend mails from the file are appended to m_lstFriendMail, which
        /// the constructor created empty.
        /// </summary>
        protected bool loadBaseData()
        {
            //寻找devId
            string qDevIdPath = Path.Combine(g_strAppPath, "devid.bytes");
            if (File.Exists(qDevIdPath))
            {
                strMyDevID = File.ReadAllText(qDevIdPath);
            }
            if (string.IsNullOrEmpty(strMyDevID))
            {
                // A device id that is missing or empty is rebuilt from Unity's device identifier
                // and written back, so later runs read the same value from the file.
                strMyDevID = "c5ol:" + SystemInfo.deviceUniqueIdentifier;
                File.WriteAllText(qDevIdPath, strMyDevID);
            }

            // 读取设置
            var pData = deserializeObj(g_strSettingFileName);
            if (pData != null)
            {
                // A direct cast, so a settings file holding another type throws
                // InvalidCastException here, unlike the `as` casts below.
                m_settingDt = (AppSettingDt)pData;
            }
            else
            {
                m_settingDt = AppSettingDt.NewWithDefault();
            }
            
            pData = deserializeObj(g_strFriendChatFileName);
            if (pData != null)
            {
                // The `as` cast gives null for a wrong type, and the next check then replaces it
                // with a new recorder.
                m_pFriendChatRecorder = pData as FriendChatRecorder;
            }
            if (m_pFriendChatRecorder == null)
            {
                m_pFriendChatRecorder = new FriendChatRecorder();
            }

            pData = deserializeObj(g_strReadFriendEmailFileName);
            if (pData != null)
            {
                List<FriendEmail> pLst = pData as List<FriendEmail>;
                if (pLst != null)
                {
                    foreach (FriendEmail pInfo in pLst)
                    {
                        m_lstFriendMail.AddLast(pInfo);
                    }
                }
            }
            List<string> pEmailRead = null;
            pData = deserializeObj(g_strEmailFileName);
            if (pData != null)
            {
                pEmailRead = (pData as List<string>);
            }
            if (pEmailRead != null)
            {
                m_dictEmailRead = new HashSet<string>(pEmailRead);
            }
            else
            {
                m_dictEmailRead = new HashSet<string>();
            }
            //渔具指导
            List<int> guideFlgLst = null;
            pData = deserializeObj(g_strFishGuideFlgFileName);
            if (pData != null)
            {
                guideFlgLst = (pData as List<int>);
            }

            return true;
        }

        /// <summary>
        /// Runs after ParseLoginReturn. bAllUnlocked stays true only when every kart IsLocked. With
        /// no unlocked kart, no components, under 1001 coins and no diamonds, the account is
        /// treated as fresh: kart 0 is selected and server guide flags are cleared. Otherwise the
        /// saved index is clamped, a locked selection moves to the best unlocked kart, and guide
        /// flags are requested from the server.
        /// </summary>
        private void checkSavedData()
        {
            bool bAllUnlocked = true;
            foreach (KartInfo pInfo in m_pKartInfo)
            {
                if (!pInfo.IsLocked())
                {
                    bAllUnlocked = false;
                    break;
                }
            }
            if (bAllUnlocked && m_pMStore.IsComponentEmpty() && CoinCnt < 1001 && DiamondCnt == 0)
            {
                m_settingDt.nSelectedKartIndex = 0;
                m_dictNewGuide.Clear();
            }
            else
            {
                if (m_settingDt.nSelectedKartIndex < 0 || m_settingDt.nSelectedKartIndex >= m_pKartInfo.Length)
                {
                    m_settingDt.nSelectedKartIndex = 0;
                }
                KartInfo pKart = m_pKartInfo[m_settingDt.nSelectedKartIndex];
                if (pKart.IsLocked())
                {
                    SelectBestUnlockKart();
                }
                NetConnection.g_pInstance.GetFromSrvGuideFlg();
            }
        }

        /// <summary>
        /// Creates the singleton and loads local files, then requests location, starts the bundle
        /// coroutines and initializes audio. It returns true before configuration has finished
        /// loading; the host learns of completion or failure through the onConfigLoaded or
        /// onDownloadResourceFail invokes.
        /// </summary>
        public static bool Initialize(string strDevId, System.Object AndroidJavaClas_pAndroidJavaClass, System.Object AndroidJavaObject_pAndroidActivity)
        {
            g_pInfo = new AppConfig(strDevId, AndroidJavaClas_pAndroidJavaClass, AndroidJavaObject_pAndroidActivity);
            if (g_pInfo == null || !g_pInfo.loadBaseData())
            {
                return false;
            }

            //载入得到车辆数据将无法播放声音
            g_pInfo.NativeGetLocation();
            //结果有两种可能（数据正常，bundle正常），终端尝试载入bundle并从bundle载入车辆
            g_pInfo.loadAllConfig(NetConnection.g_pInstance);
            AudioManager.GetInstance.Initialize();
            return true;
        }

        protected void clearStore_money_part_component()
        {
            // 76 is 64 + 8 + 4, the same bits parseUserDataChanged and the store handlers report
            // for money, parts and components.
            int nTypeId = 76;
            m_pMStore.ClearMaterial(nTypeId);
        }
        protected void clearStore_part_component()
        {
            // 12 is 8 + 4, the parts-and-components bits that parseUserDataChanged sets before
            // re-reading that section.
            int nTypeId = 12;
            m_pMStore.ClearMaterial(nTypeId);
        }

        /// <summary>
        /// Layout: an int count, then per blueprint an int id and a short count, 6 bytes each. For
        /// example, count 2 takes 4 + 12 = 16 bytes.
        /// </summary>
        protected void parseStore_blueprint(MemoryStream_LittleEndian ms)
        {
            int nBlueprintCnt = ms.ReadInt();
            for (int i = 0; i < nBlueprintCnt; i++)
            {
                int nID = ms.ReadInt();
                short nCnt = ms.ReadShort();
                m_pMStore.AddMaterial(m_pMStore.CreatePartment(nID, nCnt));
            }
        }

        /// <summary>
        /// Reads six ints, 24 bytes, in fixed order: grand-prix tickets, coins, diamonds, flowers,
        /// golden flowers, AoBi coins. Flowers are kept in fields; coins, diamonds and AoBi go to
        /// the store and tickets to the grand-prix config.
        /// </summary>
        protected void parseStore_money(MemoryStream_LittleEndian ms)
        {
            int nTicks = ms.ReadInt();
            int nCoinCnt = ms.ReadInt();
            int nDiamondCnt = ms.ReadInt();
            m_nFlower = ms.ReadInt();
            m_nGoldenFlower = ms.ReadInt();
            m_nAoCoinCnt = ms.ReadInt();
            m_pGPrixConfig.SetTickCnt(nTicks);
            m_pMStore.SetMoneyCount(IKartMaterial.PrefabTypeID_Coin, nCoinCnt);
            m_pMStore.SetMoneyCount(IKartMaterial.PrefabTypeID_Diamond, nDiamondCnt);
            m_pMStore.SetMoneyCount(IKartMaterial.PrefabTypeID_AoBi, m_nAoCoinCnt);
        }

        /// <summary>
        /// Clears every skill first, so skills missing from the message stay cleared. Layout: a
        /// short skill-print count, a byte skill count, then per skill a byte id, a short level and
        /// a byte in-use flag. Unknown ids are still read, so the stream stays aligned. Returns the
        /// count from the message.
        /// </summary>
        protected int parseSkillData(MemoryStream_LittleEndian ms)
        {
            for (int i = 0; i < m_pMySkills.Length; i++)
            {
                m_pMySkills[i].clrState();
            }
            short nSkillPrinorgCnt = ms.ReadShort();
            m_pMStore.SetSkillPrintCnt(nSkillPrinorgCnt);
            short nSkillCnt = (short)ms.ReadByte();
            for (short i = 0; i < nSkillCnt; i++)
            {
                int nSkillID = (int)ms.ReadByte();
                short nSkillLevel = ms.ReadShort();
                int nIsUsing = ms.ReadByte();
                PlayerSkill target = Array.Find(m_pMySkills, (pInfo) =>
                    {
                        return pInfo.TypeID == nSkillID;
                    });
                if (target != null)
                {
                    target.UnlockFromSrv(nSkillLevel, nIsUsing > 0);
                }
            }
            return nSkillCnt;
        }
        /// <summary>
        /// Clears kart equipment, then reads a short unlocked-cell count and a short item count.
        /// Each item has an int type id and a short count. Components add a UTF-8 UUID, a short
        /// durability and an int owner kart id; parts use the count; other kinds read nothing more.
        /// Each kart's equipment is sorted at the end.
        /// </summary>
        protected void parseStore_part_component(MemoryStream_LittleEndian ms)
        {
            clearAllKartEquippedComponents();

            short nUnlockStoreCell = ms.ReadShort();
            m_pMStore.SetUnlockCellCnt(nUnlockStoreCell);
            short nListItemCnt = ms.ReadShort();
            for (int i = 0; i < nListItemCnt; ++i)
            {
                int nItemTypeID = ms.ReadInt();
                short nItemCnt = ms.ReadShort();
                switch (IKartMaterial.GetIdTye(nItemTypeID))
                {
                    case KMType.Component:
                        {
                            String strUUID = ms.ReadUTF8String();
                            short nCurDurabillity = ms.ReadShort();
                            int nOwnKart = ms.ReadInt();
                            KartInfo pInfo;
                            // Owner 0 means the component is not equipped; an owner id matching no
                            // kart also leaves it unequipped, with a null owner.
                            if (nOwnKart == 0)
                            {
                                pInfo = null;
                            }
                            else
                            {
                                pInfo = Array.Find(m_pKartInfo, (pKart) =>
                                    {
                                        return pKart.GetID() == nOwnKart;
                                    });
                            }
                            KartComponent pComponent;
                            if (pInfo != null)
                            {
                                pComponent = m_pMStore.CreateComponent(strUUID, nItemTypeID, nCurDurabillity, pInfo);
                                pInfo.equipCompentFromSrv(pComponent);
                            }
                            else
                            {
                                pComponent = m_pMStore.CreateComponent(strUUID, nItemTypeID, nCurDurabillity, null);
                            }
                            m_pMStore.AddMaterial(pComponent);
                        }
                        break;
                    case KMType.Partment:
                        m_pMStore.AddMaterial(m_pMStore.CreatePartment(nItemTypeID, nItemCnt));
                        break;
                }
            }
            for (int i = 0; i < m_pKartInfo.Length; i++)
            {
                m_pKartInfo[i].sortEquippedCompent();
            }
        }

        /// <summary>
        /// Money must come first because the server writes the money block before the part and
        /// component block.
        /// </summary>
        protected void parseStore_money_part_component(MemoryStream_LittleEndian ms)
        {
            parseStore_money(ms);
            parseStore_part_component(ms);
        }

        /// <summary>
        /// Reads one kart record: an int id, a short level, int paint and sticker indices, then two
        /// int-counted int lists of unlocked paints and stickers. A list whose count is not
        /// positive becomes null. The whole record is read even when no kart has that id, so what
        /// follows in the stream stays aligned.
        /// </summary>
        protected KartInfo unLockKartFromSrv2(MemoryStream_LittleEndian ms)
        {
            int nOwnKartId = ms.ReadInt();
            short nKartLv = ms.ReadShort();
            int nCurClrIndex_Paint = ms.ReadInt();
            int nCurClrIndex_Sticker = ms.ReadInt();
            int nTotalClrCnt_van = 0;
            int nTotalClrCnt_clr = 0;
            int[] nUnlocked_ClrPaint = null;
            int[] nUnlocked_ClrSticker = null;
            nTotalClrCnt_van = ms.ReadInt();
            if (nTotalClrCnt_van > 0)
            {
                nUnlocked_ClrPaint = new int[nTotalClrCnt_van];
                for (int i = 0; i < nTotalClrCnt_van; ++i)
                {
                    nUnlocked_ClrPaint[i] = ms.ReadInt();
                }
            }
            nTotalClrCnt_clr = ms.ReadInt();
            if (nTotalClrCnt_clr > 0)
            {
                nUnlocked_ClrSticker = new int[nTotalClrCnt_clr];
                for (int i = 0; i < nTotalClrCnt_clr; ++i)
                {
                    nUnlocked_ClrSticker[i] = ms.ReadInt();
                }
            }

            KartInfo pInfo = Array.Find(m_pKartInfo, (pInfoe) => { return pInfoe.GetID() == nOwnKartId; });
            if (pInfo != null)
            {
                pInfo.UnLockFromSrv(nKartLv, nCurClrIndex_Paint, nCurClrIndex_Sticker, nUnlocked_ClrPaint, nUnlocked_ClrSticker);
            }
            else
            {
                Debug.LogWarningFormat("unlock kart from srv :{0}: not found!!!", nOwnKartId);
            }
            return pInfo;
        }

        /// <summary>
        /// Applies already-decoded kart data; returns null and logs a warning when the id is
        /// unknown.
        /// </summary>
        protected KartInfo unLockKartFromSrv(int nKartId, short nKartLv, int nCurClrIndex_Paint, int nCurClrIndex_Sticker, int[] pUnlocked_ClrPaint, int[] pUnlocked_ClrSticker)
        {
            KartInfo pInfo = Array.Find(m_pKartInfo, (pInfoe) => { return pInfoe.GetID() == nKartId; });
            if (pInfo != null)
            {
                pInfo.UnLockFromSrv(nKartLv, nCurClrIndex_Paint, nCurClrIndex_Sticker, pUnlocked_ClrPaint, pUnlocked_ClrSticker);
            }
            else
            {
                Debug.LogWarningFormat("unlock kart from srv :{0}: not found!!!", nKartId);

            }
            return pInfo;
        }

        /// <summary>
        /// Resets the state of every kart first, so karts missing from the message lose their
        /// earlier unlocked state. A short count follows, then records with the same layout as
        /// unLockKartFromSrv2, decoded inline.
        /// </summary>
        protected void parseKart_unlock(MemoryStream_LittleEndian ms)
        {
            foreach (KartInfo pInfo in m_pKartInfo)
            {
                pInfo.ClearKartState();
            }
            short nUnlockKatCnt = ms.ReadShort();
            if (nUnlockKatCnt > 0)
            {
                for (int i = 0; i < nUnlockKatCnt; ++i)
                {
                    int nOwnKartId = ms.ReadInt();
                    short nKartLv = ms.ReadShort();
                    int nCurClrIndex_Paint = ms.ReadInt();
                    int nCurClrIndex_Sticker = ms.ReadInt();
                    int nTotalClrCnt_van = 0;
                    int nTotalClrCnt_clr = 0;
                    int[] nUnlocked_ClrPaint = null;
                    int[] nUnlocked_ClrSticker = null;
                    nTotalClrCnt_van = ms.ReadInt();
                    if (nTotalClrCnt_van > 0)
                    {
                        nUnlocked_ClrPaint = new int[nTotalClrCnt_van];
                        for (int j = 0; j < nTotalClrCnt_van; ++j)
                        {
                            nUnlocked_ClrPaint[j] = ms.ReadInt();
                        }
                    }
                    nTotalClrCnt_clr = ms.ReadInt();
                    if (nTotalClrCnt_clr > 0)
                    {
                        nUnlocked_ClrSticker = new int[nTotalClrCnt_clr];
                        for (int j = 0; j < nTotalClrCnt_clr; ++j)
                        {
                            nUnlocked_ClrSticker[j] = ms.ReadInt();
                        }
                    }
                    unLockKartFromSrv(nOwnKartId, nKartLv, nCurClrIndex_Paint, nCurClrIndex_Sticker, nUnlocked_ClrPaint, nUnlocked_ClrSticker);
                }
            }
        }

        /// <summary>
        /// Reads a short level, an int experience and the money block, which always sets flag 64.
        /// Seven optional sections follow in fixed order, each preceded by a gate byte: parts and
        /// components (flag 12), blueprints (flag 2), kart unlocks (16), skills (128), card
        /// counters, rank points and emails, the last three setting no flag. For example, an update
        /// carrying only kart changes returns 64 | 16 = 80.
        /// </summary>
        internal void parseUserDataChanged(byte[] pContent, out int nFlg)
        {
            nFlg = 0;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pContent))
            {
                nPlayerLevel = ms.ReadShort();
                nPlayerExp = ms.ReadInt();
                parseStore_money(ms);
                BitSet(ref nFlg, 64);
                if (ms.ReadByte() > 0)
                {
                    BitSet(ref nFlg, 12);
                    clearStore_part_component();
                    parseStore_part_component(ms);
                }
                if (ms.ReadByte() > 0)
                {
                    BitSet(ref nFlg, 2);
                    int nTypeId = 2;
                    m_pMStore.ClearMaterial(nTypeId);
                    parseStore_blueprint(ms);
                }
                if (ms.ReadByte() > 0)
                {
                    BitSet(ref nFlg, 16);
                    parseKart_unlock(ms);
                }
                if (ms.ReadByte() > 0)
                {
                    BitSet(ref nFlg, 128);
                    parseSkillData(ms);
                }
                //update buyCard message
                if (ms.ReadByte() > 0)
                {
                    // Inside the card section, an extra byte says whether the lifetime-card count
                    // is present; the two month-card values are always there.
                    if (ms.ReadByte() != 0)
                    {
                        buyCardMessage.lifeCardHaveNumber = ms.ReadInt();
                    }
                    buyCardMessage.mothCardDaysNumber = ms.ReadInt();
                    buyCardMessage.superMonthCarDaysNumber = ms.ReadInt();
                }

                //update player dw lv
                if (ms.ReadByte() > 0)
                {
                    rookiePoint = ms.ReadInt();
                    rookieRank = ms.ReadUTF8String();
                    elitePoint = ms.ReadInt();
                    eliteRank = ms.ReadUTF8String();
                    supremePoint = ms.ReadInt();
                    supremeRank = ms.ReadUTF8String();
                    tycoonPoint = ms.ReadInt();
                    tycoonRank = ms.ReadUTF8String();
                }

                //refresh email data
                if (ms.ReadByte() > 0)
                {
                    // The fetched ids come first, then the emails. Each email is marked fetched
                    // from that set and read from the locally saved read set, and the list is
                    // re-sorted at the end.
                    m_lstEmails.Clear();
                    HashSet<string> fetchedEml = new HashSet<string>();
                    short nFetchEmlCnt = ms.ReadShort();
                    for (int i = 0; i < nFetchEmlCnt; i++)
                    {
                        fetchedEml.Add(ms.ReadUTF8String());
                    }
                    short nEmlCnt = ms.ReadShort();
                    parse_s2c_Emaildata(ms, nEmlCnt, (pEml) =>
                    {
                        if (fetchedEml.Contains(pEml.strID))
                        {
                            pEml.setFatched();
                        }
                        if (m_dictEmailRead.Contains(pEml.strID))
                        {
                            pEml.SetRead();
                        }
                        addEmailData(pEml);
                    });
                    sortEmialData();
                }
            }

        }

        /// <summary>
        /// 替换为单条公告
        /// </summary>
        /// <param name="pData"></param>
        public void parse_s2c_addBulletin(byte[] pData)
        {
            // Replaces every bulletin with the single string parsed from the start of the payload.
            m_lstBulletin.Clear();
            int nOffset = 0;
            string strMsg = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
            m_lstBulletin.Add(strMsg);
        }

        /// <summary>
        /// A short count followed by that many strings. BitConverter uses the machine's byte order,
        /// which is little-endian on the usual Android and desktop targets.
        /// </summary>
        public void parse_s2c_replaceBulletin(byte[] pData)
        {
            m_lstBulletin.Clear();
            int offset = 0;
            short n = System.BitConverter.ToInt16(pData, offset);
            offset = offset + 2;
            for (int i = 0; i < n; i++)
            {
                String msg = CaltefenAsyncSocket.ParseUtf8String(pData, ref offset);
                m_lstBulletin.Add(msg);
            }
        }

        /// <summary>
        /// 签到信息
        /// </summary>
        /// <param name="ms"></param>
        protected void parseSignConfig(MemoryStream_LittleEndian ms)
        {
            // Reads a signed day count and a signed month, with a negative month clamped to 0.
            // Then come a today-signed byte, a short-counted int list of accumulated-sign data and
            // a signed activity index. A negative index, such as a 255 byte, gives an empty
            // activity list and index 0; otherwise a short-counted int list follows.
            int nDaySignedCnt = Byte2Int(ms.ReadByte());
            int nMonth = Byte2Int(ms.ReadByte());
            if (nMonth < 0)
            {
                nMonth = 0;
            }
            bool bTodaySigned = ms.ReadByte() > 0;
            m_pSignCfg.SetData(nMonth, bTodaySigned, nDaySignedCnt);
            int[] pAlreadySigned = new int[ms.ReadShort()];
            for (int i = 0; i < pAlreadySigned.Length; i++)
            {
                pAlreadySigned[i] = ms.ReadInt();
            }
            m_pSignCfg.ResetSetAccumulateSignData(pAlreadySigned);

            //活动签到
            m_pSignCfg.nActivityIndex = Byte2Int(ms.ReadByte());
            Debug.Log("rennovex:......................签到天数 =" + m_pSignCfg.nActivityIndex); 
            if (m_pSignCfg.nActivityIndex >= 0)
            {
                m_pSignCfg.pActivitySignIndex = new int[ms.ReadShort()];
                for (int i = 0; i < m_pSignCfg.pActivitySignIndex.Length; i++)
                {
                    m_pSignCfg.pActivitySignIndex[i] = ms.ReadInt();
                }
            }
            else
            {
                m_pSignCfg.pActivitySignIndex = new int[0];
                m_pSignCfg.nActivityIndex = 0;//0未进行签到,达到数字要求为-1 数组内存储签到值
            }
        }

        /// <summary>
        /// Needs configuration loaded, since it writes into m_lstArenaCfg, m_pMStore, the karts,
        /// skills, lotteries, icons and m_pSignCfg. The store is reset, then one long reply is read
        /// strictly in order: profile, arena counts, icons, contact, time and server fields, store,
        /// karts, skills, emails, lotteries, sign data, cards, ranks and the new-account flag. It
        /// returns 0 and passes the match endpoint out.
        /// </summary>
        public int ParseLoginReturn(byte[] pContent, out string strMatchSrvEndPt1)
        {
            m_pMStore.ClearAll();
            m_pMStore.InitStore();
            int nFlg = 0;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pContent))
            {
                strUserID = ms.ReadUTF8String();
                strNickName = ms.ReadUTF8String();
                nPlayerLevel = ms.ReadShort();
                nPlayerExp = ms.ReadInt();
                fWinningPercentage = (float)ms.ReadDouble();
                nCupCnt = ms.ReadShort();
                int nArenaItemCnt = Byte2Int(ms.ReadByte());
                int nArenaItemMaterCnt = m_lstArenaCfg.Length;
                // Reconciles the server's arena count with the configured count. Equal counts fill
                // every item. For example, 6 configured and 8 sent fill 6 and skip 2 ints. When
                // fewer are sent, only those items are updated and the rest keep their old values.
                if (nArenaItemCnt == nArenaItemMaterCnt)
                {
                    for (int i = 0; i < m_lstArenaCfg.Length; i++)
                    {
                        m_lstArenaCfg[i].nEnterCount = ms.ReadInt();
                    }
                }
                else if (nArenaItemCnt > nArenaItemMaterCnt)
                {
                    for (int i = 0; i < nArenaItemMaterCnt; i++)
                    {
                        m_lstArenaCfg[i].nEnterCount = ms.ReadInt();
                    }
                    for (int i = nArenaItemMaterCnt; i < nArenaItemCnt; i++)
                    {
                        ms.ReadInt();
                    }
                }
                else
                {
                    for (int i = 0; i < nArenaItemCnt; i++)
                    {
                        m_lstArenaCfg[i].nEnterCount = ms.ReadInt();
                    }
                }
                // Sums the enter counts of every configured arena, including any that the reply
                // did not update.
                enterGameCount = 0;
                for (int i = 0; i < m_lstArenaCfg.Length; i++)
                {
                    enterGameCount += m_lstArenaCfg[i].nEnterCount;
                }

                nIconID = ms.ReadByte();
                int nUnlockCnt = ms.ReadByte();
                // Every icon is reset before the unlock list from the reply is applied.
                lockAllIcon();
                if (nUnlockCnt > 0)
                {
                    int[] pUnlockLst = new int[nUnlockCnt];
                    for (int i = 0; i < nUnlockCnt; i++)
                    {
                        pUnlockLst[i] = ms.ReadInt();
                    }
                    unlockIcon(pUnlockLst);
                }
                strPhoneNum = ms.ReadUTF8String();
                // Registration time, server time and time zone are read to keep the stream aligned
                // and are not stored by this method.
                long nRegTime = ms.ReadLong();
                int nServerTime = ms.ReadInt();
                int nTimeZone = ms.ReadInt();
                nSrvId = ms.ReadInt();
                strMatchSrvEndPt = ms.ReadUTF8String();
                g_strTopLstUrl = ms.ReadUTF8String();
                // The store sections follow the same order the server writes: money with parts and
                // components, then blueprints, kart unlocks and skills.
                parseStore_money_part_component(ms);
                parseStore_blueprint(ms);
                parseKart_unlock(ms);
                parseSkillData(ms);
                {
                    //refresh email data
                    m_lstEmails.Clear();
                    HashSet<string> fetchedEml = new HashSet<string>();
                    short nFetchEmlCnt = ms.ReadShort();
                    for (int i = 0; i < nFetchEmlCnt; i++)
                    {
                        fetchedEml.Add(ms.ReadUTF8String());
                    }
                    short nEmlCnt = ms.ReadShort();
                    parse_s2c_Emaildata(ms, nEmlCnt, (pEml) =>
                    {
                        if (fetchedEml.Contains(pEml.strID))
                        {
                            pEml.setFatched();
                        }
                        if (m_dictEmailRead.Contains(pEml.strID))
                        {
                            pEml.SetRead();
                        }
                        addEmailData(pEml);
                    });
                }
                sortEmialData();
                // Four signed free-draw counts come first, then four int total purchase counts. A
                // missing lottery slot still has its value read and then skipped.
                for (int i = 0; i < 4; i++)
                {
                    int nRestFreeCnt = Byte2Int(ms.ReadByte());
                    if (m_pLottery[i] != null)
                    {
                        m_pLottery[i].m_nRestFreeCnt = nRestFreeCnt;
                    }
                }
                for (int i = 0; i < 4; i++)
                {
                    int nTotalBuyCnt = ms.ReadInt();
                    if (m_pLottery[i] != null)
                    {
                        m_pLottery[i].m_nTotalBuyCnt = nTotalBuyCnt;
                    }
                }
                m_nRestWheelSpinCnt = ms.ReadInt();
                parseSignConfig(ms);
                // Same card fields as in parseUserDataChanged, but here they are always present
                // and not gated by a byte.
                if (ms.ReadByte() != 0)
                {
                    buyCardMessage.lifeCardHaveNumber = ms.ReadInt();
                }
                buyCardMessage.mothCardDaysNumber = ms.ReadInt();
                buyCardMessage.superMonthCarDaysNumber = ms.ReadInt();

                rookiePoint = ms.ReadInt();
                rookieRank = ms.ReadUTF8String();
                elitePoint = ms.ReadInt();
                eliteRank = ms.ReadUTF8String();
                supremePoint = ms.ReadInt();
                supremeRank = ms.ReadUTF8String();
                tycoonPoint = ms.ReadInt();
                tycoonRank = ms.ReadUTF8String();

                isTodaySigned = ms.ReadByte() == 1;
                sevenSignDayCount = ms.ReadInt();
                if (m_pSignCfg != null)
                {
                    m_pSignCfg.SetSevenSignData(isTodaySigned, sevenSignDayCount);
                }

                //TD Start 数据统计-计算新走外部统计方式
                bool bNewAccount = ms.ReadByte() != 0;
                // A non-zero byte marks a newly created account and sends a newAccount analytics
                // event.
                if (bNewAccount)
                {
                    Dictionary<String, object> tdDic17 = new Dictionary<string, object>();
                    tdDic17.Add("newAddCount", "新增帐号数");
                    TalkingDataGA.OnEvent("newAccount", tdDic17);
                }
            }

            // The match endpoint is copied out after the stream is closed. checkSavedData runs
            // last so it sees the fresh kart, store and coin state.
            strMatchSrvEndPt1 = strMatchSrvEndPt;
            checkSavedData();
            return nFlg;
        }

        /// <summary>
        /// Returns the kart the component was removed from, or null when the component is unknown
        /// or not equipped.
        /// </summary>
        private KartInfo _unAssembleComponent(string strUUID)
        {
            KartComponent pComponent = m_pMStore.FindSingleComponent(strUUID);
            if (pComponent == null)
            {
                return null;
            }
            KartInfo ownKart = pComponent.getOwner();
            if (ownKart == null)
            {
                return null;
            }
            ownKart.unEquipCompentFromSrv(pComponent);
            return ownKart;
        }

        /// <summary>
        /// Looks the component up by UUID. An unknown kart id removes the component from its
        /// current owner and returns null; otherwise it is equipped on the kart, the kart's
        /// equipment is re-sorted and the kart is returned.
        /// </summary>
        private KartInfo _assembleComponent(string strUUID, int nKartID)
        {
            KartComponent pComponent = m_pMStore.FindSingleComponent(strUUID);
            if (pComponent == null)
            {
                return null;
            }
            KartInfo pInfo = Array.Find(m_pKartInfo, (pKart) =>
            {
                return pKart.GetID() == nKartID;
            });
            if (pInfo == null)
            {
                if (pComponent.getOwner() != null)
                {
                    pComponent.getOwner().unEquipCompentFromSrv(pComponent);
                }
                return null;
            }
            pInfo.equipCompentFromSrv(pComponent);
            pInfo.sortEquippedCompent();
            return pInfo;
        }

        public void parse_s2c_UpdateArenaOnlineCnt(byte[] pData)
        {
            // The count is read as a signed byte, so a value over 127 turns negative and no
            // entries are read. Each entry is a UTF-8 match mode followed by an int online count;
            // unknown modes are skipped.
            int pArenaCnt = Byte2Int(pData[0]);
            int nOffset = 1;
            for (int i = 0; i < pArenaCnt; i++)
            {
                string strMatchMode = CaltefenAsyncSocket.ParseUtf8String(pData, ref nOffset);
                int nOnlineCnt = BitConverter.ToInt32(pData, nOffset);
                nOffset += 4;
                ArenaItem Arenaf = GetAreanItemById(strMatchMode);
                if (Arenaf != null)
                {
                    Arenaf.nOnlineCnt = nOnlineCnt;
                }
            }
        }

        public void parse_s2c_BuyLottery(byte[] pData, int nFromIndex, out LotteryResult pResult)
        {
            pResult = new LotteryResult();
            // Layout from nFromIndex: a 1-based lottery order byte, a result count byte, an 8-byte
            // next time, a short reward count, then pairs of int id and count. For example,
            // starting at 5, the reward count sits at 15 and the first pair at 17.
            int nLotteryOrder = Byte2Int(pData[nFromIndex++]) - 1;
            pResult.nLotteryCnt = Byte2Int(pData[nFromIndex++]);
            long lNxtTicks = BitConverter.ToInt64(pData, nFromIndex);
            nFromIndex = nFromIndex + 8;
            pResult.pRewards = new IDCntPair[(int)BitConverter.ToInt16(pData, nFromIndex)];//奖励条目数
            nFromIndex = nFromIndex + 2;
            for (int i = 0; i < pResult.pRewards.Length; i++)
            {
                pResult.pRewards[i].nID = BitConverter.ToInt32(pData, nFromIndex);
                nFromIndex = nFromIndex + 4;
                pResult.pRewards[i].nCnt = BitConverter.ToInt32(pData, nFromIndex);
                nFromIndex = nFromIndex + 4;
            }
            pResult.pLottery = m_pLottery[nLotteryOrder];
            // Relies on the order byte naming a lottery slot that exists, since that lottery is
            // called directly.
            pResult.pLottery.OnBuyLottery(pResult);
        }

        /// <summary>
        /// The first 4 bytes are the new coin count; it always reports flag 64 and returns true.
        /// </summary>
        public bool parse_s2c_AutoRecovery(byte[] pData, out int nUpdateFlg)
        {
            int nCoinCnt = BitConverter.ToInt32(pData, 0);
            nUpdateFlg = 64;
            m_pMStore.SetMoneyCount(IKartMaterial.PrefabTypeID_Coin, nCoinCnt);
            return true;
        }

        /// <summary>
        /// Flag 24 is 16 + 8, karts plus components. Each record has an int type, a short count, a
        /// UUID, a short durability and an int owner. Owner 0 removes the component from its kart;
        /// any other owner equips it. The result is the kart of the last equip, or failing that the
        /// first kart a component was removed from.
        /// </summary>
        public KartInfo parse_s2c_AssembleKart(byte[] pData, out int nUpdateFlg)
        {
            KartInfo pRetRacer = null;
            nUpdateFlg = 24;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                int nItemCnt = ms.ReadShort();
                for (int i = 0; i < nItemCnt; ++i)
                {
                    int nItemTypeID = ms.ReadInt();
                    int nItemCnt2 = ms.ReadShort();
                    String strUUID = ms.ReadUTF8String();
                    short nCurDurabillity = ms.ReadShort();
                    int nOwnKart = ms.ReadInt();
                    if (nOwnKart == 0)
                    {
                        if (pRetRacer == null)
                        {
                            pRetRacer = _unAssembleComponent(strUUID);
                        }
                        else
                        {
                            _unAssembleComponent(strUUID);
                        }
                    }
                    else
                    {
                        pRetRacer = _assembleComponent(strUUID, nOwnKart);
                    }
                }
            }
            return pRetRacer;
        }

        /// <summary>
        /// A positive leading short, used only as a gate, triggers a full re-read of money, parts
        /// and components and reports flag 76. Otherwise nothing changes, flag stays 0 and the
        /// method returns false.
        /// </summary>
        public bool parse_s2c_EnhanceMaterial(byte[] pData, out int nUpdateFlg)
        {
            nUpdateFlg = 0;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                short nUnlockStoreCell = ms.ReadShort();
                if (nUnlockStoreCell > 0)
                {
                    clearStore_money_part_component();
                    parseStore_money_part_component(ms);
                    nUpdateFlg = 76;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same pattern as parse_s2c_EnhanceMaterial, gated by a positive item count.
        /// </summary>
        public bool parse_s2c_UpgradeMaterial(byte[] pData, out int nUpdateFlg)
        {
            nUpdateFlg = 0;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                int nItemCnt = ms.ReadShort();
                if (nItemCnt > 0)
                {
                    clearStore_money_part_component();
                    parseStore_money_part_component(ms);
                    nUpdateFlg = 76;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads one component record, but only its UUID is used. A known component is removed from
        /// its kart and from the store, reporting flag 8; an unknown one returns false with flag 0.
        /// </summary>
        public bool parse_s2c_DestroyMaterial(byte[] pData, out int nUpdateFlg)
        {
            nUpdateFlg = 0;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                short nDestoryCnt = ms.ReadShort();//有一个元素用来替换之后会被除去
                if (nDestoryCnt > 0)
                {
                    int nItemTypeID = ms.ReadInt();
                    short nItemCnt = ms.ReadShort();
                    String strUUID = ms.ReadUTF8String();
                    short nCurDurabillity = ms.ReadShort();
                    int nOwnKart = ms.ReadInt();
                    KartComponent pComponent = m_pMStore.FindSingleComponent(strUUID);
                    if (pComponent != null)
                    {
                        nUpdateFlg = 8;
                        KartInfo pInfo = pComponent.getOwner();
                        if (pInfo != null)
                        {
                            pInfo.unEquipCompentFromSrv(pComponent);
                        }
                        m_pMStore.RemoveMaterial(pComponent.TypeID, 1, new String[] { pComponent.getUUID() });
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A success byte is followed by a kart record. When the kart is found, money and
        /// blueprints are cleared with mask 66 (64 + 2) and re-read, reporting flag 82 (64 + 16 +
        /// 2). An unknown kart returns null with flag 0.
        /// </summary>
        public KartInfo parse_s2c_UnlockKart(byte[] pData, out int nUpdateFlg)
        {
            nUpdateFlg = 0;
            KartInfo pRetInfo = null;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                if (ms.ReadByte() != 0)
                {
                    pRetInfo = unLockKartFromSrv2(ms);
                    if (pRetInfo != null)
                    {
                        m_pMStore.ClearMaterial(66);
                        parseStore_money(ms);
                        parseStore_blueprint(ms);
                        nUpdateFlg = 82;
                    }
                }
            }
            return pRetInfo;
        }

        /// <summary>
        /// Like parse_s2c_UnlockKart but with only the money block after the kart, so it clears
        /// mask 64 and reports 80 (64 + 16).
        /// </summary>
        public KartInfo parse_s2c_BuyKart(byte[] pData, out int nUpdateFlg)
        {
            nUpdateFlg = 0;
            KartInfo pRetInfo = null;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                if (ms.ReadByte() != 0)
                {
                    pRetInfo = unLockKartFromSrv2(ms);
                    if (pRetInfo != null)
                    {
                        m_pMStore.ClearMaterial(64);
                        parseStore_money(ms);
                        nUpdateFlg = 80;
                    }
                }
            }
            return pRetInfo;
        }

        /// <summary>
        /// Same body as parse_s2c_UnlockKart, but the gate is a positive short rather than a
        /// non-zero byte.
        /// </summary>
        public KartInfo parse_s2c_EnhanceKart(byte[] pData, out int nUpdateFlg)
        {
            nUpdateFlg = 0;
            KartInfo pRetInfo = null;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                if (ms.ReadShort() > 0)
                {
                    pRetInfo = unLockKartFromSrv2(ms);
                    if (pRetInfo != null)
                    {
                        m_pMStore.ClearMaterial(66);
                        parseStore_money(ms);
                        parseStore_blueprint(ms);
                        nUpdateFlg = 82;
                    }
                }
            }
            return pRetInfo;
        }

        /// <summary>
        /// Only finds the email by id, returning null when absent; both reward branches return the
        /// same object and nFlg stays 0.
        /// </summary>
        public EmailData parse_s2c_FetchEmlRewards(string strID, out int nFlg)
        {
            nFlg = 0;
            EmailData pTarget = m_lstEmails.Find(el => strID.Equals(el.strID));
            if (pTarget == null)
            {
                return null;
            }
            if (pTarget.pReWards == null)
            {
                return pTarget;
            }
            return pTarget;
        }

        /// <summary>
        /// Re-reads money, then a short new cell count, and reports flag 64. It returns true only
        /// when the count grew; for example, 20 before and 25 after gives true.
        /// </summary>
        public bool parse_s2c_ExpandStore(byte[] pData, out int nUpdateFlg)
        {
            int nCnt = m_pMStore.GetUnlockCellCnt();
            nUpdateFlg = 0;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                m_pMStore.ClearMaterial(64);
                parseStore_money(ms);
                short nCnt2 = ms.ReadShort();
                m_pMStore.SetUnlockCellCnt(nCnt2);
                nUpdateFlg = 64;
            }
            return m_pMStore.GetUnlockCellCnt() > nCnt;
        }

        /// <summary>
        /// Replaces the server guide set with a short count followed by short flag ids.
        /// </summary>
        internal void parse_s2c_updateFishGuideFlgLst(byte[] pData)
        {
            if (m_dictNewGuide != null)
            {
                m_dictNewGuide.Clear();
            }
            int offset = 0;
            short n = System.BitConverter.ToInt16(pData, offset);
            offset = offset + 2;
            for (int i = 0; i < n; i++)
            {
                int nFlg = System.BitConverter.ToInt16(pData, offset);
                offset = offset + 2;
                m_dictNewGuide.Add(nFlg);
            }
        }

        /// <summary>
        /// A non-zero first byte means success, followed by a signed reward count and pairs of int
        /// id and count. Otherwise the items are null and a UTF-8 error text follows.
        /// </summary>
        internal void parse_s2c_CouponCode(byte[] pData, out IDCntPair[] pItems, out string strErrMsgIfFail)
        {
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                if (ms.ReadByte() > 0)
                {
                    strErrMsgIfFail = null;
                    int nReward = Byte2Int(ms.ReadByte());
                    pItems = new IDCntPair[nReward];
                    for (int i = 0; i < nReward; i++)
                    {
                        pItems[i].nID = ms.ReadInt();
                        pItems[i].nCnt = ms.ReadInt();
                    }
                }
                else
                {
                    pItems = null;
                    strErrMsgIfFail = ms.ReadUTF8String();
                }
            }
        }

        /// <summary>
        /// Reads nCount emails, each with five UTF-8 strings (id, name, content, source, share
        /// time) and a short reward count followed by int pairs. A reward count that is not
        /// positive gives a null reward array. Each email goes to pfn as soon as it is read.
        /// </summary>
        internal void parse_s2c_Emaildata(MemoryStream_LittleEndian ms, int nCount, Action<EmailData> pfn)
        {
            for (int i = 0; i < nCount; i++)
            {
                string strID = ms.ReadUTF8String();
                string strEmailName = ms.ReadUTF8String();
                string strEmailContent = ms.ReadUTF8String();
                string strSrouce = ms.ReadUTF8String();
                string strShareTime = ms.ReadUTF8String();

                int nRewardCnt = ms.ReadShort();
                IDCntPair[] pIDs;
                if (nRewardCnt > 0)
                {
                    pIDs = new IDCntPair[nRewardCnt];
                    for (int j = 0; j < nRewardCnt; j++)
                    {
                        pIDs[j].nID = ms.ReadInt();
                        pIDs[j].nCnt = ms.ReadInt();
                    }
                }
                else
                {
                    pIDs = null;
                }
                EmailData pEmail = new EmailData(strID, strEmailName, strEmailContent
                    , strSrouce, pIDs, strShareTime);

                pfn(pEmail);
            }
        }

        
        /// <summary>
        /// The skill is looked up before the re-read. parseSkillData updates the skills in
        /// m_pMySkills in place, so the returned reference still shows the new level. A zero count
        /// byte leaves bSuccess false.
        /// </summary>
        public PlayerSkill parse_s2c_SetUpgrade_Skill(byte[] pData, out int nUpdateFlg, out bool bSuccess)
        {
            nUpdateFlg = 128;
            bSuccess = false;
            PlayerSkill pInfo = null;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                int nSkillID = Byte2Int(ms.ReadByte());
                pInfo = Array.Find(m_pMySkills, (i) =>
                    {
                        return i.TypeID == nSkillID;
                    });
                int nCnt = ms.ReadByte();
                if (nCnt > 0)
                {
                    parseSkillData(ms);
                    bSuccess = true;
                }
            }
            return pInfo;
        }

        /// <summary>
        /// A short entry count, then per entry a type byte: 1 is a nickname, 2 an icon byte plus a
        /// string that is read and not kept, 3 a byte plus a phone number. Other types read no
        /// payload. Returns the entry count.
        /// </summary>
        public int parse_s2c_ResetUserInfo(byte[] pData, out int nUpdateFlg)
        {
            nUpdateFlg = 0;
            short m;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                m = ms.ReadShort();
                for (int i = 0; i < m; i++)
                {
                    switch (ms.ReadByte())
                    {
                        case 1://昵称
                            {
                                String strName = ms.ReadUTF8String();
                                strNickName = strName;
                            }
                            break;
                        case 2://头像
                            {
                                int nIconID = ms.ReadByte();
                                this.nIconID = nIconID;
                                String strPwd = ms.ReadUTF8String();
                            }
                            break;
                        case 3://手机号
                            {
                                int nTemp = ms.ReadByte();
                                String strPhoneNum = ms.ReadUTF8String();
                                this.strPhoneNum = strPhoneNum;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return m;
        }

        /// <summary>
        /// Both lists are cleared and rebuilt in server order. Each entry is a short index, a short
        /// progress and a signed state; indices not in the configured achievement table are read
        /// and left out.
        /// </summary>
        public void parse_s2c_ResetTaskLst(byte[] pData)
        {
            Action<MemoryStream_LittleEndian, SortedList<int, AchievementItem>, List<AchievementItem>, List<string>> fnMsgAdd = (ms, lstTmp, lst, strMsgLst) =>
                {
                    int nIndex = ms.ReadShort();
                    int nProgress = ms.ReadShort();
                    int nState = Byte2Int(ms.ReadByte());
                    AchievementItem pAchievement;
                    if (lstTmp.TryGetValue(nIndex, out pAchievement))
                    {
                        pAchievement.setProgress(nProgress, nState);
                        lst.Add(pAchievement);
                    }
                };         
            SortedList<int, AchievementItem> achievementLst;
            List<AchievementItem> lstTask, lstAchievement;
            achievementLst = GetAchievementList(out lstTask, out lstAchievement);           
            lstTask.Clear();
            lstAchievement.Clear();
            List<string> strMsgLst = null;
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                short nTaskCnt = ms.ReadShort();
                for (int i = 0; i < nTaskCnt; i++)
                {
                    fnMsgAdd(ms, achievementLst, lstTask, strMsgLst);
                }

                short nAchievementCnt = ms.ReadShort();
                for (int i = 0; i < nAchievementCnt; i++)
                {
                    fnMsgAdd(ms, achievementLst, lstAchievement, strMsgLst);
                }
            }
        }

        public bool parse_s2c_FetchTaskReward(byte[] pData, out AchievementItem pItem)
        {
            SortedList<int, AchievementItem> achievementLst;
            List<AchievementItem> lstTask, lstAchievement;
            achievementLst = GetAchievementList(out lstTask, out lstAchievement);
            // Layout: a success byte, then a 16-bit id at offset 1. On success the item is set to
            // progress 100 and state 3; pItem may still come back null for an unknown id.
            bool bSuccess = pData[0] != 0;
            short Id = BitConverter.ToInt16(pData, 1);
            achievementLst.TryGetValue(Id, out pItem);
            if (bSuccess && pItem != null)
            {
                pItem.setProgress(100, 3);
            }
            return bSuccess;
        }

        public bool parse_s2c_FetchGrandPrix(byte[] pData, out int nUpdateFlg, out GrandPrixReward pReward)
        {
            // A signed index byte, then a success byte. The update flag ORs together the material
            // kinds of all reward ids, so a reward of coins plus a part sets both kind bits.
            int nIndex = Byte2Int(pData[0]);
            bool bSucc = pData[1] != 0;
            pReward = m_pGPrixConfig.SetItemState(bSucc, nIndex);
            nUpdateFlg = 0;
            if (pReward != null)
            {
                foreach (IDCntPair pair in pReward.pRewards)
                {
                    nUpdateFlg |= (int)IKartMaterial.GetIdTye(pair.nID);
                }
            }
            return bSucc;
        }

        /**
        * 0 showtype初始化队列
        * 1 switchtype 切换列表
        * 2 friendaddtype 添加面板
        * 3 friendadd 聊天界面+-好友
        * 4版本判断
        */
        public void parse_s2c_UpdateFriendList(byte[] pData)
        {
            // An int that is skipped, then an int count and that many FriendInfo records, each
            // moving nOffset forward. The old list is cleared first; Dictionary.Add throws if the
            // same user id appears twice.
            int nOffset = 0;
            int nRandFlg = BitConverter.ToInt32(pData, nOffset);
            nOffset += 4;
            int nCnt = BitConverter.ToInt32(pData, nOffset);
            nOffset += 4;
            m_dictAllFriends.Clear();
            for (int i = 0; i < nCnt; i++)
            {
                FriendInfo pInfo = new FriendInfo(pData, ref nOffset);
                m_dictAllFriends.Add(pInfo.strUserID, pInfo);
            }
        }

        /** onSendFriendMessage
         *  主动发起聊天，聊天记录中的最近聊天的好友要移到最上
         */
        public FriendChatHistory onSendFriendMessage(string strRecvFriendId, string strContent)
        {
            // The true argument marks the message as sent by this player; the returned history
            // lets the caller show it straight away.
            return m_pFriendChatRecorder.AddMsg(strRecvFriendId, strContent, true);
        }

        /// <summary>
        /// The order is re-sorted after each received message.
        /// </summary>
        public void onRecvFriendMessage(string strFriendId, string strContent)
        {
            m_pFriendChatRecorder.AddMsg(strFriendId, strContent, false);
            m_pFriendChatRecorder.SortFriendChatOrder();
        }

        public void removeFriend(string strFriendID)
        {
            // Only the friend entry is removed; chat history stays and is just re-sorted.
            m_dictAllFriends.Remove(strFriendID);
            m_pFriendChatRecorder.SortFriendChatOrder();
        }

        /** parse_s2c_updateUnReadFriendEmail
         *  更新未读好友邮件信息
         */
        public void parse_s2c_updateUnReadFriendEmail(byte[] pData)
        {
            //清除未读条目
            LinkedListNode<FriendEmail> pCurrent = m_lstFriendMail.First;
            // The next node is saved before Remove because a removed node no longer links to the
            // rest. Mails already read are kept and unread ones are replaced by the new batch.
            // Each new mail goes to the front, so the last one parsed ends up first.
            LinkedListNode<FriendEmail> pPre;

            while (pCurrent != null)
            {
                pPre = pCurrent.Next;
                if (pCurrent.Value.IsRead() == 0)
                {
                    m_lstFriendMail.Remove(pCurrent);
                }
                pCurrent = pPre;
            }

            //增加双方亦可以增加好友的消息
            int nOffset = 0;
            int nCnt = CaltefenAsyncSocket.ParseInt(pData, ref nOffset);
            for (int i = 0; i < nCnt; ++i)
            {
                FriendEmail pit = new FriendEmail(pData, ref nOffset);
                m_lstFriendMail.AddFirst(pit);
            }
        }

        /// <summary>
        /// Returns null for an unknown kart id; otherwise the kart's own ColorUnlock result.
        /// </summary>
        public KartInfo.KartColor unLockKartColor(int nKartId, int nClrId, int nType)
        {
            KartInfo pKartInfo = Array.Find(m_pKartInfo, (kart) => { return kart.GetID() == nKartId; });
            if (pKartInfo != null)
            {
                return pKartInfo.ColorUnlock(nClrId, nType);
            }
            return null;
        }

        /// <summary>
        /// Same lookup as unLockKartColor, calling ColorReset instead.
        /// </summary>
        public KartInfo.KartColor resetKartColor(int nKartId, int nClrId, int nType)
        {
            KartInfo pKartInfo = Array.Find(m_pKartInfo, (kart) => { return kart.GetID() == nKartId; });
            if (pKartInfo != null)
            {
                return pKartInfo.ColorReset(nClrId, nType);
            }
            return null;
        }

        public void parse_s2c_ResetTaskItem(byte[] pData)
        {
            SortedList<int, AchievementItem> achievementLst;
            List<AchievementItem> lstTask, lstAchievement;
            achievementLst = GetAchievementList(out lstTask, out lstAchievement);
            using (MemoryStream_LittleEndian ms = new MemoryStream_LittleEndian(pData))
            {
                // Reads a short index, a short progress, a signed state and a next-visible flag.
                // When the flag is 1 and the state is 3, a second record for the next item
                // follows. That item replaces the finished one in the achievement list (compared
                // by reference), or is appended when the finished one is not there.
                int nIndex = ms.ReadShort();
                int nProgress = ms.ReadShort();
                int nState = Byte2Int(ms.ReadByte());
                int nNextItemVisible = Byte2Int(ms.ReadByte());

                AchievementItem pAchievement;
                if (achievementLst.TryGetValue(nIndex, out pAchievement))
                {
                    pAchievement.setProgress(nProgress, nState);
                }
                if (nNextItemVisible == 1 && nState == 3)
                {
                    int nIndex2 = ms.ReadShort();
                    int nProgress2 = ms.ReadShort();
                    int nState2 = Byte2Int(ms.ReadByte());
                    AchievementItem pNxtAchievement;
                    if (achievementLst.TryGetValue(nIndex2, out pNxtAchievement))
                    {
                        pNxtAchievement.setProgress(nProgress2, nState2);
                        for (int i = 0; i < lstAchievement.Count; i++)
                        {
                            if ((object)lstAchievement[i] == (object)pAchievement)
                            {
                                lstAchievement[i] = pNxtAchievement;
                                return;
                            }
                        }
                        lstAchievement.Add(pNxtAchievement);
                    }
                }
            }
        }
        #endregion

        #region 通过httpclient连接第三方TOP列表服务器
        
        /** _parse_topLst
        *  解析获取到的jsondata数据
        */
        protected void _parse_topLst(string value, Func<uint, string> pfunc, Action<List<TopLstRecord>, string> pCallback)
        {
            // A zero errorCode means "response" holds a JSON array encoded as a string, so it is
            // parsed a second time, as is each item's userMetadata. headIconId falls back to 0 and
            // region to null, and pfunc turns the rank into a title. A non-zero code passes
            // errorDesc instead, with a null list.
            JsonData rslt;
            JsonData dData = JsonMapper.ToObject(value);
            List<TopLstRecord> pRecordLst = null;
            string strError = null;
            int n = (int)dData.TryGetDict("errorCode");
            if (n == 0)
            {
                JsonData dData2 = JsonMapper.ToObject((string)dData.TryGetDict("response"));
                pRecordLst = new List<TopLstRecord>(dData2.Count + 1);
                for (int i = 0, nCount = dData2.Count; i < nCount; ++i)
                {
                    JsonData item = dData2[i];
                    JsonData userMetaData = JsonMapper.ToObject((string)item.TryGetDict("userMetadata"));
                    string strNickName = (string)userMetaData.TryGetDict("nickname");
                    int nLevel = (int)userMetaData.TryGetDict("level");
                    string strPlayerUUID = (string)item.TryGetDict("userID");
                    string strRecords = (string)item.TryGetDict("score");
                    int nRankOfPlayer = (int)item.TryGetDict("rank");
                    int iconID = (int)(userMetaData.Keys.Contains("headIconId") ? userMetaData.TryGetDict("headIconId") : (JsonData)0);
                    string strCoinRank = pfunc((uint)nRankOfPlayer);
                    string strRegion = null; 
                    rslt = userMetaData.TryGetDict("region");  
                    if (rslt != null)
                    {
                        strRegion = (string)rslt;
                    }
                    pRecordLst.Add(new TopLstRecord(strNickName, nLevel, strPlayerUUID, strRecords, nRankOfPlayer, strCoinRank, strRegion,iconID));
                }
            }
            else
            {
                strError = (string)dData.TryGetDict("errorDesc");
            }
            if (pCallback != null)
            {
                pCallback(pRecordLst, strError);
            }
        }
        /** _parse_topLstPlayer
        * 获取个人的排名
        */
        protected void _parse_topLstPlayer(string value, Func<uint, string> pfunc, Action<TopLstRecord, string> pCallback)
        {
            // The response is parsed, but the record takes the name, level and id from this
            // player's own fields, keeps only the last item and never sets a region.
            JsonData dData = JsonMapper.ToObject(value);
            string strError = null;
            TopLstRecord pRecordMy = null;
            int n = (int)dData.TryGetDict("errorCode");
            if (n == 0)
            {
                JsonData dData2 = JsonMapper.ToObject((string)dData.TryGetDict("response"));
                for (int i = 0, nCount = dData2.Count; i < nCount; ++i)
                {
                    JsonData item = dData2[i];
                    JsonData userMetaData = JsonMapper.ToObject((string)item.TryGetDict("userMetadata"));
                    string strName = strNickName;
                    int nLevel = nPlayerLevel;
                    string strPlayerUUID = strUserID;
                    string strRecords = (string)item.TryGetDict("score");
                    int nRankOfPlayer = (int)item.TryGetDict("rank");
                    int iconID = (int)(userMetaData.Keys.Contains("headIconId") ? userMetaData.TryGetDict("headIconId") : (JsonData)0);
                    string strCoinRank = pfunc((uint)nRankOfPlayer);
                    string strRegion = null;
                    pRecordMy = new TopLstRecord(strName, nLevel, strPlayerUUID, strRecords, nRankOfPlayer, strCoinRank, strRegion,iconID);
                }
            }
            else
            {
                strError = (string)dData.TryGetDict("errorDesc");
            }
            if (pCallback != null)
            {
                pCallback(pRecordMy, strError);
            }
        }
        
        /** _downTopLstJson
        * 下载json数据
        */
        protected IEnumerator _downTopLstJson(string url, string strPostDt, Action<string> pfnParser)
        {
            // Must run as a coroutine, such as through NetConnection.StartCoroutine. It POSTs the
            // JSON body with a Content-Type header. The parser runs only when the response text is
            // non-empty, so on an empty or failed response the caller's callback never fires.
            Dictionary<string, string> headers = new Dictionary<string, string>(1);
            headers.Add("Content-Type", "application/json");
            WWW httpHelper = new WWW(url, System.Text.Encoding.UTF8.GetBytes(strPostDt), headers);
            yield return httpHelper;
            string strContent = httpHelper.text;
            if (!string.IsNullOrEmpty(strContent))
            {
                pfnParser(strContent);
            }
            httpHelper.Dispose();
        }

        /** GetTopLst_Score
        * 得到竞技场排行的json数据并解析
        */
        public void GetTopLst_Score(int nFrom, int nTo, Action<List<TopLstRecord>, string> pCallback)
        {
            string js;
            // The body names the server script and passes three args: a JSON string with the board
            // Name and Game, and the from and to ranks as strings. g_strTopLstUrl must already be
            // set by parse_cfg_C5Property.
            js = "{\"name\":\"get_online_range_of_ranks_with_scores\",\"args\":[\"{\\\"Name\\\":\\\"xunhuisai\\\",\\\"Game\\\":\\\"c5\\\"}\",\"" + nFrom.ToString() + "\",\"" + nTo.ToString() + "\"]}";
            NetConnection.g_pInstance.StartCoroutine(
                        _downTopLstJson(g_strTopLstUrl, js, (strHpptContent) =>
                        {
                            _parse_topLst(strHpptContent, CoinRank2TitleName, pCallback);
                        }));
        }

        /** GetTopLst_Gold
        * 得到黄金赛排行的json数据并解析
        */
        public void GetTopLst_Gold(int nFrom, int nTo, Action<List<TopLstRecord>, string> pCallback)
        {
            string js;
            // Same request as GetTopLst_Score for another board name, still titled with
            // CoinRank2TitleName.
            js = "{\"name\":\"get_online_range_of_ranks_with_scores\",\"args\":[\"{\\\"Name\\\":\\\"gold\\\",\\\"Game\\\":\\\"c5\\\"}\",\"" + nFrom.ToString() + "\",\"" + nTo.ToString() + "\"]}";
            NetConnection.g_pInstance.StartCoroutine(
                        _downTopLstJson(g_strTopLstUrl, js, (strHpptContent) =>
                        {
                            _parse_topLst(strHpptContent, CoinRank2TitleName, pCallback);
                        }));
        }
        /** GetTopLst_Pow
        * 得到战斗力排行的json数据并解析
        */
        public void GetTopLst_Pow(int nFrom, int nTo, Action<List<TopLstRecord>, string> pCallback)
        {
            string js;
            // Same request shape; titles come from PowRank2TitleName.
            js = "{\"name\":\"get_online_range_of_ranks_with_scores\",\"args\":[\"{\\\"Name\\\":\\\"pow\\\",\\\"Game\\\":\\\"c5\\\"}\",\"" + nFrom.ToString() + "\",\"" + nTo.ToString() + "\"]}";
            NetConnection.g_pInstance.StartCoroutine(
                        _downTopLstJson(g_strTopLstUrl, js, (strHpptContent) =>
                        {
                            _parse_topLst(strHpptContent, PowRank2TitleName, pCallback);
                        }));
        }

        /** GetTopLstPlayer_Score
        * player竞技场排名
        */
        public void GetTopLstPlayer_Score(Action<TopLstRecord, string> pCallback)
        {
            string js;
            // Asks for one user's rank; the args are the board JSON string and a JSON array string
            // holding strUserID, so login must have set the id.
            js = "{\"name\":\"get_online_rank_by_userid\",\"args\":[\"{\\\"Name\\\":\\\"xunhuisai\\\",\\\"Game\\\":\\\"c5\\\"}\",\"[\\\"" + strUserID + "\\\"]\"]}";
            NetConnection.g_pInstance.StartCoroutine(
               _downTopLstJson(g_strTopLstUrl, js, (strHttpContent) =>
               {
                   _parse_topLstPlayer(strHttpContent, CoinRank2TitleName, pCallback);
               }));
        }
        /** GetTopLstPlayer_Gold
        * player黄金赛排名
        */
        public void GetTopLstPlayer_Gold(Action<TopLstRecord, string> pCallback)
        {
            string js;
            js = "{\"name\":\"get_online_rank_by_userid\",\"args\":[\"{\\\"Name\\\":\\\"gold\\\",\\\"Game\\\":\\\"c5\\\"}\",\"[\\\"" + strUserID + "\\\"]\"]}";
            NetConnection.g_pInstance.StartCoroutine(
               _downTopLstJson(g_strTopLstUrl, js, (strHttpContent) =>
               {
                   _parse_topLstPlayer(strHttpContent, CoinRank2TitleName, pCallback);
               }));
        }

        /** GetTopLstPlayer_Pow
        * 个人战斗力
        */
        public void GetTopLstPlayer_Pow(Action<TopLstRecord, string> pCallback)
        {
            string js;
            js = "{\"name\":\"get_online_rank_by_userid\",\"args\":[\"{\\\"Name\\\":\\\"pow\\\",\\\"Game\\\":\\\"c5\\\"}\",\"[\\\"" + strUserID + "\\\"]\"]}";
            NetConnection.g_pInstance.StartCoroutine(
               _downTopLstJson(g_strTopLstUrl, js, (strHttpContent) =>
               {
                   _parse_topLstPlayer(strHttpContent, PowRank2TitleName, pCallback);
               }));
        }
        /** GetTopLstPlayer_Match1
         * player匹配赛奖杯
         */
        public void GetTopLstPlayer_Match1(Action<TopLstRecord, string> pCallback)
        {
            // Parsed inline instead of through _parse_topLstPlayer. Region comes from
            // userMetadata, headIconId from the item itself, and no title is given.
            string js = "{\"name\":\"get_online_rank_by_userid\",\"args\":[\"{\\\"Name\\\":\\\"ticket\\\",\\\"Game\\\":\\\"c5\\\"}\",\"[\\\"" + strUserID + "\\\"]\"]}";
            NetConnection.g_pInstance.StartCoroutine(
               _downTopLstJson(g_strTopLstUrl, js, (strHttpContent) =>
               {
                   JsonData dData = JsonMapper.ToObject(strHttpContent);
                   string strError = null;
                   TopLstRecord pRecordMy = null;
                   int n = (int)dData.TryGetDict("errorCode");
                   if (n == 0)
                   {
                       JsonData dData2 = JsonMapper.ToObject((string)dData.TryGetDict("response"));
                       for (int i = 0, nCount = dData2.Count; i < nCount; ++i)
                       {
                           JsonData item = dData2[i];
                           JsonData userMetaData = JsonMapper.ToObject((string)item.TryGetDict("userMetadata"));
                           JsonData rslt = userMetaData.TryGetDict("region");
                           string strRegion = null;
                           if (rslt != null)
                           {
                               strRegion = (string)rslt;
                           }
                           string strName = strNickName;
                           int nLevel = nPlayerLevel;
                           string strPlayerUUID = strUserID;
                           string strRecords = (string)item.TryGetDict("score");
                           int nRankOfPlayer = (int)item.TryGetDict("rank");
                           int iconID = (int)(item.Keys.Contains("headIconId") ? item.TryGetDict("headIconId") : (JsonData)0);
                           string strCoinRank = string.Empty;
                           pRecordMy = new TopLstRecord(strName, nLevel, strPlayerUUID, strRecords, nRankOfPlayer, strCoinRank, strRegion, iconID);
                       }
                   }
                   else
                   {
                       strError = (string)dData.TryGetDict("errorDesc");
                   }
                   if (pCallback != null)
                   {
                       pCallback(pRecordMy, strError);
                   }
               }));
        }

        /** GetTopLst_Match1
        * 匹配赛奖杯
        */
        public void GetTopLst_Match1(int nFrom, int nTo, Action<List<TopLstRecord>, string> pCallback)
        {
            string js;
            // Parsed inline. Like the player query, it reads headIconId from the item rather than
            // userMetadata and leaves the title empty.
            js = "{\"name\":\"get_online_range_of_ranks_with_scores\",\"args\":[\"{\\\"Name\\\":\\\"ticket\\\",\\\"Game\\\":\\\"c5\\\"}\",\"" + nFrom.ToString() + "\",\"" + nTo.ToString() + "\"]}";
            NetConnection.g_pInstance.StartCoroutine(
               _downTopLstJson(g_strTopLstUrl, js, (strHpptContent) =>
               {
                   JsonData dData = JsonMapper.ToObject(strHpptContent);
                   List<TopLstRecord> pRecordLst = null;
                   string strError = null;
                   int n = (int)dData.TryGetDict("errorCode");
                   if (n == 0)
                   {
                       JsonData dData2 = JsonMapper.ToObject((string)dData.TryGetDict("response"));
                       pRecordLst = new List<TopLstRecord>(dData2.Count + 1);
                       for (int i = 0, nCount = dData2.Count; i < nCount; ++i)
                       {
                           JsonData item = dData2[i];
                           JsonData userMetaData = JsonMapper.ToObject((string)item.TryGetDict("userMetadata"));
                           string strNickName = (string)userMetaData.TryGetDict("nickname");
                           int nLevel = (int)userMetaData.TryGetDict("level");
                           string strPlayerUUID = (string)item.TryGetDict("userID");
                           string strRecords = (string)item.TryGetDict("score");
                           int nRankOfPlayer = (int)item.TryGetDict("rank");//不要进行parseint
                           string strRecordRank = string.Empty;//match1n没有称号rank
                           int iconID = (int)(item.Keys.Contains("headIconId") ? item.TryGetDict("headIconId") : (JsonData)0);
                           JsonData rslt = userMetaData.TryGetDict("region");
                           string strRegion = rslt == null ? null : (string)rslt;
                           pRecordLst.Add(new TopLstRecord(strNickName, nLevel, strPlayerUUID, strRecords, nRankOfPlayer, strRecordRank, strRegion,iconID));
                       }
                   }
                   else
                   {
                       strError = (string)dData.TryGetDict("errorDesc");
                   }
                   if (pCallback != null)
                   {
                       pCallback(pRecordLst, strError);
                   }
               }));
        }

        /**
         * Distance2Description
         * 得到距离的描述值
         */
        public string Distance2Description(int distance)
        {
            // Up to 1000 it returns the exact metres; beyond that, 1 km bands up to 10 km, then 10
            // km bands up to 90 km, and the initial text beyond 90 km. For example, 1500 gives the
            // 2 km label, 25000 gives the 30 km label, and a negative value also takes the metres
            // branch.
            string tempValue = "遥远天边";
            if (distance <= 1000)
            {
                tempValue = distance + "米";
            }
            else if (distance > 1000 && distance <= 2000)
            {
                tempValue = "2公里以内";
            }
            else if (distance > 2000 && distance <= 3000)
            {
                tempValue = "3公里以内";
            }
            else if (distance > 3000 && distance <= 4000)
            {
                tempValue = "4公里以内";
            }
            else if (distance > 4000 && distance <= 5000)
            {
                tempValue = "5公里以内";
            }
            else if (distance > 5000 && distance <= 6000)
            {
                tempValue = "6公里以内";
            }
            else if (distance > 6000 && distance <= 7000)
            {
                tempValue = "7公里以内";
            }
            else if (distance > 7000 && distance <= 8000)
            {
                tempValue = "8公里以内";
            }
            else if (distance > 8000 && distance <= 9000)
            {
                tempValue = "9公里以内";
            }
            else if (distance > 9000 && distance <= 10000)
            {
                tempValue = "10公里以内";
            }
            else if (distance > 10000 && distance <= 20000)
            {
                //20km
                tempValue = "20公里以内";
            }
            else if (distance > 20000 && distance <= 30000)
            {
                //30km
                tempValue = "30公里以内";
            }
            else if (distance > 30000 && distance <= 40000)
            {
                //40km
                tempValue = "40公里以内";
            }
            else if (distance > 40000 && distance <= 50000)
            {
                //50km
                tempValue = "50公里以内";
            }
            else if (distance > 50000 && distance <= 60000)
            {
                //60km
                tempValue = "60公里以内";
            }
            else if (distance > 60000 && distance <= 70000)
            {
                //70km
                tempValue = "70公里以内";
            }
            else if (distance > 70000 && distance <= 80000)
            {
                //80km
                tempValue = "80公里以内";
            }
            else if (distance > 80000 && distance <= 90000)
            {
                //90km
                tempValue = "90公里以内";
            }
            return tempValue;
        }

        /** 查看金币竞赛的头衔 */
        public string CoinRank2TitleName(uint nRank)
        {
            // Bands by rank: 0 or 1, 2, 3, 4, 5 to 10, 11 to 30, 31 to 50, 51 to 100, 101 to 499,
            // 500 to 1000, and above. For example, rank 25 falls in the sixth band.
            string strRank;
            if (nRank < 2)
            {
                strRank = "领袖";
            }
            else if (nRank < 3)
            {
                strRank = "大亨";
            }
            else if (nRank < 4)
            {
                strRank = "巨贾";
            }
            else if (nRank < 5)
            {
                strRank = "富豪";
            }
            else if (nRank < 11)
            {
                strRank = "巨富";
            }
            else if (nRank < 31)
            {
                strRank = "土豪";
            }
            else if (nRank < 51)
            {
                strRank = "精英";
            }
            else if (nRank < 101)
            {
                strRank = "豪绅";
            }
            else if (nRank < 500)
            {
                strRank = "金领";
            }
            else if (nRank < 1001)
            {
                strRank = "白领";
            }
            else
            {
                strRank = "蓝领";
            }
            return strRank;
        }

        /** PowRank2TitleName
        * 查看战斗力大赛的头衔
        */
        public string PowRank2TitleName(uint nRank)
        {
            // Same rank bands as CoinRank2TitleName with the power-ranking titles.
            string strRank;
            if (nRank < 2)
            {
                strRank = "车神";
            }
            else if (nRank < 3)
            {
                strRank = "车圣";
            }
            else if (nRank < 4)
            {
                strRank = "车王";
            }
            else if (nRank < 5)
            {
                strRank = "传奇";
            }
            else if (nRank < 11)
            {
                strRank = "大师";
            }
            else if (nRank < 31)
            {
                strRank = "专家";
            }
            else if (nRank < 51)
            {
                strRank = "职业";
            }
            else if (nRank < 101)
            {
                strRank = "特约";
            }
            else if (nRank < 500)
            {
                strRank = "普通";
            }
            else if (nRank < 1001)
            {
                strRank = "老手";
            }
            else
            {
                strRank = "新手";
            }
            return strRank;
        }
        #endregion

        #region 载入配置档相关操作

        /** parse_cfg_TaskAchievement
        * 载入比赛数据成就和任务的配置档
        */
        protected void parse_cfg_TaskAchievement(byte[] pData)
        {
            // Slot 0 is filled from the table here. The task and achievement lists in slots 1 and
            // 2 start empty and are filled by parse_s2c_ResetTaskLst.
            m_pAchievement = new object[3];
            SortedList<int, AchievementItem> lstAchivement = new SortedList<int, AchievementItem>();
            m_pAchievement[0] = lstAchivement;
            m_pAchievement[1] = new List<AchievementItem>();
            m_pAchievement[2] = new List<AchievementItem>();

            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    AchievementItem.ParseAdd(p, nLine, lstAchivement);
                }
            }
        }

        /// <summary>
        /// Each row becomes a LotteryConfig and then an ILottery stored at the slot of its own
        /// type, not its row. The array has as many slots as rows, so type values must be below the
        /// row count; two rows of the same type leave the later one.
        /// </summary>
        protected void parse_cfg_LuckDraw(byte[] pData)
        {
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    LotteryConfig[] cfges = new LotteryConfig[nLine];
                    for (int i = 0; i < nLine; i++)
                    {
                        cfges[i] = LotteryConfig.Parse(p, i);
                    }
                    m_pLottery = new ILottery[nLine];
                    for (int i = 0; i < nLine; i++)
                    {
                        ILottery.Type eType;
                        ILottery pLottery = ILottery.CreateInstance(cfges[i], out eType);
                        m_pLottery[(int)eType] = pLottery;
                    }
                }
            }
        }

        /// <summary>
        /// Karts are created in row order. Paints and stickers then come from the CarSkinCfg
        /// resource, whose "kart" column is an array index rather than a kart id.
        /// </summary>
        protected void parse_cfg_Car(byte[] pData)
        {
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    m_pKartInfo = new KartInfo[nLine];
                    for (int i = 0; i < nLine; i++)
                    {
                        m_pKartInfo[i] = KartInfo.Parse(p, i);
                    }
                }
                TextAsset pSkin = Resources.Load<TextAsset>("CarSkinCfg");//the karts' paints and stickers
                if (pSkin != null && p.ReadTableFromBytes(pSkin.bytes, out nLine, out nCol, false))
                {
                    for (int i = 0; i < nLine; i++)
                    {
                        m_pKartInfo[int.Parse(p.getItem("kart", i))].parseColorConfigRow(p, i);
                    }
                }
            }
        }

        /// <summary>
        /// Despite the method names, this one builds KartPartmentTemplate entries and
        /// parse_cfg_part builds KartComponentTemplate entries; null or empty input gives an empty
        /// dictionary. Dictionary.Add throws on a repeated TypeID.
        /// </summary>
        public Dictionary<int, KartPartmentTemplate> parse_cfg_component(byte[] pBytesData)
        {
            Dictionary<int, KartPartmentTemplate> dict = new Dictionary<int, KartPartmentTemplate>();
            if (pBytesData == null || pBytesData.Length < 1)
            {
                return dict;
            }
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pBytesData, out nLine, out nCol, false))
                {
                    for (int i = 0; i < nLine; i++)
                    {
                        KartPartmentTemplate item = KartPartmentTemplate.Parse(p, i);
                        if (item != null)
                        {
                            dict.Add(item.TypeID, item);
                        }
                    }
                }
            }
            return dict;
        }

        public Dictionary<int, KartComponentTemplate> parse_cfg_part(byte[] pBytesData)
        {
            Dictionary<int, KartComponentTemplate> dict = new Dictionary<int, KartComponentTemplate>();
            if (pBytesData == null || pBytesData.Length < 1)
            {
                return dict;
            }
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pBytesData, out nLine, out nCol, false))
                {
                    for (int i = 0; i < nLine; i++)
                    {
                        KartComponentTemplate item = KartComponentTemplate.Parse(p, i);
                        if (item != null)
                        {
                            dict.Add(item.TypeID, item);
                        }
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// The dictionary stays null when the table cannot be read, and the return value reports
        /// that.
        /// </summary>
        protected bool parse_cfg_IDSummary(byte[] pData)
        {
            m_dictId2Desc = null;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    m_dictId2Desc = new Dictionary<int, ResInfo>();
                    for (int i = 0; i < nLine; i++)
                    {
                        int nID;
                        ResInfo pInfo = ResInfo.Parse(p, i, out nID);
                        m_dictId2Desc.Add(nID, pInfo);
                    }
                }
            }
            return m_dictId2Desc != null;
        }

        /// <summary>
        /// Each item is first placed at displayOrder - 1, so display orders must run from 1 to the
        /// row count without repeats. The array is then sorted by nSortIndex, which sets the final
        /// order.
        /// </summary>
        protected bool parse_cfg_matchpattern(byte[] pData)
        {
            m_lstArenaCfg = null;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    m_lstArenaCfg = new ArenaItem[nLine];
                    for (int i = 0; i < nLine; i++)
                    {
                        ArenaItem pInfo = ArenaItem.Parse(p, i);
                        m_lstArenaCfg[(pInfo.displayOrder)- 1] = pInfo;
                    }
                }
            }
            //sort the ArenaItems by nSortIndex
            
            Array.Sort(m_lstArenaCfg, (a, b) => {
                    return a.nSortIndex.CompareTo(b.nSortIndex);
                });

            return m_lstArenaCfg != null;
        }

        /// <summary>
        /// Relies on m_pMySkills already created by PlayerSkill.PrevParse. It returns true only
        /// when at least one row was read.
        /// </summary>
        protected bool parse_cfg_SkillUpgradeLevel(byte[] pData)
        {
            int nLine;
            int nCol;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    PlayerSkill.PrevParse_UpgradeLevel(m_pMySkills, p, nLine);
                    for (int i = 0; i < nLine; i++)
                    {
                        PlayerSkill.ParseLine_UpgradeLevel(m_pMySkills, p, i, nLine);
                    }
                }
            }
            return nLine > 0;
        }

        /// <summary>
        /// Like the upgrade table, this needs m_pMySkills from PlayerSkill.PrevParse and returns
        /// true only for a non-empty table.
        /// </summary>
        protected bool parse_cfg_SkillAttributes(byte[] pData)
        {
            int nLine;
            int nCol;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    PlayerSkill.PrevParse_Attribute(m_pMySkills, p, nLine);
                    for (int i = 0; i < nLine; i++)
                    {
                        PlayerSkill.ParseLine_Attribute(m_pMySkills, p, i, nLine);
                    }
                }
            }
            return nLine > 0;
        }

        /// <summary>
        /// Loads the cash store and also builds DiamondStoreOrder, its copy sorted by price.
        /// </summary>
        protected bool parse_cfg_C5Charge(byte[] pData)
        {
            m_lstCashStoreCfg = null;
            int nLine;
            int nCol;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    m_lstCashStoreCfg = ChargeItem.ParseTable_CashStore(p, nLine);
                    DiamondStoreOrder = (ChargeItem[])m_lstCashStoreCfg.Clone();     //按价格从低到高
                    Array.Sort(DiamondStoreOrder, (ChargeItem p1, ChargeItem p2) => p1.GetRmb().CompareTo(p2.GetRmb()));
                }
            }
            return nLine > 0;
        }

        /// <summary>
        /// Loads the diamond store; the array stays null when the table cannot be read.
        /// </summary>
        protected bool parse_cfg_C5GoldExchange(byte[] pData)
        {
            m_lstDiamondStoreCfg = null;
            int nLine;
            int nCol;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    m_lstDiamondStoreCfg = ChargeItem.ParseTable_DiamondStore(p, nLine);
                }
            }
            return nLine > 0;
        }

        //加载主界面按钮配置数据
        protected bool parse_cfg_EventControl(byte[] pData)
        {
            // Reset first so an unreadable table leaves no stale buttons.
            BtnPosItems = null;
            int nLine;
            int nCol;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    BtnPosItems = new UIMainBtnPosData[nLine];
                    for (int i = 0; i < nLine; i++)
                    {
                        var item = new UIMainBtnPosData(p, i);
                        BtnPosItems[i] = item;
                    }
                }
            }
            return nLine > 0;
        }

        /** parse_cfg_track
        * 載入場景的配置檔
        */
        protected bool parse_cfg_track(byte[] pData)
        {
            // Reset first; returns false when the table could not be read.
            m_pAllRoads = null;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    m_pAllRoads = new RoadConfig[nLine];
                    for (int i = 0; i < nLine; ++i)
                    {
                        m_pAllRoads[i] = RoadConfig.Parse(p, i);
                    }
                }
            }
            return m_pAllRoads != null;
        }

        /**
         * parse_cfg_levelExp
         * 导入等级配置项
         */
        protected bool parse_cfg_levelExp(byte[] pData)
        {
            int nLine;
            int nCol;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    m_lstPlayerLvCfg = PlayerLevelInfo.Parse(p, nLine);
                }
            }

            //lvChangeExp resaveing
            int nTemp = 0;
            // Turns the per-level step values into running totals. For example, 100, 150 and 200
            // become 100, 250 and 450, which GetPlayerUpgradeExp relies on.
            foreach (PlayerLevelInfo pInfo in m_lstPlayerLvCfg)
            {
                pInfo.m_nUpgradeExp = nTemp + pInfo.m_nUpgradeExp;
                nTemp = pInfo.m_nUpgradeExp;
            }

            return nLine > 0;
        }

        /** parse_cfg_C5Property
        * 载入游戏属性配置档（排行榜地址，匹配等待时间等）
        */
        protected bool parse_cfg_C5Property(byte[] pData)
        {
            // Reads id and value rows. The leaderboard id is matched ignoring case, C5_Bet forces
            // gambling off whatever its value, and C5_match_Time uses 15 when empty and int.Parse
            // otherwise. Unknown ids are ignored and the method always returns true.
            g_strTopLstUrl = string.Empty;
            int nLine;
            int nCol;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    for (int i = 0; i < nLine; ++i)
                    {
                        string strID = p.getItem("id", i);
                        if (strID.Equals("C5_Leaderboards_url", StringComparison.OrdinalIgnoreCase))
                        {
                            g_strTopLstUrl = p.getItem("value", i);
                        }
                        else if (strID.Equals("C5_Bet"))//客户端没用到
                        {
                            string strValue = p.getItem("value", i);
                            m_bGamblingEnabled = false;
                        }
                        else if (strID.Equals("C5_Luckydrawable"))
                        {
                            string strValue = p.getItem("value", i);
                        }
                        else if (strID.Equals("C5_LuckyTurntable"))
                        {
                            continue;
                        }
                        else if (strID.Equals("C5_match_Time"))//范围匹配等待时间
                        {
                            string strValue = p.getItem("value", i);
                            if (string.IsNullOrEmpty(strValue))
                            {
                                MatchTime = 15;
                            }
                            else
                            {
                                MatchTime = int.Parse(strValue);
                            }
                        }
                    }
                }
            }
            // The script path is appended only when the URL is longer than one character, so an
            // empty setting leaves the leaderboard URL empty.
            if (g_strTopLstUrl.Length > 1)
            {
                g_strTopLstUrl += "/redis/scripts";
            }
            return true;
        }

        /** parse_cfg_GrandPrixAward
        * 载入大奖赛奖励的配置档
        */
        protected bool parse_cfg_GrandPrixAward(byte[] pData)
        {
            // Passes the rows to the grand-prix config and reports whether any were read.
            int nLine;
            int nCol;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    m_pGPrixConfig.ParseTable_GrandPrixAward(p, nLine);
                }
            }
            return nLine > 0;
        }

        /** parse_cfg_HeadPortrait
        * 头像配置档的读取
        */
        protected bool parse_cfg_HeadPortrait(byte[] pData)
        {
            // Builds one IconInfo per row; it returns true even when the table could not be read.
            int nLine;
            int nCol;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    m_pIconInfo = new IconInfo[nLine];
                    for (int i = 0; i < nLine; i++)
                    {
                        m_pIconInfo[i] = IconInfo.CrateInstance(p, i);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// A null input, when the bundle lacks the table, clears the wheel list instead of keeping
        /// old entries.
        /// </summary>
        protected void parse_cfg_LuckyTurntable(byte[] pData)
        {
            if (pData == null)
            {
                m_lstWheelFortune = null;
                return;
            }
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine;
                int nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    m_lstWheelFortune = new WheelFortuneItem[nLine];
                    for (int i = 0; i < nLine; i++)
                    {
                        m_lstWheelFortune[i] = new WheelFortuneItem(p, i);
                    }
                }
            }
        }

        /**parse_cfg_MatchRule
        * 读取新手/精锐/至尊/土豪排位赛的段位数据
        */
        protected bool parse_cfg_MatchRule(byte[] pData)
        {
            // Sorts the match-rule rows into the four tier lists by raceType; rows of any other
            // type stay only in dwInfoListCfg. When the table cannot be read, dwInfoListCfg keeps
            // its earlier contents.
            int nLine;
            int nCol;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    dwInfoListCfg = DwInfo.Parse(p, nLine);
                }
            }

            for (int i = 0; i < dwInfoListCfg.Count; i++)
            {
                if (dwInfoListCfg[i].raceType.Equals("c5_1xinxiu"))
                {
                    rookieDwInfoList.Add(dwInfoListCfg[i]);
                }
                else if (dwInfoListCfg[i].raceType.Equals("c5_2jingying"))
                {
                    eliteDwInfoList.Add(dwInfoListCfg[i]);
                }
                else if (dwInfoListCfg[i].raceType.Equals("c5_3zhizun"))
                {
                    supremeDwInfoList.Add(dwInfoListCfg[i]);
                }
                else if (dwInfoListCfg[i].raceType.Equals("c5_4tuhao"))
                {
                    tycoonDwInfoList.Add(dwInfoListCfg[i]);
                }
            }
            return nLine > 0;

        }

        /// <summary>
        /// Passes the AI property rows to m_PAiPropertyConfig.
        /// </summary>
        protected void parse_cfg_aiProperty(byte[] pData)
        {
            int nLine;
            int nCol;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    m_PAiPropertyConfig.ParseTable_AiPropertyConfig(p, nLine);
                }
            }
        }

        #endregion

        #region 载入配置档接口函数
        protected void loadAllConfig(MonoBehaviour pMono)
        {
            // Two bundles must report success before onConfigLoaded is invoked on pMono. Any
            // negative flag stops every coroutine on pMono and invokes onDownloadResourceFail. The
            // counter counts reports, so the same bundle listed twice would also bring it to zero.
            int nBundleCnt = 2;
            pMono.StartCoroutine(getBundleXml(pMono,
                (s, nFlg) =>
                {
                    if (nFlg < 0)
                    {
                        pMono.StopAllCoroutines();
                        pMono.Invoke("onDownloadResourceFail", 0f);
                    }
                    else
                    {
                        nBundleCnt--;
                        if (nBundleCnt < 1)
                        {
                            pMono.Invoke("onConfigLoaded", 0f);
                        }
                    }
                }));
        }

        /// <summary>
        /// The order matters. Parts and components go into the new MaterialStore.
        /// PlayerSkill.PrevParse must create the skills before their attribute and upgrade tables
        /// are read, and EndParse comes after both. Every asset here is required: a missing one
        /// makes LoadAsset return null and reading its bytes throws.
        /// </summary>
        private void parseBundleCfg1(AssetBundle pBundle)
        {
            TextAsset pIDSummary = pBundle.LoadAsset("IDSummary") as TextAsset;
            parse_cfg_IDSummary(pIDSummary.bytes);
            TextAsset trackFile = pBundle.LoadAsset("tracknew") as TextAsset;
            parse_cfg_track(trackFile.bytes);
            TextAsset ArenaCfg = pBundle.LoadAsset("matchpatternnew") as TextAsset;
            parse_cfg_matchpattern(ArenaCfg.bytes);
            /* bytes3 */
            TextAsset pCar = pBundle.LoadAsset("carnew") as TextAsset;
            parse_cfg_Car(pCar.bytes);
            /* bytes5 */
            TextAsset pPart = pBundle.LoadAsset("part") as TextAsset;
            TextAsset pComponent = pBundle.LoadAsset("component") as TextAsset;
            Dictionary<int, KartComponentTemplate> pPartment = parse_cfg_part(pPart.bytes);
            Dictionary<int, KartPartmentTemplate> pComponetTemplate = parse_cfg_component(pComponent.bytes);
            m_pMStore = new MaterialStore(pPartment, pComponetTemplate);
            /* bytes 6*/
            m_pMySkills = PlayerSkill.PrevParse();
            TextAsset pSkillAttribute = pBundle.LoadAsset("SkillAttributes") as TextAsset;
            parse_cfg_SkillAttributes(pSkillAttribute.bytes);
            TextAsset pSkillUpgrade = pBundle.LoadAsset("SkillUpgradeLevel") as TextAsset;
            parse_cfg_SkillUpgradeLevel(pSkillUpgrade.bytes);
            PlayerSkill.EndParse(m_pMySkills);
            TextAsset pLevelExp = pBundle.LoadAsset("levelExp") as TextAsset;
            parse_cfg_levelExp(pLevelExp.bytes);
            TextAsset pC5Property = pBundle.LoadAsset("C5Property") as TextAsset;
            parse_cfg_C5Property(pC5Property.bytes);
            TextAsset pHeadPortrait = pBundle.LoadAsset("HeadPortrait") as TextAsset;
            parse_cfg_HeadPortrait(pHeadPortrait.bytes);

            TextAsset pMatchRule = pBundle.LoadAsset("MatchingRule") as TextAsset;
            parse_cfg_MatchRule(pMatchRule.bytes);
        }

        /// <summary>
        /// A new SignConfig is created before the two sign tables fill it. Most tables here are
        /// required, but LuckyTurntable and the five activity tables accept a missing asset and set
        /// their lists to null.
        /// </summary>
        private void parseBundleCfg2(AssetBundle pBundle)
        {
            m_pSignCfg = new SignConfig();
            TextAsset signInFile = pBundle.LoadAsset("SignIn") as TextAsset;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(signInFile.bytes, out nLine, out nCol, false))
                {
                    m_pSignCfg.ParseSign30(p, nLine);
                }
            }

            TextAsset pCtnSign = pBundle.LoadAsset("ContinuitySign") as TextAsset;
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pCtnSign.bytes, out nLine, out nCol, false))
                {
                    m_pSignCfg.ParseAccumulate30(p, nLine);
                }
            }
            TextAsset pLuckDraw = pBundle.LoadAsset("LuckDraw") as TextAsset;
            parse_cfg_LuckDraw(pLuckDraw.bytes);
            TextAsset pTaskAchievment = pBundle.LoadAsset("Task") as TextAsset;
            parse_cfg_TaskAchievement(pTaskAchievment.bytes);

            ////////商城相关
            TextAsset pFile;
            pFile = pBundle.LoadAsset("C5Chargenew") as TextAsset;
            parse_cfg_C5Charge(pFile.bytes);
            pFile = pBundle.LoadAsset("C5GoldExchangenew") as TextAsset;
            parse_cfg_C5GoldExchange(pFile.bytes);
            //客户端活动按钮的开关
            pFile = pBundle.LoadAsset("EventControl") as TextAsset;
            parse_cfg_EventControl(pFile.bytes);

            //大奖赛
            pFile = pBundle.LoadAsset("GrandPrixAward") as TextAsset;
            parse_cfg_GrandPrixAward(pFile.bytes);

            // The generic LoadAsset returns null for a missing asset, which
            // parse_cfg_LuckyTurntable treats as "no wheel".
            TextAsset pFile2 = pBundle.LoadAsset<TextAsset>("LuckyTurntable");
            parse_cfg_LuckyTurntable(pFile2 == null ? null : pFile2.bytes);

           

            //充值豪礼
            pFile = pBundle.LoadAsset("ActivityRecharge") as TextAsset;
            ReadActivityRechargeTable(pFile == null ? null : pFile.bytes);
            //赏金赛
            pFile = pBundle.LoadAsset("BountyMatch") as TextAsset;
            ReadBountyTable(pFile == null ? null : pFile.bytes);
            //挑战赛
            pFile = pBundle.LoadAsset("ChallengeMatch") as TextAsset;
            ReadChallengeMatchTable(pFile == null ? null : pFile.bytes);
            //幸运赛
            pFile = pBundle.LoadAsset("ActivityMatch") as TextAsset;
            ReadActivityMatchTable(pFile == null ? null : pFile.bytes);
            //锦标赛
            pFile = pBundle.LoadAsset("TourMatch") as TextAsset;
            ReadTourMatchTable(pFile == null ? null : pFile.bytes);
            //在线配置
            pFile = pBundle.LoadAsset("RankingReward") as TextAsset;
            ReadRankingRewardTable(pFile == null ? null : pFile.bytes);
            TextAsset pAiPropertyTable = pBundle.LoadAsset("AiPropertynew") as TextAsset;
            parse_cfg_aiProperty(pAiPropertyTable.bytes);
            

        }
        /// <summary>
        /// 下载服务器上的xml资源，并核查版本
        /// </summary>
        /// <param name="pMono"></param>
        /// <param name="onBundelParsed"></param>
        /// <returns></returns>
        private IEnumerator getBundleXml(MonoBehaviour pMono, Action<string, int> onBundelParsed)
        {
            // Downloads config.xml. A download or parse failure reports flag -2. Otherwise one
            // coroutine starts for each entry named dt_cfg1 or dt_cfg2, and other names are
            // ignored. strBundelName is declared inside the loop, so each callback keeps its own
            // name.
            string strBundleUri = g_strCfgBundleUrl + "configBundles/config.xml";
            using (WWW w = new WWW(strBundleUri))
            {
                yield return w;
                if (w != null && w.error == null)
                {
                    List<ResourceDetail> pLst;
                    parseResourceDetail(w.bytes, out pLst);
                    if (pLst == null)
                    {
                        onBundelParsed(null, -2);
                        yield break;
                    }
                    //download respective config bundle
                    
                    int nCnt = 0;
                    int nBundleSum = pLst.Count;
                    while (nCnt < nBundleSum)
                    {
                        int nVersion;
                        int.TryParse(pLst[nCnt].strVersion, out nVersion);
                        string strBundelName = pLst[nCnt].strName;
                        if (strBundelName.Equals("dt_cfg1"))
                        {
                            pMono.StartCoroutine(loadCacheOrDownloadBundleItemAndParse(pLst[nCnt].strName, nVersion,
                                (pBundle) =>
                                {
                                    if (pBundle)
                                    {
                                        parseBundleCfg1(pBundle);
                                    }
                                    // A missing bundle reports -1 and a parsed one reports 1,
                                    // which loadAllConfig uses to count down or fail.
                                    onBundelParsed(strBundelName, pBundle == null?-1:1);
                                }));
                        }
                        else if (strBundelName.Equals("dt_cfg2"))
                        {
                            pMono.StartCoroutine(loadCacheOrDownloadBundleItemAndParse(pLst[nCnt].strName, nVersion,
                                (pBundle) =>
                                {
                                    if (pBundle)
                                    {
                                        parseBundleCfg2(pBundle);
                                    }
                                    onBundelParsed(strBundelName, pBundle == null?-1:1);
                                }));
                        }
                        nCnt++;
                    }
                }
                else
                {
                    Debug.LogError(strBundleUri);
                    Debug.LogError("getBundleXml: " + w.error);
                    onBundelParsed(null, -2);
                }
            }
        }

        protected IEnumerator loadCacheOrDownloadBundleItemAndParse(string strName, int nVersion, Action<AssetBundle> onBundleDownload)
        {
            string strAddress = g_strCfgBundleUrl + "configBundles/" + strName;
            // The Unity cache is keyed by URL and version, so a version number that has not
            // changed reuses the cached bundle instead of downloading it again.
            using (WWW www = WWW.LoadFromCacheOrDownload(strAddress, nVersion))
            {
                yield return www;
                if (www != null && www.error == null)
                {
                    AssetBundle pBundel = www.assetBundle;
                    onBundleDownload(pBundel);
                    // The callback must finish parsing before Unload(false). Unload(false) frees
                    // the bundle but keeps assets already loaded from it.
                    pBundel.Unload(false);
                }
                else
                {
                    Debug.LogError("loadcfg: " + strName + "##" + www.error);
                    onBundleDownload(null);
                }
            }
        }
        //逆向解析失败在基础功能第一次失败
        protected void parseResourceDetail(byte[] pBytesIn, out List<ResourceDetail> pList)
        {
            // pList stays null when the XML cannot be loaded. XmlResolver is set to null so
            // external references are not resolved. Each /Assets/Bytes/Item node must have Name
            // and Version attributes, for example Name="dt_cfg1" Version="3"; a missing attribute
            // throws when its Value is read.
            pList = null;
            using (MemoryStream ms = new MemoryStream(pBytesIn))
            {
                ms.Position = 0;
                XmlDocument pDoc = new XmlDocument();
                pDoc.XmlResolver = null;
                try
                {
                    pDoc.Load(ms);
                }
                catch (Exception e)
                {
                    pDoc = null;
                }
                if (pDoc == null)
                {
                    return;
                }
                pList = new List<ResourceDetail>();
                XmlNodeList xmlEventList = pDoc.SelectNodes("/Assets/Bytes/Item");
                foreach (XmlNode farmer in xmlEventList)
                {
                    string strName = farmer.Attributes["Name"].Value;
                    string strVersion = farmer.Attributes["Version"].Value;
                    pList.Add(new ResourceDetail(strName, strVersion));
                }
                ms.Close();
            }
        }

        /* 奖金赛配置表 */
        protected void ReadBountyTable(byte[] pData)
        {
            // A null input sets bountyList to null; otherwise rows are appended to whatever the
            // list already holds.
            if (pData == null)
            {
                bountyList = null;
                return;
            }
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    for (int i = 0; i < nLine; i++)
                    {
                        bountyList.Add(new BountyData(p, i));
                    }
                }
            }
        }

        /* 挑战赛配置表 */
        protected void ReadChallengeMatchTable(byte[] pData)
        {
            // Same pattern as ReadBountyTable for challenge matches.
            if (pData == null)
            {
                challengeMatchList = null;
                return;
            }
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    for (int i = 0; i < nLine; i++)
                    {
                        challengeMatchList.Add(new ChallengeMatchData(p, i));
                    }
                }
            }
        }

        /* 幸运赛配置表 */
        protected void ReadActivityMatchTable(byte[] pData)
        {
            // Same pattern for activity matches.
            if (pData == null)
            {
                activityMatchList = null;
                return;
            }
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    for (int i = 0; i < nLine; i++)
                    {
                        activityMatchList.Add(new ActivityMatchData(p, i));
                    }
                }
            }
        }

        /* 锦标赛配置表 */
        protected void ReadTourMatchTable(byte[] pData)
        {
            // Same pattern for tour matches.
            if (pData == null)
            {
                tourMatchList = null;
                return;
            }
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    for (int i = 0; i < nLine; i++)
                    {
                        tourMatchList.Add(new TourMatchData(p, i));
                    }
                }
            }
        }

        /* 在线奖励配置表 */
        protected void ReadRankingRewardTable(byte[] pData)
        {
            // Same pattern for ranking rewards.
            if (pData == null)
            {
                rankingRewardList = null;
                return;
            }
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    for (int i = 0; i < nLine; i++)
                    {
                        rankingRewardList.Add(new RankingRewardData(p, i));
                    }
                }
            }
        }

        /* 充值活动/月卡配置表 */
        protected void ReadActivityRechargeTable(byte[] pData)
        {
            // Same pattern for recharge rewards; IsShowCumulativeRedPot reads this list and
            // expects it to be non-null.
            if (pData == null)
            {
                rechargeRewardList = null;
                return;
            }
            using (GameDataTableParser p = new GameDataTableParser())
            {
                int nLine, nCol;
                if (p.ReadTableFromBytes(pData, out nLine, out nCol, false))
                {
                    for (int i = 0; i < nLine; i++)
                    {
                        rechargeRewardList.Add(new RechargeRewardData(p, i));
                    }
                }
            }
        }
        #endregion

    }
}
