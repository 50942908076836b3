// Stand-in for the Unity engine, not the engine itself: objects, components and the frame loop, written
// from what the game's scripts call, so that they run here. The host (example/) builds the scenes and
// drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public Object() { }
        public Object(string name) { this.name = name; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Engine.Clone(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.parent = parent;
            foreach (var script in map.Values.OfType<MonoBehaviour>())
                foreach (var field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (field.GetValue(script) is Object value && map.TryGetValue(value, out var cloned)) field.SetValue(script, cloned);
            Engine.Wake(copy);
            return (T)map[original];
        }

        // The scripts destroy only GameObjects.
        public static void Destroy(Object obj) => Destroy(obj, 0);
        /// <summary>
        /// Casts to GameObject, so a component passed here throws InvalidCastException in this
        /// stub. Unity's Destroy also removes a single component.
        /// </summary>
        public static void Destroy(Object obj, float t) => Engine.Destroy((GameObject)obj, t);

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new();
        internal bool active = true;

        // A new object belongs to the scene; Engine.Prefab takes it out.
        public GameObject(string name) : base(name)
        {
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Deactivating sends no OnDisable in this stub, unlike Unity, which calls it on the
        /// object's enabled scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) Engine.Wake(this);
        }

        /// <summary>
        /// No Awake or OnEnable is sent when a script is added in this stub. They come with the
        /// scene load or SetActive, whereas Unity calls Awake at once on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// A tag that no object has gives null in this stub, unlike Unity, which throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live<Transform>().FirstOrDefault(t => t.gameObject.tag == tag)?.gameObject;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        /// <summary>
        /// Kept per object and not relative to the parent, so moving a parent leaves its children
        /// in place, unlike Unity's world position.
        /// </summary>
        public Vector3 position;
        Transform up;
        internal readonly List<Transform> children = new();

        public Transform parent
        {
            get => up;
            set { up?.children.Remove(this); up = value; value?.children.Add(this); }
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.awake = copy.started = false;
            return copy;
        }

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Job { owner = this, routine = routine });

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.jobs.Add(new Engine.Job { owner = this, method = methodName, due = Engine.Now + time, rate = repeatRate });
    }

    // The host's side: scenes, the frame loop, taps and what the game prints.
    public static class Engine
    {
        public const float Step = 0.02f;
        public static double Now { get; private set; }
        public static int Scene { get; private set; }
        public static Action<string> Log = Console.WriteLine;
        public static readonly Dictionary<int, Action> Scenes = new();
        public static readonly List<GameObject> Objects = new();

        internal class Job { public MonoBehaviour owner; public string method; public IEnumerator routine; public double due; public float rate; }
        internal static readonly List<Job> jobs = new();
        internal static int? pending;
        static readonly Dictionary<GameObject, double> dying = new();
        static HashSet<(Collider2D, Collider2D)> touching = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        static bool fire;

        public static GameObject Prefab(GameObject prefab) { Remove(prefab); return prefab; }

        public static void Run(float seconds)
        {
            for (var end = Now + seconds - 1e-6; Now < end;) Frame();
        }

        // A click on the object's scripts, and Fire1 down for the next frame.
        public static void Tap(GameObject target)
        {
            fire = true;
            if (target == null || !target.activeInHierarchy) return;
            foreach (var handler in target.components.OfType<IPointerClickHandler>().ToList())
                try { handler.OnPointerClick(new PointerEventData()); }
                catch (Exception e) { Report((MonoBehaviour)handler, e); }
        }

        public static void Frame()
        {
            Now += Step;
            Input.down = fire;
            fire = false;
            StartAll();
            // Exactly one FixedUpdate per frame here, and every frame is 0.02 s. Unity's frames
            // vary, and FixedUpdate may run zero or several times in one.
            Broadcast("FixedUpdate");
            Physics();
            Broadcast("Update");
            foreach (var job in jobs.ToList())
            {
                if (job.due > Now + 1e-6 || !jobs.Contains(job) || !job.owner.gameObject.activeInHierarchy) continue;
                if (job.routine != null) Resume(job);
                else { job.due += job.rate; Send(job.owner, job.method); }
            }
            foreach (var (gone, due) in dying.ToList())
                if (due <= Now + 1e-6) { Remove(gone); gone.transform.parent = null; }
            Input.down = false;
            if (pending is int scene) Load(scene);
            StartAll();
        }

        // Start comes before an object's first Update; what a frame made or loaded starts at its end, before
        // the host's next tap.
        static void StartAll()
        {
            foreach (var script in Scripts())
                if (!script.started && script.gameObject.activeInHierarchy) { script.started = true; Send(script, "Start"); }
        }

        static void Load(int scene)
        {
            pending = null;
            Objects.Clear(); jobs.Clear(); dying.Clear(); touching.Clear();
            Scene = scene;
            Scenes[scene]();
            foreach (var root in Objects.Where(o => o.transform.parent == null).ToList()) Wake(root);
        }

        // The components of the active objects in the scene, in the order they were made.
        internal static List<T> Live<T>() => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        // Newer objects first, so that what a script changes in its Update shows in the UI in the same frame.
        static IEnumerable<MonoBehaviour> Scripts() => Enumerable.Reverse(Live<MonoBehaviour>());

        static void Broadcast(string message)
        {
            foreach (var script in Scripts())
                if (script.started && script.gameObject.activeInHierarchy) Send(script, message);
        }

        // Velocities move positions; two boxes that start to overlap, one with a Rigidbody2D, trigger both.
        static void Physics()
        {
            // Every overlap that involves a Rigidbody2D sends OnTriggerEnter2D here. Unity sends
            // it only when one of the two colliders is a trigger.
            foreach (var body in Live<Rigidbody2D>())
            {
                var p = body.transform.position;
                body.transform.position = new Vector3(p.x + body.velocity.x * Step, p.y + body.velocity.y * Step, p.z);
            }
            var boxes = Live<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Collider2D a = boxes[i], b = boxes[j];
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (var script in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(script, "OnTriggerEnter2D", b);
                    foreach (var script in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(script, "OnTriggerEnter2D", a);
                }
            touching = now;
        }

        internal static void Send(MonoBehaviour script, string message, params object[] args)
        {
            var key = (script.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { method?.Invoke(script, args); }
            catch (TargetInvocationException e) { Report(script, e.InnerException); }
        }

        public static void Report(MonoBehaviour script, Exception e) =>
            Log($"exception in {script.GetType().Name}: {e.GetType().Name}: {e.Message}");

        internal static void Resume(Job job)
        {
            try
            {
                if (!job.routine.MoveNext()) { jobs.Remove(job); return; }
                job.due = Now + (job.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
                if (!jobs.Contains(job)) jobs.Add(job);
            }
            catch (Exception e) { jobs.Remove(job); Report(job.owner, e); }
        }

        // Awake once, then OnEnable, for the object and its children that are now active in the scene.
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy || !Objects.Contains(go)) return;
            foreach (var script in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!script.awake) { script.awake = true; Send(script, "Awake"); }
                Send(script, "OnEnable");
            }
            foreach (var child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.position = source.transform.position;
            foreach (var component in source.components.Skip(1))
            {
                var copy = component.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children) Clone(child.gameObject, map).transform.parent = go.transform;
            return go;
        }

        internal static void Destroy(GameObject go, float delay) =>
            dying[go] = Math.Min(dying.TryGetValue(go, out var due) ? due : double.MaxValue, Now + delay);

        // Out of the scene with its children, invokes and coroutines.
        static void Remove(GameObject go)
        {
            dying.Remove(go);
            if (!Objects.Remove(go)) return;
            jobs.RemoveAll(j => j.owner.gameObject == go);
            foreach (var child in go.transform.children.ToList()) Remove(child.gameObject);
        }
    }
}
