// Stand-in for the Unity player (not rebuilt): the frame loop, the scripts' messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable), coroutines, Instantiate and Destroy, the
// registered scenes and prefabs (Resources, SceneManager), and the typed input the start hands in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static List<GameObject> _objects = new List<GameObject>();
        static List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static List<Routine> _routines = new List<Routine>();
        static List<Object> _pendingDestroy = new List<Object>();
        static Dictionary<int, Action> _scenes = new Dictionary<int, Action>();
        internal static Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        internal static bool _prefabMode;
        static int _suspend;
        static List<MonoBehaviour> _suspended = new List<MonoBehaviour>();
        static int _pendingScene = -1;
        static List<Action> _later = new List<Action>();
        internal static float _time;
        static int _frame, _tick;
        internal static HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

        /// <summary>Set by Application.Quit; the start ends its run.</summary>
        public static bool quit;

        public static void RegisterScene(int index, Action build)
        {
            _scenes[index] = build;
        }

        /// <summary>
        /// Builds a prefab: the objects made inside build stay out of the scene until instantiated.
        /// </summary>
        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            _prefabMode = true;
            try
            {
                GameObject prefab = build();
                if (path != null) _prefabs[path] = prefab;
                return prefab;
            }
            finally
            {
                _prefabMode = false;
            }
        }

        public static void PressKey(KeyCode key)
        {
            _keysDown.Add(key);
        }

        public static void SetMouse(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
        }

        public static IEnumerable<GameObject> Objects
        {
            get { return _objects.ToArray(); }
        }

        internal static void Register(MonoBehaviour mb)
        {
            _behaviours.Add(mb);
            if (_suspend > 0) _suspended.Add(mb);
            else if (mb.gameObject.activeInHierarchy) Enable(mb);
        }

        static Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo m;
            if (!_messages.TryGetValue((mb.GetType(), message), out m))
            {
                m = mb.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                _messages[(mb.GetType(), message)] = m;
            }
            if (m == null) return;
            try
            {
                m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static void Enable(MonoBehaviour mb)
        {
            if (!mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake");
            }
            // OnEnable also goes to a script whose enabled flag is false, whereas Unity calls
            // OnEnable only for enabled scripts and Awake for both.
            if (!mb._destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (!go._inScene || _suspend > 0) return;
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            Collect(go, list);
            foreach (MonoBehaviour mb in list)
            {
                if (mb._destroyed) continue;
                if (nowActive) Enable(mb);
                else
                {
                    // OnDisable likewise reaches scripts that are already disabled, which Unity
                    // would skip.
                    Call(mb, "OnDisable");
                    _routines.RemoveAll(r => r.owner == mb);
                }
            }
        }

        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            foreach (Component c in go._components)
            {
                if (c is MonoBehaviour mb) list.Add(mb);
            }
            foreach (Transform child in go.transform._children)
            {
                if (child.gameObject._active) Collect(child.gameObject, list);
            }
        }

        static void EnableSuspended()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>(_suspended);
            _suspended.Clear();
            foreach (MonoBehaviour mb in list)
            {
                if (!mb._destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
            }
        }

        /// <summary>
        /// Copies a whole hierarchy: each component's fields are copied (a script's public ones, as
        /// Unity serializes them), and references into the original point at the copies.
        /// </summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            _suspend++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                }
            }
            finally
            {
                _suspend--;
            }
            if (_suspend == 0) EnableSuspended();
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy._active = source._active;
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            map[from] = to;
            // The clone is a root object, so for an original that has a parent its local values
            // become the clone's world values here, whereas Unity's clone keeps the original's
            // world position and rotation.
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localRotation = from.localRotation;
            ((RectTransform)to).sizeDelta = ((RectTransform)from).sizeDelta;
            for (int i = 1; i < source._components.Count; i++)
            {
                map[source._components[i]] = copy.AddComponent(source._components[i].GetType());
            }
            foreach (Transform child in from._children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform._parent = to;
                to._children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (to is Behaviour behaviour) behaviour._enabled = ((Behaviour)from)._enabled;
            bool isEngine = from.GetType().Assembly == typeof(Player).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields marked SerializeField stay unset on the copy in this stub,
                    // though Unity copies them; a public List or plain class instance ends up
                    // shared by both objects rather than copied as Unity would.
                    if (!isEngine && !f.IsPublic) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj != null) _pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                // Only OnDisable is sent here; Unity follows it with OnDestroy for each destroyed
                // script.
                if (go.activeInHierarchy) ActivationChanged(go, false);
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                MarkDestroyed(go);
            }
            else
            {
                // A component destroyed on its own gets neither OnDisable nor OnDestroy here,
                // whereas Unity sends it both.
                Component c = (Component)obj;
                c._destroyed = true;
                c.gameObject._components.Remove(c);
                if (c is MonoBehaviour mb) Forget(mb);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go._destroyed = true;
            _objects.Remove(go);
            foreach (Component c in go._components)
            {
                c._destroyed = true;
                if (c is MonoBehaviour mb) Forget(mb);
            }
            foreach (Transform child in go.transform._children.ToArray()) MarkDestroyed(child.gameObject);
        }

        static void Forget(MonoBehaviour mb)
        {
            _behaviours.Remove(mb);
            _routines.RemoveAll(r => r.owner == mb);
        }

        /// <summary>Runs the action at the start of the next frame, as a plug-in's callback.</summary>
        internal static void Later(Action action)
        {
            _later.Add(action);
        }

        internal static void LoadScene(int index)
        {
            _pendingScene = index;
        }

        static void BuildScene(int index)
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (go.transform._parent == null && !go._keep && !go._destroyed) DestroyNow(go);
            }
            _suspend++;
            try
            {
                // An index with no registered scene throws KeyNotFoundException here, whereas
                // Unity logs an error and loads nothing.
                _scenes[index]();
            }
            finally
            {
                _suspend--;
            }
            EnableSuspended();
        }

        /// <summary>
        /// Runs one frame: Start where due, Update, the coroutines, LateUpdate, then the coroutines
        /// that wait for the end of the frame, pending Destroys and a pending scene load.
        /// </summary>
        public static void Frame()
        {
            _frame++;
            if (_pendingScene >= 0)
            {
                int index = _pendingScene;
                _pendingScene = -1;
                BuildScene(index);
            }
            Action[] later = _later.ToArray();
            _later.Clear();
            foreach (Action action in later) action();
            bool started = true;
            while (started)
            {
                started = false;
                foreach (MonoBehaviour mb in _behaviours.ToArray())
                {
                    if (!mb._started && IsLive(mb) && mb._awoken)
                    {
                        mb._started = true;
                        started = true;
                        Call(mb, "Start");
                    }
                }
            }
            Each("Update");
            RunRoutines(false);
            Each("LateUpdate");
            RunRoutines(true);
            foreach (Object obj in _pendingDestroy.ToArray()) DestroyNow(obj);
            _pendingDestroy.Clear();
            _keysDown.Clear();
            _time += Time.deltaTime;
            if (_pendingScene >= 0)
            {
                int index = _pendingScene;
                _pendingScene = -1;
                BuildScene(index);
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !quit; i++) Frame();
        }

        static bool IsLive(MonoBehaviour mb)
        {
            return !mb._destroyed && mb._enabled && mb.gameObject.activeInHierarchy;
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb._started && IsLive(mb)) Call(mb, message);
            }
        }

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float resumeAt;
            public bool endOfFrame;
            public int frame, tick;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { owner = owner };
            r.stack.Push(routine);
            if (Advance(r)) _routines.Add(r);
            return new Coroutine();
        }

        /// <summary>Runs the routine to its next wait; false once it has ended.</summary>
        static bool Advance(Routine r)
        {
            r.endOfFrame = false;
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                if (!top.MoveNext())
                {
                    r.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                // A yielded Coroutine, as StartCoroutine returns, waits just one frame here,
                // whereas Unity waits until that coroutine has ended.
                if (current is WaitForSeconds wait) r.resumeAt = _time + wait.seconds;
                else r.resumeAt = 0;
                r.endOfFrame = current is WaitForEndOfFrame;
                r.frame = _frame;
                r.tick = _tick;
                return true;
            }
            return false;
        }

        static void RunRoutines(bool endOfFrame)
        {
            _tick++;
            foreach (Routine r in _routines.ToArray())
            {
                if (!_routines.Contains(r) || r.endOfFrame != endOfFrame) continue;
                if (r.owner._destroyed || !r.owner.gameObject.activeInHierarchy)
                {
                    _routines.Remove(r);
                    continue;
                }
                if (endOfFrame ? r.tick >= _tick : r.frame >= _frame || _time + 1e-4f < r.resumeAt) continue;
                if (!Advance(r)) _routines.Remove(r);
            }
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            GameObject prefab;
            return Player._prefabs.TryGetValue(path, out prefab) ? prefab : null;
        }

        /// <summary>
        /// A registered prefab, or a blank placeholder for a sprite or a sound.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (Load(path) is T found) return found;
            // Any path gives a placeholder here, even one with no asset behind it, where Unity
            // would return null.
            if (typeof(T) == typeof(Sprite) || typeof(T) == typeof(AudioClip))
            {
                T blank = (T)Activator.CreateInstance(typeof(T));
                blank.name = path;
                return blank;
            }
            return null;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return Player._keysDown.Contains(key);
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            // Fixed at a sixtieth of a second, unlike Unity, whose deltaTime is the measured
            // length of the last frame.
            get { return 1f / 60f; }
        }

        public static float time
        {
            get { return Player._time; }
        }
    }

    public class Camera
    {
        /// <summary>
        /// Always the same camera and never null here, whereas Unity returns the first enabled
        /// camera tagged MainCamera, or null if there is none.
        /// </summary>
        public static Camera main { get; } = new Camera();

        /// <summary>A screen point is the world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    /// <summary>
    /// The underlying values of these names are not those of Unity's KeyCode.
    /// </summary>
    public enum KeyCode
    {
        Escape,
        P,
        T,
        X,
        Y
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame, destroys all but DontDestroyOnLoad objects and builds the scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Player.LoadScene(sceneBuildIndex);
        }
    }
}
