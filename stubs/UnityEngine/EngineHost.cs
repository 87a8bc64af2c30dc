// Stand-in for the Unity engine (UnityEngine): the player loop, messages, coroutines, invokes, cloning, destroying, scenes and
// assets, plus the host hooks that the example and the tests use in place of a real device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Raised by Reset: stand-ins with static state clear it.</summary>
        public static event Action Resetting;
        /// <summary>Exceptions thrown by game code during messages and coroutines (logged, as Unity does, and kept here).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Every Debug.Log line since the last Reset.</summary>
        public static readonly List<string> Logged = new List<string>();

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static string s_DataPath;
        internal static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static string s_PendingScene;
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> s_Destroys = new List<(Object, float)>();
        class InvokeCall { public MonoBehaviour owner; public string method; public float time, rate; public bool cancelled; }
        static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float s_FixedAccum;

        // ---- host hooks ----
        public static void Reset(string dataPath = null)
        {
            Resetting?.Invoke();
            foreach (var go in s_Objects) { go.m_Destroyed = true; foreach (var c in go.m_Components) c.m_Destroyed = true; }
            s_Objects.Clear(); s_Assets.Clear(); s_Scenes.Clear(); s_Coroutines.Clear(); s_Destroys.Clear(); s_Invokes.Clear();
            s_KeysUp.Clear(); Physics.s_Contacts.Clear(); Exceptions.Clear(); Logged.Clear();
            s_PendingScene = null; s_FixedAccum = 0;
            Time.Reset();
            s_DataPath = dataPath;
            PlayerPrefs.Reload();
        }

        /// <summary>Hands in an asset under its Resources path; a prefab's tree stops being part of the scene, a ScriptableObject gets OnEnable as on load.</summary>
        public static void AddAsset(string path, Object asset)
        {
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            s_Assets[path] = asset;
            if (asset is GameObject go) go.m_Asset = true;
            if (asset is ScriptableObject) Send(asset, "OnEnable");
        }

        public static void AddScene(string name, Action build) { s_Scenes[name] = build; }
        public static void PressKey(KeyCode key) { s_KeysUp.Add(key); }
        public static void Focus(bool focus) { Broadcast("OnApplicationFocus", false, focus); }
        /// <summary>Hands input to the game where Unity's EventSystem does: after the Start of every object made in earlier frames; logs what it throws.</summary>
        public static void Deliver(Action input)
        {
            RunStarts();
            try { input(); }
            catch (Exception e) { Fail(e is TargetInvocationException t ? t.InnerException : e); }
        }

        public static void Run(float seconds, float dt = 1f / 60f) { for (int i = Mathf.RoundToInt(seconds / dt); i > 0; i--) Frame(dt); }

        public static void Frame(float dt = 1f / 60f)
        {
            if (s_PendingScene != null) LoadScene();
            Time.Advance(dt);
            RunStarts();
            float scaled = Time.deltaTime;
            s_FixedAccum += scaled;
            while (s_FixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                s_FixedAccum -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate", true);
                Physics.Step();
                RunStarts();
            }
            Time.deltaTime = scaled;
            Broadcast("Update", true);
            RunInvokes();
            RunCoroutines(false);
            Broadcast("LateUpdate", true);
            RunCoroutines(true);
            RunDestroys();
            s_KeysUp.Clear();
        }

        // ---- objects ----
        internal static List<GameObject> LiveObjects() => s_Objects.FindAll(g => g.activeInHierarchy);

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in LiveObjects())
                foreach (var c in go.m_Components) if (c is MonoBehaviour mb && mb.enabled && !mb.m_Destroyed) list.Add(mb);
            return list;
        }

        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in Behaviours())
                {
                    if (mb.m_Started || !mb.m_Awoken || !mb.gameObject.activeInHierarchy) continue;
                    mb.m_Started = any = true;
                    Send(mb, "Start");
                }
            }
        }

        internal static void Broadcast(string message, bool startedOnly, params object[] args)
        {
            foreach (var mb in Behaviours())
                if ((!startedOnly || mb.m_Started) && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Send(mb, message, args);
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_Destroyed) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.m_Destroyed) Send(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            // Turning an object off here only drops its coroutines: no OnDisable is sent to its
            // behaviours. Unity calls OnDisable on each enabled behaviour under an object that
            // leaves the active hierarchy.
            if (was && !now) s_Coroutines.RemoveAll(c => c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray()) Awaken(c);
            foreach (var ch in go.transform.m_Children.ToArray()) Activate(ch.gameObject);
        }

        /// <summary>Calls a Unity message found by reflection on the most derived type, whatever its access; logs what it throws.</summary>
        internal static object Send(object target, string name, params object[] args)
        {
            var key = (target.GetType(), name, args.Length);
            if (!s_Methods.TryGetValue(key, out var m))
            {
                for (var t = target.GetType(); m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == args.Length) { m = mi; break; }
                s_Methods[key] = m;
            }
            if (m == null) return null;
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
                return result;
            }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
            return null;
        }

        static void Fail(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e.GetType() + ": " + e.Message);
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner) { foreach (var c in s_Coroutines) if (c.m_Owner == (object)owner) c.m_Done = true; }

        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { c.m_Done = true; return; }
                var top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Fail(e); c.m_Done = true; return; }
                if (!more) { c.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = y;
                if (y is WaitForSeconds w) c.m_ResumeAt = Time.time + w.m_Seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy) { c.m_Done = true; continue; }
                bool ready = c.m_Wait is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && (!(c.m_Wait is WaitForSeconds) || Time.time >= c.m_ResumeAt - 1e-5f);
                if (ready) Step(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_Invokes.Add(new InvokeCall { owner = owner, method = method, time = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var i in s_Invokes) if (i.owner == (object)owner && (method == null || i.method == method)) i.cancelled = true;
        }

        static void RunInvokes()
        {
            foreach (var i in s_Invokes.ToArray())
            {
                if (i.cancelled || i.owner.m_Destroyed) { i.cancelled = true; continue; }
                if (!i.owner.gameObject.activeInHierarchy || Time.time < i.time - 1e-5f) continue;
                if (i.rate > 0) i.time += i.rate; else i.cancelled = true;
                Send(i.owner, i.method);
            }
            s_Invokes.RemoveAll(i => i.cancelled);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if ((object)obj != null) s_Destroys.Add((obj, Time.time + t));
        }

        static void RunDestroys()
        {
            var due = s_Destroys.FindAll(d => d.due <= Time.time + 1e-5f);
            s_Destroys.RemoveAll(d => d.due <= Time.time + 1e-5f);
            foreach (var d in due) DestroyNow(d.obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var ch in go.transform.m_Children.ToArray()) DestroyNow(ch.gameObject);
                foreach (var c in go.m_Components.ToArray()) DestroyNow(c);
                var p = go.transform.m_Parent;
                if (p != null) p.m_Children.Remove(go.transform);
                go.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Only OnDestroy is sent here. Unity first sends OnDisable to an enabled behaviour
                // on an active object, then OnDestroy.
                if (c is MonoBehaviour mb && mb.m_Awoken) Send(mb, "OnDestroy");
                c.m_Destroyed = true;
                if (!(c is Transform)) c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        // ---- scenes and assets ----
        internal static Object LoadAsset(string path) => s_Assets.TryGetValue(path, out var a) ? a : null;
        internal static Object[] LoadAll(string path)
        {
            var list = new List<KeyValuePair<string, Object>>();
            foreach (var kv in s_Assets) if (kv.Key.StartsWith(path + "/")) list.Add(kv);
            list.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
            return list.ConvertAll(kv => kv.Value).ToArray();
        }

        static void LoadScene()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            foreach (var go in s_Objects.ToArray())
                if (go.transform.m_Parent == null && !go.m_Persistent && !go.m_Asset) DestroyNow(go);
            if (s_Scenes.TryGetValue(name, out var build)) build();
            else Debug.Log("Scene '" + name + "' couldn't be loaded.");
        }

        // ---- Instantiate: deep clone of a GameObject tree; references inside the tree point at the clones ----
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            root.name = src.name + "(Clone)";
            if (parent != null) { root.transform.m_Parent = parent; parent.m_Children.Add(root.transform); }
            if (position.HasValue) root.transform.SetPositionAndRotation(position.Value, rotation.Value);
            if (root.activeInHierarchy) Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, m_ActiveSelf = src.m_ActiveSelf };
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            if (st is RectTransform) go.AddComponent<RectTransform>();
            t = go.transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.m_GameObject = go;
                go.m_Components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in st.m_Children)
            {
                var cg = CloneTree(ch.gameObject, map, pairs);
                cg.transform.m_Parent = t;
                t.m_Children.Add(cg.transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Readonly fields, and arrays or lists nested inside arrays or lists, pass
                    // this check and are copied. Unity's serializer skips readonly fields and
                    // cannot hold nested collections such as List<List<int>>.
                    if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) continue;
                    f.SetValue(dst, Map(f.GetValue(src), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            // A null field of a serializable plain class stays null in the clone. Unity's
            // serializer has no null for such classes and gives a fresh instance after cloning.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) n.Add(Map(item, map));
                return n;
            }
            if (v.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                object n = Activator.CreateInstance(v.GetType());
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // The step is not capped here, unlike Unity, which clamps deltaTime to
            // Time.maximumDeltaTime. For example, a dt of 1 with fixedDeltaTime 0.02 gives a
            // deltaTime of 1, and Frame then runs 50 FixedUpdate steps.
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0; timeScale = 1; }
    }
}
