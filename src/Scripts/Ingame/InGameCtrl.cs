/*
 * Runs one kart race scene. Start reads the matched room (or a fake one), builds a CarAttri per
 * racer, spawns their kart prefabs, wires the local kart to the camera and subscribes to network
 * events that feed position, item, gear, skill and finish messages into carTab. Update turns frame
 * time into fixed 25 ms steps, and each step drives the countdown, then every kart, the timer, the
 * minimap fractions and the ranking UI. carTab is keyed by userId, which is the racer's room
 * index, and is the state the handlers write; SynTabToArr copies it back into carArray and sorts
 * it with KartRankSorter so the leader sits last. The outgoing Update* methods send the same
 * numeric state codes that g_pInstance_onUpdateRacersInfo2 dispatches on, and place positions
 * objects along the track's waypoint path.
 */
using UnityEngine;
using System;
using System.Collections;
using APP;
using System.Collections.Generic;
using TinyFrameWork;
using TinyFrameWork.UiGuide;
using TinyFrameWork.Layer;
public class InGameCtrl : MonoBehaviour
{
    /// <summary>
    /// True once any other racer in the room is AI-controlled; it switches opponents to the local
    /// AI update path and enables their perfect starts and random gear changes.
    /// </summary>
    public bool isVirtualGame;

    // 存储run的数据标识
    private CarRunDataSave readCarData = new CarRunDataSave();

    private static InGameCtrl instance;

    /// <summary>
    /// Length of one fixed simulation step in milliseconds; Update runs DoUpdate once per this much
    /// accumulated frame time, and the countdown subtracts it, as seconds, on each step.
    /// </summary>
    public float UpdateFrameTime = 25;
    /// <summary>
    /// Extra steps added to a remote racer's reported step number before DoChangeSportAI applies
    /// its gear change locally; with 25 ms steps, 30 steps is 750 ms.
    /// </summary>
    public int DoThingsLate = 30;
    /// <summary>
    /// Number of rendered frames Update waits before telling the server the racer is ready;
    /// ReadyUpWaitNum counts those frames.
    /// </summary>
    public int ReadyUpWaitTime = 50;
    public int ReadyUpWaitNum;

    public float countdownTime;

    public bool isStartGame;
    public bool isEndGame;
    
    public CarCtrl carCtrl;

    public float gameStartTime;
    public float wpCount;
	
    /// <summary>
    /// Racers in ranking order, rebuilt and re-sorted by SynTabToArr; because its order changes,
    /// racers are looked up through carTab rather than by an index into this array.
    /// </summary>
    public CarAttri[] carArray;
    private float[] posArry;

    /// <summary>
    /// Slot i holds the userId of the racer created from room slot i; SynTabToArr and the per-step
    /// loops reach carTab through it.
    /// </summary>
    public int[] carIdArray;
    /// <summary>
    /// Slot in carIdArray of the local racer, skipped by the loops that drive only opponents.
    /// </summary>
    private int carIdArrayIndex;

    public int carCount;
    public int myRacerID;

    public bool isStartCountDown;
    public bool isUploadEndData;

    public float upLoadTimeMax = 0.3f;


    private UnityStandardAssets.Cameras.AutoCam autoCam;
    public UnityStandardAssets.Cameras.AutoCam autoCa { get { return autoCam; } }
    public CameraCtrl cameraCtrl;

    /// <summary>
    /// Every racer keyed by userId, which Start sets to its room index, so the keys run from 0 to
    /// carCount-1; the network handlers update entries here.
    /// </summary>
    public Dictionary<int, CarAttri> carTab = new Dictionary<int, CarAttri>();



    public int endPoint;
    public int beginPoint;


    public float turnH;

    /// <summary>
    /// Set on the first finish message so the end-of-race countdown is started only once.
    /// </summary>
    private bool isFirstComplete;

