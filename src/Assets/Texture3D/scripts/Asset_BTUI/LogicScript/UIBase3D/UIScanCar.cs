/*
 * A window that shows the top bar and main menu windows when its return button is clicked. Its
 * awake-time setup sets the window ID, runs base initialization and sets its window data.
 */
using UnityEngine;

namespace TinyFrameWork
{
    public class UIScanCar : UIBaseWindow
    {
        Transform btnReturn;

        public override void ShowWindow()
        {
            gameObject.SetActive(true);
        }

        public override void InitWindowOnAwake()
        {
            // The ID is assigned before base.InitWindowOnAwake, so it is already set when the base
            // setup runs.
            windowID = WindowID.WindowID_UIScanCar;
            base.InitWindowOnAwake();
            InitWindowData();

            btnReturn = GameUtility.FindDeepChild(this.gameObject, "btnReturn");
            UIEventListener.Get(btnReturn.gameObject).onClick = delegate
            {
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_TopBar);
                UIManager.GetInstance().ShowWindow(WindowID.WindowID_MainMenu);
            };
        }

        public override void InitWindowData()
        {
            base.InitWindowData();
            // Marks the window as needing no back navigation, as a normal window type and as using
            // the normal collider mode.
            windowData.showMode = UIWindowShowMode.NoNeedBack;
            windowData.windowType = UIWindowType.Normal;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }
    }
}
