/*
 * Debug helper kept across scenes: Space toggles Time.timeScale between 0 and 1. An IMGUI row
 * holds two buttons: one hides the match result window and restores the in-game UI, the other
 * toggles the main UI panel between nearly transparent and opaque.
 */
using UnityEngine;
using TinyFrameWork;
using APP;
public class TimeStop : MonoBehaviour 
{
    bool stop;
    bool en;
    void Awake()
    {
        DontDestroyOnLoad(this);
    }
    void Start() 
    {

    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            stop = !stop;
            if (stop)
            {
                StopTime();
            }
            else
            {
                RunTime();
            }
        }
    }

    void OnGUI()
    {
        DrawResetButton();
    }

    public void StopTime()
    {
        Time.timeScale = 0f;
    }
    public void RunTime()
    {
        Time.timeScale = 1f;
    }


    public void SwitchUI()
    {
        Transform pObj = TinyFrameWork.UIManager.GetInstance().UIRoot.FindChild("UINormalWindowRoot").FindChild("NewUIMatchResult(Clone)");
        if (pObj != null)
        {
            pObj.gameObject.SetActive(false);
        }


        TinyFrameWork.UIInGame.Instance.gameObject.SetActive(true);
        TinyFrameWork.UIInGame.Instance.transform.FindChild("waiting").gameObject.SetActive(false);
        // Needs InGameCtrl and its car to exist when the button is pressed.
        InGameCtrl.Instance.carCtrl.isHitEndLine = false;
    }

    public void SetGameUI()
    {
        en = !en;
        // Acts on the first UIRoot in UIRoot.list; en flips on each press, so presses alternate
        // between alpha 0.01 and 1.
        if (en)
            UIRoot.list[0].GetComponent<UIPanel>().alpha = 0.01f;
        else
            UIRoot.list[0].GetComponent<UIPanel>().alpha = 1;
    }
    public void DrawResetButton()
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("重置摄像机"))
        {
            SwitchUI();
        }
        if (GUILayout.Button("关闭UI摄像机"))
        {
            SetGameUI();
        }
        GUILayout.EndHorizontal();
    }
}
