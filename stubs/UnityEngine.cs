// Stand-in for the Unity engine's core, not Unity itself: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform (every Transform is a RectTransform), coroutines, Resources,
// SceneManager and a player loop that the host's part drives, one frame at a time with a fixed
// time step. Scenes and prefabs are engine assets: the host's part registers builders for them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) { PlayerLoop.destroyQueue.Add(obj); }

        public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }

        /// <summary>Builds a fresh copy of a prefab that Resources.Load returned.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject prefab = original as GameObject;
            // Only a prefab that Resources.Load returned has a builder, so any other original,
            // such as a scene object or a component, fails here. Unity's Instantiate copies any
            // object, scene objects and components included.
            GameObject copy = prefab.builder();
            copy.name = prefab.name + "(Clone)";
            return copy as T;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Func<GameObject> builder;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            PlayerLoop.objects.Add(this);
        }

        /// <summary>A prefab: a template outside the scene that Instantiate builds copies of.</summary>
        internal GameObject(string name, Func<GameObject> builder)
        {
            this.name = name;
            this.builder = builder;
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            // Activation wakes the tree, but Unity also calls OnEnable when an object is activated
            // and OnDisable when it is deactivated; this stub calls neither.
            active = value;
            if (activeInHierarchy)
            {
                PlayerLoop.AwakeTree(transform);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = Activator.CreateInstance<T>();
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                PlayerLoop.behaviours.Add(b);
                if (activeInHierarchy)
                {
                    // Unity follows Awake with OnEnable on an active object; no OnEnable is called
                    // here.
                    PlayerLoop.Awake(b);
                }
            }
            return c;
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.objects)
            {
                // Only the object's own name is compared. A path such as "Canvas/Button", which
                // Unity's Find resolves through the hierarchy, matches here only an object that
                // bears that whole string as its name.
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>Calls the method of that name, with one argument, on every script of the object.</summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = PlayerLoop.FindMethod(c.GetType(), methodName, 1);
                if (m != null && c is MonoBehaviour)
                {
                    received = true;
                    m.Invoke(c, new object[] { value });
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it calls no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            PlayerLoop.routines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine) { routine.done = true; }
    }

    /// <summary>Positions are relative to the parent's centre and add up the parent chain.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public void SetParent(Transform p)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            // The local position and rotation are kept, so the world position moves with the new
            // parent. Unity's one-argument SetParent and its parent setter keep the world position
            // instead.
            parentTransform = p;
            if (p != null)
            {
                p.children.Add(this);
                if (gameObject.activeInHierarchy)
                {
                    PlayerLoop.AwakeTree(this);
                }
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                return;
            }
            List<Transform> siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(Math.Min(index, siblings.Count), this);
        }

        public Vector3 position
        {
            // Only the parents' positions add up; their rotation and scale are not applied,
            // whereas Unity transforms localPosition through them. Example: a child at local (10,
            // 0, 0) under a parent at (5, 0, 0) turned 90° about z lies at (15, 0, 0) here and at
            // (5, 10, 0) in Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
            {
                localRotation = localRotation * Quaternion.Euler(eulers);
            }
            else
            {
                rotation = Quaternion.Euler(eulers) * rotation;
            }
        }

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
    }

    /// <summary>anchoredPosition, anchoredPosition3D and localPosition are one value; sizeDelta is the size.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 offsetMax;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// A running coroutine. A nested IEnumerator runs to its end before its caller goes on; null waits
    /// a frame, WaitForSeconds game time, WaitForEndOfFrame the frame's end and a WWW its download.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        int waitFrame;
        float waitUntil;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (wait is WaitForSeconds) return Time.time >= waitUntil - 1e-4f;
            if (wait is WWW www) return www.isDone;
            return !(wait is WaitForEndOfFrame) && Time.frameCount > waitFrame;
        }

        internal void Step()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = top.Current;
                waitFrame = Time.frameCount;
                waitUntil = wait is WaitForSeconds w ? Time.time + w.seconds : 0f;
                return;
            }
            done = true;
        }
    }

    /// <summary>
    /// The player loop. A frame: Start for new scripts, the host's action (messages, pointer
    /// events), Update, coroutines, then at the frame's end WaitForEndOfFrame, destruction and a
    /// pending scene load.
    /// </summary>
    public static class PlayerLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static string sceneToLoad;
        /// <summary>True while the frame's WaitForEndOfFrame routines run, when the screen may be read.</summary>
        internal static bool frameEnd;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                DestroyNow(go);
            }
            routines.Clear();
            destroyQueue.Clear();
            sceneToLoad = null;
            Time.frameCount = 0;
            Input.Reset();
            AndroidJavaObject.sent.Clear();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Frame(Action hostAction = null)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.awoken && !b.started && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            if (hostAction != null)
            {
                Guard(hostAction);
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Live(b))
                {
                    Call(b, "Update");
                }
            }
            RunRoutines(false);
            frameEnd = true;
            RunRoutines(true);
            frameEnd = false;
            foreach (Object o in destroyQueue.ToArray())
            {
                DestroyNow(o);
            }
            destroyQueue.Clear();
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                foreach (GameObject go in objects.ToArray())
                {
                    DestroyNow(go);
                }
                Guard(SceneManagement.SceneManager.scenes[scene]);
            }
            Time.frameCount++;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done || c.owner.destroyed || (c.owner.gameObject != null && !c.owner.gameObject.activeInHierarchy))
                {
                    c.done = true;
                }
                else if (endOfFrame ? c.wait is WaitForEndOfFrame : c.Ready())
                {
                    c.Step();
                }
            }
            routines.RemoveAll(c => c.done);
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        /// <summary>A message method by name, private ones and those of base classes included.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == parameters)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[key] = found;
            }
            return found;
        }

        static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            if (m != null)
            {
                Guard(() =>
                {
                    object result = m.Invoke(b, null);
                    if (result is IEnumerator routine)
                    {
                        b.StartCoroutine(routine);
                    }
                });
            }
        }

        internal static void Awake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        internal static void AwakeTree(Transform t)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in t.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    Awake(b);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                AwakeTree(child);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                // A component is only marked destroyed. A script destroyed on its own gets no
                // OnDestroy here, though Unity calls it.
                obj.destroyed = true;
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            go.transform.parent = null;
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.awoken)
                    {
                        Call(b, "OnDestroy");
                    }
                    behaviours.Remove(b);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step of 1/30 s for every frame, so Time.time is frameCount / 30; for example, 90
        /// frames give 3 s. Unity's deltaTime varies from frame to frame.
        /// </summary>
        public const float deltaTime = 1f / 30f;
        public static int frameCount;
        public static float time { get { return frameCount * deltaTime; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
    }

    /// <summary>Prefabs are the builders that the host's part registers; an unknown name gives null.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();

        public static void Register(string name, Func<GameObject> builder) { prefabs[name] = builder; }

        public static Object Load(string path)
        {
            Func<GameObject> builder;
            // Each call wraps the builder in a new prefab object, so two loads of one name give
            // objects that == calls unequal. Unity returns the same loaded asset each time.
            return prefabs.TryGetValue(path, out builder) ? new GameObject(path, builder) : null;
        }

        /// <summary>
        /// Does nothing. Unity unloads the assets that nothing references and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are the builders that the host's part registers; a load happens at the frame's end.</summary>
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void Register(string path, Action builder) { scenes[path] = builder; }

        public static void LoadScene(string sceneName)
        {
            if (scenes.ContainsKey(sceneName))
            {
                PlayerLoop.sceneToLoad = sceneName;
            }
            else
            {
                Debug.LogError("Scene '" + sceneName + "' is not in the build");
            }
        }
    }
}
