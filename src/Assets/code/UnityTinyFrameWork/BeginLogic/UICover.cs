/*
 * Runs the startup cover screen, from platform login through an optional resource download to
 * loading the main menu scene. Start looks up every widget and wires the buttons. Platform login,
 * which is a native Android call or an immediate success elsewhere, leads to onNativeLoginSuccess;
 * the server events onUpdateCover and onUserLogin each fire once and then unsubscribe. Other code
 * writes static fields such as progressBar_pos, isNeedUp, downErr and downErrStr, and Update polls
 * them every frame to switch between the download dialog, the error dialog and the progress bar.
 * eventCheckUpdate is static and uses widgets captured in Start, so it must run after Start.
 */
using System;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using AssetBundles;
using System.Text;

namespace TinyFrameWork
{
    /// <summary>
    /// 进度条和用户登录
    /// </summary>
    public class UICover : MonoBehaviour
    {
        /// <summary>
        /// 提示label
        /// </summary>
        private static UILabel lbTip;
        /// <summary>
        /// 跳动的点
        /// </summary>
        private UILabel lbDot;
        /// <summary>
        /// 开始按钮
        /// </summary>
        private Transform btnStart;
        /// <summary>
        /// 显示登陆按钮
        /// </summary>
        private static Transform btnShowLoginView;
        /// <summary>
        /// 加载动画
        /// </summary>
        private Transform loading;
        /// <summary>
        /// 背景道路
        /// </summary>
        private Transform road;
        /// <summary>
        /// 进度条数值
        /// </summary>
        private UILabel progressNum;

        private Transform loadInfo;

        /// <summary>
        /// Download progress as a fraction. Update turns it into a percent label and a bar width,
        /// and hides the download dialog once it reaches 1.
        /// </summary>
        public static float progressBar_pos = 0;

        /// <summary>
        /// 单例
        /// </summary>
        private static UICover instance;

        private UISprite progressBarA;
        /// <summary>
        /// 下载bundle的对话框
        /// </summary>
        private static UIPanel downDialog = null;

        private static UIButton upResOkBtn;

        private static GameObject progress;

        /// <summary>
        /// 文字，“更新包大小约35.28m,推荐使用wifi”
        /// </summary>
        private UILabel upTxt;

        private UILabel upTxt1;

        /// <summary>
        /// 下载资源有问题的对话框
        /// </summary>
        private static UIPanel downDialogErr = null;
        /// <summary>
        /// 下载失败信息
        /// </summary>
        private UILabel downDialogErrLable = null;
        /// <summary>
        /// 点确定退出本游戏
        /// </summary>
        private UIButton upResErrBtn;

        //下载过程中有错误，重启游戏
        public static bool downErr = false;

        /// <summary>
        /// Download decision polled by Update. YES shows the download dialog, NO starts the flow
        /// without a dialog and then resets to NONE, and NONE means nothing is pending.
        /// </summary>
        public enum needUp
        {
            NONE = 0,
            NO,
            YES
        }

        public static needUp isNeedUp = needUp.NONE;

        public static string downDebugStr = string.Empty;
        public static string downErrStr = string.Empty;

        /// <summary>
        /// 已经进行了一次更新的状态
        /// </summary>
        bool isHaveUpdate;
        /// <summary>
        /// Update mode from the server. With 0 the update tip can be closed, with 1 closing it
        /// quits the application, and with any other value the close button does nothing.
        /// </summary>
        int forceUpdate;
        //显示更新提示框
        GameObject tipsUpdateObj;

        UIButton closeUpdateButton;

        UIButton realNameBtn;
        UIButton userAgreeBtn;
        UIButton youngBtn;

        UIPanel welcome;
        UILabel welcome_txt;

        //1表示发送过CheckCoverUpdate
        public static int upNum = 0;

        #region  Android 接入

        /// <summary>
        /// Handles to the UnityPlayer Java class and its current activity. InitAndroid creates them
        /// once, and only on Android, so on other platforms they stay null.
        /// </summary>
        static AndroidJavaClass unityAndroidJavaClass;
        static AndroidJavaObject unityAndroidActivity;

