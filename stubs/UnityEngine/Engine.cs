// Stand-in for the Unity player loop (Unity engine), written for this project: the scene's objects,
// the messages called by name (Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable,
// OnDestroy), coroutines, Invoke, Destroy at the end of the frame, Instantiate as a deep copy, and
// scene loading through builders the host registers. `Engine` is the host's handle on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static string pendingScene;
        static bool inFrame;

        /// <summary>While true, new GameObjects are assets (prefabs): not in the scene, their scripts do not run.</summary>
        public static bool assetMode;
        /// <summary>Exceptions thrown by the game's scripts during messages and coroutines (Unity logs and goes on).</summary>
        public static readonly List<Exception> scriptExceptions = new List<Exception>();
        public static string activeScene = "";

        // ---- host API ----
        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; if (!sceneOrder.Contains(name)) sceneOrder.Add(name); }
        public static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
        public static string SceneName(int index) { return sceneOrder[index]; }
        /// <summary>Builds prefabs: the objects created in the action are assets.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            bool old = assetMode; assetMode = true;
            try { return build(); } finally { assetMode = old; }
        }
        public static void LoadScene(string name) { if (inFrame) pendingScene = name; else DoLoadScene(name); }
        public static void RunFrames(int count) { for (int i = 0; i < count; i++) RunFrame(); }
        public static void RunSeconds(float seconds) { float end = Time.time + seconds; while (Time.time < end) RunFrame(); }
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; RunFrame(); }
            return condition();
        }
        /// <summary>Clears every object, timer and coroutine (a fresh player).</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); scriptExceptions.Clear();
            pendingScene = null; activeScene = "";
            Time.Reset();
            Input.Clear();
            Physics.Clear();
            AssetBundle.Clear();
            Resources.Clear();
        }

        public static void RunFrame()
        {
            inFrame = true;
            Time.Advance();
            Input.BeginFrame();
            // FixedUpdate runs exactly once per frame here, before Update. Unity instead runs it
            // zero or more times per frame, as many times as whole fixedDeltaTime steps fit into
            // the time that has passed.
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate");
            Physics.Step();
            var snapshot = Behaviours().ToList();
            foreach (var b in snapshot)
                if (!b.started && b.isActiveAndEnabled && !b.go.isAsset) { b.started = true; Call(b, "Start"); }
            foreach (var b in snapshot) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var b in snapshot) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            RunCoroutines(true);
            Input.EndFrame();
            for (int i = 0; i < destroyQueue.Count; i++)
                if (destroyQueue[i].Value <= Time.time) { var o = destroyQueue[i].Key; destroyQueue.RemoveAt(i--); DestroyNow(o); }
            inFrame = false;
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; DoLoadScene(s); }
        }

        static void DoLoadScene(string name)
        {
            Action builder;
            if (!sceneBuilders.TryGetValue(name, out builder)) throw new ArgumentException("Scene '" + name + "' is not registered by the host");
            foreach (var g in objects.ToArray())
                if (g.transform.parent == null && !g.isAsset && !g.keepOnLoad) DestroyNow(g);
            activeScene = name;
            Time.LevelLoaded();
            builder();
        }

        // ---- registry ----
        internal static void Register(GameObject g) { objects.Add(g); }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.isAsset && !g.destroyed).ToList(); }
        internal static int RootIndex(GameObject g) { return objects.Where(o => o.transform.parent == null).ToList().IndexOf(g); }
        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => !g.isAsset && !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed).ToList();
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethod);
            return methodCache[key] = m;
        }
        internal static bool Call(MonoBehaviour b, string name, object arg = null, bool hasArg = false)
        {
            var m = FindMethod(b.GetType(), name, hasArg ? 1 : 0) ?? (hasArg ? FindMethod(b.GetType(), name, 0) : null);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator e) StartCoroutine(b, e);
            }
            catch (TargetInvocationException ex) { ReportException(ex.InnerException); }
            return true;
        }
        internal static void ReportException(Exception ex)
        {
            scriptExceptions.Add(ex);
            Debug.LogException(ex);
        }
        internal static bool SendMessage(GameObject g, string name, object arg)
        {
            bool any = false;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) any |= Call(b, name, arg, arg != null);
            return any;
        }

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null && !c.go.isAsset && c.go.activeInHierarchy) Activate(b);
        }
        static void Activate(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.enableCalled && b.go.activeInHierarchy && !b.destroyed) { b.enableCalled = true; Call(b, "OnEnable"); }
        }
        static void Deactivate(MonoBehaviour b, bool stopCoroutines)
        {
            if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
            if (stopCoroutines) StopCoroutines(b, c => true);
        }
        internal static void EnabledChanged(Behaviour c)
        {
            var b = c as MonoBehaviour;
            if (b == null || c.go == null || c.go.isAsset || !c.go.activeInHierarchy || !b.awoken) return;
            if (b.enabled) Activate(b); else Deactivate(b, false);
        }
        internal static void HierarchyActivationChanged(GameObject g, bool wasActive)
        {
            if (g.isAsset || g.activeInHierarchy == wasActive) return;
            foreach (var b in Subtree(g).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                if (g.activeInHierarchy) { if (b.go.activeInHierarchy) Activate(b); }
                else Deactivate(b, true);
            }
        }
        internal static void ParentChanged(GameObject g, bool wasActive)
        {
            var p = g.transform.parent;
            if (p != null && p.gameObject.isAsset != g.isAsset)
            {
                foreach (var o in Subtree(g)) o.isAsset = p.gameObject.isAsset;
                if (!g.isAsset && g.activeInHierarchy) HierarchyActivationChanged(g, false);
                return;
            }
            HierarchyActivationChanged(g, wasActive);
        }
        static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform.children.ToList())
                foreach (var o in Subtree(c.gameObject)) yield return o;
        }

        internal static void ScheduleDestroy(Object o, float delay) { destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var g = o as GameObject;
            if (g != null)
            {
                foreach (var c in g.transform.children.ToList()) DestroyNow(c.gameObject);
                foreach (var c in g.components.ToList()) if (!(c is Transform)) DestroyComponent(c);
                g.transform.parent?.children.Remove(g.transform);
                g.transform.parentTf = null;
                g.destroyed = g.transform.destroyed = true;
                objects.Remove(g);
                return;
            }
            var comp = o as Component;
            if (comp is Transform) { DestroyNow(comp.gameObject); return; }
            if (comp != null) { DestroyComponent(comp); comp.go.components.Remove(comp); return; }
            o.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            var b = c as MonoBehaviour;
            if (b != null && !c.go.isAsset)
            {
                Deactivate(b, true);
                if (b.awoken) Call(b, "OnDestroy");
                CancelInvoke(b, null);
            }
            c.destroyed = true;
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var c = new Coroutine { owner = owner, routine = routine };
            c.stack.Push(routine);
            if (!owner.go.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var w = c.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w == null) return c.frame < Time.frameCount;
            if (w is WaitForSeconds s) return Time.time >= c.waitStart + s.seconds;
            if (w is WaitForSecondsRealtime r) return Time.unscaledTime >= c.waitStartUnscaled + r.waitTime;
            if (w is Coroutine inner) return inner.done;
            if (w is CustomYieldInstruction ci) return !ci.keepWaiting;
            if (w is AsyncOperation ao) return ao.isDone;
            return c.frame < Time.frameCount;
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
                if (!c.done && Ready(c, endOfFrame)) Step(c);
        }
        static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { ReportException(ex); c.stack.Clear(); break; }
                if (c.done) return;
                if (!moved) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitFor = y; c.frame = Time.frameCount; c.waitStart = Time.time; c.waitStartUnscaled = Time.unscaledTime;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        class InvokeEntry { public MonoBehaviour owner; public string method; public float due, rate; }
        internal static void AddInvoke(MonoBehaviour b, string method, float time, float rate) { invokes.Add(new InvokeEntry { owner = b, method = method, due = Time.time + time, rate = rate }); }
        internal static void CancelInvoke(MonoBehaviour b, string method) { invokes.RemoveAll(i => i.owner == (object)b && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour b, string method) { return invokes.Any(i => i.owner == (object)b && i.method == method); }
        static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (i.due > Time.time || !invokes.Contains(i)) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (!i.owner.go.activeInHierarchy) continue;
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(new RefEq());
            bool oldMode = assetMode;
            assetMode = true; // built as an asset first, so no script runs before the copy is whole
            GameObject root;
            try { root = CopyHierarchy(srcGo, map); }
            finally { assetMode = oldMode; }
            foreach (var pair in map.ToList()) if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            root.name = srcGo.name + "(Clone)";
            bool becomesAsset = parent != null ? parent.gameObject.isAsset : assetMode;
            foreach (var g in Subtree(root)) g.isAsset = becomesAsset;
            if (parent != null) root.transform.SetParent(parent, worldStays);
            else if (!pos.HasValue) { root.transform.localPosition = srcGo.transform.position; root.transform.localRotation = srcGo.transform.rotation; }
            if (pos.HasValue) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
            if (!becomesAsset && root.activeInHierarchy)
                foreach (var b in Subtree(root).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) Activate(b);
            return (Object)map[original];
        }
        static GameObject CopyHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.selfActive = src.selfActive;
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            ((RectTransform)g.transform).sizeDelta = ((RectTransform)src.transform).sizeDelta;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = g;
                if (c is Behaviour) ((Behaviour)nc).isEnabled = ((Behaviour)c).isEnabled;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
                CopyHierarchy(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }
        static readonly Assembly engineAssembly = typeof(Object).Assembly;
        static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            var list = new List<FieldInfo>();
            for (; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    bool engineOwn = t.Assembly == engineAssembly; // the stand-in's own components keep all their state
                    if (engineOwn || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            return list;
        }
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), map, 0, src.GetType().Assembly == engineAssembly);
                if (v != Skip) f.SetValue(dst, v);
            }
        }
        static readonly object Skip = new object();
        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool engineOwn)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object)
            {
                object m;
                return map.TryGetValue(v, out m) ? m : v;
            }
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (depth > 10) return Skip;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { var e = CopyValue(arr.GetValue(i), map, depth + 1, engineOwn); na.SetValue(e == Skip ? null : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var c = CopyValue(e, map, depth + 1, engineOwn); nl.Add(c == Skip ? null : c); }
                return nl;
            }
            if (t.Assembly == engineAssembly && t.IsValueType) return v;
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && (t.IsValueType || t.IsClass) && t.Assembly != typeof(object).Assembly
                || engineOwn && t.Assembly == engineAssembly && !(v is Delegate))
            {
                var copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(t);
                foreach (var f in SerializedFields(t))
                {
                    var e = CopyValue(f.GetValue(v), map, depth + 1, engineOwn);
                    if (e != Skip) f.SetValue(copy, e);
                }
                return copy;
            }
            return engineOwn ? v : Skip;
        }
        class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int frame;
        internal float waitStart, waitStartUnscaled;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        readonly float end;
        public WaitForSecondsRealtime(float time) { waitTime = time; end = Time.unscaledTime + time; }
        public override bool keepWaiting { get { return Time.unscaledTime < end; } }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// WaitForFixedUpdate has no case of its own in Ready, so a coroutine that yields it resumes
    /// after the next frame's Update, as for a yield of null. Unity resumes it right after the next
    /// FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// An operation is done from the moment it is created, and progress is only ever 0 or 1.
        /// Unity moves progress through values between 0 and 1 while a load runs, and holds it at
        /// 0.9 while allowSceneActivation is false.
        /// </summary>
        public bool isDone { get; internal set; } = true;
        public float progress { get { return isDone ? 1f : 0f; } }
        /// <summary>
        /// Setting this to false does not hold back a scene load here, unlike Unity. LoadSceneAsync
        /// has already handed the load to Engine.LoadScene before the caller gets the operation.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        /// <summary>The stand-in's fixed frame length, in seconds (30 frames a second).</summary>
        public const float frameLength = 1f / 30f;
        static float scale = 1f;
        public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This is the sum of fixed frame lengths, not the real clock that Unity reads. It
        /// therefore stands still between frames and does not reflect how long a frame really took.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime { get; set; } = frameLength;
        /// <summary>
        /// fixedTime is the same as time here. In Unity it advances in fixedDeltaTime steps and can
        /// trail time within a frame.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float timeSinceLevelLoad { get { return time - levelStart; } }
        /// <summary>
        /// This is just deltaTime, which is constant here. Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static int frameCount { get; private set; }
        static float levelStart;
        /// <summary>
        /// Each frame advances by the fixed 1/30 s rather than by measured wall-clock time as in
        /// Unity. deltaTime is always frameLength times timeScale, and unscaledDeltaTime is always
        /// frameLength. At timeScale 0.5, for example, time grows by about 0.0167 per frame.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = frameLength;
            deltaTime = frameLength * scale;
            time += deltaTime;
            unscaledTime += frameLength;
        }
        internal static void LevelLoaded() { levelStart = time; }
        internal static void Reset() { time = unscaledTime = levelStart = 0; frameCount = 0; scale = 1f; deltaTime = unscaledDeltaTime = 0; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get { return Engine.SceneIndex(name); } }
        /// <summary>
        /// isLoaded is always true here, even for a default Scene or a name that is not registered.
        /// Unity returns false for a scene that is not loaded.
        /// </summary>
        public bool isLoaded { get { return true; } }
    }
    public enum LoadSceneMode { Single, Additive }
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(Engine.SceneName(sceneBuildIndex)); }
        /// <summary>
        /// This loads just as LoadScene does: at the end of the current frame, or at once when
        /// called outside a frame. It then returns an operation that is already done. In Unity the
        /// load spreads over later frames, and isDone becomes true only when it finishes.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) { Engine.LoadScene(sceneName); return new AsyncOperation(); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(Engine.SceneName(sceneBuildIndex)); }
    }
}

namespace UnityEngine
{
    public static partial class Application
    {
        public static void LoadLevel(string name) { Engine.LoadScene(name); }
        public static void LoadLevel(int index) { Engine.LoadScene(Engine.SceneName(index)); }
        public static string loadedLevelName { get { return Engine.activeScene; } }
        public static int loadedLevel { get { return Engine.SceneIndex(Engine.activeScene); } }
    }
}
