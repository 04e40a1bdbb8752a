// Stand-in for the Unity player loop: scenes, prefabs, frames, messages, coroutines, Instantiate and
// Destroy, plus the few hooks the example host needs. A plain replacement, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects_ = new List<GameObject>();
        private static readonly Dictionary<string, Action> scenes_ = new Dictionary<string, Action>();
        private static readonly List<Coroutine> coroutines_ = new List<Coroutine>();
        private static readonly List<Object> pendingDestroys_ = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods_ = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Queue<Action> mainThread_ = new Queue<Action>();
        internal static readonly Dictionary<string, Object> resources_ = new Dictionary<string, Object>();
        internal static bool building_;
        private static string pendingScene_;

        /// <summary>Where Debug.Log lines, scene changes and logged exceptions go.</summary>
        public static Action<string> Log = Console.WriteLine;

        public static int ExceptionCount { get; private set; }

        public static int FrameCount { get; private set; }

        /// <summary>Called after a scene is built, with its name.</summary>
        public static event Action<string> SceneLoaded;

        /// <summary>Drops every object, scene, prefab, resource and input: a fresh start.</summary>
        public static void Reset()
        {
            objects_.Clear();
            scenes_.Clear();
            coroutines_.Clear();
            pendingDestroys_.Clear();
            resources_.Clear();
            lock (mainThread_)
            {
                mainThread_.Clear();
            }
            pendingScene_ = null;
            building_ = false;
            ExceptionCount = 0;
            FrameCount = 0;
            SceneLoaded = null;
            Time.time_ = 0;
            Application.loadedLevelName = string.Empty;
            Input.ResetAll();
            Physics.ResetAll();
            Random.InitState(12345);
            QualitySettings.SetQualityLevel(2);
            RenderSettings.skybox = null;
            Advertisements.Advertisement.ResetAll();
            Networking.NetworkServer.Shutdown();
        }

        public static void RegisterScene(string name, Action builder)
        {
            scenes_[name] = builder;
        }

        public static void RegisterResource(string name, Object asset)
        {
            resources_[name] = asset;
        }

        /// <summary>Takes an object (and its children) out of the scene: a prefab, never found or updated.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (GameObject g in Tree(go))
            {
                g.isPrefab_ = true;
                objects_.Remove(g);
            }
            return go;
        }

        /// <summary>Builds the first scene.</summary>
        public static void Boot(string sceneName)
        {
            BuildScene(sceneName);
        }

        /// <summary>Runs an action on the main thread at the start of the next frame.</summary>
        public static void RunOnMainThread(Action action)
        {
            lock (mainThread_)
            {
                mainThread_.Enqueue(action);
            }
        }

        /// <summary>One frame: Start, Update, animators, coroutines, physics, destroys, a pending scene load.</summary>
        public static void Frame()
        {
            FrameCount++;
            // Game time here is the frame count times a fixed 0.02 s, so frame 50 reads exactly 1
            // s whatever the wall clock did; in Unity Time.time follows real elapsed time and
            // deltaTime varies from frame to frame.
            Time.time_ = FrameCount * (double)Time.deltaTime;
            while (true)
            {
                Action action;
                lock (mainThread_)
                {
                    if (mainThread_.Count == 0)
                    {
                        break;
                    }
                    action = mainThread_.Dequeue();
                }
                Guard(action);
            }
            List<MonoBehaviour> behaviours = LiveBehaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started_ && Alive(b))
                {
                    b.started_ = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in LiveBehaviours())
            {
                if (b.started_ && Alive(b))
                {
                    Call(b, "Update");
                }
            }
            Animator.StepAll();
            foreach (Coroutine c in coroutines_.ToList())
            {
                if (c.done_ || !Alive(c.owner_))
                {
                    c.done_ = true;
                    continue;
                }
                if ((c.waitFor_ != null && !c.waitFor_.done_) || FrameCount < c.resumeFrame_ || Time.time_ + 1e-6 < c.resumeTime_)
                {
                    continue;
                }
                Step(c);
            }
            coroutines_.RemoveAll(c => c.done_);
            Physics.Step();
            FlushDestroys();
            Input.EndFrame();
            if (pendingScene_ != null)
            {
                string scene = pendingScene_;
                pendingScene_ = null;
                foreach (GameObject root in SceneObjects().Where(g => g.transform_.parent_ == null && !g.dontDestroy_).ToList())
                {
                    DestroyNow(root);
                }
                BuildScene(scene);
            }
        }

        internal static void LoadLevel(string name)
        {
            if (!scenes_.ContainsKey(name))
            {
                Log("Scene '" + name + "' couldn't be loaded: it is not registered.");
                return;
            }
            pendingScene_ = name;
        }

        private static void BuildScene(string name)
        {
            Application.loadedLevelName = name;
            building_ = true;
            try
            {
                scenes_[name]();
            }
            finally
            {
                building_ = false;
            }
            foreach (GameObject go in SceneObjects().ToList())
            {
                if (go.activeInHierarchy)
                {
                    AwakeObject(go);
                }
            }
            SceneLoaded?.Invoke(name);
        }

        /// <summary>Every live scene object, children included, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return objects_.Where(g => !g.destroyed_).ToList();
        }

        internal static void Register(GameObject go)
        {
            objects_.Add(go);
        }

        internal static bool Alive(Component c)
        {
            return !c.destroyed_ && !c.gameObject.destroyed_ && !c.gameObject.isPrefab_ && c.gameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects_.ToList())
            {
                if (go.destroyed_ || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components_.ToList())
                {
                    if (c is MonoBehaviour b && b.enabled && b.awoken_ && !b.destroyed_)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        private static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform_.children_.ToList())
            {
                foreach (GameObject g in Tree(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (go.isPrefab_ || building_)
            {
                return;
            }
            foreach (GameObject g in Tree(go).ToList())
            {
                if (g.activeInHierarchy)
                {
                    AwakeObject(g);
                }
            }
        }

        private static void AwakeObject(GameObject go)
        {
            foreach (Component c in go.components_.ToList())
            {
                Awake(c);
            }
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken_)
            {
                b.awoken_ = true;
                Call(b, "Awake");
            }
        }

        /// <summary>Runs host-driven script code (a Button's listeners) with exceptions logged, as in Unity.</summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            ExceptionCount++;
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? string.Empty;
            Log("Exception: " + e.GetType().Name + ": " + e.Message + " " + where);
        }

        /// <summary>Calls a script message (Start, Update, OnCollisionEnter...) as Unity does, if the script has it.</summary>
        public static void Call(Component target, string message, object argument = null)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                object[] args = method.GetParameters().Length == 1 ? new[] { argument } : null;
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        /// <summary>Sends a message to every enabled script on a live object.</summary>
        internal static void Send(GameObject go, string message, object argument)
        {
            if (go.destroyed_ || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components_.ToList())
            {
                // Disabled scripts get no message here, whereas Unity delivers SendMessage and
                // collision messages to disabled MonoBehaviours as well.
                if (c is MonoBehaviour b && b.enabled && !b.destroyed_)
                {
                    Call(b, message, argument);
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (methods_.TryGetValue((type, name), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
            }
            methods_[(type, name)] = found;
            return found;
        }

        /// <summary>
        /// The routine is started and stepped to its first yield even when its owner is inactive;
        /// Unity refuses that case and logs that the coroutine couldn't be started because the game
        /// object is inactive.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner_ = owner };
            c.stack_.Push(routine);
            Step(c);
            if (!c.done_)
            {
                coroutines_.Add(c);
            }
            return c;
        }

        /// <summary>Runs a coroutine until its next wait; a yielded IEnumerator runs nested at once.</summary>
        private static void Step(Coroutine c)
        {
            c.waitFor_ = null;
            while (c.stack_.Count > 0)
            {
                IEnumerator top = c.stack_.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    c.done_ = true;
                    return;
                }
                if (!moved)
                {
                    c.stack_.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.stack_.Push(nested);
                    continue;
                }
                c.resumeFrame_ = FrameCount + 1;
                c.resumeTime_ = 0;
                if (yielded is WaitForSeconds wait)
                {
                    c.resumeTime_ = Time.time_ + wait.seconds_;
                }
                else if (yielded is Coroutine other && !other.done_)
                {
                    c.waitFor_ = other;
                }
                return;
            }
            c.done_ = true;
        }

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            clone.name = source.name + "(Clone)";
            clone.transform_.localPosition_ = position ?? source.transform_.position;
            clone.transform_.localRotation_ = rotation ?? source.transform_.rotation;
            AwakeTree(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = source.transform_ is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelf_ = source.activeSelf_;
            map[source] = go;
            map[source.transform_] = go.transform_;
            go.transform_.localPosition_ = source.transform_.localPosition_;
            go.transform_.localRotation_ = source.transform_.localRotation_;
            go.transform_.localScale_ = source.transform_.localScale_;
            if (source.transform_ is RectTransform rect)
            {
                ((RectTransform)go.transform_).sizeDelta = rect.sizeDelta;
            }
            foreach (Component c in source.components_.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components_.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform_.children_)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform_.parent_ = go.transform_;
                go.transform_.children_.Add(childCopy.transform_);
            }
            return go;
        }

        private static readonly Assembly engineAssembly_ = typeof(Engine).Assembly;

        /// <summary>
        /// Copies a component's fields into its clone: the stand-in's own types whole, the game's
        /// public and [SerializeField] fields as Unity serializes them; references into the cloned
        /// hierarchy are pointed at the clone, and arrays and lists are copied.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform)
            {
                return;
            }
            if (from is MonoBehaviour)
            {
                ((Behaviour)to).enabled = ((Behaviour)from).enabled;
            }
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Assembly == engineAssembly_;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unity's serializer also skips public fields marked System.NonSerialized and
                    // readonly fields, so a Unity clone keeps their initializer values; this stub
                    // copies them like any public field.
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            // Dictionaries are copied entry by entry into the clone, while Unity never serializes
            // Dictionary fields, so a Unity clone gets the field's initializer value instead.
            if (value is IDictionary dictionary && value.GetType().IsGenericType)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy[entry.Key] = Remap(entry.Value, map);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Any other class instance is handed back as the same reference, so the clone shares
            // it with the original; Unity's serializer gives a clone its own copy of a
            // Serializable class field.
            return value;
        }

        internal static void Destroy(Object obj)
        {
            if (obj is object && !obj.destroyed_ && !pendingDestroys_.Contains(obj))
            {
                pendingDestroys_.Add(obj);
            }
        }

        /// <summary>
        /// Nothing torn down in this flush gets an OnDisable or OnDestroy call, whereas Unity sends
        /// both to the scripts it destroys on objects that were active.
        /// </summary>
        private static void FlushDestroys()
        {
            while (pendingDestroys_.Count > 0)
            {
                List<Object> batch = pendingDestroys_.ToList();
                pendingDestroys_.Clear();
                foreach (Object obj in batch)
                {
                    if (obj is GameObject go)
                    {
                        DestroyNow(go);
                    }
                    else if (obj is Component c && !(c is Transform))
                    {
                        c.destroyed_ = true;
                        c.gameObject.components_.Remove(c);
                    }
                    else
                    {
                        // A Transform also lands here and is only marked destroyed, its GameObject
                        // left in the scene; Unity refuses to destroy a Transform and logs an
                        // error instead.
                        obj.destroyed_ = true;
                    }
                }
            }
        }

        private static void DestroyNow(GameObject go)
        {
            foreach (GameObject g in Tree(go).ToList())
            {
                g.destroyed_ = true;
                foreach (Component c in g.components_)
                {
                    c.destroyed_ = true;
                }
                objects_.Remove(g);
            }
            go.transform_.parent_?.children_.Remove(go.transform_);
            go.transform_.parent_ = null;
        }
    }
}
