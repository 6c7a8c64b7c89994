// Stand-in for the engine's player loop (UnityEngine): it keeps the scene's objects, calls the
// scripts' messages (Awake, OnEnable, Start, Update, FixedUpdate, triggers, scene loads),
// delivers SendMessage and BroadcastMessage by reflection, runs coroutines, copies objects for
// Instantiate and loads the scenes the host registers. The host (example/ and tests/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static int s_AssetMode;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly Dictionary<int, string> s_SceneNames = new Dictionary<int, string>();
        static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
        static int s_Defer;
        static string s_PendingScene;
        static float s_FixedAccumulator;

        /// <summary>Every line the engine logged since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Where log lines are printed; null keeps them only in Log.</summary>
        public static TextWriter Output = Console.Out;
        /// <summary>Set when the game called Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Forgets every object, scene, asset, pref and log line: a fresh engine.</summary>
        public static void Reset()
        {
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_DestroyQueue.Clear();
            s_SceneNames.Clear(); s_SceneBuilders.Clear(); s_Assets.Clear();
            s_PendingScene = null; s_FixedAccumulator = 0; s_Defer = 0; s_AssetMode = 0;
            Log.Clear(); QuitRequested = false;
            Time.Reset(); PlayerPrefs.DeleteAll(); PlayerPrefs.FilePath = null; Input.Reset();
            Physics.Reset(); Application.Reset(); AudioListener.volume = 1; GUI.skin = null;
        }

        public static void RegisterScene(int index, string name, Action build)
        {
            s_SceneNames[index] = name;
            s_SceneBuilders[name] = build;
        }

        /// <summary>Registers an asset that Resources.Load finds under this path.</summary>
        public static void RegisterAsset(string path, Object asset) => s_Assets[path] = asset;
        internal static Object FindAsset(string path) => s_Assets.TryGetValue(path, out Object o) ? o : null;

        /// <summary>Objects made inside this scope are assets (prefabs): outside the scene, never updated.</summary>
        public static IDisposable Assets() { s_AssetMode++; return new Scope(() => s_AssetMode--); }
        sealed class Scope : IDisposable
        {
            readonly Action m_End;
            public Scope(Action end) { m_End = end; }
            public void Dispose() => m_End();
        }

        internal static void Register(GameObject go) { if (!go.m_IsAsset) s_Objects.Add(go); }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb && !go.m_IsAsset) s_Behaviours.Add(mb);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (c is MonoBehaviour mb && s_Defer == 0 && !go.m_IsAsset && go.activeInHierarchy) Wake(mb);
            return c;
        }

        internal static GameObject Find(Predicate<GameObject> match) =>
            s_Objects.Find(go => !go.m_Destroyed && go.activeInHierarchy && match(go));

        internal static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && go.activeInHierarchy) list.AddRange(go.m_Components.FindAll(c => type.IsInstanceOfType(c)));
            return list.ToArray();
        }

        /// <summary>The scene's live objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => s_Objects.FindAll(go => !go.m_Destroyed);

        // ---------------------------------------------------------------- lifecycle

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken) { mb.m_Awoken = true; CallLifecycle(mb, "Awake"); }
            if (mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) CallLifecycle(mb, "OnEnable");
        }

        static void WakeTree(GameObject root)
        {
            foreach (GameObject go in Tree(root))
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy) Wake(mb);
        }

        static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform child in list[i].transform.m_Children) list.Add(child.gameObject);
            return list;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            if (go.m_IsAsset || go.m_Destroyed) { go.m_ActiveSelf = value; return; }
            List<GameObject> tree = Tree(go);
            bool[] was = tree.ConvertAll(g => g.activeInHierarchy).ToArray();
            go.m_ActiveSelf = value;
            for (int i = 0; i < tree.Count; i++)
            {
                if (was[i] == tree[i].activeInHierarchy) continue;
                foreach (Component c in tree[i].m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (was[i])
                    {
                        if (!mb.m_Awoken) continue;
                        StopCoroutines(mb);
                        if (mb.enabled) CallLifecycle(mb, "OnDisable");
                    }
                    else if (s_Defer == 0 && tree[i].activeInHierarchy) Wake(mb);
                }
            }
        }

        static bool Live(MonoBehaviour mb) => !mb.m_Destroyed && mb.gameObject.activeInHierarchy;

        internal static void CallLifecycle(MonoBehaviour mb, string name, params object[] args)
        {
            foreach (MethodInfo m in Methods(mb.GetType(), name))
                if (m.GetParameters().Length == args.Length) { Invoke(mb, m, args); return; }
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
        }

        internal static void LogException(Exception e) =>
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

        static MethodInfo[] Methods(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition &&
                        !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition() ||
                                          SameParameters(o, m)))
                        list.Add(m);
            return s_Methods[(type, name)] = list.ToArray();
        }

        static bool SameParameters(MethodInfo a, MethodInfo b)
        {
            ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
            if (pa.Length != pb.Length) return false;
            for (int i = 0; i < pa.Length; i++) if (pa[i].ParameterType != pb[i].ParameterType) return false;
            return true;
        }

        // ---------------------------------------------------------------- messages

        internal static void Send(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options, bool broadcast)
        {
            bool received = false;
            if (!go.m_Destroyed && go.activeInHierarchy)
                foreach (GameObject target in broadcast ? Tree(go) : new List<GameObject> { go })
                {
                    if (!target.activeInHierarchy) continue;
                    foreach (Component c in target.m_Components.ToArray())
                        if (c is MonoBehaviour mb && !mb.m_Destroyed && Deliver(mb, methodName, value, hasValue))
                            received = true;
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static bool Deliver(MonoBehaviour mb, string methodName, object value, bool hasValue)
        {
            MethodInfo[] methods = Methods(mb.GetType(), methodName);
            if (methods.Length == 0) return false;
            if (hasValue && value != null)
            {
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) { Invoke(mb, m, new[] { value }); return true; }
                }
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && IsNumber(ps[0].ParameterType) && IsNumber(value.GetType()))
                    {
                        Invoke(mb, m, new[] { Convert.ChangeType(value, ps[0].ParameterType) });
                        return true;
                    }
                }
            }
            foreach (MethodInfo m in methods)
                if (m.GetParameters().Length == 0) { Invoke(mb, m, new object[0]); return true; }
            if (!hasValue || value == null)
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && !ps[0].ParameterType.IsValueType) { Invoke(mb, m, new object[] { null }); return true; }
                }
            Debug.LogError("Failed to call function " + methodName + " of class " + mb.GetType().Name +
                           ": no overload takes " + (value == null ? "no argument" : "a " + value.GetType().Name));
            return true;
        }

        static bool IsNumber(Type t) => t == typeof(int) || t == typeof(float) || t == typeof(double) ||
                                        t == typeof(long) || t == typeof(short) || t == typeof(byte);

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null"); return null; }
            if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines) if (co.m_Owner == (object)owner) co.m_Done = true;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { co.m_Done = true; LogException(e); return; }
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) co.m_Done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                if (current is Coroutine other && other.m_Done) continue;
                co.m_Wait = current;
                co.m_YieldFrame = Time.frameCount;
                if (current is WaitForSeconds w) co.m_ResumeAt = Time.time + w.m_Seconds;
                return;
            }
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; continue; }
                if (due(co)) Step(co);
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        static bool DueThisFrame(Coroutine co)
        {
            if (co.m_YieldFrame >= Time.frameCount) return false;
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return Time.time >= co.m_ResumeAt;
                case WaitForFixedUpdate _: case WaitForEndOfFrame _: return false;
                case Coroutine other: return other.m_Done;
                default: return true;
            }
        }

        // ---------------------------------------------------------------- frames

        /// <summary>Runs one frame of dt seconds of unscaled time.</summary>
        public static void Frame(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            RunStarts();
            s_FixedAccumulator += dt * Time.timeScale;
            while (Time.timeScale > 0 && s_FixedAccumulator >= Time.fixedDeltaTime)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixed();
                ForEachLive("FixedUpdate");
                Physics.Step(LiveColliders(), Time.fixedDeltaTime);
                Resume(co => co.m_Wait is WaitForFixedUpdate);
                Time.EndFixed();
            }
            ForEachLive("Update");
            Resume(DueThisFrame);
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (Component c in go.m_Components.ToArray())
                        if (c is Animation a) a.Advance(Time.deltaTime);
            ForEachLive("LateUpdate");
            Resume(co => co.m_Wait is WaitForEndOfFrame);
            ProcessDestroyQueue();
            if (s_PendingScene != null) { string scene = s_PendingScene; s_PendingScene = null; LoadSceneNow(scene); }
        }

        /// <summary>Runs frames of 1/60 s until the given unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += 1f / 60f) Frame(1f / 60f);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Started && mb.m_Awoken && mb.enabled && Live(mb))
                {
                    mb.m_Started = true;
                    CallLifecycle(mb, "Start");
                }
        }

        static void ForEachLive(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Started && mb.enabled && Live(mb)) CallLifecycle(mb, message);
        }

        /// <summary>The enabled colliders on active objects.</summary>
        internal static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is Collider col && col.enabled) list.Add(col);
            return list;
        }

        internal static void SendTrigger(GameObject go, string message, Collider other)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) CallLifecycle(mb, message, other);
        }

        /// <summary>The application quits: every live script hears OnApplicationQuit, then the prefs are saved.</summary>
        public static void ApplicationQuit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (Live(mb)) CallLifecycle(mb, message, args);
        }

        // ---------------------------------------------------------------- destroy

        internal static void QueueDestroy(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            s_DestroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            Object[] queue = s_DestroyQueue.ToArray();
            s_DestroyQueue.Clear();
            foreach (Object obj in queue)
            {
                if (obj.m_Destroyed) continue;
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c)
                {
                    // A component destroyed on its own is flagged and dropped without OnDisable or
                    // OnDestroy being called. Unity calls both on such a script.
                    c.m_Destroyed = true;
                    c.gameObject.m_Components.Remove(c);
                    if (c is MonoBehaviour mb) { s_Behaviours.Remove(mb); StopCoroutines(mb); }
                }
                else obj.m_Destroyed = true;
            }
        }

        /// <summary>
        /// Destroying an object here only flags its tree and drops its scripts and coroutines; no
        /// OnDisable or OnDestroy is called. Unity calls OnDisable on each active, enabled script
        /// and OnDestroy on each awoken one. Scene loads destroy objects through this method as
        /// well.
        /// </summary>
        static void DestroyNow(GameObject root)
        {
            root.transform.m_Parent?.m_Children.Remove(root.transform);
            root.transform.m_Parent = null;
            foreach (GameObject go in Tree(root))
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb) { s_Behaviours.Remove(mb); StopCoroutines(mb); }
                }
                s_Objects.Remove(go);
            }
        }

        // ---------------------------------------------------------------- scenes

        internal static void RequestScene(object indexOrName)
        {
            string name = indexOrName is int index ? (s_SceneNames.TryGetValue(index, out string n) ? n : null) : (string)indexOrName;
            if (name == null || !s_SceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + indexOrName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_PendingScene = name;
        }

        /// <summary>Unloads the current scene and builds the registered one at once.</summary>
        public static void LoadScene(object indexOrName)
        {
            RequestScene(indexOrName);
            if (s_PendingScene != null) { string scene = s_PendingScene; s_PendingScene = null; LoadSceneNow(scene); }
        }

        static void LoadSceneNow(string name)
        {
            foreach (GameObject go in s_Objects.ToArray()) if (go.transform.m_Parent == null) DestroyNow(go);
            // Every object is dropped when a scene loads. Unity, by contrast, keeps objects marked
            // with DontDestroyOnLoad.
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_DestroyQueue.Clear();
            Physics.Reset();
            int index = -1;
            foreach (var pair in s_SceneNames) if (pair.Value == name) index = pair.Key;
            Application.SetLoaded(index, name);
            Debug.Log("Scene loaded: " + name);
            s_Defer++;
            try { s_SceneBuilders[name](); }
            finally { s_Defer--; }
            foreach (GameObject go in s_Objects.ToArray()) if (go.transform.m_Parent == null && !go.m_Destroyed) WakeTree(go);
            Broadcast("OnLevelWasLoaded", index);
        }

        // ---------------------------------------------------------------- copies

        internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Any other kind of Object, such as a ScriptableObject, comes back as the same
            // instance rather than a copy. Unity's Instantiate copies any Object.
            if (!(original is GameObject) && !(original is Component))
                return original;
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var components = new List<Component>();
            s_Defer++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map, components);
                foreach (Component c in components) CopyFields(c, (Component)map[c], map);
                copy.name = source.name + "(Clone)";
                copy.transform.localPosition = placed ? position : source.transform.position;
                copy.transform.localRotation = placed ? rotation : source.transform.rotation;
            }
            finally { s_Defer--; }
            if (copy.activeInHierarchy) WakeTree(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<Component> components)
        {
            int assetMode = s_AssetMode;
            s_AssetMode = 0;
            var copy = new GameObject(source.name);
            s_AssetMode = assetMode;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            components.Add(source.transform);
            foreach (Component c in source.m_Components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(copy, cc);
                map[c] = cc;
                components.Add(c);
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map, components);
                childCopy.transform.m_Parent = copy.transform;
                copy.transform.m_Children.Add(childCopy.transform);
            }
            return copy;
        }

        static readonly Assembly s_EngineAssembly = typeof(EngineHost).Assembly;

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
                    if (t.Assembly != s_EngineAssembly && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _: return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsValueType) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            // Any other reference, such as a Dictionary or an instance of a class without
            // Serializable, is handed over as is. A public field of such a type therefore ends up
            // shared by the original and the copy. In Unity, the copy's field keeps the value its
            // own initializer gave it.
            return value;
        }
    }
}