        #endregion

		void Awake()
		{
			instance = this;
        }

        public static void eventCheckUpdate(bool isNewApk)
        {	
            // The resource-update branch increments upNum, so every call after the first one that
            // took that branch returns at once. The branch is chosen by BundleManager.isNewApk;
            // the isNewApk argument only appears in this log line.
            UnityEngine.Debug.Log("eventCheckUpdate:" + isNewApk + ":" + upNum);
            if (upNum >= 1)
            {
                return;
            }
			if (BundleManager.isNewApk)  //假定需要重新下载一个apk包了
			{
				// Full-package case: the OK button is hidden and the progress bar shown, with the
				// download already flagged as started.
				upResOkBtn.gameObject.SetActive(false);
				progress.SetActive(true);
				BundleManager.isStartDown = true;
			}
			else
			{
				// Resets the download state before asking the user. Progress goes to 0 and the
				// pool list is replaced. Every loaded bundle is unloaded together with its loaded
				// objects, and the bundle dictionary is replaced by an empty one, so the update
				// starts from a clean set.
				isNeedUp = needUp.YES;
				progressBar_pos = 0;
				BundleManager.instance.processingNum = 0;
				BundleManager.instance.startDownState = true;
				BundleManager.instance.downPoolList = null;
				BundleManager.instance.downPoolList = new List<BundleManager.DownStat>();
				foreach( var bid in BundleManager.bundleList)
                {
					bid.Value.Unload(true);
				}
				BundleManager.bundleList = null;
				BundleManager.bundleList = new Dictionary<string, AssetBundle>();
				// Shows the download dialog with its OK button and hides the login button; the
				// download itself starts only when OK is clicked.
				upResOkBtn.gameObject.SetActive(true);
				btnShowLoginView.gameObject.SetActive(false);
				lbTip.enabled = true;
				downDialog.gameObject.SetActive(true);

				// Replaces the bundleDownPool GameObject with a new empty one under the same name.
				GameObject.Destroy( GameObject.Find("bundleDownPool"));
				BundleManager.bundleDown = new GameObject();
				BundleManager.bundleDown.name = "bundleDownPool";

                progress.SetActive(false);
				upNum++;
			}
		}

        public static UICover Instance
        {
            get { return instance; }
        }

