/*
 * Keeps one instance per window id, loaded from the UI bundle on first request and placed under
 * the normal or pop-up root, together with the set of shown windows. Showing a normal window hides
 * the other shown normal windows unless its show mode is DoNothing, and a HideOther window records
 * what it hid as a back step. ReturnWindow undoes that step or falls back to preWindowID. The
 * message-box helpers show a window and then fill it. A scene load destroys every window and
 * clears all this state before the scene's next window is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    /// <summary>
    /// Sits on the UI root of the first scene. Loads a window's prefab from the UI bundle the first time it is shown,
    /// keeps the shown windows and the back steps that HideOther records, and shows the message boxes.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        public const string UI_BUNDLE = "uiprefab";
        /// <summary>
        /// Set in Awake, so GetInstance returns null until the UI root has woken.
        /// </summary>
        private static UIManager instance;

        public Transform UIRoot;
        public Transform UINormalWindowRoot;
        public Transform UIPopUpWindowRoot;
        public Transform UIEffect;
        public GameObject uiCamera;
        public WindowID curWindowID = WindowID.WindowID_Invaild;

        /// <summary>
        /// Holds every window loaded in this scene, shown or not. An entry whose object was
        /// destroyed is loaded again by GetOrLoad.
        /// </summary>
        private Dictionary<WindowID, UIBaseWindow> allWindows = new Dictionary<WindowID, UIBaseWindow>();
        private Dictionary<WindowID, UIBaseWindow> shownWindows = new Dictionary<WindowID, UIBaseWindow>();
        // each back step: the normal windows a HideOther window hid, and that window
        private Stack<KeyValuePair<WindowID, List<WindowID>>> backSequence = new Stack<KeyValuePair<WindowID, List<WindowID>>>();
        // prefabs not named after their window id
        private static readonly Dictionary<WindowID, string> prefabNames = new Dictionary<WindowID, string>
        {
            { WindowID.WindowID_MatchResult, "NewUIMatchResult" },
        };

        public static UIManager GetInstance()
        {
            return instance;
        }

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            UIRoot = transform;
            // The roots are found by child name or created, so a UI root without them still works.
            UINormalWindowRoot = FindOrAdd("UINormalWindowRoot");
            UIPopUpWindowRoot = FindOrAdd("UIPopUpWindowRoot");
            UIEffect = FindOrAdd("UIEffect");
            if (uiCamera == null)
            {
                Camera cam = GetComponentInChildren<Camera>();
                // With no camera below the root, an empty "Camera" object is used, so uiCamera is
                // set after Awake.
                uiCamera = cam != null ? cam.gameObject : FindOrAdd("Camera").gameObject;
            }
        }

        Transform FindOrAdd(string strName)
        {
            Transform t = transform.Find(strName);
            if (t == null)
            {
                t = new GameObject(strName).transform;
                t.SetParent(transform, false);
            }
            return t;
        }

        public static string GetPrefabName(WindowID id)
        {
            string strName;
            // For example, WindowID_Chat loads the prefab "Chat", while WindowID_MatchResult loads
            // "NewUIMatchResult" from the table.
            return prefabNames.TryGetValue(id, out strName) ? strName : id.ToString().Substring("WindowID_".Length);
        }

        UIBaseWindow GetOrLoad(WindowID id)
        {
            UIBaseWindow window;
            if (allWindows.TryGetValue(id, out window) && window != null)
                return window;
            // A missing prefab or an unloaded bundle both end here with null, and each caller then
            // returns without showing anything.
            GameObject prefab = BundleManager.LoadPrefab(GetPrefabName(id), UI_BUNDLE) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("UIManager: no prefab for " + id);
                return null;
            }
            GameObject go = Instantiate(prefab, UINormalWindowRoot);
            window = go.GetComponent<UIBaseWindow>();
            if (window == null)
            {
                Debug.LogError("UIManager: prefab " + prefab.name + " has no window");
                Destroy(go);
                return null;
            }
            // Instantiate has already run the window's Awake if the prefab is active. Subclasses
            // fill windowData there, so its type and collider mode can be read at this point;
            // pop-ups are moved under their own root.
            if (window.windowData.windowType == UIWindowType.PopUp)
                go.transform.SetParent(UIPopUpWindowRoot, false);
            // The name check keeps a prefab that already has its collider background from getting
            // a second one.
            if (window.windowData.colliderMode != UIWindowColliderMode.None && go.transform.Find("WindowColliderBg(Cool)") == null)
                AddColliderBg(go, window.windowData.colliderMode == UIWindowColliderMode.WithBg);
            allWindows[id] = window;
            return window;
        }

        // a full-screen collider behind the window stops taps from reaching what is under it
        static void AddColliderBg(GameObject go, bool bWithBg)
        {
            GameObject bg = new GameObject("WindowColliderBg(Cool)");
            bg.transform.SetParent(go.transform, false);
            // The background is placed first among the window's children, ahead of the window's
            // own widgets.
            bg.transform.SetAsFirstSibling();
            // The size is measured once, in screen pixels, when the window is first loaded.
            bg.AddComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 0f);
            if (bWithBg)
                bg.AddComponent<UISprite>().color = new Color(0f, 0f, 0f, 0.5f);
        }

        public UIBaseWindow ShowWindow(WindowID id, ShowWindowData showData = null)
        {
            UIBaseWindow window = GetOrLoad(id);
            if (window == null)
                return null;
            // The reset happens before any hiding or showing, so the window comes up with its
            // content cleared.
            if (showData != null && showData.forceResetWindow)
                window.ResetWindow();
            if (window.windowData.windowType == UIWindowType.Normal)
            {
                if (window.windowData.showMode != UIWindowShowMode.DoNothing)
                {
                    List<WindowID> hidden = new List<WindowID>();
                    // Iterates over a copy, because entries are removed during the loop.
                    foreach (KeyValuePair<WindowID, UIBaseWindow> pair in new List<KeyValuePair<WindowID, UIBaseWindow>>(shownWindows))
                    {
                        // Pop-ups and the window itself stay shown. For example, with normal
                        // window A and pop-up P shown, showing HideOther window B hides only A and
                        // pushes the step (B, [A]).
                        if (pair.Key == id || pair.Value.windowData.windowType != UIWindowType.Normal)
                            continue;
                        pair.Value.HideWindow();
                        shownWindows.Remove(pair.Key);
                        hidden.Add(pair.Key);
                    }
                    // A HideOther showing that hid nothing pushes no step, and other non-DoNothing
                    // modes hide windows without recording a step.
                    if (window.windowData.showMode == UIWindowShowMode.HideOther && hidden.Count > 0)
                        backSequence.Push(new KeyValuePair<WindowID, List<WindowID>>(id, hidden));
                }
                // Only normal windows become current; a pop-up leaves curWindowID unchanged.
                curWindowID = id;
            }
            // A window that is already shown is shown again, so its ShowWindow runs on each call.
            shownWindows[id] = window;
            window.ShowWindow();
            return window;
        }

        public void HideWindow(WindowID id, Action onComplete = null)
        {
            UIBaseWindow window;
            // For an id that is not shown, onComplete still runs at once, so callers can chain on
            // it either way.
            if (!shownWindows.TryGetValue(id, out window))
            {
                if (onComplete != null)
                    onComplete();
                return;
            }
            shownWindows.Remove(id);
            window.HideWindow(onComplete);
            // Runs the registered hide action in case an overriding HideWindow did not. OnHidden
            // clears the action before running it, so it does not run a second time.
            window.OnHidden();
        }

        /// <summary>True while the window is shown.</summary>
        public bool IsWindowShown(WindowID id)
        {
            return shownWindows.ContainsKey(id);
        }

        /// <summary>Closes a shown pop-up that hides the others (the quit box); else hides the current window and shows
        /// again what its showing hid, or else its preWindowID.</summary>
        public bool ReturnWindow()
        {
            // Each call closes only the first matching pop-up; when several are shown, the
            // dictionary's order decides which one.
            foreach (KeyValuePair<WindowID, UIBaseWindow> pair in shownWindows)
            {
                if (pair.Value.windowData.windowType == UIWindowType.PopUp && pair.Value.windowData.showMode == UIWindowShowMode.HideOther)
                {
                    HideWindow(pair.Key);
                    return true;
                }
            }
            UIBaseWindow cur;
            allWindows.TryGetValue(curWindowID, out cur);
            // The back step applies only while the current window is the one that pushed the top
            // step. After B hid A, this hides B and shows A again, and A becomes current.
            if (backSequence.Count > 0 && backSequence.Peek().Key == curWindowID)
            {
                List<WindowID> back = backSequence.Pop().Value;
                HideWindow(curWindowID);
                foreach (WindowID id in back)
                    ShowWindow(id);
                return true;
            }
            // Without a matching back step, the window's preWindowID is used; for example, a
            // window with preWindowID A is hidden and A is shown.
            if (cur != null && cur.preWindowID != WindowID.WindowID_Invaild)
            {
                HideWindow(curWindowID);
                ShowWindow(cur.preWindowID);
                return true;
            }
            // False tells the caller that there is nothing to return to.
            return false;
        }

        public void ShowMessageBox(string msg, string title, WindowID id, string btnText, UIEventListener.VoidDelegate onBtn)
        {
            UIMessageBox box = ShowWindow(id) as UIMessageBox;
            if (box == null)
                return;
            // The reset comes after ShowWindow so that content left from an earlier use is cleared
            // before the new text and callback are set. A window that is not a UIMessageBox is
            // left shown and unfilled.
            box.ResetWindow();
            box.SetMsg(msg);
            box.SetTopMsg(title);
            box.SetMidBtnTxt(btnText);
            box.SetCenterBtnCallBack(onBtn);
            // This is the one difference from ShowMessageBoxWithoutCancle, apart from the title:
            // SetCanCleable gets true here and false there.
            box.SetCanCleable(true);
        }

        public void ShowMessageBoxWithoutCancle(string msg, WindowID id, string btnText, UIEventListener.VoidDelegate onBtn)
        {
            UIMessageBox box = ShowWindow(id) as UIMessageBox;
            if (box == null)
                return;
            box.ResetWindow();
            box.SetMsg(msg);
            box.SetMidBtnTxt(btnText);
            box.SetCenterBtnCallBack(onBtn);
            box.SetCanCleable(false);
        }

        public UIDestoryItemBox ShowMessageBoxWithIcon(WindowID id, string spriteName, string msg, UIEventListener.VoidDelegate onLeft, UIEventListener.VoidDelegate onRight)
        {
            // The box is returned so the caller can adjust it further; null means the window is
            // missing or is not a UIDestoryItemBox.
            UIDestoryItemBox box = ShowWindow(id) as UIDestoryItemBox;
            if (box == null)
                return null;
            box.ResetWindow();
            box.SetSprite(spriteName);
            box.SetMsg(msg);
            box.SetLeftBtnCallBack(onLeft);
            box.SetRightBtnCallBack(onRight);
            box.SetCanCleable(true);
            return box;
        }

        public void CloseMessageBox(WindowID id, Action onClosed = null)
        {
            HideWindow(id, onClosed);
        }

        // a new scene: the windows of the scene that went go with it (UIMatchResult counts on it); then the window set
        // for this scene shows, unless the loading screen that loaded it shows it (UIMatching loads the race itself)
        void OnLevelWasLoaded(int level)
        {
            // Uses DestroyImmediate so the old windows are gone before the next window is shown in
            // this same call.
            foreach (UIBaseWindow window in allWindows.Values)
                if (window != null)
                    DestroyImmediate(window.gameObject);
            allWindows.Clear();
            shownWindows.Clear();
            backSequence.Clear();
            curWindowID = WindowID.WindowID_Invaild;
            // The next window is shown only when the new scene has no Loading object and
            // GlobalManager names a window.
            if (FindObjectOfType<Loading>() == null && GlobalManager.Instance != null && GlobalManager.Instance.nextWindow != WindowID.WindowID_Invaild)
                ShowWindow(GlobalManager.Instance.nextWindow);
        }
    }
}
