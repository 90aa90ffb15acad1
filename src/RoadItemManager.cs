/*
 * Builds the track's pickups and obstacles from the current road configuration, and relays item
 * and skill events between the local game, the network and the pooled objects. Init walks each
 * item type, fetches its placement list and hands it to InitItem. InitItem looks up a layout rule
 * and start lane in the type tables, expands them through GetItemPositionAndOffset into per-piece
 * waypoints and lanes, and spawns each piece with RealInitItem. Spawned items are indexed by
 * generated id and by waypoint, and their positions are also recorded for AI cars. The skill
 * methods send messages through NetConnection and queue effects on DelayManager, sharing the index
 * counter used for item ids.
 */
using UnityEngine;
using System.Collections.Generic;
using APP;

public class RoadItemManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance is null until this component has awoken.
    /// </summary>
    private static RoadItemManager instance;

    static public RoadItemManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }
    #region 定义变量
    /// <summary>
    /// Maps each generated item id to its transform; ReceiveBroadCast and the pickup handlers look
    /// items up here.
    /// </summary>
    public Dictionary<long, Transform> roadItemDict = new Dictionary<long, Transform>();
    /// <summary>
    /// Every spawned piece, listed under the waypoint index it was placed at.
    /// </summary>
    public Dictionary<int, List<Transform>> roadItemWpIndexDict = new Dictionary<int, List<Transform>>();
    // 方便使用object pool
    [HideInInspector]
    public int index = 0;
    /// <summary>
    /// Holds the id of the most recently placed item; index above is a running counter shared by
    /// item placement and every skill id, so each GetID or GetIDWithUser call gets a fresh index.
    /// </summary>
    [HideInInspector]
    public long itemID = 0;
    /// <summary>
    /// Three lanes of 1.56 units each; GetOffset and GetIntOffset convert between lane numbers and
    /// lateral distances with these two values.
    /// </summary>
    private int turnelNum = 3;
    private float turnelWidth = 1.56f;
    RoadInfo roadinfo = RoadInfo.Instance;
    Transform playerTrans;

	/// <summary>
	/// Piece positions keyed by waypoint index, each with its metric offset and gain type; replaced
	/// with a new dictionary on every Init.
	/// </summary>
	public Dictionary<int, List<RoadItemInfoForAIICar>> allItemPlaceInfo;


    //itemStyle,startOffset,fowardRo,rightRo
    int[,] itemStyle = new int[,] { 
                                     { 2, 2, 3, 7, 7, 8, 8 }, 
                                     { 4, 4, 4, 10, 10, 9, 9 },
									 { 4, 4, 4, 10, 10, 9, 9 },
                                     { 1, 1, 1, 6,6,6,6},
                                     { 1, 1, 1, 1,1,2,2},
                                     { 1, 1, 11,11,8,7,7},
									    { 0, 0, 0, 0, 0, 0,0},
									    { 4, 4, 4, 4, 4, 4,4}
                                    };
    /// <summary>
    /// Both tables have one row per RItemType value and one column per placement Data value minus
    /// one (Data 1 to 7); itemStyle gives the ItemRule, and this table gives the starting lane
    /// passed to GetItemPositionAndOffset.
    /// </summary>
    int[,] startOffset = new int[,] { 
                                        { 1, 0, 2, 1, 2, -1,-1 }, 
                                        { 2, 1, 0, 1, 0, 2, 1 } ,
                                        { 2, 1, 0, 1, 0, 2, 1 } ,
                                        {2,-2,0,1,0,-1,-2},
                                        {2, 1, 0, -1, -1, 2, 1},
                                        {1, -1, 1, 0, -1, 1, -1},
                                        { 2, 1, 0, -1, -2, -2, 2},
                                        { 2, 1, 0, 2, 1, 0, 2}
                                    };
    /// <summary>
    /// Per-type rotation about local z, rotation about local x and lift along local z, in degrees
    /// and units; like prefabName, these are indexed by the RItemType value that Init loops over.
    /// </summary>
    int[] fowardRo = new int[] { 90, 90, 90, 90, 90, 0, 180, 90 };
    int[] rightRo = new int[] { -90, -90, -90, -90, -90, 0, -90, -90 };
    float[] upDis = new float[] { 0.14f, 0.6f, 0.52f, 0.3f, 0.3f, 0.5f, 0.26f, 0.52f };
	string[] prefabName = new string[] { "jiasudai", "danqiping", "roadbox","luzhui", "zhalan" ,string.Empty ,string.Empty,"Lottery"};
	CarAttri[] cars;
    #endregion
	public Transform PlayerTransform
	{
		get{ return playerTrans;}
	}
    public void Init()
    {
		// Only the AI placement map is recreated here; roadItemDict and roadItemWpIndexDict keep
		// whatever they already hold.
		allItemPlaceInfo = new Dictionary<int, List<RoadItemInfoForAIICar>> ();
		cars = InGameCtrl.Instance.carArray;
		playerTrans = InGameCtrl.Instance.carCtrl.effectTransform;
        APP.RoadConfig currentRoadCfg = APP.AppConfig.g_pInfo.pCurrentRoom.pCurrentRoad;
        // The layout variant is checked against each type's count and falls back to 0; since n is
        // not restored, once it falls back, every later type also uses variant 0.
        int n = GlobalManager.Instance.itemID;

        if (currentRoadCfg != null)
        {
            for (int m = 0; m < prefabName.Length; m++)
            {
                APP.RItemType tempType = (APP.RItemType)m;
                if (n < 0 || n >= currentRoadCfg.GetItemCount(tempType))
                {
                    n = 0;
                }

                APP.RoadItemInfo[] tempPItem = currentRoadCfg.GetItemPlacementCfg(tempType, n);
                if (tempPItem == null)
                {
                    continue;
                }
                // The first three types are recorded for AI cars with gain type 1, and the rest
                // with -1.
                int type = 0;
                    if(m < 3)
                    {
                        type = 1;
                    } else
                    {
                        type = -1;
                    }

                InitItem(tempPItem,tempType, prefabName[m], fowardRo[m],upDis[m],type,rightRo[m]);
            }
           
        }
    }

	private void InitItem(APP.RoadItemInfo[] pItem, APP.RItemType type,string prefabname, int forwardRo, float updis,int gainType,int rightRo)
    {
        if (pItem != null)
        {
            for (int i = 0; i < pItem.Length; i++)
            {

               // Data is 1-based and picks the table column; Position is the base waypoint for the
               // whole group.
               int _ItemNumIndex = pItem[i].Data-1;
				int _stNum ;
				int[] wpindexadd;
				int[] offset;
                float[] forwardp;


                // Start lane and layout rule for this type and column; e.g. Horizontal4 from lane
                // 2 expands to four pieces at lanes 2, 1, 0 and -1 on the base waypoint.
                int _startIndex = startOffset[(int)type, _ItemNumIndex];
                ItemRule _ItemStyle = (ItemRule)itemStyle[(int)type, _ItemNumIndex];
                //LeftLean横向四个时， 2为center，1，0靠外， Horizontal4横排四个时，取 2为center，1靠外。
                //垂直的 2为center，-1靠外
                //LeftLean[2,( 1, -1, -2, -3 )], Horizontal4[2, ( 1, 0, -1, -2 )], Vettical[2, ( -1 )] 

                GetItemPositionAndOffset(_ItemStyle, _startIndex, out wpindexadd, out offset, out _stNum, out forwardp, type);

               // For each piece: spawn it, then record its waypoint and metric offset for AI cars,
               // appending to the list when that waypoint already has entries.
               for (int j = 0; j < _stNum; j++) {


					// Lean and vertical rules add negative or positive waypoint deltas, so pieces
					// can land before or after Position.
					int _wpindex = pItem[i].Position  + wpindexadd [j];

					// Passes 60000 as the id base and the piece number j, which RealInitItem uses
					// to choose lottery variants.
					RealInitItem (prefabname, _wpindex, offset [j], 60000, rightRo, forwardRo, updis, forwardp [j], _startIndex, j, type);

					RoadItemInfoForAIICar rifac = new RoadItemInfoForAIICar (_wpindex, GetOffset(offset [j]), gainType);
					if (allItemPlaceInfo.ContainsKey (_wpindex)) {
						allItemPlaceInfo [_wpindex].Add (rifac);
					} else {
						List<RoadItemInfoForAIICar> riList = new List<RoadItemInfoForAIICar> ();
						riList.Add (rifac);
						allItemPlaceInfo.Add (_wpindex, riList);
					}
				}
              
            }
        }



    }
    /// <summary>
    /// 实际初始化道具
    /// </summary>
    /// <param name="wpindex">Wp index.</param>
    /// <param name="offset">Offset.</param>
    /// <param name="itemid">Itemid.</param>
    private void RealInitItem(string name, int wpindex, int offset, int itemid,int rightRo,int forwardRo,float upPos,float forward,int _startIndex,int itemNumIndex,APP.RItemType pItemType)
    {
        // A null spawn skips the piece entirely, so it gets no id and no dictionary entry.
        Transform itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(name);
        if (itemTrans == null)
        {
            return;
        }

        string _name = name;
        // Lottery pieces swap the first spawned object for a variant: the base name, or the base
        // name with suffix 1 or 2, chosen by start lane and piece number; e.g. start lane 2 with
        // piece 0 spawns the suffix 2 variant.
        if (pItemType == APP.RItemType.Lottery)
        {
            MonoSingleton<MyPoolManager>.instance.Despawn(itemTrans);
            if (_startIndex == 2)           // 俯视图 2为center，1，0靠外，
            {
                switch (itemNumIndex)
                {
                    case 0:    
                        {
                            
                            itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(_name + "2");
                        }
                        break;
                    case 1:
                        {
                            itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(name);
                        }
                        break;
                    case 2:    
                        {
                        
                            itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(_name + "1");
                        }
                        break;
                   case 3:
                        {
                            itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(name);
                        }
                        break;
                    default:
                        itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(name);
                        break;
                }

            }
            else if (_startIndex == 1)      // 俯视图2为center，1靠外，
            {
                switch (itemNumIndex)
                {
                    case 0:
                        {
                            itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(_name);
                        }
                        break;
                    case 1:
                        {
                            itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(_name);
                        }
                        break;
                    case 2:
                        {

                            itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(_name + "1");
                        }
                        break;
                    case 3:
                        {
                            itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(_name + "2");
                        }
                        break;
                    default:
                        itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(name);
                        break;
                     
                }
            }
            else
            {
                switch (itemNumIndex)
                {
                    case 0:
                        {

                            itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(_name + "1");
                        }
                        break;
                    case 1:
                        {
                            itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(_name);
                        }
                        break;
                    case 2:
                        {

                            itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(_name);
                        }
                        break;
                    case 3:
                        {

                            itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(_name + "2");
                        }
                        break;
                    default:
                        itemTrans = MonoSingleton<MyPoolManager>.instance.Spawn(name);
                        break;
                 
                }
            }
        }


        RoadItem temporayScript = itemTrans.GetComponent<RoadItem>();
        // index is incremented after this, so the next GetID call uses a different index;
        // Dictionary.Add throws if an id repeats.
        itemID = GlobalItemID.GetID(index, itemid);
        // _name keeps the id as text, while the GameObject name is set to the prefab name.
        temporayScript._name = itemID.ToString();
        temporayScript.name = name;
        roadItemDict.Add(itemID, itemTrans);
        if (roadItemWpIndexDict.ContainsKey(wpindex))
        {
            roadItemWpIndexDict[wpindex].Add(itemTrans);
        } else
        {
            List<Transform> tempWaypointList = new List<Transform>();
            tempWaypointList.Add(itemTrans);
            roadItemWpIndexDict.Add(wpindex, tempWaypointList);
        }
        index++;
        temporayScript.Init();
        // Placed with theta 0 along the road, then turned and lifted in local space by the
        // per-type values; the order matters because the lift follows the rotated z axis.
        temporayScript.place(forward, GetOffset(offset), 0, wpindex);
        itemTrans.Rotate(Vector3.right, rightRo, Space.Self);
        itemTrans.Rotate(Vector3.forward, forwardRo, Space.Self);
        itemTrans.Translate(0, 0, upPos, Space.Self);
        itemTrans.localScale = Vector3.one;
    }

    public void DestoryALLItem()
    {
        // Returns every live item to the pool; both dictionaries keep their entries.
        if (roadItemDict != null)
        {
            foreach (KeyValuePair<long, Transform> dit in roadItemDict)
            {
                if (dit.Value != null)
                {
                    MonoSingleton<MyPoolManager>.instance.Despawn(dit.Value);
                }
            }
        }
    }

    public void BroadCastCollision(long itemid, int id)
    {
        // Announces to the network that car id picked up item itemid, as a crash event.
        NetConnection.g_pInstance.UpdateRunningInfo2(RacingMsg.CreateInstance<CarEvt_Pickup>((int)CarEvt_ID.evt_ID_Crashed, new CarEvt_Pickup(itemid, id)));
    }

    public void ReceiveBroadCast(CarEvt_Pickup pContent)
    {
        // Indexes directly, so an id not in roadItemDict throws KeyNotFoundException.
        roadItemDict[pContent.itemid].GetComponent<RoadItem>().BeHittedByOther(pContent.carid);
    }

    public void ReceiveSkillBroadCast(SkillInfo pContent, Transform transform)
    {
        // Skill ids 0, 1, 2 and 4 route to the rocket, shield, smoke and hurrican handlers, and
        // any other id is ignored; only the smoke handler uses the given transform.
        switch (pContent.nSkillID)
        {
            case 0:
                OtherFireRocket(pContent.frame, pContent.racerid, pContent.itemId, pContent.nWayPtIndex, pContent.offset,pContent.targetid);
                break;
            case 1:
                OtherUseShield(pContent.frame, pContent.racerid, pContent.itemId, pContent.nWayPtIndex, pContent.offset);
                break;
            case 2:
                OtherUseSmokeBomb(pContent.frame, pContent.racerid, pContent.itemId, pContent.nWayPtIndex, pContent.offset, transform);
                break;
            case 4:
                OtherUseHurrican(pContent.frame, pContent.racerid, pContent.itemId, pContent.nWayPtIndex, pContent.offset);
                break;
        }
    }

    /// <summary>
    /// 针对单机拾取道具
    /// </summary>
    public void BroadCastCollisionSigleton(long itemid, int id, PropType type, int wpPos)
    {
        // Sends the server only the item id, type and waypoint; the car id is not passed on.
        NetConnection.g_pInstance.NotifySrvContactItem(itemid, (int)type, wpPos);
    }

    /// <summary>
    /// 针对单机拾取道具
    /// </summary>
    /// <param name="uuId">Uu identifier.</param>
    /// <param name="nRacerID">N racer I.</param>
    public void ReceiveBroadCastSigleton(long uuId, int nRacerID)
    {
        // A pickup by the local racer calls BeHitted, and one by anyone else calls
        // BeHittedByOther; a missing or destroyed entry is ignored, and the RoadItem may sit on a
        // child object.
        if (nRacerID == InGameCtrl.Instance.myRacerID)
        {
            Transform tempTransform;
            if (roadItemDict.TryGetValue(uuId, out tempTransform))
            {
                if (tempTransform == null)
                {
                    return;
                }
                RoadItem tempRoadItem = tempTransform.GetComponent<RoadItem>();
                if (tempRoadItem == null)
                {
                    tempRoadItem = tempTransform.GetComponentInChildren<RoadItem>();
                }
                if (tempRoadItem != null)
                {
                    tempRoadItem.BeHitted();
                }
            }
        }
        else
        {
            Transform tempTransform;
            if (roadItemDict.TryGetValue(uuId, out tempTransform))
            {
                if (tempTransform == null)
                {
                    return;
                }
                RoadItem tempRoadItem = tempTransform.GetComponent<RoadItem>();
                if (tempRoadItem == null)
                {
                    tempRoadItem = tempTransform.GetComponentInChildren<RoadItem>();
                }
                if (tempRoadItem != null)
                {
                    tempRoadItem.BeHittedByOther(nRacerID);
                }
            }
        }
    }

    public void FireRocket()
    {
        int frame = InGameCtrl.Instance.DoWhileNum;
        // Walks the car array from the last entry down to index 1, firing one rocket at each car
        // until it reaches the local racer; e.g. with four cars and the local racer at index 1,
        // cars 3 and 2 are targeted.
        for (int i = InGameCtrl.Instance.carArray.Length - 1; i > 0; i--)
        {
            CarAttri targetCar = InGameCtrl.Instance.carArray[i];
            if (targetCar.userId != InGameCtrl.Instance.myRacerID)
            {
                long itemid = GlobalItemID.GetIDWithUser(index, 10000);
                index++;
                CarCtrl targetCtrl = targetCar.aiCarCtrl;
                int wp = InGameCtrl.Instance.carCtrl.wpIndex;
                // The rocket starts from the local car's waypoint but uses the target's lane,
                // converted to a lane number.
                int offset = GetIntOffset(targetCtrl.offset);
                int racerid = targetCar.userId;
                NetConnection.g_pInstance.UpdateRunningInfo2(RacingMsg.CreateInstance<SkillInfo>((int)CarEvt_ID.evt_ID_Skill, new SkillInfo(frame, racerid, (int)Skill_ID.Skill_Rocket, itemid, wp, offset, 0)));
                // Queued locally at frame 0, with the same itemid as the broadcast message.
                DelayManager.Instance.AddToSequenceFrame(0, PropType.Rocket, itemid, racerid, wp, offset);
            }
            else
            {
                // When the local racer is the last entry, nothing is fired and only the launch
                // effect plays.
                if (i == InGameCtrl.Instance.carArray.Length - 1)
                {
                    MonoSingleton<EffectManager>.instance.PlayFireRocket(InGameCtrl.Instance.carCtrl.effectTransform, 1f);
                }
                break;
            }
        }
    }

    public void OtherFireRocket(int frame, int racerid, long itemid, int wp, int offset, int tarid = 0)
    {
        DelayManager.Instance.AddToSequenceFrame(frame, PropType.Rocket, itemid, racerid, wp, offset);
    }

    public void InitRocket(int racerid, int wp, int off, long itemid)
    {
        Transform itempos = MonoSingleton<MyPoolManager>.instance.Spawn("daodan");
		// Rocket.Fire receives the lane before the waypoint, the reverse of this method's
		// parameters.
		itempos.transform.GetComponentInChildren<Rocket> ().Fire(off,wp,racerid,itemid);
    }


    public void UseShield()
    {
        int racerid = InGameCtrl.Instance.myRacerID;
		int frame = InGameCtrl.Instance.DoWhileNum;
		// Post-increment: the id uses the current index and the counter moves on, keeping later
		// ids distinct.
		long itemid = GlobalItemID.GetIDWithUser(index++, 60000);
		NetConnection.g_pInstance.UpdateRunningInfo2(RacingMsg.CreateInstance<SkillInfo>((int)CarEvt_ID.evt_ID_Skill, new SkillInfo(frame, racerid, (int)Skill_ID.Skill_Shield, itemid, 0, 0, 0)));

        // Queued locally with the same frame and id that were broadcast.
        DelayManager.Instance.AddToSequenceFrame(frame, PropType.Shield, itemid, racerid, 0, 0);
    }

    public void OtherUseShield(int frame, int racerid, long itemid, int wp, int offset)
    {
        DelayManager.Instance.AddToSequenceFrame(frame, PropType.Shield,itemid, racerid, wp, offset);
    }
		
    public void UseSmokeBomb(bool isAI = false)
    {
		int frame = InGameCtrl.Instance.DoWhileNum;
		long itemid = GlobalItemID.GetIDWithUser(index++, 60000);
		// Only broadcasts; no local queue entry is added here.
		NetConnection.g_pInstance.UpdateRunningInfo2(RacingMsg.CreateInstance<SkillInfo>((int)CarEvt_ID.evt_ID_Skill, new SkillInfo(frame, InGameCtrl.Instance.myRacerID, (int)Skill_ID.Skill_Fog, itemid, 0, 0, 0)));
    }

    public void OtherUseSmokeBomb(int frame, int racerid, long itemid, int wp, int offset, Transform smokeTransform)
    {
		
		// Plays an 8 second smoke effect on the given transform, then queues a timed entry
		// carrying the user's racer name from carTab.
		MonoSingleton<EffectManager>.instance.PlaySmokeEffect (smokeTransform, 8f);
		string racerName = InGameCtrl.Instance.carTab[racerid].userName;
	
        DelayManager.Instance.AddToSequenceTime(0, (int)PropType.Fog, racerName);
    }

    public void UseHurrican()
    {
        int racerid = InGameCtrl.Instance.myRacerID;
		int frame = InGameCtrl.Instance.DoWhileNum;
		long itemid = GlobalItemID.GetIDWithUser(index++, 20000);
		NetConnection.g_pInstance.UpdateRunningInfo2(RacingMsg.CreateInstance<SkillInfo>((int)CarEvt_ID.evt_ID_Skill, new SkillInfo(frame, racerid, (int)Skill_ID.Skill_Change, itemid, 0, 0, 0)));

        DelayManager.Instance.AddToSequenceFrame(frame, PropType.Hurrican, itemid, racerid, 0, 0);
    }
		
    public void OtherUseHurrican(int frame, int racerid, long itemid, int wp, int offset)
    {
        // The waypoint and offset from the message are dropped, and the entry gets 0 and 0.
        DelayManager.Instance.AddToSequenceFrame(frame, PropType.Hurrican, itemid, racerid, 0, 0);
    }

    public void InitHurrican(int racerid, int wp, int off1, long itemid)
    {
        Transform hurricantrans = MonoSingleton<MyPoolManager>.instance.Spawn("hurrican");
		hurricantrans.GetComponent<Hurrican> ().Fire (racerid,itemid);
    }

    //计算偏移量
    public float GetOffset(int n)
    {
        float _sectWidth = turnelWidth * turnelNum;//4.68
        float _turnelWidth = _sectWidth / turnelNum;
        // The section width divided by the lane count is turnelWidth again, so the result is 1.56
        // * n; lane -2 gives -3.12.
        float offset = _turnelWidth * n;
        return offset;
    }

    public int GetIntOffset(float offset)
    {
        // Inverse of GetOffset in buckets of turnelWidth: [0, 1.56) is 0, up to 3.12 is 1, up to
        // and including 4.68 is 2, and the mirror ranges down to -4.68 give -1 to -3; e.g. 2.0
        // maps to 1.
        if (offset >= 0 && offset < turnelWidth)
        {
            return 0;
        }
        else if (offset >= turnelWidth && offset < 2 * turnelWidth)
        {
            return 1;
        }
        else if (offset >= 2 * turnelWidth && offset <= 3 * turnelWidth)
        {
            return 2;
        }
        else if (offset < 0 && offset >= -1 * turnelWidth)
        {
            return -1;
        }
        else if (offset < -1 * turnelWidth && offset >= -2 * turnelWidth)
        {
            return -2;
        }
        else if (offset < -2 * turnelWidth && offset >= -3 * turnelWidth)
        {
            return -3;
        }

        // Anything beyond plus or minus 4.68 falls back to lane 0.
        return 0;
    }

	private void GetItemPositionAndOffset(ItemRule rule,int startIndex,out int[] wpindexadd,out int[] offset,out int num,out float[] forward,APP.RItemType type)
	{
		// Turns a layout rule into parallel arrays of waypoint deltas, lane numbers and forward
		// distances plus a piece count; InitItem reads only the first num entries.
		switch (rule)
		{
			// Horizontal rules keep every piece on the base waypoint, stepping one lane per piece,
			// or two per piece for the _1 variants.
			case ItemRule.Horizontal:
				wpindexadd = new int[1];
				offset = new int[] { startIndex };
				forward = new float[1];
				num = 1;
				break;
			case ItemRule.Horizontal2:
				wpindexadd = new int[2];
				offset = new int[] { startIndex, startIndex - 1 };
				forward = new float[2];
				num = 2;
				break;
			case ItemRule.Horizontal2_1:		//└┐
				wpindexadd = new int[2];
				offset = new int[] { startIndex, startIndex - 2 };
				forward = new float[2];
				num = 2;
				break;
			case ItemRule.Horizontal3_1:	//  └┐
                                        //		  └┐
				wpindexadd = new int[3];
				offset = new int[]{startIndex,startIndex - 2,startIndex - 4};
				forward = new float[3];
				num = 3;
				break;
			case ItemRule.Horizontal4:
				wpindexadd = new int[4];
				offset = new int[] { startIndex, startIndex - 1, startIndex - 2, startIndex - 3 };
				forward = new float[4];
				num = 4;
				break;
            // Vertical rules keep the lane and spread pieces along the road: by waypoint here, and
            // by 0.7 units within a single waypoint for Vettical6.
            case ItemRule.Vettical2://    │
                wpindexadd = new int[] { 0, 1 };
                offset = new int[] { startIndex, startIndex };
                forward = new float[4];
                num = 2;
                break;
			case ItemRule.Vettical6://    │
				wpindexadd = new int[6];
				offset = new int[]{startIndex,startIndex,startIndex,startIndex,startIndex,startIndex,startIndex,startIndex};
				forward = new float[]{0,0.7f,1.4f,2.1f,2.8f,3.5f};
				num = 6;
				break;

			// Lean rules step one lane per piece while moving one waypoint back (LeftLean) or
			// forward (RightLean), giving a diagonal line.
			case ItemRule.LeftLean2:
				wpindexadd = new int[] { 0, -1 };
				offset = new int[] { startIndex, startIndex  - 1};
				forward = new float[2];
				num = 2;
				break;
			case ItemRule.RightLean2:
				wpindexadd = new int[] { 0, 1 };
				offset = new int[] { startIndex, startIndex  - 1};
				forward = new float[2];
				num = 2;
				break;
			case ItemRule.LeftLean4:
				wpindexadd = new int[] { 0, -1,-2,-3 };
				offset = new int[] { startIndex, startIndex  - 1,startIndex  - 2,startIndex  - 3};
				forward = new float[4];
				num = 4;
				break;
			case ItemRule.RightLean4:
				wpindexadd = new int[] { 0, 1 ,2,3};
				offset = new int[] { startIndex, startIndex - 1 ,startIndex - 2,startIndex - 3};
				forward = new float[4];
				num = 4;
				break;
			// A 2 by 2 block: lanes startIndex and startIndex - 2, on the base waypoint and on the
			// next one.
			case ItemRule.Vettical4:
				wpindexadd = new int[] { 0, 0,1,1};
				offset = new int[] { startIndex, startIndex - 2 ,startIndex, startIndex - 2};
				forward = new float[4];
				num = 4;
				break;	
			// Unknown rules yield a count of 0, so InitItem spawns nothing for that entry.
			default:
				wpindexadd = new int[1];
				offset = new int[1];
				forward = new float[1];
				num = 0;
				break;
		}
	}
}