        void Start()
        {
            // Each handler unsubscribes itself on its first call, so each one reacts to a single
            // event.
            NetConnection.g_pInstance.onUserLogin += g_pInstance_onUserLogin;
            NetConnection.g_pInstance.onUpdateCover += g_pInstance_onUpdateCover;

            // lbTip is static, as are btnShowLoginView, progress, upResOkBtn and downDialog, so
            // that the static eventCheckUpdate can reach them; all of them are assigned here.
            lbTip = GameUtility.FindDeepChild<UILabel>(this.gameObject, "tip-Label");
            lbTip.enabled = true;
            lbTip.text = "资源加载中";
            lbDot = GameUtility.FindDeepChild<UILabel>(this.gameObject, "dot");
            btnStart = GameUtility.FindDeepChild(this.gameObject, "btnStart");
            UIEventListener.Get(btnStart.gameObject).onClick = delegate
            {
                gotoMainView();
            };
            btnShowLoginView = GameUtility.FindDeepChild(this.gameObject, "btnShowLoginView");
            UIEventListener.Get(btnShowLoginView.gameObject).onClick = delegate
            {
                // After login() returns, the loading animation and tip are hidden and the login
                // button is shown. On platforms other than Android, this overrides the wait state
                // that onNativeLoginSuccess sets during the same call.
                login();
                loading.gameObject.SetActive(false);
                lbTip.enabled = false;
                btnShowLoginView.gameObject.SetActive(true);
            };
            btnShowLoginView.gameObject.SetActive(false);
            btnStart.gameObject.SetActive(false);
            // The login button's handler reads loading only when clicked, so finding it here,
            // after the handler is attached, is enough.
            loading = GameUtility.FindDeepChild(this.gameObject, "loading");
            loading.gameObject.SetActive(true);
            road = GameUtility.FindDeepChild(this.gameObject, "Cover_3/Road");

            progressNum = GameUtility.FindDeepChild<UILabel>(this.gameObject, "downDialog/progress/progressNum");
            
            progress = GameUtility.FindDeepChild(this.gameObject, "progress").gameObject;
            progress.SetActive(false);

            progressBarA = GameUtility.FindDeepChild<UISprite>(this.gameObject, "progress/progressBar");
                     
            downDialog = GameUtility.FindDeepChild<UIPanel>(this.gameObject, "downDialog");
            downDialogErr = GameUtility.FindDeepChild<UIPanel>(this.gameObject, "downDialogErr");

            upResErrBtn = GameUtility.FindDeepChild<UIButton>(this.gameObject, "downDialogErr/Button");
            downDialogErrLable = GameUtility.FindDeepChild<UILabel>(this.gameObject, "downDialogErr/text1");
            UIEventListener.Get(upResErrBtn.gameObject).onClick = delegate
            {
                // The error dialog offers only one way out: quitting the application.
                Application.Quit();
            };
            downDialogErr.gameObject.SetActive(false);

            upResOkBtn = GameUtility.FindDeepChild<UIButton>(this.gameObject, "downDialog/Button");
            upTxt1 = GameUtility.FindDeepChild<UILabel>(this.gameObject, "downDialog/text1");
            upTxt = GameUtility.FindDeepChild<UILabel>(this.gameObject, "downDialog/text2");

            UIEventListener.Get(upResOkBtn.gameObject).onClick = delegate
            {
				BundleManager.instance.bundlesToDownload = null;
				upResOkBtn.gameObject.SetActive(false);
				progress.SetActive(true);
				string dnsUp = CommonConfig.UPDATE_URL.Replace("http://", string.Empty);
				dnsUp = dnsUp.Substring(0, dnsUp.Length-1);
				BundleManager.instance.startUp(dnsUp);
				BundleManager.isStartDown = true;
            };
            upResOkBtn.gameObject.SetActive(false);

            loadInfo = GameUtility.FindDeepChild(this.gameObject, "Cover_3/zhezhao/loadInfo");
            loadInfo.gameObject.SetActive(true);
            downDialog.gameObject.SetActive(false);

            // Does nothing on platforms other than Android.
            InitAndroid();

            welcome = GameUtility.FindDeepChild<UIPanel>(gameObject, "Cover_3/welcome");
            welcome_txt = GameUtility.FindDeepChild<UILabel>(gameObject, "Cover_3/welcome/txt");
            welcome.gameObject.SetActive(false);

            tipsUpdateObj = GameUtility.FindDeepChild(gameObject, "NewUpdateFrame").gameObject;

            closeUpdateButton = GameUtility.FindDeepChild<UIButton>(gameObject, "CloseTipsButton");
            UIEventListener.Get(closeUpdateButton.gameObject).onClick = delegate
            {
                CloseUpdateTips();
            };

            realNameBtn = GameUtility.FindDeepChild<UIButton>(gameObject, "RealNameButton");
            UIEventListener.Get(realNameBtn.gameObject).onClick = delegate
            {
                OnClickRealBtn();
            };

            userAgreeBtn = GameUtility.FindDeepChild<UIButton>(gameObject, "UserButton");
            UIEventListener.Get(userAgreeBtn.gameObject).onClick = delegate
            {
                OnClickUserAgreeBtn();
            };

            youngBtn = GameUtility.FindDeepChild<UIButton>(gameObject, "YoungButton");
            UIEventListener.Get(youngBtn.gameObject).onClick = delegate
            {
                OnClickYoungBtn();
            };

            // The three policy buttons start hidden. onNativeLoginSuccess shows them after the
            // first SDK initialization when a Java activity exists and the app id is not one of
            // its four listed values.
            realNameBtn.gameObject.SetActive(false);
            userAgreeBtn.gameObject.SetActive(false);
            youngBtn.gameObject.SetActive(false);
        }

