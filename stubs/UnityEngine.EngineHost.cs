// Stand-in for the Unity player loop (no Unity counterpart): EngineHost runs frames and holds the live world, input, contacts, prefabs, scenes and the PlayerPrefs file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using static UnityEngine.RigidbodyConstraints;

namespace UnityEngine
{
    public static class EngineHost
    {
        private const double Eps = 1e-4;
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> live = new List<Component>();
        private static readonly List<Component> toAwake = new List<Component>();
        private static readonly List<Component> toStart = new List<Component>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static GameObject pointerOverUI;
        private static double now;
        private static int frame;

        private sealed class Invocation
        {
            public MonoBehaviour target;
            public MethodInfo method;
            public double due;
        }

        private sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
        }

        public static float Step { get; set; } = 0.02f;
        public static string PrefsPath { get; set; } = "playerprefs.json";

        public static GameObject PointerOverUI
        {
            get => pointerOverUI ? pointerOverUI : null;
            set => pointerOverUI = value;
        }

        public static IEnumerable<GameObject> Objects => objects.ToArray();

        public static void Frame()
        {
            frame++;
            now += Step;
            // FixedUpdate runs exactly once per frame with this same Step. Unity runs it zero or
            // more times per frame at its own fixed timestep.
            Time.deltaTime = Step;
            EventSystem es = EventSystem.current;
            BaseInputModule module = es ? es.currentInputModule : null;
            if (module && IsLive(module))
            {
                module.Process(Input.down, Input.up);
            }
            AwakeNew();
            StartNew();
            Broadcast("FixedUpdate");
            // Bodies only drift by their velocity and angular velocity, and axes frozen by
            // constraints stay unchanged. There is no gravity, drag or collision response, all of
            // which Unity's physics applies.
            MoveBodies(Step);
            // LateUpdate is never sent, though Unity calls it after Update each frame.
            Broadcast("Update");
            RunInvokes();
            RunRoutines();
            DOTween.Advance(Step);
            Addressables.Advance();
            Input.down = false;
            Input.up = false;
        }

        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / Step - 1e-3));
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        public static void Press(Vector2 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.down = true;
            Input.held = true;
        }

        public static void Move(Vector2 screenPoint) => Input.mousePosition = screenPoint;

        public static void Release()
        {
            Input.up = true;
            Input.held = false;
        }

        public static void Trigger(GameObject a, GameObject b)
        {
            Contact(a, b, false);
            Contact(b, a, false);
        }

        public static void Collide(GameObject a, GameObject b)
        {
            Contact(a, b, true);
            Contact(b, a, true);
        }

        public static void Pause(bool paused)
        {
            foreach (Component c in live.ToArray())
            {
                Message(c, "OnApplicationPause", paused);
            }
        }

        public static void Quit()
        {
            foreach (Component c in live.ToArray())
            {
                Message(c, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        public static void RegisterPrefab(string path, GameObject prefab)
        {
            if (prefab.t.parentT != null)
            {
                prefab.t.parentT.children.Remove(prefab.t);
                prefab.t.parentT = null;
            }
            MakeAsset(prefab);
            assets[path] = prefab;
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void Start() => PlayerPrefs.Load(PrefsPath);

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.t.parentT == null)
                {
                    DestroyObject(go, true);
                }
            }
            foreach (Object asset in assets.Values)
            {
                if (asset is GameObject go && !go.destroyed)
                {
                    DestroyObject(go, true);
                }
            }
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
            }
            foreach (IList list in new IList[] { objects, live, toAwake, toStart, invokes, routines })
            {
                list.Clear();
            }
            assets.Clear();
            scenes.Clear();
            DOTween.Clear();
            Addressables.Clear();
            Input.down = Input.up = Input.held = false;
            Input.mousePosition = Vector3.zero;
            pointerOverUI = null;
            now = 0;
            frame = 0;
            Time.deltaTime = 0;
            EventSystem.current = null;
            PlayerPrefs.values.Clear();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            foreach (Component c in go.components)
            {
                Register(c);
            }
        }

        internal static void Register(Component c)
        {
            live.Add(c);
            // Awake and OnEnable wait for the next Frame. Unity calls them inside Instantiate when
            // the object is active.
            toAwake.Add(c);
        }

        internal static Object Asset(string path) => assets.TryGetValue(path, out Object asset) ? asset : null;

        internal static GameObject Find(string name) => objects.Find(go => !go.destroyed && go.activeInHierarchy && go.name == name);

        internal static IEnumerable<T> Live<T>() where T : Component => live.OfType<T>().Where(IsLive);
        internal static T FirstLive<T>() where T : Component => Live<T>().FirstOrDefault();

        private static bool IsLive(Component c) => !c.destroyed && c.go.activeInHierarchy;

        private static void MakeAsset(GameObject go)
        {
            go.asset = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                live.Remove(c);
                toAwake.Remove(c);
                toStart.Remove(c);
                c.awoken = c.started = c.enableSent = false;
            }
            foreach (Transform child in go.t.children)
            {
                MakeAsset(child.go);
            }
        }

        private static void AwakeNew()
        {
            for (int i; (i = toAwake.FindIndex(c => c.destroyed || c.go.activeInHierarchy)) >= 0;)
            {
                Component c = toAwake[i];
                toAwake.RemoveAt(i);
                if (c.destroyed)
                {
                    continue;
                }
                c.awoken = true;
                Message(c, "Awake");
                if (!c.enableSent && IsLive(c))
                {
                    c.enableSent = true;
                    Message(c, "OnEnable");
                }
                toStart.Add(c);
            }
        }

        private static void StartNew()
        {
            foreach (Component c in toStart.ToArray())
            {
                if (!c.started && IsLive(c))
                {
                    c.started = true;
                    Message(c, "Start");
                }
            }
            toStart.RemoveAll(c => c.destroyed || c.started);
        }

        private static void Broadcast(string message)
        {
            foreach (Component c in live.ToArray())
            {
                if (c.started && IsLive(c))
                {
                    Message(c, message);
                }
            }
        }

        private static void MoveBodies(float dt)
        {
            foreach (Component c in live.ToArray())
            {
                if (!(c is Rigidbody body) || body.isKinematic || body.destroyed || !body.go.activeInHierarchy)
                {
                    continue;
                }
                RigidbodyConstraints f = body.constraints;
                Vector3 v = body.velocity * dt, w = body.angularVelocity * (Mathf.Rad2Deg * dt);
                body.go.t.localPos += new Vector3(Free(f, FreezePositionX, v.x), Free(f, FreezePositionY, v.y), Free(f, FreezePositionZ, v.z));
                body.go.t.localEuler += new Vector3(Free(f, FreezeRotationX, w.x), Free(f, FreezeRotationY, w.y), Free(f, FreezeRotationZ, w.z));
            }
        }

        private static float Free(RigidbodyConstraints f, RigidbodyConstraints freeze, float v) => (f & freeze) != 0 ? 0 : v;

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => i.due <= now + Eps).OrderBy(i => i.due).ToList())
            {
                if (invokes.Remove(i) && !i.target.destroyed)
                {
                    Call(i.target, i.method, null);
                }
            }
        }

        // Each yield resumes the routine next frame; a destroyed owner ends it.
        private static void RunRoutines()
        {
            // The yielded value is never read. A routine that yields WaitForSeconds or another
            // coroutine still resumes on the next frame, unlike Unity, which waits for them.
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed)
                {
                    routines.Remove(r);
                }
                else if (frame > r.frame)
                {
                    Resume(r);
                }
            }
        }

        private static void Resume(Routine r)
        {
            r.frame = frame;
            try
            {
                if (r.routine.MoveNext())
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
            routines.Remove(r);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, routine = routine };
            routines.Add(r);
            Resume(r);
            return new Coroutine();
        }

        internal static void AddInvoke(MonoBehaviour target, string methodName, float delay)
        {
            MethodInfo m = Method(target.GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Invoke: " + target.GetType().Name + " has no method " + methodName + "()");
                return;
            }
            invokes.Add(new Invocation { target = target, method = m, due = now + delay });
        }

        // argc -1: a method with no parameter or one.
        internal static MethodInfo Method(Type type, string name, int argc)
        {
            if (!methods.TryGetValue((type, name, argc), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(AnyInstance))
                    {
                        int n = m.GetParameters().Length;
                        if (m.Name == name && !m.IsGenericMethodDefinition && (n == argc || (argc < 0 && n <= 1)))
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[(type, name, argc)] = found;
            }
            return found;
        }

        private static void Call(Component c, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        private static void Message(Component c, string name)
        {
            MethodInfo m = Method(c.GetType(), name, 0);
            if (m != null && !c.destroyed)
            {
                Call(c, m, null);
            }
        }

        private static void Message(Component c, string name, object arg)
        {
            MethodInfo m = Method(c.GetType(), name, 1);
            if (m != null && !c.destroyed)
            {
                Call(c, m, new[] { arg });
            }
        }

        internal static void Send(GameObject go, string name, object arg, int argc)
        {
            foreach (Component c in go.components.ToArray())
            {
                MethodInfo m = c.destroyed ? null : Method(c.GetType(), name, argc);
                if (m != null)
                {
                    Call(c, m, m.GetParameters().Length == 0 ? null : new[] { arg });
                }
            }
        }

        private static void Contact(GameObject to, GameObject other, bool collision)
        {
            if (!to || !other)
            {
                return;
            }
            string message = collision ? "OnCollisionEnter" : "OnTriggerEnter";
            Collider collider = other.GetComponent<Collider>();
            if (!collider)
            {
                Debug.LogWarning(other.name + " has no Collider, so " + to.name + " gets no " + message);
                return;
            }
            Send(to, message, collision ? new Collision(other, collider) : collider, 1);
        }

        internal static void RefreshEnabled(GameObject go)
        {
            if (go.asset || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                RefreshComponent(c);
            }
            foreach (Transform child in go.t.children.ToArray())
            {
                RefreshEnabled(child.go);
            }
        }

        internal static void RefreshComponent(Component c)
        {
            if (!c.awoken || c.destroyed || c.dying)
            {
                return;
            }
            bool want = IsLive(c);
            if (want != c.enableSent)
            {
                c.enableSent = want;
                Message(c, want ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!obj || obj.dying)
            {
                return;
            }
            // Destruction happens at once. OnDisable and OnDestroy run, and the object reads as
            // destroyed when this returns, where Unity's Destroy waits until after the current
            // frame's updates.
            switch (obj)
            {
                case GameObject go:
                    DestroyObject(go, false);
                    break;
                case Transform t:
                    Debug.LogError("A Transform cannot be destroyed; destroy its GameObject " + t.name);
                    break;
                case Component c:
                    c.dying = true;
                    Ending(c);
                    c.go.components.Remove(c);
                    c.destroyed = true;
                    Forget();
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyObject(GameObject go, bool evenAsset)
        {
            if (go.asset && !evenAsset)
            {
                Debug.LogError("Destroying assets is not permitted: " + go.name);
                return;
            }
            var tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
            {
                g.dying = true;
                g.components.ForEach(c => c.dying = true);
            }
            foreach (GameObject g in tree)
            {
                g.components.ForEach(Ending);
            }
            go.t.parentT?.children.Remove(go.t);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.RemoveAll(g => g.destroyed);
            Forget();
        }

        private static void Ending(Component c)
        {
            if (c.enableSent)
            {
                c.enableSent = false;
                Message(c, "OnDisable");
            }
            if (c.awoken)
            {
                Message(c, "OnDestroy");
            }
        }

        private static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.t.children)
            {
                Collect(child.go, tree);
            }
        }

        private static void Forget()
        {
            live.RemoveAll(c => c.destroyed);
            toAwake.RemoveAll(c => c.destroyed);
            toStart.RemoveAll(c => c.destroyed);
        }

        internal static bool HasScene(string name) => scenes.ContainsKey(name);

        // Every live root not kept by DontDestroyOnLoad is destroyed, then the scene is built.
        internal static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.t.parentT == null && !go.kept)
                {
                    DestroyObject(go, false);
                }
            }
            // The scene is built at once, inside this call. Unity's SceneManager.LoadScene
            // completes the load on the next frame, so the new scene's objects do not exist until
            // then.
            scenes[name]();
        }
    }
}
