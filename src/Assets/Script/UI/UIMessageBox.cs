/*
 * Builds popup message boxes on UIBaseWindow. UIMessageBox finds its buttons and labels by child
 * name, hides the three action buttons on ResetWindow, and shows a button only when a callback is
 * set for it. Its Show and Hide switch the GameObject on and off directly. UICommonMessageBox and
 * UIDestoryItemBox each set their own window ID and a close button that asks UIManager to close
 * the box by that ID; the destroy-item box also finds an icon and a color sprite.
 */
using UnityEngine;
using System;

namespace TinyFrameWork
{
    public class UICommonMessageBox : UIMessageBox
    {
        public UICommonMessageBox() 
            : base()
        {

        }
        /// <summary>
        /// The window ID is set after the base awake, and the close listener is attached after it,
        /// because btnClose is only found inside the base call.
        /// </summary>
        public override void InitWindowOnAwake()
        {
          
            base.InitWindowOnAwake();
            this.windowID = WindowID.WindowID_UICommonMessageBox;
            UIEventListener.Get(this.btnClose).onClick = (GameObject a) =>
            {
                UIManager.GetInstance().CloseMessageBox(WindowID.WindowID_UICommonMessageBox);
             
            };
        }


        public override void InitWindowData()
        {
            base.InitWindowData();
        }

        public override void ResetWindow()
        {
            base.ResetWindow();
        }

        public override void SetCenterBtnCallBack(UIEventListener.VoidDelegate callBack)
        {
            base.SetCenterBtnCallBack(callBack);
        }

        public override void SetLeftBtnCallBack(UIEventListener.VoidDelegate callBack)
        {
            base.SetLeftBtnCallBack(callBack);
        }

        public override void SetRightBtnCallBack(UIEventListener.VoidDelegate callBack)
        {
            base.SetRightBtnCallBack(callBack);
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
        }

        public override void HideWindow(Action onComplete)
        {
            base.HideWindow(onComplete);
        }


    }


    public class UIDestoryItemBox : UIMessageBox
    {
        private UISprite spColor;
        private Color color;
        public UIDestoryItemBox()
            : base()
        {

        }
        public override void InitWindowOnAwake()
        {
            base.InitWindowOnAwake();
            this.windowID = WindowID.WindowID_UIDestoryItemBox;
            // Fills the protected Icon that SetSprite writes to, and starts it blank.
            Icon = TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "icon");
            Icon.spriteName = string.Empty;
            spColor= TinyFrameWork.GameUtility.FindDeepChild<UISprite>(gameObject, "color");
            UIEventListener.Get(this.btnClose).onClick = (GameObject a) =>
            {
                UIManager.GetInstance().CloseMessageBox(WindowID.WindowID_UIDestoryItemBox);
            };
        }


        public override void InitWindowData()
        {
            base.InitWindowData();
        }

        public override void ResetWindow()
        {
            base.ResetWindow();
        }

        public override void SetCenterBtnCallBack(UIEventListener.VoidDelegate callBack)
        {
            base.SetCenterBtnCallBack(callBack);
        }

        public override void SetLeftBtnCallBack(UIEventListener.VoidDelegate callBack)
        {
            base.SetLeftBtnCallBack(callBack);
        }

        public override void SetRightBtnCallBack(UIEventListener.VoidDelegate callBack)
        {
            base.SetRightBtnCallBack(callBack);
        }

        public override void ShowWindow()
        {
            base.ShowWindow();
        }