    public static InGameCtrl Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }


    /// <summary>
    /// Reports false before Awake runs or after OnDestroy has cleared the instance.
    /// </summary>
    public static bool IsAlreadyCountdown()
    {
        if (instance == null)
        {
            return false;
        }

        return instance.isStartCountDown;
    }

    void Start()
    {
        isVirtualGame = false;
        isFirstComplete = false;
        // These subscriptions are removed in OnDestroy; each handler looks racers up in carTab,
        // which is filled further down.
        NetConnection.g_pInstance.onUpdateRacersInfo += new NetEvt_OnUpdateRacersInfo(g_pInstance_onUpdateRacersInfo);
        NetConnection.g_pInstance.onUpdateRacersInfo2 += new NetEvt_OnUpdateRacersInfo2(g_pInstance_onUpdateRacersInfo2);
        NetConnection.g_pInstance.onMatchReward += new NetEvt_OnMatchReward(g_pInstance_onMatchReward);
        NetConnection.g_pInstance.onRacerCompleted += new NetEvt_OnRacerCompleted(g_pInstance_onRacerCompleted);
        NetConnection.g_pInstance.onRacerGoGoGo += new NetEvt_RacerGoGoGo(g_pInstance_onRacerGoGoGo);
        NetConnection.g_pInstance.onItemContacted += new NetEvt_OnItemContacted(g_pInstance_onItemContacted);
        NetConnection.g_pInstance.onMatchEnd += new NetEvt_OnMatchEnd(G_pInstance_onMatchEnd);
        Application.targetFrameRate = 40;
        countdownTime = 6;
        isStartGame = false;
        isEndGame = false;

        // A negative map id falls back to map 0 so the road data and config lookups get a valid
        // index.
        int mapIndex = GlobalManager.Instance.mapID;
		if(mapIndex <0)
		{
			mapIndex = 0;
		}
        RoadInfo.Instance.InitRoadInfo(mapIndex);

        endPoint = APP.AppConfig.g_pInfo.GetRoadConfig(mapIndex).m_nEndIndex;
        beginPoint = APP.AppConfig.g_pInfo.GetRoadConfig(mapIndex).m_nStartIndex;
        wpCount = RoadInfo.Instance.wpCount;

        // Places the finish plane on the end waypoint with no forward distance, lateral offset or
        // tilt, then lifts it slightly so it does not clip the road; the start plane is found by
        // name if it was not assigned.
        place(0, 0, 0, endPoint, ref tEndPlane);
        tEndPlane.Translate(0, 0.2f, 0, Space.World);

        if (tBeginPlane == null)
        {
            tBeginPlane = GameObject.Find("Plane_start").transform;
        }
        place(0, 0, 0, beginPoint, ref tBeginPlane);
        tBeginPlane.Translate(0, 0.08f, 0, Space.World);




        gameStartTime = 0;

        MatchedRoomInfo roomInfo = APP.AppConfig.g_pInfo.pCurrentRoom;

        // Without a matched room, a fake room is used and the local racer is slot 0.
        if (roomInfo == null)
        {
            roomInfo = MatchedRoomInfo.CreateFakeInstance();
            myRacerID = 0;
        }
        else
        {
            myRacerID = APP.AppConfig.g_pInfo.GetRacerIndex();
        }

        carCount = roomInfo.RacerCount;

        carArray = new CarAttri[carCount];
        posArry = new float[carCount];
        carIdArray = new int[carCount];
        // Each room slot becomes one CarAttri whose userId is its slot index.
        for (int i = 0; i < carCount; ++i)
        {

            CarAttri carAttri = new CarAttri();
            carAttri.pRacerInfo = roomInfo.pRacers[i];
            // Matches the racer's active skill id against the local player's own skill list; the
            // stored bonus is the level bonus plus 1, so a bonus of 0.2 becomes a multiplier of
            // 1.2.
            foreach (APP.PlayerSkill skl in APP.AppConfig.g_pInfo.m_pMySkills)
            {
                if (skl.TypeID == roomInfo.pRacers[i].content.nCurrentSkillId)
                {
                    carAttri.nCurrentActiveSkill = skl.TypeID;
                    carAttri.fCurrentActiveSkillBonus = APP.PlayerSkill.GetBonusAttribute((int)roomInfo.pRacers[i].content.nCurrentSkillLv, skl) + 1;
                    break;
                }
            }


            carAttri.userId = i;
            carAttri.isLost = false;
            carAttri.isCheat = false;

            carAttri.userName = roomInfo.pRacers[i].content.strNickName;


            // AI racers keep the raw kart attributes and an offset speed of 1; human racers get
            // turn speed plus 0.85 clamped to 1..2.5, so a turn speed of 0.5 gives 1.35 and 2.0
            // gives 2.5.
            if (roomInfo.pRacers[i].IsAI())
            {
                carAttri.offsetSpeed = 1f;
                carAttri.MaxSpeed = roomInfo.pRacers[i].content.kartAttribute.fAttr_mxspeed;
                carAttri.AccSpeed = roomInfo.pRacers[i].content.kartAttribute.fAttr_accspeed;            
            }
            else
            {
                carAttri.offsetSpeed = Mathf.Clamp((roomInfo.pRacers[i].content.kartAttribute.TurnSpeed + 0.85f), 1, 2.5f);
                carAttri.MaxSpeed = roomInfo.pRacers[i].content.kartAttribute.MaxSpeed;
                carAttri.AccSpeed = roomInfo.pRacers[i].content.kartAttribute.AcclSpeed;
            }


            carAttri.kartid = roomInfo.pRacers[i].content.nKartId;

            carAttri.headid = roomInfo.pRacers[i].content.nRacerIcon;
            carAttri.strRacerid = roomInfo.pRacers[i].strRacerID;

            GameObject carObj;
            if (carAttri.userId == myRacerID)
            {

                // The instance is renamed CarEmpty so that the Find path CarEmpty/CarReal, here
                // and later in Start, resolves to this kart's controller.
                carObj = Instantiate(BundleManager.LoadPrefab("CarEmpty" + carAttri.kartid, "Prefab/Cars-Race")) as GameObject;
                carObj.name = "CarEmpty";

                carCtrl = GameObject.Find("CarEmpty/CarReal").GetComponent<CarCtrl>();
                carCtrl.mySelfTag.gameObject.SetActive(true);
                carAttri.carObj = carCtrl.transform.root.gameObject;

                carAttri.aiCarCtrl = carCtrl;
                carAttri.aiCarCtrl.isArtificialIntelligence = false;
                carAttri.aiCarCtrl.artificialIntelligenceType = -1;
                carAttri.aiCarCtrl.kartid = carAttri.kartid;

                carAttri.aiCarCtrl.autoCam = GameObject.Find("CarCameraRig").GetComponent<UnityStandardAssets.Cameras.AutoCam>();
                carIdArrayIndex = i;

                carAttri.updateTime = Time.time;

                carAttri.aiCarCtrl.IsAI = false;
                carAttri.aiCarCtrl.lockMineObj = TinyFrameWork.GameUtility.FindDeepChild(carObj, "LockCar").gameObject;
				carAttri.aiCarCtrl.lockMineObj.SetActive(false);
            }
            else
            {
                carObj = Instantiate(BundleManager.LoadPrefab("CarEmpty" + carAttri.kartid, "Prefab/Cars-Race")) as GameObject;
                carObj.name = "player" + i;
                carAttri.carObj = carObj;
                carAttri.updateTime = Time.time;

                carAttri.aiCarCtrl = carObj.GetComponentInChildren<CarCtrl>();
                carAttri.aiCarCtrl.mySelfTag.gameObject.SetActive(false);
                carAttri.aiCarCtrl.IsAI = true;
                carAttri.aiCarCtrl.lockMineObj = TinyFrameWork.GameUtility.FindDeepChild(carObj, "LockCar").gameObject;
				carAttri.aiCarCtrl.lockMineObj.SetActive(false);
                if (roomInfo.pRacers[i].IsAI())
                {
                    isVirtualGame = true;

                    carAttri.aiCarCtrl.isArtificialIntelligence = true;
                    // Picks a behaviour type as the ceiling of three times Random.value, minus
                    // one, so 0.5 gives 1 and 0.9 gives 2.
                    carAttri.aiCarCtrl.artificialIntelligenceType = Mathf.CeilToInt(UnityEngine.Random.value * 3) - 1;
                    
                }
                else
                {
                    carAttri.aiCarCtrl.isArtificialIntelligence = false;
                    carAttri.aiCarCtrl.artificialIntelligenceType = -1;
                }
            }
            carArray[i] = carAttri;
            // Links the controller back to its attributes, so car-side code reads the same object
            // that is stored in carTab.
            carArray[i].aiCarCtrl.carAttri = carArray[i];

            carTab.Add(carAttri.userId, carAttri);
            carIdArray[i] = carAttri.userId;
            carAttri.aiCarCtrl.kartid = carAttri.kartid;
        }

        // Sorting by userId puts carArray in room order, so the grid positions below follow the
        // slot numbers.
        Array.Sort(carArray, new CarUseIdSeq());

        for (int jj = 0; jj < carCount; ++jj)
        {
            // Lateral grid offset centred on zero: with 4 cars the slots get -2, -1, 0 and 1, and
            // with 5 cars they get -2 to 2.
            int xxxPos = jj - carCount / 2;

            carArray[jj].aiCarCtrl.Init(xxxPos);
            carArray[jj].effectTransform = carArray[jj].aiCarCtrl.effectTransform;
        }



        // Shows the initial timer text and ranking before the first step runs.
        UIInGame.Instance.UpdateGameTime("00:00.00");
        RankCar();

        isUploadEndData = false;
        isStartCountDown = false;

        RoadItemManager.Instance.Init();

        Transform carCameraRig = GameObject.Find("CarCameraRig").transform;
        autoCam = carCameraRig.GetComponent<UnityStandardAssets.Cameras.AutoCam>();
        // The camera follows the local kart, found by the same path used when it was spawned.
        autoCam.SetTarget(GameObject.Find("CarEmpty/CarReal").transform);
        autoCam.SetCarctl(carCtrl);

        cameraCtrl = carCameraRig.GetComponentInChildren<CameraCtrl>();
        cameraCtrl.Init();

		autoCam.initCountDownSecondsMessage ();

        // Analytics record whether the match had AI opponents and how many cars took part.
        int isAI = 0;
        if (isVirtualGame)
        {
            isAI = 1;
            TalkingDataGA.OnEvent("matchAI", new Dictionary<string, object>());
        }
        else
        {
            TalkingDataGA.OnEvent("matchPlayer", new Dictionary<string, object>());
        }

        Dictionary<string, object> extra1 = new Dictionary<string, object>();
        extra1.Add("isVirtualGame", isAI + "");
        extra1.Add("carCount", carCount + "");
        TalkingDataGA.OnEvent("BeginGame", extra1);
    }

    /// <summary>
    /// Re-sorts the standings before the match-end UI reads them.
    /// </summary>
    void G_pInstance_onMatchEnd(string roomId,int round,string strMatchId, string[] strRacerIds,bool end)
    {
        SynTabToArr();

        isEndGame = true;
        UIInGame.Instance.ShowMatchEnd(roomId,round, strMatchId, strRacerIds, end);
    }


    #region  小车去掉本地数据处理
    private GameObject carSkinObj;
    private Renderer carSkinColor;
    private CarSkinInfo mCarSkinInfo;
    private int carColorIndex;
    private int carTieColorIndex;
    private APP.KartInfo kartInfo;
    private CarSkinCfg mCarSkinCfg;

    /// <summary>
    /// Colours the kart body from the skin config. An out-of-range paint index falls back to entry
    /// 0. A negative sticker index makes the second material fully transparent; otherwise that
    /// material takes the paint entry's sticker colour and emission and the sticker entry's
    /// texture.
    /// </summary>
    private void changeCarSkin(GameObject carObj, int carIndex, MatchedRacerInfo pRacer)
    {
        carSkinObj = carObj.transform.FindChild("CarReal/carobj/cheshen").gameObject;
        carSkinColor = carSkinObj.GetComponent<Renderer>();
        mCarSkinCfg = new CarSkinCfg();
        mCarSkinCfg.init();

        mCarSkinInfo = mCarSkinCfg.mCarSkinInfo[carIndex];

        carColorIndex = kartInfo.IndexOfColor_Paint(pRacer.content.nColorId_Paint);
        carTieColorIndex = kartInfo.IndexOfColor_Sticker(pRacer.content.nColorId_Sticker);


        if (carColorIndex < 0 || carColorIndex >= mCarSkinInfo.CarSkin.Count)
        {
            carColorIndex = 0;
        }


        carSkinColor.materials[0].SetColor("_Color", mCarSkinInfo.CarSkin[carColorIndex].shen_Color);
        carSkinColor.materials[0].SetColor("_SpecColor", mCarSkinInfo.CarSkin[carColorIndex].shen_SpecColor);
        carSkinColor.materials[0].SetFloat("_Shininess", mCarSkinInfo.CarSkin[carColorIndex].shen_Shininess);
        carSkinColor.materials[0].SetColor("_ReflectColor", mCarSkinInfo.CarSkin[carColorIndex].shen_ReflectColor);
        if (carTieColorIndex < 0)
        {
            carSkinColor.materials[1].color = new UnityEngine.Color(0, 0, 0, 0);
        }
        else
        {
            carSkinColor.materials[1].color = mCarSkinInfo.CarSkin[carColorIndex].tie_Color;
            carSkinColor.materials[1].SetColor("_EmissionColor", mCarSkinInfo.CarSkin[carColorIndex].tie_EmissionColor);
            carSkinColor.materials[1].mainTexture = mCarSkinInfo.CarSkin[carTieColorIndex].tie_MainTex;
        }
    }
    #endregion


    /// <summary>
    /// Hands an item contact broadcast to the road item manager.
    /// </summary>
    void g_pInstance_onItemContacted(object sender, long uuId, int nRacerID)
    {
        RoadItemManager.Instance.ReceiveBroadCastSigleton(uuId, nRacerID);
    }

    /// <summary>
    /// Dispatches a racer message by its state code. Codes 3, 6, 7 and 9 mirror what UpdateSpeedUp,
    /// UpdateStartAccSpeed, UpdateChangeSportState and UpdateSpeedDownBlock send. Any unlisted code
    /// is stored as the racer's carEvent along with a fresh update time. xID is the sender's room
    /// index, which is also its carTab key.
    /// </summary>
    void g_pInstance_onUpdateRacersInfo2(string strRacerID, ref RacingMsg pData)
    {
        int xID = 0;
        APP.AppConfig.g_pInfo.GetRacerIndex(strRacerID, out xID);

        if (pData.nState == 5)
        {
            RoadItemManager.Instance.ReceiveBroadCast((CarEvt_Pickup)pData.pContent);
        }
        else if (pData.nState == 7)//ChangeSport
        {
            GearSwitch xGs = (GearSwitch)pData.pContent;
            carTab[xID].changeSportEvnet = (ChangeSportEvent)xGs.nChangeSportState;
            carTab[xID].DoWhileNum = xGs.nDoWhileNum;

            DoChangeSportAI(xID, carTab[xID].changeSportEvnet);
        }
        else if (pData.nState == 8)
        {
            SkillInfo skill = (SkillInfo)pData.pContent;
            // Skill id 0 fired by a racer that is behind the local kart on the track switches on
            // the local lock marker.
            if (skill.nSkillID == 0)
            {
				UnityEngine.Debug.Log("。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。。其他玩家吃到导弹道具");
				if(carTab[xID].aiCarCtrl.carAttri.wpIndex < Instance.carCtrl.wpIndex)
				{
					Instance.carCtrl.lockMineObj.SetActive(true);
				}
            }
            RoadItemManager.Instance.ReceiveSkillBroadCast(skill, carTab[xID].aiCarCtrl.transform);
        }
        else if (pData.nState == 6)            //Start spped
        {
            carTab[xID].aiCarCtrl.DoStartPerfect();
        }
        else if (pData.nState == 9)
        {
            SpeedDownType down = (SpeedDownType)pData.pContent;

            carTab[xID].aiCarCtrl.SpeedDown((SpeedDownTypeEnum)down.nAdjType, down.nSportIndex, down.nRhsId);
        }
        else if (pData.nState == 3)            //Speed Up block
        {
            SpeedUpType up = (SpeedUpType)pData.pContent;

            carTab[xID].aiCarCtrl.SpeedUp((SpeedUpTypeEnum)up.nAdjType, up.nSportIndex, 0);
        }
        else if (pData.nState == 10)
        {
            // The announced racer comes from the message content, not from the sender, and is
            // looked up in carTab by that id.
            EatItem eatItem = (EatItem)pData.pContent;
            int index = eatItem.nRacerId;
            string real = carTab[index].userName;
            DelayManager.Instance.AddToSequenceTime(1, eatItem.nItemType, real);
        }
        else
        {
            carTab[xID].updateTime = Time.time;
            carTab[xID].carEvent = (CarEvent)pData.nState;
        }
    }


    /// <summary>
    /// Passes the step at which the change should take effect, which is the sender's step count
    /// plus DoThingsLate; for example, step 400 becomes 430.
    /// </summary>
    void DoChangeSportAI(int nRacerID, ChangeSportEvent changeSportEvent)
    {
        carTab[nRacerID].aiCarCtrl.setChangeSportCorrect(changeSportEvent, carTab[nRacerID].DoWhileNum + DoThingsLate);
    }


    /// <summary>
    /// Must run after carTab changes, because Array.Sort reorders carArray in place; rebuilding the
    /// array from carIdArray first restores every racer before it is re-sorted.
    /// </summary>
    public void SynTabToArr()
    {
        for (int i = 0; i < carCount; ++i)
        {
            carArray[i] = carTab[carIdArray[i]];
        }
        Array.Sort(carArray, new KartRankSorter());
    }

    /// <summary>
    /// Switches the camera to its ready state when the server signals the start.
    /// </summary>
    void g_pInstance_onRacerGoGoGo(object sender)
    {
        if (autoCam != null)
        {
            autoCam.setReadyState(true);
        }
    }


	/// <summary>
	/// Ranks a finishing racer by counting the racers already marked complete, before this one is
	/// marked, and storing that count plus one; with two finishers already recorded, the newcomer
	/// gets rankId 3.
	/// </summary>
	public void g_pInstance_onRacerCompleted(string strRacerID, int nMs)
    {
        int xID = 0;
        APP.AppConfig.g_pInfo.GetRacerIndex(strRacerID, out xID);
        int realRankID = 0;

        

        for (int i = 0; i < carCount; ++i)
        {
            if (carTab[carIdArray[i]].isCompleteRace == true)
                ++realRankID;
        }

        // For the local racer, the waiting screen gets the count of earlier finishers when the
        // room has an arena item or its arena data id matches one of the listed events; other
        // rooms show the screen without a rank.
        if(xID == myRacerID)
        {
            UIConnectionWaiting.Instance.Hide("g_pInstance_onRacerCompleted");
			if(APP.AppConfig.g_pInfo.pCurrentRoom.GetAreanItem() !=null) // 对于兑换活动的特殊处理
			{
                UIInGame.Instance.ShowWaiting(realRankID);
			}
			else 
			{
				APP.ParentTableData tdata = APP.AppConfig.g_pInfo.pCurrentRoom.GetAreanData();
                if (tdata.Id.Contains("c5_shangjin_1") || tdata.Id.Contains("xunhuisai"))
				{
                    UIInGame.Instance.ShowWaiting(realRankID);
                }
                else
                {
					UIInGame.Instance.ShowWaiting();
                }
            }



            if (realRankID == 1)
            {
                AudioManager.GetInstance.PlayNpcClip(66);
            }
            else if (realRankID == 2)
            {
                AudioManager.GetInstance.PlayNpcClip(67);
            }
        }
        else
        {                        
            // The flag is checked before it is set below, so the clip plays only the first time a
            // given opponent's completion arrives.
            if (!carTab[xID].isCompleteRace)
            {
                AudioManager.GetInstance.PlayNpcClip(65);
            }
        }


        carTab[xID].isCompleteRace = true;
        carTab[xID].rankId = realRankID + 1;
		// nMs is in milliseconds, so 83450 becomes 83.45 s and the string 01:23.45.
		carTab[xID].endTime = FormatTime(nMs / 1000f);
        //如果第一个冲到终点 
        carTab[xID].updateTime = Time.time;
        SynTabToArr();

        // The end countdown is read from the current map's road config on the first finisher only.
        if (isFirstComplete == false)
        {
			int mapIndex = GlobalManager.Instance.mapID;
			if(mapIndex <0)
			{
				mapIndex = 0;
			}

            UIInGame.Instance.nEndCountDown = APP.AppConfig.g_pInfo.GetRoadConfig(mapIndex).m_fEndWaitTimeout;
            isFirstComplete = true;
        }

    }

    /// <summary>
    /// Final times are keyed by room index, which matches the carTab keys; re-sorting and then
    /// setting isEndGame stops the timer and ranking updates in DoUpdate.
    /// </summary>
    void g_pInstance_onMatchReward(APP.RewardData[] pRewards)
    {
        for (int i = 0; i < pRewards.Length; ++i)
        {
            carTab[pRewards[i].nRacerIndexInRoom].endTime = FormatTime(pRewards[i].nMillisecond / 1000f);
        }

        SynTabToArr();

        isEndGame = true;
    }


    /// <summary>
    /// Broadcasts a slowdown together with the local gear; the default nRhsId of -1 is sent as it
    /// is.
    /// </summary>
    public void UpdateSpeedDownBlock(SpeedDownTypeEnum speedDownType, int nRhsId = -1)
    {
        RacingMsg speedDownMsg = RacingMsg.CreateInstance(9, new SpeedDownType((int)speedDownType, carCtrl.Sport, nRhsId));
        NetConnection.g_pInstance.UpdateRunningInfo2(speedDownMsg);
    }

    public void UpdateSpeedUp(SpeedUpTypeEnum speedUpType)
    {
        RacingMsg speedUpMsg = RacingMsg.CreateInstance(3, new SpeedUpType((int)speedUpType, carCtrl.Sport));
        NetConnection.g_pInstance.UpdateRunningInfo2(speedUpMsg);
    }


    public void UpdateStartAccSpeed(float StartAccSpeed)
    {        
        NetConnection.g_pInstance.UpdateRunningInfo2(new RacingMsg(6));
    }


    /// <summary>
    /// Sends the local step counter DoWhileNum with the gear change, so receivers can schedule it
    /// against this racer's step clock.
    /// </summary>
    public void UpdateChangeSportState(int nChangeSportState, int nCarSport)
    {
        RacingMsg changeSportMsg = RacingMsg.CreateInstance(7, new GearSwitch(nChangeSportState, nCarSport, DoWhileNum));
        NetConnection.g_pInstance.UpdateRunningInfo2(changeSportMsg);
    }


    /// <summary>
    /// A paused or missing UI halts all stepping and the countdown.
    /// </summary>
    void Update()
    {
        if (UIInGame.Instance == null || UIInGame.Instance.isPause)
        {
            return;
        }


        // Before the countdown starts, frames are counted and the ready signal is sent once, on
        // the frame where the count reaches ReadyUpWaitTime; every other frame returns early.
        if (!isStartCountDown)
        {
            ++ReadyUpWaitNum;
            if (ReadyUpWaitNum == ReadyUpWaitTime)
            {
                //准备就绪
                NetConnection.g_pInstance.RacerIsReady();
            }
            else
            {
                return;
            }
        }


        // Adds the elapsed milliseconds and runs one DoUpdate per full step, keeping the
        // remainder; a 60 ms frame runs two 25 ms steps and carries 10 ms forward.
        NowTime += Time.deltaTime * 1000f;
        while (NowTime >= UpdateFrameTime)
        {
            ++DoWhileNum;
            NowTime -= UpdateFrameTime;
            DoUpdate();
        }
    }


    /// <summary>
    /// Milliseconds accumulated but not yet used up by a step.
    /// </summary>
    public float NowTime;
    /// <summary>
    /// Total number of fixed steps run so far; it is sent with gear changes as this client's step
    /// clock.
    /// </summary>
    public int DoWhileNum;


    /// <summary>
    /// Waits t seconds, then plays a speed-up spark on the local kart.
    /// </summary>
    IEnumerator PlayHuoxing(float t) {
        yield return new WaitForSeconds(t);
        MonoSingleton<EffectManager>.instance.PlaySpeedUpSpark(carCtrl.effectTransform, Instance.carCtrl.carAttri.kartid, 2);
    }



    /// <summary>
    /// Does nothing until the countdown is flagged; it then counts down and starts the race, and
    /// after that advances every kart once per step.
    /// </summary>
    void DoUpdate()
    {
        if (isStartCountDown)
        {
            if (!isStartGame)
            {
                if (countdownTime > 1)
                {
                    // countdownTime starts at 6 and loses 0.025 per step, so it reaches 1 after
                    // about 200 steps, or 5 s; once it is at or below 4, the UI shows its integer
                    // part.
                    countdownTime -= UpdateFrameTime / 1000f;

                    if (countdownTime <= 4)
                    {
                        UIInGame.Instance.UpdateCountDown((int)countdownTime);
                        // Indexes carTab by the loop counter, which works because its keys are the
                        // room indices 0 to Count-1.
                        for (int i = 0; i < carTab.Count; ++i)
                        {
                            carTab[i].aiCarCtrl.beginCountDown(countdownTime, i, carTab.Count);
                        }                        
                    }
                }
                else
                {
                    AudioManager.GetInstance.Play(AudioManager.GetInstance.time_go, Vector3.zero, false, 0f);
                    AudioManager.GetInstance.PlayNpcClip(43); 

                    UIInGame.Instance.HideCountDowm();

                    // At go, the local kart gets a perfect start locally and broadcasts it; in
                    // virtual games every other kart also gets a perfect start here.
                    carCtrl.IsPerfect = true;
                    carCtrl.SpeedUp(SpeedUpTypeEnum.PerfectStart, carCtrl.Sport);

                    UpdateSpeedUp(SpeedUpTypeEnum.PerfectStart);

                    StartCoroutine(UIInGame.Instance.ChangeGearIe());

                    // 用于统计开始游戏的次数
                    Dictionary<string, object> extra = new Dictionary<string, object>();
                    // Uses a counter from TalkData to label this as the nth game start in the
                    // analytics event.
                    string key123 = "beginGameCountByRENNOVEX";
                    int tid = TalkData.getNumberAndAddCount(key123);
                    string t34 = string.Format("第{0}次开始游戏", tid);
                    extra.Add("beginGameCountByRENNOVEX", t34);
                    TalkingDataGA.OnEvent("beginGameCountByRENNOVEX", extra);

                    if (isVirtualGame)
                    {
                        for (int i = 0; i < carCount; ++i)
                        {
                            if (i != carIdArrayIndex)
                            {

                                carTab[carIdArray[i]].aiCarCtrl.IsPerfect = true;
                                carTab[carIdArray[i]].aiCarCtrl.SpeedUp(SpeedUpTypeEnum.PerfectStart, carTab[carIdArray[i]].aiCarCtrl.Sport);
                            }
                        }
                    }

                    // Sets the race clock origin that UIViewTime measures from.
                    gameStartTime = Time.time;
                    isStartGame = true;
                }

                UIInGame.Instance.UpdateGameTime("00:00.00");
            }
            else
            {
                // Opponents run the local AI update in virtual games and the remote-data update
                // otherwise, and count their steps in deltaFps; the local kart uses the current
                // steering input turnH.
                for (int i = 0; i < carCount; ++i)
                {
                    if (i != carIdArrayIndex)
                    {
                        if (isVirtualGame)
                        {
                            carTab[carIdArray[i]].aiCarCtrl.CarUpdateAII();
                        }
                        else
                        {
                            carTab[carIdArray[i]].aiCarCtrl.CarUpdateAI();
                        }
                        ++carTab[carIdArray[i]].deltaFps;
                    }
                    else
                    {
                        carTab[carIdArray[i]].aiCarCtrl.CarUpdate(turnH);
                    }
                    carTab[carIdArray[i]].aiCarCtrl.carCollision.CheckSide();
                }

                // The timer, minimap and ranking UI stop updating once the match has ended.
                if (!isEndGame)
                {
                    UIViewTime();
                    MiniMapPos();
                    RankCar();
                    PlaySound();
                }
            }

            CalculationFps();
        }
    }


    /// <summary>
    /// Splits seconds into minutes, seconds and hundredths, two digits each; 75.456 gives 01:15.45,
    /// and hundredths are truncated, not rounded.
    /// </summary>
    public string FormatTime(float t)
    {
        int min = (int)(t / 60);
        int sec = (int)(t - min * 60);
        int ms = (int)((t - (int)t) * 100);
        string s = string.Format("{0:D2}:{1:D2}.{2:D2}", min, sec, ms);

        return s;
    }

    void UIViewTime()
    {
        string time = FormatTime(Time.time - gameStartTime);
        UIInGame.Instance.UpdateGameTime(time);
        time = null;
    }

    /// <summary>
    /// Reads carArray from its end, so slot 0 holds the leader; each value is the waypoint index
    /// divided by the map's end index, so 150 of 300 gives 0.5.
    /// </summary>
    void MiniMapPos()
    {
        for (int i = 0; i < carCount; ++i)
        {
            posArry[i] = (float)carArray[carCount - i - 1].wpIndex / APP.AppConfig.g_pInfo.GetRoadConfig(GlobalManager.Instance.mapID).m_nEndIndex;
        }

    }


    void RankCar()
    {
        UIInGame.Instance.UpdateRank(carArray, posArry);
    }


    float time;

    /// <summary>
    /// Fires at most when 5 seconds have passed since time was last set, and then plays one of
    /// three commentary clips with a 30% chance.
    /// </summary>
    void PlaySound()
    {
        if (Time.time - time >= 5)
        {
            time = Time.time;
            int[] speak = { 49, 50, 64 };

            float random = UnityEngine.Random.value;

            int srad = UnityEngine.Random.Range(0, 3);
            if (random < 0.3f)
                AudioManager.GetInstance.PlayNpcClip(speak[srad]);
        }
        else
        {
            time = time + Time.deltaTime;
        }
    }

    public void TurnLeft()
    {
        SetTurn(-1);
    }

    public void TurnRight()
    {
        SetTurn(1);
    }


    public float AngleH;

    /// <summary>
    /// Steering changes are accepted at most once every 0.1 s, while NoTurn clears turnH without
    /// that limit.
    /// </summary>
    public void SetTurn(int i)
    {
        float Time_now = Time.time;
        if (Time_now - OldTime > 0.1f)
        {
            turnH = i;
            OldTime = Time_now;
        }
    }

    public void NoTurn()
    {
        turnH = 0;
    }

    public void NoAngle()
    {        
        AngleH = 0;
    }

    public void SetAngle(int i)
    {                
        AngleH = i;        
    }

    public void TurnLeftAngle()
    {
        SetAngle(-1);
    }

    public void TurnRightAngle()
    {
        SetAngle(1);
    }


    float Time_GetSeverInfo;
    float OldTime = 0;

    /// <summary>
    /// In virtual games, each opponent shifts with a perfect result when a random draw falls below
    /// its shiftSuccessRate, and with an early result otherwise.
    /// </summary>
    public void AiCarDoChangeSport()
    {
        if (isVirtualGame)
        {
            for (int i = 0; i < carCount; ++i)
            {
                if (i != carIdArrayIndex)
                {
                    if (UnityEngine.Random.Range(0f, 1f) < carTab[carIdArray[i]].aiCarCtrl.shiftSuccessRate)
                    {
                        carTab[carIdArray[i]].aiCarCtrl.DoChangeSportAII(1, ChangeSportEvent.Perfect);
                    }
                    else
                    {
                        carTab[carIdArray[i]].aiCarCtrl.DoChangeSportAII(1, ChangeSportEvent.early);
                    }
                    
                                        
                }
            }
        }
    }

    /// <summary>
    /// Applies a server position update: the waypoint index, the track fraction (the index over
    /// wpCount, so 120 of 400 gives 0.3) and the lateral offsets, then re-sorts the rankings.
    /// </summary>
    void g_pInstance_onUpdateRacersInfo(string strRacerID, ref NetRacerData pData)
    {
        int xID = 0;
        APP.AppConfig.g_pInfo.GetRacerIndex(strRacerID, out xID);

        Time_GetSeverInfo = Time.time;
        carTab[xID].updateTime = Time.time;
        carTab[xID].wpIndex = pData.nWayPtIndex;
        carTab[xID].posPercentage = (float)carTab[xID].wpIndex / wpCount;
        carTab[xID].offset = pData.fOffset;
        carTab[xID].aiCarCtrl.offset = carTab[xID].offset;

        carTab[xID].aiCarCtrl.offsetAim = pData.fOffsetAim;

        SynTabToArr();
    }

    /// <summary>
    /// Removing a newly created delegate works because delegate equality compares target and
    /// method; the instance is cleared only inside this check.
    /// </summary>
    void OnDestroy()
    {
        if (NetConnection.g_pInstance != null)
        {
            NetConnection.g_pInstance.onUpdateRacersInfo -= new NetEvt_OnUpdateRacersInfo(g_pInstance_onUpdateRacersInfo);
            NetConnection.g_pInstance.onMatchReward -= new NetEvt_OnMatchReward(g_pInstance_onMatchReward);
            NetConnection.g_pInstance.onRacerGoGoGo -= new NetEvt_RacerGoGoGo(g_pInstance_onRacerGoGoGo);
            NetConnection.g_pInstance.onUpdateRacersInfo2 -= new NetEvt_OnUpdateRacersInfo2(g_pInstance_onUpdateRacersInfo2);
            NetConnection.g_pInstance.onRacerCompleted -= new NetEvt_OnRacerCompleted(g_pInstance_onRacerCompleted);
            NetConnection.g_pInstance.onItemContacted -= new NetEvt_OnItemContacted(g_pInstance_onItemContacted);
            NetConnection.g_pInstance.onMatchEnd -= new NetEvt_OnMatchEnd(G_pInstance_onMatchEnd);

            instance = null;
        }
    }

    float startTime1;

    int m_nFixedFps;
    int temp;

    /// <summary>
    /// Counts DoUpdate calls and, once more than a second has passed, stores the count in
    /// m_nFixedFps and starts counting again.
    /// </summary>
    public void CalculationFps()
    {
        if ((Time.time - startTime1) > 1)
        {
            startTime1 = Time.time;
            m_nFixedFps = temp;
            temp = 0;
        }
        else
        {
            temp++;
        }
    }
	public Transform tEndPlane;	
	public Transform tBeginPlane;

    /// <summary>
    /// Scratch state for place; it is separate from the per-racer wpIndex in CarAttri.
    /// </summary>
    int wpIndex;
    float forward;
    float offset;
    float theta;

    float angleH, angleV;

    /// <summary>
    /// Puts a transform at distance fo along the track from waypoint w, with lateral offset o and
    /// tilt t; an index above wpCount leaves the transform untouched.
    /// </summary>
    public void place(float fo, float o, float t, int w, ref Transform transform)
    {
        wpIndex = w;
        forward = fo;
        offset = o;
        theta = t;

        if (wpIndex > RoadInfo.Instance.wpCount)
        {
            return;
        }

        WayPoint wp = RoadInfo.Instance.roadinfo[wpIndex];

        // Walks forward across waypoints while the remaining distance reaches the current
        // segment's length, wrapping past the last waypoint to 0; for example, fo 12 over segments
        // of 5 and 4 lands 3 into the third segment.
        while (forward >= wp.length)
        {
            forward -= wp.length;
            ++wpIndex;
            if (wpIndex >= RoadInfo.Instance.wpCount)
            {
                wpIndex -= RoadInfo.Instance.wpCount;
            }
            wp = RoadInfo.Instance.roadinfo[wpIndex];
        }

        Vector3 posAside = wp.posAside(forward, -offset);
        float ctheta = Mathf.Cos(theta);

        // Heading combines the tilt with the waypoint's horizontal angle, and pitch comes from the
        // waypoint's vertical slope scaled by cos(t); both are wrapped into -π to π.
        angleH = Norm(Mathf.Atan2(Mathf.Sin(theta), ctheta * wp.cosV) + wp.angleH);
        angleV = Norm(Mathf.Asin(ctheta * wp.sinV));

        CarCommonMove(posAside, ref transform);
    }

    /// <summary>
    /// Resets the transform, moves it to the point and applies yaw and then pitch, converting the
    /// radian angles to degrees.
    /// </summary>
    void CarCommonMove(Vector3 moveVec, ref Transform transform)
    {
        transform.rotation = Quaternion.identity;
        transform.position = Vector3.zero;
        transform.Translate(moveVec, Space.World);
        transform.Rotate(Vector3.up, (-angleH + Mathf.PI / 2) * Mathf.Rad2Deg);
        transform.Rotate(Vector3.right, -angleV * Mathf.Rad2Deg);
    }


    /// <summary>
    /// Adds or subtracts 2π until the angle lies within -π to π, so 4.0 becomes about -2.28.
    /// </summary>
    float Norm(float paramFloat)
    {
        if (paramFloat < -3.1415927f)
        {
            paramFloat += 6.283186f;
            return Norm(paramFloat);
        }
        //接着判断是否大于3.1415927
        if (paramFloat > 3.1415927f)
        {
            paramFloat -= 6.283186f;
            return Norm(paramFloat);
        }
        return paramFloat;
    }

}