        private void OnClickRealBtn()
        {
            APP.AppConfig.g_pInfo.RealName();
        }

        private void OnClickUserAgreeBtn()
        {
            APP.AppConfig.g_pInfo.UserAgree();
        }

        private void OnClickYoungBtn()
        {
            APP.AppConfig.g_pInfo.YoungCheck();
        }

        void g_pInstance_onUpdateCover(bool IsUpdate, int IForceUpdate)
        {
            // Runs once. It shows the update tip when IsUpdate is true, and otherwise shows the
            // login wait overlay right away. In both cases it then requests the car and grow-point
            // data.
            NetConnection.g_pInstance.onUpdateCover -= g_pInstance_onUpdateCover;

            isHaveUpdate = IsUpdate;
            forceUpdate = IForceUpdate;
            tipsUpdateObj.gameObject.SetActive(IsUpdate);
            if (!isHaveUpdate)
            {
                UIConnectionWaiting.showConnectionWaiting("登录等待");
            }
            NetConnection.g_pInstance.RequestSrvForCarMessage();
            NetConnection.g_pInstance.RequestSrvForGrowPoint();
        }

        //更新提示关闭操作
        void CloseUpdateTips()
        {
            // lbDot is disabled by onUserLogin, showLoginButtonState and ShowButton. While it is
            // still enabled, closing an optional update only hides the tip. After login, closing
            // the tip is what leads to the main view, because onUserLogin skips that step when
            // isHaveUpdate is true.
            if (forceUpdate == 0)
            {
                //非强制更新
                tipsUpdateObj.gameObject.SetActive(false);
                if (!lbDot.enabled)
                {
                    UIConnectionWaiting.showConnectionWaiting("登录等待");
                    gotoMainView();
                }
            }
            else if (forceUpdate == 1)
            {
                //强制更新,直接关闭程序
                Application.Quit();
            }
        }
	
