// Stand-in for Unity's object model (Object, GameObject, Component, MonoBehaviour, coroutines):
// a plain replacement that lets the game's scripts run on the example host; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Every GameObject registers with Engine when built and starts with its Transform; components
    /// are made by reflection and get Awake at once only when the object is active, not a prefab
    /// and Engine isn't building, while scene lookups and Find walk Engine.SceneObjects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    /// <summary>
    /// Takes a single type, while Unity's attribute also has constructors taking two or three.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    /// <summary>Unity's null rule: a destroyed object equals null and is false as a bool.</summary>
    public class Object
    {
        internal bool destroyed_;
        private string name_ = string.Empty;

        public virtual string name
        {
            get { return name_; }
            set { name_ = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed_;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed_;
            bool bNull = b is null || b.destroyed_;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other is null && destroyed_);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Instantiate(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // A child marks its root, keeping the whole tree, whereas Unity only accepts root
                // objects and warns otherwise.
                go.transform.root.gameObject.dontDestroy_ = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components_)
                {
                    if (c is T t)
                    {
                        return t;
                    }
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components_ = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool isPrefab_;
        internal bool dontDestroy_;
        internal Transform transform_;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform_ = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform_.gameObject = this;
            components_.Add(transform_);
            Engine.Register(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return transform_; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelf_; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform_; t != null; t = t.parent_)
                {
                    if (!t.gameObject.activeSelf_)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // Turning an object off only clears the flag and sends nothing, unlike Unity, which
            // calls OnDisable on its enabled behaviours.
            activeSelf_ = value;
            if (value && activeInHierarchy)
            {
                Engine.AwakeTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.type) == null)
                {
                    AddComponent(require.type);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components_.Add(component);
            if (!isPrefab_ && !Engine.building_ && activeInHierarchy)
            {
                Engine.Awake(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components_)
            {
                if (c is T t && !c.destroyed_)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components_)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed_)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components_.Where(c => !c.destroyed_).OfType<T>().ToArray();
        }

        /// <summary>
        /// Inactive objects are searched too, unlike Unity's parameterless GetComponentInParent,
        /// which skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform_; t != null; t = t.parent_)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>Finds an active scene object by name, or by a path such as "Canvas/darkPanel".</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name != path[0] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.transform_;
                for (int i = 1; i < path.Length && t != null; i++)
                {
                    t = t.FindActiveChild(path[i]);
                }
                if (t != null)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so setting it calls no OnEnable or OnDisable as Unity's property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken_;
        internal bool started_;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds_;

        public WaitForSeconds(float seconds)
        {
            seconds_ = seconds;
        }
    }

    /// <summary>A running coroutine: a stack of enumerators, the top one running nested.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner_;
        internal readonly Stack<IEnumerator> stack_ = new Stack<IEnumerator>();
        internal int resumeFrame_;
        internal double resumeTime_;
        internal Coroutine waitFor_;
        internal bool done_;
    }
}