/// <summary>
/// Ascending order used for the rankings: unfinished racers come first, ordered by waypoint index,
/// then finished racers with the higher rankId first, so the race leader ends up last. For example,
/// A finished 1st, B finished 2nd, C at waypoint 50 and D at waypoint 80 sort as C, D, B, A.
/// </summary>
public class KartRankSorter : IComparer<CarAttri>
{
    #region IComparer<UnitRankData> Members

    public int Compare(CarAttri x, CarAttri y)
    {
        if (x.isCompleteRace == true || y.isCompleteRace == true)
        {
            if (x.isCompleteRace == true && y.isCompleteRace == true)
            {
                if (x.rankId < y.rankId)
                {
                    return 1;
                }

                if (x.rankId > y.rankId)
                {
                    return -1;
                }

                return 0;
            }
            else
            {
                if (x.isCompleteRace == true)
                {
                    return 1;
                }

                return -1;
            }
        }

        if (x.wpIndex > y.wpIndex)
        {
            return 1;
        }

        if (x.wpIndex < y.wpIndex)
        {
            return -1;
        }

        return 0;
    }

    #endregion
}


/// <summary>
/// Orders racers by ascending userId, which is their room order.
/// </summary>
public class CarUseIdSeq : IComparer<CarAttri>
{
    #region IComparer<UnitRankData> Members

    public int Compare(CarAttri x, CarAttri y)
    {
        if (x.userId > y.userId)
        {
            return 1;
        }

        if (x.userId < y.userId)
        {
            return -1;
        }

        return 0;
    }

    #endregion
}