        public override void HideWindow(Action onComplete)
        {
            base.HideWindow(onComplete);
        }
        /// <summary>
        /// Index i picks matching entries from GlobalManager's backColorCol and backColorSpr
        /// arrays, so both arrays must contain i. The sprite name goes to spColor, and the hex
        /// string is parsed into color.
        /// </summary>
        public void SetBackColor(int i)
        {
            Color.TryParseHexString(GlobalManager.Instance.backColorCol[i], out color);
            spColor.spriteName = GlobalManager.Instance.backColorSpr[i];
        }
    }





    public class UIMessageBox:UIBaseWindow
    {
        public UIMessageBox()
        {

        }
        /// <summary>
        /// Here the window data is set before the base awake, the reverse of UIMatching. All four
        /// buttons must exist, because .gameObject is read straight from each find result; the
        /// content label starts out empty.
        /// </summary>
        public override void InitWindowOnAwake()
        {
            this.InitWindowData();
            base.InitWindowOnAwake();
           

            btnService = GameUtility.FindDeepChild(gameObject, "BtnService").gameObject;
            btnOK = GameUtility.FindDeepChild(gameObject, "BtnOK").gameObject;
            btnCancle = GameUtility.FindDeepChild(gameObject, "BtnCancle").gameObject;
            btnClose = GameUtility.FindDeepChild(gameObject, "BtnClose").gameObject;
         
            lbCenter = GameUtility.FindDeepChild<UILabel>(gameObject, "content-Label");
            lbBtnMidTxt = GameUtility.FindDeepChild<UILabel>(gameObject, "BtnService/Btn-Label");
            topLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "TopLabel");
            lbCenter.text = string.Empty;
        }

        public override void InitWindowData()
        {
            base.InitWindowData();
            this.windowData.windowType = UIWindowType.PopUp;
            this.windowData.showMode = UIWindowShowMode.DoNothing;
            this.windowData.colliderMode = UIWindowColliderMode.WithBg;
        }

        /// <summary>
        /// Hides the service, cancel and OK buttons, so only those given a callback afterwards
        /// reappear; the close button is left as it is.
        /// </summary>
        public override void ResetWindow()
        {
            base.ResetWindow();
            NGUITools.SetActive(btnService, false);
            NGUITools.SetActive(btnCancle, false);
            NGUITools.SetActive(btnOK, false);
        }

        /// <summary>
        /// Switches the object on and sets IsLock without calling the base ShowWindow.
        /// </summary>
        public override void ShowWindow()
        {
            NGUITools.SetActive(this.gameObject, true);
            IsLock = true;
        }

        /// <summary>
        /// Sets IsLock and switches the object off directly, without the base hide.
        /// </summary>
        public override void HideWindow(Action onComplete)
        {
            IsLock = true;
            NGUITools.SetActive(this.gameObject, false);
        }

        /// <summary>
        /// Each setter shows its button and replaces any earlier click handler, because onClick is
        /// assigned rather than added to. Center maps to BtnService, left to BtnCancle and right to
        /// BtnOK.
        /// </summary>
        public virtual void SetCenterBtnCallBack(UIEventListener.VoidDelegate callBack)
        {
            NGUITools.SetActive(this.btnService, true);
            UIEventListener.Get(this.btnService).onClick = callBack;
        }

        public virtual void SetLeftBtnCallBack(UIEventListener.VoidDelegate callBack)
        {
            NGUITools.SetActive(this.btnCancle, true);
            UIEventListener.Get(this.btnCancle).onClick = callBack;
        }

        public virtual void SetRightBtnCallBack(UIEventListener.VoidDelegate callBack)
        {
            NGUITools.SetActive(this.btnOK, true);
            UIEventListener.Get(btnOK).onClick = callBack;
        }
        public void SetMsg(string msg)
        {
            lbCenter.text = msg;
        }

        public void SetTopMsg(string msg)
        {
            this.topLabel.text = msg;

        }

        public void SetSprite(string spritename) 
        {
            Icon.spriteName= spritename;
        
        }

        public void SetMidBtnTxt(string name)
        {
            lbBtnMidTxt.text = name;
        }

        /// <summary>
        /// Shows or hides the close button.
        /// </summary>
        public void SetCanCleable(bool b)
        {
            if (b)
            {
                btnClose.SetActive(true);
            }
            else 
            {
                btnClose.SetActive(false);
            }
        }
        
        private UILabel lbCenter;
        protected GameObject btnOK;
        protected GameObject btnCancle;
        protected GameObject btnService;
        protected GameObject btnClose;
        protected UISprite Icon;
        protected UILabel lbBtnMidTxt;
        protected UILabel topLabel;
    }
}
