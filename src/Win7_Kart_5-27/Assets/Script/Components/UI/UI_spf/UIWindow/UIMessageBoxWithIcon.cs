/*
 * Message box variant that reuses UIMessageBox and changes only its start-up. It sets its window
 * ID and makes the close button close the common message box through UIManager. Every other
 * override only calls the base method.
 */
using System;
using UnityEngine;
using TinyFrameWork;

namespace TinyFrameWork
{
    public class UIMessageBoxWithIcon : UIMessageBox
    {
        public UIMessageBoxWithIcon()
            : base()
        {

        }

        public override void InitWindowOnAwake()
        {
            base.InitWindowOnAwake();
            // The ID is set after base.InitWindowOnAwake, so the base initialization runs before
            // it is assigned. The close handler closes the constant WindowID_UICommonMessageBox
            // rather than reading this field.
            this.windowID = WindowID.WindowID_UICommonMessageBox;

            UIEventListener.Get(btnClose).onClick = delegate(GameObject obj)
            {
                UIManager.GetInstance().CloseMessageBox(WindowID.WindowID_UICommonMessageBox, null);
            };

            return;
        }

        public override void InitWindowData()
        {
            base.InitWindowData();
            return;
        }

        public override void ResetWindow()
        {
            base.ResetWindow();
            return;
        }

        public override void SetCenterBtnCallBack(UIEventListener.VoidDelegate callBack)
        {
            base.SetCenterBtnCallBack(callBack);
            return;
        }

        public override void SetLeftBtnCallBack(UIEventListener.VoidDelegate callBack)
        {
            base.SetLeftBtnCallBack(callBack);
            return;
        }

        public override void SetRightBtnCallBack(UIEventListener.VoidDelegate callBack)
        {
            base.SetRightBtnCallBack(callBack);
            return;
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
            return;
        }

        public override void HideWindow(Action onComplete)
        {
            base.HideWindow(onComplete);
            return;
        }
    }
}
