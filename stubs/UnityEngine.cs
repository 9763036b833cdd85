// Stand-in for the Unity engine (UnityEngine): plain objects, components and transforms; life cycle and input driven by EngineHost; raycasts, but no other physics and no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;
        internal bool dying;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            return la && lb ? ReferenceEquals(a, b) : la == lb;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => EngineHost.Destroy(obj);
        public static Object Instantiate(Object original) => Clone(original);

        /// <summary>
        /// Marks the owning GameObject whether or not it is a root; Unity honours DontDestroyOnLoad
        /// only for root GameObjects.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                go.kept = true;
            }
        }

        private static Object Clone(Object original)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null or destroyed.");
            }
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (ReferenceEquals(root, null))
            {
                return (Object)original.MemberwiseClone();
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(root, null, map);
            clone.name = root.name + "(Clone)";
            clone.t.localPos = root.t.position;
            clone.t.localEuler = root.t.WorldEuler;
            foreach (object o in map.Values)
            {
                if (o is Component c && !(c is Transform))
                {
                    RemapFields(c, map);
                }
            }
            return original is Component ? (Object)map[original] : clone;
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = (GameObject)src.MemberwiseClone();
            map[src] = go;
            go.asset = false;
            go.kept = false;
            go.components = new List<Component>();
            foreach (Component c in src.components)
            {
                var copy = (Component)c.MemberwiseClone();
                copy.go = go;
                copy.awoken = copy.started = copy.enableSent = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            go.t = (Transform)map[src.t];
            go.t.parentT = parent;
            go.t.children = new List<Transform>();
            parent?.children.Add(go.t);
            EngineHost.Register(go);
            foreach (Transform child in src.t.children)
            {
                CloneTree(child.go, go.t, map);
            }
            return go;
        }

        private static void RemapFields(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    object mapped = Remap(value, map);
                    if (!ReferenceEquals(value, mapped))
                    {
                        f.SetValue(c, mapped);
                    }
                }
            }
        }

        // References into the cloned tree point at the copies; arrays, lists and dictionaries are copied, not shared.
        private static object Remap(object value, Dictionary<object, object> map)
        {
            Type type = value?.GetType();
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object copy) ? copy : o;
                case Array array when array.Rank == 1:
                    var arrayCopy = (Array)array.Clone();
                    if (!type.GetElementType().IsValueType)
                    {
                        for (int i = 0; i < arrayCopy.Length; i++)
                        {
                            arrayCopy.SetValue(Remap(arrayCopy.GetValue(i), map), i);
                        }
                    }
                    return arrayCopy;
                case IList list when type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(type);
                    foreach (object item in list)
                    {
                        listCopy.Add(Remap(item, map));
                    }
                    return listCopy;
                case IDictionary dict when type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>):
                    var dictCopy = (IDictionary)Activator.CreateInstance(type);
                    foreach (DictionaryEntry e in dict)
                    {
                        dictCopy[e.Key] = Remap(e.Value, map);
                    }
                    return dictCopy;
                default:
                    return value;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform t;
        internal bool kept;
        internal bool asset;

        public GameObject(string name)
        {
            this.name = name;
            // Every new GameObject gets a RectTransform here, where Unity gives new
            // GameObject(name) a plain Transform.
            t = new RectTransform { go = this };
            components.Add(t);
            EngineHost.Register(this);
        }

        public Transform transform => t;
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (t.parentT == null || t.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                EngineHost.RefreshEnabled(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            if (!asset)
            {
                EngineHost.Register(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T item)
                {
                    found.Add(item);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Walks the children depth first whatever their active state; Unity's overload without
        /// includeInactive skips inactive GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < t.children.Count; i++)
            {
                found = t.children[i].go.GetComponentInChildren<T>();
            }
            return found;
        }

        public void SendMessage(string methodName, object value = null) => EngineHost.Send(this, methodName, value, -1);

        public static GameObject Find(string name) => EngineHost.Find(name);
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        public GameObject gameObject => go;
        public Transform transform => go.t;

        public override string name
        {
            get => go != null ? go.name : base.name;
            set => go.name = value;
        }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    // World position = parent's world position + local position; world angles likewise (parent rotation and scale are ignored).
    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Vector3 localEuler;
        internal Vector3 scale = Vector3.one;
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();

        internal Vector3 WorldEuler => parentT == null ? localEuler : parentT.WorldEuler + localEuler;
        private Vector3 ParentPosition => parentT == null ? Vector3.zero : parentT.position;
        private Vector3 ParentEuler => parentT == null ? Vector3.zero : parentT.WorldEuler;

        /// <summary>
        /// Write-only in this stub; Unity's parent property can also be read.
        /// </summary>
        public Transform parent
        {
            set => SetParent(value);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (Transform a = p; a != null; a = a.parentT)
            {
                if (ReferenceEquals(a, this))
                {
                    return;
                }
            }
            Vector3 pos = position, euler = WorldEuler;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                localEuler = euler - ParentEuler;
            }
            EngineHost.RefreshEnabled(go);
        }

        public Vector3 position
        {
            get => ParentPosition + localPos;
            set => localPos = value - ParentPosition;
        }

        public Vector3 localPosition
        {
            get => localPos;
            set => localPos = value;
        }

        public Vector3 eulerAngles
        {
            get => Mathf.Wrap(WorldEuler);
            set => localEuler = value - ParentEuler;
        }

        public Vector3 localEulerAngles
        {
            get => Mathf.Wrap(localEuler);
            set => localEuler = value;
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(WorldEuler);
            set => eulerAngles = value.eulerAngles;
        }

        public Vector3 localScale
        {
            get => scale;
            set => scale = value;
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set
            {
                float m = value.magnitude;
                if (m < 1e-6f)
                {
                    return;
                }
                float pitch = -(float)Math.Asin(Mathf.Clamp(value.y / m, -1f, 1f));
                float yaw = (float)Math.Atan2(value.x, value.z);
                eulerAngles = new Vector3(pitch * Mathf.Rad2Deg, yaw * Mathf.Rad2Deg, 0f);
            }
        }
    }

    // anchoredPosition is the local position's x and y.
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPos.x, localPos.y);
            set => localPos = new Vector3(value.x, value.y, localPos.z);
        }
    }

    /// <summary>
    /// Has no enabled property, unlike Unity's Behaviour.
    /// </summary>
    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time);
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);
    }

    // Raycasts see boxes and spheres at their transform's position and scale, unrotated.
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual float RayDistance(Ray ray) => float.PositiveInfinity;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override float RayDistance(Ray ray)
        {
            Vector3 o = ray.origin - transform.position, d = ray.direction, s = transform.localScale;
            float near = 0f, far = float.PositiveInfinity;
            Slab(o.x, d.x, size.x * s.x, ref near, ref far);
            Slab(o.y, d.y, size.y * s.y, ref near, ref far);
            Slab(o.z, d.z, size.z * s.z, ref near, ref far);
            return near <= far ? near : float.PositiveInfinity;
        }

        private static void Slab(float origin, float direction, float size, ref float near, ref float far)
        {
            float half = Math.Abs(size) / 2f;
            if (Math.Abs(direction) < 1e-6f)
            {
                near = Math.Abs(origin) <= half ? near : float.PositiveInfinity;
                return;
            }
            float a = (-half - origin) / direction, b = (half - origin) / direction;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal override float RayDistance(Ray ray)
        {
            Vector3 c = transform.position - ray.origin, d = ray.direction, s = transform.localScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            float along = Vector3.Dot(c, d), gap = r * r - (c.sqrMagnitude - along * along);
            float half = gap < 0f ? -1f : (float)Math.Sqrt(gap);
            return half < 0f || along + half < 0f ? float.PositiveInfinity : Math.Max(0f, along - half);
        }
    }

    public class WheelCollider : Collider
    {
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }

        /// <summary>
        /// Gives the collider's own transform; Unity's reports the simulated wheel pose, with
        /// suspension travel and spin.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
    }

    // Moved by EngineHost each frame: position by velocity, angles by angularVelocity (rad/s); no gravity or collisions.
    public class Rigidbody : Component
    {
        private bool kinematic;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        // A body made kinematic loses its velocity.
        public bool isKinematic
        {
            get => kinematic;
            set
            {
                kinematic = value;
                if (value)
                {
                    velocity = angularVelocity = Vector3.zero;
                }
            }
        }

        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public Vector3 centerOfMass { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public void AddForce(Vector3 force) => velocity += force * EngineHost.Step / mass;
    }

    // Orthographic, looking along +x from its position, 100 pixels a world unit, the screen centre on the camera.
    public class Camera : Behaviour
    {
        private const float PixelsPerUnit = 100f;

        /// <summary>
        /// Returns the first live camera, without the MainCamera tag check that Unity makes.
        /// </summary>
        public static Camera main => EngineHost.FirstLive<Camera>();

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (p.z - c.z) * PixelsPerUnit, Screen.height / 2f + (p.y - c.y) * PixelsPerUnit, p.x - c.x);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + s.z, c.y + (s.y - Screen.height / 2f) / PixelsPerUnit, c.z + (s.x - Screen.width / 2f) / PixelsPerUnit);
        }

        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), Vector3.right);
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying is never cleared; in Unity a non-looping system stops once its particles are
        /// done.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class LineRenderer : Component
    {
        private Vector3[] positions = new Vector3[0];

        public Material material { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    // Geometry only; nothing is rendered, so there are no normals to compute.
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public int vertexCount => vertices.Length;

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }

        public void RecalculateNormals()
        {
        }
    }

    public class Material : Object
    {
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
    }

    // Nothing is rendered, so ReadPixels and Apply have nothing to copy.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // Only the width is kept; height, format and the mipChain flag are ignored, where
            // Unity's Texture2D keeps them.
            this.width = width;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public class Collision
    {
        internal Collision(GameObject other, Collider collider)
        {
            gameObject = other;
            this.collider = collider;
        }

        public GameObject gameObject { get; }
        public Collider collider { get; }
    }

    public static class Physics
    {
        // The nearest enabled collider of a live object along the ray, triggers included.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.PositiveInfinity;
            foreach (Collider c in EngineHost.Live<Collider>().Where(c => c.enabled))
            {
                // A ray that starts inside a box or sphere hits it at distance zero here, whereas
                // Unity's raycasts do not report colliders that contain the origin.
                float distance = c.RayDistance(ray);
                if (distance < nearest)
                {
                    nearest = distance;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public sealed class Coroutine
    {
    }

    public sealed class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is discarded; Unity's attribute keeps it in its header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    // Fed by EngineHost.Press/Move/Release; the down and up flags last until the end of the next frame.
    public static class Input
    {
        internal static bool down;
        internal static bool up;
        internal static bool held;

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here with a fixed 1080 by 1920 default; Unity's Screen.width and Screen.height
        /// are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    // Strings in memory; read from EngineHost.PrefsPath by EngineHost.Start, written there by Save and at quit.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => values[key] = value ?? "";
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();

        public static void Save()
        {
            try
            {
                File.WriteAllText(EngineHost.PrefsPath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
            }
            catch (Exception e)
            {
                Debug.LogError("PlayerPrefs not saved: " + e.Message);
            }
        }

        internal static void Load(string path)
        {
            values = new Dictionary<string, string>();
            if (!File.Exists(path))
            {
                return;
            }
            try
            {
                values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? values;
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs file " + path + " unreadable: " + e.Message);
            }
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => EngineHost.Asset(path);

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(TextAsset))
            {
                return Load(path) as T;
            }
            // Only a .json file under a Resources folder beside the executable loads as a
            // TextAsset; Unity also loads .txt and other text assets built into the player.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T : null;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
    }
}
