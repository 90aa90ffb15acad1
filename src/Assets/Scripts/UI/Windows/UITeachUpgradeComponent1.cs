/*
 * Component tutorial step that plays NPC clip 19 when created. Its button clears the guide flag
 * and hides this step. It then opens the equipment window on the engine component and, unless
 * guide flag 12 is already recorded, shows the final component step.
 */
using Global;
using TinyFrameWork;
using UnityEngine;

public class UITeachUpgradeComponent1 : UIBaseWindow
{
    private Transform btnNext;

    public override void InitWindowOnAwake()
    {
        FishGuideFlg.isDoGuide = true;
        windowID = WindowID.WindowID_TeachUpgradeComponent1;
        base.InitWindowOnAwake();
        InitWindowData();
        btnNext = GameUtility.FindDeepChild(base.gameObject, "btnMain");
        AudioManager.GetInstance.PlayNpcClip(19);
        UIEventListener.Get(btnNext.gameObject).onClick = delegate
        {
            FishGuideFlg.isDoGuide = false;
            UIManager.GetInstance().HideWindow(WindowID.WindowID_TeachUpgradeComponent1);
            // The cast requires WindowID_UIEquip to map to a UIEquip window. SetComponentType is
            // applied before the next step window opens.
            UIEquip uIEquip = (UIEquip)UIManager.GetInstance().ShowWindow(WindowID.WindowID_UIEquip);
            uIEquip.SetComponentType(ComponentType.engine);
            // For example, if flag 12 is already recorded, the player stays in the equipment
            // window with no further tutorial.
            if (!APP.AppConfig.g_pInfo.IsFishGuideFlgExist(12))
            {
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_TeachUpgradeComponent2);
            }
        };
    }

    public override void InitWindowData()
    {
        base.InitWindowData();
        windowData.showMode = UIWindowShowMode.DoNothing;
        windowData.windowType = UIWindowType.PopUp;
        windowData.colliderMode = UIWindowColliderMode.WithBg;
    }
}
