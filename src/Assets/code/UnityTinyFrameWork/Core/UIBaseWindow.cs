using System;
using UnityEngine;

namespace TinyFrameWork
{
    /// <summary>
    /// Base of every window: UIManager shows and hides it; subclasses set windowID and windowData in InitWindowOnAwake.
    /// </summary>
    public class UIBaseWindow : MonoBehaviour
    {
        // the window the return button goes back to when no back step was recorded
        public static WindowID returnWindowID = WindowID.WindowID_Invaild;

        public WindowID windowID = WindowID.WindowID_Invaild;
        /// <summary>
        /// ReturnWindow shows this window when no back step of this window is recorded.
        /// </summary>
        public WindowID preWindowID = WindowID.WindowID_Invaild;
        public WindowData windowData = new WindowData();
        public bool IsLock;
        private Action m_pHideAction;

        protected virtual void Awake()
        {
            // Awake runs on Instantiate, so windowData is set before UIManager reads it.
            InitWindowOnAwake();
        }

        public virtual void InitWindowOnAwake()
        {
        }

        public virtual void InitWindowData()
        {
            if (windowData == null)
                windowData = new WindowData();
        }

        public virtual void ResetWindow()
        {
        }

        public virtual void ShowWindow()
        {
            NGUITools.SetActive(gameObject, true);
        }

        // a window's own clean-up on hiding is in HideWindowDirectly
        public virtual void HideWindow(Action action = null)
        {
            // HideWindowDirectly already fires the hide action, so it runs before action. The
            // OnHidden below only fires one that action registered.
            HideWindowDirectly();
            if (action != null)
                action();
            OnHidden();
        }

        public virtual void HideWindowDirectly()
        {
            NGUITools.SetActive(gameObject, false);
            OnHidden();
        }

        public virtual void DestroyWindow()
        {
            Destroy(gameObject);
        }

        /// <summary>Runs once, the next time the window is hidden (by the manager or by itself).</summary>
        public void RegisterHideAction(Action onHidden)
        {
            // Only one action is kept; a second registration replaces the first.
            m_pHideAction = onHidden;
        }

        internal void OnHidden()
        {
            Action pAction = m_pHideAction;
            // Cleared before the call, so the action runs once even when it hides the window again
            // or registers a new action.
            m_pHideAction = null;
            if (pAction != null)
                pAction();
        }
    }
}