        void Update()
        {
            // An error outranks everything else. The error dialog is shown again each frame with
            // downErrStr, and the rest of Update is skipped.
            if (downErr)
            {
                //错误提示，点击退出本游戏
                downDialog.gameObject.SetActive(false);
                downDialogErr.gameObject.SetActive(true);
                downDialogErrLable.text = downErrStr;
                return;
            }

            // YES shows the dialog only after BundleManager.upDataState is set, and only while the
            // dialog is hidden.
            if (isNeedUp == needUp.YES &&!downDialog.gameObject.activeSelf && BundleManager.upDataState)
            {
                downDialog.gameObject.SetActive(true);
            }
            else if (isNeedUp == needUp.NO)
            {
                // NO needs no dialog. Downloading is flagged as started and isNeedUp goes back to
                // NONE, so this branch runs for a single frame.
                BundleManager.isStartDown = true;
                downDialog.gameObject.SetActive(false);
                loadInfo.gameObject.SetActive(true);
                isNeedUp = needUp.NONE;
            }

            if (!BundleManager.isNewApk)
            {
                //obb
                upTxt1.gameObject.SetActive(true);
                // Converts upDataSize from bytes to megabytes with two decimals; for example,
                // 3145728 bytes shows as 3.00M.
                upTxt.text = "更新包大小约[FFC502]" + string.Format("{0:F}", BundleManager.upDataSize / 1024f / 1024f) + "M[-],推荐使用[FFC502]WIFI[-]网络";
            }
            else
            {
                //全包
                upTxt1.gameObject.SetActive(false);
                upTxt.text = "正在为首次运行做准备,此过程不消耗流量.";
            }
            
            // The label is written before the clamp below, so a value of 0 still shows 0%. For
            // example, 0.5 shows 50% and sets the bar width to (int)(0.5 * 865) = 432. Values at
            // or below zero are raised to 0.0001, which still gives a width of 0.
            progressNum.text = (int)(progressBar_pos * 100) + "%";
            if (progressBar_pos <= 0)
            {
                progressBar_pos = 0.0001f;
            }
            if (progressBar_pos < 1)
            {
                progressBarA.width = (int)(progressBar_pos * 865);
            }
            else
            {
                // At 1 or above, the bar keeps its last width and the dialog is replaced by the
                // load info.
                downDialog.gameObject.SetActive(false);
                loadInfo.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 调用平台登陆接口,
        /// 只用在登陆失败时
        /// </summary>
        public void login()
        {            
            // Shows the login-button state first; a successful login then replaces it with the
            // wait state.
            showLoginButtonState();

            if (Application.platform == RuntimePlatform.Android)
            {
                // A PlayerPrefs flag makes the analytics event fire only on the first Android
                // login on this device.
                if (PlayerPrefs.GetString("U3d2SdkLogin", string.Empty) == string.Empty)
                {
                    PlayerPrefs.SetString("U3d2SdkLogin", "U3d2SdkLogin");
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic.Add("U3d2SdkLogin", "调用安卓登录接口");
                    TalkingDataGA.OnEvent("u3d2SdkLogin", dic);
                }
                // The native callback is bound to the activity before the Java login method is
                // called, so the Java side can report back.
                NetConnection.g_pInstance.BindU3dCallback(unityAndroidActivity);
                unityAndroidActivity.Call("U3d2SdkLogin");
            }
            else
            {
                //windows 版 直接就登陆成功了
                onNativeLoginSuccess(string.Empty);
            }
        }
        public void onNativeLoginFail(string strErrMsg)
        {
            // After a failed native login, the login button comes back after one second.
            StartCoroutine(ShowLoginButton());
        }
        private void gotoMainView()
        {
            // Records an analytics event, sets the main menu as the next window and starts the
            // loading coroutine. The start button is hidden right away, while the coroutine waits
            // one frame.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string begin = "BeginLoading";
            int count = TalkData.getNumberAndAddCount(begin);
            dic.Add("num", "进入loading次数");
            TalkingDataGA.OnEvent("beginLoading", dic);
            
            GlobalManager.Instance.SetNextWindow(WindowID.WindowID_MainMenu);
            StartCoroutine(_LoadScene());
            
            btnStart.gameObject.SetActive(false);
        }
        #region  platform

        public void onNativeLoginSuccess(string strUid)
        {
            ShowLoginWait();
            // The first success initializes AppConfig with the uid and the Android handles. Later
            // successes only update the SDK id and call onConfigLoaded.
            if (APP.AppConfig.g_pInfo == null)
            {
                APP.AppConfig.Initialize(strUid, unityAndroidJavaClass, unityAndroidActivity);
                if (APP.AppConfig.g_pInfo.g_pUnityAndroidActivity != null)
                {
                    int appId = APP.AppConfig.g_pInfo.NativeGetAppId();
                    // For these four app ids the policy buttons stay hidden; for any other id they
                    // are shown.
                    if (appId == 9520 || appId == 9596 || appId == 9597 || appId == 9598)
                    {
                        realNameBtn.gameObject.SetActive(false);
                        userAgreeBtn.gameObject.SetActive(false);
                        youngBtn.gameObject.SetActive(false);                       
                    }
                    else {
                        realNameBtn.gameObject.SetActive(true);
                        userAgreeBtn.gameObject.SetActive(true);
                        youngBtn.gameObject.SetActive(true); 
                    }

                }
            }
            else
            {
                APP.AppConfig.g_pInfo.SetSdkId(strUid);
                NetConnection.g_pInstance.onConfigLoaded();
            }
        }

        void g_pInstance_onUserLogin(object sender, string strUserName, string strUserId, string strState)
        {
            // Runs once, then sets the tip text, initializes prefabs and disables lbDot, which is
            // what CloseUpdateTips checks.
            NetConnection.g_pInstance.onUserLogin -= g_pInstance_onUserLogin;

            lbTip.text = "登陆成功！";

            InitGameData.Instance.InitPrefab();

            lbDot.enabled = false;

            if (APP.AppConfig.g_pInfo.g_pUnityAndroidActivity != null)
            {
                APP.GameRolerInfoX gameRolerInfo = new APP.GameRolerInfoX();
                gameRolerInfo.Role_Id = APP.AppConfig.g_pInfo.UserID;
                gameRolerInfo.Role_Name = APP.AppConfig.g_pInfo.NickName;
                gameRolerInfo.Role_Grade = APP.AppConfig.g_pInfo.PlayerLevel;
                string ss = gameRolerInfo.ToJsonString();
                Regex regex = new Regex(@"(?i)\\[uU]([0-9a-f]{4})");
                string ssDecode = regex.Replace(ss, delegate(Match m) { return ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString(); });
                APP.AppConfig.g_pInfo.g_pUnityAndroidActivity.Call("GetUserInfo", ssDecode);
            }

            // When an update is pending, the main view is reached later through CloseUpdateTips
            // instead.
            if (!isHaveUpdate)
            {
                //在无更新的时候调入主界面
                gotoMainView();
            }
        }

        #endregion     

        void welcomeOut()
        {
            // Plays the welcome panel's position tween backwards.
            welcome.GetComponent<TweenPosition>().PlayReverse();
        }

        private void ShowLoginWait()
        {
            btnShowLoginView.gameObject.SetActive(false);
            loading.gameObject.SetActive(true);
            lbTip.enabled = true;
            lbTip.text = "确认用户信息";
        }
        
        IEnumerator ShowButton()
        {
            // After one second, switches to the start-button state and hides the loading, tip,
            // login button and dot.
            yield return new WaitForSeconds(1.0f);
            btnStart.gameObject.SetActive(true);
            loading.gameObject.SetActive(false);
            lbTip.enabled = false;
            btnShowLoginView.gameObject.SetActive(false);
            lbDot.enabled = false;
        }

        IEnumerator ShowLoginButton()
        {
            yield return new WaitForSeconds(1.0f);
            showLoginButtonState();
        }

        private void showLoginButtonState()
        {
            // Login-button state. It also disables lbDot, which CloseUpdateTips reads as "login
            // step finished".
            btnShowLoginView.gameObject.SetActive(true);
            loading.gameObject.SetActive(false);
            lbTip.enabled = false;
            lbDot.enabled = false;
        }
        
        IEnumerator _LoadScene()
        {
            // Waits one frame before loading.
            yield return null;
            AudioManager.GetInstance.Play(AudioManager.GetInstance.startClip, Vector3.zero, true);
            // The Loading prefab from the uiprefab bundle is placed under UIRoot at unit scale and
            // the origin, and asked to load the MainMenu scene. The cover is then deactivated and
            // the login wait overlay hidden.
            GameObject g = Instantiate(BundleManager.LoadPrefab("Loading", "uiprefab")) as GameObject;
            g.transform.parent = UIManager.GetInstance().UIRoot;
            g.transform.localScale = Vector3.one;
            g.transform.localPosition = Vector3.zero;
            g.GetComponent<Loading>().LoadScene("MainMenu");
            gameObject.SetActive(false);
            UIConnectionWaiting.hideConnectionWaiting("登录等待");

            Dictionary<string, object> dic = new Dictionary<string, object>();
            string loadingOver = "loadingOver";
            int count = TalkData.getNumberAndAddCount(loadingOver);
            dic.Add("num", "loading成功次数");
            TalkingDataGA.OnEvent("endLoading", dic);
        }

        private static void InitAndroid()
        {
            // On Android, the Java handles are created only once, guarded by the null check. The
            // analytics session starts with the app id read from the activity.
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }
            if (unityAndroidJavaClass == null)
            {
                unityAndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

                unityAndroidActivity =
                    unityAndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
                TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", unityAndroidActivity.Call<string>("getAppid"));

            }
        }
    }
}
