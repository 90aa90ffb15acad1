/*
 * Holds the game's shared state, holds fixed text and lookup tables, and reacts to network events
 * for the whole game. A single component survives scene loads and exposes itself through the
 * static Instance. Start subscribes four NetConnection events and OnDestroy removes the same
 * handlers. Lost connections move through isShowReconect and isRecConnctShowing: a lost-connection
 * event opens one retry dialog, and clicking OK starts ReConnectLoginSrv. The next onUserLogin
 * while isShowReconect is still set reloads the MainMenu scene through the Loading prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;							// xml解析头文件
using System.Xml.Serialization;


using TinyFrameWork;
using APP;

public class GlobalManager : MonoBehaviour 
{
	//游戏提示信息
	[HideInInspector]
	public const int tipNum = 19;

	//下一次要载入的界面
	[HideInInspector]
	public WindowID nextWindow;

	//比赛地图
	[HideInInspector]
	public int mapID;

	//道具id
	[HideInInspector]
	public int itemID;

	//实例
	static GlobalManager instance;
	
	//申明配件组
	[HideInInspector]
	public string[] Component = new string[4]
	{
		"引擎",
		"悬挂",
		"轮胎",
		"氮气"
	};
	
	
	//申明颜色配置的HTML代码
	[HideInInspector]
	public string[] backColorCol = new string[]
	{
		"ffffffff",//白
		"4dc643ff",//绿
		"185fd3ff",//蓝
		"7843c6ff",//紫
		"ff8300ff",
	};
	
	[HideInInspector]
	public string[] backColorSpr = new string[]
	{
		"ck_pinjie",//白
		"ty_pj_lv",//绿
		"ty_pj_lan",//蓝
		"ty_pj_zi",//紫
		"ty_pj_cheng",//橙
	};
	
	// 装备名字颜色配置
	[HideInInspector]
	public string[] backColorColTxt = new string[]
	{
		"ffffffff",//白
		"78ff0dff",//绿
		"0dd6ffff",//蓝
		"8449ffff",//紫
		"ffe349ff",//橙
	};
	
	//技能提示组
	[HideInInspector]
	public string[] tipContent = new string[]
	{
		"小贴士:提升赛车等级可大幅增加您的竞技力，但需消耗相应的图纸！",
		"小贴士:赛车图纸分为D、C、B、A四种，参与比赛均有机会获得！",
		"小贴士:赛车可通过钻石购买，也可通过收集相应的图纸免费解锁哦！",
		"小贴士:赛车的引擎、悬挂、轮胎、氮气等部件均可通过比赛获得！",
		"小贴士:赛车可通过装配引擎、悬挂、轮胎、氮气等部件来增加额外属性！",
		"小贴士:比赛获得的齿轮、弹簧、芯片和改造图纸等材料可用于赛车部件的强化！",
		"小贴士:赛车部件可通过强化提升等级，等级提升后额外属性大幅增加哦！",
		"小贴士:赛车部件分为白、绿、蓝、紫、橙5个品级，您可通过进阶来提升品级！",
		"小贴士:赛车部件的最高品级为橙+4，品级越高，相应的属性也越强哦！",
		"小贴士:至尊场和土豪场有机会直接获得紫色和橙色等高品级部件，爆率超高哦！",
		"小贴士:比赛过程中会随机获得各种道具，合理使用道具将有助于您取得优势！",
		"小贴士:合理利用赛道上的障碍及加速带将有助于您甩开对手，保持领先！",
		"小贴士:比赛开局需进行玩家匹配，匹配到对手后游戏会自动开始，请耐心等待！",
		"小贴士:比赛过程中掉线或退赛均会被视为挑战失败，将扣除相应的参赛费！",
		"小贴士:提升您的账号等级，可解锁并使用新技能！",
		"小贴士:参与比赛前，别忘了装配技能哦！",
		"小贴士:赛车及部件需要不断的强化才能保持最好的状态，让您立于不败之地哦！",
		"小贴士:比赛过程中合理使用技能，可助您取得好成绩哦！",
		"小贴士:比赛完成后根据比赛成绩可获得不同类型的宝箱，宝箱可开出部件、材料、图纸等各种资源！",
	};
	
	//技能书
	[HideInInspector]
	public string[] TIPS = new string[]
	{
		"技能书可用于提升您的技能等级，技能等级越高，比赛的收益越高哦！",
		"技能书可通过参加比赛或参与抽奖获得！",
		"玩家的技能分为主动技能和被动技能，被动技能默认使用哦！",
		"玩家的主动技能可装配使用，但每次只能使用其中一个哦！",
		"装配并使用主动技能，可在比赛中攻击您的对手，取得优势！",
		"提升您的账号等级，可解锁并使用新技能！",
	};
	
	//匹配提示
	public string[] matchingTips = new string[]
	{
		"参加欢乐挑战赛有机会赢取现金话费哦！",//1
		"金币不足？赏金赛可产出大额金币！",//2
		"赏金赛每日有两次免费机会，记得来参加哦！",
		"奥币可用于【兑奖中心】兑换实物奖品！",
		"【兑奖中心】的奖品会不定期更换哦！",
		"参加“欢乐挑战赛”“活动赛事”均有机会获得奥币！",
		"获得的话费或实物奖品，可去兑奖中心直接领取哦！",
		"活动赛事会不定期推出各种高收益型比赛活动，详情关注公告！",
		"世界巡回赛每周定期举行，各种奖品送不停，更有终极大奖等您拿哦！",
		"世界巡回赛排行积分新赛季开始前全部清零，重新计算哦！",
		"您可去车库购买自己心仪的赛车！",
		"改装赛车可大大提升赛车性能，助您取得优势！",
		"改装赛车需消耗成长点，成长点在日常赛事中均能获得！",
		"赛车各项属性改装满级后，可进阶为高品级赛车哦！",
		"游戏过程中遇到任何问题，可咨询系统客服人员！",
		"系统每日会根据当前等级分5次在线赠送不等的金币，等级越高赠送越多哦！",
		"当持有金币低于3000时，系统会根据等级自动回复金币哦，等级越高回复上限越高！",
	};
	
	//操控指引
	public string[] PROTOCOL = new string[]
	{
		"1.操控指引：\n操作：" +
		"\n"+'\u221A'+" 游戏的操作方式分为触屏和重力感应两种，默认触屏操作；" +
		"\n"+'\u221A'+" 在游戏设置里能够进行关闭音乐、音效、震动反馈等操作；" +
		"\n"+'\u221A'+" 点击屏幕右侧的技能或道具按键能够使用技能或道具；" +
		"\n2.游戏玩法：" +
		"\n"+'\u221A'+" 在【对战大厅】中可挑战各种赛事；" +
		"\n"+'\u221A'+" 赛事不同，需缴纳的入场费不同，入场费缴纳的越多，获胜赢取的也越多；" +
		"\n"+'\u221A'+" 赛道内放置了很多障碍物，灵活躲避有助您保持速度优势；" +
		"\n"+'\u221A'+" 您可通过收集赛道内放置的氮气或穿过加速带来获得加速；" +
		"\n"+'\u221A'+" 您可通过灵活使用道具来获得额外比赛优势！" +
		"\n2.增强实力：" +
		"\n"+'\u221A'+" 购买或更换赛车能显著增强您的实力；" +
		"\n"+'\u221A'+" 灵活使用技能和道具可助您取得比赛优势；" +
		"\n金币不足？没关系！系统会根据您的等级每天自动回复金币；" +
		"\n系统每天还会根据在线时长赠送您不等的金币！",
		
		"\u221A 版权所有：示例网络科技有限公司" +
		"\n"+'\u221A'+" 游戏名称：终极狂飙：竞赛版" +
		"\n"+'\u221A'+" 游戏类型：竞速类" +
		"\n"+'\u221A'+" 客服QQ：10000000" +
		"\n"+'\u221A'+" 客服电话：4000000000" +
		"\n"+'\u221A'+" 客服邮箱：support@mail.example" +
		"\n"+'\u221A'+" 版本号：v1.0.0" +
		"\n"+'\u221A'+" 免责声明：本游戏的版权归示例网络科技有限公司所有，游戏中的文字、图片等内容均为游戏版权所有者的个人态度立场。",
		"",
	};
	
	[HideInInspector]
	public string TIP = "暂未开启，敬请期待！";
	
	//点击道具信息
	[HideInInspector]
	public string[] PROPINFOS = new string[]
	{
		"道具_火箭弹\n发射一枚火箭弹\n攻击对手车辆",
		"道具_无敌护盾\n车身被能量环绕\n时间内可抵挡一切伤害",
		"道具_烟雾弹\n释放一团烟雾\n遮挡对手视线",
		"道具_加速\n可获得短时冲刺\n大幅提升车速",
	};
	
	[HideInInspector]
	public string[] strIcon = new string[]
	{
		"c5OL_yxn_tb4",//红
		"c5OL_yxn_tb10",//黄
		"c5OL_yxn_tb11",//蓝
		"c5OL_yxn_tb12"//绿
	};
	
	// 金花兑换描述
	[HideInInspector]
	public string getJinhuaTxt = "1、鲜花可通过“添加好友、参加比赛”等途径获得！" +
		"\n　" +
		"\n2、系统每天赠送一定数量鲜花，可用于赠送，但不可用于兑换！" +
		" " +
		"\n3、好友间赠送的鲜花自动转化为“金花”，“金花”不可赠送；" +
		" " +
		"\n4、赛车靓装、车漆及各种炫酷道具可用“金花”免费兑换；" +
		" " +	
		"\n5、系统可根据玩家活跃度及友好指数直接奖励“金花 ”！";
		
	/// <summary>
	/// Format templates for string.Format with bracketed colour tags around the upgraded value.
	/// Entries 0 and 2 take two arguments, entries 1 and 3 take six, and entry 4 takes eight.
	/// Passing fewer arguments than a template names throws FormatException.
	/// </summary>
	[HideInInspector]
	public string[] skillInfo = new string[]
	{
		"宝箱经验获得：{0}%[99ff66]>>>{1}%[-]",
		"冷却时间：{0}s[99ff66]>>>{1}s[-]\n速度加成：{2}%[99ff66]>>>{3}%[-]\n持续时间：{4}s[99ff66]>>>{5}s[-]",
		"宝箱金币获得：{0}%[99ff66]>>>{1}%[-]",
		"冷却时间：{0}s[99ff66]>>>{1}s[-]\n伤害加成：{2}%[99ff66]>>>{3}%[-]\n持续时间：{4}s[99ff66]>>>{5}s[-]",
		"龙卷风属性加成：{0}%[99ff66]>>>{1}%[-]\n经验加成：{2}%[99ff66]>>>{3}%[-]\n金币加成：{4}%[99ff66]>>>{5}%[-]\n冲刺属性加成：{6}%[99ff66]>>>{7}%[-]",
	};

	[HideInInspector]
	public string[] strState = new string[]
	{
		"在线",
		"游戏中",
		"离线",
		"未知"
	};

	public string tongshaxiaoxi = string.Empty;
	
	void Awake()
	{
		// The static reference points at whichever GlobalManager ran Awake most recently.
		instance = this;
		// Keeps this object alive across scene loads, so the event subscriptions made in Start
		// stay in place for the rest of the run.
		DontDestroyOnLoad (this);
		Application.targetFrameRate = 40;
	}

	public static GlobalManager Instance 
	{
		get{ return instance;}
	}
	
	//设置下次要显示的界面
	public void SetNextWindow(WindowID window)
	{
		nextWindow = window;
	}
	
	//设置地图id
	public void SetMapId(int mapid,int itemid)
	{
		mapID = mapid;
		itemID = itemid;
	}
	
	public bool isShowReconect = false;
	public bool isLoadingScene = false;
	public bool isShowLost = false;
	public string strMatchId;
	public int nMatchRound;
	public int nMatchType;
	public int nEnterTime;
	public string strMatchReward;
	public bool isOtherLst;
	void Start () 
	{

        NetConnection.g_pInstance.onConnectionLost += g_pInstance_onConnectionLost;
        NetConnection.g_pInstance.onUserLogin += g_pInstance_onUserLogin;
        NetConnection.g_pInstance.onInsufficientBalance += g_pInstance_onInsufficientBalance;
        NetConnection.g_pInstance.onNetUpdateUI += g_onNetUpdateUI;

	}

    void OnDestroy()
    {
        // Returns early when the connection singleton is already gone, because unsubscribing from
        // a null instance would throw NullReferenceException.
        if (NetConnection.g_pInstance == null)
            return;

        NetConnection.g_pInstance.onConnectionLost -= g_pInstance_onConnectionLost;
        NetConnection.g_pInstance.onUserLogin -= g_pInstance_onUserLogin;
        NetConnection.g_pInstance.onInsufficientBalance -= g_pInstance_onInsufficientBalance;
        NetConnection.g_pInstance.onNetUpdateUI -= g_onNetUpdateUI;
    }

    /// <summary>
    /// Handles the UI refresh commands raised by NetConnection and ignores every other command
    /// value.
    /// </summary>
    void g_onNetUpdateUI(System.Object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
    {
        if (cmd == NetUpdateUICmd.Cmd_UpdateChargeItem_Obj)
        {
            if (bOk == true)
            {
                UIToast.Instance.SetText("购买成功！");
            }
            // The purchase message box is closed whether or not the purchase succeeded.
            TinyFrameWork.UIManager.GetInstance().CloseMessageBox(TinyFrameWork.WindowID.WindowID_UICommonMessageBox, null);
        }
        else if (cmd == NetUpdateUICmd.Cmd_CouponCode_StrOrIdPair)
        {
            //领取奖品
            if (bOk == true)
            {
                UIToast.Instance.SetText("兑换成功!");
            }
            else
            {
                // On failure, pData's text is shown directly as the error message.
                UIToast.Instance.SetText(pData.ToString());
            }

            UIConnectionWaiting.Instance.Hide("完成兑换！");
        }
        else if (cmd == NetUpdateUICmd.Cmd_OnLineGetReward)
        {
            UIConnectionWaiting.hideConnectionWaiting(string.Empty);
            if (bOk)
            {
                //金币彩雨
                if (UICoinRain.Instance != null)
                {
                    // On success pData must be a boxed int holding the reward amount, because the
                    // unboxing cast throws on any other type.
                    UICoinRain.Instance.beginCoinRain((int)pData);
                }

                if (AppConfig.g_pInfo.onLineRewardIsOver)
                {
                    UITopBar.Instance.UpdateOnLineTimeCountDown(AppConfig.g_pInfo.onLineNeedTime);
                }
                else
                {
                    // This branch runs only when onLineRewardIsOver is false, so the reward button
                    // is hidden and its parent UIGrid is enabled to close up the gap.
                    if (UIMainMenu.instance != null)
                    {
                        UIMainMenu.instance.onLineRewardButton.gameObject.SetActive(AppConfig.g_pInfo.onLineRewardIsOver);
                        UIMainMenu.instance.onLineRewardButton.transform.parent.GetComponent<UIGrid>().enabled = !AppConfig.g_pInfo.onLineRewardIsOver;
                    }
                }
            }
            else
            {
                UIToast.Instance.SetText("领取失败！");
            }
        }
    }

    void g_pInstance_onInsufficientBalance(object sender, string str, int nItemId, int nItemCnt, string contentString, int fromtype)
    {
        // The default handler chooses the charge item and calls back with the currency that ran
        // short. Only coin and diamond shortages get a response here; any other money ID does
        // nothing.
        NetConnection.g_pInstance.DefaultInsufficientBalanceHandler(sender, str, nItemId, nItemCnt, contentString, fromtype, (int nMoneyID, ChargeItem pItem, string contentstring, int type) =>
        {
            string ok, temp;
            if (nMoneyID == IKartMaterial.PrefabTypeID_Coin)
            {
                ok = "快捷兑换";
                // A non-empty contentstring replaces the default prompt. In either text, {0} is
                // the diamond cost from consumeItem and {1} is the coin amount from the first
                // produceItem.
                temp = string.Format(contentstring.Length > 0 ? contentstring : "您的金币不足，是否立即使用\n{0}钻石兑换{1}金币？", pItem.consumeItem.nCnt, pItem.produceItem[0].nCnt);
                TinyFrameWork.UIManager.GetInstance().ShowMessageBox(temp, ok, TinyFrameWork.WindowID.WindowID_UICommonMessageBox, ok, (go) =>
                {
                    TinyFrameWork.UIManager.GetInstance().CloseMessageBox(TinyFrameWork.WindowID.WindowID_UICommonMessageBox, null);
                    NetConnection.g_pInstance.ChargeStore_Diamond(pItem);
                    // The type value tells the analytics events apart: 1 and 2 each log their own
                    // event, and the purchase-count event below is logged every time.
                    if (type == 1)
                    {
                        //talkingdata 对战大厅 金币不足 确认
                        Dictionary<string, object> tcoinUnenough = new Dictionary<string, object> { };
                        TalkingDataGA.OnEvent("duiZhanDaTingGoldUnEnoughClickSure", tcoinUnenough);
                    }
                    else if (type == 2)
                    {
                        //talkingdata 赛车详情 金币不足
                        Dictionary<string, object> tcoinUnenough = new Dictionary<string, object> { };
                        TalkingDataGA.OnEvent("buyCarGoldUnEnoughClickSure", tcoinUnenough);
                    }
                    //talkingdata 金币不足购买个数
                    Dictionary<string, object> tcoinUnenoughNum = new Dictionary<string, object> { };
                    TalkingDataGA.OnEvent("TCoinUnenoughBuyNum", tcoinUnenoughNum);
                });
            }
            else if (nMoneyID == IKartMaterial.PrefabTypeID_Diamond)
            {
                if (AppConfig.g_pInfo.isShowConfirmDialog == true)
                {
                    ok = "购买";
                    // The price is integer division by 100, so an nCnt of 650 is shown as 6.
                    temp = string.Format("您的钻石不足\n" + "是否花费 {0}元购买{1}钻石？", pItem.consumeItem.nCnt / 100, pItem.strName);
                    TinyFrameWork.UIManager.GetInstance().ShowMessageBox(temp, "钻石不足", TinyFrameWork.WindowID.WindowID_UICommonMessageBox, ok,
                        (go) =>
                        {
                            NetConnection.g_pInstance.ChargeStore_Cash(pItem);
                            //talkingdata 钻石不足购买个数
                            Dictionary<string, object> tdiamondUnenough = new Dictionary<string, object> { };
                            TalkingDataGA.OnEvent("TDiamonUnenoughBuyNum", tdiamondUnenough);
                        });
                    //talkingdata 钻石不足
                    Dictionary<string, object> tdiamondUnenoughNum = new Dictionary<string, object> { };
                    TalkingDataGA.OnEvent("TDiamonUnenoughNum", tdiamondUnenoughNum);
                }
                else
                {
                    // When confirmation is turned off in AppConfig, the cash purchase starts at
                    // once with no dialog and no analytics event.
                    NetConnection.g_pInstance.ChargeStore_Cash(pItem);
                }
            }
        });
    }


    public bool isRecConnctShowing = false;
    /// <summary>
    /// A loss during an ongoing reconnect offers only quitting. During a scene load, the loss is
    /// only recorded in isShowLost. Otherwise nSrvIndex decides: a negative value quits, 2 opens
    /// the in-game retry dialog, and any other value opens the out-of-game retry dialog.
    /// </summary>
    private void g_pInstance_onConnectionLost(int nSrvIndex, bool bActive)
    {
        if (isShowReconect == true)
        {
            //正在断线重连
            TinyFrameWork.UIManager.GetInstance().ShowMessageBoxWithoutCancle("无法连接到服务器...", TinyFrameWork.WindowID.WindowID_UICommonMessageBox, "确定", (go) =>
                {
                    Application.Quit();
                    isShowReconect = false;
                });
        }
        else
        {
            if(isLoadingScene == true)
            {
                // No dialog is shown while a scene is loading; the flag carries the loss forward
                // instead.
                isShowLost = true;
            }
            else
            {
                if (nSrvIndex < 0)
                {
                    TinyFrameWork.UIManager.GetInstance().ShowMessageBoxWithoutCancle("无法连接到服务器...", TinyFrameWork.WindowID.WindowID_UICommonMessageBox, "确定", (go) =>
                    {
                        Application.Quit();
                    });
                }
                else if (nSrvIndex == 2)
                {
                    InGameShowReconnectWindow();
                }
                else
                {
                    // 退出来游戏的时候断开连接了
                    OutGameShowReconnectWindow();
                }   
            }
        	
        }
    }

    /// <summary>
    /// Acts only as the end of a reconnect, when isShowReconect is set. A normal login passes
    /// through untouched.
    /// </summary>
    private void g_pInstance_onUserLogin(System.Object sender, string strUserName, string strUserId, string strState)
    {
        //重连成功
        if (isShowReconect == true)
        {
            UIConnectionWaiting.Instance.Hide("GlobalManager g_pInstance_onUserLogin");
            isShowReconect = false;

            GlobalManager.Instance.SetNextWindow(TinyFrameWork.WindowID.WindowID_MainMenu);

            // 连接成功
            Transform root = TinyFrameWork.UIManager.GetInstance().UIRoot;

            // Builds the Loading prefab from the "uiprefab" bundle under the UI root. Scale and
            // position are reset after parenting, so the prefab sits at the root's origin at unit
            // scale before it loads MainMenu.
            GameObject go = Instantiate(BundleManager.LoadPrefab("Loading", "uiprefab") as GameObject) as GameObject;
            go.transform.parent = root.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.GetComponent<Loading>().LoadScene("MainMenu");
        }
    
    }
	/// <summary>
	/// Reports true from the moment a retry dialog's OK is clicked until the following login
	/// succeeds.
	/// </summary>
	public bool NeedAutoConnection()
	{
	    return isShowReconect;
	}
	
	public void OutGameShowReconnectWindow()
	{
	    // 游戏之外断线了 需要自动模式连接
        if (isRecConnctShowing == true)
        {
            return;
        }
        isRecConnctShowing = true;
		TinyFrameWork.UIManager.GetInstance().ShowMessageBoxWithoutCancle("您的网络不稳定或断网，无法连接服务器，\n请检查后重试...", TinyFrameWork.WindowID.WindowID_UICommonMessageBox, "确定", (go) =>
		{
		    isRecConnctShowing = false;
		    UIConnectionWaiting.Instance.Show("GlobalManager OutGameShowReconnectWindow");
            // Set before ReConnectLoginSrv so that a login event, or a further loss arriving
            // during the retry, is handled as part of this reconnect.
            isShowReconect = true;
            NetConnection.g_pInstance.ReConnectLoginSrv();
            UIToast.Instance.SetText("正在进行断线重连，请稍后...");
		});
	}

    public void InGameShowReconnectWindow()
    {
        if (isRecConnctShowing == true)
        {
            return;
        }
        isRecConnctShowing = true;

	    TinyFrameWork.UIManager.GetInstance().ShowMessageBoxWithoutCancle("您的网络不稳定或断网，无法连接服务器，\n请检查后重试...", TinyFrameWork.WindowID.WindowID_UICommonMessageBox, "确定", (go) =>
        {
            isRecConnctShowing = false;
            isShowReconect = true;
            
            if (RoadItemManager.Instance != null)
            {
                // Road items are destroyed before reconnecting, and only when a RoadItemManager
                // exists in the current scene.
                RoadItemManager.Instance.DestoryALLItem();
            }
            NetConnection.g_pInstance.ReConnectLoginSrv();

            UIConnectionWaiting.Instance.Show("GlobalManager InGameShowReconnectWindow");
            UIToast.Instance.SetText("正在进行断线重连，请稍后...");
        });

        // In-game effects are hidden as soon as the dialog opens, without waiting for the player
        // to click OK.
        if (TinyFrameWork.UIInGame.Instance != null)
        {
            TinyFrameWork.UIInGame.Instance.HideAllEffect();
        }
    }
}
