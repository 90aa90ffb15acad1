/*
 * Holds analytics event names as string constants, plus the code that reports them. getOnEventId
 * maps an event string to a numeric id through one switch and returns 0 for any string without a
 * case. GetDimmFrom and CastDimmFrom forward an event string with an empty parameter map to
 * JNI.userEvent, then record the amount through the TDGA virtual-currency or item calls.
 * getNumberAndAddCount keeps a per-key counter in PlayerPrefs. The string values, not the constant
 * names, are what the switch matches and what the reporting calls receive.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// TalkData has no instance state: every member is const or static, so it is used only through the
/// type name.
/// </summary>
public class TalkData
{
    /// <summary>
    /// 到达主场景
    /// </summary>
    public const string LoadingMainScene = "LoadingMainScene";

    /// <summary>
    /// 进入对战大厅
    /// </summary>
    public const string Click_Duizhandating = "Click_Duizhandating";

    /// <summary>
    /// 进入邮件
    /// </summary>
    public const string Click_Mail = "Click_Mail";

    /// <summary>
    /// 进入排行榜
    /// </summary>
    public const string Click_Paihang = "Click_Paihang";

    /// <summary>
    /// 进入任务界面
    /// </summary>
    public const string Click_Renwu = "Click_Renwu";

    /// <summary>
    /// 进入我福利界面
    /// </summary>
    public const string Click_Fuli = "Click_Fuli";

    /// <summary>
    /// 进入改装
    /// </summary>
    public const string Click_Gaizhuang = "Click_Gaizhuang";

    /// <summary>
    /// 进入个人信息
    /// </summary>
    public const string Click_Gerenxinxi = "Click_Gerenxinxi";

    /// <summary>
    /// 技能升级
    /// </summary>
    public const string UpDateSkill = "UpDateSkill";

    /// <summary>
    /// 切换头像
    /// </summary>
    public const string ChangeIcon = "ChangeIcon";

    /// <summary>
    /// 开始匹配
    /// </summary>
    public const string StartMatch = "StartMatch";

    /// <summary>
    /// 开始游戏
    /// </summary>
    public const string BeginGame = "BeginGame";

    /// <summary>
    /// 到达匹配界面
    /// </summary>
    public const string Matching = "Matching";

    /// <summary>
    /// 购买车的人数
    /// </summary>
    public const string BuyCar = "BuyCar";

    /// <summary>
    /// 开通铂金车位
    /// </summary>
    public const string UpGradeBLue = "UpGradeBLue";

    /// <summary>
    /// 结算完成
    /// </summary>
    public const string EndGame = "EndGame";

    /// <summary>
    /// 进入抽奖界面
    /// </summary>
    public const string GetLottory = "GetLottory";


    /// <summary>
    /// 获得绑定金币 邮件点击
    /// </summary>
    public const string GM_Mail = "getMoney_FromMail";

    /// <summary>
    /// 获得绑定金币  签到
    /// </summary>
    public const string GM_Checkin = "getMoney_FromCheckin";

    /// <summary>
    /// 获得绑定金币 宝箱领取
    /// </summary>
    public const string GM_GameBox = "getMoney_FromGameOverBox";

    /// <summary>
    /// 获得绑定金币   游戏排名
    /// </summary>
    public const string GM_Game = "getMoney_FromGame";

    /// <summary>
    /// 获得绑定金币      任务完成
    /// </summary>
    public const string GM_Tast = "getMoney_FromTast";

    /// <summary>
    /// 获得金币 充值
    /// </summary>
    public const string GM_Change = "getMoney_FromShopChange";

    /// <summary>
    /// 金币支出    金币福袋
    /// </summary>
    public const string CT_Lottory = "CastMoney_ByLottory";

    /// <summary>
    /// 金币支出     加入游戏报名
    /// </summary>
    public const string CT_JoinGame = "CastMoney_ByJoinGame";

    /// <summary>
    /// 金币支出，游戏押注
    /// </summary>
    public const string CT_GameYazhu = "CastMoney_ByYazhu";

    /// <summary>
    /// 金币支出，聊天
    /// </summary>
    public const string CT_Chat = "CastMoney_ByChat";

    /// <summary>
    /// 获得奥币     邮件领取
    /// </summary>
    public const string GD_Mail = "getDimm_FromMail";

    /// <summary>
    /// 获得奥币   签到
    /// </summary>
    public const string GD_Checkin = "getDimm_FromCheckin";

    /// <summary>
    /// 获得奥币   宝箱领取
    /// </summary>
    public const string GD_GameBox = "getDimm_FromGameOverBox";

    /// <summary>
    /// 获得奥币   任务
    /// </summary>
    public const string GD_Tast = "geDimm_FromTast";

    /// <summary>
    /// 获得奥币   商城购买得到
    /// </summary>
    public const string GD_Shop = "geDimm_FromShopBuy";

    /// <summary>
    /// 奥币支出   幸运大转盘
    /// </summary>
    public const string CD_Lottory = "CastDimm_ByLottory";

    /// <summary>
    /// 奥币支出   车位
    /// </summary>
    public const string CD_House = "CastDimm_ByHouse";

    /// <summary>
    /// 奥币支出   购买车
    /// </summary>
    public const string CD_BuyCar = "CastDimm_buyCar";

    /// <summary>
    /// 奥币支出  货币兑换
    /// </summary>
    public const string CD_ChangeMoney = "CastDimm_Money";

    /// <summary>
    /// 热更后初始化新手引导
    /// </summary>
    public const string InitGame = "initGame";

    /// <summary>
    /// 新人为账号
    /// </summary>
    public const string NewAccount = "newAccount";

    /// <summary>
    /// 开始主界面加载计次 amount
    /// </summary>	
    public const string BeginLoading = "beginLoading";

    /// <summary>
    /// 主界面加载完成计次 amount
    /// </summary>	
    public const string EndLoading = "endLoading";

    /// <summary>
    /// 进入车库场景
    /// </summary>	
    public const string EnterCarPortScense = "enterCarPortScense";

    /// <summary>
    /// 点击对战大厅按钮amount
    /// </summary>	
    public const string ClickDuiZhanDaTingCount = "clickDuiZhanDaTingCountByRENNOVEX";

    /// <summary>
    /// 点击匹配按钮成功进入匹配场景amount
    /// </summary>	
    public const string EnterMatchCount = "enterMatchCountByRENNOVEX";

    /// <summary>
    /// 匹配成功amount
    /// </summary>	
    public const string SuccessMatchCount = "successMatchCountByRENNOVEX";

    /// <summary>
    /// 进入主场景加载amount
    /// </summary>	
    public const string BeginLoadingMainGameCount = "beginLoadingMainGameCountByRENNOVEX";

    /// <summary>
    /// 主场景加载成功amount
    /// </summary>	
    public const string LoadingMainGameSuccessCount = "loadingMainGameSuccessCountByRENNOVEX";

    /// <summary>
    /// 实际进入主场景amount
    /// </summary>	
    public const string EnterMainGameCount = "enterMainGameCountByRENNOVEX";

    /// <summary>
    /// 开始游戏 amount
    /// </summary>	
    public const string BeginGameCount = "beginGameCountByRENNOVEX";

    /// <summary>
    /// 游戏失败 amount
    /// </summary>	
    public const string EndGameCount = "endGameCountByRENNOVEX";

    /// <summary>
    /// 退出游戏 amount
    /// </summary>	
    public const string EndGameBackCount = "endGameBackCountByRENNOVEX";

    /// <summary>
    /// 强退 amount
    /// </summary>	
    public const string QuitGame = "quitGame";

    /// <summary>
    /// 匹配到机器人amount
    /// </summary>	
    public const string MatchAI = "matchAI";

    /// <summary>
    /// 匹配到玩家 amount
    /// </summary>	
    public const string MatchPlayer = "matchPlayer";

    /// <summary>
    /// 使用龙卷风amount
    /// </summary>	
    public const string UseTornado = "useTornado";

    /// <summary>
    /// 龙卷风成功攻击到玩家amount
    /// </summary>	
    public const string TornadoAttack = "tornadoAttack";

    /// <summary>
    /// 撞到障碍物amount
    /// </summary>	
    public const string KnockObstacle = "knockObstacle";

    /// <summary>
    /// 发送表情amount
    /// </summary>	
    public const string SendExpression = "sendExpression";

    /// <summary>
    /// 发送语音amount
    /// </summary>	
    public const string SendSound = "sendSound";

    /// <summary>
    /// 对战大厅购有奥币不足 amount
    /// </summary>	
    public const string DuiZhanDaTingGoldUnEnough = "duiZhanDaTingGoldUnEnough";

    /// <summary>
    /// 对战大厅奥币不足提示点击确定 amount
    /// </summary>	
    public const string DuiZhanDaTingGoldUnEnoughClickSure = "duiZhanDaTingGoldUnEnoughClickSure";

    /// <summary>
    /// 选车界面点击车位
    /// </summary>
    public const string ClickCarPort = "clickCarPort";

    /// <summary>
    ///购车时候如果奥币不足提示  
    /// </summary>
    public const string BuyCarGoldUnEnough = "buyCarGoldUnEnough";

    /// <summary>
    /// 奥币不足确认点击
    /// </summary>
    public const string BuyCarGoldUnEnoughClickSure = "buyCarGoldUnEnoughClickSure";

    /// <summary>
    /// 点击聊天按钮
    /// </summary>
    public const string ClickChat = "clickChat";

    /// <summary>
    /// 主界面发送语音
    /// </summary>
    public const string MainViewSendSound = "mainViewSendSound";

    /// <summary>
    /// 主界面休闲场
    /// </summary>
    public const string EnterXinXiu = "enterXinXiu";

    /// <summary>
    /// 主界面进入精英场
    /// </summary>
    public const string EnterJingYing = "enterJingYing";

    /// <summary>
    /// 主界面至尊场
    /// </summary>
    public const string EnterZhiZhun = "enterZhiZhun";

    /// <summary>
    /// 主界面土豪场
    /// </summary>
    public const string EnterTuHao = "enterTuHao";

    /// <summary>
    /// 结算界面，过线人员
    /// </summary>
    public const string OverFinishLineCount = "overFinishLineCount";

    /// <summary>
    /// 获得第一名
    /// </summary>
    public const string WinGame = "winGame";


    /// <summary>
    /// 获取资源地址
    /// </summary>
    public const string GetResUrl = "getResUrl";


    /// <summary>
    /// u3d调用sdk登陆
    /// </summary>
    public const string U3d2SdkLogin = "u3d2SdkLogin";


    /// <summary>
    /// sdk登陆回调
    /// </summary>
    public const string OnSdkLogin = "onSdkLogin";

    /// <summary>
    /// 点击匹配按钮总数
    /// </summary>
    public const string TClickMatchNum = "TClickMatchNum";
    /// <summary>
    /// 体验赛真实人数
    /// </summary>
    public const string TEnterPracticeMatchPeopleNum = "TEnterPracticeMatchPeopleNum";
    /// <summary>
    /// 休闲赛真实人数
    /// </summary>
    public const string TEnterXinXiuMatchPeopleNum = "TEnterXinXiuMatchPeopleNum";
    /// <summary>
    /// 精英赛真实人数
    /// </summary>
    public const string TEnterJingYingMatchPeopleNum = "TEnterJingYingMatchPeopleNum";
    /// <summary>
    /// 至尊赛真实人数
    /// </summary>
    public const string TEnterZhiZunMatchPeopleNum = "TEnterZhiZunMatchPeopleNum";
    /// <summary>
    /// 土豪赛真实人数
    /// </summary>
    public const string TEnterTuHaoMatchNum = "TEnterTuHaoMatchNum";
    /// <summary>
    /// 点赏金赛进入
    /// </summary>
    public const string TClickBountyMatchNum = "TClickBountyMatchNum";
    /// <summary>
    /// 5元赏金赛点击
    /// </summary>
    public const string TClickFreeBountyMatchNum = "TClickFreeBountyMatchNum";
    /// <summary>
    /// 赏金赛-5真实人数
    /// </summary>
    public const string TEnterFreeBountyMatchPeopleNum = "TEnterFreeBountyMatchPeopleNum";
    /// <summary>
    /// 十元赏金赛点击
    /// </summary>
    public const string TClickOneThousandBountyMatchNum = "TClickOneThousandBountyMatchNum";
    /// <summary>
    /// 赏金赛-10真实人数
    /// </summary>
    public const string TEnterOneThousandBountyMatchPeopleNum = "TEnterOneThousandBountyMatchPeopleNum";
    /// <summary>
    /// 五十元赏金赛点击
    /// </summary>
    public const string TClickFiveThousandBountyMatchNum = "TClickFiveThousandBountyMatchNum";
    /// <summary>
    /// 赏金赛-50真实人数
    /// </summary>
    public const string TEnterFiveThousandBountyMatchPeopleNum = "TEnterFiveThousandBountyMatchPeopleNum";
    /// <summary>
    /// 一百元赏金赛点击
    /// </summary>
    public const string TClickTenThousandBountyMatchNum = "TClickTenThousandBountyMatchNum";
    /// <summary>
    /// 赏金赛-100真实人数
    /// </summary>
    public const string TEnterTenThousandBountyMatchPeopleNum = "TEnterTenThousandBountyMatchPeopleNum";
    /// <summary>
    /// 五百元赏金赛点击
    /// </summary>
    public const string TClickFiftyThousandBountyMatchNum = "TClickFiftyThousandBountyMatchNum";
    /// <summary>
    /// 赏金赛-500真实人数
    /// </summary>
    public const string TEnterFiftyThousandBountyMatchPeopleNum = "TEnterFiftyThousandBountyMatchPeopleNum";
    /// <summary>
    /// 点击挑战赛
    /// </summary>
    public const string TClickChallengeMatchNum = "TClickChallengeMatchNum";
    /// <summary>
    /// 一元挑战赛点击
    /// </summary>
    public const string TClickOneRMBChallengeMatchNum = "TClickOneRMBChallengeMatchNum";
    /// <summary>
    /// 挑战赛-1元真实人数
    /// </summary>
    public const string TEnterOneRMBChallengeMatchPeopleNum = "TEnterOneRMBChallengeMatchPeopleNum";
    /// <summary>
    /// 二元挑战赛点击
    /// </summary>
    public const string TClickTwoRMBChallengeMatchNum = "TClickTwoRMBChallengeMatchNum";
    /// <summary>
    /// 挑战赛-2元真实人数
    /// </summary>
    public const string TEnterTwoRMBChallengeMatchPeopleNum = "TEnterTwoRMBChallengeMatchPeopleNum";
    /// <summary>
    /// 5元挑战赛点击
    /// </summary>
    public const string TClickFiveRMBChallengeMatchNum = "TClickFiveRMBChallengeMatchNum";
    /// <summary>
    /// 挑战赛-5真实人数
    /// </summary>
    public const string TEnterFiveRMBChallengeMatchPeopleNum = "TEnterFiveRMBChallengeMatchPeopleNum";
    /// <summary>
    /// 十元挑战赛点击
    /// </summary>
    public const string TClickTenRMBChallengeMatchNum = "TClickTenRMBChallengeMatchNum";
    /// <summary>
    /// 挑战赛-10真实人数
    /// </summary>
    public const string TEnterTenRMBChallengeMatchPeopleNum = "TEnterTenRMBChallengeMatchPeopleNum";
    /// <summary>
    /// 五十奥币挑战赛点击
    /// </summary>
    public const string TClickFiftyAoBiChallengeMatchNum = "TClickFiftyAoBiChallengeMatchNum";
    /// <summary>
    /// 挑战赛-50真实人数
    /// </summary>
    public const string TEnterFiftyAoBiChallengeMatchPeopleNum = "TEnterFiftyAoBiChallengeMatchPeopleNum";
    /// <summary>
    /// 一百奥币挑战赛点击
    /// </summary>
    public const string TClickOneHundredAoBiChallengeMatchNum = "TClickOneHundredAoBiChallengeMatchNum";
    /// <summary>
    /// 挑战赛-100真实人数
    /// </summary>
    public const string TEnterOneHundredAoBiChallengeMatchPeopleNum = "TEnterOneHundredAoBiChallengeMatchPeopleNum";

    /// <summary>
    /// 点击活动赛
    /// </summary>
    public const string TClickActivityMatchNum = "TClickActivityMatchNum";
    /// <summary>
    /// 50元活动赛点击
    /// </summary>
    public const string TClickFiftyRMBActivityMatchNum = "TClickFiftyRMBActivityMatchNum";
    /// <summary>
    /// 活动赛-50元真实人数
    /// </summary>
    public const string TEnterFiftyRMBActivityMatchPeopleNum = "TEnterFiftyRMBActivityMatchPeopleNum";
    /// <summary>
    /// 100元活动赛点击
    /// </summary>
    public const string TClickOneHundredRMBActivityMatchNum = "TClickOneHundredRMBActivityMatchNum";
    /// <summary>
    /// 活动赛-100元真实人数
    /// </summary>
    public const string TEnterOneHundredRMBActivityMatchPeopleNum = "TEnterOneHundredRMBActivityMatchPeopleNum";
    /// <summary>
    /// 200元活动赛点击
    /// </summary>
    public const string TClickTwoHundredAoBiActivityMatchNum = "TClickTwoHundredRMBActivityMatchNum";
    /// <summary>
    /// 活动赛-200元真实人数
    /// </summary>
    public const string TEnterTwoHundredAoBiActivityMatchPeopleNum = "TEnterTwoHundredRMBActivityMatchPeopleNum";

    /// <summary>
    /// 点击世界活动赛
    /// </summary>
    public const string TClickWorldActivityMatchNum = "TClickWorldActivityMatchNum";
    /// <summary>
    /// 世界活动赛点击1奥币
    /// </summary>
    public const string TEnterWorldActivityOneMatchNum = "TEnterWorldActivityOneMatchNum";
    /// <summary>
    /// 世界活动赛点击5奥币
    /// </summary>
    public const string TEnterWorldActivityTwoMatchNum = "TEnterWorldActivityTwoMatchNum";
    /// <summary>
    /// 世界活动赛点击10奥币
    /// </summary>
    public const string TEnterWorldActivityThreeMatchNum = "TEnterWorldActivityThreeMatchNum";
    /// <summary>
    /// 世界活动赛点击20奥币
    /// </summary>
    public const string TEnterWorldActivityFourMatchNum = "TEnterWorldActivityFourMatchNum";
    /// <summary>
    /// 世界活动赛点击50奥币
    /// </summary>
    public const string TEnterWorldActivityFiveMatchNum = "TEnterWorldActivityFiveMatchNum";
    /// <summary>
    /// 世界活动赛点击100奥币
    /// </summary>
    public const string TEnterWorldActivitySixMatchNum = "TEnterWorldActivitySixMatchNum";
    /// <summary>
    /// 点击兑换中心
    /// </summary>
    public const string TClickExchangeCenterNum = "TClickExchangeCenterNum";
    /// <summary>
    /// 点击老车库
    /// </summary>
    public const string TClickCarGarageNum = "TClickCarGarageNum";
    /// <summary>
    /// 点击升级车子
    /// </summary>
    public const string TClickCarUpgradeNum = "TClickCarUpgradeNum";
    /// <summary>
    /// 点击车辆升级速度
    /// </summary>
    public const string TClickCarUpgradeSpeedNum = "TClickCarUpgradeSpeedNum";
    /// <summary>
    /// 点击车辆升级加速度
    /// </summary>
    public const string TClickCarUpgradeAccNum = "TClickCarUpgradeAccNum";
    /// <summary>
    /// 点击车辆升级操控性
    /// </summary>
    public const string TClickCarUpgradeControlNum = "TClickCarUpgradeControlNum";
    /// <summary>
    /// 点击车辆升级涡轮增压
    /// </summary>
    public const string TClickCarUpgradeNitroNum = "TClickCarUpgradeNitroNum";
    /// <summary>
    /// 点击升阶车库
    /// </summary>
    public const string TClickCarStairNum = "TClickCarStairNum";
    /// <summary>
    /// 弹出奥币不足提示
    /// </summary>
    public const string TCoinUnenoughNum = "TCoinUnenoughNum";

    /// <summary>
    /// 点击奥币不足的跳转购买
    /// </summary>
    public const string TCoinUnenoughBuyNum = "TCoinUnenoughBuyNum";

    /// <summary>
    /// 弹出钻石球不足提示
    /// </summary>
    public const string TDiamonUnenoughNum = "TDiamonUnenoughNum";
    /// <summary>
    /// 点击钻石不足的跳转购买
    /// </summary>
    public const string TDiamonUnenoughBuyNum = "TDiamonUnenoughBuyNum";

    /// <summary>
    /// 点击签到赛报名成功
    /// </summary>
    public const string TClickEliminateSignSuccessNum = "TClickEliminateSignSuccessNum";
    /// <summary>
    /// 进入签到赛等待
    /// </summary>
    public const string TEnterEliminateSignWaitNum = "TEnterEliminateSignWaitNum";
    /// <summary>
    /// 签到赛等待界面返回
    /// </summary>
    public const string TEliminateSignWaitReturnNum = "TEliminateSignWaitReturnNum";
    /// <summary>
    /// 进入签到赛匹配
    /// </summary>
    public const string TEnterEliminateRoundMatchNum = "TEnterEliminateRoundMatchNum";
    /// <summary>
    /// 签到赛匹配成功
    /// </summary>
    public const string TEnterEliminateRoundMatchSuccessNum = "TEnterEliminateRoundMatchSuccessNum";
    /// <summary>
    /// 签到赛进入主场景
    /// </summary>
    public const string TEnterEliminateRoundLoadNum = "TEnterEliminateRoundLoadNum";
    /// <summary>
    /// 签到赛进入主场景成功
    /// </summary>
    public const string TEnterEliminateRoundLoadSuccessNum = "TEnterEliminateRoundLoadSuccessNum";
    /// <summary>
    /// 签到赛比赛开始
    /// </summary>
    public const string TEnterEliminateRoundGameNum = "TEnterEliminateRoundGameNum";
    /// <summary>
    /// 签到赛玩家跑完，等待结束
    /// </summary>
    public const string TEliminateRoundWaitPlayerOverNum = "TEliminateRoundWaitPlayerOverNum";
    /// <summary>
    /// 签到赛晋级
    /// </summary>
    public const string TEliminateRoundPromotionNum = "TEliminateRoundPromotionNum";
    /// <summary>
    /// 签到赛比赛结束
    /// </summary>
    public const string TEliminateRoundOverNum = "TEliminateRoundOverNum";

    /// <summary>
    /// 签到赛 真实人数
    /// </summary>
    public const string TEliminateRoundMatchTruePlayerNum = "TEliminateRoundMatchTruePlayerNum";

    /// <summary>
    /// 淘汰赛第四轮晋级玩家 
    /// </summary>
    public const string TEliminateRound4MatchResult = "TEliminateRound4MatchResult";
    /// <summary>
    /// 淘汰赛第四轮晋级失败玩家 
    /// </summary>
    public const string TEliminateRound4MatchResultExit = "TEliminateRound4MatchResultExit";
    /// <summary>
    /// 淘汰赛第四轮晋级奖励
    /// </summary>
    public const string TEliminateRound4MatchReward = "TEliminateRound4MatchReward";



    #region  向统计服务器发送的具体事件

    
    private static Dictionary<string, int> pi;


    /// <summary>
    /// Matching is exact, case-sensitive string equality on the constant values. For example,
    /// "clickChat" gives 66 but "ClickChat" gives 0. A null argument matches no case and also
    /// yields 0.
    /// </summary>
    public static int getOnEventId(string eventString)
    {
        // 0 is the not-found value because no case assigns it and the switch has no default
        // branch.
        int id = 0;
        // Every case label is a const, so the compiler rejects two labels with equal string
        // values. A new event whose string collides with an existing case stops the build rather
        // than silently shadowing it.
        switch (eventString)
        {

            // Ids 1 to 8 follow the order of these first eight cases, from arriving at the main
            // scene through opening personal info.
            case LoadingMainScene:
                id = 1;
                break;

            case Click_Duizhandating:
                id = 2;
                break;

            case Click_Mail:
                id = 3;
                break;

            case Click_Paihang:
                id = 4;
                break;

            case Click_Renwu:
                id = 5;
                break;

            case Click_Fuli:
                id = 6;
                break;

            case Click_Gaizhuang:
                id = 7;
                break;

            case Click_Gerenxinxi:
                id = 8;
                break;
            // The sequence breaks here: UpDateSkill gets 15 and ChangeIcon 14, both above
            // StartMatch's 9 that follows. Case order says nothing about the id, so read an id
            // from its own case, never from its position.
            case UpDateSkill:
                id = 15;
                break;
            case ChangeIcon:
                id = 14;
                break;

            // StartMatch, BeginGame and Matching take 9, 10 and 11. GetLottory, further down,
            // takes 12, and no case assigns 13.
            case StartMatch:
                id = 9;
                break;

            case BeginGame:
                id = 10;
                break;

            case Matching:
                id = 11;
                break;

            // BuyCar, UpGradeBLue and EndGame continue at 16, 17 and 18, after the two
            // out-of-order skill and icon ids.
            case BuyCar:
                id = 16;
                break;

            case UpGradeBLue:
                id = 17;
                break;

            case EndGame:
                id = 18;
                break;

            // GetLottory fills 12, between Matching's 11 and the unassigned 13, even though it is
            // listed after EndGame's 18.
            case GetLottory:
                id = 12;
                break;

            // The money-gain (GM_) and Dimm-gain (GD_) events interleave in the numbering. Mail
            // gives 19 for money and 20 for Dimm, checkin 21 and 22, the game-over box 23 and 24.
            // Each source's two currencies sit on adjacent ids even though the cases are grouped
            // by currency.
            case GM_Mail:
                id = 19;
                break;

            case GM_Checkin:
                id = 21;
                break;

            case GM_GameBox:
                id = 23;
                break;

            case GM_Game:
                id = 25;
                break;

            case GM_Tast:
                id = 26;
                break;

            // GM_Change at 28 is the highest id among the money-gain cases; no case assigns 29 or
            // 30.
            case GM_Change:
                id = 28;
                break;

            // Spending events interleave the same way. CT_Lottory takes 31 and CD_Lottory, in the
            // Dimm group below, takes 32. The other money spends use 33 to 35 and the other Dimm
            // spends use 36 to 38.
            case CT_Lottory:
                id = 31;
                break;

            case CT_JoinGame:
                id = 33;
                break;

            case CT_GameYazhu:
                id = 34;
                break;

            case CT_Chat:
                id = 35;
                break;

            // GD_Mail's 20 pairs with GM_Mail's 19 above, and the checkin and box cases below
            // continue that odd/even pairing with 22 and 24.
            case GD_Mail:
                id = 20;
                break;

            case GD_Checkin:
                id = 22;
                break;

            case GD_GameBox:
                id = 24;
                break;

            case GD_Tast:
                id = 26;
                break;

            case GD_Shop:
                id = 27;
                break;

            // CD_Lottory's 32 sits right after CT_Lottory's 31, so both lottery spends have
            // adjacent ids.
            case CD_Lottory:
                id = 32;
                break;

            case CD_House:
                id = 36;
                break;

            // If CD_BuyCar's value is passed to CastDimmFrom with a CarID, only TDGAItem.OnUse
            // sees the suffixed name. This switch would get 0 for such a string, for example
            // "CastDimm_buyCar5".
            case CD_BuyCar:
                id = 37;
                break;

            case CD_ChangeMoney:
                id = 38;
                break;
            // From InitGame onward the ids run without reordering: 39 through 73 follow the case
            // order exactly, ending at WinGame.
            case InitGame:
                id = 39;
                break;

            case NewAccount:
                id = 40;
                break;
            case BeginLoading:
                id = 41;
                break;
            case EndLoading:
                id = 42;
                break;
            case EnterCarPortScense:
                id = 43;
                break;
            // The values ending in ByRENNOVEX (ids 44 to 52) are matched in full, suffix included.
            // The bare prefix "clickDuiZhanDaTingCount" gets 0, not 44.
            case ClickDuiZhanDaTingCount:
                id = 44;
                break;
            case EnterMatchCount:
                id = 45;
                break;
            case SuccessMatchCount:
                id = 46;
                break;
            case BeginLoadingMainGameCount:
                id = 47;
                break;
            case LoadingMainGameSuccessCount:
                id = 48;
                break;
            case EnterMainGameCount:
                id = 49;
                break;
            case BeginGameCount:
                id = 50;
                break;
            case EndGameCount:
                id = 51;
                break;
            case EndGameBackCount:
                id = 52;
                break;
            // QuitGame, MatchAI and MatchPlayer take 53, 54 and 55. Their values start with a
            // lowercase letter, like most cases from InitGame on, and that case matters for the
            // match.
            case QuitGame:
                id = 53;
                break;
            case MatchAI:
                id = 54;
                break;
            case MatchPlayer:
                id = 55;
                break;
            // The in-race events (tornado use, tornado hit, obstacle hit, expression, sound) take
            // 56 to 60 in this order.
            case UseTornado:
                id = 56;
                break;
            case TornadoAttack:
                id = 57;
                break;
            case KnockObstacle:
                id = 58;
                break;
            case SendExpression:
                id = 59;
                break;
            case SendSound:
                id = 60;
                break;
            // Each insufficient-Dimm prompt is followed by its confirm-click event: 61/62 for the
            // battle hall and 64/65 for buying a car, with ClickCarPort's 63 between the pairs.
            case DuiZhanDaTingGoldUnEnough:
                id = 61;
                break;
            case DuiZhanDaTingGoldUnEnoughClickSure:
                id = 62;
                break;
            case ClickCarPort:
                id = 63;
                break;
            case BuyCarGoldUnEnough:
                id = 64;
                break;
            case BuyCarGoldUnEnoughClickSure:
                id = 65;
                break;
            case ClickChat:
                id = 66;
                break;
            case MainViewSendSound:
                id = 67;
                break;
            // EnterXinXiu through EnterTuHao take consecutive ids 68 to 71 in the order listed.
            case EnterXinXiu:
                id = 68;
                break;
            case EnterJingYing:
                id = 69;
                break;
            case EnterZhiZhun:
                id = 70;
                break;
            case EnterTuHao:
                id = 71;
                break;
            case OverFinishLineCount:
                id = 72;
                break;
            case WinGame:
                id = 73;
                break;
            // After WinGame's 73 the numbering jumps: GetResUrl starts at 81, and no case assigns
            // 74 to 80.
            case GetResUrl:
                id = 81;
                break;
            // The SDK login pair uses 82 for the call into the SDK and 83 for its callback.
            case U3d2SdkLogin:
                id = 82;
                break;
            case OnSdkLogin:
                id = 83;
                break;
            // The T-prefixed counters start at 84. TClickMatchNum is the overall match click, and
            // 85 to 89 are the real-player entries for practice and the four rooms.
            case TClickMatchNum:
                id = 84;
                break;
            case TEnterPracticeMatchPeopleNum:
                id = 85;
                break;
            case TEnterXinXiuMatchPeopleNum:
                id = 86;
                break;
            case TEnterJingYingMatchPeopleNum:
                id = 87;
                break;
            case TEnterZhiZunMatchPeopleNum:
                id = 88;
                break;
            case TEnterTuHaoMatchNum:
                id = 89;
                break;
            // TClickBountyMatchNum at 90 is the group-level click. Each bounty stake below then
            // takes a click/entry pair, where the click id is followed by its PeopleNum entry id:
            // 91/92 up to 99/100.
            case TClickBountyMatchNum:
                id = 90;
                break;
            case TClickFreeBountyMatchNum:
                id = 91;
                break;
            case TEnterFreeBountyMatchPeopleNum:
                id = 92;
                break;
            case TClickOneThousandBountyMatchNum:
                id = 93;
                break;
            case TEnterOneThousandBountyMatchPeopleNum:
                id = 94;
                break;
            case TClickFiveThousandBountyMatchNum:
                id = 95;
                break;
            case TEnterFiveThousandBountyMatchPeopleNum:
                id = 96;
                break;
            case TClickTenThousandBountyMatchNum:
                id = 97;
                break;
            case TEnterTenThousandBountyMatchPeopleNum:
                id = 98;
                break;
            case TClickFiftyThousandBountyMatchNum:
                id = 99;
                break;
            case TEnterFiftyThousandBountyMatchPeopleNum:
                id = 100;
                break;
            // TClickChallengeMatchNum at 101 heads the challenge group. Its six stakes take
            // click/entry pairs 102/103 through 112/113, in the same click-then-entry order as the
            // bounty group.
            case TClickChallengeMatchNum:
                id = 101;
                break;
            case TClickOneRMBChallengeMatchNum:
                id = 102;
                break;
            case TEnterOneRMBChallengeMatchPeopleNum:
                id = 103;
                break;
            case TClickTwoRMBChallengeMatchNum:
                id = 104;
                break;
            case TEnterTwoRMBChallengeMatchPeopleNum:
                id = 105;
                break;
            case TClickFiveRMBChallengeMatchNum:
                id = 106;
                break;
            case TEnterFiveRMBChallengeMatchPeopleNum:
                id = 107;
                break;
            case TClickTenRMBChallengeMatchNum:
                id = 108;
                break;
            case TEnterTenRMBChallengeMatchPeopleNum:
                id = 109;
                break;
            case TClickFiftyAoBiChallengeMatchNum:
                id = 110;
                break;
            case TEnterFiftyAoBiChallengeMatchPeopleNum:
                id = 111;
                break;
            case TClickOneHundredAoBiChallengeMatchNum:
                id = 112;
                break;
            case TEnterOneHundredAoBiChallengeMatchPeopleNum:
                id = 113;
                break;
            // The world-activity cases (114 to 120) come before the plain activity cases (121 to
            // 127) here, the reverse of their declaration order. This shows again that the ids
            // come from the cases, not the declarations.
            case TClickWorldActivityMatchNum:
                id = 114;
                break;
            // The six world-activity entries, One to Six, have no click/entry pairing; each is a
            // single id, 115 to 120.
            case TEnterWorldActivityOneMatchNum:
                id = 115;
                break;
            case TEnterWorldActivityTwoMatchNum:
                id = 116;
                break;
            case TEnterWorldActivityThreeMatchNum:
                id = 117;
                break;
            case TEnterWorldActivityFourMatchNum:
                id = 118;
                break;
            case TEnterWorldActivityFiveMatchNum:
                id = 119;
                break;
            case TEnterWorldActivitySixMatchNum:
                id = 120;
                break;
            // The plain activity group repeats the bounty pattern: 121 is the group click, then
            // pairs 122/123, 124/125 and 126/127.
            case TClickActivityMatchNum:
                id = 121;
                break;
            case TClickFiftyRMBActivityMatchNum:
                id = 122;
                break;
            case TEnterFiftyRMBActivityMatchPeopleNum:
                id = 123;
                break;
            case TClickOneHundredRMBActivityMatchNum:
                id = 124;
                break;
            case TEnterOneHundredRMBActivityMatchPeopleNum:
                id = 125;
                break;
            // The value of TClickTwoHundredAoBiActivityMatchNum contains "RMB", not "AoBi". The
            // switch and the reporting calls see only that value, so a string built by hand must
            // use the RMB spelling to get 126. The same holds for the entry event at 127.
            case TClickTwoHundredAoBiActivityMatchNum:
                id = 126;
                break;
            case TEnterTwoHundredAoBiActivityMatchPeopleNum:
                id = 127;
                break;
            // Exchange center, old garage, the upgrade screen, its four attribute clicks and the
            // tier garage take 128 to 135. TCoinUnenoughNum then takes 136.
            case TClickExchangeCenterNum:
                id = 128;
                break;
            case TClickCarGarageNum:
                id = 129;
                break;
            case TClickCarUpgradeNum:
                id = 130;
                break;
            case TClickCarUpgradeSpeedNum:
                id = 131;
                break;
            case TClickCarUpgradeAccNum:
                id = 132;
                break;
            case TClickCarUpgradeControlNum:
                id = 133;
                break;
            case TClickCarUpgradeNitroNum:
                id = 134;
                break;
            case TClickCarStairNum:
                id = 135;
                break;
            case TCoinUnenoughNum:
                id = 136;
                break;
            // The sign-up-round cases 137 to 148 run in the order of the flow they count, from
            // successful sign-up through waiting, matching, loading, racing, promotion and the
            // end, to the real-player count.
            case TClickEliminateSignSuccessNum:
                id = 137;
                break;
            case TEnterEliminateSignWaitNum:
                id = 138;
                break;
            case TEliminateSignWaitReturnNum:
                id = 139;
                break;
            case TEnterEliminateRoundMatchNum:
                id = 140;
                break;
            case TEnterEliminateRoundMatchSuccessNum:
                id = 141;
                break;
            case TEnterEliminateRoundLoadNum:
                id = 142;
                break;
            case TEnterEliminateRoundLoadSuccessNum:
                id = 143;
                break;
            case TEnterEliminateRoundGameNum:
                id = 144;
                break;
            case TEliminateRoundWaitPlayerOverNum:
                id = 145;
                break;
            case TEliminateRoundPromotionNum:
                id = 146;
                break;
            case TEliminateRoundOverNum:
                id = 147;
                break;
            case TEliminateRoundMatchTruePlayerNum:
                id = 148;
                break;
            // The round-4 result, exit and reward events take 149, 150 and 151; 151 is the highest
            // id any case assigns.
            case TEliminateRound4MatchResult: id = 149;
                break;



            case TEliminateRound4MatchResultExit:
                id = 150; break;

            case TEliminateRound4MatchReward:
                id = 151; break;
                    
        }

        // Returns the id of the matched case, or 0 when no case matched, including for null.
        return id;
    }


    #endregion

    public static void GetMoneyFrom(int Num, string Descri)
    {
    }

    public static void CastMoneyFrom(int Num, string Descri)
    {
    }

    /// <summary>
    /// Descri reaches JNI.userEvent first, with no parameters attached.
    /// TDGAVirtualCurrency.OnReward then records Num under the same Descri. Num is passed on
    /// unchanged: this method does no check for zero or negative amounts.
    /// </summary>
    public static void GetDimmFrom(int Num, string Descri)
    {
        // A new empty map is built on every call, so no call shares parameter state with another.
        Dictionary<string, object> map = new Dictionary<string, object>();
        JNI.userEvent(Descri, map);
        TDGAVirtualCurrency.OnReward(Num, Descri);
    }


    /// <summary>
    /// CarID defaults to -1, the value that means no car. Any other value, including 0, takes the
    /// car branch.
    /// </summary>
    public static void CastDimmFrom(int Num, string Descri, int CarID = -1)
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        JNI.userEvent(Descri, map);

        
        // For example, CastDimmFrom(100, "CastDimm_buyCar", 3) sends OnUse("CastDimm_buyCar3",
        // 100) but OnPurchase("CastDimm_buyCar", 1, 100). Only the OnUse item name varies by car.
        if (CarID == -1)
        {
            TDGAItem.OnUse(Descri, Num);
            // OnPurchase gets the literal 1 and Num as its second and third arguments in both
            // branches.
            TDGAItem.OnPurchase(Descri, 1, Num);
        }
        else
        {
            // Descri + CarID is string concatenation with no separator, so CarID 12 with
            // "CastDimm_ByHouse" yields "CastDimm_ByHouse12".
            TDGAItem.OnUse(Descri + CarID, Num);
            TDGAItem.OnPurchase(Descri, 1, Num);
        }
    }
	


    /// <summary>
    /// 获得加一后的计次
    /// </summary>
    /// <returns>The number and add count.</returns>
    /// <param name="saveString">Save string.</param>
    public static int getNumberAndAddCount(string saveString)
    {
        // PlayerPrefs.GetInt returns the supplied default of 1 for a key never saved. The first
        // call therefore returns 1 and stores 2; the next returns 2 and stores 3.
        int t = PlayerPrefs.GetInt(saveString, 1);
        // The stored value is one above the returned one. Each key passed as saveString keeps its
        // own independent counter, and this method does not call PlayerPrefs.Save.
        PlayerPrefs.SetInt(saveString, t + 1);
        // The value returned is the count as it stood before this call's increment.
        return t;
    }

}
