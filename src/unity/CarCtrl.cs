/*
 * Moves one kart along a waypoint track and keeps its speed, lane, boosts, slowdowns and gear in
 * step with the race. Each frame a per-kind update runs: CarUpdate for the local player, and
 * CarUpdateAI or CarUpdateAII for computer cars. It steers by moving a target lateral offset,
 * raises speed toward the current gear's cap, then turns forward distance along the current
 * waypoint segment into a world position and rotation. Boosts and slowdowns are timed states
 * started by SpeedUp and SpeedDown and advanced by BoostMove inside every move; gear-ups are
 * queued as frame numbers and applied when InGameCtrl's frame counter reaches them. Init must run
 * first, because it builds the per-gear speed and time tables and, for AI cars, a random
 * waypoint-to-action schedule. Raycasts handle ground height, boost strips and side contact with
 * other cars, and progress and finish are sent through NetConnection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityStandardAssets.Cameras;
using APP;
using TinyFrameWork;

/// <summary>
/// Kinds of speed-up. The value picks the start parameters in SpeedUp and the extra forward
/// distance added each frame in BoostMove.
/// </summary>
public enum SpeedUpTypeEnum
{
    BoostBlock = 0,//加速方块
    Nitrogen = 1,//氮气
    Prop = 2,//道具 
    BoostSkill = 3,//加速技能
    ChangeGear = 4,//换挡
    ChangeGear_isReach = 5,//换挡到达
    PerfectStart = 6,//完美起步
}
/// <summary>
/// Has no Unity Update callback of its own; Init and the CarUpdate* methods are driven from
/// outside.
/// </summary>
public class CarCtrl : MonoBehaviour
{
    //变换档位时，不同质量的轮胎成功的概率
    public float shiftSuccessRate = 1f;
    /// <summary>
    /// Last kind passed to SpeedUp. BoostMove reads it every frame to pick the forward bonus, and
    /// ShowGuidePerfectStart checks it when a boost ends.
    /// </summary>
    public SpeedUpTypeEnum speedUpType_Tools;//类型
    public bool isArtificialIntelligence;
    /// <summary>
    /// Picks the AI property row and the random thresholds in CheckTraffic, the prop delay in
    /// TriggerRandomEvent and the perfect-start bonus in SpeedUp and BoostMove.
    /// </summary>
    public int artificialIntelligenceType;//0,1,2
    public Transform effectTransform;
    /// <summary>
    /// Zeroed by Init.
    /// </summary>
    private Vector3 collisonDir = Vector3.zero;

    /// <summary>
    /// Set from carAttri.MaxSpeed by Init; the base for the gear table and for most boost bonuses
    /// in BoostMove.
    /// </summary>
    public float trueSpeedMaxDefult = 20;
    /// <summary>
    /// Cap for the current gear: SportSpeed[Sport], raised by DoChangeSport.
    /// </summary>
    public float trueSpeedMax = 20;//真实最大速度
    public float acc = 4;//加速度(m/s²)
    /// <summary>
    /// Acceleration that a failed-shift penalty window restores into acc when it ends.
    /// </summary>
    private float accDefult = 4;//随机加速度(m/s²)

    /// <summary>
    /// Makes ThetaOpe tilt the car while above zero and straighten it at zero or below.
    /// </summary>
    private float colTime = 0;

    public CarCollision carCollision;

    public Transform mySelfTag;
    public GameObject lockMineObj;
    private float carRotateAngel = 0.8f;

    /// <summary>
    /// Distance covered per update frame, trulySpeed * UpdateFrameTime / 1000; also drives the
    /// wheel spin.
    /// </summary>
    private float speed;
    /// <summary>
    /// Speed in track units per second; SpeedCalc* raises it and the AI catch-up logic in
    /// CheckPoint adjusts it.
    /// </summary>
    public float trulySpeed;
    public Transform[] wheelTransform;//轮毂

    private Vector3 gravityTrans = Vector3.zero;
    /// <summary>
    /// Added to freefall_velocity on every ground-ray frame that finds no ground close enough; Init
    /// replaces it with a stronger value.
    /// </summary>
    private Vector3 simulation_gravity = new Vector3(0, -0.0174f, 0);
    public bool isFreefall;
    private Vector3 freefall_velocity = Vector3.zero;
    /// <summary>
    /// Set by CheckPoint when wpIndex reaches endPoint - 2. From then on SpeedCalc stops
    /// accelerating and WithServerInteraction switches to UpLoadEndData.
    /// </summary>
    public bool isHitEndLine = false;
    /// <summary>
    /// Set by CheckPoint near the end of the waypoint list. Only after this do the SpeedCalc*
    /// methods brake the car to a stop.
    /// </summary>
    public bool isEndLap = false;

    public CarAttri carAttri;

    public int wpIndex = 0;

    /// <summary>
    /// Wanted distance from the ground ray's origin to the ground. Readings from 1.9 to 2.0
    /// (centerHigh ± centerHighDelta) count as on the ground.
    /// </summary>
    private float centerHigh = 1.95f;
    private float centerHighDelta = 0.05f;

    public CarState currentState = CarState.Normal;
    /// <summary>
    /// Clamp on theta while the player steers; ThetaOpe forces it to 0.2 on every call.
    /// </summary>
    public float thetaOffset = 0.2f;
    public float thetaStep = 1.56f;
    public float thetaAim = 0.4f;

    /// <summary>
    /// Lateral distance per frame-step unit used while a lane change is in progress.
    /// </summary>
    public float offsetMinStep = 1.56f;
    /// <summary>
    /// Lane width. Init(trackId) spaces starting cars by it, and each lane change moves offsetAim
    /// by this much.
    /// </summary>
    public float offsetStep = 1.56f;
    /// <summary>
    /// Bound on offsetAim. It is checked before each step, so from 0 the reachable aims are 0,
    /// ±1.56 and ±3.12.
    /// </summary>
    private float offsetMax = 2.5f;

    /// <summary>
    /// Frame numbers at which a gear-up must be applied; filled by the shift methods and scanned by
    /// DoThingsForWhileNum.
    /// </summary>
    public List<int> ChangeSport = new List<int>();
    public int DoThingsChangeSport = -1;

    /// <summary>
    /// Each gear's share of max speed. With MaxSpeed 20 the gear caps are 2.5, 5, 8, 12, 16 and 20.
    /// </summary>
    private float[] SportSpeedMark = new float[] { .125f, .25f, .4f, .6f, .8f, 1f };

    /// <summary>
    /// Latch so that a boost strip triggers once per entry, not on every frame the car stays over
    /// it.
    /// </summary>
    private bool isHitSpeedUp = false;

    /// <summary>
    /// TurnLeft or TurnRight while offset is still moving toward offsetAim; OffsetCorrect sets it
    /// back to Normal once the aim is passed.
    /// </summary>
    public CarOperateState curOpeSta = CarOperateState.Normal;
    public Vector3 middlePoint;
    /// <summary>
    /// The current waypoint's horizontal heading, in degrees mapped into (0, 360].
    /// </summary>
    public float realeularAngle;
    /// <summary>
    /// Distance travelled inside the current waypoint segment; CheckPoint carries any overflow into
    /// the next segments.
    /// </summary>
    public float forward;
    public float theta;
    /// <summary>
    /// Current lateral position. It grows for left turns, and posAside receives it negated.
    /// </summary>
    public float offset;
    /// <summary>
    /// Lane the car is heading for; offset follows it over several frames.
    /// </summary>
    public float offsetAim;
    public AutoCam autoCam;

    /// <summary>
    /// Smoothed angles from the previous move; i() blends the new targets toward them.
    /// </summary>
    float lastAngleH;
    float lastAngleV;
    protected float angleH;
    protected float angleV;

    float iAngleH;
    float iAngleV;
    /// <summary>
    /// Counts waypoint wraparounds. Once it is above zero, UpLoadEndData reports endPoint instead
    /// of wpIndex.
    /// </summary>
    private int round = 0;

    public Vector3 moveVec;
    public Vector3 oldMoveVec;
    public Vector3 TargetVec;

    private Vector3 localCorrectMove = Vector3.zero;

    /// <summary>
    /// Guards the UI, audio and analytics calls that belong only to the local player. It is
    /// separate from isArtificialIntelligence, which switches on the AI tuning.
    /// </summary>
    public bool IsAI = true;

    public int kartid;
    /// <summary>
    /// Number of random turn draws in Init. A draw on a waypoint that is already taken is skipped,
    /// so the schedule can hold fewer turns.
    /// </summary>
    public int leftRightOpeCount = 40;//拐弯次数

    #region 状态控制
    private float speedUpTime = 0;//加速时间

    public bool IsBoostUp = false;//加速
    public int SpeedUpSport = 0;//加速档位

    public bool IsBoostDown = false;//减速
    public int SpeedDownSport = 0;//减速档位

    public bool IsalignmentTest = false;//是否过弯

    public int BoostNum = 1000;
    /// <summary>
    /// Current gear index, from 0 to 5, into SportSpeed and BoostTime.
    /// </summary>
    public int Sport = 0;//当前档位

    /// <summary>
    /// Cap speed per gear, filled by Init from SportSpeedMark.
    /// </summary>
    public float[] SportSpeed;//每个档位的最大速度
    public float[] SportSpeed2;//接近人类数值
    /// <summary>
    /// Update frames needed to climb from the previous gear's cap to this gear's cap at the default
    /// acceleration.
    /// </summary>
    public int[] BoostTime;//加速时间

    /// <summary>
    /// How many waypoints ahead CheckTraffic looks for road items.
    /// </summary>
    private int checkLength = 5;
    #endregion
    /// <summary>
    /// Waypoint index mapped to a scheduled AI action: 1 boost or hurricane, 2 turn left, 3 turn
    /// right, 4 gear up. Each entry is removed when it fires.
    /// </summary>
    public Dictionary<int, int> aiiCarOperator;
    public CarTailCreater tails;
    /// <summary>
    /// Starting lateral offset (trackId * offsetStep); beginCountDown reuses it while the countdown
    /// runs.
    /// </summary>
    private float countDownTimeOffSet = 0;

    /// <summary>
    /// Rate at which theta eases back to zero in CarUpdate; Init sets it to 1000.
    /// </summary>
    public float LerpTrunOffFactor = 300; //自身车扭头系数
    /// <summary>
    /// Gain on the player's steering tilt in ThetaOpe; Init sets it to 800.
    /// </summary>
    public float ThetaFactor = 138;

    public float offsetSpeed = 1;
    public float MsgDtFactory = 1000;
    public float MsgDvFactory = 1000;
    public float offsetSpeeds = 2.8f;

    public float BoostUpTimeDefault = 2500;
    /// <summary>
    /// Length in ms of the current boost; BoostMove ends the boost when CountdownUp reaches it.
    /// </summary>
    public float BoostUpTime = 2500;//加速器时间

    public float BoostDownDefalut = 2000;
    /// <summary>
    /// Fade-out length in ms of a slowdown after its full-strength phase; GetBoostDownUpTime
    /// supplies it.
    /// </summary>
    public float BoostDownUpTime = 2000;
    /// <summary>
    /// Full-strength length in ms of the current slowdown.
    /// </summary>
    public float BoostDownTime = 2000;//减速时间
    /// <summary>
    /// Share of the gear cap taken off forward on each slowed frame; GetBoostDownUpTime sets it per
    /// hazard.
    /// </summary>
    public float BoostDownDegree = 0.02f;//减速度
    public float StartPerDownTime = 2000;

    /// <summary>
    /// Length in ms of the failed-shift penalty window that BoostMove counts down.
    /// </summary>
    private float ChangeSpfailDownTime = 4500;

    private float carBodyLength = 0;//车身长度
    /// <summary>
    /// Half-width of the middle zone used by CheckSide to sort a hit into front, middle or rear.
    /// </summary>
    private float carBodyBoundary = 0;//车身边界

    /// <summary>
    /// Per-match, per-AI-type tuning row: acceleration range, catch-up distances and speed-rate
    /// range.
    /// </summary>
    private AiProperty aiProperty;
    private int checkAimWpIndex;
    private int turnCount;
    /// <summary>
    /// Planned lane-change direction from CheckTraffic: 1 is left, -1 is right.
    /// </summary>
    private int turnType;

    /// <summary>
    /// Resets all per-race state and rebuilds the per-gear tables. carAttri and carCollision must
    /// be set first, and every update reads what this builds.
    /// </summary>
    public void Init()
    {
        upLoadTime = 0;
        isUploadEndData = false;
        shiftSuccessRate = 0.8f;
        CurrentFreeProp = PropType.None;
        effectTransform = transform.FindChild("effect");
        speed = 0;
        accDefult = carAttri.AccSpeed;
        if (isArtificialIntelligence)
        {
            // AI cars take their row by match id and AI type and draw their acceleration from its
            // range instead of using carAttri.AccSpeed.
            aiProperty = AppConfig.g_pInfo.m_PAiPropertyConfig.m_AiPropertys[GlobalManager.Instance.strMatchId][artificialIntelligenceType];
            accDefult = UnityEngine.Random.Range(aiProperty.aiMinAccRange, aiProperty.aiMaxAccRange);
        }
        trueSpeedMaxDefult = carAttri.MaxSpeed;
        SportSpeed = new float[6];
        SportSpeed2 = new float[6];
        BoostTime = new int[6];
        // With MaxSpeed 20, acceleration 4 and UpdateFrameTime 20 ms, the gain is 0.08 per frame,
        // so BoostTime is 31 frames for gear 0 (2.5/0.08), 31 for gear 1 ((5-2.5)/0.08) and 37 for
        // gear 2 ((8-5)/0.08).
        for (int i = 0; i < SportSpeed.Length; i++)
        {
            SportSpeed[i] = trueSpeedMaxDefult * SportSpeedMark[i];
            SportSpeed2[i] = KartAttribute.ConvertMaxSpeed_Dsp(SportSpeed[i], 0);
            // Speed gained in one update frame; frame time is in milliseconds, hence the division
            // by 1000.
            float accPerFrame = accDefult * InGameCtrl.Instance.UpdateFrameTime / 1000;
            if (i == 0)
            {
                BoostTime[i] = (int)(SportSpeed[i] / accPerFrame);
            }
            else
            {
                BoostTime[i] = (int)((SportSpeed[i] - SportSpeed[i - 1]) / accPerFrame);
            }
        }
        acc = accDefult;
        // Every race starts capped at the first gear's speed.
        trueSpeedMax = SportSpeed[0];
        collisonDir = Vector3.zero;
        trulySpeed = 0;
        wpIndex = 0;
        isHitEndLine = false;
        isHitSpeedUp = false;
        currentState = CarState.Normal;
        gravityTrans = Vector3.zero;
        isFreefall = false;
        simulation_gravity = new Vector3(0, -0.0294f, 0);
        freefall_velocity = Vector3.zero;
        if (isArtificialIntelligence)
        {
            aiiCarOperator = new Dictionary<int, int>();
            // One boost action at a random waypoint; it is placed first, so the turn draws below
            // cannot take its slot.
            int speedWp = (int)(UnityEngine.Random.Range(0f, 1f) * RoadInfo.Instance.wpCount);
            aiiCarOperator.Add(speedWp, 1);
            // Turn draws are a coin flip between left (2) and right (3); a draw that lands on a
            // waypoint already in the map is dropped.
            for (int c = 0; c < leftRightOpeCount; c++)
            {
                int turnWp = (int)(UnityEngine.Random.Range(0f, 1f) * RoadInfo.Instance.wpCount);
                if (!aiiCarOperator.ContainsKey(turnWp))
                {
                    if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                    {
                        aiiCarOperator.Add(turnWp, 2);
                    }
                    else
                    {
                        aiiCarOperator.Add(turnWp, 3);
                    }
                }
            }
            // Ten gear-up entries in the first 20 waypoints. The indexer overwrites any boost or
            // turn already there, and repeated draws collapse into one entry.
            for (int e = 0; e < 10; e++)
            {
                int gearWp = (int)(UnityEngine.Random.Range(0f, 1f) * 20f);
                aiiCarOperator[gearWp] = 4;
            }
        }
        // UpdateAnimate and the hit animations depend on an Animator somewhere in the children.
        animator = GetComponentInChildren<Animator>();
        if (tails == null)
        {
            tails = transform.GetComponent<CarTailCreater>();
        }
        // Tuning values set here replace the field defaults for every race.
        offsetSpeeds = carAttri.offsetSpeed;
        offsetStep = 1.56f;
        ThetaFactor = 800;
        LerpTrunOffFactor = 1000;
        thetaOffset = 0.35f;
        // Example: a collider 4 units long gives carBodyLength 1.8 and carBodyBoundary 0.27, so a
        // hit with |z| ≤ 0.27 counts as the middle.
        carBodyLength = carCollision.GetComponent<BoxCollider>().size.z * 0.45f;
        carBodyBoundary = carBodyLength * 0.3f * 0.5f;
    }

    /// <summary>
    /// Spreads the cars across lanes by start slot: trackId 2 starts at offset 3.12, 0.4 units into
    /// the beginPoint segment.
    /// </summary>
    public void Init(int trackId)
    {
        Init();
        countDownTimeOffSet = trackId * offsetStep;
        place(0.4f, countDownTimeOffSet, 0, InGameCtrl.Instance.beginPoint);
    }

    /// <summary>
    /// Puts the car at an absolute track position: forward distance forw inside waypoint w, lateral
    /// offset o and tilt t.
    /// </summary>
    public void place(float forw, float o, float t, int w)
    {
        wpIndex = w;
        forward = forw;
        offset = o;
        theta = t;
        offsetAim = offset;
        WayPoint wayPoint = RoadInfo.Instance.roadinfo[wpIndex];
        // Carries overflow into the next segments and wraps at wpCount. Example: forw 12 with
        // segment lengths 5 and 5 ends two waypoints on with forward 2.
        while (forward >= wayPoint.length)
        {
            forward -= wayPoint.length;
            wpIndex++;
            if (wpIndex >= RoadInfo.Instance.wpCount)
            {
                wpIndex -= RoadInfo.Instance.wpCount;
            }
            wayPoint = RoadInfo.Instance.roadinfo[wpIndex];
        }
        moveVec = wayPoint.posAside(forward, -o);
        TargetVec = moveVec;
        float cosTheta = Mathf.Cos(t);
        // Heading combines the road-relative tilt with the segment's horizontal angle, with the
        // road-relative part scaled by the slope's cosine. CheckPoint uses the same formula.
        angleH = Norm(Mathf.Atan2(Mathf.Sin(t), cosTheta * wayPoint.cosV) + wayPoint.angleH);
        angleV = Norm(Mathf.Asin(cosTheta * wayPoint.sinV));
        // CarCommonMove also runs BoostMove, so placing the car while a boost is active still adds
        // boost distance.
        CarCommonMove(moveVec);
    }

    #region 档位控制
    /// <summary>
    /// Looks checkLength waypoints ahead for designed road items and plans lane changes in
    /// turnCount and turnType, steering toward type-1 items and away from type-(-1) items, with a
    /// random per-AI-type chance to ignore them. With no items there, it falls back to the
    /// scheduled random events. At most one planned turn is issued per call, through
    /// carAttri.carEvent, which SteerUpdateAI consumes in the same frame.
    /// </summary>
    public void CheckTraffic()
    {
        // The index is not wrapped; it is used only as a dictionary key.
        checkAimWpIndex = wpIndex + checkLength;
        if (RoadItemManager.Instance.allItemPlaceInfo.ContainsKey(checkAimWpIndex))
        {
            // The plan is reset only when items lie ahead; otherwise turns left over from an
            // earlier plan keep draining below.
            this.turnCount = 0;
            List<RoadItemInfoForAIICar> checkWpIndexInfo = RoadItemManager.Instance.allItemPlaceInfo[checkAimWpIndex];
            for (int i = 0; i < checkWpIndexInfo.Count; i++)
            {
                RoadItemInfoForAIICar designInfo = checkWpIndexInfo[i];
                float item_offset = designInfo.offset;
                if (RoadItemManager.Instance.roadItemWpIndexDict.ContainsKey(checkAimWpIndex))
                {
                    List<Transform> itemOfWpIndex = RoadItemManager.Instance.roadItemWpIndexDict[checkAimWpIndex];
                    // The live item is matched to its design entry by exact offset equality.
                    Transform itemObj = itemOfWpIndex.Find((Transform tran) =>
                    {
                        if (tran == null)
                        {
                            return false;
                        }
                        RoadItem p = tran.GetComponent<RoadItem>();
                        return p.offset == item_offset;
                    });
                    if (itemObj != null && itemObj.gameObject.activeSelf)
                    {
                        int itemType = designInfo.type;
                        float value = UnityEngine.Random.value;
                        // Type 1 items draw the car into their lane. Example: offsetAim 0 and item
                        // offset 3.12 give turnType 1 and turnCount 2.
                        if (itemType == 1)
                        {
                            if (offsetAim !=  item_offset)
                            {
                                if (artificialIntelligenceType == 0)
                                {
                                    float range = UnityEngine.Random.Range(0.8f,0.9f);
                                    // A roll above the drawn threshold stops the scan of all
                                    // remaining items, not just this one.
                                    if (value > range)
                                    {
                                        break;
                                    }
                                }
                                else if (artificialIntelligenceType == 1)
                                {
                                    float range = UnityEngine.Random.Range(0.7f, 0.9f);
                                    if (value > range)
                                    {
                                        break;
                                    }
                                }
                                else if (artificialIntelligenceType == 2)
                                {
                                    float range = UnityEngine.Random.Range(0.8f, 1f);
                                    if (value > range)
                                    {
                                        break;
                                    }
                                }
                                float offsetDistance = item_offset - offsetAim;
                                this.turnType = (int)(Mathf.Sign(offsetDistance));
                                this.turnCount = (int)(Mathf.Abs((offsetDistance) / offsetStep));
                            }
                            else
                            {
                                // Already aiming at this item's lane, so the scan ends.
                                break;
                            }
                        }
                        else if (itemType == -1)
                        {
                                if (offsetAim == item_offset)
                                {
                                    if (artificialIntelligenceType == 0)
                                    {
                                        float range = UnityEngine.Random.Range(0.4f, 0.6f);
                                        if (value > range)
                                        {
                                            break;
                                        }
                                    }
                                    else if (artificialIntelligenceType == 1)
                                    {
                                        float range = UnityEngine.Random.Range(0.8f, 1);
                                        if (value > range)
                                        {
                                            break;
                                        }
                                    }
                                    else if (artificialIntelligenceType == 2)
                                    {
                                        float range = UnityEngine.Random.Range(0.7f, 0.9f);
                                        if (value > range)
                                        {
                                            break;
                                        }
                                    }
                                    this.turnCount++;
                                    if (offsetAim >= offsetMax)//如果已经到了最左边了，
                                    {
                                        this.turnType = -1;
                                    }
                                    else if (offsetAim <= -offsetMax)//如果已经到了最右边了
                                    {
                                        this.turnType = 1;
                                    }
                                    else
                                    {
                                        this.turnType = (int)(Mathf.Sign(UnityEngine.Random.value - 0.5f));
                                    }

                                }
                        }
                    }
                }
            }
        }else
        {
            TriggerRandomEvent();
        }
        // Issues one turn per call and counts it off the plan.
        if (this.turnCount > 0)
        {
            this.turnCount--;
            if (turnType == 1)//左转
            {
                this.carAttri.carEvent = CarEvent.TurnLeft;
            }
            else if (turnType == -1)//右转
            {
                this.carAttri.carEvent = CarEvent.TurnRight;
            }
        }
    }
    /// <summary>
    /// Runs the action scheduled for the current waypoint and then removes it, so it fires once
    /// even though the car spends many frames on that waypoint.
    /// </summary>
    public void TriggerRandomEvent()
    {
        if (aiiCarOperator.ContainsKey(wpIndex))
        {
            if (aiiCarOperator[wpIndex] == 1)//速度
            {
                // Action 1 is a coin flip between a boost-skill speed-up and a hurricane fired
                // through RoadItemManager. The hurricane's item id comes from the shared,
                // incremented index.
                if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                {
                    SpeedUp(SpeedUpTypeEnum.BoostSkill, Sport, 0);
                }
                else
                {
                    long itemID = GlobalItemID.GetIDWithUser(RoadItemManager.Instance.index++, 20000);
                    RoadItemManager.Instance.OtherUseHurrican(InGameCtrl.Instance.DoWhileNum, this.carAttri.userId, itemID, 0, 0);
                }
            }
            else if (aiiCarOperator[wpIndex] == 2)//转向
            {
                this.carAttri.carEvent = CarEvent.TurnLeft;
            }
            else if (aiiCarOperator[wpIndex] == 3)//转向
            {
                this.carAttri.carEvent = CarEvent.TurnRight;
            }
            else if (aiiCarOperator[wpIndex] == 4)
            {
                // Action 4 shifts up, succeeding with probability shiftSuccessRate; an early
                // result marks the shift as failed.
                if (UnityEngine.Random.Range(0f, 1f) < shiftSuccessRate)  //AI换挡
                {
                    DoChangeSportAII(1, ChangeSportEvent.Perfect);
                }
                else
                {
                    DoChangeSportAII(1, ChangeSportEvent.early);
                }
            }
            this.aiiCarOperator.Remove(wpIndex);
        }
        // A held prop is used after a delay of 0–1 s, 1–2 s or 2–3 s depending on AI type. Every
        // call while the prop is held queues another Invoke, but UseFreeProp clears the prop, so
        // the later ones find None and do nothing.
        if (CurrentFreeProp != PropType.None)
        {
            float range = 0;
            if (artificialIntelligenceType == 0)
            {
                range = UnityEngine.Random.Range(0f, 1f);
            }
            else if (artificialIntelligenceType == 1)
            {
                range = UnityEngine.Random.Range(1f,2f);
            }
            else if (artificialIntelligenceType == 2)
            {
                range = UnityEngine.Random.Range(2f, 3f);
            }
            
            Invoke("UseFreeProp",range);
        }
    }
    #endregion
    //AI1:帧更新
    public void CarUpdateAII()
    {
        this.CheckTraffic();
        this.SteerUpdateAI();
        // This speed step has no gear cap; the catch-up logic in CheckPoint then adjusts
        // trulySpeed relative to the player.
        SpeedCalcAII();
        CheckPoint();//简化过
        RayCollisonAI();
        UpdateAnimate();

        for (int i = 0; i < wheelTransform.Length; i++)
        {
            // Wheel spin angle is proportional to the distance covered this frame.
            wheelTransform[i].Rotate(Vector3.left, -50 * speed);//渲染
        }

        WithServerInteraction();
    }

    /// <summary>
    /// Simpler AI update with no planning and no server traffic. It moves through CheckPointAI,
    /// which has no catch-up logic and sets no end flags.
    /// </summary>
    public void CarUpdateAI()
    {
        SteerUpdateAI();
        SpeedCalcAI();
        CheckPointAI();
        RayCollisonAI();
        UpdateAnimate();

        for (int i = 0; i < wheelTransform.Length; i++)
        {
            wheelTransform[i].Rotate(Vector3.left, -50 * speed);//渲染
        }
    }

    /// <summary>
    /// Slides the cars from 5 waypoints before the start to beginPoint as the countdown runs.
    /// Example: countDownTime 3, carIndex 0 of 4 gives cart 0.5; with beginPoint 20, c is 17.5.
    /// Cars with a higher index reach the start sooner; carIndex 2 gives cart 1. Lerp clamps cart
    /// to 1.
    /// </summary>
    public void beginCountDown(float countDownTime, int carIndex, int carArrayLength)
    {//让车的起步为同一位置重合方式起步
        float cart = (4f - countDownTime) / 2;  //倒计时时间
        cart = cart * carArrayLength / (carArrayLength - carIndex);
        int befTP = InGameCtrl.Instance.beginPoint - 5;
        befTP = befTP > 0 ? befTP : 0;
        float c = Mathf.Lerp(befTP, InGameCtrl.Instance.beginPoint, cart);
        place(0.4f, countDownTimeOffSet, 0, (int)c);
        int index = (int)Mathf.Ceil(c);
        // Blends toward the next waypoint by c's fraction so the car moves smoothly within a
        // waypoint; at c 17.5 the weight is 0.5.
        transform.root.position = Vector3.Lerp(transform.root.position, RoadInfo.Instance.roadinfo[index].posAside(forward, -countDownTimeOffSet), 1 - (index - c));//起步倒数的插值
    }

    //玩家操作
    public void CarUpdate(float steering)
    {
        SteerUpdate(steering);
        SpeedCalc();
        CheckPoint();
        RayCollison();
        autoCam.SimulationUpdate();
        for (int i = 0; i < wheelTransform.Length; i++)
        {
            wheelTransform[i].Rotate(Vector3.left, -50 * speed);//渲染
        }


        WithServerInteraction();

        UpdateAnimate();
        // With no steering input on the local racer, the yaw eases back to straight.
        if (InGameCtrl.Instance.AngleH == 0 && this.carAttri.userId == InGameCtrl.Instance.myRacerID)
        {
            theta = Mathf.Lerp(theta, 0, Time.fixedDeltaTime * LerpTrunOffFactor);     //车身回正
        }

        CreateShfitEffect();
    }

    private Vector3 tempVec = Vector3.zero;
    //左右都检测边界
    public bool CheckSide(int direction)
    {
        if (carAttri.isShield)
        {
            return false;
        }
        RaycastHit rhit1, rhit2, rhit3;
        Vector3 checkDir = transform.right * direction;

        Ray ray1 = new Ray(transform.TransformPoint(0, 1, 0), checkDir);
        Ray ray2 = new Ray(transform.TransformPoint(0, 1, -1.8f), checkDir);
        Ray ray3 = new Ray(transform.TransformPoint(0, 1, 1.8f), checkDir);
        if (Physics.Raycast(ray3, out rhit3, 1.2f) && rhit3.collider.gameObject.name.Equals("car_cube") && rhit3.collider.transform.root != transform)
        {//自家车的前半部分水平碰撞
            // rhit3.point is in world space; its z is compared with ±carBodyBoundary to pick the
            // struck part.
            float hitPointZ = rhit3.point.z;
            CarCtrl hitCarCtrl = rhit3.collider.GetComponentInParent<CarCtrl>();
            if (hitPointZ < -carBodyBoundary)//前半部-》后半部
            {
                Debug.Log("前半部分-撞-后半部分，自身减速");
                // The slowdown gear comes from the local player's car (InGameCtrl.carCtrl), not
                // from this car.
                SpeedDown(SpeedDownTypeEnum.RaceCar, InGameCtrl.Instance.carCtrl.Sport);
                InGameCtrl.Instance.UpdateSpeedDownBlock(SpeedDownTypeEnum.RaceCar);
            }
            else if (hitPointZ > carBodyBoundary)//前半部-》前半部
            {
                Debug.Log("前半部分-撞-前半部分，别人减速");
                // Only AI opponents are slowed directly here.
                if (hitCarCtrl.isArtificialIntelligence)
                {
                    hitCarCtrl.SpeedDown(SpeedDownTypeEnum.RaceCar, InGameCtrl.Instance.carCtrl.Sport);
                }
            }
            else//前半部-》中部
            {
                Debug.Log("前半部分-撞-中间部分，两个减速");
                SpeedDown(SpeedDownTypeEnum.RaceCar, InGameCtrl.Instance.carCtrl.Sport);
                InGameCtrl.Instance.UpdateSpeedDownBlock(SpeedDownTypeEnum.RaceCar);
                if (hitCarCtrl.isArtificialIntelligence)
                {
                    hitCarCtrl.SpeedDown(SpeedDownTypeEnum.RaceCar, InGameCtrl.Instance.carCtrl.Sport);
                }
            }
            // Each branch that finds a car plays the hit animation and a spark and returns true,
            // including the branches that only log.
            PlayRoadConeHitShock();
            MonoSingleton<EffectManager>.instance.MakeCollisionSpark(rhit3.transform, rhit3.point);
            return true;
        }
        else if (Physics.Raycast(ray1, out rhit1, 1.2f) && rhit1.collider.gameObject.name.Equals("car_cube") && rhit1.collider.transform.root != transform)
        {//自家车的中间部分水平碰撞
            float hitPointZ = rhit1.point.z;
            CarCtrl hitCarCtrl = rhit1.collider.GetComponentInParent<CarCtrl>();
            if (hitPointZ < -carBodyBoundary)//中间-》后半部，不管，不会发生
            {
                Debug.Log("中间部分-撞-后半部分，不能发生");
            }
            else if (hitPointZ > carBodyBoundary)//中间-》前半部
            {
                Debug.Log("中间部分-撞-前半部分，两个减速");
                SpeedDown(SpeedDownTypeEnum.RaceCar, InGameCtrl.Instance.carCtrl.Sport);
                InGameCtrl.Instance.UpdateSpeedDownBlock(SpeedDownTypeEnum.RaceCar);
                if (hitCarCtrl.isArtificialIntelligence)
                {
                    hitCarCtrl.SpeedDown(SpeedDownTypeEnum.RaceCar, InGameCtrl.Instance.carCtrl.Sport);
                }
            }
            else
            {
                Debug.Log("中间部分-撞-中间部分，不能发生");
            }
            PlayRoadConeHitShock();
            MonoSingleton<EffectManager>.instance.MakeCollisionSpark(rhit1.transform, rhit1.point);
            return true;
        }
        else if (Physics.Raycast(ray2, out rhit2, 1.2f) && rhit2.collider.gameObject.name.Equals("car_cube") && rhit2.collider.transform.root != transform)
        {//自家车的后半部分水平碰撞
            float hitPointZ = rhit2.point.z;
            CarCtrl hitCarCtrl = rhit2.collider.GetComponentInParent<CarCtrl>();
            if (hitPointZ < -carBodyBoundary)//后半部-》后半部，不管，不会发生
            {
                Debug.Log("后半部分-撞-后半部分，不能发生");
            }
            else if (hitPointZ > carBodyBoundary)//后-》前
            {
                Debug.Log("后半部分-撞-前半部分，别人减速");
                if (hitCarCtrl.isArtificialIntelligence)
                {
                    hitCarCtrl.SpeedDown(SpeedDownTypeEnum.RaceCar, InGameCtrl.Instance.carCtrl.Sport);
                }
            }
            else
            {
                Debug.Log("后半部分-撞-中间部分，不能发生");
            }
            PlayRoadConeHitShock();
            MonoSingleton<EffectManager>.instance.MakeCollisionSpark(rhit2.transform, rhit2.point);
            return true;
        }
        else
        {
            return false;
        }
    }

    //以下为光效特效
    public void CreateShfitEffect()
    {
        if (IsBoostUp)
        {
            if (curOpeSta == CarOperateState.TurnLeft || curOpeSta == CarOperateState.TurnRight)
            {
                if (carAttri.userId == InGameCtrl.Instance.myRacerID)
                {
                    if (tails == null)
                    {
                        tails = transform.GetComponent<CarTailCreater>();
                    }
                    else
                    {
                        tails.OpenTrail();
                    }
                }

            }
        }
        if (tails != null && carAttri.userId == InGameCtrl.Instance.myRacerID)
        {
            this.tails.activeShfiting(theta);
        }
    }
    public bool isUploadEndData = false;
    /// <summary>
    /// Sends running progress before the finish line and the finish report after it.
    /// </summary>
    private void WithServerInteraction()
    {
        //与服务器的交互
        if (isHitEndLine)
        {
            UpLoadEndData();
        }
        else
        {
            ToUploadData();
        }
    }
    private float upLoadTime = 0;//上传数据时间
    //上传比赛过程中的数据
    private void ToUploadData()
    {
        if (upLoadTime < InGameCtrl.Instance.upLoadTimeMax)
        {
            upLoadTime += Time.deltaTime;
        }
        else
        {
            upLoadTime = 0;
            float nowTime = Time.time - InGameCtrl.Instance.gameStartTime;
            NetConnection.g_pInstance.UploadRunningInfo(wpIndex, (int)(nowTime * 1000), offset, offsetAim);
            InGameCtrl.Instance.carTab[carAttri.userId].wpIndex = wpIndex;
            InGameCtrl.Instance.carTab[carAttri.userId].posPercentage = wpIndex / InGameCtrl.Instance.wpCount;
            InGameCtrl.Instance.SynTabToArr();

        }
    }
    //最后确认通过终点后
    public void UpLoadEndData()
    {
        if (!isUploadEndData)
        {
            isUploadEndData = true;
            float nowTime = Time.time - InGameCtrl.Instance.gameStartTime;
            int rankId = 0;
            for (int i = 0; i < InGameCtrl.Instance.carCount; i++)
            {
                if (InGameCtrl.Instance.carArray[i].isCompleteRace)
                {
                    rankId++;
                }
            }

            carAttri.isCompleteRace = true;
            carAttri.rankId = rankId + 1;
            carAttri.endTime = InGameCtrl.Instance.FormatTime(nowTime);

            // Nothing is sent after the game has ended or while the reconnect screen is showing.
            if (!InGameCtrl.Instance.isEndGame && !GlobalManager.Instance.isRecConnctShowing)
            {
                // After a wraparound the finish is reported at endPoint; otherwise the current
                // waypoint is reported.
                NetConnection.g_pInstance.CompleteRace(carAttri.strRacerid, (int)(nowTime * 1000), UIInGame.Instance.lotteryNum, round > 0 ? InGameCtrl.Instance.endPoint:wpIndex,InGameCtrl.Instance.endPoint);
                wpIndex = 0;
                if (!IsAI)
                {
                    Dictionary<string, object> myData = new Dictionary<string, object>();
                    string key = "overFinishLineCount";
                    // Per-user counter of finish-line crossings, sent as an analytics event.
                    int countOneTime = TalkData.getNumberAndAddCount(key);
                    string str = "第" + countOneTime + "次冲过终点线";
                    myData.Add(key, str);
                    TalkingDataGA.OnEvent("overFinishLineCount", myData);
                    UIConnectionWaiting.Instance.Show("CarCtrl UpLoadEndData");
                }
            }
            // Turns off this car's collider, so CheckSide rays no longer hit a finished car.
            carCollision.GetComponent<BoxCollider>().enabled = false;
        }
    }
    /// <summary>
    /// Player lane change. A press moves offsetAim one lane if it is inside ±offsetMax and no car
    /// is alongside. A second press in the same direction is ignored until the current move
    /// finishes. Right lowers offsetAim and sends RacingMsg 2; left raises it and sends RacingMsg
    /// 1.
    /// </summary>
    private void SteerUpdate(float steering)
    {
        ThetaOpe();
        if (steering == 1)//更改道感
        {
            if (curOpeSta != CarOperateState.TurnRight)
            {
                if (offsetAim > -offsetMax && !CheckSide(1))
                {
                    offsetAim -= offsetStep;
                    curOpeSta = CarOperateState.TurnRight;
                    //发送转向的消息
                    NetConnection.g_pInstance.UpdateRunningInfo2(new RacingMsg(2));
                }
            }
        }
        else if (steering == -1)
        {
            if (curOpeSta != CarOperateState.TurnLeft)
            {
                if (offsetAim < offsetMax && !CheckSide(-1))
                {
                    offsetAim += offsetStep;
                    curOpeSta = CarOperateState.TurnLeft;
                    NetConnection.g_pInstance.UpdateRunningInfo2(new RacingMsg(1));
                }
            }
        }
    }
    /// <summary>
    /// Sets the visual yaw theta. For the local player, held input pushes it toward ±thetaOffset.
    /// After a side collision it tilts one way while colTime is positive, then straightens by a
    /// tenth of the step per frame and returns to Normal once it crosses zero.
    /// </summary>
    private void ThetaOpe()
    {
        // Reset on every call, so the values Init set for these two fields never take effect.
        thetaOffset = 0.2f;
        offsetSpeeds = 2.8f;
        // Step size 1.56 * fixedDeltaTime; with the default 0.02 and ThetaFactor 800 a single
        // frame moves about 25 rad, so the clamp is reached at once.
        float offsetTem = thetaStep * Time.fixedDeltaTime;
        if (carAttri.userId == InGameCtrl.Instance.myRacerID)
        {
            if (InGameCtrl.Instance.AngleH == 1)//更改道感
            {
                theta -= offsetTem * ThetaFactor;
                if (theta < -thetaOffset)
                {
                    theta = -thetaOffset;
                }
            }
            if (InGameCtrl.Instance.AngleH == -1)//更改道感
            {
                theta += offsetTem * ThetaFactor;
                if (theta > thetaOffset)
                {
                    theta = thetaOffset;
                }
            }
        }

        if (curOpeSta == CarOperateState.TurnRight)
        {
            float dis = Mathf.Abs(offsetAim - offset);
            float step = dis / offsetStep;
        }
        else if (curOpeSta == CarOperateState.TurnLeft)
        {
            float dis = Mathf.Abs(offsetAim - offset);
            float step = dis / offsetStep;
        }
        if (currentState == CarState.CollisionRight)//撞击右方
        {
            if (colTime <= 0)
            {
                if (theta < 0)
                {
                    theta += offsetTem / 10;//车回正
                }
                else
                {
                    theta = 0;
                    currentState = CarState.Normal;
                }
            }
            else
            {
                theta -= offsetTem / 10;
            }
        }
        else if (currentState == CarState.CollisionLeft)//撞击左方
        {
            if (colTime <= 0)
            {

                if (theta > 0)
                {
                    theta -= offsetTem / 10;//车回正
                }
                else
                {
                    theta = 0;
                    currentState = CarState.Normal;
                }
            }
            else
            {
                theta += offsetTem / 10;
            }
        }
    }
    /// <summary>
    /// Consumes the pending AI turn event. It is cleared even when the lane change is refused at
    /// the edge or by a car alongside, so refused turns are dropped, not retried.
    /// </summary>
    private void SteerUpdateAI()
    {
        if (this.carAttri.carEvent == CarEvent.TurnRight)
        {
            if (offsetAim > -offsetMax && !CheckSide(1))
            {
                offsetAim -= offsetStep;
                curOpeSta = CarOperateState.TurnRight;
            }
            this.carAttri.carEvent = CarEvent.Normal;
        }
        else if (this.carAttri.carEvent == CarEvent.TurnLeft)
        {
            if (offsetAim < offsetMax && !CheckSide(-1))
            {
                offsetAim += offsetStep;
                curOpeSta = CarOperateState.TurnLeft;
            }
            this.carAttri.carEvent = CarEvent.Normal;
        }
        ThetaOpe();
    }

    /// <summary>
    /// Player speed step. Example: acc 4 and UpdateFrameTime 20 add 0.08 per frame up to the gear
    /// cap; trulySpeed 10 gives speed 0.2 per frame. After the end line there is no acceleration,
    /// and once isEndLap is set the car brakes at twice the rate down to 0.
    /// </summary>
    private void SpeedCalc()
    {//加减速在这里修改
        float addSpeed = acc * InGameCtrl.Instance.UpdateFrameTime / 1000;
        if (!isHitEndLine) //未抵达终点线时
        {
            trulySpeed = trulySpeed + addSpeed;
            if (trulySpeed > trueSpeedMax)
            {
                trulySpeed = trueSpeedMax;
            }
        }
        else
        {
            if (isEndLap)
            {
                trulySpeed = trulySpeed - addSpeed * 2;
                if (trulySpeed < 0)
                {
                    trulySpeed = 0;
                }
            }
        }
        speed = trulySpeed * InGameCtrl.Instance.UpdateFrameTime / 1000;
        //速度表的UI变化
        UIInGame.Instance.UpdateSpeed(trulySpeed);
    }
    /// <summary>
    /// Same as SpeedCalc without the speedometer update.
    /// </summary>
    private void SpeedCalcAI()
    {
        float addSpeed = acc * InGameCtrl.Instance.UpdateFrameTime / 1000;
        if (!isHitEndLine)
        {
            trulySpeed = trulySpeed + addSpeed;
            if (trulySpeed > trueSpeedMax)
            {
                trulySpeed = trueSpeedMax;
            }
        }
        else
        {
            if (isEndLap)
            {
                trulySpeed = trulySpeed - addSpeed*2;
                if (trulySpeed < 0)
                {
                    trulySpeed = 0;
                }
            }
        }
        speed = trulySpeed * InGameCtrl.Instance.UpdateFrameTime / 1000;
    }

    /// <summary>
    /// Like SpeedCalcAI but without the trueSpeedMax clamp.
    /// </summary>
    private void SpeedCalcAII()
    {
        float addSpeed = acc * InGameCtrl.Instance.UpdateFrameTime / 1000;
        if (!isHitEndLine)
        {
            trulySpeed = trulySpeed + addSpeed;
        }
        else
        {
            if (isEndLap)
            {
                trulySpeed = trulySpeed -addSpeed* 2;
                if (trulySpeed < 0)
                {
                    trulySpeed = 0;
                }
            }
        }
        speed = trulySpeed * InGameCtrl.Instance.UpdateFrameTime / 1000;
    }


    private void ColMovCalc(Vector3 wayVec, Vector3 wayVerticalVec, ref float deltaForward, ref float deltaOffset)
    {
        if (colTime > 0)//碰撞后影响运动
        {
            Vector3 xyz = Vector3.Project(collisonDir, wayVec);			//计算车辆碰撞后方向
            if (xyz.magnitude != 0)
            {
                if (Vector3.Angle(xyz, wayVec) > 90)
                {
                    trulySpeed = trulySpeed * 0.85f;
                    deltaForward = deltaForward * 0.85f;
                }
                else
                {
                    trulySpeed = trulySpeed * 1.15f;
                    deltaForward = deltaForward * 1.15f;
                }
            }
            Vector3 zyx = Vector3.Project(collisonDir, wayVerticalVec);
            if (zyx.magnitude != 0)
            {
                if (Vector3.Angle(zyx, wayVerticalVec) > 90)
                {
                    if (currentState == CarState.Normal)
                        currentState = CarState.CollisionRight;
                    deltaOffset -= 0.1f;
                }
                else
                {
                    if (currentState == CarState.Normal)
                        currentState = CarState.CollisionLeft;
                    deltaOffset += 0.1f;
                }
            }
        }
    }

    /// <summary>
    /// Ends a lane change as soon as offset reaches or passes offsetAim, then goes back to Normal.
    /// In Normal state the leftover gap closes slowly: the Lerp moves offset by only de * deltaTime
    /// toward the aim each frame, and snaps once within 0.01. Example: aim 1.56 reached at 1.60
    /// flips to Normal, then offset creeps down to 1.56.
    /// </summary>
    private void OffsetCorrect()
    {
        if (curOpeSta == CarOperateState.TurnRight)
        {
            if (offset <= offsetAim)
            {
                offset = Mathf.Lerp(offset, offsetAim, Time.deltaTime);
                curOpeSta = CarOperateState.Normal;
            }
        }
        else if (curOpeSta == CarOperateState.TurnLeft)
        {
            if (offset >= offsetAim)
            {
                offset = Mathf.Lerp(offset, offsetAim, Time.deltaTime);
                curOpeSta = CarOperateState.Normal;
            }
        }
        else
        {//偏移处理

            if (Mathf.Abs(offsetAim - offset) > 0.01f)
            {
                float de = offsetMinStep * InGameCtrl.Instance.UpdateFrameTime / 1000;
                if (offsetAim > offset)
                {
                    offset = Mathf.Lerp(offset, offset + de, Time.deltaTime);
                }
                else
                {
                    offset = Mathf.Lerp(offset, offset - de, Time.deltaTime);
                }
            }
            else
            {
                offset = offsetAim;
            }
        }
    }

    /// <summary>
    /// Advances the car one frame. It adds the frame distance and any lane-change step, builds the
    /// world position and angles, moves the transform (BoostMove may add more forward there), then
    /// moves on through waypoints while forward exceeds the current segment's length. It reads
    /// roadinfo[wpIndex + 1], and the wraparounds below reset wpIndex to 0 before it nears the end
    /// of the list.
    /// </summary>
    private void CheckPoint()
    {
        float cosTheta;
        float sinTheta;
        float deltaOffset = 0;
        float deltaForward;
        WayPoint wayPoint = RoadInfo.Instance.roadinfo[this.wpIndex];
        WayPoint wayPoint1 = RoadInfo.Instance.roadinfo[wpIndex + 1];
        Vector3 fx = wayPoint1.pos - wayPoint.pos;											//两个路点的方向向量
        Vector3 fxUpVertical = wayPoint.posAside(-RoadInfo.Instance.roadHalfWidth);		//相对于路点HalfRoadWidth处的组标点
        Vector3 leftVec = fxUpVertical - wayPoint.pos;											//路点指向最左边的向量
        deltaForward = this.speed;
        float deltaForwardSave = deltaForward;

        cosTheta = Mathf.Cos(theta);
        sinTheta = Mathf.Sin(theta);
        if (curOpeSta == CarOperateState.TurnRight)
        {
            // Lane-change rate: 1.56 * 0.02 * 2.8 ≈ 0.087 per frame at the default fixed step, so
            // one 1.56 lane takes about 18 frames.
            deltaOffset = -this.offsetMinStep * Time.fixedDeltaTime * offsetSpeeds;
        }
        else if (curOpeSta == CarOperateState.TurnLeft)
        {
            deltaOffset = this.offsetMinStep * Time.fixedDeltaTime * offsetSpeeds;
        }

        CarCtrl tpCarCtrl = InGameCtrl.Instance.carCtrl;
        // Keeps AI cars near the player. Behind by backwardWayPointIndex or more, they get extra
        // acceleration that grows with the gap; with an index of 10 and a gap of 20, acc is
        // applied three times over. Ahead by forwardWayPointIndex or more, they brake the same
        // way, down to 0. Otherwise their speed becomes the player's times a random rate, which
        // takes effect from the next frame.
        if (isArtificialIntelligence && tpCarCtrl != null)
        {
            if (carAttri.wpIndex <= tpCarCtrl.wpIndex - aiProperty.backwardWayPointIndex)//水平不共线
            {//加点

                this.trulySpeed = trulySpeed + acc * (1 + (float)(tpCarCtrl.wpIndex - carAttri.wpIndex) / aiProperty.backwardWayPointIndex) * InGameCtrl.Instance.UpdateFrameTime / 1000;
                deltaForward = this.trulySpeed * InGameCtrl.Instance.UpdateFrameTime / 1000;
            }
            else if (carAttri.wpIndex >= tpCarCtrl.wpIndex + aiProperty.forwardWayPointIndex)
            {//减点
                this.trulySpeed = trulySpeed - acc * (1 + (float)(carAttri.wpIndex - tpCarCtrl.wpIndex) / aiProperty.forwardWayPointIndex) * InGameCtrl.Instance.UpdateFrameTime / 1000;
                if (this.trulySpeed < 0)
                {
                    this.trulySpeed = 0;
                }
                deltaForward = this.trulySpeed * InGameCtrl.Instance.UpdateFrameTime / 1000;
            }
            else
            {
                trulySpeed = tpCarCtrl.trulySpeed * UnityEngine.Random.Range(aiProperty.aiMinRateRange, aiProperty.aiMaxRateRange);
            }
        }

        this.forward = this.forward + deltaForward;
        this.offset = this.offset + deltaOffset;
        OffsetCorrect();
        this.moveVec = wayPoint.posAside(forward, -offset);
        // Centre of the road at the same forward distance, ignoring the lateral offset.
        this.middlePoint = wayPoint.posAside(forward, 0);

        angleH = Norm((float)Math.Atan2(sinTheta, cosTheta * wayPoint.cosV) + wayPoint.angleH);

        // Turns the road heading into a Unity yaw in degrees: angleH 0 gives 90° and angleH π
        // gives 270° after the negative result is wrapped.
        float tpEulerAngle = -wayPoint.angleH + Mathf.PI / 2;

        tpEulerAngle = tpEulerAngle * Mathf.Rad2Deg;

        if (tpEulerAngle <= 0)
        {
            realeularAngle = tpEulerAngle + 360;
        }
        else
        {
            realeularAngle = tpEulerAngle;
        }

        angleV = Norm((float)Math.Asin(cosTheta * wayPoint.sinV));											//偏移角度

        CarCommonMove(moveVec);//物体运动
        // Segment length at this lateral offset, so inner and outer lanes use up a waypoint at
        // different distances.
        float augLength = wayPoint.getLengthByOffset(-offset, RoadInfo.Instance.roadHalfWidth);
        while (forward > augLength)
        {
            forward -= augLength;
            wpIndex += 1;
            // Reaching endPoint - 2 counts as crossing the finish; the index wraps to 0 and round
            // counts up.
            if (wpIndex >= InGameCtrl.Instance.endPoint - 2)//根据车道调整wp
            {
                if (!isHitEndLine)
                {
                    isHitEndLine = true;
                }
                round += 1;
                wpIndex = 0;
                if (round < 100)
                {
                    cosTheta = Mathf.Cos(theta);
                    augLength = wayPoint.getLengthByOffset(-offset, RoadInfo.Instance.roadHalfWidth);
                }

            }
            // A second, independent wrap near the end of the waypoint list, which also sets
            // isEndLap.
            if (wpIndex >= RoadInfo.Instance.roadinfo.Count - 10)
            {
                if (!isEndLap)
                {
                    isEndLap = true;
                }
                round += 1;
                wpIndex = 0;
                if (round < 100)
                {
                    cosTheta = Mathf.Cos(theta);
                    augLength = wayPoint.getLengthByOffset(-offset, RoadInfo.Instance.roadHalfWidth);
                }
            }
            float curveVal;
            float oldAngle = wayPoint.angleH;
            wayPoint = RoadInfo.Instance.roadinfo[wpIndex];
            augLength = wayPoint.getLengthByOffset(-offset, RoadInfo.Instance.roadHalfWidth);
            curveVal = wayPoint.angleH - oldAngle;
            if (wayPoint.angleH < 0)
                curveVal += 2 * Mathf.PI;
            // Each waypoint crossed clamps the tilt to ±π/8.
            if (theta > Mathf.PI / 8)//角度限制
                theta = Mathf.PI / 8;
            else if (theta < -Mathf.PI / 8)
                theta = -Mathf.PI / 8;
        }
    }

    /// <summary>
    /// AI version of CheckPoint without catch-up and without end-line flags. The lane step here is
    /// 1.56 * UpdateFrameTime / 1000, 0.0312 at 20 ms, so one lane takes about 50 frames.
    /// </summary>
    private void CheckPointAI()
    {
        float cosTheta;
        float sinTheta;
        float deltaOffset = 0;
        float deltaForward;
        WayPoint wayPoint = RoadInfo.Instance.roadinfo[this.wpIndex];
        WayPoint wayPoint1 = RoadInfo.Instance.roadinfo[wpIndex + 1];
        Vector3 fx = wayPoint1.pos - wayPoint.pos;											//两个路点的方向向量
        Vector3 fxUpVertical = wayPoint.posAside(-RoadInfo.Instance.roadHalfWidth);		//相对于路点HalfRoadWidth处的组标点
        Vector3 leftVec = fxUpVertical - wayPoint.pos;											//路点指向最左边的向量
        deltaForward = this.speed;
        float deltaForwardSave = deltaForward;

        cosTheta = Mathf.Cos(theta);
        sinTheta = Mathf.Sin(theta);
        if (curOpeSta == CarOperateState.TurnRight)
        {
            deltaOffset = -this.offsetMinStep * InGameCtrl.Instance.UpdateFrameTime / 1000;
        }
        else if (curOpeSta == CarOperateState.TurnLeft)
        {
            deltaOffset = this.offsetMinStep * InGameCtrl.Instance.UpdateFrameTime / 1000;
        }
        this.forward = this.forward + deltaForward;
        this.offset = this.offset + deltaOffset;
        OffsetCorrect();
        this.moveVec = wayPoint.posAside(forward, -offset);
        angleH = Norm((float)Math.Atan2(sinTheta, cosTheta * wayPoint.cosV) + wayPoint.angleH);
        angleV = Norm((float)Math.Asin(cosTheta * wayPoint.sinV));											//偏移角度

        CarCommonMoveAI(moveVec);//物体运动
        float augLength = wayPoint.getLengthByOffset(-offset, RoadInfo.Instance.roadHalfWidth);
        while (forward > augLength)
        {
            forward -= augLength;
            wpIndex += 1;
            if (wpIndex >= InGameCtrl.Instance.endPoint - 2)//根据车道调整wp
            {
                round += 1;
                wpIndex = 0;
                if (round < 100)
                {
                    cosTheta = Mathf.Cos(theta);
                    augLength = wayPoint.getLengthByOffset(-offset, RoadInfo.Instance.roadHalfWidth);
                }

            }
            float curveVal;
            float oldAngle = wayPoint.angleH;
            wayPoint = RoadInfo.Instance.roadinfo[wpIndex];
            augLength = wayPoint.getLengthByOffset(-offset, RoadInfo.Instance.roadHalfWidth);
            curveVal = wayPoint.angleH - oldAngle;
            if (wayPoint.angleH < 0)
                curveVal += 2 * Mathf.PI;
            if (theta > Mathf.PI / 8)//角度限制
                theta = Mathf.PI / 8;
            else if (theta < -Mathf.PI / 8)
                theta = -Mathf.PI / 8;
        }
    }


    /// <summary>
    /// Makes the first move copy the target angles into the smoothing history, so the car does not
    /// swing in from zero.
    /// </summary>
    private bool initialStatus = true;

    //AI2
    private void CarCommonMoveAI(Vector3 position)
    {
        if (initialStatus)
        {
            lastAngleV = angleV;
            lastAngleH = angleH;
            initialStatus = false;
        }

        //以下为物体运动几何计算
        transform.rotation = Quaternion.identity;
        iAngleV = i(angleV, lastAngleV, 0.1f);//角度平滑处理
        iAngleH = i(angleH, lastAngleH, 0.1f);


        transform.root.position = Vector3.zero;//移动位置
        transform.root.Translate(moveVec);//移动位置


        BoostMove();

        transform.Rotate(Vector3.up, (-iAngleH + Mathf.PI / 2) * Mathf.Rad2Deg);//朝向
        transform.Rotate(Vector3.right, -iAngleV * Mathf.Rad2Deg);//绕组标原点旋转

        lastAngleV = iAngleV;
        lastAngleH = iAngleH;
    }

    /// <summary>
    /// Shows the once-only guide window when the boost that just ended was a perfect start and
    /// guide flag 20 is not yet set.
    /// </summary>
    void ShowGuidePerfectStart()
    {
        if (speedUpType_Tools == SpeedUpTypeEnum.PerfectStart && !AppConfig.g_pInfo.IsFishGuideFlgExist(20))
        {
            UITeachPropIngame p = (UITeachPropIngame)UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachPropInGame, null);
            p.SetWindowPara("收集氮气，可使用氮气加速！", 0, -270, 0, -270);
        }
    }

    #region 加减速机制
    public float CountdownUp = 0;
    public float BoostDownDegreeTools = 0;
    public float CountdownDown = 0;
    /// <summary>
    /// Boosts and slowdowns push forward directly, apart from trulySpeed. With trueSpeedMaxDefult
    /// 20 the bonus per frame is 0.2 for a boost strip, 0.3 for nitrogen, 0.5 for prop, skill and
    /// reached-gear boosts, and 0.15 for the player's perfect start. Time is counted in ms by
    /// adding UpdateFrameTime.
    /// </summary>
    private void BoostMove()
    {
        if (IsBoostUp)
        {
            float finalUp = 2.5f;
            switch (speedUpType_Tools)
            {
                case SpeedUpTypeEnum.BoostBlock:
                    forward += (trueSpeedMaxDefult / 5) * 0.02f * finalUp;
                    break;
                case SpeedUpTypeEnum.Nitrogen:
                    forward += (trueSpeedMaxDefult / 5) * 0.03f * finalUp;
                    break;
                case SpeedUpTypeEnum.Prop:
                    forward += (trueSpeedMaxDefult / 5) * 0.05f * finalUp;
                    break;
                case SpeedUpTypeEnum.BoostSkill:
                    forward += (trueSpeedMaxDefult / 5) * 0.05f * finalUp;
                    break;
                case SpeedUpTypeEnum.ChangeGear:
                    break;
                case SpeedUpTypeEnum.ChangeGear_isReach:
                    forward += (trueSpeedMaxDefult / 5) * 0.05f * finalUp;
                    break;
                case SpeedUpTypeEnum.PerfectStart:
                    if (isArtificialIntelligence)
                    {
                        if (artificialIntelligenceType == 0)
                        {
                            // AI perfect starts scale with the player's car's max speed, with a
                            // random factor that depends on AI type.
                            forward += InGameCtrl.Instance.carCtrl.carAttri.MaxSpeed * 0.003f * finalUp*(1+UnityEngine.Random.Range(-0.05f,0.05f));
                        }
                        else if (artificialIntelligenceType == 1)
                        {
                            forward += InGameCtrl.Instance.carCtrl.carAttri.MaxSpeed * 0.003f * finalUp * (1 + UnityEngine.Random.Range(0.05f, 0.1f));
                        }
                        else if (artificialIntelligenceType == 2)
                        {
                            forward += InGameCtrl.Instance.carCtrl.carAttri.MaxSpeed * 0.003f * finalUp * (1 + UnityEngine.Random.Range(-0.05f, -0.1f));
                        }
                    }
                    else
                    {
                        forward += trueSpeedMaxDefult * 0.003f * finalUp;
                    }
                    break;
            }
            CountdownUp += InGameCtrl.Instance.UpdateFrameTime;

            if (CountdownUp >= BoostUpTime)
            {
                EndSpeedUp();
                if (!IsAI)
                {
                    ShowGuidePerfectStart();
                }
            }
        }
        if (IsBoostDown)//减速度
        {
            // With UpdateFrameTime 20 the test reduces to trulySpeed > SportSpeed[SpeedDownSport].
            // A car at or below that gear's cap is not pushed back, and its slowdown clock stops
            // too.
            if (SportSpeed[SpeedDownSport] * 0.02f < trulySpeed * InGameCtrl.Instance.UpdateFrameTime / 1000)
            {
                // Example: gear cap 12, degree 0.016 and full strength take 0.192 off forward per
                // frame.
                forward -= SportSpeed[SpeedDownSport] * BoostDownDegree * BoostDownDegreeTools;
                if (forward <= 0)
                {
                    forward = 0;
                }
                CountdownDown += InGameCtrl.Instance.UpdateFrameTime;
                // Full strength for BoostDownTime ms, then a straight fade over BoostDownUpTime.
                // With 2000 and 2000, strength is 0.5 at 3000 ms, and the slowdown ends at 4000
                // ms.
                float TimeDiff = CountdownDown - BoostDownTime;
                if (TimeDiff > 0)
                {
                    if (TimeDiff < BoostDownUpTime)
                    {
                        BoostDownDegreeTools = (BoostDownUpTime - TimeDiff) / BoostDownUpTime;
                        BoostDownDegreeTools = BoostDownDegreeTools <= 0 ? 0 : BoostDownDegreeTools;
                        // currentState goes back to Normal early in the fade while IsBoostDown
                        // keeps the pushback running.
                        if (TimeDiff < 50)
                        {
                            currentState = CarState.Normal;
                        }
                    }
                    else
                    {
                        EndSpeedDown();
                    }
                }
            }
        }
        // After a failed shift acc is held until 4500 ms pass, then set back to accDefult.
        if (IsDoChangeSpfail)
        {
            CountdownSpFail += InGameCtrl.Instance.UpdateFrameTime;
            if (CountdownSpFail >= ChangeSpfailDownTime)
            {
                acc = accDefult;
                CountdownSpFail = 0;
                IsDoChangeSpfail = false;
            }

        }
        // Queued gear-ups are checked on every move, so a gear-up only happens while the car is
        // being moved.
        DoThingsForWhileNum();

    }
    //完美起步

    public void DoStartPerfect()
    {
        IsPerfect = true;
        carAttri.carEvent = CarEvent.Normal;
    }
    //完美起步
    public float CountdownStartP = 0;
    //是否在完美起步状态
    public bool IsPerfect = false;
    //对档位变换进行运算
    public void DoThingsForWhileNum()
    {
        if (Sport <= 5 && ChangeSport != null && ChangeSport.Count != 0)
        {
            foreach (int i in ChangeSport)
            {
                if (InGameCtrl.Instance.DoWhileNum == i)
                {
                    DoChangeSport();
                }
            }
        }
    }

    
    public bool IsChangeSpFail = false;//换挡失败
    public bool IsDoChangeSpfail = false;
    public float CountdownSpFail = 0;
    //对档位进行上升处理
    public void DoChangeSport()
    {
        if (Sport >= SportSpeed.Length - 1)
            return;
        Sport++;
        trueSpeedMax = SportSpeed[Sport];
        if (IsChangeSpFail)
        {
            IsDoChangeSpfail = true;
            IsChangeSpFail = false;
            acc = accDefult;
            if (CountdownSpFail != 0)
            {
                CountdownSpFail -= ChangeSpfailDownTime;
            }
            else
            {
                CountdownSpFail = 0;
            }
        }
    }

    #endregion

    /// <summary>
    /// Player placement, the same as CarCommonMoveAI except that the euler angles are also zeroed
    /// before the yaw and pitch rotations.
    /// </summary>
    private void CarCommonMove(Vector3 position)
    {
        if (initialStatus)
        {
            lastAngleV = angleV;
            lastAngleH = angleH;
            initialStatus = false;
        }

        //以下为物体运动几何计算
        transform.rotation = Quaternion.identity;
        iAngleV = i(angleV, lastAngleV, 0.1f);//角度平滑处理
        iAngleH = i(angleH, lastAngleH, 0.1f);


        transform.root.position = Vector3.zero;//移动位置
        transform.root.Translate(moveVec);//移动位置

        BoostMove();

        float tpAngle1 = (-iAngleH + Mathf.PI / 2) * Mathf.Rad2Deg;
        float tpAngle2 = -iAngleV * Mathf.Rad2Deg;
        transform.eulerAngles = Vector3.zero;
        transform.Rotate(Vector3.up, tpAngle1);//朝向
        transform.Rotate(Vector3.right, tpAngle2);//绕组标原点旋转

        lastAngleV = iAngleV;
        lastAngleH = iAngleH;
    }
    //渐变处理
    private float i(float paramFloat1, float paramFloat2, float rate)
    {
        if (Mathf.Abs(paramFloat1 - paramFloat2) > Mathf.PI)
        {
            if (paramFloat1 < 0)
            {
                paramFloat1 += Mathf.PI * 2;
            }
            if (paramFloat2 < 0)
            {
                paramFloat2 += Mathf.PI * 2;
            }
        }
        return Norm(rate * paramFloat1 + (1 - rate) * paramFloat2);
    }
    /// <summary>
    /// Wraps an angle into [-π, π] by adding or subtracting 2π until it fits.
    /// </summary>
    private float Norm(float paramFloat)
    {
        if (paramFloat < -Mathf.PI)
        {
            paramFloat += Mathf.PI * 2;
            return Norm(paramFloat);
        }
        if (paramFloat > Mathf.PI)
        {
            paramFloat -= Mathf.PI * 2;
            return Norm(paramFloat);
        }
        return paramFloat;
    }

    //射线碰撞计算
    private void RayCollison()
    {
        RaycastHit rh;

        Vector3 down = -transform.up;
        Ray ray = new Ray(transform.TransformPoint(0, 2, 0), down);
        if (Physics.Raycast(ray, out rh, 30))
        {
            if (rh.transform.gameObject.name.Contains("jiasudai"))
            {
                if (!isHitSpeedUp)
                {
                    isHitSpeedUp = true;
                    // The player's boost is also reported to InGameCtrl; the AI version skips
                    // this.
                    InGameCtrl.Instance.UpdateSpeedUp(SpeedUpTypeEnum.BoostBlock);
                    SpeedUp(SpeedUpTypeEnum.BoostBlock, Sport, 0);
                }

            }
            else
            {
                isHitSpeedUp = false;
            }
            //car is high int terrain
            if (rh.distance < centerHigh - centerHighDelta)
            {
                // Example: a hit at distance 1.5 gives a gap of 0.45, lifted by 0.405.
                float d = centerHigh - rh.distance;
                d = Mathf.Lerp(d, 0, 0.1f);
                gravityTrans = new Vector3(0, d, 0);

                if (isFreefall)
                {
                    isFreefall = false;
                }
                freefall_velocity = Vector3.zero;
                //car is fall from the sky
            }
            else if (rh.distance >= centerHigh - centerHighDelta && rh.distance <= centerHigh + centerHighDelta)
            {
                gravityTrans = Vector3.zero;
                if (isFreefall)
                {
                    isFreefall = false;
                }
                freefall_velocity = Vector3.zero;
            }
            else
            {
                freefall_velocity += simulation_gravity;
                float wd = rh.distance - 0.5f;
                if (freefall_velocity.magnitude > wd)
                {
                    gravityTrans = new Vector3(0, -wd, 0);
                }
                else
                {
                    gravityTrans = freefall_velocity;
                }
                isFreefall = true;
            }
        }
        else
        {
            // No ground within 30 units: the fall speed keeps growing without limit and the strip
            // latch is cleared.
            freefall_velocity += simulation_gravity;
            gravityTrans = freefall_velocity;
            isFreefall = true;
            isHitSpeedUp = false;
        }
    }

    /// <summary>
    /// Same ground and strip handling as RayCollison, without notifying InGameCtrl.
    /// </summary>
    private void RayCollisonAI()
    {
        RaycastHit rh;

        Vector3 down = -transform.up;

        Ray ray = new Ray(transform.TransformPoint(0, 2, 0), down);
        if (Physics.Raycast(ray, out rh, 30))
        {
            if (rh.transform.gameObject.name.Contains("jiasudai"))
            {
                if (!isHitSpeedUp)
                {
                    isHitSpeedUp = true;
                    SpeedUp(SpeedUpTypeEnum.BoostBlock, Sport, 0);
                }

            }
            else
            {
                isHitSpeedUp = false;
            }
            //car is high int terrain
            if (rh.distance < centerHigh - centerHighDelta)
            {
                float d = centerHigh - rh.distance;
                d = Mathf.Lerp(d, 0, 0.1f);
                gravityTrans = new Vector3(0, d, 0);

                if (isFreefall)
                {
                    isFreefall = false;
                }
                freefall_velocity = Vector3.zero;
                //car is fall from the sky
            }
            else if (rh.distance >= centerHigh - centerHighDelta && rh.distance <= centerHigh + centerHighDelta)
            {
                gravityTrans = Vector3.zero;
                if (isFreefall)
                {
                    isFreefall = false;
                }
                freefall_velocity = Vector3.zero;
            }
            else
            {
                freefall_velocity += simulation_gravity;
                float wd = rh.distance - 0.5f;
                if (freefall_velocity.magnitude > wd)
                {
                    gravityTrans = new Vector3(0, -wd, 0);
                }
                else
                {
                    gravityTrans = freefall_velocity;
                }
                isFreefall = true;
            }
        }
        else
        {
            freefall_velocity += simulation_gravity;
            gravityTrans = freefall_velocity;
            isFreefall = true;
            isHitSpeedUp = false;
        }
    }
    #region 加减速算法
    //速度修改
    public void SpeedUp(SpeedUpTypeEnum speedUpType, int SpeedUpSport, float totaltime = 0)
    {
        if (isUploadEndData) return;
        speedUpType_Tools = speedUpType;
        switch (speedUpType)
        {
            case SpeedUpTypeEnum.BoostBlock:
                if (currentState != CarState.SpeedUp)
                {
                    IsBoostUp = true;
                    currentState = CarState.SpeedUp;
                    BoostUpTime = 1200;
                    float remainTime = BoostUpTime / 1000;
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpTailWeiZhu(effectTransform, kartid, remainTime);
                    StartCoroutine(PlayHuoxing(remainTime));
                    if (!IsAI)
                    {
                        AudioManager.GetInstance.Play(AudioManager.GetInstance.jiasuban, Vector3.zero, false, 0f);
                        AudioManager.GetInstance.PlayNpcClip(56);
                        UIInGame.Instance.SetSpeedRate(1.5f);
                    }
                }
                break;
            case SpeedUpTypeEnum.Nitrogen:
                if (currentState != CarState.SpeedUp)
                {
                    IsBoostUp = true;
                    currentState = CarState.SpeedUp;
                    BoostUpTime = 4200;
                    float remainTime = 0;
                    if (BoostUpTime != 0)
                    {
                        remainTime = BoostUpTime / 1000;
                    }
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpTailWeiZhu(effectTransform, kartid, remainTime);
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpLineBlue(effectTransform, kartid, remainTime);
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpJiya(effectTransform, remainTime);
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpFrontBlue(effectTransform, remainTime);
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpWeidengBlue(effectTransform, kartid, remainTime);
                    StartCoroutine(PlayHuoxing(remainTime));

                    if (!IsAI)
                    {
                        AudioManager.GetInstance.Play(AudioManager.GetInstance.jiasuban, Vector3.zero, false, 0f);
                        AudioManager.GetInstance.PlayNpcClip(57);
                        UIInGame.Instance.SetSpeedRate(2f);
                    }
                }
                else
                {
                    // Example: 1000 ms into a 4200 ms nitro, a second nitro raises the total to
                    // 8400, leaving 7400 ms.
                    BoostUpTime += 4200;
                }
                break;
            case SpeedUpTypeEnum.Prop:
                if (currentState != CarState.SpeedUp)
                {
                    IsBoostUp = true;
                    currentState = CarState.SpeedUp;
                    BoostUpTime = 1000;
                    float remainTime = BoostUpTime / 1000;
                    StartCoroutine(PlayHuoxing(remainTime));
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpLineNewYellow(effectTransform, kartid, remainTime);
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpJiya(effectTransform, remainTime);
                    if (!IsAI)
                    {
                        AudioManager.GetInstance.PlayNpcClip(57);
                        UIInGame.Instance.SetSpeedRate(1.6f);
                    }
                }
                else
                {
                    BoostUpTime += 1000;
                }
                break;
            case SpeedUpTypeEnum.BoostSkill:
                if (currentState != CarState.SpeedUp)
                {
                    IsBoostUp = true;
                    currentState = CarState.SpeedUp;
                    // Active skill 2 scales the length: bonus 1.5 gives 1500 ms.
                    if (this.carAttri.nCurrentActiveSkill == 2)
                    {
                        float skillBonus = this.carAttri.fCurrentActiveSkillBonus;
                        BoostUpTime = 1000 * skillBonus;
                    }
                    else
                    {
                        BoostUpTime = 1000;
                    }

                    float remainTime = BoostUpTime / 1000;
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpLineYellow(effectTransform, kartid, remainTime);
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpTailYellow(effectTransform, kartid, remainTime);
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpJiya(effectTransform, remainTime);
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpFrontYellow(effectTransform, 0.5f);
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpWeidengYellow(effectTransform, kartid, remainTime);
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpLighting(effectTransform, remainTime);
                    StartCoroutine(PlayHuoxing(remainTime));
                    if (!IsAI)
                    {
                        AudioManager.GetInstance.PlayNpcClip(57);
                        UIInGame.Instance.SetSpeedRate(carAttri.fCurrentActiveSkillBonus);
                    }
                }
                else
                {
                    if (this.carAttri.nCurrentActiveSkill == 2)
                    {
                        float skillBonus = this.carAttri.fCurrentActiveSkillBonus;
                        // A repeat sets the length instead of adding to it; if CountdownUp is
                        // already past it, the boost ends on the next move.
                        BoostUpTime = 1000 * skillBonus;
                    }
                    else
                    {
                        BoostUpTime = 1000;
                    }
                }
                break;
            case SpeedUpTypeEnum.ChangeGear:
                break;
            case SpeedUpTypeEnum.ChangeGear_isReach:
                if (currentState != CarState.SpeedUp)
                {
                    IsBoostUp = true;
                    currentState = CarState.SpeedUp;
                    BoostUpTime = 3000;
                    float remainTime = BoostUpTime / 1000;
                    MonoSingleton<EffectManager>.instance.PlaySpeedUpTailBlue(effectTransform, kartid, remainTime);
                    if (!IsAI)
                    {
                        AudioManager.GetInstance.Play(AudioManager.GetInstance.jiasuban, Vector3.zero, false, 0f);
                    }

                    StartCoroutine(PlayHuoxing(remainTime));
                }
                break;
            case SpeedUpTypeEnum.PerfectStart:
                if (currentState != CarState.SpeedUp)
                {
                    IsBoostUp = true;
                    currentState = CarState.SpeedUp;
                    if (isArtificialIntelligence)
                    {
                        int backType = artificialIntelligenceType;
                        // AI perfect-start length by type: type 0 exactly 1.5 s, type 1 2.5–3.5 s,
                        // type 2 4.5–6.5 s.
                        BoostUpTime = UnityEngine.Random.Range(1.5f + ((((backType) * (backType + 1)) / 2) * 1), 1.5f + ((((backType) * (backType + 1)) / 2) * 1) + backType) * 1000;
                    }
                    else
                    {
                        // Player length grows with acceleration: acc 3 gives 3000 ms and acc 4
                        // about 3690 ms.
                        BoostUpTime = ((acc - 3) / 1.45f + 3) * 1000;
                    }

                    float remainTime = BoostUpTime / 1000;
                    MonoSingleton<EffectManager>.instance.PlayPerfectStartEffect(effectTransform, kartid, remainTime);
                    if (!IsAI)
                    {
                        AudioManager.GetInstance.Play(AudioManager.GetInstance.jiasuban, Vector3.zero, false, 0f);
                        UIInGame.Instance.SetSpeedRate(2f);
                    }

                }
                break;
        }
        // Types that set nothing above, such as ChangeGear, still force the boosting state here.
        if (currentState != CarState.SpeedUp)
        {
            currentState = CarState.SpeedUp;
            IsBoostUp = true;
        }
        this.SpeedUpSport = SpeedUpSport;
    }
    /// <summary>
    /// Clears the slowdown and restores the default timings. BoostDownUpTime and strength go to 0
    /// until GetBoostDownUpTime sets them on the next fresh slowdown.
    /// </summary>
    public void EndSpeedDown()
    {
        currentState = CarState.Normal;
        IsBoostDown = false;
        CountdownDown = 0;
        BoostDownTime = BoostDownDefalut;
        BoostDownDegree = 0.02f;
        BoostDownUpTime = 0;
        BoostDownDegreeTools = 0;
        if (!IsAI)
        {
            UIInGame.Instance.SetSpeedRate(1f);
        }
    }
    /// <summary>
    /// Clears the boost and its clock, and puts the player's speedometer rate back to 1.
    /// </summary>
    public void EndSpeedUp()
    {
        currentState = CarState.Normal;
        IsBoostUp = false;
        CountdownUp = 0;
        BoostUpTime = 0;
        if (!IsAI)
        {
            UIInGame.Instance.SetSpeedRate(1f);
        }
    }
    //减速
    public void SpeedDown(SpeedDownTypeEnum speedDownType, int SpeedDownSport, object pAny = null)
    {
        switch (speedDownType)
        {
            //空投导弹
            case SpeedDownTypeEnum.Missiled:
                if (currentState != CarState.SpeedDown)
                {
                    IsBoostDown = true;
                    currentState = CarState.SpeedDown;
                    BoostDownTime = 2000;
                    BoostDownUpTime = GetBoostDownUpTime(SpeedDownTypeEnum.Missiled);
                }
                else
                {
                    BoostDownTime = 2000;
                    CountdownDown = 0;
                }
                if (!IsAI)
                {
                    UIInGame.Instance.SetSpeedRate(0.1f);
                }
                break;
            //龙卷风
            case SpeedDownTypeEnum.Tornado:
                CarAttri pAttr = null;
                if (pAny != null)
                {
                    // pAny must hold a boxed int racer id for the attacker.
                    InGameCtrl.Instance.carTab.TryGetValue((int)pAny, out pAttr);
                }
                if (currentState != CarState.SpeedDown)
                {
                    IsBoostDown = true;
                    currentState = CarState.SpeedDown;
                    // An attacker with active skill 4 lengthens the slowdown: bonus 2 gives 2000
                    // ms.
                    if (pAttr != null && pAttr.nCurrentActiveSkill == 4)
                    {
                        float skillBonus = pAttr.fCurrentActiveSkillBonus;
                        BoostDownTime = 1000 * skillBonus;
                    }
                    else
                    {
                        BoostDownTime = 1000;
                    }
                    BoostDownUpTime = GetBoostDownUpTime(SpeedDownTypeEnum.Tornado);
                }
                else
                {
                    CountdownDown = 0;
                    if (pAttr != null && pAttr.nCurrentActiveSkill == 4)
                    {
                        float skillBonus = pAttr.fCurrentActiveSkillBonus;
                        BoostDownTime = 1000 * skillBonus;
                    }
                    else
                    {
                        BoostDownTime = 1000;
                    }
                }
                if (!IsAI)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    string key = "tornadoAttack";
                    dic.Add(key, "被龙卷风击中次数");
                    TalkingDataGA.OnEvent("tornadoAttack", dic);

                    if (pAttr != null)
                    {
                        UIInGame.Instance.SetSpeedRate(pAttr.fCurrentActiveSkillBonus);
                    }
                }
                break;
            //路障
            case SpeedDownTypeEnum.RoadBlocks:
                break;
            //障碍箱
            case SpeedDownTypeEnum.RoadBox:
                if (currentState != CarState.SpeedDown)
                {
                    IsBoostDown = true;
                    currentState = CarState.SpeedDown;
                    BoostDownTime = 2100;
                    BoostDownUpTime = GetBoostDownUpTime(SpeedDownTypeEnum.RoadBox);
                }
                else
                {
                    CountdownDown = 0;
                    BoostDownTime = 2100;
                }
                if (!IsAI)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    TalkingDataGA.OnEvent("knockObstacle", dic);
                    UIInGame.Instance.SetSpeedRate(0.4f);
                }
                break;
            //路障车
            case SpeedDownTypeEnum.RoadCar:
                if (currentState != CarState.SpeedDown)
                {
                    IsBoostDown = true;
                    currentState = CarState.SpeedDown;
                    BoostDownTime = 1250;
                    BoostDownUpTime = GetBoostDownUpTime(SpeedDownTypeEnum.RoadCar);
                }
                else
                {
                    CountdownDown = 0;
                    BoostDownTime = 1250;
                }
                if (!IsAI)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    TalkingDataGA.OnEvent("knockObstacle", dic);
                    UIInGame.Instance.SetSpeedRate(0.2f);
                }
                break;

            case SpeedDownTypeEnum.RoadRailing:
                if (currentState != CarState.SpeedDown)
                {
                    IsBoostDown = true;
                    currentState = CarState.SpeedDown;
                    BoostDownTime = 1500;
                    BoostDownUpTime = GetBoostDownUpTime(SpeedDownTypeEnum.RoadRailing);
                }
                else
                {
                    CountdownDown = 0;
                    BoostDownTime = 1500;
                }
                if (!IsAI)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    TalkingDataGA.OnEvent("knockObstacle", dic);
                    UIInGame.Instance.SetSpeedRate(0.6f);
                }
                break;
            //赛车
            case SpeedDownTypeEnum.RaceCar:
                IsBoostDown = true;
                currentState = CarState.SpeedDown;
                BoostDownTime = 500;
                BoostDownUpTime = GetBoostDownUpTime(SpeedDownTypeEnum.RaceCar);
                CountdownDown = 0;
                if (!IsAI)
                {
                    UIInGame.Instance.SetSpeedRate(0.3f);
                }
                break;
        }
        if (currentState != CarState.SpeedDown)
        {
            currentState = CarState.SpeedDown;
            IsBoostDown = true;
        }
        this.SpeedDownSport = SpeedDownSport;
    }
    //更改换挡状态 档位
    public void setChangeSportCorrect(ChangeSportEvent changeSportEvent, int DoFrameNum)
    {
        switch (changeSportEvent)
        {
            case ChangeSportEvent.early:
                this.IsChangeSpFail = true;
                break;
            case ChangeSportEvent.late:
                break;
            default:
                break;
        }
        if (DoFrameNum > InGameCtrl.Instance.DoWhileNum)
        {
            DoThingsChangeSport = DoFrameNum;
            ChangeSport.Add(DoThingsChangeSport);
        }
        else
        {
            DolateChangeSport(InGameCtrl.Instance.DoWhileNum - DoFrameNum);

        }
    }
    //按比例加速
    public void DolateChangeSport(int DisFrameNum)
    {
        DoChangeSport();
        float Coredis = GetCorectDiscance(DisFrameNum);
        forward += Coredis;
    }
    //速度更变后需对forward进行更变
    public float GetCorectDiscance(int DisFrameNum)
    {
        int UseTime = 0;
        float dis = 0;
        if (this.Sport + 1 >= this.BoostTime.Length)
        {
            UseTime = BoostTime[this.Sport];
        }
        else
        {
            UseTime = BoostTime[this.Sport + 1];
        }


        if (UseTime < DisFrameNum)
        {
            float acc1 = (SportSpeed[Sport] - SportSpeed[Sport - 1]);
            float base1 = (acc1 / 2) * UseTime * InGameCtrl.Instance.UpdateFrameTime / 1000;
            float base2 = (DisFrameNum - UseTime) * (acc1) * InGameCtrl.Instance.UpdateFrameTime / 1000;
            dis = base1 + base2;
        }
        else
        {
            float acc1 = accDefult * InGameCtrl.Instance.UpdateFrameTime / 1000;
            float base1 = acc1 * DisFrameNum;
            dis = (base1 / 2) * DisFrameNum * InGameCtrl.Instance.UpdateFrameTime / 1000;
        }
        return dis;
    }
    //更改换挡状态 速度
    public void DoChangeSport(int ChangeNum, ChangeSportEvent result)
    {
        if (Sport < SportSpeed.Length - 1)
        {
            DoThingsChangeSport = InGameCtrl.Instance.DoWhileNum + InGameCtrl.Instance.DoThingsLate;
            ChangeSport.Add(DoThingsChangeSport);
            if (result == ChangeSportEvent.Perfect)
            {
                InGameCtrl.Instance.UpdateChangeSportState(1, Sport);
            }
            else if (result == ChangeSportEvent.late)
            {
                InGameCtrl.Instance.UpdateChangeSportState(3, Sport);
            }
            else
            {
                IsChangeSpFail = true;
                InGameCtrl.Instance.UpdateChangeSportState(2, Sport);
            }
        }
    }
    //AI更改换挡状态 速度,
    public void DoChangeSportAII(int ChangeNum, ChangeSportEvent result)
    {
        if (Sport < SportSpeed.Length - 1)
        {
            DoThingsChangeSport = InGameCtrl.Instance.DoWhileNum + InGameCtrl.Instance.DoThingsLate;
            ChangeSport.Add(DoThingsChangeSport);
            if (result != ChangeSportEvent.Perfect && result != ChangeSportEvent.late)
            {
                IsChangeSpFail = true;
            }
        }
    }
    //获取档位时间
    public float GetTimeTool(float SpeedDegree)
    {
        //减速度比例0.01-0.02-0.03-0.04-0.05-0.06为一个档位递增
        float fr = (SpeedDegree * 30 - 3) / 2 + 3;
        return fr * 1000;
    }
    //获取档位时间
    public float GetBoostDownUpTime(SpeedDownTypeEnum speedDownType)
    {
        float fr = 0;
        BoostDownDegreeTools = 1;
        //根据减速类型获取减速度比例
        switch (speedDownType)
        {
            //空投导弹
            case SpeedDownTypeEnum.Missiled:
                fr = GetTimeTool(0.2f);
                BoostDownDegree = 0.016f;
                break;
            //龙卷风
            case SpeedDownTypeEnum.Tornado:
                fr = GetTimeTool(0.2f);
                BoostDownDegree = 0.016f;
                break;
            //路障
            case SpeedDownTypeEnum.RoadBlocks:
                fr = GetTimeTool(0);
                BoostDownDegree = 0.02f;
                break;
            //路障车
            case SpeedDownTypeEnum.RoadCar:
                fr = GetTimeTool(0.2f);
                BoostDownDegree = 0.016f;
                break;
            //路栏
            case SpeedDownTypeEnum.RoadRailing://路栏
                fr = GetTimeTool(0.15f);
                BoostDownDegree = 0.017f;
                break;
            //障碍箱
            case SpeedDownTypeEnum.RoadBox:
                fr = 1000;
                BoostDownDegree = 0.012f;
                break;
            //赛车
            case SpeedDownTypeEnum.RaceCar:
                fr = GetTimeTool(0.2f);
                BoostDownDegree = 0.016f;
                break;
        }
        return fr;
    }
    #endregion
    //消息变换
    public void UseNitro()
    {
        isUsingNitro = true;
        if (nitroNum > 0)
        {
            SpeedUp(SpeedUpTypeEnum.Nitrogen, Sport, totalTime);
            InGameCtrl.Instance.UpdateSpeedUp(SpeedUpTypeEnum.Nitrogen);
        }
    }
    public float nitroNum = 0;
    public float nitroNumMax = 14;
    private float nitroTime = 0.3f;
    private float totalTime = 0;//加速总时间

    public bool isUsingNitro = false;


    /// <summary>
    /// Adds nitro up to the cap and resets the drain time to 0.3 s per unit, so 10 units give 3 s.
    /// </summary>
    public void UpdateNitroNum(int num)
    {
        nitroNum += num;
        if (nitroNum >= nitroNumMax)
        {
            nitroNum = nitroNumMax;
        }
        totalTime = nitroTime * nitroNum;
    }
    /// <summary>
    /// Drains at nitroNumMax / totalTime per second. With totalTime 3, 14/3 ≈ 4.67 units go each
    /// second, so 10 units last about 2.1 s.
    /// </summary>
    public void UpdateNitro()
    {
        if (isUsingNitro)
        {
            nitroNum -= (1 / totalTime * Time.deltaTime * nitroNumMax);
            if (nitroNum <= 0)
            {
                nitroNum = 0;
                isUsingNitro = false;
            }
        }
    }
    /// <summary>
    /// Makes a shield item id from the shared counter, sends it to the server and schedules it
    /// locally for the current frame.
    /// </summary>
    public void UseShield()
    {
        int targetID = carAttri.userId;
        int frame = InGameCtrl.Instance.DoWhileNum;
        long itemID = GlobalItemID.GetIDWithUser(RoadItemManager.Instance.index++, 60000);
        NetConnection.g_pInstance.UpdateRunningInfo2(RacingMsg.CreateInstance<SkillInfo>(8, new SkillInfo(frame, targetID, 1, itemID, 0, 0, 0)));
        DelayManager.Instance.AddToSequenceFrame(frame, PropType.Shield, itemID, targetID, 0, 0);
    }
    /// <summary>
    /// Schedules a shield reported for another racer.
    /// </summary>
    public void OtherUseShield(int frame, int racerid, long itemid, int wp, int offset)
    {
        DelayManager.Instance.AddToSequenceFrame(frame, PropType.Shield, itemid, racerid, wp, offset);
    }

    #region AI使用道具
    private int usePropAICarId = 0;
    private PropType CurrentFreeProp = PropType.None;
    /// <summary>
    /// Stores the held prop and the AI car id that UseRocket compares with; types not listed leave
    /// the held prop as it is.
    /// </summary>
    public void SetFreeProp(PropType skill, int aiId = 0)
    {
        usePropAICarId = aiId;
        switch (skill)
        {
            case PropType.None:
                CurrentFreeProp = PropType.None;
                break;
            case PropType.Rocket:
                CurrentFreeProp = PropType.Rocket;
                break;
            case PropType.Smoke:
                CurrentFreeProp = PropType.Smoke;
                break;
            case PropType.Shield:
                CurrentFreeProp = PropType.Shield;
                break;
            case PropType.SpeedUp:
                CurrentFreeProp = PropType.SpeedUp;
                break;
        }
    }
    /// <summary>
    /// Invoked by name from TriggerRandomEvent; each branch clears the held prop after use.
    /// </summary>
    private void UseFreeProp()
    {
        switch (CurrentFreeProp)
        {
            case PropType.None:
                break;
            case PropType.Rocket:
                UseRocket();
                break;
            case PropType.Shield:
                UseShield2();
                break;
            case PropType.Smoke:
                UseSmoke();
                break;
            case PropType.SpeedUp:
                UseSpeedUp();
                break;
        }
    }
    //火箭弹 
    private void UseRocket()
    {
        long itemID = GlobalItemID.GetIDWithUser(RoadItemManager.Instance.index, 10000);
        RoadItemManager.Instance.index++;
        int offset = RoadItemManager.Instance.GetIntOffset(InGameCtrl.Instance.carCtrl.offset);
        int wp = InGameCtrl.Instance.carCtrl.wpIndex;
        int i = InGameCtrl.Instance.carArray.Length - 1;
        for (; i > 0; i--)
        {
            KeyValuePair<int, CarAttri> p = new KeyValuePair<int, CarAttri>(InGameCtrl.Instance.carArray[i].userId, InGameCtrl.Instance.carArray[i]);
            if (p.Key == usePropAICarId)//如果是自身车
            {
                break;
            }
            if (p.Key == InGameCtrl.Instance.myRacerID)//如果是玩家车
            {
                RoadItemManager.Instance.OtherFireRocket(InGameCtrl.Instance.DoWhileNum, InGameCtrl.Instance.myRacerID, itemID, wp, offset);
            }
        }
        SetFreeProp(PropType.None);
    }
    //冰冻护盾
    private void UseShield2()
    {
        UseShield();
        SetFreeProp(PropType.None);
    }
    //烟雾喷射
    private void UseSmoke()
    {
        long itemID = GlobalItemID.GetIDWithUser(RoadItemManager.Instance.index, 10000);
        RoadItemManager.Instance.index++;
        int offset = RoadItemManager.Instance.GetIntOffset(InGameCtrl.Instance.carCtrl.offset);
        int wp = InGameCtrl.Instance.carCtrl.wpIndex;
        RoadItemManager.Instance.OtherUseSmokeBomb(InGameCtrl.Instance.DoWhileNum, InGameCtrl.Instance.myRacerID, itemID, wp, offset, this.transform);
        SetFreeProp(PropType.None);
    }
    //加速道具
    private void UseSpeedUp()
    {
        SpeedUp(SpeedUpTypeEnum.Prop, Sport, 0);
        Debug.Log("AI使用加速了！！UseSpeedUp！！");
        SetFreeProp(PropType.None);
    }
    #endregion

    #region 道具动画
    //火箭弹伤害的动画
    public void PlayRocketHitShock()
    {
        // Fires the named animator trigger; UpdateAnimate later sends the car back to idle.
        animator.SetTrigger("rocket");
    }
    //龙卷风伤害的动画
    public void PlayHurricanHitShock()
    {
        animator.SetTrigger("longjuanfeng");
    }
    //路锥伤害动画
    public void PlayRoadConeHitShock()
    {
        animator.SetTrigger("luzhui");
    }
    //路障伤害动画
    public void PlayRoadBlockHitShock()
    {
        animator.SetTrigger("zhalan");
    }
    //路障车伤害动画
    public void PlayRoadCarHitShock()
    {
        animator.SetTrigger("poche");
    }




    //动画器和状态信息
    private Animator animator;
    private AnimatorStateInfo animatorStateInfo;
    //动画状态更新
    private void UpdateAnimate()
    {
        animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
        if (!animatorStateInfo.IsName("Base Layer.idle") && animatorStateInfo.normalizedTime >= 1)
        {
            animator.SetTrigger("return");

        }
    }
    #endregion
    /// <summary>
    /// Waits for the boost's length, then plays the spark effect for the same length.
    /// </summary>
    IEnumerator PlayHuoxing(float t)
    {
        yield return new WaitForSeconds(t);
        MonoSingleton<EffectManager>.instance.PlaySpeedUpSpark(effectTransform, kartid, t);
    }
}
