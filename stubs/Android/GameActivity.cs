// Stand-in for the game's Java activity on Android (UnityPlayer.currentActivity) and the services behind it: the
// sign-in and payment SDK, the microphone, the location service, share, vibration, the user events and the cover's
// real-name, parental-guard and disclaimer pages. It answers each call by name from its arguments, and calls back into
// the game through UnityPlayer.UnitySendMessage with the game object and method names the game passed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using com.unity3d.player;
using UnityEngine;

namespace Android
{
    public class GameActivity : AndroidJavaObject
    {
        // host settings: the app (channel) id, the game id and the version
        public string strAppId = "1002";
        public string strGameId = "c5online";
        public string strVersionName = "1.0";
        public int nVersionCode = 1;

        /// <summary>The payment service answers unpaid; only a test sets this.</summary>
        public bool bPaid;

        /// <summary>Every call the game made, in order: its name and arguments.</summary>
        public readonly List<string> m_lstCalls = new List<string>();

        string m_strCallbackObject, m_strOnLogin, m_strOnLogout, m_strOnExit;
        string m_strRecordFile;
        float m_fRecordStart;

        protected override object CallByName(object target, string methodName, object[] args)
        {
            string strCall = methodName + "(" + string.Join(", ", args) + ")";
            lock (m_lstCalls) m_lstCalls.Add(strCall);
            Debug.Log("activity: " + strCall);
            return base.CallByName(target, methodName, args);
        }

        #region sign-in SDK
        public void initU3dCallback(string strObject, string strOnLogin, string strOnLogout, string strOnExit)
        {
            m_strCallbackObject = strObject;
            m_strOnLogin = strOnLogin;
            m_strOnLogout = strOnLogout;
            m_strOnExit = strOnExit;
        }

        /// <summary>Signs in this device, whose id is kept in the save folder: "result|user id|imei", 0 for signed in.</summary>
        public void U3d2SdkLogin()
        {
            string strFile = Path.Combine(Application.persistentDataPath, "sdkdevice.txt");
            if (!File.Exists(strFile))
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(strFile, Guid.NewGuid().ToString("N"));
            }
            string strDevice = File.ReadAllText(strFile);
            UnityPlayer.UnitySendMessage(m_strCallbackObject, m_strOnLogin, "0|" + strDevice + "|" + strDevice);
        }

        public void U3d2SdkLogout() { UnityPlayer.UnitySendMessage(m_strCallbackObject, m_strOnLogout, string.Empty); }
        public void U3d2SdkExit() { UnityPlayer.UnitySendMessage(m_strCallbackObject, m_strOnExit, string.Empty); }
        public void U3d2SdkOnExitGame() { U3d2SdkExit(); }
        public void exitGame() { U3d2SdkExit(); }
        /// <summary>0: the SDK has no exit page of its own.</summary>
        public int U3d2SdkShowExit() { return 0; }
        public void GetUserInfo(string strRoleInfo) { }
        #endregion

        #region payment
        /// <summary>The payment page: "action|product type" back, 0 for paid; unpaid unless a test set bPaid.</summary>
        public int U3d2SdkPay(string strObject, string strMethod, string strPayInfo, string strProductType)
        {
            UnityPlayer.UnitySendMessage(strObject, strMethod, (bPaid ? "0|" : "-1|") + strProductType);
            return 0;
        }
        #endregion

        #region microphone
        public void StartRecoder(string strFile)
        {
            m_strRecordFile = strFile;
            m_fRecordStart = Time.time;
        }

        /// <summary>Writes the recording: a silent AMR clip of the recorded length (the header, a no-data frame each 20 ms).</summary>
        public void StopRecoder()
        {
            if (m_strRecordFile == null)
                return;
            byte[] pClip = new byte[6 + (int)((Time.time - m_fRecordStart) * 50f)];
            System.Text.Encoding.ASCII.GetBytes("#!AMR\n").CopyTo(pClip, 0);
            for (int i = 6; i < pClip.Length; i++)
                pClip[i] = 0x7C;
            File.WriteAllBytes(m_strRecordFile, pClip);
            m_strRecordFile = null;
        }

        public void PlayOnce(string strFile) { }
        #endregion

        #region location
        /// <summary>"setting|latitude|longitude" from the device's location service: 1 and the place, or 0 when it is off.</summary>
        public void GetMyLocation(string strObject, string strMethod)
        {
            LocationService pLocation = Input.location;
            UnityPlayer.UnitySendMessage(strObject, strMethod, !pLocation.isEnabledByUser ? "0|0|0"
                : string.Format(CultureInfo.InvariantCulture, "1|{0}|{1}", pLocation.lastData.latitude, pLocation.lastData.longitude));
        }

        public void ShowLocationDlgAndGetLocation(string strObject, string strMethod) { GetMyLocation(strObject, strMethod); }
        public int GetEnabledLocationProvider() { return Input.location.isEnabledByUser ? 1 : 0; }
        #endregion

        #region app settings
        public string getAppid() { return strAppId; }
        public string getGameId() { return strGameId; }
        public string getVserionName() { return strVersionName; }
        public int getVserionCode() { return nVersionCode; }
        #endregion

        #region recorded only
        public void ShareContent(string strTitle, string strContent) { }
        public void Vibrate(long nMilliseconds) { }
        public void userEvent(string strEvent) { }
        public void RealName() { }
        public void Jiazhang() { }
        public void Disclaimer() { }
        #endregion
    }
}
