// Stand-in for UnityEngine's object model and player loop (Object, GameObject, components,
// Transform, Time, coroutines, scenes): plain code that runs the game's scripts the way the engine
// calls them, not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (bool)b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object o) => Engine.destroyQueue.Add(o);

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool was = activeInHierarchy;
            if (!value) Engine.SendToHierarchy(this, "OnDisable");
            activeSelf = value;
            if (value && !was && activeInHierarchy && !Engine.loading) Engine.AwakeHierarchy(this);
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            Serializer.FillDefaults(c);
            if (!Engine.loading && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        internal Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => !(c as Object).destroyed);
        public T[] GetComponents<T>() => components.OfType<T>().Where(c => !(c as Object).destroyed).ToArray();
        public bool CompareTag(string t) => tag == t;

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public static GameObject FindGameObjectWithTag(string t) =>
            Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == t);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);

        public T GetComponentInChildren<T>() =>
            Engine.Hierarchy(gameObject).Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.Step(c);
            return c;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            var o = new T();
            Serializer.FillDefaults(o);
            return o;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int resumeFrame;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            position = pos;
            rotation = rot;
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parent == null ? localPos : parent.TransformPoint(localPos);
            set => localPos = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRot : parent.rotation * localRot;
            set => localRot = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * p;
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
        public void Rotate(float x, float y, float z) => localRot = localRot * Quaternion.Euler(x, y, z);
    }

    public static class Time
    {
        public const float frameStep = 0.02f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>The host's side of the engine: it runs frames and resets the engine between runs.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading, inFrame;
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs one frame: time, physics, agents, scripts, coroutines, late scripts, rendering.</summary>
        public static void RunFrame()
        {
            inFrame = true;
            Time.frameCount++;
            // Each frame advances by a fixed 0.02 seconds times timeScale, so elapsed time depends
            // only on the number of frames run; in Unity deltaTime is the measured frame time. For
            // example, 50 frames at timeScale 1 advance Time.time by 1.
            Time.deltaTime = Time.frameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Physics.Step();
            foreach (var agent in Live<AI.NavMeshAgent>()) agent.Move();
            foreach (var b in Live<Behaviour>().Where(b => !b.started).ToList())
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in Live<Behaviour>().Where(b => b.started)) SendIfLive(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (Time.frameCount >= c.resumeFrame && Time.time >= c.resumeAt) Step(c);
            }
            foreach (var b in Live<Behaviour>().Where(b => b.started)) SendIfLive(b, "LateUpdate");
            foreach (var cam in Live<Camera>()) cam.Render();
            inFrame = false;
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Destroys every object and puts time, input and saved settings back to a fresh start.</summary>
        public static void Reset()
        {
            Clear();
            destroyQueue.Clear();
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            PlayerPrefs.DeleteAll();
            AudioListener.pause = false;
            Application.isQuitting = false;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        internal static List<T> Live<T>() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>())
                .Where(c => !(c as Object).destroyed && (!(c is Behaviour b) || (b.enabled && b.awoken))).ToList();

        private static void SendIfLive(Behaviour b, string message)
        {
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, message);
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject g) =>
            new[] { g }.Concat(g.transform.children.SelectMany(t => Hierarchy(t.gameObject)));

        internal static void Step(Coroutine c)
        {
            coroutines.Remove(c);
            if (!c.routine.MoveNext()) return;
            // Only WaitForSeconds delays past the next frame. Any other yielded value, including a
            // nested Coroutine or IEnumerator, resumes the routine on the next frame, while Unity
            // waits for the nested routine to finish.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            c.resumeFrame = Time.frameCount + 1;
            coroutines.Add(c);
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.awoken) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && !b.destroyed) Send(b, "OnEnable");
        }

        internal static void AwakeHierarchy(GameObject g)
        {
            foreach (var c in Hierarchy(g).Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList())
            {
                if (c is Behaviour b && b.awoken) { if (b.enabled) Send(b, "OnEnable"); }
                else Wake(c);
            }
        }

        internal static void SendToHierarchy(GameObject g, string message)
        {
            foreach (var c in Hierarchy(g).Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Behaviour>().ToList())
                if (c.awoken && c.enabled) Send(c, message);
        }

        private static MethodInfo Find(Component c, string message, int argc)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == argc);
                messages[key] = m;
            }
            return m;
        }

        internal static bool Has(Component c, string message, int argc) => Find(c, message, argc) != null;

        internal static void Send(Component c, string message, params object[] args)
        {
            try
            {
                Find(c, message, args.Length)?.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void SendToObject(GameObject g, string message, object arg)
        {
            foreach (var c in g.components.ToList())
                if (!(c is Behaviour b) || b.enabled) Send(c, message, arg);
        }

        private static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) SendToHierarchy(g, "OnDisable");
                g.transform.parent?.children.Remove(g.transform);
                foreach (var h in Hierarchy(g).ToList())
                {
                    foreach (var c in h.components) c.destroyed = true;
                    h.destroyed = true;
                    objects.Remove(h);
                }
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.awoken && b.enabled && c.gameObject.activeInHierarchy) Send(c, "OnDisable");
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        private static void Clear()
        {
            foreach (var g in objects.ToList()) DestroyNow(g);
            coroutines.Clear();
        }

        internal static void Load(Action build)
        {
            Clear();
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (var c in objects.SelectMany(g => g.components).ToList())
                if (c.gameObject.activeInHierarchy) Wake(c);
        }
    }

    /// <summary>Gives new components and assets the empty values Unity's serializer would.</summary>
    internal static class Serializer
    {
        internal static void FillDefaults(object o, int depth = 0)
        {
            // Filling stops below four levels of nesting, whereas Unity's serializer goes to a
            // depth of ten.
            if (depth > 3) return;
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(o) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    Type ft = f.FieldType;
                    object value = null;
                    if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (typeof(Events.UnityEventBase).IsAssignableFrom(ft) || ft == typeof(AnimationCurve)
                        || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        || (ft.IsClass && (ft.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(ft) && ft != typeof(string)))
                        value = ft == typeof(AnimationCurve) ? new AnimationCurve() : Activator.CreateInstance(ft);
                    if (value == null) continue;
                    FillDefaults(value, depth + 1);
                    f.SetValue(o, value);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string current, pending;

        /// <summary>Host call: the code that builds the named scene's objects.</summary>
        public static void Register(string name, Action build) => builders[name] = build;

        /// <summary>
        /// The index is ignored, and the scene returned is always the current one.
        /// </summary>
        public static Scene GetSceneAt(int index) => new Scene { name = current };

        /// <summary>Loads at the end of the running frame, or at once when no frame is running.</summary>
        public static void LoadScene(string name)
        {
            pending = name;
            if (!Engine.inFrame) LoadPending();
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            current = pending;
            pending = null;
            // An unregistered name throws a KeyNotFoundException from the dictionary lookup; Unity
            // instead logs an error that the scene cannot be loaded.
            Engine.Load(builders[current]);
        }
    }
}
