/*
 * Drives the in-race HUD window: it finds its widgets once on awake, hooks the steering, chat,
 * skill and free-prop buttons, and each frame refreshes the network indicator, engine sound, skill
 * cooldown, tilt or button steering and, once armed, the end-of-race countdown. Race code
 * elsewhere pushes state in through public calls such as UpdateRank, UpdateSpeed, UpdateCountDown,
 * SetFreeProp, ShowWaiting and ShowMatchEnd, and the button handlers call back into InGameCtrl,
 * RoadItemManager and the local CarCtrl. A static Instance, set on awake, lets that code reach the
 * window. The gear gauge is armed by PerfectStartResult, which hooks the gear button and loads
 * gear 0's speed band before ChangeGear, SetGearArea or UpdateGear do any work. Network chat
 * messages are queued and shown at most one every 1.6 seconds by a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;
using APP;
namespace TinyFrameWork
{
    public class UIInGame : UIBaseWindow
    {

        #region 网络Ping值和信号强度图初始化参数
        /// <summary>
        /// Signal widgets: an error icon plus a group holding three bars, which checkWifi switches
        /// on and off by the reported network grade.
        /// </summary>
        private UnityEngine.GameObject WifiErr;
        private UnityEngine.GameObject WifiGoodGroup;
        private UnityEngine.GameObject WifiGood;
        private UnityEngine.GameObject WifiBetter;
        private UnityEngine.GameObject WifiBest;
        private UILabel PingUIlabel;
        /// <summary>
        /// Frame counter passed to checkWifi before it is incremented; even values refresh the
        /// signal icons and multiples of 100 also refresh the ping figure.
        /// </summary>
        private int FpsNum = 0;
        /// <summary>
        /// Network grade read from GetNetDelay(3); checkWifi shows the error icon for 0 and that
        /// many bars for 1 to 3, and Update blinks a warning while it is below 2.
        /// </summary>
        int netStat;
        #endregion

        #region 计算当前控制列表
        private Transform btnTurnLeft;

        private Transform btnTurnRight;

        private UIToggle btnSwitchControl;

        private Transform btnNitro;

        private Transform btnFreeProp;

        private Transform btnGear;

        private Transform btnSkill;

        private Transform btnOil;

        private Transform btnChat;
        #endregion

        #region 关卡UI总控制界面
        /// <summary>
        /// Local car controller, taken from InGameCtrl in PerfectStartResult or lazily in
        /// GearChangeResult; UseSkill and UseSpeedUp call it directly.
        /// </summary>
        private CarCtrl carctr;
        #endregion

        #region 关卡内免费道具
        private UIButton PropFreeIcon;
        /// <summary>
        /// Single free-prop slot: SetFreeProp fills it only while it holds None, so a second pickup
        /// is ignored until the first one is used or cleared.
        /// </summary>
        public PropType CurrentFreeProp = PropType.None;
        #endregion

        #region 满氮操作系统
        /// <summary>
        /// Throttle value built up by UpdatePerStart, kept between 0 and just under 198, and
        /// checked against curOilValueGreen to decide a perfect start.
        /// </summary>
        private float curOilValue;//油门数值
        private bool isChangePre;//是否按下了满氮点击
        private Vector3 posPin;//transform缓存
        /// <summary>
        /// Left edge of the gear bar in local x; UpdateGear maps the current speed band onto startX
        /// to startX + maxX, that is -277 to 230.
        /// </summary>
        private float startX = -277;
        private float maxX = 507;
        #endregion

        #region 换挡操作系统
        /// <summary>
        /// Fixed local y that UpdateGear gives the gear pin on every update.
        /// </summary>
        private float pinY = -314;
        /// <summary>
        /// Zero-based gear index, reset to 0 by PerfectStartResult and capped at 5; the gear label
        /// shows curgear + 1.
        /// </summary>
        public int curgear;//挡位
        /// <summary>
        /// minspeed and maxspeed bound the current gear's displayed speed band, and chazhi, their
        /// difference, is the divisor UpdateGear uses to place the pin along the bar.
        /// </summary>
        private float minspeed;//当前挡位的最低值
        private float maxspeed;//当前挡位的最高值
        private float chazhi;
        //中间换挡区
        private float perfectMinX = 176;
        /// <summary>
        /// perfectMinX and perfectMaxX, recomputed by SetGearArea, mark the local x span of the
        /// highlighted shift zone on the bar.
        /// </summary>
        private float perfectMaxX = 256;
        private float totalTime;
        #endregion

        #region 进入关卡的精彩镜头
        private bool isUsingNitro = false;
        #endregion

        #region 排名系统
        /// <summary>
        /// Minimap markers for up to four racers, indexed by race position rather than by car, so a
        /// marker changes owner when positions swap.
        /// </summary>
        private UISprite[] carWyPointSprite = new UISprite[4];
        private UISprite playerRateSprite;
        #endregion

        #region 速度表
        private UILabel speedTxt;
        /// <summary>
        /// Top of the speed gauge: the fill is fSpeed / 500, so 250 fills half the sprite.
        /// </summary>
        private float speedMax = 500f;
        private UISprite speedRateSprite;
        #endregion

        #region 免费道具
        private UISprite freePropIcon;
        #endregion

        /// <summary>
        /// Backing field for Instance, assigned in InitWindowOnAwake.
        /// </summary>
        private static UIInGame instance;
        /// <summary>
        /// False until the first UpdateRank call has set up the rank rows and minimap markers;
        /// later calls only refresh them.
        /// </summary>
        private bool isInitRank;
        /// <summary>
        /// Zero-based position of the local racer in the rank list, 0 being the leader, kept
        /// current by UpdateRank.
        /// </summary>
        public int myRank;
        private float rankTime;

        /// <summary>
        /// x and y are the inclusive throttle bounds, 98 to 154, that PerfectStartResult accepts as
        /// a perfect start; curOilValueAll spans the full 0 to 198 range.
        /// </summary>
        public static Vector2 curOilValueGreen = new Vector2(98, 154);
        public static Vector2 curOilValueAll = new Vector2(0, 198);

        /// <summary>
        /// Needle angles in degrees at the start (x, 18.5) and end (y, -17.5) of the gauge, a 36
        /// degree sweep; panGreenSE.x is the base angle of the green marker.
        /// </summary>
        public static Vector2 panArrSE = new Vector2(18.5f, -17.5f);
        public static Vector2 panGreenSE = new Vector2(-9.5f, -47.5f);
        private Transform waiting;
        private UILabel lbTime;
        private Transform attackWarn;
        private Transform chatPanel;
        private UIPanel voiceCenter;
        private UILabel voiceTimeLabel;
        private bool isShowChatPanel;

        private Queue chatQueue = new Queue();
        private List<UIGameRankItem> rankList = new List<UIGameRankItem>();
        private UISprite oilPin;
        private UISprite gearPin;
        private UILabel lbGearNum;
        private UILabel lbCountDown;
        private UISprite spSkill;
        /// <summary>
        /// Skill cooldown length in seconds, recomputed from the skill level by InitSkill;
        /// fCurCoolDownTime counts down from it and stays negative, starting at -1, while no
        /// cooldown runs.
        /// </summary>
        private float fCoolDownTime = 10.0f;
        private float fCurCoolDownTime = -1;
        private Transform tEatNitro;
        private Transform tEatRocket;
        private Transform tUseSkill;
        private UILabel lbEndCountDownFinish;
        private TweenScale lbEndCountDownScale;
        private UILabel lbEndCountDownUnFinish;
        private bool isStartTalking;
        private Transform tNitroTuowei;
        private float fSpeedRate = 1;
        private Transform changeGearTip;
        Vector3[] vecTar = { new Vector3(-8f, 75f), new Vector3(-4f, 21f), new Vector3(-4f, -23f) };
        private bool isShowTeach;
        private bool isShowTeach2;
        private bool isShowTeach3;
        private bool isShowTeach4;
        private bool isShowTeach5;
        private bool isShowTeach7;
        public int isShowProp;
        /// <summary>
        /// When true, Update still refreshes the network display but skips sound, end countdown,
        /// cooldown and steering work.
        /// </summary>
        public bool isPause;
        /// <summary>
        /// Set by either ShowWaiting overload once the local racer has finished; it fades the
        /// engine sound and moves the end countdown onto the finished panel.
        /// </summary>
        private bool isShowWaiting;
        public Transform tEndCountDownUnFinish;
        private GameObject camObj;
        private AudioSource engineSound;
        /// <summary>
        /// Camera shake state for camShake: intensity is a countdown that falls by shake_decay_step
        /// on each call and is refilled to 0.05 when it reaches 0.
        /// </summary>
        public float shake_intensity;
        public float shake_decay_step = 0.000002f;
        private bool oldGameStat;
        /// <summary>
        /// Seconds left in the end-of-race countdown; 10000 is the idle value, and Update ticks the
        /// countdown only after other code lowers it below that.
        /// </summary>
        public float nEndCountDown;
        /// <summary>
        /// Seconds the chat button stays disabled after a voice message is sent, drained by
        /// SendWaitTime.
        /// </summary>
        private float cdTime = 10f;
        private Transform GearChange;
        private bool isCoolDown;
        private UILabel lbCoolDown;
        private AudioSource backMiusic;


        private float fStartTalkingTime;
        private Coroutine checkVoiceCor;
        private UISprite spGearGreen;
        private UISprite spGearYellow;
        private UISprite spGearRed;

        /// <summary>
        /// Per-gear fractions of the bar, indexed by curgear, that SetGearArea turns into zone
        /// widths; each needs an entry for every gear index from 0 to 5.
        /// </summary>
        private float[] fGearYellowPersent;
        private float[] fGearGreenPersent;
        private RecordInfo rInfo;
        /// <summary>
        /// Makes HideGearChange act only once until ShowGearChagnge clears it again.
        /// </summary>
        private bool isHideGearChange;
        /// <summary>
        /// Set once the fifth upshift happens; from then UpdateGear slides the pin instead of
        /// tracking speed and gear changes take the max-gear boost path.
        /// </summary>
        private bool isReachMaxGear;
        private float fSpeed;
        private UIPanel HuandangTiao;
        private UIWidget panGreen;
        private UIWidget panRed;
        private UIWidget panArr;
        public delegate void UpdateRankDelegate(CarAttri[] car, int rank);
        /// <summary>
        /// Invoked at the end of every UpdateRank call with the cars and the local racer's
        /// zero-based position.
        /// </summary>
        public UpdateRankDelegate OnRankUpdate;
        /// <summary>
        /// True when the on-screen turn buttons steer and false when UpdateGravity steers from the
        /// accelerometer.
        /// </summary>
        private bool isTouch = false;
        private UIPanel WifiWarning;
        private UILabel lotteryLabel;
        [HideInInspector]
        public UILabel rewardGameLabel;
        /// <summary>
        /// Running lottery total shown on the lottery label; UpdateLotteryNum adds to it.
        /// </summary>
        public int lotteryNum;
        private UISprite modeNameSprite;
        private GameObject roundObj;
        private UILabel roundLabel;
        /// <summary>
        /// Finishing position (1 to 4) saved by ShowWaiting(int) for ShowFreeShangjinResult.
        /// </summary>
        private int nRank;
        /// <summary>
        /// Latch used by ShowMatchEnd so that, after it first acts, only messages flagged as the
        /// end get through.
        /// </summary>
        private bool endWait;
        private UILabel announceLabel;
        private TweenPosition tpAnnounce;
        /// <summary>
        /// isTurnPressed and OldTime record the last turn-button state and when it changed;
        /// UpdateTurnState clears the steering angle once ChangeTurnOffset seconds pass with no
        /// button held.
        /// </summary>
        public bool isTurnPressed = false;
        public float ChangeTurnOffset;
        public float OldTime = 0;

        /// <summary>
        /// Returns whichever UIInGame most recently ran InitWindowOnAwake, or null before any has.
        /// </summary>
        public static UIInGame Instance
        {
            get
            {
                return instance;
            }
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            // Restores the saved steering mode each time the window opens, so the toggle shows the
            // stored preference.
            isTouch = AppConfig.g_pInfo.IsControllerOn();
            if (btnSwitchControl != null)
            {
                btnSwitchControl.value = isTouch;
            }
            /// 新增轮数
            Dictionary<string, object> pValue = new Dictionary<string, object>();
            ///关卡唯一ID，轮数，加入关卡次数
            string strBack = string.Format("ID：{0}_轮数：{1}_次数：{2}", GlobalManager.Instance.strMatchId, GlobalManager.Instance.nMatchRound, GlobalManager.Instance.nEnterTime);
            // Each analytics event packs the match id, zero-based round and entry count into one
            // formatted string under a single key.
            pValue.Add("strMatchId_nMatchRound_nEnterTime", strBack);
            TalkingDataGA.OnEvent("TEnterEliminateRoundGameNum", pValue);
            Dictionary<string, object> pValue2 = new Dictionary<string, object>();
            ///关卡唯一ID，轮数
            string strBack2 = string.Format("ID：{0}_轮数：{1}", GlobalManager.Instance.strMatchId, GlobalManager.Instance.nMatchRound);
            pValue2.Add("strMatchId_nMatchRound", strBack2);
            TalkingDataGA.OnEvent("TEliminateRoundMatchTruePlayerNum", pValue2);
        }
        
        public override void InitWindowData()
        {
            base.InitWindowData();

            // Window settings read by the window framework: this window is not pushed on the back
            // stack and uses the normal type and collider handling.
            windowData.showMode = UIWindowShowMode.NoNeedBack;
            windowData.windowType = UIWindowType.Normal;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        public override void InitWindowOnAwake()
        {
            // The window ID is assigned before the base awake runs and before InitWindowData fills
            // windowData.
            windowID = WindowID.WindowID_InGame;
            base.InitWindowOnAwake();
            InitWindowData();

            // Publishes this window as the static Instance before any widget lookups, so other
            // code can reach it from here on.
            instance = this;
            lotteryNum = 0;
            // FindDeepChild looks up widgets by name or path under this window; the press
            // listeners receive both press and release, so steering starts and stops with the
            // finger.
            btnTurnLeft = GameUtility.FindDeepChild(gameObject, "BtnTurnLeft");
            UIEventListener.Get(btnTurnLeft.gameObject).onPress += TurnLeft;

            btnTurnRight = GameUtility.FindDeepChild(gameObject, "BtnTurnRight");
            UIEventListener.Get(btnTurnRight.gameObject).onPress += TurnRight;

            btnSwitchControl = GameUtility.FindDeepChild<UIToggle>(gameObject, "BtnCtrMode");
            // The toggle's handler is bound by its method name, so renaming SwitchControlMode
            // would break the toggle.
            btnSwitchControl.onChange.Add(new EventDelegate(this, "SwitchControlMode"));

            btnSkill = GameUtility.FindDeepChild(gameObject, "BtnSkill");
            spSkill = GameUtility.FindDeepChild<UISprite>(gameObject, "BtnSkill/Background");
            // The skill button stays hidden until InitSkill shows it for skill type 2 or 4.
            btnSkill.gameObject.SetActive(false);
            lbCoolDown = GameUtility.FindDeepChild<UILabel>(gameObject, "BtnSkill/cooldown");

            lotteryLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Lottery/LotteryLabel");
            rewardGameLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Lottery/RewardGameLabel");
            ArenaItem arenaItem = APP.AppConfig.g_pInfo.pCurrentRoom.GetAreanItem();
            // The lottery panel only appears in a grand prix arena; UpdateLotteryNum(0) adds
            // nothing and just writes the current total into the label.
            if (arenaItem != null && arenaItem.IsGrandPrix())
            {
                lotteryLabel.transform.parent.gameObject.SetActive(true);
                UpdateLotteryNum(0);
            }
            else
            {
                lotteryLabel.transform.parent.gameObject.SetActive(false);
            }

            btnFreeProp = GameUtility.FindDeepChild(gameObject, "BtnFreeProp");
            // Plain assignment replaces any earlier click handler on the free-prop button.
            UIEventListener.Get(btnFreeProp.gameObject).onClick = (a) => { UseFreeProp(); };
            PropFreeIcon = btnFreeProp.GetComponent<UIButton>();
            freePropIcon = GameUtility.FindDeepChild<UISprite>(gameObject, "BtnFreeProp/Background");

            // Must follow the lookups of PropFreeIcon and freePropIcon, which the None branch
            // writes to; tEatRocket is found later, which works because the None branch does not
            // touch it.
            SetFreeProp(PropType.None);

            speedTxt = GameUtility.FindDeepChild<UILabel>(gameObject, "speed/speed");
            speedRateSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "speed/RateSprite");

            // Sets up four rank rows and four minimap markers, slots 0 to 3.
            for (int i = 0; i <= 3; i++)
            {
                Transform tf = GameUtility.FindDeepChild(gameObject, "rank/rankitem" + i);
                rankList.Add(tf.GetComponent<UIGameRankItem>());
                isInitRank = false;
                carWyPointSprite[i] = GameUtility.FindDeepChild<UISprite>(gameObject, "MiniMap/Player" + i);
            }
            playerRateSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "MiniMap/PlayerRateSprite");

            lbTime = GameUtility.FindDeepChild<UILabel>(gameObject, "time/time");
            attackWarn = GameUtility.FindDeepChild(gameObject, "attackwarn");
            HideAttackWarn();

            btnChat = GameUtility.FindDeepChild(gameObject, "BtnChat");
            UIEventListener.Get(btnChat.gameObject).onClick += OnClickChat;

            chatPanel = GameUtility.FindDeepChild(gameObject, "chatpanel");
            voiceCenter = GameUtility.FindDeepChild<UIPanel>(gameObject, "voiceCenter");
            voiceTimeLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "voiceCenter/Label");
            voiceCenter.gameObject.SetActive(false);
            // The chat panel starts hidden and UpdateChat keeps running for the life of this
            // object, draining chatQueue.
            HideChatPanel();
            StartCoroutine(UpdateChat());

            // Network chat and announcement handlers are removed again in OnDestroy.
            NetConnection.g_pInstance.onPlayerChatMsg += g_pInstance_onPlayerChatMsg;

            NetConnection.g_pInstance.onUpdateAnnounce += G_pInstance_onUpdateAnnounce;

            lbCountDown = GameUtility.FindDeepChild<UILabel>(gameObject, "CountDown");

            // Looked up by object name and may be null; the idle sound and camShake both use it.
            camObj = GameObject.Find("MainCamera");

            waiting = GameUtility.FindDeepChild(gameObject, "waiting");
            waiting.gameObject.SetActive(false);
            isShowWaiting = false;
            // 10000 is the idle value for the end countdown, so Update leaves it alone until race
            // code lowers it.
            nEndCountDown = 10000;
            lbEndCountDownFinish = GameUtility.FindDeepChild<UILabel>(waiting.gameObject, "Wait/EndCountDownFinish");
            lbEndCountDownScale = lbEndCountDownFinish.GetComponent<TweenScale>();
            lbEndCountDownUnFinish = GameUtility.FindDeepChild<UILabel>(gameObject, "EndCountDownUnFinish/countdown");
            tEndCountDownUnFinish = GameUtility.FindDeepChild(gameObject, "EndCountDownUnFinish");
            AudioManager audioManager = AudioManager.GetInstance;
            // Starts the race music with the looping flag set and keeps the returned source in
            // backMiusic.
            backMiusic = AudioManager.GetInstance.Play(audioManager.races, Vector3.zero, true, 0f, 0.34f);

            if (camObj != null)
            {
                AudioManager.GetInstance.Play(audioManager.idleClip, camObj.transform.position, false, 0f);
            }

            tEatNitro = GameUtility.FindDeepChild(gameObject, "effect/clicknitro");
            tEatRocket = GameUtility.FindDeepChild(gameObject, "effect/clickrocket");
            tUseSkill = GameUtility.FindDeepChild(gameObject, "effect/clickskill");

            #region Init Signal Param
            WifiErr = GameUtility.FindDeepChild(gameObject, "signalPanl/Err").gameObject;
            WifiGoodGroup = GameUtility.FindDeepChild(gameObject, "signalPanl/Wifi").gameObject;
            WifiGood = GameUtility.FindDeepChild(gameObject, "signalPanl/Wifi/Good").gameObject;
            WifiBetter = GameUtility.FindDeepChild(gameObject, "signalPanl/Wifi/Better").gameObject;
            WifiBest = GameUtility.FindDeepChild(gameObject, "signalPanl/Wifi/Best").gameObject;
            PingUIlabel = GameUtility.FindDeepChild<UILabel>(gameObject, "signalPanl/Ping");
            WifiErr.SetActive(false);
            WifiGoodGroup.SetActive(false);
            WifiWarning = GameUtility.FindDeepChild<UIPanel>(gameObject, "WifiWarning");

            if (SpeedOptimized.instance != null)
            {
                SpeedOptimized.instance.FindTarget();
            }
            #endregion

            modeNameSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "ModeNameSprite");
            // The match id doubles as the sprite name for the mode banner.
            modeNameSprite.spriteName = GlobalManager.Instance.strMatchId;
            roundObj = GameUtility.FindDeepChild(gameObject, "CurrentRound").gameObject;
            roundLabel = GameUtility.FindDeepChild<UILabel>(roundObj, "CurrentRoundLabel");
            // Match type 2 shows a round counter; nMatchRound is zero-based, so round 0 reads 1/4.
            if (GlobalManager.Instance.nMatchType == 2)
            {
                roundObj.SetActive(true);
                roundLabel.text = string.Format("当前轮数:{0}/4", GlobalManager.Instance.nMatchRound + 1);
            }
            else
            {
                roundObj.SetActive(false);
            }
            announceLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "AnnounceLabel");
            tpAnnounce = announceLabel.GetComponent<TweenPosition>();
            // The announcement label stays hidden until G_pInstance_onUpdateAnnounce gets
            // non-empty text.
            announceLabel.gameObject.SetActive(false);
        }

        private void Start()
        {
            // When a lost-connection flag was left set, shows the reconnect window, clears the
            // flag so it is shown once, and hides the in-race effects.
            if (GlobalManager.Instance.isShowLost)
            {
                GlobalManager.Instance.InGameShowReconnectWindow();
                GlobalManager.Instance.isShowLost = false;
                HideAllEffect();
            }
            /// 新增用户访问频率值
            Dictionary<string, object> pValue = new Dictionary<string, object>();
            string key = "enterMainGameCountByRENNOVEX";
            // The stored counter for this key is read and incremented, and the returned count goes
            // into the analytics event text.
            int count = TalkData.getNumberAndAddCount(key);
            string strBack = string.Format("第{0}次进入游戏", count);
            pValue.Add("enterMainGameCountByRENNOVEX", strBack);
            TalkingDataGA.OnEvent("enterMainGameCountByRENNOVEX", pValue);
        }

        private void g_pInstance_onRacerOffline(string strRacerId, string strWarning)
        {
            // For the local racer only a non-empty warning is toasted; for any other racer the car
            // is marked lost, and also marked cheating when a warning text came with it.
            if (strRacerId == InGameCtrl.Instance.carCtrl.carAttri.strRacerid)
            {
                if (!string.IsNullOrEmpty(strWarning))
                {
                    UIToast.Instance.SetText(strWarning);
                }
            }
            else
            {
                int carInGameIndex = -1;
                AppConfig.g_pInfo.GetRacerIndex(strRacerId, out carInGameIndex);
                InGameCtrl.Instance.carTab[carInGameIndex].isLost = true;
                InGameCtrl.Instance.carTab[carInGameIndex].isCheat = string.IsNullOrEmpty(strWarning) ? false : true;
            }
        }

        private void OnDestroy()
        {
            // UI listeners are removed first, since the network guard below can return before the
            // network handlers are removed.
            UIEventListener.Get(btnTurnLeft.gameObject).onPress -= TurnLeft;

            UIEventListener.Get(btnTurnRight.gameObject).onPress -= TurnRight;

            UIEventListener.Get(btnChat.gameObject).onClick -= OnClickChat;
            // The network singleton may already be gone during teardown, so its handlers are only
            // removed when it still exists.
            if (NetConnection.g_pInstance == null)
            {
                return;
            }
            NetConnection.g_pInstance.onRacerOffline -= g_pInstance_onRacerOffline;
            NetConnection.g_pInstance.onPlayerChatMsg -= g_pInstance_onPlayerChatMsg;
            NetConnection.g_pInstance.onUpdateAnnounce -= G_pInstance_onUpdateAnnounce;
        }

        private float ctime;
        private float lastPress;
        private float Ping;
        #region 界面update计算
        private void Update()
        {
            // Runs before the pause check, so the signal display keeps updating while paused.
            checkWifi(FpsNum);
            FpsNum += 1;
            // Time.time * 1000 % 1000 is the millisecond within the current second, so with a weak
            // signal the warning is shown in the second half of each second and blinks once a
            // second; at 3.7 s, 700 > 500 shows it.
            if (netStat < 2 && (Time.time * 1000 % 1000 > 500))
            {
                WifiWarning.gameObject.SetActive(true);
            }
            else
            {
                WifiWarning.gameObject.SetActive(false);
            }
            if (isPause)
            {
                return;
            }
            #region 改变声音大小
            // While recording, the voice panel shows whole seconds since recording began.
            if (voiceCenter.gameObject.activeSelf)
            {
                voiceTimeLabel.text = "- " + (int)(Time.time - fStartTalkingTime) + " -";
            }
            // After finishing, the engine volume eases toward 0; otherwise pitch eases toward 1.0
            // while accelerating and 1.5 in other states.
            if (engineSound != null)
            {
                if (isShowWaiting)
                {
                    engineSound.volume = Mathf.Lerp(engineSound.volume, 0, Time.deltaTime);
                }
                else
                {
                    if (CameraCtrl.carCtrl.currentState == CarState.ACCLERATED)
                    {
                        engineSound.pitch = Mathf.Lerp(engineSound.pitch, 1.0f, Time.deltaTime);
                    }
                    else
                    {
                        engineSound.pitch = Mathf.Lerp(engineSound.pitch, 1.5f, Time.deltaTime);
                    }
                }
            }
            #endregion
            // Below the 10000 idle value the end countdown is live; arena rooms and match ids
            // containing the two listed substrings use the full countdown, and other rooms use the
            // overload that shows no result window.
            if (nEndCountDown < 10000)
            {
                if (AppConfig.g_pInfo.pCurrentRoom.GetAreanItem() != null)
                {
                    UpdateEndCountDown();
                }
                else
                {
                    ParentTableData matchData = AppConfig.g_pInfo.pCurrentRoom.GetAreanData();
                    if (matchData.Id.Contains("c5_shangjin_1") || matchData.Id.Contains("xunhuisai"))
                    {
                        UpdateEndCountDown();
                    }
                    else
                    {
                        UpdateEndCountDown(1);
                    }
                }
            }
            // Cooldown, tilt steering and turn-release handling run every unpaused frame in this
            // order.
            UpdateCoolDown();
            UpdateGravity();
            UpdateTurnState();
        }
        #endregion

        void UpdateGravity()
        {
            // Tilt steering only runs when the turn buttons are off; an x tilt within ±0.1 is a
            // dead zone that stops turning.
            if (!isTouch)
            {
                Vector3 v = Input.acceleration;
                if (v.x > 0.1f)
                {
                    InGameCtrl.Instance.TurnRight();
                }
                else if (v.x < -0.1f)
                {
                    InGameCtrl.Instance.TurnLeft();
                }
                else
                {
                    InGameCtrl.Instance.NoTurn();
                }
            }
        }

        public void UpdateCountDown(int n)
        {
            // The lookups are repeated here in case this runs before InitWindowOnAwake has filled
            // the fields.
            if (lbCountDown == null)
            {
                lbCountDown = GameUtility.FindDeepChild<UILabel>(gameObject, "CountDown");
            }
            if (rewardGameLabel == null)
            {
                rewardGameLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "Lottery/RewardGameLabel");
            }
            // The reward label is hidden for the start countdown.
            rewardGameLabel.gameObject.SetActive(false);
            // Sound and voice play only when the digit changes, so each number is announced once
            // however often it is pushed; n = 3 plays voice clip 40.
            if (lbCountDown.text != n.ToString())
            {
                AudioManager.GetInstance.Play(AudioManager.GetInstance.time_ready, Vector3.zero, false, 0.0f);
                AudioManager.GetInstance.PlayNpcClip(43 - n);
            }
            lbCountDown.text = n.ToString();
        }

        public void HideCountDowm()
        {
            // Skills become usable only after the start countdown, because InitSkill is what shows
            // the skill button.
            lbCountDown.enabled = false;
            InitSkill();
        }

        public void HideAllEffect()
        {
            // Hides the pickup and skill-ready highlights and any open in-race teaching overlay.
            tEatNitro.gameObject.SetActive(false);
            tEatRocket.gameObject.SetActive(false);
            tUseSkill.gameObject.SetActive(false);
            if (UITeachInGame.Instance != null && UITeachInGame.Instance.gameObject.activeSelf)
            {
                UITeachInGame.Instance.gameObject.SetActive(false);
            }
        }

        private void UpdateTurnState()
        {
            // While a turn button is held nothing happens; after release, or in tilt mode, the
            // steering angle is cleared every frame once ChangeTurnOffset seconds have passed
            // since OldTime.
            if(isTurnPressed)
            {
                return;
            }
            if(Time.time - OldTime > ChangeTurnOffset)
            {
                InGameCtrl.Instance.NoAngle();
            }
        }

        void TurnLeft(GameObject go, bool ispressed)
        {
            // OldTime and isTurnPressed are set on both press and release, so UpdateTurnState
            // times its delay from the release.
            OldTime = Time.time;
            isTurnPressed = ispressed;
            if (ispressed)
            {
                InGameCtrl.Instance.TurnLeft();
                InGameCtrl.Instance.TurnLeftAngle();
            }
            else
            {
                // Releasing a turn button also closes an open chat panel before turning stops.
                if (isShowChatPanel)
                {
                    HideChatPanel();
                }
                InGameCtrl.Instance.NoTurn();
            }
        }

        void TurnRight(GameObject go, bool ispressed)
        {
            // Mirror of TurnLeft for the right button.
            OldTime = Time.time;
            isTurnPressed = ispressed;
            if (ispressed)
            {
                InGameCtrl.Instance.TurnRight();
                InGameCtrl.Instance.TurnRightAngle();
            }
            else
            {
                if (isShowChatPanel)
                {
                    HideChatPanel();
                }
                InGameCtrl.Instance.NoTurn();
            }
        }

        public void UpdateRank(CarAttri[] cars, float[] waypointPos)
        {
            // First call: rows are filled from the end of cars, so cars[Length - 1] is taken as
            // the leader; slots beyond the car count are hidden.
            if (!isInitRank)
            {
                for (int i = 0; i < rankList.Count; i++)
                {
                    if (i < cars.Length)
                    {
                        CarAttri cr = cars[cars.Length - i - 1];
                        rankList[i].gameObject.SetActive(true);
                        carWyPointSprite[i].gameObject.SetActive(true);
                        // The local racer's marker is full size and shows its blue ring; other
                        // markers are scaled to 0.9 with the ring off.
                        if (cr.userId == InGameCtrl.Instance.myRacerID)
                        {
                            myRank = i;
                            rankList[i].Init("c5OL_pp_tx" + cr.headid, true, 0, cr.userName);
                            carWyPointSprite[i].spriteName = "btn_youxinei_TX" + cr.headid;
                            carWyPointSprite[i].transform.FindChild("BlueSprite").gameObject.SetActive(true);
                            carWyPointSprite[i].transform.localScale = Vector3.one;
                        }
                        else
                        {
                            rankList[i].Init("c5OL_pp_tx" + cr.headid, false, 0, cr.userName);
                            carWyPointSprite[i].spriteName = "btn_youxinei_TX" + cr.headid;
                            carWyPointSprite[i].transform.localScale = Vector3.one * 0.9f;
                            carWyPointSprite[i].transform.FindChild("BlueSprite").gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        rankList[i].gameObject.SetActive(false);
                        carWyPointSprite[i].gameObject.SetActive(false);
                    }
                }
                isInitRank = true;

                // Offline messages held back during loading are dispatched once the rank rows
                // exist.
                AppConfig.g_pInfo.DispatchOfflineMsg_onLoading();
            }
            else
            {
                // Later calls refresh each position from the same reversed order.
                for (int i = 0; i < cars.Length; i++)
                {
                    CarAttri cr = cars[cars.Length - i - 1];
                    if (cr.userId == InGameCtrl.Instance.myRacerID)
                    {
                        // On a position change there is a 30% chance of a voice line: a random one
                        // of six when moving up (smaller index) and clip 47 when dropping; myRank
                        // is updated either way.
                        if (myRank != i)
                        {
                            float ss = UnityEngine.Random.value;
                            if (ss < 0.3f)
                            {
                                if (i < myRank)
                                {
                                    int[] indies = new int[] { 45, 44, 46, 53, 54, 55 };
                                    int index = UnityEngine.Random.Range(0, indies.Length);
                                    AudioManager.GetInstance.PlayNpcClip(indies[index]);
                                }
                                else if (i > myRank)
                                {
                                    AudioManager.GetInstance.PlayNpcClip(47);
                                }
                            }
                            myRank = i;
                        }
                        rankList[i].UpdateRankItem("c5OL_pp_tx" + cr.headid, true, 0, cr.userName, cr.isLost, cr.isCheat);
                        carWyPointSprite[i].transform.FindChild("BlueSprite").gameObject.SetActive(true);
                        carWyPointSprite[i].transform.localScale = Vector3.one;
                        playerRateSprite.gameObject.SetActive(true);
                        // Progress bar width is |x + 290| / 560 * 600 from the local marker's x; x
                        // = -10 gives 280 / 560 * 600 = 300 pixels, height 20.
                        playerRateSprite.SetDimensions((int)(Mathf.Abs(carWyPointSprite[i].transform.localPosition.x + 290) / 560f * 600), 20);
                    }
                    else
                    {
                        rankList[i].UpdateRankItem("c5OL_pp_tx" + cr.headid, false, 0, cr.userName, cr.isLost, cr.isCheat);
                        carWyPointSprite[i].transform.localScale = Vector3.one * 0.9f;
                        carWyPointSprite[i].transform.FindChild("BlueSprite").gameObject.SetActive(false);
                    }
                    carWyPointSprite[i].gameObject.SetActive(true);
                    // Depth falls by 2 per position with the ring one above its marker; with 4
                    // cars position 0 gets 10 and 11 and position 3 gets 4 and 5, so the leader
                    // draws on top.
                    carWyPointSprite[i].depth = cars.Length - (i * 2) + 6;
                    carWyPointSprite[i].transform.FindChild("BlueSprite").GetComponent<UISprite>().depth = cars.Length - (i * 2) + 7;
                    carWyPointSprite[i].spriteName = "btn_youxinei_TX" + cr.headid;
                    // Track fraction times 580 gives a bar offset; inside the middle band the
                    // marker is pulled left 30 per position so close racers don't stack, so
                    // position 1 at 0.5 gives 290 and x = -290 + 290 - 30 = -30.
                    float _realWaypointPos = waypointPos[i] * 580f;
                    if (_realWaypointPos > 30 * i && _realWaypointPos < 550)
                    {
                        carWyPointSprite[i].transform.localPosition = new Vector3(-290 + (int)(_realWaypointPos) - i * 30, 324, 0);
                    }
                    else if (_realWaypointPos <= 30)
                    {
                        carWyPointSprite[i].transform.localPosition = new Vector3(-290 + (int)(_realWaypointPos) * 0.2f, 324, 0);
                    }
                    else
                    {
                        carWyPointSprite[i].transform.localPosition = new Vector3(-290 + (int)(_realWaypointPos), 324, 0);
                    }
                }
            }


            // The event is raised after both the first-call and refresh paths.
            if (OnRankUpdate != null)
            {
                OnRankUpdate(cars, myRank);
            }
        }

        public void UpdateSpeed(float speed)
        {
            float tmpf = KartAttribute.ConvertMaxSpeed_Dsp(speed) * fSpeedRate;
            // Lerp by deltaTime smooths the shown speed toward the converted value times
            // fSpeedRate instead of jumping.
            fSpeed = Mathf.Lerp(fSpeed, tmpf, Time.deltaTime);
            // The text is rewritten at most every 0.1 s to limit label churn, while the fill
            // follows every call.
            if (Time.time - ctime > 0.1f)
            {
                ctime = Time.time;
                speedTxt.text = fSpeed.ToString("0.0");
            }
            speedRateSprite.fillAmount = fSpeed / speedMax;
        }

        public void SetSpeedRate(float rate)
        {
            // A rate of 1 resets the multiplier and any other rate compounds: 1.2 then 1.5 gives
            // 1.8 until a call with 1.
            if (rate == 1)
            {
                fSpeedRate = 1;
            }
            else
            {
                fSpeedRate *= rate;
            }
        }

        public void UpdateGameTime(string time)
        {
            if (lbTime != null)
            {
                lbTime.text = time;
            }
        }

        void UseSkill(SkillType skill)
        {
            // Ignored while a cooldown runs; otherwise every skill type, even None and Storm, ends
            // up starting the cooldown below.
            if(isCoolDown)
            {
                return;
            }
            switch (skill)
            {
                case SkillType.None:
                    break;
                case SkillType.Speed:
                    carctr.SpeedUp(SpeedUpTypeEnum.BoostSkill, carctr.Sport);
                    InGameCtrl.Instance.UpdateSpeedUp(SpeedUpTypeEnum.BoostSkill);
                    break;
                case SkillType.Storm:
                    break;
                case SkillType.Hurrican:
                    Dictionary<string, object> submitValue = new Dictionary<string, object>();
                    submitValue.Add("useTornado", "使用龙卷风次数");
                    TalkingDataGA.OnEvent("useTornado", submitValue);
                    RoadItemManager.Instance.UseHurrican();
                    MonoSingleton<EffectManager>.instance.PlayShiFa(InGameCtrl.Instance.carCtrl.effectTransform, 1);
                    AudioManager.GetInstance.Play(AudioManager.GetInstance.longjuanfeng, Vector3.zero, false, 0);
                    AudioManager.GetInstance.PlayNpcClip(61);
                    break;
            }
            // Starts the cooldown: the button is disabled, tinted grey, the seconds label shown
            // and the ready highlight hidden until UpdateCoolDown restores them.
            fCurCoolDownTime = fCoolDownTime;
            btnSkill.GetComponent<UIButton>().isEnabled = false;
            Color color;
            Color.TryParseHexString("525252FF", out color);
            spSkill.color = color;
            lbCoolDown.gameObject.SetActive(true);
            tUseSkill.gameObject.SetActive(false);
            isCoolDown = true;
            MonoSingleton<EffectManager>.instance.PlayClick(UIManager.GetInstance().UIEffect, btnSkill.transform.localPosition, 0.5f);
        }
        
        void UpdateCoolDown()
        {
            Color color;
            // Shows remaining time rounded up via int(t + 1): 3.4 shows 4 and 0.2 shows 1.
            if (fCurCoolDownTime >= 0)
            {
                fCurCoolDownTime -= Time.deltaTime;
                lbCoolDown.text = ((int)(fCurCoolDownTime + 1)) + "";
            }
            else if (isCoolDown)
            {
                lbCoolDown.gameObject.SetActive(false);
                tUseSkill.gameObject.SetActive(true);
                btnSkill.GetComponent<UIButton>().isEnabled = true;
                Color.TryParseHexString("FFFFFFFF", out color);
                spSkill.color = color;
                isCoolDown = false;

                // Until guide flag 9 is stored, the end of each cooldown tells the server to set
                // it and opens a teaching prompt whose button fires the tornado and closes the
                // prompt.
                if (!AppConfig.g_pInfo.IsFishGuideFlgExist(9))
                {
                    NetConnection.g_pInstance.SetToSrvGuideFlgGameIn(9);
                    UITeachPropIngame window = (UITeachPropIngame)UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachPropInGame);
                    window.SetWindowPara("对准前方车辆使用【龙卷风】，可攻击对方", 530, -170, 530, -170, "c5OL_yxn_tb6");
                    window.SetBtnCallBack((a) =>
                    {
                        UseSkill(SkillType.Hurrican);
                        UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachPropInGame);
                    });
                }
            }
        }

        void InitSkill()
        {
            // Without an active skill the skill button stays hidden.
            PlayerSkill curSkill = AppConfig.g_pInfo.GetCurrentActiveSkill();
            if (curSkill == null)
            {
                return;
            }
            switch (curSkill.TypeID)
            {
                case 1:
                    break;
                case 2:
                    // Cooldown = (Level / 50)^0.045 * 13 - Level^0.62: level 1 gives about 9.9 s,
                    // level 10 about 7.9 s, level 50 exactly 13 - 50^0.62, about 1.7 s.
                    fCoolDownTime = Mathf.Pow(curSkill.Level / 50.0f, 0.045f) * 13 - Mathf.Pow(curSkill.Level, 0.62f);
                    UIEventListener.Get(btnSkill.gameObject).onClick = (a) => { UseSkill(SkillType.Speed); };
                    btnSkill.gameObject.SetActive(true);
                    spSkill.spriteName = "C5OL_JiNengn_ChongCi";
                    tUseSkill.gameObject.SetActive(true);
                    break;
                case 3:
                    break;
                case 4:
                    fCoolDownTime = Mathf.Pow(curSkill.Level / 50.0f, 0.045f) * 13 - Mathf.Pow(curSkill.Level, 0.62f);
                    UIEventListener.Get(btnSkill.gameObject).onClick = (a) => { UseSkill(SkillType.Hurrican); };
                    btnSkill.gameObject.SetActive(true);
                    spSkill.spriteName = "c5OL_yxn_tb6";
                    tUseSkill.gameObject.SetActive(true);
                    // Before guide flag 9 exists the tornado skill starts in cooldown, so the
                    // teaching prompt in UpdateCoolDown appears when that first cooldown ends.
                    if (!AppConfig.g_pInfo.IsFishGuideFlgExist(9))
                    {
                        fCurCoolDownTime = fCoolDownTime;
                        btnSkill.GetComponent<UIButton>().isEnabled = false;
                        Color color;
                        Color.TryParseHexString("525252FF", out color);
                        spSkill.color = color;
                        lbCoolDown.gameObject.SetActive(true);
                        tUseSkill.gameObject.SetActive(false);
                        isCoolDown = true;
                    }
                    break;
                case 5:
                    break;
            }
        }


        #region 免费道具
        public void SetFreeProp(PropType skill)
        {
            // None always clears the slot; any other prop is taken only into an empty slot and
            // otherwise returns without changing the button.
            if (skill == PropType.None)
                CurrentFreeProp = skill;
            else
            {
                if (CurrentFreeProp == PropType.None)
                    CurrentFreeProp = skill;
                else
                    return;
            }
            switch (skill)
            {
                case PropType.None:
                    CurrentFreeProp = PropType.None;
                    // Clearing turns off the button component and blanks the icon.
                    PropFreeIcon.enabled = false;
                    freePropIcon.spriteName = string.Empty;
                    break;
                case PropType.Rocket:
                    CurrentFreeProp = PropType.Rocket;
                    PropFreeIcon.enabled = true;
                    freePropIcon.spriteName = "c5OL_yxn_tb4";
                    tEatRocket.gameObject.SetActive(true);
                    break;
                case PropType.Smoke:
                    CurrentFreeProp = PropType.Smoke;
                    PropFreeIcon.enabled = true;
                    freePropIcon.spriteName = "c5OL_yxn_tb11";
                    tEatRocket.gameObject.SetActive(true);
                    break;
                case PropType.Shield:
                    // Shield and speed-up also set the button's isEnabled flag; every prop lights
                    // the pickup highlight.
                    btnFreeProp.GetComponent<UIButton>().isEnabled = true;
                    CurrentFreeProp = PropType.Shield;
                    PropFreeIcon.enabled = true;
                    freePropIcon.spriteName = "c5OL_yxn_tb10";
                    tEatRocket.gameObject.SetActive(true);
                    break;
                case PropType.SpeedUp:
                    btnFreeProp.GetComponent<UIButton>().isEnabled = true;
                    CurrentFreeProp = PropType.SpeedUp;
                    PropFreeIcon.enabled = true;
                    freePropIcon.spriteName = "c5OL_yxn_tb12";
                    tEatRocket.gameObject.SetActive(true);
                    break;
            }
            // The button's normal sprite mirrors the icon so its hover and press states show the
            // same prop.
            btnFreeProp.GetComponent<UIButton>().normalSprite = freePropIcon.spriteName;
        }

        public void UseFreeProp()
        {
            // Each branch runs the prop, plays a voice line where it has one and hides the pickup
            // highlight; the Use methods clear the slot themselves.
            switch (CurrentFreeProp)
            {
                case PropType.None:
                    break;
                case PropType.Rocket:
                    UseRocket();
                    AudioManager.GetInstance.PlayNpcClip(58);
                    tEatRocket.gameObject.SetActive(false);
                    break;
                case PropType.Shield:
                    UseShield();
                    AudioManager.GetInstance.PlayNpcClip(60);
                    tEatRocket.gameObject.SetActive(false);
                    break;
                case PropType.Smoke:
                    UseSmoke();
                    AudioManager.GetInstance.PlayNpcClip(59);
                    tEatRocket.gameObject.SetActive(false);
                    break;
                case PropType.SpeedUp:
                    UseSpeedUp();
                    tEatRocket.gameObject.SetActive(false);
                    break;
            }
        }

        private void UseRocket()
        {
            // Fires the rocket, plays the cast effect on the local car and empties the slot.
            RoadItemManager.Instance.FireRocket();
            MonoSingleton<EffectManager>.instance.PlayShiFa(InGameCtrl.Instance.carCtrl.effectTransform, 1);
            SetFreeProp(PropType.None);
        }

        private void UseShield()
        {
            // Already shielded: returns early, so the prop stays in the slot.
            if (InGameCtrl.Instance.carCtrl.carAttri.isShield)
            {
                return;
            }
            CreateShieldEffect();
            RoadItemManager.Instance.UseShield();
            SetFreeProp(PropType.None);
        }

        public void CreateShieldEffect()
        {
            PlayShieldEffect(InGameCtrl.Instance.carCtrl.transform, 0.7f);
        }

        public void PlayShieldEffect(Transform parent, float destroyTime = 0)
        {
            // Takes an effect from the pool, names it, and attaches it to parent with the given
            // destroy time before setting its local transform, so scale, offset and rotation are
            // relative to parent.
            Transform effect = MonoSingleton<MyPoolManager>.instance.Spawn("shield", "Default");
            effect.name = "baohudun";
            MonoSingleton<EffectManager>.instance.setParams(effect, parent, destroyTime);
            effect.transform.localScale = new Vector3(3f, 3f, 3f);
            effect.transform.localPosition = new Vector3(0, -0.07f, -0.23f);
            effect.transform.localRotation = Quaternion.identity;
        }

        private void UseSmoke()
        {
            // Drops the smoke bomb, empties the slot, then plays the cast, fire-smoke and
            // 10-second trailing smoke effects on the local car.
            RoadItemManager.Instance.UseSmokeBomb(false);
            MonoSingleton<EffectManager>.instance.PlayShiFa(InGameCtrl.Instance.carCtrl.effectTransform, 1);
            SetFreeProp(PropType.None);
            MonoSingleton<EffectManager>.instance.PlayFireSmoke(InGameCtrl.Instance.carCtrl.effectTransform, 0.4f);
            MonoSingleton<EffectManager>.instance.PlaySmokeEffect(InGameCtrl.Instance.carCtrl.transform, 10);
        }

        public void UseSpeedUp()
        {
            // The boost is skipped when the car is already boosting, but the prop is consumed
            // either way.
            if (!InGameCtrl.Instance.carCtrl.IsBoostUp)
            {
                carctr.SpeedUp(SpeedUpTypeEnum.Prop, carctr.Sport);
                InGameCtrl.Instance.UpdateSpeedUp(SpeedUpTypeEnum.Prop);
            }
            SetFreeProp(PropType.None);
        }
        #endregion

        public void UpdateLotteryNum(int _lotteryNum)
        {
            // Adds the given amount to the running total and rewrites the label; 0 just refreshes
            // it.
            lotteryNum += _lotteryNum;
            lotteryLabel.text = lotteryNum.ToString();
        }
        #region 满氮操作系统





        private void SetIsChangePre(GameObject go, bool ispressed)
        {
            // Press listener for the throttle button: true while held, read by UpdatePerStart and
            // camShake.
            isChangePre = ispressed;
        }

        /// <summary>
        /// 第一次满氮操作更新
        /// </summary>
        private void UpdatePerStart()//第一次满氮操作更新
        {
            // Per-call throttle step for the start: +13 while held, -2 when released, floored at
            // 0, and at 198 or more it drops by 15, so 195 + 13 = 208 becomes 193.
            if (isChangePre)//油门逐步上升
            {
                curOilValue += 13;
            }
            else//油门逐步下降
            {
                curOilValue -= 2;
            }
            if (curOilValue <= 0)//油门值最大不超过0-198
            {
                curOilValue = 0;
            }
            if (curOilValue >= 198)
            {
                curOilValue -= 15;
            }
            // The oil needle rotates by 127 - value degrees on z.
            posPin.z = 127f - curOilValue;
            oilPin.transform.localEulerAngles = posPin;
            // The gauge needle moves linearly from 18.5 degrees at 0 to -17.5 at 198; a value of
            // 99 gives 18.5 - 36 * 0.5 = 0.5.
            panArr.gameObject.transform.localRotation = Quaternion.Euler(0, 0, panArrSE.x - (panArrSE.x - panArrSE.y) * curOilValue / 198);
            //设置满氮油门声音
            if (engineSound != null)
            {
                // Pitch eases from 1 toward (value + 66) / 66, so a value of 132 aims for 3.
                engineSound.pitch = Mathf.Lerp(1, (curOilValue + 66) / 66, Time.deltaTime * 10);
            }
        }

        /// <summary>
        /// 满氮操作
        /// </summary>
        /// <returns></returns>
        public bool PerfectStartResult()//满氮操作
        {
            // Ends the start phase: the throttle listener is removed and both buttons hidden.
            UIEventListener.Get(btnOil.gameObject).onPress -= SetIsChangePre;

            btnOil.gameObject.SetActive(false);
            btnGear.gameObject.SetActive(false);

            // Each call adds the gear handler again, so this is meant to run once per race; a
            // second call would make one click shift more than once.
            UIEventListener.Get(btnGear.gameObject).onClick += ChangeGear; //小圆钮按下时

            // Gauge markers are placed for gear 0 from the first entries of the fraction arrays.
            panGreen.gameObject.transform.localRotation = Quaternion.Euler(0, 0, panGreenSE.x - (panArrSE.x - panArrSE.y) * fGearYellowPersent[0]);
            panRed.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0 - (panArrSE.x - panArrSE.y) * fGearGreenPersent[0]);


            // Loads the local car and gear 0's speed band, 0 to SportSpeed2[0], and resets the
            // shift zone before SetGearArea recomputes it.
            carctr = InGameCtrl.Instance.carCtrl;
            posPin.z = 0;
            minspeed = 0;
            curgear = 0;
            lbGearNum.text = string.Empty + (curgear + 1);
            maxspeed = carctr.SportSpeed2[curgear];
            chazhi = maxspeed - minspeed;
            perfectMinX = 176;
            perfectMaxX = 256;
            SetGearArea();
            // True only when the throttle ended inside the inclusive 98 to 154 window; then the
            // perfect-start effect plays.
            if (curOilValue >= curOilValueGreen.x && curOilValue <= curOilValueGreen.y)
            {
                MonoSingleton<EffectManager>.instance.PlayPerfectStart(UIManager.GetInstance().UIEffect);
                return true;
            }
            return false;
        }

        void ChangeGear(GameObject go)
        {
            MonoSingleton<EffectManager>.instance.PlayClickYellow(UIManager.GetInstance().UIEffect, btnGear.transform.localPosition, 0.5f);
            // Upshifts 1 to 4 update the band and make the AI cars shift too; the fifth caps at 5
            // and calls _GearChange before isReachMaxGear is set, so it still takes the normal
            // shift path, then hides the gauge.
            curgear++;
            if (curgear >= 5)
            {
                curgear = 5;
                _GearChange();
                isReachMaxGear = true;
                HideGearChange();
            }
            else
            {
                // After max gear the pin restarts 85 to the left of the bar, at x = -362.
                if (isReachMaxGear)
                {
                    posPin.x = startX - 85;
                }
                _GearChange();
                InGameCtrl.Instance.AiCarDoChangeSport();
            }
        }

        private void UpdateGear()
        {
            if (!isReachMaxGear)
            {
                // Pin x = (converted speed of trulySpeed * 1.15 - minspeed) / chazhi * 507 - 277,
                // with negative speed clamped to 0; a band of 100 and speed 50 gives -23.5.
                float speed = KartAttribute.ConvertMaxSpeed_Dsp(carctr.trulySpeed * 1.15f) - minspeed;
                if (speed < 0)
                {
                    speed = 0;
                }
                posPin.x = speed / chazhi * maxX + startX;
                posPin.y = pinY;
                // Past 222 the pin jitters randomly between 222 and 236 instead of going further.
                if (posPin.x > 222)
                {
                    posPin.x = UnityEngine.Random.Range(222, 237);
                }
                gearPin.transform.localPosition = posPin;
            }
            else
            {
                // At max gear the pin slides right 4 per call, and the gauge hides once it passes
                // 237.
                posPin.x += 4;
                posPin.y = pinY;
                if (posPin.x > 237)
                {
                    HideGearChange();
                }
                gearPin.transform.localPosition = posPin;
            }
            if (engineSound != null)
            {
                if (curgear < 5)
                {
                    // Below top gear pitch eases toward (x + 358) / 673 * 2 + 1: about 1.24 at x =
                    // -277 and 2.72 at x = 222.
                    engineSound.pitch = Mathf.Lerp(engineSound.pitch, (posPin.x + 358f) / 673f * 2 + 1, Time.deltaTime * 2);
                }
                else
                {
                    if (!isShowWaiting)
                    {
                        engineSound.volume = Mathf.Lerp(engineSound.volume, 0.4f, Time.deltaTime);
                        // In top gear the volume eases to 0.4 and the tiny lerp factor keeps pitch
                        // nearly fixed.
                        engineSound.pitch = Mathf.Lerp(engineSound.pitch, 1.5f, Time.deltaTime * 0.001f);//引擎声音太大
                    }
                }
            }
            // The over-rev tip and fail sound need x of at least 315 below top gear.
            if (posPin.x >= 315 && curgear < 5)
            {
                changeGearTip.gameObject.SetActive(true);
                AudioManager.GetInstance.Play(AudioManager.GetInstance.switchSpeedFail, Vector3.zero, false, 0f);
            }
            else
            {
                changeGearTip.gameObject.SetActive(false);
            }

            // Fraction of the bar from x: -274.3 gives 0 (needle at 18.5) and 237 gives 1 (needle
            // at -17.5).
            float jindu = (posPin.x + 274.3f) / 511.3f;
            float gva = panArrSE.x - (panArrSE.x - panArrSE.y) * jindu;
            panArr.gameObject.transform.localRotation = Quaternion.Euler(0, 0, panArrSE.x - (panArrSE.x - panArrSE.y) * jindu);
        }
        private IEnumerator SetPerfectStart()
        {

            // Clears the throttle flag after the next physics step.
            yield return new WaitForFixedUpdate();
            isChangePre = false;
        }

        public void HideGearChange()
        {
            // Hides the gear bar, pin, button and shift strip once; repeat calls do nothing until
            // ShowGearChagnge clears the flag.
            if (!isHideGearChange)
            {
                isHideGearChange = true;
                GearChange.gameObject.SetActive(false);
                gearPin.gameObject.SetActive(false);
                btnGear.gameObject.SetActive(false);
                HuandangTiao.gameObject.SetActive(false);
            }
        }

        public void ShowGearChagnge()
        {
            // Only acts after max gear; it resets the pin to the left start and keeps the gear
            // button and shift strip hidden.
            if (!isReachMaxGear)
            {
                return;
            }
            if (isHideGearChange)
            {
                isHideGearChange = false;
                posPin.x = startX - 85;
                btnGear.gameObject.SetActive(false);
                HuandangTiao.gameObject.SetActive(false);
            }
            // Above 5 the label reads 5; at 5 it reads curgear + 1, which is 6.
            if (curgear > 5)
            {
                lbGearNum.text = string.Empty + 5;
            }
            else
            {
                lbGearNum.text = string.Empty + (curgear + 1);
            }
            SetGearArea();
        }

        void SetGearArea()
        {
            // Widths out of 513.75 pixels come from the current gear's fractions, yellow first
            // then green, with red taking the rest of 513: 0.6 and 0.15 give 308, 77 and 128.
            int greenLength = (int)(513.75f * fGearYellowPersent[curgear]);
            int yellowLength = (int)(513.75f * fGearGreenPersent[curgear]);
            int redLength = 513 - greenLength - yellowLength;

            // The shift zone starts where the first length ends: with 308 and 77, -277 + 308 = 31
            // up to 108.
            perfectMinX = startX + greenLength;
            perfectMaxX = perfectMinX + yellowLength;

            // The wide sprite marks the shift zone at height 24; the other two are 14 tall.
            spGearGreen.SetDimensions(yellowLength, 24);
            spGearGreen.transform.localPosition = new Vector3(perfectMinX, -84);

            spGearYellow.SetDimensions(greenLength, 14);

            spGearRed.SetDimensions(redLength, 14);
            // Markers rotate by 36 degrees times each fraction; 0.6 gives -9.5 - 21.6 = -31.1 and
            // 0.15 gives -5.4.
            panGreen.gameObject.transform.localRotation = Quaternion.Euler(0, 0, panGreenSE.x - (panArrSE.x - panArrSE.y) * fGearYellowPersent[curgear]);
            panRed.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0 - (panArrSE.x - panArrSE.y) * fGearGreenPersent[curgear]);
        }

        void _GearChange()
        {
            // Every shift from this path counts as a perfect success, then the next band is read
            // from SportSpeed2[curgear], so the array needs entries up to index 5.
            GearChangeResult(true, ChangeSportEvent.Perfect);
            maxspeed = carctr.SportSpeed2[curgear];
            chazhi = maxspeed - minspeed;
        }

        private void GearChangeResult(bool success, ChangeSportEvent state)
        {
            // carctr is fetched here if PerfectStartResult has not set it yet.
            if (carctr == null)
            {
                carctr = InGameCtrl.Instance.carCtrl;
            }
            if (success)
            {
                MonoSingleton<EffectManager>.instance.PlayChangeSuccess(UIManager.GetInstance().UIEffect);
                // A success boosts the car unless already boosting, using the max-gear boost kind
                // once isReachMaxGear is set; below max the car's sport level also steps by 1,
                // with or without the boost.
                if (isReachMaxGear)
                {
                    if (!carctr.IsBoostUp)
                    {
                        InGameCtrl.Instance.UpdateSpeedUp(SpeedUpTypeEnum.ChangeGear_isReach);
                        carctr.SpeedUp(SpeedUpTypeEnum.ChangeGear_isReach, carctr.Sport);
                    }
                }
                else
                {
                    if (!carctr.IsBoostUp)
                    {
                        carctr.SpeedUp(SpeedUpTypeEnum.ChangeGear, carctr.Sport);
                        InGameCtrl.Instance.UpdateSpeedUp(SpeedUpTypeEnum.ChangeGear);
                    }
                    InGameCtrl.Instance.carCtrl.DoChangeSport(1, state);
                }
            }
            else
            {
                MonoSingleton<EffectManager>.instance.PlayChangeFail(UIManager.GetInstance().UIEffect);
                // A failure plays the fail effect and still steps the car's sport level below max
                // gear.
                if (!isReachMaxGear)
                    InGameCtrl.Instance.carCtrl.DoChangeSport(1, state);
            }
        }
        #endregion

        #region 显示等待
        public void ShowWaiting(int myRank)
        {
            isShowWaiting = true;
            waiting.gameObject.SetActive(true);
            GameObject sucWaiting = GameUtility.FindDeepChild(waiting.gameObject, "Success").gameObject;
            GameObject waitWaiting = GameUtility.FindDeepChild(waiting.gameObject, "Wait").gameObject;
            UILabel rankLabel = GameUtility.FindDeepChild<UILabel>(waitWaiting, "RankLabel");
            // The parameter is the 1-based finishing place, kept in nRank for the free bounty
            // result; places outside 1 to 4 leave the rank text unchanged.
            nRank = myRank;
            if (myRank == 1)
            {
                rankLabel.text = "第一名";
            }
            if (myRank == 2)
            {
                rankLabel.text = "第二名";
            }
            if (myRank == 3)
            {
                rankLabel.text = "第三名";
            }
            if (myRank == 4)
            {
                rankLabel.text = "第四名";
            }
            // Success shows for 1.5 s at once and the Wait panel follows at 1.6 s for 15 s, so the
            // two don't overlap.
            StartCoroutine(DelayShow(sucWaiting, 0, 1.5f));
            StartCoroutine(DelayShow(waitWaiting, 1.6f, 15f));

            HideAllEffect();
            tEndCountDownUnFinish.gameObject.SetActive(false);
            UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachPropInGame);
        }

        private IEnumerator DelayShow(GameObject obj, float delay, float duration)
        {
            // Shows obj after delay seconds and hides it duration seconds later.
            yield return new WaitForSeconds(delay);
            obj.SetActive(true);
            yield return new WaitForSeconds(duration);
            obj.SetActive(false);
        }

        private void UpdateEndCountDown()
        {
            if (!InGameCtrl.Instance.isEndGame)
            {
                // While the race runs the countdown ticks by frame time; its digit is the seconds
                // rounded up, so 7.2 shows 8.
                nEndCountDown -= Time.deltaTime;
                if (nEndCountDown >= 0)
                {
                    if (isShowWaiting)
                    {
                        // The pop tween replays only when the shown digit changes, once per
                        // second.
                        if (lbEndCountDownFinish.text != Mathf.CeilToInt(nEndCountDown).ToString())
                        {
                            lbEndCountDownScale.ResetToBeginning();
                            lbEndCountDownScale.PlayForward();
                        }
                        lbEndCountDownFinish.text = Mathf.CeilToInt(nEndCountDown).ToString();
                        tEndCountDownUnFinish.gameObject.SetActive(false);
                        // In a virtual race, with 7 s or less left, every AI car is marked as
                        // having reached the end line.
                        if (InGameCtrl.Instance.isVirtualGame && nEndCountDown <= 7)
                        {
                            foreach (CarAttri attri in InGameCtrl.Instance.carArray)
                            {
                                if (attri.pRacerInfo.IsAI())
                                {
                                    attri.aiCarCtrl.isHitEndLine = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Racers who have not finished see the countdown on the unfinished panel
                        // instead.
                        tEndCountDownUnFinish.gameObject.SetActive(true);
                        lbEndCountDownUnFinish.text = Mathf.CeilToInt(nEndCountDown).ToString();
                    }
                }
                else
                {
                    // After the time runs out, unless the reconnect window is up or the racer has
                    // finished, the Failed panel flashes for 1.5 s and the connection-waiting
                    // overlay opens.
                    if (!GlobalManager.Instance.isRecConnctShowing && !isShowWaiting)
                    {
                        StartCoroutine(DelayShow(GameUtility.FindDeepChild(waiting.gameObject, "Failed").gameObject, 0, 1.5f));

                        UIConnectionWaiting.Instance.Show("UIInGame  UpdateEndCountDown");
                    }
                }
            }
            else
            {

                // Race end: the countdown goes back to idle so it runs once, and the result window
                // for the room type opens after a delay.
                nEndCountDown = 10000;
                if (AppConfig.g_pInfo.pCurrentRoom.GetAreanItem() != null)
                {
                    // Coroutines are started by method name here.
                    StartCoroutine("ShowMatchResult");
                }
                else
                {
                    ParentTableData matchData = AppConfig.g_pInfo.pCurrentRoom.GetAreanData();
                    if (matchData.Id.Contains("xunhuisai"))
                    {
                        StartCoroutine("ShowTourMatchResult");
                    }
                    else if (matchData.Id.Contains("c5_shangjin_1"))
                    {
                        StartCoroutine("ShowFreeShangjinResult");
                    }
                }

            }
        }

        private IEnumerator ShowMatchResult()
        {
            // The 1.6 s delay lines the result up with when DelayShow brings in the Wait panel.
            yield return new WaitForSeconds(1.6f);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_MatchResult);
        }

        private IEnumerator ShowTourMatchResult()
        {
            yield return new WaitForSeconds(1.6f);
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryTourMatchResult);
        }

        private IEnumerator ShowFreeShangjinResult()
        {
            yield return new WaitForSeconds(1.6f);
            // Place 1 opens the success window with rank -1; places above 1 open the failed window
            // with a zero-based rank, so place 3 passes 2; 0 opens nothing.
            if (nRank == 1)
            {
                ParentTableData matchData = GetMatchData(GlobalManager.Instance.strMatchId);
                UIEntrySuccess window = UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntrySuccess) as UIEntrySuccess;
                window.Init(-1, matchData);
            }
            else if (nRank > 1)
            {
                UIEntryFailed window = UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryFailed) as UIEntryFailed;
                window.Init(nRank - 1);
            }
        }

        #region 大厅虚拟关卡显示数据start
        public void ShowWaiting()
        {
            // Overload for lobby virtual races: no rank text, no Success panel, and nRank is left
            // alone.
            isShowWaiting = true;
            waiting.gameObject.SetActive(true);
            GameObject waitWaiting = GameUtility.FindDeepChild(waiting.gameObject, "Wait").gameObject;
            UILabel rankLabel = GameUtility.FindDeepChild<UILabel>(waitWaiting, "RankLabel");
            rankLabel.text = string.Empty;
            StartCoroutine(DelayShow(waitWaiting, 1.6f, 15f));

            HideAllEffect();
            tEndCountDownUnFinish.gameObject.SetActive(false);
            UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachPropInGame);
        }

        private void UpdateEndCountDown(int count)
        {
            // Same countdown as the parameterless version, except that after time runs out it
            // shows nothing and at race end it only resets to idle without opening a result
            // window.
            if (!InGameCtrl.Instance.isEndGame)
            {
                nEndCountDown -= Time.deltaTime;
                if (nEndCountDown >= 0)
                {
                    if (isShowWaiting)
                    {
                        if (lbEndCountDownFinish.text != Mathf.CeilToInt(nEndCountDown).ToString())
                        {
                            lbEndCountDownScale.ResetToBeginning();
                            lbEndCountDownScale.PlayForward();
                        }
                        lbEndCountDownFinish.text = Mathf.CeilToInt(nEndCountDown).ToString();
                        tEndCountDownUnFinish.gameObject.SetActive(false);

                        if (InGameCtrl.Instance.isVirtualGame && nEndCountDown <= 7)
                        {
                            foreach (CarAttri attri in InGameCtrl.Instance.carArray)
                            {
                                if (attri.pRacerInfo.IsAI())
                                {
                                    attri.aiCarCtrl.isHitEndLine = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        tEndCountDownUnFinish.gameObject.SetActive(true);
                        lbEndCountDownUnFinish.text = Mathf.CeilToInt(nEndCountDown).ToString();
                    }
                }
            }
            else
            {
                nEndCountDown = 10000;
            }
        }
        #endregion
        #endregion
        #region 显示比赛结果
        public void ShowMatchEnd(string roomid, int round, string strMatchId, string[] strRacerIds, bool end)
        {
            // Rounds after 3 set the latch up front, so only the end message of such a round gets
            // through.
            if (round > 3)
            {
                endWait = true;
            }
            // Acts on the first non-end message, or on any end message once latched; after it runs
            // the latch stays set, so later non-end messages are ignored.
            if ((!end && !endWait) || (endWait && end))
            {
                endWait = true;
                ParentTableData matchData = GetMatchData(strMatchId);

                string uid = AppConfig.g_pInfo.UserID;
                int rank = -1;

                // With fewer than 4 racers only list index 0 advances, otherwise indices 0 and 1.
                int count = strRacerIds.Length < 4 ? 1 : 2;
                // The player's rank is their index in strRacerIds, or -1 when absent, which shows
                // the failed window.
                for (int i = 0; i < strRacerIds.Length; i++)
                {
                    if (strRacerIds[i] == uid)
                    {
                        rank = i;
                        break;
                    }
                }
                // Rounds 1 to 3 lead to the waiting or failed window; later rounds open the
                // success window with the found rank.
                if (round <= 3)
                {
                    if (rank >= 0 && rank < count)
                    {
                        UIEntryWait window = UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryWait) as UIEntryWait;
                        window.Init(roomid, round, 0, end);
                    }
                    else
                    {
                        UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntryWaitFailed);
                    }
                }
                else
                {
                    UIEntrySuccess window = UIManager.GetInstance().ShowWindow(WindowID.WindowID_EntrySuccess) as UIEntrySuccess;
                    window.Init(rank, matchData);
                }
            }
        }



        private ParentTableData GetMatchData(string strMatchId)
        {
            ParentTableData matchData = new ParentTableData();
            // Substrings are tested in order and the first match picks the list to search; Find
            // gives null when no entry has that id.
            if (strMatchId.Contains("shangjin"))
            {
                BountyData bountyData = AppConfig.g_pInfo.bountyList.Find(data =>
                {
                    return data.Id == strMatchId;
                });
                return bountyData;
            }
            else if (strMatchId.Contains("tiaozhan"))
            {
                ChallengeMatchData challengeData = AppConfig.g_pInfo.challengeMatchList.Find(data =>
                {
                    return data.Id == strMatchId;
                });
                return challengeData;
            }
            else if (strMatchId.Contains("xunhuisai"))
            {
                TourMatchData tourData = AppConfig.g_pInfo.tourMatchList.Find(data =>
                {
                    return data.Id == strMatchId;
                });
                return tourData;
            }
            else if (strMatchId.Contains("huodong"))
            {
                ActivityMatchData activityData = AppConfig.g_pInfo.activityMatchList.Find(data =>
                {
                    return data.Id == strMatchId;
                });
                return activityData;
            }
            // Ids matching none of the four substrings give null.
            return null;
        }
        #endregion
        #region 攻击警告
        public void ShowAttackWarn()
        {
            // A coroutine cannot start on an inactive object, so nothing is shown when the window
            // is inactive.
            if (gameObject == null || !gameObject.activeSelf)
            {
                return;
            }
            AudioManager.GetInstance.PlayNpcClip(48);
            attackWarn.gameObject.SetActive(true);
            // The warning plays a voice line and hides itself after 2 seconds.
            StartCoroutine(Instance._HideAttackWarn());
        }

        public IEnumerator _HideAttackWarn()
        {
            yield return new WaitForSeconds(2);
            HideAttackWarn();
        }

        public void HideAttackWarn()
        {
            attackWarn.gameObject.SetActive(false);
        }

        #endregion

        #region 语音按钮

        private void OnPressChat(GameObject go, bool ispress)
        {
            if (ispress)
            {
                // Press starts CheckShowVoice, which begins recording after 1 s of holding and
                // stamps fStartTalkingTime at once.
                checkVoiceCor = StartCoroutine(CheckShowVoice());
            }
            else
            {
                // A release within 0.5 s is a tap: the recording check stops, the chat panel
                // toggles, and the server is told the recording is over without sending.
                if (Time.time - fStartTalkingTime < 0.5f)
                {
                    StopCoroutine(checkVoiceCor);
                    if (isShowChatPanel)
                    {
                        HideChatPanel();
                    }
                    else
                    {
                        ShowChatPanel();
                    }
                    // Network errors are swallowed so the chat UI still updates.
                    try
                    {
                        NetConnection.g_pInstance.PlayerTalkAudio_overDonotSend(2,
                        (int)((Time.time - fStartTalkingTime) * 1000), rInfo);
                    }
                    catch (System.Exception)
                    {
                    }
                }
                else
                {
                    // A longer release sends the recording if one started, with its length
                    // measured from recording start: held 3 s gives 2000 ms; the chat button then
                    // goes on cooldown.
                    if (isStartTalking)
                    {
                        try
                        {
                            Dictionary<string, object> pValue = new Dictionary<string, object>();
                            TalkingDataGA.OnEvent("sendSound", pValue);
                            NetConnection.g_pInstance.PlayerTalkAudio_over(2,
                            (int)((Time.time - fStartTalkingTime) * 1000), rInfo);
                        }
                        catch (System.Exception)
                        {
                        }
                        isStartTalking = false;
                        StartCoroutine(SendWaitTime());
                    }
                }
                // The recording indicator is hidden on every release.
                voiceCenter.gameObject.SetActive(false);
            }
        }

        private void OnClickChat(GameObject go)
        {
            // Click toggles the quick-chat panel.
            if (isShowChatPanel)
            {
                HideChatPanel();
            }
            else
            {
                ShowChatPanel();
            }
        }

        private IEnumerator CheckShowVoice()
        {
            // fStartTalkingTime first marks the press, then is reset when recording starts so
            // timings count from there.
            fStartTalkingTime = Time.time;
            while (Time.time - fStartTalkingTime < 1)
            {
                yield return null;
            }
            // The handle returned here is what PlayerTalkAudio_over later receives.
            rInfo = NetConnection.g_pInstance.PlayerTalkAudio_start();
            isStartTalking = true;
            fStartTalkingTime = Time.time;
            voiceCenter.gameObject.SetActive(true);
        }

        public IEnumerator SendWaitTime()
        {
            // Disables the chat button for cdTime seconds, draining its fill linearly: after 2.5
            // of 10 s the fill is 0.75.
            btnChat.GetComponent<UIButton>().isEnabled = false;
            UISprite sprite = btnChat.GetComponent<UISprite>();
            sprite.fillAmount = 1;
            float time = Time.time;
            while (Time.time - time < cdTime)
            {
                yield return null;
                sprite.fillAmount = 1 - (Time.time - time) / cdTime;
            }
            btnChat.GetComponent<UIButton>().isEnabled = true;
        }
        private IEnumerator CheckTalking(RecordInfo info)
        {
            // Caps a recording: if still recording after 5 s it is sent as 5000 ms.
            yield return new WaitForSeconds(5);
            if (isStartTalking)
            {
                NetConnection.g_pInstance.PlayerTalkAudio_over(2, 5000, info);
                isStartTalking = false;
            }
        }
        #endregion

        #region 聊天模块
        private void ShowChatPanel()
        {
            chatPanel.gameObject.SetActive(true);
            isShowChatPanel = true;
        }

        public void HideChatPanel()
        {
            chatPanel.gameObject.SetActive(false);
            isShowChatPanel = false;
        }

        public void ShowChat(string name, int nflag, int content)
        {
            // The message goes to the first rank row whose nickname matches; no match drops it.
            for (int i = 0; i < rankList.Count; i++)
            {
                if (rankList[i].NickName == name)
                {
                    rankList[i].ShowMsg(nflag, content);
                    break;
                }
            }
        }

        private IEnumerator UpdateChat()
        {
            while (true)
            {
                // Shows at most one queued message every 1.6 s so bubbles don't cover each other.
                if (chatQueue.Count != 0)
                {
                    string msg = (string)chatQueue.Dequeue();
                    if (msg != null)
                    {
                        // Entries are name_flag_value strings; the three fields are taken from
                        // split positions 0 to 2 and the last two parsed as ints.
                        string[] msgs = msg.Split('_');
                        ShowChat(msgs[0], int.Parse(msgs[1]), int.Parse(msgs[2]));
                    }
                }
                yield return new WaitForSeconds(1.6f);
            }
        }

        private void g_pInstance_onPlayerChatMsg(object sender, string strSender, int nFlg, int nIcon, object obj)
        {
            // Flag 1 is a voice message carrying a RecordInfo: other sound is lowered for its
            // length when music or sound is on, and the queued value is its length in
            // milliseconds.
            if (nFlg == 1)
            {
                if (AudioManager.GetInstance.onMusic || AudioManager.GetInstance.onSound)
                {
                    StartCoroutine(WaitMsg(((RecordInfo)obj).nMillseconds));
                }
                chatQueue.Enqueue(string.Format("{0}_{1}_{2}", strSender, nFlg, ((RecordInfo)obj).nMillseconds));
            }
            else
            {
                // Other flags queue obj's text as the value, as in name_2_5.
                chatQueue.Enqueue(string.Format("{0}_{1}_{2}", strSender, nFlg, obj));
            }
        }

        private IEnumerator WaitMsg(float waitTime)
        {
            // Lowers sound volume to 0.3 for waitTime milliseconds, 2300 giving 2.3 s, then
            // restores it.
            AudioManager.GetInstance.ChangeSoundVolume(0.3f);
            yield return new WaitForSeconds(waitTime / 1000);
            AudioManager.GetInstance.ResetSoundVolume();
        }

        private int CheckInt(int n)
        {
            // Subtracts 3 once when n is above 2: 4 gives 1, 2 stays 2.
            if (n > 2)
            {
                n -= 3;
            }
            return n;
        }
        #endregion

        #region 公告
        private void G_pInstance_onUpdateAnnounce(string announce)
        {
            // Empty text is ignored; otherwise the label shows and its slide tween replays from
            // the start.
            if (string.IsNullOrEmpty(announce))
            {
                return;
            }
            announceLabel.text = announce;
            announceLabel.gameObject.SetActive(true);
            tpAnnounce.ResetToBeginning();
            tpAnnounce.PlayForward();
        }
        #endregion

        #region 相机震动
        private void camShake()
        {
            // Only while the throttle is held: each call jitters the camera up to 0.05 units;
            // intensity drops by the decay step and is refilled to 0.05 at 0, 25000 calls apart at
            // the default step.
            if (isChangePre)
            {
                if (shake_intensity > 0)
                {
                    camObj.transform.position = camObj.transform.position + Random.insideUnitSphere * 0.05f;

                    shake_intensity -= shake_decay_step;
                }
                else
                {
                    shake_intensity = 0.05f;
                }
            }
        }
        #endregion

        #region 判断网络
        private void checkWifi(int fpsNum)
        {
            // (fpsNum % 2) * 60 * 30 is zero exactly when fpsNum is even, so the grade is polled
            // every other frame.
            if (((fpsNum % 2) * 60 * 30) == 0)
            {
                netStat = NetConnection.g_pInstance.GetNetDelay(3);
                // Every 100th frame the ping is refreshed: the delay minus 10 plus a random 1 to
                // 19, so within 9 of the raw value.
                if (fpsNum % 100 == 0)
                {
                    Ping = NetConnection.g_pInstance.GetNetDelay();
                    Ping = Ping - 10;
                    Ping = Ping + UnityEngine.Random.Range(1, 20);
                    // Readings above 2000 are shown as a random 1500 to 1699 instead.
                    if (Ping > 2000)
                    {
                        Ping = 1400 + UnityEngine.Random.Range(100, 300);
                    }
                }
                PingUIlabel.text = Ping + "ms";
                // Grades outside 0 to 3 leave the icons and colour as they were.
                switch (netStat)
                {
                    case 0:
                        WifiErr.SetActive(true);
                        WifiGoodGroup.SetActive(false);
                        PingUIlabel.color = Color.red;
                        break;
                    case 1:
                        WifiErr.SetActive(false);
                        WifiGoodGroup.SetActive(true);
                        WifiGood.SetActive(true);
                        WifiBetter.SetActive(false);
                        WifiBest.SetActive(false);
                        PingUIlabel.color = Color.yellow;
                        break;
                    case 2:
                        WifiErr.SetActive(false);
                        WifiGoodGroup.SetActive(true);
                        WifiGood.SetActive(true);
                        WifiBetter.SetActive(true);
                        WifiBest.SetActive(false);
                        PingUIlabel.color = Color.yellow;
                        break;
                    case 3:
                        WifiErr.SetActive(false);
                        WifiGoodGroup.SetActive(true);
                        WifiGood.SetActive(true);
                        WifiBetter.SetActive(true);
                        WifiBest.SetActive(true);
                        PingUIlabel.color = Color.green;
                        break;
                }
            }
        }
        #endregion

        #region 新触屏操作
        private void SwitchControlMode()
        {
            isTouch = btnSwitchControl.value;
            // The choice is saved; off hides the turn buttons and hands steering to UpdateGravity.
            AppConfig.g_pInfo.SetControllerOn(isTouch);
            if (!isTouch)
            {
                btnTurnLeft.gameObject.SetActive(false);
                btnTurnRight.gameObject.SetActive(false);
                btnSwitchControl.GetComponentInChildren<UISprite>().spriteName = "car_ol_youxinei_zhongli0";
            }
            else
            {
                btnTurnLeft.gameObject.SetActive(true);
                btnTurnRight.gameObject.SetActive(true);
                btnSwitchControl.GetComponentInChildren<UISprite>().spriteName = "car_ol_youxinei_chuping0";
            }
        }
        #endregion

        #region 挡位欠满氮改状态
        private void AutoChangeGearState()
        {
            // Automatic counterpart of ChangeGear without the click effect; at top gear it marks
            // the gauge hidden but leaves its objects shown.
            curgear++;
            if (curgear >= 5)
            {
                curgear = 5;
                _GearChange();
                isReachMaxGear = true;
                isHideGearChange = true;
            }
            else
            {
                if (isReachMaxGear)
                {
                    posPin.x = startX - 85;
                }
                _GearChange();
                InGameCtrl.Instance.AiCarDoChangeSport();
            }
        }

        public IEnumerator ChangeGearIe()
        {

            yield return new WaitForSeconds(0.5f);
            // Shifts 0.5 s in and then every second until top gear: from gear 0 the shifts land at
            // 0.5, 1.5, 2.5, 3.5 and 4.5 s.
            while (!isReachMaxGear)
            {
                AutoChangeGearState();

                yield return new WaitForSeconds(1f);
            }
        }
        #endregion

        private void OnTeachSkillClick(GameObject go)
        {
            // Teaching-prompt button: fires the tornado and closes the prompt.
            UseSkill(SkillType.Hurrican);
            UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachPropInGame);
        }

        private void OnSpeedSkillClick(GameObject go)
        {
            UseSkill(SkillType.Speed);
        }

        private void OnHurricanSkillClick(GameObject go)
        {
            UseSkill(SkillType.Hurrican);
        }
    }
}
