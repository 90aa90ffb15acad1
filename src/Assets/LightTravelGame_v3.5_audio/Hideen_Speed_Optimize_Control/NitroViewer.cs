/*
 * Shows the player car's nitro gauge and gates its button. Update binds the car from InGameCtrl
 * once it exists, then each frame eases the slider toward nitroNum/nitroNumMax and recomputes
 * isFull. Flips of isFull go through Onchange to OnChangeEvent, which toggles the button, effect
 * and backing sprite and, while guide flag 20 is unset, opens a teaching window whose button calls
 * UseNitro. UseNitro spends nitro only on a full gauge and otherwise shows a toast.
 */
using UnityEngine;
using GameLogic;
using APP;

public class NitroViewer : MonoBehaviour {

    public delegate void OnChange(bool trigger);
    public static NitroViewer Instance;
    public UISlider slider;
    public  UIButton nitroBtn;
    public OnChange Onchange;
    public CarCtrl mycar;
    public GameObject effect;
    public UISprite btnBack;
    ///<summary>
    ///标识是否已满氮气
    ///</summary>
    public bool isFull
    {
        get { return isfull; }
        set
        {
            // Compares before storing, so Onchange fires once per flip between full and not full,
            // not every frame.
            if (isfull != value)
            {
                if (Onchange != null)
                    Onchange(value);
            }
            
          
            isfull = value;
        }
    }

    private bool isfull;
    private float currentValue;

    void Awake()
    {
        Instance = this;
    }

    void Start () {
	
	}
	
	void Update () {

        if (mycar == null)
        {
            InitState();
        }
      

        SetNitroValue();

    }
    void InitState()
    {
        if (InGameCtrl.Instance.carCtrl == null)
            return;
        nitroBtn.isEnabled = isFull;//如果未聚满朕气。   禁用。
        mycar = InGameCtrl.Instance.carCtrl;
        currentValue = slider.value = 0f;
        SetNitroValue();
        // Subscribed once, because Update calls InitState only while mycar is null and this call
        // leaves it set.
        Onchange += OnChangeEvent;
        effect.SetActive(isFull);
    }
    void SetNitroValue()
    {
        
        if (mycar == null)
            return;
        isFull = mycar.nitroNum >= mycar.nitroNumMax;
        float factor = (mycar.nitroNum / mycar.nitroNumMax);

        if(currentValue == 0 && factor != 0 && !AppConfig.g_pInfo.IsFishGuideFlgExist(20))
        {
            
            TinyFrameWork.UIManager.GetInstance().HideWindow(TinyFrameWork.WindowID.WindowID_TeachPropInGame);
        }

        // Lerp with t = Time.deltaTime * 10: at 60 fps t is about 0.167, so the bar covers about a
        // sixth of the remaining gap each frame.
        slider.value = currentValue = Mathf.Lerp(slider.value, factor, Time.deltaTime * 10);
        
       
        mycar.UpdateNitro();

    }


    void OnChangeEvent(bool value)
    {
        nitroBtn.isEnabled = value;

        effect.SetActive(value);

        btnBack.gameObject.SetActive(!value);
        
        if(value && !AppConfig.g_pInfo.IsFishGuideFlgExist(20))
        {
            UITeachPropIngame teachWindow = (UITeachPropIngame)TinyFrameWork.UIManager.GetInstance().ShowWindow(TinyFrameWork.WindowID.WindowID_TeachPropInGame);
            teachWindow.SetWindowPara("使用【超级氮气加速】，就是现在！", 235, -260, 235, -285, "nu_nu");
            teachWindow.SetBtnCallBack(delegate(
                GameObject water)
            {
                UseNitro();
                TinyFrameWork.UIManager.GetInstance().HideWindow(TinyFrameWork.WindowID.WindowID_TeachPropInGame);
            }
                );
            NetConnection.g_pInstance.SetToSrvGuideFlgGameIn(20);
        }
    }
	/// <summary>
	/// 调用氮气
	/// </summary>
	public void UseNitro()
	{
		if (mycar.nitroNum >= mycar.nitroNumMax)
		{
            mycar.UseNitro();
            AudioManager.GetInstance.Play(AudioManager.GetInstance.useenergy, Vector3.zero);
        }
		else
		{
			UIToast.Instance.SetText("氮气尚未聚满，无法使用！");
		}
	}
	  

}
