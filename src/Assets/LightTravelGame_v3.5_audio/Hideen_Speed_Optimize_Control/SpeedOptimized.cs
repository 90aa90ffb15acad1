/*
 * Provides a tuning panel for car handling and camera settings and keeps them in PlayerPrefs.
 * FindTarget waits for InGameCtrl and takes its car, camera controller and AutoCam. Init then
 * pushes the stored fields into them, and DrawOperationGUI syncs the sliders and labels. The
 * SetValue_ methods take a 0..1 slider position, scale it into a field and write it into the live
 * component. Camera-type methods set camera_sw_flag and FunSw, whose ONCHANGE hook activates
 * CameraD or CameraABC. SaveConfig and LoadConfig store and restore the fields as a JSON string
 * keyed by the popup list's current value.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.Cameras;
using SimpleJson;
using CameraType = UnityStandardAssets.Cameras.CameraType;

public class SpeedOptimized : MonoBehaviour {

    public delegate void OnFunChange ();
    public static SpeedOptimized instance;
    /// <summary>
    /// Live tuning values: Init, DrawOperationGUI or the matching SetValue_ method writes each one
    /// into its target component, and each is saved under its own JSON key.
    /// </summary>
    public float ThetaFactor = 324f;
    public float LerpTurnOffFactor = 10f;
    public float camera_y_factor = 0.9f;
    public float camera_z_factor = -3.5f;
    public float cameraSpeed = 0.9f;
    public float camera_x_z_Speed = 0.9f;

    public CarCtrl car;
    public CameraCtrl camCtl;
    public AutoCam cam;

    public float camera_x;
    public UISlider theta_slider;
    public UISlider lerpTurnOffFactor_slider;
    public UISlider cameraSpeedUpFactor_slider;
    public UISlider cameraDownFactor_slider;
    public UISlider speed_slider;
    public UISlider camera_x_z_slider;
    public UISlider camera_rx_slider;

    /// <summary>
    /// Upper ends of the slider ranges; DrawOperationGUI pairs each with its own lower end when
    /// turning a value back into a slider position.
    /// </summary>
    public float ThetaMax = 1000;
    public float LerpTurnOffMax = 500;
    public float camera_y_factorMax = 5.5f;
    public float camera_z_factorMax = 10.5f;
    public float cameraSpeedMax = 5f;
    public float camera_x_z_SpeedMax = 2f;
    public float camera_rotation_x_Max = 90;



    public UILabel theta_value;
    public UILabel lerpTurnOffFactor_value;
    public UILabel camera_y_value;
    public UILabel camera_z_value;
    public UILabel camera_speed_value;
    public UILabel camera_x_z_value;
    public UILabel camera_rx_value;


    public UIButton camera_sw;//摄像机开关
    /// <summary>
    /// Selected camera mode: A and B show CameraABC, D shows CameraD, and any other value hides
    /// both.
    /// </summary>
    public CameraType camera_sw_flag;

    private bool funsw;
    public OnFunChange ONCHANGE;
    public bool uiswitch;


    /// <summary>
    /// Settings for the ThirdCameraRig view, applied through ThirdCameraRig.Instance only when one
    /// exists.
    /// </summary>
    public float cameraD_rotation;
    public float cameraD_distance;
    public float cameraD_high;


    public UISlider cameraD_rotation_slider;
    public UISlider cameraD_distance_slider;
    public UISlider cameraD_high_slider;

    public float cameraD_rotation_Max = 360;
    public float cameraD_distance_Max = -2f;
    public float cameraD_high_Max = 0.6f;

    public UILabel cameraD_rotation_label;
    public UILabel cameraD_distancen_label;
    public UILabel cameraD_high_label;


    /// <summary>
    /// 摄像机配置数目
    /// </summary>
    public UIPopupList configs;
    public UIButton saveBtr;
    public UIButton loadBtr;


    public UILabel currentIndex;

    public GameObject CameraABC;
    public GameObject CameraD;
    /// <summary>
    /// The setter invokes ONCHANGE on every assignment, even an unchanged one, so ChangeCamOperator
    /// reruns on every camera-type button.
    /// </summary>
    public bool FunSw
    {
        get
        {
            return funsw;
        }
        set
        {

            funsw = value;

            if (ONCHANGE != null)
                ONCHANGE();
        }
    }
    void Awake()
    {
        instance = this;
        // Kept across scene loads, so the static instance and the tuned fields carry over between
        // scenes.
        DontDestroyOnLoad(this);
        // ChangeCamOperator is the handler behind FunSw's ONCHANGE.
        ONCHANGE += ChangeCamOperator;
    }
    void Start()
    {
        
    }

    void Update()
    {
      
    }

    /// <summary>
    /// Reads camera_sw_flag, not FunSw, so the flag must already hold the new mode when FunSw is
    /// assigned.
    /// </summary>
    private void ChangeCamOperator()
    {
        if (camera_sw_flag == CameraType.D)
        {
            CameraABC.SetActive(false);
            CameraD.SetActive(true);
        }
        else if (camera_sw_flag == CameraType.A || camera_sw_flag == CameraType.B)
        {
            CameraD.SetActive(false);
            CameraABC.SetActive(true);
        }
        else
        {
            CameraD.SetActive(false);
            CameraABC.SetActive(false);
        }
    }

    /// <summary>
    /// 绘制GUI
    /// </summary>
    void DrawOperationGUI()
    {
        // Pushes each stored field back into its target and positions the matching slider; blocks
        // whose target is null are skipped, and their sliders stay where they are.
        if (car != null)
        {
            // Theta range is 1..ThetaMax; the default 324 with a max of 1000 puts the slider at
            // (324-1)/999, about 0.323.
            setSlider(theta_slider, ThetaFactor, ThetaMax, 1, (float f) =>
            {
                car.ThetaFactor = f;
            });
            setSlider(lerpTurnOffFactor_slider, LerpTurnOffFactor, LerpTurnOffMax, 0.1f, (float f) =>
            {
                car.LerpTrunOffFactor = f;
            });

            setLabel(theta_value, ThetaFactor);
            setLabel(lerpTurnOffFactor_value, LerpTurnOffFactor);
        }
        if (camCtl != null)
        {
            setSlider(cameraSpeedUpFactor_slider, camera_y_factor, camera_y_factorMax, 0.1f, (float f) =>
            {
                camCtl.defaultPosition = new Vector3(camCtl.defaultPosition.x, f, camCtl.defaultPosition.z);
            });
            // Symmetric range with min -camera_z_factorMax: with 10.5 it spans -10.5..10.5, and
            // the default -3.5 sits at 7/21, about 0.333.
            setSlider(cameraDownFactor_slider, camera_z_factor, camera_z_factorMax, -camera_z_factorMax, (float f) =>
            {
                camCtl.defaultPosition = new Vector3(camCtl.defaultPosition.x, camCtl.defaultPosition.y, f);
            });
            setLabel(camera_y_value, camera_y_factor);
            setLabel(camera_z_value, camera_z_factor);


            setSlider(camera_rx_slider, camera_x, camera_rotation_x_Max, 0, (float f) =>
            {
                camCtl.xRotation = f;
            });
            setLabel(camera_rx_value, camera_x);
        }

        if (cam != null)
        {
            setSlider(speed_slider, cameraSpeed, cameraSpeedMax, 0.3f, (float f) =>
            {
                cam.m_MoveSpeed = f;
            });
            setLabel(camera_speed_value, cameraSpeed);
            setSlider(camera_x_z_slider, camera_x_z_Speed, camera_x_z_SpeedMax, 0.1f, (float f) =>
            {
                cam.cam_rotation_speed = f;
            });
            setLabel(camera_x_z_value, camera_x_z_Speed);
        }
        if (ThirdCameraRig.Instance != null)
        {
            setSlider(cameraD_rotation_slider, cameraD_rotation, cameraD_rotation_Max, 0, (float f) =>
            {
                ThirdCameraRig.Instance.rotationValue = f;
            });
            setLabel(cameraD_rotation_label, cameraD_rotation);

            // Max is below min here: the range runs from cameraD_distance_Max down to
            // cameraD_distance_Max-4, so with the default -2, position 0 is -2 and position 1 is
            // -6.
            setSlider(cameraD_distance_slider, cameraD_distance, cameraD_distance_Max - 4, cameraD_distance_Max, (float f) =>
            {
                ThirdCameraRig.Instance.distanceValue = f;
            });
            setLabel(cameraD_distancen_label, cameraD_distance);



            setSlider(cameraD_high_slider, cameraD_high, cameraD_high_Max, 0, (float f) =>
            {
                ThirdCameraRig.Instance.updownValue = f;
            });
            setLabel(cameraD_high_label, cameraD_high);
        }
    }

    public void FindTarget()
    {
        // Starts the search only while the instance's object is active, since Unity cannot start a
        // coroutine on an inactive object.
        if (instance.gameObject.activeSelf)
        {
            StartCoroutine(find_carctrl());
        }
    }
    /// <summary>
    /// Polls once a second until InGameCtrl exists. Init runs before DrawOperationGUI and
    /// dereferences the car, camera controller and AutoCam without null checks, so InGameCtrl must
    /// hold all three by then.
    /// </summary>
    IEnumerator find_carctrl()
    {
        while (InGameCtrl.Instance == null)
        {
            yield return new WaitForSeconds(1f);
        }
        car = InGameCtrl.Instance.carCtrl;
        camCtl = InGameCtrl.Instance.cameraCtrl;
        cam = InGameCtrl.Instance.autoCa;
        Init();
        DrawOperationGUI();
    }
    /// <summary>
    /// 初始化赋值
    /// </summary>
    void Init()
    {
        car.ThetaFactor = ThetaFactor;
        car.LerpTrunOffFactor = LerpTurnOffFactor;
        camCtl.defaultPosition = new Vector3(camCtl.defaultPosition.x, camera_y_factor, camera_z_factor);
        cam.m_MoveSpeed = cameraSpeed;
        cam.cam_rotation_speed = camera_x_z_Speed;
        cam.camsw = camera_sw_flag;
    }


    /// <summary>
    /// Maps factor from [min, max] onto 0..1 and clamps it; for example, min 0.1, max 5.5 and
    /// factor 0.9 give 0.8/5.4, about 0.148. With max below min the mapping simply runs the other
    /// way.
    /// </summary>
    float get_rate(float factor, float max,float min)
    {
        float rate = Mathf.Clamp01((factor - min) / (max - min));
        return rate;
    }
    /// <summary>
    /// Sets the slider from the value, then passes the value itself, not the position, to the
    /// callback so the target component receives it.
    /// </summary>
    void setSlider(UISlider slider, float factor, float max,float min, Action<float> set_callback)
    {
        slider.value = get_rate(factor, max,min);
        if (set_callback != null)
        {
            set_callback(factor);
        }
            
    }
    void setLabel(UILabel label, float value)
    {
        label.text = value.ToString();
    }


    #region slider回调
    public void SetValue_ThetaFactor(float value)
    {
        if (car == null)
        {
            return;
        }
        // Scales the 0..1 position by ThetaMax-1: position 0.5 gives 499.5.
        car.ThetaFactor = ThetaFactor = value * (ThetaMax-1);
        setLabel(theta_value, ThetaFactor);
    }


    public void SetValue_LerpTurnOffFactor(float value)
    {
        if (car == null)
        {
            return;
        }
        // Position 0.5 gives 0.5 * 499.99 = 249.995.
        car.LerpTrunOffFactor = LerpTurnOffFactor = value * (LerpTurnOffMax-0.01f);
        setLabel(lerpTurnOffFactor_value, LerpTurnOffFactor);
    }


    public void SetValue_y_Factor(float value)
    {
        if (camCtl == null)
        {
            return;
        }
        float factor = 0;
        // With the default max of 5.5, position 0.5 gives 5.4 * 0.5 = 2.7.
        factor = (camera_y_factorMax-0.1f) * value;
        camCtl.defaultPosition = new Vector3(camCtl.defaultPosition.x, factor, camCtl.defaultPosition.z);

        camera_y_factor = factor;
        setLabel(camera_y_value, camera_y_factor);
    }


    public void SetValue_z_Factor(float value)
    {
        if (camCtl == null)
        {
            return;
        }
        float factor = 0;
        // Maps 0..1 onto -max..max: position 0.25 with max 10.5 gives 5.25 - 10.5 = -5.25.
        factor = value * (camera_z_factorMax*2) - camera_z_factorMax;
        camCtl.defaultPosition = new Vector3(camCtl.defaultPosition.x, camCtl.defaultPosition.y, factor);

        camera_z_factor = factor;
        setLabel(camera_z_value, camera_z_factor);
    }


    public void SetValue_speed_Factor(float value)
    {
        if (cam == null)
        {
            return;
        }
        // Position 0.5 with the default max of 5 gives 0.5 * 4.7 = 2.35.
        cam.m_MoveSpeed = cameraSpeed = value * (cameraSpeedMax-0.3f);
        setLabel(camera_speed_value, cameraSpeed);
    }


    public void SetValue_speed_x_z_Factor(float value)
    {
        if (cam == null)
        {
            return;
        }
        cam.cam_rotation_speed = camera_x_z_Speed = value * (camera_x_z_SpeedMax-0.01f);
        setLabel(camera_x_z_value, camera_x_z_Speed);
    }

    public void SetValue_Cam_Rotation_x(float value)
    {
        if (camCtl == null)
        {
            return;
        }
        // Position 0.5 gives 45 with the default max of 90.
        camCtl.xRotation = camera_x = value * camera_rotation_x_Max;
        setLabel(camera_rx_value, camera_x);
    }

    public void SetValue_CaA()
    {
        // Does nothing until FindTarget has bound an AutoCam; the same guard applies to the B, C
        // and D methods.
        if (cam == null)
        {
            return;
        }
        // The flag is set before FunSw so that ChangeCamOperator, which the FunSw setter triggers,
        // sees the new mode.
        cam.camsw = camera_sw_flag = CameraType.A;
        FunSw = false;

    }

    public void SetValue_CaB()
    {
        if (cam == null)
        {
            return;
        }
        cam.camsw = camera_sw_flag = CameraType.B;
        FunSw = false;
    }

    public void SetValue_CaC()
    {
        if (cam == null)
        {
            return;
        }
        cam.camsw = camera_sw_flag = CameraType.C;
        FunSw = false;
    }

    public void SetValue_CaD()
    {
        if (cam == null)
        {
            return;
        }
        cam.camsw = camera_sw_flag = CameraType.D;
        FunSw = true;
    }

    public void Set_CamD_rotation(float value)
    {
        // Skipped until a ThirdCameraRig has run Awake and set Instance.
        if (ThirdCameraRig.Instance != null)
        {
            ThirdCameraRig.Instance.rotationValue = cameraD_rotation = value * (cameraD_rotation_Max);
            setLabel(cameraD_rotation_label, cameraD_rotation);
        }
    }

    public void Set_CamD_distance(float value)
    {
        if (ThirdCameraRig.Instance != null)
        {
            // Runs from cameraD_distance_Max toward more negative values: position 0.5 gives -2 -
            // 2 = -4.
            ThirdCameraRig.Instance.distanceValue = cameraD_distance = cameraD_distance_Max + value * -4;
            setLabel(cameraD_distancen_label, cameraD_distance);
        }
    }


    public void Set_CamD_hidh(float value)
    {
        if (ThirdCameraRig.Instance != null)
        {
            ThirdCameraRig.Instance.updownValue = cameraD_high = value * (cameraD_high_Max);
            setLabel(cameraD_high_label, cameraD_high);
        }
    }

    #endregion


    public void SaveConfig()
    {
        // The key is the popup's current text, so each popup entry is a separate saved slot and
        // saving overwrites that slot.
        SaveToPlayerPerf(configs.value);
    }

    public void LoadConfig()
    {
        SetPlayerPerf(configs.value);
    }
    public void InitPopList()
    {
        // Selects "1" as the default slot key.
        configs.value = "1";
    }

    public void SetValue(string value)
    {
        currentIndex.text = value;
    }


    #region SimpleJson存储

    /// <summary>
    /// 存储JsonObject数据到本地
    /// </summary>
    /// <param name="index"></param>
    public void SaveToPlayerPerf(string index)
    {
        // Saves the fields held here, not values read back from the live components; CamSw is
        // stored as the enum name so LoadConfig can parse it back by name.
        JsonObject t = new JsonObject();
        t["Theta"] = ThetaFactor;
        t["ThetaOff"] = LerpTurnOffFactor;
        t["CamBSpeed"] = camera_x_z_Speed;
        t["CamY"] = camera_y_factor;
        t["CamZ"] = camera_z_factor;
        t["CamSpeed"] = cameraSpeed;

        t["CamSw"] = camera_sw_flag.ToString();
        t["CamDrotation"] = cameraD_rotation;
        t["CamDdistance"] = cameraD_distance;
        t["CamDhigh"] = cameraD_high;

        t["CamRX"] = camera_x;

      
        PlayerPrefs.SetString(index, t.ToString());
    }
    /// <summary>
    /// 取得JsonObject数据
    /// </summary>
    /// <param name="index"></param>
    public void SetPlayerPerf(string index)
    {

        // If any step throws, for instance when CamSw names no CameraType value, the exception is
        // swallowed. Fields assigned before that point keep their new values, and the GUI and
        // cameras are not refreshed.
        try
        {
            JsonObject t = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(PlayerPrefs.GetString(index));

            ThetaFactor = Convert.ToSingle(t["Theta"]);
            LerpTurnOffFactor = Convert.ToSingle(t["ThetaOff"]);
            camera_x_z_Speed = Convert.ToSingle(t["CamBSpeed"]);
            camera_y_factor = Convert.ToSingle(t["CamY"]);
            camera_z_factor = Convert.ToSingle(t["CamZ"]);
            cameraSpeed = Convert.ToSingle(t["CamSpeed"]);

            camera_sw_flag = (CameraType)Enum.Parse(typeof(CameraType), Convert.ToString(t["CamSw"]));
            cameraD_rotation = Convert.ToSingle(t["CamDrotation"]);
            cameraD_distance = Convert.ToSingle(t["CamDdistance"]);
            cameraD_high = Convert.ToSingle(t["CamDhigh"]);


            camera_x = Convert.ToSingle(t["CamRX"]);


           
                // Pushes every loaded value into whichever components are bound and moves the
                // sliders to match.
                DrawOperationGUI();

            if (cam != null)
                cam.camsw = camera_sw_flag;

            // Shows the camera object for the loaded mode directly, without going through FunSw.
            ChangeCamOperator();

        }
        catch(Exception)
        {
        }
        
    }
    #endregion


    /// <summary>
    /// Hides the match result window if present, shows the in-game UI with its waiting child hidden
    /// and clears isHitEndLine; car must already be bound by FindTarget.
    /// </summary>
    public void SwitchUI()
    {
        Transform pObj = TinyFrameWork.UIManager.GetInstance().UIRoot.FindChild("UINormalWindowRoot").FindChild("NewUIMatchResult(Clone)");
        if (pObj != null)
        {
            pObj.gameObject.SetActive(false);
        }


        TinyFrameWork.UIInGame.Instance.gameObject.SetActive(true);
        TinyFrameWork.UIInGame.Instance.transform.FindChild("waiting").gameObject.SetActive(false);
        car.isHitEndLine = false;
    }
}
