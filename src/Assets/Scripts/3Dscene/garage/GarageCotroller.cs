/*
 * Drives a garage view where one car at a time is shown and a camera orbits it. Awake reads the
 * kart list from AppConfig into carList and an ID-to-index table. Start instantiates a hidden copy
 * of each car prefab and finds the index of the selected kart. UI code then calls UpdateShowCar or
 * ShowCertainCar, which pick a car from UICarUpgradeByRENNOVEX and store it in the static target.
 * Each frame, once target is set, LookAtCar turns the parent transform by a decaying yaw velocity
 * fed by horizontal drags, moves the camera up or down with vertical drags, and aims it at the
 * car.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using APP;

/// <summary>
/// Awake stores the object in the static instance, so when more than one exists the last to wake is
/// the one Instance returns.
/// </summary>
public class GarageCotroller : MonoBehaviour {

    //=====================Camera控制============================
    private static GarageCotroller instance;

    /// <summary>
    /// Static, so it is shared by all instances; the wrap rules in UpdateShowCar and ShowCertainCar
    /// keep it in 0..MaxCarNum-1.
    /// </summary>
    public static int curShowIndex;//目前通过左右按钮显示的车的index
    public GameObject carsObj;//通过左右按钮显示的车的GameObj，改变对象的position实现滚动

    /// <summary>
    /// Static and null at first; Update does nothing until UpdateShowCar or ShowCertainCar assigns
    /// it.
    /// </summary>
    public static Transform target = null;// can be a GameObject or a simple transform
    /// <summary>
    /// Degrees added to the parent's yaw once per frame in LookAtCar; drags add to it, and each
    /// frame it is either pushed away from zero or decayed.
    /// </summary>
    private float yAxisRotationalVelocity = 0.0f;// use this if you want an adaptive rotational velocity - read below
    /// <summary>
    /// Multiplier applied each frame to velocities of magnitude 0.1 or more, so 1.0 becomes 0.8,
    /// then 0.64, then 0.512.
    /// </summary>
    private float rollSpeed = 0.8f;                  // tweak if needed

    /// <summary>
    /// False on the first frame of a drag, so the distance from a stale touchLastUpdate is never
    /// applied; it is set true after every frame that records a position.
    /// </summary>
    private bool goodTouchLastTick = false;
    /// <summary>
    /// The starting value never feeds a delta, because goodTouchLastTick stays false until a real
    /// position has been stored here.
    /// </summary>
    private Vector3 touchLastUpdate = new Vector3(-1, -1);           // the last place where the touch was on the screen
    public float hScrollSpeed = 20.0f;                         // increase or decrease the horizontal scroll speed
    public float vScrollSpeed = 2.0f;                         // increase or decrease the vertical scroll speed

    /// <summary>
    /// Bounds for the camera's local y while dragging vertically.
    /// </summary>
    public float newCameraLocalMin = 0.25f;
    public float newCameraLocalMax = 1.5f;

    // camera position and orientation
    [SerializeField]
    private Transform parentTrans = null;    // camera parent
    /// <summary>
    /// Replaced in Awake by the kart count; it also sets the index wrap and the loop bounds over
    /// allCarsForShow, which must hold at least this many entries.
    /// </summary>
    private int MaxCarNum = 5;
    private bool isScanCar = false;   // scan car
    // 扫CAR返回座位俯拍位置
    private Vector3 scanCamPos = new Vector3(-1.5f, 0.55f, -0.09f);
    private Vector3 mainCamPos = new Vector3(-1.4f, 0.5f, -0.122f);
    Quaternion cameraRotaCarupgrade;


	void Awake()
    {
        instance = this;
        carTable = new Dictionary<int, int>();

        // Fills carList with IDs in kart-info order and carTable with the reverse mapping, so an
        // ID of 7 at position 2 gives carTable[7] == 2.
        MaxCarNum = AppConfig.g_pInfo.m_pKartInfo.Length;
        carList = new int[MaxCarNum];

        for (int i = 0; i < MaxCarNum; i++)
        {
            carList[i] = AppConfig.g_pInfo.m_pKartInfo[i].GetID();

            Debug.Log("log_ac##carid" + carList[i]);

            // Dictionary.Add throws on a repeated ID, so the kart IDs must be distinct.
            carTable.Add(carList[i], i);
        }
    }

    // 升级车界庿ameraPos和cameraLookAtRot，场景庣右移1.9而丿
    // 谦记客户端升级界面处亿笿镜位置，摇杆位置需要修改
    public Vector3 cameraPosCarupgrade = new Vector3(0.4f, 0.129f, -0.15f);                // 升级界庿ameraPos
    public Quaternion cameraLookAtRotaAtPos = new Quaternion(0.0f, 1.29f, 0.0f, 1.0f);         // 升级界面，相机LookAt时的旋转

    public Vector3 normalPos = new Vector3(16.5f, -152.9f, 0f); // 新房子模型自转后的南

    // 卡丁廿升级界竮4机参數摄像机和车的位置没
    // 设屿诀窍乿除座位重正，让座位没有左右移动，从屿实现车的旋转时位置固定
    // 游戏开始时将座位模型右移1.9m左右，只是右移摄像机没有
    public Vector3 cameraPosCarupgrade2 = new Vector3(-0.1f, 0.129f, -0.4f);                // 升级界庿ameraPos
    public Quaternion cameraLookAtRotaAtPos2 = new Quaternion(0.0f, 0.29f, 0.0f, 1.0f);       // 升级界面，相机LookAt时的旋转

    // 玩家回到自己车库时的摄像影人
    public Vector3 cam2Rota = new Vector3(20.0f, -150.0f, -2.0f);                   // 玩家回到自己车库时的摄像机旋转
    public Vector3 cam2Pos = new Vector3(-1.7f, 0.6f, 0.4f);                    // 玩家回到自己车库时的摄像机響

    public static int[] carList;
    private Dictionary<int, int> carTable;                        // 车的ID对应序吿
    public static GarageCotroller Instance { get { return instance; } }
    void Start()
    {
        // Container for the instantiated cars; its TweenPosition is created disabled with a 0.3 s
        // duration.
        carsObj = new GameObject("CarObjs");
        TweenPosition tweenP = carsObj.AddComponent<TweenPosition>();
        tweenP.duration = 0.3f;

        tweenP.enabled = false;
        for (int i = 0; i < MaxCarNum; i++)
        {
            string _cargmName = "car" + carList[i];
            // The prefab name is "car" plus the kart ID, so ID 3 loads car3 from Prefab/Cars.
            GameObject _car = Instantiate(BundleManager.LoadPrefab(_cargmName, "Prefab/Cars")) as GameObject;
            _car.transform.position = new Vector3(0, 0, 0);
            _car.transform.localEulerAngles = new Vector3(0, 0, 0);
            _car.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            _car.transform.parent = carsObj.transform;
            _car.AddComponent<BoxCollider>().size = new Vector3(1.0f, 2.0f, 4.5f);
            _car.AddComponent<BoxCollider>().size = new Vector3(2.0f, 2.0f, 3.0f);
            
           _car.SetActive(false);
        }
       
        carsObj.transform.localScale = new Vector3(1, 1, 1);

        // Throws KeyNotFoundException if the selected kart's ID was not read in Awake; Unity runs
        // Awake before Start on the same object, so the table is filled by now.
        curShowIndex = carTable[AppConfig.g_pInfo.GetSelectedKartInfo().GetID()];
        // LookAtCar rotates this parent every frame, so the camera must sit under a parent
        // transform.
        parentTrans = transform.parent;

        Vector3 _vect = transform.localEulerAngles;

        Debug.LogWarning("ac_log::curShowIndex::" + curShowIndex);

        carsObj.SetActive(false);
    }

    void Update()
    {
        if (target != null)
            LookAtCar();
    }

    #region 界面调用
    /// <summary>
    /// index is a step from the current car. Results below 0 go to the last car and results at or
    /// past MaxCarNum go to 0. With 5 cars, 4 + 1 gives 0 and 0 - 1 gives 4; 1 - 3 also gives 4
    /// rather than wrapping by modulo.
    /// </summary>
    public void UpdateShowCar(int index)
    {
        curShowIndex += index;
        if (curShowIndex < 0)
        {
            curShowIndex = MaxCarNum - 1;
        }
        else if (curShowIndex >= MaxCarNum)
        {
            curShowIndex = 0;
        }

        for (int i = 0; i < MaxCarNum; i++)
        {
            if (i == curShowIndex)
            {
                UICarUpgradeByRENNOVEX.instance.allCarsForShow[i].gameObject.SetActive(true);
            }
            else
            {
                UICarUpgradeByRENNOVEX.instance.allCarsForShow[i].gameObject.SetActive(false);
            }

        }
        // Setting target here starts the orbit logic in Update.
        target = UICarUpgradeByRENNOVEX.instance.allCarsForShow[curShowIndex];

        // 新的相机朝向球车，用battle控制箭头方向，简单TWEEN换小车
        if (index < 0)                                                           // 向右滑动，小车从右边进入
        {
            UICarUpgradeByRENNOVEX.instance.carObjs.transform.localPosition = new Vector3(900f, 0f, 0f);
            UICarUpgradeByRENNOVEX.instance.carObjs.GetComponent<TweenPosition>().from = new Vector3(900f, 0f, 0f);
            UICarUpgradeByRENNOVEX.instance.carObjs.GetComponent<TweenPosition>().to = new Vector3(30f, 0f, 0f);

            UICarUpgradeByRENNOVEX.instance.carObjs.GetComponent<TweenPosition>().PlayForward();
        }
        else
        {
            UICarUpgradeByRENNOVEX.instance.carObjs.transform.localPosition = new Vector3(-840f, 0f, 0f);
            UICarUpgradeByRENNOVEX.instance.carObjs.GetComponent<TweenPosition>().from = new Vector3(-840f, 0f, 0f);
            UICarUpgradeByRENNOVEX.instance.carObjs.GetComponent<TweenPosition>().to = new Vector3(30f, 0f, 0f);

            UICarUpgradeByRENNOVEX.instance.carObjs.GetComponent<TweenPosition>().PlayForward();
        }
    }
    #endregion


    /// <summary>
    /// Same wrap and show logic as UpdateShowCar, but with an absolute index and no slide
    /// animation.
    /// </summary>
    public void ShowCertainCar(int index)
    {
        curShowIndex = index;

        if (curShowIndex < 0)
        {
            curShowIndex = MaxCarNum - 1;
        }
        else if (curShowIndex >= MaxCarNum)
        {
            curShowIndex = 0;
        }
        Debug.Log("ac_log::MaxCarNum::" + MaxCarNum + "allCarsForShow::" + UICarUpgradeByRENNOVEX.instance.allCarsForShow.Count);
        for (int i = 0; i < MaxCarNum; i++)
        {
            Debug.Log("ac_log::i::" + i + "::allCarsForShow::" + UICarUpgradeByRENNOVEX.instance.allCarsForShow[i].gameObject.name);


            if (i == curShowIndex)
            {
                UICarUpgradeByRENNOVEX.instance.allCarsForShow[i].gameObject.SetActive(true);
            }
            else
            {
                UICarUpgradeByRENNOVEX.instance.allCarsForShow[i].gameObject.SetActive(false);
            }
        }
        target = UICarUpgradeByRENNOVEX.instance.allCarsForShow[curShowIndex];
    }

    #region 摄像机跟随效果
    //旋转更随瀼
    private void LookAtCar()
    {
        //  为镜头拖拽旋转郄加惯陑
        //  之前没有惯陑，镜头旋转会很生枿负兩手指的感觎
        //  加入惯陑后旋转镜头会惯陑滑行一头段时阿凉后停楿
       
        if (Application.platform == RuntimePlatform.Android)
        {
            // Velocities between -0.1 and 0.1 are pushed away from zero, and larger ones decay by
            // rollSpeed, so the camera never fully stops. From 0 with deltaTime 0.02, the velocity
            // goes to -0.05, then about -0.1, decays to about -0.08, is pushed to about -0.13, and
            // keeps hovering near -0.1.
            if (yAxisRotationalVelocity <= 0 && yAxisRotationalVelocity > -0.1f)
                yAxisRotationalVelocity -= Time.deltaTime * 2.5f;
            else if (yAxisRotationalVelocity > 0 && yAxisRotationalVelocity < 0.1f)
                yAxisRotationalVelocity += Time.deltaTime * 2.5f;
            else
                yAxisRotationalVelocity = yAxisRotationalVelocity * rollSpeed;

            //to decide weither the player touch the screen //  触摿按钮时不滑动相机
            if (Input.touchCount > 0 && UICamera.hoveredObject != null && (UICamera.hoveredObject.name == "btnScanCar" || UICamera.hoveredObject.name == "UIRoot" || UICamera.hoveredObject.name == "WindowColliderBg(Cool)"))
            {
                // Reached only while a finger is down and NGUI's hovered object has one of three
                // names, so drags over other widgets leave the camera alone; only the first touch
                // is read.
                Vector2 currentTouch = Input.GetTouch(0).position;
                //the second circumstance is that the touch occurs in the bottom area of the screen.
                //but because of touch the option button,the rectangle and the touch point will be aligned.
                if (currentTouch.y < Screen.height * 0.25f)
                {
                    // A touch in the bottom quarter skips movement for that frame but is still
                    // recorded, so a finger held there never moves the camera.
                    goodTouchLastTick = false;
                }

                //touch the screen,then hScrollSpeed on the screen
                
                if (goodTouchLastTick == true)
                {
                    // Fixed factors are used here, while the mouse branch reads hScrollSpeed and
                    // vScrollSpeed, so changing those fields does not affect Android.
                    float horizontalAngle = 20;
                    float verticalDistance = 2;
                    {
                        // A 54 px drag on a 1080 px wide screen adds 54 / 1080 * 20 = 1 degree per
                        // frame to the yaw velocity.
                        float horizontalDistance = (currentTouch.x - touchLastUpdate.x) / Screen.width * horizontalAngle;
                        Vector3 back = new Vector3(0, horizontalDistance, 0);
                       yAxisRotationalVelocity += back.y;
                    }

                    {
                        float verticalAngle = (currentTouch.y - touchLastUpdate.y) / Screen.height * verticalDistance;
                        Vector3 back = new Vector3(0, verticalAngle, 0);
                        // A 96 px upward drag on a 1920 px tall screen gives 0.1, and at deltaTime
                        // 0.02 this lowers local y by 0.2 before the clamp; dragging up moves the
                        // camera down.
                        Vector3 tempBack = transform.localPosition - (back * Time.deltaTime * 100);
                        // limit camera scope
                        tempBack.y = Mathf.Clamp(tempBack.y, newCameraLocalMin, newCameraLocalMax);
                   
                        transform.localPosition = tempBack;
                    }
                    
                }
                
                // Recording the position and raising the flag lets the next frame measure its drag
                // from here.
                touchLastUpdate = currentTouch;
                goodTouchLastTick = true;
            }
            else
            {
                goodTouchLastTick = false;
            }
            // 相机惯陑效果  camera[upper右下方的tilt]
            parentTrans.rotation = Quaternion.Euler(0, parentTrans.rotation.eulerAngles.y + yAxisRotationalVelocity, 0);
            // The aim point is raised by (1 - y * 0.25) * 0.1, which is about 0.094 at y = 0.25
            // and 0.0625 at y = 1.5, so a higher camera aims slightly lower on the car.
            transform.LookAt(target.position + new Vector3(0, (1f - transform.localPosition.y * 0.25f) * 0.1f, 0), Vector3.up);
        }
        else
        {
            // Same inertia rule as the Android branch, here driven by the left mouse button and
            // the mouse position.
            if (yAxisRotationalVelocity <= 0 && yAxisRotationalVelocity > -0.1f)
                yAxisRotationalVelocity -= Time.deltaTime * 2.5f;
            else if (yAxisRotationalVelocity > 0 && yAxisRotationalVelocity < 0.1f)
                yAxisRotationalVelocity += Time.deltaTime * 2.5f;
            else
                yAxisRotationalVelocity = yAxisRotationalVelocity * rollSpeed;

            //to decide weither the player touch the screen //  触摿按钮时不滑动相机
            if (Input.GetMouseButton(0) && UICamera.hoveredObject != null && (UICamera.hoveredObject.name == "btnScanCar" || UICamera.hoveredObject.name == "UIRoot" || UICamera.hoveredObject.name == "WindowColliderBg(Cool)"))
            {
                Vector2 currentTouch =  Input.mousePosition;
                //the second circumstance is that the touch occurs in the bottom area of the screen.
                //but because of touch the option button,the rectangle and the touch point will be aligned.
                if (currentTouch.y < Screen.height * 0.25f)
                {
                    goodTouchLastTick = false;
                }

                //touch the screen,then hScrollSpeed on the screen

                if (goodTouchLastTick == true)
                {
                    {
                        // A 100 px drag on a 2000 px wide screen with hScrollSpeed 20 adds 1
                        // degree to the yaw velocity.
                        float horizontalDistance = (currentTouch.x - touchLastUpdate.x) / Screen.width * hScrollSpeed;
                        Vector3 back = new Vector3(0, horizontalDistance, 0);
                        yAxisRotationalVelocity += back.y;
                    }

                    {
                        float verticalAngle = (currentTouch.y - touchLastUpdate.y) / Screen.height * vScrollSpeed;
                        Vector3 back = new Vector3(0, verticalAngle, 0);
                        // Same clamp as on Android, using vScrollSpeed as the vertical factor.
                        Vector3 tempBack = transform.localPosition - (back * Time.deltaTime * 100);
                        // limit camera scope
                        tempBack.y = Mathf.Clamp(tempBack.y, newCameraLocalMin, newCameraLocalMax);

                        transform.localPosition = tempBack;
                    }

                }

                touchLastUpdate = currentTouch;

                goodTouchLastTick = true;
            }
            else
            {
                goodTouchLastTick = false;
            }
            // 相机惯陑效果  camera[upper右下方的tilt]
            parentTrans.rotation = Quaternion.Euler(0, parentTrans.rotation.eulerAngles.y + yAxisRotationalVelocity, 0);
            transform.LookAt(target.position + new Vector3(0, (1f - transform.localPosition.y * 0.25f) * 0.1f, 0), Vector3.up);
        }
    }
    #endregion

//防止小数错误
 private Vector3 v3FormatInt( Vector3 v3)
        {
            // The int casts truncate toward zero, so (1.7, -1.7, 0.4) becomes (1, -1, 0).
            int tempx,tempy,tempz;
            tempx=((int)v3.x);
            tempy=((int)v3.y);
            tempz=((int)v3.z);
            v3 = new Vector3(tempx, tempy, tempz);
            return v3;

        }


}
