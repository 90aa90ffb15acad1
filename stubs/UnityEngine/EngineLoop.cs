// Stand-in for the Unity engine's player loop. Not a Unity class: the host (or a test) drives one frame per Step call.
// It runs the life cycle by method name (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy),
// coroutines, Invoke, end-of-frame destruction and scene loads (an async load is ready a frame later and activates
// the frame after it is allowed to; then OnLevelWasLoaded goes to every script), and keeps the settings the host fills.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Builds a scene's root objects, by scene name (Application.LoadLevel).</summary>
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        /// <summary>Maps a host name ("lobby.example:86" or "lobby.example") to "ip:port" on this machine, for WWW.</summary>
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
        /// <summary>The res/ folder: Resources/ and the bundles read from disk.</summary>
        public static string ResPath = FindRes();
        public static bool QuitRequested;

        static readonly List<GameObject> s_listObjects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> s_listDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> s_dicMethods = new Dictionary<(Type, string), MethodInfo>();
        static string s_strPendingScene;
        static AsyncOperation s_pPendingOp;
        static bool s_bActivating;
        static readonly List<string> s_listLevels = new List<string>();   // scene names in the order first loaded: the level index
        static float s_fFixedAcc;

        static string FindRes()
        {
            for (string d = AppContext.BaseDirectory; d != null; d = System.IO.Path.GetDirectoryName(d))
                if (System.IO.Directory.Exists(System.IO.Path.Combine(d, "res", "configBundles")) || System.IO.File.Exists(System.IO.Path.Combine(d, "Game.csproj")))
                    return System.IO.Path.Combine(d, "res");
            return "res";
        }

        internal static void Register(GameObject go) { s_listObjects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects() { return s_listObjects.Where(g => !g.m_bDestroyed).ToArray(); }

        /// <summary>Destroys every object and clears time, input and pending work: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_listObjects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            s_listObjects.Clear();
            s_listDestroy.Clear();
            s_strPendingScene = null; s_pPendingOp = null; s_bActivating = false; s_fFixedAcc = 0f;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            foreach (MonoBehaviour b in Live()) EnsureStarted(b);
            s_fFixedAcc += Time.deltaTime;
            // At most 8 fixed steps run per frame, and any time left over stays in the accumulator
            // for later frames; Unity limits catch-up through Time.maximumDeltaTime instead. With
            // a fixedDeltaTime of 0.02 and a 0.5 s frame, 8 steps use 0.16 s and 0.34 s carries
            // over.
            for (int n = 0; s_fFixedAcc >= Time.fixedDeltaTime && n < 8; n++)
            {
                s_fFixedAcc -= Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Live()) if (Runs(b)) Call(b, "FixedUpdate");
                Physics.Simulate();
                Resume(Coroutine.Wait.FixedUpdate);
            }
            foreach (MonoBehaviour b in Live()) if (Runs(b)) { EnsureStarted(b); Call(b, "Update"); }
            RunInvokes();
            Resume(Coroutine.Wait.Frame);
            foreach (MonoBehaviour b in Live()) if (Runs(b)) Call(b, "LateUpdate");
            Resume(Coroutine.Wait.EndOfFrame);
            foreach (var d in s_listDestroy.ToArray())
                if (d.Value <= Time.time) { s_listDestroy.Remove(d); DestroyNow(d.Key); }
            if (s_pPendingOp != null && s_pPendingOp.progress < 0.9f) s_pPendingOp.progress = 0.9f;   // loaded in the background, waits for activation
            else if (s_pPendingOp != null && s_pPendingOp.allowSceneActivation && !s_bActivating) s_bActivating = true;   // activates on the next frame
            else if (s_strPendingScene != null && (s_pPendingOp == null || s_bActivating)) LoadScene();
        }

        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy) list.AddRange(go.m_listComponents.OfType<MonoBehaviour>());
            return list;
        }
        static bool Runs(MonoBehaviour b) { return !b.m_bDestroyed && b.m_bAwoken && b.isActiveAndEnabled; }
        static void EnsureStarted(MonoBehaviour b)
        {
            if (b.m_bStarted || !Runs(b)) return;
            b.m_bStarted = true;
            Call(b, "Start");
        }

        static void Resume(Coroutine.Wait phase)
        {
            foreach (MonoBehaviour b in Live())
                foreach (Coroutine c in b.m_listCoroutines.ToArray())
                    if (!b.m_bDestroyed && c.Ready(phase)) c.Advance();
        }

        static void RunInvokes()
        {
            foreach (GameObject go in SceneObjects())
                foreach (MonoBehaviour b in go.m_listComponents.OfType<MonoBehaviour>().ToArray())
                    foreach (MonoBehaviour.InvokeCall i in b.m_listInvokes.ToArray())
                    {
                        if (b.m_bDestroyed || i.fTime > Time.time || !b.m_listInvokes.Contains(i)) continue;
                        if (i.fRepeat >= 0f) i.fTime += Mathf.Max(i.fRepeat, 0.0001f);
                        else b.m_listInvokes.Remove(i);
                        Call(b, i.strMethod);
                    }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_dicMethods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return s_dicMethods[(type, name)] = m;
        }

        /// <summary>Calls a method by name as Unity does (public or not, no argument or one); an exception is logged, not thrown.</summary>
        internal static bool Call(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any called method that returns an IEnumerator is run as a coroutine, Update
                // included, whereas Unity does this only for some messages such as Start.
                if (r is IEnumerator e && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static bool Message(GameObject go, string name, object arg)
        {
            bool bFound = false;
            if (!go.activeInHierarchy) return false;
            foreach (MonoBehaviour b in go.m_listComponents.OfType<MonoBehaviour>().ToArray())
                if (!b.m_bDestroyed) bFound |= Call(b, name, arg);
            return bFound;
        }

        // ---- activity ----
        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && !c.gameObject.m_bIsAsset && c.gameObject.activeInHierarchy) Wake(b);
        }
        static void Wake(Behaviour b)
        {
            if (!b.m_bAwoken)
            {
                b.m_bAwoken = true;
                if (b is MonoBehaviour) Call(b, "Awake");
            }
            if (b.enabled && !b.m_bEnabledCalled && !b.m_bDestroyed && b.gameObject.activeInHierarchy)
            {
                b.m_bEnabledCalled = true;
                if (b is MonoBehaviour || b is Animator) Call(b, "OnEnable");
            }
        }
        static void Sleep(Behaviour b)
        {
            if (!b.m_bEnabledCalled) return;
            b.m_bEnabledCalled = false;
            if (b is MonoBehaviour) Call(b, "OnDisable");
        }

        internal static void ActivityChanged(GameObject go, bool bWas)
        {
            if (go.m_bIsAsset || bWas == go.activeInHierarchy) return;
            if (bWas) Deactivate(go); else Activate(go);
        }
        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Behaviour b in go.m_listComponents.OfType<Behaviour>().ToArray()) if (!b.m_bDestroyed) Wake(b);
            foreach (Transform t in go.transform.m_listChildren.ToArray()) if (t.gameObject.m_bActiveSelf) Activate(t.gameObject);
        }
        static void Deactivate(GameObject go)
        {
            foreach (Behaviour b in go.m_listComponents.OfType<Behaviour>().ToArray())
            {
                Sleep(b);
                if (b is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (Transform t in go.transform.m_listChildren.ToArray()) if (t.gameObject.m_bActiveSelf) Deactivate(t.gameObject);
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || b.gameObject.m_bIsAsset || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Sleep(b);
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float fTime)
        {
            if (!s_listDestroy.Exists(d => ReferenceEquals(d.Key, obj))) s_listDestroy.Add(new KeyValuePair<Object, float>(obj, fTime));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_bDestroyed) return;
            if (obj is GameObject go)
            {
                if (!go.m_bIsAsset && go.activeInHierarchy) Deactivate(go);
                Kill(go);
                go.transform.parent?.m_listChildren.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component."); return; }
                if (c is Behaviour b) Sleep(b);
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
                if (c is Behaviour bb && bb.m_bAwoken && c is MonoBehaviour) Call(c, "OnDestroy");
                c.m_bDestroyed = true;
                c.gameObject?.m_listComponents.Remove(c);
            }
            else obj.m_bDestroyed = true;
        }
        static void Kill(GameObject go)
        {
            foreach (Transform t in go.transform.m_listChildren.ToArray()) Kill(t.gameObject);
            foreach (Component c in go.m_listComponents.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines(); mb.CancelInvoke();
                    if (mb.m_bAwoken) Call(mb, "OnDestroy");
                }
                c.m_bDestroyed = true;
            }
            go.m_bDestroyed = true;
            s_listObjects.Remove(go);
        }

        // ---- scenes ----
        internal static void RequestScene(string name, AsyncOperation op)
        {
            s_strPendingScene = name;
            s_pPendingOp = op;
            s_bActivating = false;
        }
        static void LoadScene()
        {
            string name = s_strPendingScene;
            AsyncOperation op = s_pPendingOp;
            s_strPendingScene = null; s_pPendingOp = null; s_bActivating = false;
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.m_bKeepOnLoad).ToArray()) DestroyNow(go);
            Application.loadedLevelName = name;
            if (SceneBuilders.TryGetValue(name, out Action build)) build();
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder for it");
            if (op != null) { op.progress = 1f; op.isDone = true; }
            if (!s_listLevels.Contains(name)) s_listLevels.Add(name);
            // The argument is the scene's position in the order scenes were first loaded here, so
            // the first scene loaded gets 0. Unity passes the scene's build settings index.
            foreach (MonoBehaviour b in Live()) if (Runs(b)) Call(b, "OnLevelWasLoaded", s_listLevels.IndexOf(name));
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool bWorld, Vector3? pos, Quaternion? rot)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original?.ShallowCopy();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            var fields = new List<(Component, Component)>();
            foreach (var kv in map) if (kv.Key is Component c) fields.Add((c, (Component)kv.Value));
            foreach (var (from, to) in fields) CopyFields(from, to, from.GetType(), map, 0);
            Transform t = root.transform;
            if (parent != null) t.SetParent(parent, false);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent != null && bWorld) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            Enter(root);
            if (root.activeInHierarchy) Activate(root);
            return map[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            go.m_bActiveSelf = src.m_bActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.m_listComponents)
            {
                if (c is Transform || c.m_bDestroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_pGameObject = go;
                go.m_listComponents.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_listChildren)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }
        static void Enter(GameObject go)
        {
            go.m_bIsAsset = false;
            Register(go);
            foreach (Transform t in go.transform.m_listChildren) Enter(t.gameObject);
        }

        /// <summary>Copies what Unity serializes: public and [SerializeField] fields, not static, readonly or [NonSerialized].</summary>
        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object v = CopyValue(f.GetValue(from), map, depth);
                    if (v != Skip) f.SetValue(to, v);
                }
        }
        static readonly object Skip = new object();
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (depth > 8) return Skip;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map, depth + 1); if (e != Skip) copy.SetValue(e, i); }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { object c = CopyValue(e, map, depth + 1); list.Add(c == Skip ? null : c); }
                return list;
            }
            if (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, t, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }
}
