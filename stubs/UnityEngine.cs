// Stand-in for the Unity engine: only what the game's scripts call, keeping the state a renderer, speaker or physics engine would show. Renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }

    // The plain platform Social starts with: signs in at once, keeps what a leaderboard would show.
    public class Local : ISocialPlatform {
        class LocalUser : ILocalUser {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }

        readonly LocalUser user = new LocalUser();
        public readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
        public int leaderboardShown;
        public ILocalUser localUser => user;
        public void ShowLeaderboardUI() => leaderboardShown++;

        public void ReportScore(long score, string board, Action<bool> callback) {
            if (!user.authenticated) { callback?.Invoke(false); return; }
            if (!scores.TryGetValue(board ?? "", out var list)) scores[board ?? ""] = list = new List<long>();
            list.Add(score);
            callback?.Invoke(true);
        }
    }
}

namespace UnityEngine {
    // ---------------------------------------------------------------- frame loop (stand-in only)

    public static class Engine {
        public const float FrameTime = 1f / 60f;
        public static bool quitRequested;
        public static List<Exception> errors = new List<Exception>();
        public static List<string> log = new List<string>();
        public static bool echoLog = true;

        internal static int frameCount;
        internal static double time;   // double so that waits do not drift
        internal static float deltaTime;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static string sceneName = "", pendingLoad;
        internal static List<Behaviour> buildCreated;   // set while a scene is being built
        internal static bool building => buildCreated != null;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<long, KeyValuePair<Collider, Collider>> overlaps = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        static Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

        // One frame: time, Start, physics, Update, coroutines, then the pending Destroys and scene
        // load; one-frame input is cleared last.
        public static void Step() {
            frameCount++;
            // Every frame here lasts exactly FrameTime, so Time.deltaTime is always 1/60 s, unlike
            // Unity, where it follows the real length of each frame.
            deltaTime = FrameTime;
            time += deltaTime;
            foreach (var b in Scripts())
                if (!b.destroyed && b.awoken && !b.started && b.isActiveAndEnabled) {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
            // Physics moves once per frame by the frame's time, and the loop sends no FixedUpdate,
            // LateUpdate or OnGUI message, unlike Unity, which steps physics at a fixed interval
            // with FixedUpdate and calls LateUpdate after every Update.
            Simulate(deltaTime);
            foreach (var b in Scripts()) if (!b.destroyed && b.started && b.isActiveAndEnabled) Send(b, "Update");
            RunCoroutines();
            EndOfFrame();
            Input.EndFrame();
        }

        public static void Run(float seconds) {
            if (seconds <= 0) return;
            int frames = Math.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string name) {
            if (name == null || !scenes.TryGetValue(name, out var build)) {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parentT is null && !go.keep) DestroyObject(go);
            sceneName = name;
            var created = buildCreated = new List<Behaviour>();
            try { build?.Invoke(); }
            finally { buildCreated = null; }
            // As in Unity: every Awake of the new scene first, then the OnEnables.
            foreach (var b in created)
                if (!b.destroyed && !b.awoken && b.gameObject.activeInHierarchy) {
                    b.awoken = true;
                    if (b is MonoBehaviour) Send(b, "Awake");
                }
            foreach (var b in created) Sync(b);
            foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parentT is null) RefreshTree(go);
            Compact();
        }

        public static void SendApplicationPause(bool pause) {
            foreach (var b in Scripts())
                if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy) Send(b, "OnApplicationPause", typeof(bool), pause);
        }

        // A fresh process start: no objects, no scenes, every static back to its initializer.
        public static void Reset(params Assembly[] gameAssemblies) {
            foreach (var go in objects) go.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); coroutines.Clear(); pendingDestroy.Clear();
            scenes.Clear(); overlaps.Clear();
            sceneName = ""; pendingLoad = null; buildCreated = null;
            time = 0; deltaTime = 0; frameCount = 0; quitRequested = false;
            errors.Clear(); log.Clear();
            var assemblies = new List<Assembly>(gameAssemblies ?? new Assembly[0]) { typeof(Engine).Assembly };
            foreach (var asm in assemblies.Where(a => a != null).Distinct())
                foreach (var t in TypesOf(asm)) ResetStatics(t);
        }

        static IEnumerable<Type> TypesOf(Assembly asm) {
            try { return asm.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        // Fields that are neither const nor readonly go back to default, then the static initializer runs again.
        static void ResetStatics(Type t) {
            if (t == typeof(Engine) || t.IsInterface || t.IsEnum || t.ContainsGenericParameters || (t.FullName ?? "<").Contains('<')) return;
            try {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
                var init = t.TypeInitializer;
                if (init == null) return;
                // ConstructorInfo.Invoke on a type initializer that already ran does nothing on .NET 10,
                // so the initializer is called from a small dynamic method.
                var dm = new DynamicMethod("rerun_cctor", null, Type.EmptyTypes, t.Module, true);
                var il = dm.GetILGenerator();
                il.Emit(OpCodes.Call, init);
                il.Emit(OpCodes.Ret);
                ((Action)dm.CreateDelegate(typeof(Action)))();
            } catch (Exception e) { Report(e); }
        }

        // ------------------------------------------------------------ messages

        static MonoBehaviour[] Scripts() => components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToArray();

        // Finds a method by name at any access level up to MonoBehaviour, taking no argument or one of arg's type.
        internal static MethodInfo FindMethod(Type type, string name, Type arg) {
            var key = (type, name, arg);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(arg)) { found = m; break; }
                }
            return methods[key] = found;
        }

        internal static object Send(Component target, string name, Type argType = null, object arg = null) {
            var m = FindMethod(target.GetType(), name, argType);
            object[] args = m != null && argType != null ? new[] { arg } : null;
            if (m == null && argType != null) m = FindMethod(target.GetType(), name, null);
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (Exception e) { Report(e); return null; }
        }

        // Logged and kept, and the frame goes on, as Unity does.
        internal static void Report(Exception e) {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            errors.Add(e);
            Debug.LogException(e);
        }

        // ------------------------------------------------------------ activation

        internal static void Refresh(GameObject go) { if (!building && !go.destroyed) RefreshTree(go); }

        internal static void RefreshTree(GameObject go) {
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray()) {
                if (!active && c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c is Behaviour b) Sync(b);
            }
            foreach (var child in go.transform.children.ToArray())
                if (!child.go.destroyed) RefreshTree(child.go);
        }

        // Awake when first active; OnEnable/OnDisable when enabled-and-active changes.
        internal static void Sync(Behaviour b) {
            if (building || b.destroyed) return;
            var go = b.gameObject;
            if (!b.awoken && go.activeInHierarchy) {
                b.awoken = true;
                if (b is MonoBehaviour) Send(b, "Awake");
                if (b.destroyed) return;
            }
            bool want = b.awoken && b.enabled && go.activeInHierarchy;
            if (want == b.notified) return;
            b.notified = want;
            b.Switched(want);
        }

        // ------------------------------------------------------------ destruction

        internal static void DestroyNow(Object o) {
            switch (o) {
                case null: break;
                case GameObject go: DestroyObject(go); break;
                case Transform t: Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the game object instead."); break;
                // A destroyed component gets OnDisable from Disable but never OnDestroy, here or
                // in DestroyObject, unlike Unity, which sends OnDestroy to each active script it
                // destroys.
                case Component c: Disable(c); c.destroyed = true; c.gameObject?.components.Remove(c); break;
                default: o.destroyed = true; break;
            }
        }

        static void DestroyObject(GameObject root) {
            var all = new List<GameObject>();
            Collect(root, all);
            foreach (var g in all) foreach (var c in g.components.ToArray()) Disable(c);
            foreach (var g in all) {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            root.transform.parentT?.children.Remove(root.transform);
            root.transform.parentT = null;
        }

        static void Collect(GameObject g, List<GameObject> all) {
            all.Add(g);
            foreach (var c in g.transform.children) Collect(c.go, all);
        }

        // OnDisable and no more coroutines for a component about to go.
        static void Disable(Component c) {
            if (c.destroyed) return;
            if (c is Behaviour b && b.notified) { b.notified = false; b.Switched(false); }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        static void EndOfFrame() {
            var due = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (var o in due) DestroyNow(o);
            if (pendingLoad != null) {
                var name = pendingLoad;
                pendingLoad = null;
                LoadScene(name);
            }
            Compact();
        }

        static void Compact() {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        // ------------------------------------------------------------ coroutines

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string byName) {
            if (routine == null || owner.destroyed) return null;
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, byName = byName };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // Runs to the next yield: null waits a frame, WaitForSeconds its time.
        static void Advance(Coroutine c) {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (c.done) return;
            if (!more) { c.done = true; return; }
            c.yieldFrame = frameCount;
            // Only null and WaitForSeconds are told apart, so any other yielded value, a Coroutine
            // among them, resumes on the next frame, unlike Unity, which waits for that coroutine
            // to finish first.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? time + w.seconds : -1;
        }

        static void RunCoroutines() {
            foreach (var c in coroutines.ToArray()) {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.yieldFrame >= frameCount || (c.resumeAt >= 0 && time + 1e-6 < c.resumeAt)) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ------------------------------------------------------------ physics

        struct Body { public Collider c; public GameObject go; public Rigidbody rb; public Vector3 center, min, max; public float radius; public bool sphere; }

        static void Simulate(float dt) {
            foreach (var rb in components.OfType<Rigidbody>().ToArray())
                if (!rb.destroyed && !rb.isKinematic && rb.gameObject.activeInHierarchy) rb.Integrate(dt);

            var bodies = new List<Body>();
            foreach (var c in components.OfType<Collider>()) {
                if (!Live(c)) continue;
                // The bounds come from the world position and Extents alone, so rotation is
                // ignored and a turned box stays axis-aligned, unlike Unity, which turns a box
                // collider with its object.
                Vector3 center = c.transform.position, half = c.Extents;
                bodies.Add(new Body { c = c, go = c.gameObject, rb = c.attachedRigidbody, center = center, min = center - half, max = center + half, radius = half.x, sphere = c is SphereCollider });
            }
            bodies.Sort((a, b) => a.min.x.CompareTo(b.min.x));
            var now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            var entered = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < bodies.Count; i++)
                for (int j = i + 1; j < bodies.Count && bodies[j].min.x <= bodies[i].max.x; j++) {
                    Body a = bodies[i], b = bodies[j];
                    // Colliders of one object, or of one rigidbody, do not meet each other.
                    if (ReferenceEquals(a.go, b.go) || (!(a.rb is null) && ReferenceEquals(a.rb, b.rb)) || !Overlap(a, b)) continue;
                    int ia = a.c.id, ib = b.c.id;
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    var pair = new KeyValuePair<Collider, Collider>(a.c, b.c);
                    now[key] = pair;
                    if (!overlaps.ContainsKey(key)) entered.Add(pair);
                }
            overlaps = now;
            // Every newly overlapping pair gets OnTriggerEnter with no trigger flag or rigidbody
            // needed, nothing is pushed apart, and no Stay or Exit message follows, unlike Unity,
            // which sends trigger messages only where a trigger collider and a rigidbody take
            // part, keeps solid colliders from passing through each other, and also sends
            // OnTriggerStay and OnTriggerExit.
            foreach (var p in entered) {
                Trigger(p.Key, p.Value);
                Trigger(p.Value, p.Key);
            }
        }

        static bool Live(Collider c) => !c.destroyed && c.gameObject.activeInHierarchy;

        static bool Overlap(Body a, Body b) {
            if (a.max.y < b.min.y || b.max.y < a.min.y || a.max.z < b.min.z || b.max.z < a.min.z) return false;
            if (a.sphere && b.sphere)
                return (a.center - b.center).sqrMagnitude <= (a.radius + b.radius) * (a.radius + b.radius);
            if (a.sphere || b.sphere) {
                Body s = a.sphere ? a : b, box = a.sphere ? b : a;
                var p = new Vector3(Mathf.Clamp(s.center.x, box.min.x, box.max.x), Mathf.Clamp(s.center.y, box.min.y, box.max.y),
                    Mathf.Clamp(s.center.z, box.min.z, box.max.z));
                return (p - s.center).sqrMagnitude <= s.radius * s.radius;
            }
            return true;
        }

        // OnTriggerEnter goes to every script, enabled or not, on the collider's object and its rigidbody's object.
        static void Trigger(Collider self, Collider other) {
            if (!Live(self)) return;
            var rb = self.attachedRigidbody;
            SendAll(self.gameObject, other);
            if (!(rb is null) && !ReferenceEquals(rb.gameObject, self.gameObject)) SendAll(rb.gameObject, other);
        }

        static void SendAll(GameObject go, Collider other) {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed) Send(mb, "OnTriggerEnter", typeof(Collider), other);
        }
    }

    // ---------------------------------------------------------------- object model

    public class Object {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public override int GetHashCode() => id;
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && destroyed);
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        // A destroyed object equals null and is false, as in Unity.
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        // Destroyed at the end of the frame.
        public static void Destroy(Object obj) { if (obj != null) Engine.pendingDestroy.Add(obj); }

        public static void DontDestroyOnLoad(Object target) {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        // Components whose GameObject is active in the hierarchy; disabled scripts on them count.
        static IEnumerable<Component> Active(Type type) => Engine.components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
        public static Object FindObjectOfType(Type type) => Active(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Active(typeof(T)).Cast<T>().ToArray();

        // ------------------------------------------------------------ cloning

        // Clones the whole hierarchy of a GameObject or component; references inside it point at the clones.
        public static Object Instantiate(Object original) {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var root = CloneTree(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            if (!Engine.building && root.activeInHierarchy) Engine.RefreshTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
            var g = new GameObject(src.name) { layer = src.layer, tag = src.tag, selfActive = src.selfActive };
            Transform st = src.transform, t = g.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            if (!(parent is null)) { t.parentT = parent; parent.children.Add(t); }
            map[src] = g;
            map[st] = t;
            foreach (var c in src.components.ToArray()) {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in st.children.ToArray()) CloneTree(child.go, t, map, pairs);
            return g;
        }

        // Script levels copy what Unity serializes (public fields); engine levels copy their state.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map) {
            for (var t = src.GetType(); t != typeof(Component); t = t.BaseType) {
                bool engine = t.Namespace == "UnityEngine";
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (engine || f.IsPublic && Serialized(f.FieldType)))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        /// <summary>
        /// List fields and Serializable classes count as not serialized here, so clones keep their
        /// own defaults for them, and private script fields are never copied, unlike Unity, which
        /// serializes lists, Serializable classes and private fields marked SerializeField.
        /// </summary>
        static bool Serialized(Type t) => t.IsArray ? t.GetArrayRank() == 1 && Serialized(t.GetElementType())
            : typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false));

        static object CopyValue(object v, Dictionary<Object, Object> map) {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (!(v is Array a) || a.Rank != 1) return v;
            var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
            return na;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, selfActive = true;

        public GameObject(string name) {
            this.name = name;
            Engine.objects.Add(this);
            Attach(transform = new Transform());
        }

        public Transform transform { get; }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && selfActive && (transform.parentT is null || transform.parentT.go.activeInHierarchy);
        public void SetActive(bool value) { if (selfActive != value) { selfActive = value; Engine.Refresh(this); } }

        internal void Attach(Component c) {
            c.go = this;
            components.Add(c);
            Engine.components.Add(c);
            if (Engine.building && c is Behaviour b) Engine.buildCreated.Add(b);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type) {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != type && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b) Engine.Sync(b);   // Awake and OnEnable now, unless a scene is being built
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public Component GetComponent(string type) {
            foreach (var c in components)
                for (var t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                    if (t.Name == type && !c.destroyed) return c;
            return null;
        }

        internal void GetComponentsInChildren<T>(List<T> found) {
            found.AddRange(components.Where(c => !c.destroyed).OfType<T>());
            foreach (var c in transform.children) c.go.GetComponentsInChildren(found);
        }

        internal T GetComponentInParent<T>() {
            for (var t = transform; !(t is null); t = t.parentT) if (t.go.GetComponent<T>() is T c) return c;
            return default;
        }

        // Active objects only, as in Unity; "a/b" finds child b of an active a.
        public static GameObject Find(string name) {
            if (string.IsNullOrEmpty(name)) return null;
            var parts = name.Trim('/').Split(new[] { '/' }, 2);
            foreach (var g in Engine.objects) {
                if (!g.activeInHierarchy || g.name != parts[0] || (name[0] == '/' && !(g.transform.parentT is null))) continue;
                if (parts.Length == 1) return g;
                var t = g.transform.FindChild(parts[1]);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }
    }

    public class Component : Object {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(string type) => go.GetComponent(type);
        public Rigidbody rigidbody => GetComponent<Rigidbody>();   // Unity 4 shortcut
    }

    public class Behaviour : Component {
        bool m_Enabled = true;
        [NonSerialized] internal bool awoken, notified, started;

        public bool enabled {
            get => m_Enabled;
            set { if (m_Enabled != value) { m_Enabled = value; if (go != null) Engine.Sync(this); } }
        }

        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;

        // Called when enabled-and-active changes (OnEnable/OnDisable for scripts).
        internal virtual void Switched(bool on) { }
    }

    public class MonoBehaviour : Behaviour {
        internal override void Switched(bool on) => Engine.Send(this, on ? "OnEnable" : "OnDisable");
        public static void print(object message) => Debug.Log(message);
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) {
            var m = Engine.FindMethod(GetType(), methodName, null);
            if (m != null && typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return Engine.StartRoutine(this, (IEnumerator)Engine.Send(this, methodName), methodName);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        // By name stops only coroutines started by name, as in Unity.
        public void StopCoroutine(string methodName) => Stop(c => c.byName == methodName);
        public void StopAllCoroutines() => Stop(c => true);
        void Stop(Func<Coroutine, bool> match) { foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this) && match(c)) c.done = true; }
    }

    public class Transform : Component, IEnumerable {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position {
            get => parentT is null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation {
            get => parentT is null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;
        public Transform root => parentT is null ? this : parentT.root;
        public int childCount => children.Count;

        // Keeps its world position and rotation.
        public Transform parent {
            get => parentT;
            set {
                if (value is null ? parentT is null : ReferenceEquals(value, parentT)) return;
                for (var a = value; !(a is null); a = a.parentT)
                    if (ReferenceEquals(a, this)) { Debug.LogError("Can't make '" + name + "' a child of itself or of its own child."); return; }
                Vector3 wp = position;
                Quaternion wr = rotation;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = wp;
                rotation = wr;
                Engine.Refresh(go);
            }
        }

        // A direct child by name; "a/b" goes down a path.
        public Transform FindChild(string name) {
            var t = this;
            foreach (var part in name.Split('/')) {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t is null) return null;
            }
            return t;
        }

        // A snapshot, so callers may reparent while iterating.
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        Vector3 TransformPoint(Vector3 p) => parentT is null ? localRotation * p + localPosition : parentT.TransformPoint(localRotation * p + localPosition);
        Vector3 InverseTransformPoint(Vector3 p) => Quaternion.Inverse(localRotation) * ((parentT is null ? p : parentT.InverseTransformPoint(p)) - localPosition);
    }

    // ---------------------------------------------------------------- coroutines

    public sealed class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string byName;      // set only when started by method name
        internal bool done;
        internal int yieldFrame;
        internal double resumeAt = -1;
        internal Coroutine() { }
    }

    // ---------------------------------------------------------------- physics

    public class Rigidbody : Component {
        [field: NonSerialized] public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float maxAngularVelocity { get; set; } = 7f;   // nothing turns a body here

        // ForceMode.Force with a mass of 1.
        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force * Engine.FrameTime; }

        internal void Integrate(float dt) {
            if (useGravity) velocity += new Vector3(0f, -9.81f, 0f) * dt;
            transform.position += velocity * dt;
        }
    }

    // Centred on its object; Extents is the axis-aligned half size (a sphere has equal halves).
    public abstract class Collider : Component {
        internal Rigidbody attachedRigidbody => go.GetComponentInParent<Rigidbody>();
        internal abstract Vector3 Extents { get; }
    }

    public class SphereCollider : Collider {
        public float radius { get; set; } = 0.5f;
        internal override Vector3 Extents => new Vector3(radius, radius, radius);
    }

    public class BoxCollider : Collider {
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 Extents => size * 0.5f;
    }

    [Serializable]
    public struct LayerMask {
        /// <summary>
        /// Layer names come from this fixed table rather than from the project's layer settings as
        /// in Unity; a name that is not listed gives -1 in both.
        /// </summary>
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Enemy", "Ground" };
        int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int value) => new LayerMask { m_Mask = value };
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layers, layerName);
    }

    // ---------------------------------------------------------------- input

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode {
        None = 0, Escape = 27,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        RightArrow = 275, LeftArrow = 276
    }

    // Fed by the host and the tests; one-frame input is cleared at the end of each Step.
    public static class Input {
        static Touch[] touchList = new Touch[0];
        static Vector3 mouse;
        static HashSet<int> mouseUp = new HashSet<int>();
        static HashSet<KeyCode> keyUp = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static int touchCount => touchList.Length;
        public static Touch[] touches => (Touch[])touchList.Clone();
        public static Touch GetTouch(int index) => touchList[index];
        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButtonUp(int button) => mouseUp.Contains(button);
        public static bool GetKeyUp(KeyCode key) => keyUp.Contains(key);
        /// <summary>
        /// An axis that was never fed reads as 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static void FeedTouches(params Touch[] touches) => touchList = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        public static void FeedMouseUp(int button, Vector3 position) { mouse = position; mouseUp.Add(button); }
        public static void FeedKeyUp(KeyCode key) => keyUp.Add(key);
        public static void FeedAxis(string axisName, float value) => axes[axisName] = value;
        internal static void EndFrame() { touchList = new Touch[0]; mouseUp.Clear(); keyUp.Clear(); }
    }

    // ---------------------------------------------------------------- time, screen, prefs, application, log

    public static class Time {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.deltaTime;
    }

    public static class Screen {
        /// <summary>
        /// The screen is always 1280 by 720 pixels in this stub, whereas Unity reports the real
        /// screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    // Ints in a plain text file "PlayerPrefs.txt" in the working folder, a type, key and value a line.
    public static class PlayerPrefs {
        static Dictionary<string, int> data;
        static string path => Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt");

        static Dictionary<string, int> Data {
            get {
                if (data != null) return data;
                data = new Dictionary<string, int>();
                if (File.Exists(path))
                    foreach (var p in File.ReadAllLines(path).Select(line => line.Split('\t')))
                        if (p.Length == 3 && p[0] == "i" && int.TryParse(p[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) data[p[1]] = i;
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Each SetInt rewrites the whole file at once, whereas Unity keeps changes in memory and
        /// writes them on PlayerPrefs.Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Data[key] = value; File.WriteAllLines(path, data.Select(kv => "i\t" + kv.Key + "\t" + kv.Value.ToString(CultureInfo.InvariantCulture))); }
        public static void DeleteAll() { Data.Clear(); File.Delete(path); }
    }

    public enum RuntimePlatform { Android = 11 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application {
        public static void LoadLevel(string name) => Engine.pendingLoad = name;   // at the end of the frame
        public static string loadedLevelName => Engine.sceneName;
        /// <summary>
        /// The platform is always Android here, unlike Unity, which reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        // Settable here so that a test can take the phone offline.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Quit only raises Engine.quitRequested, and frames keep running as long as Step is
        /// called, unlike Unity, which closes the player.
        /// </summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Debug {
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("", exception);

        static void Write(string prefix, object message) {
            string line = prefix + (message ?? "Null");
            Engine.log.Add(line);
            if (Engine.echoLog) Console.Error.WriteLine(line);
        }
    }

    // ---------------------------------------------------------------- values

    [Serializable]
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0f, 0f);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public float sqrMagnitude => x * x + y * y;
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public override bool Equals(object other) => other is Vector2 v && x.Equals(v.x) && y.Equals(v.y);
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
        public override string ToString() => Vector3.Format(x, y);
    }

    [Serializable]
    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public float sqrMagnitude => x * x + y * y + z * z;
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
            var d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0f ? target : current + d / m * maxDistanceDelta;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        public override string ToString() => Format(x, y, z);
        internal static string Format(params float[] values) => "(" + string.Join(", ", values.Select(v => v.ToString("F1", CultureInfo.InvariantCulture))) + ")";
    }

    [Serializable]
    public struct Quaternion {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Rotation about Z, then X, then Y (degrees), as Unity composes Euler angles.
        public static Quaternion Euler(float x, float y, float z) {
            double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
            double sx = Math.Sin(hx), cx = Math.Cos(hx), sy = Math.Sin(hy), cy = Math.Cos(hy), sz = Math.Sin(hz), cz = Math.Cos(hz);
            // qy * qx * qz, multiplied out
            return Q(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz, cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        // Each angle in [0, 360); at gimbal lock z is 0 and y takes the whole turn.
        public Vector3 eulerAngles {
            get {
                double n = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
                if (n == 0) return Vector3.zero;
                double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
                double sinX = Math.Max(-1.0, Math.Min(1.0, -2.0 * (qy * qz - qw * qx)));
                double ax, ay, az;
                if (Math.Abs(sinX) < 0.9999995) {
                    ax = Math.Asin(sinX);
                    ay = Math.Atan2(2.0 * (qx * qz + qw * qy), 1.0 - 2.0 * (qx * qx + qy * qy));
                    az = Math.Atan2(2.0 * (qx * qy + qw * qz), 1.0 - 2.0 * (qx * qx + qz * qz));
                } else {
                    ax = Math.Sign(sinX) * Math.PI / 2.0;
                    ay = Math.Atan2(-2.0 * (qx * qz - qw * qy), 1.0 - 2.0 * (qy * qy + qz * qz));
                    az = 0.0;
                }
                return new Vector3(Degrees360(ax), Degrees360(ay), Degrees360(az));
            }
        }

        static float Degrees360(double radians) {
            double d = radians * 180.0 / Math.PI % 360.0;
            if (d < 0) d += 360.0;
            float f = (float)d;
            return f >= 360f ? 0f : f;
        }

        static Quaternion AngleAxis(float angle, Vector3 axis) {
            var n = axis.normalized;
            double h = angle * Math.PI / 360.0, s = Math.Sin(h);
            return n.sqrMagnitude == 0f ? identity : Q(n.x * s, n.y * s, n.z * s, Math.Cos(h));
        }

        // Forward along +z, right = up x forward; forward along up turns the shortest way.
        public static Quaternion LookRotation(Vector3 forward) {
            var f = forward.normalized;
            if (f.sqrMagnitude == 0f) return identity;
            var r = Vector3.Cross(Vector3.up, f);
            if (r.sqrMagnitude < 1e-12f) return FromToRotation(Vector3.forward, f);
            r = r.normalized;
            var u = Vector3.Cross(f, r);
            // the rotation matrix has columns r, u, f
            double t = r.x + u.y + f.z, s;
            if (t > 0) { s = Math.Sqrt(t + 1) * 2; return Q((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4); }
            if (r.x > u.y && r.x > f.z) { s = Math.Sqrt(1 + r.x - u.y - f.z) * 2; return Q(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
            if (u.y > f.z) { s = Math.Sqrt(1 + u.y - r.x - f.z) * 2; return Q((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s); }
            s = Math.Sqrt(1 + f.z - r.x - u.y) * 2;
            return Q((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
        }

        static Quaternion Q(double x, double y, double z, double w) => new Quaternion((float)x, (float)y, (float)z, (float)w).normalized;

        static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection) {
            Vector3 a = fromDirection.normalized, b = toDirection.normalized;
            float d = Vector3.Dot(a, b);
            if (d >= 1f - 1e-6f) return identity;
            if (d <= -1f + 1e-6f) {
                var axis = Vector3.Cross(Vector3.right, a);
                if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
                return AngleAxis(180f, axis);
            }
            var c = Vector3.Cross(a, b);
            double s = Math.Sqrt((1.0 + d) * 2.0);
            return Q(c.x / s, c.y / s, c.z / s, s / 2);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
            t = Mathf.Clamp01(t);
            double dot = Dot(a, b);
            if (dot < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
            if (dot > 0.9995)   // nearly equal: a plain lerp
                return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).normalized;
            double th = Math.Acos(dot), s = Math.Sin(th), wa = Math.Sin((1 - t) * th) / s, wb = Math.Sin(t * th) / s;
            return Q(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
        }

        public static Quaternion Inverse(Quaternion q) {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            return n == 0f ? q : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public Quaternion normalized { get { float n = (float)Math.Sqrt(x * x + y * y + z * z + w * w); return n < float.Epsilon ? identity : new Quaternion(x / n, y / n, z / n, w / n); } }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v) {
            var u = new Vector3(q.x, q.y, q.z);
            var t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        public override string ToString() => Vector3.Format(x, y, z, w);
    }

    [Serializable]
    public struct Rect {
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);
        // Min edges inclusive, max edges exclusive.
        public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }

    [Serializable]
    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
    }

    public static class Mathf {
        public static float Abs(float f) => Math.Abs(f);
        public static int Min(int a, int b) => a < b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    // A fixed seed, so that runs repeat.
    public static class Random {
        static System.Random rng = new System.Random(12345);
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : max < min ? rng.Next(max + 1, min + 1) : min;
    }

    // ---------------------------------------------------------------- presentation

    public class GUIElement : Behaviour {
        /// <summary>
        /// A GUIText inherits this and never reports a hit in this stub, unlike Unity, which tests
        /// the screen rectangle its text covers.
        /// </summary>
        public virtual bool HitTest(Vector3 screenPosition) => false;
    }

    public sealed class GUITexture : GUIElement {
        public Texture texture { get; set; }
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset { get; set; }

        // Screen pixels, y up from the bottom: transform position as a fraction of the screen, plus the inset.
        public override bool HitTest(Vector3 screenPosition) {
            Vector3 p = transform.position;
            return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height).Contains(screenPosition);
        }
    }

    public sealed class GUIText : GUIElement {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Texture : Object { }

    public class Texture2D : Texture {
        /// <summary>
        /// The width and height are dropped in this stub, unlike Unity, whose Texture2D keeps and
        /// reports its size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Camera : Behaviour {
        public int cullingMask { get; set; } = -1;
        public static Camera main => Engine.components.OfType<Camera>()
            .FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");
    }

    public class Skybox : Behaviour { }

    // Keeps whether it is playing, with its children's systems; its object's active state does not matter.
    public class ParticleSystem : Component {
        [NonSerialized] bool playing;
        public bool isPlaying => playing;
        public void Play() => SetPlaying(true);
        public void Stop() => SetPlaying(false);

        void SetPlaying(bool on) {
            var all = new List<ParticleSystem>();
            go.GetComponentsInChildren(all);
            foreach (var p in all) p.playing = on;
        }
    }

    public sealed class AudioClip : Object {
        AudioClip() { }
        /// <summary>
        /// Only the name is kept, and lengthSamples, channels, frequency and stream are ignored,
        /// unlike Unity, whose clip reports its samples, channels and frequency.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    // Plays nothing; keeps what a speaker would be playing. oneShots lists every PlayOneShot in order.
    public sealed class AudioSource : Behaviour {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        [field: NonSerialized] public bool isPlaying { get; private set; }
        [NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();

        /// <summary>
        /// isPlaying turns on whenever a clip is set and stays on, looping or not, until Stop or
        /// disabling, unlike Unity, where a clip that does not loop stops at its end.
        /// </summary>
        public void Play() { if (Playable()) isPlaying = clip != null; }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { if (clip != null && Playable()) oneShots.Add(clip); }

        bool Playable() {
            if (!isActiveAndEnabled) Debug.LogWarning("Can not play a disabled audio source");
            return isActiveAndEnabled;
        }

        // Stops when disabled or deactivated.
        internal override void Switched(bool on) { if (!on) isPlaying = false; }
    }

    // ---------------------------------------------------------------- social

    public static class Social {
        public static ISocialPlatform Active { get; set; } = new Local();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }

    // ---------------------------------------------------------------- attributes

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
