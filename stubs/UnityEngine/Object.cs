// Stand-in for the game engine: objects, components, GameObjects and transforms, with the engine's
// rules for destroyed objects, message methods and copies (Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Hides a field in the editor; nothing more.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public class HideInInspector : Attribute
    {
    }

    /// <summary>Base of every engine object. A destroyed object compares equal to null.</summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        /// <summary>The object's name.</summary>
        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>True for a live object.</summary>
        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        /// <summary>Compares two objects as the engine does: destroyed objects equal null.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        /// <summary>The opposite of ==.</summary>
        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        /// <summary>Reference equality.</summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        /// <summary>Reference hash.</summary>
        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        /// <summary>Destroys a GameObject (with its components and children) or a component at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Engine.DestroyLater(obj);
        }

        /// <summary>Destroys at once.</summary>
        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        /// <summary>Copies a GameObject with its children into the scene.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Copy(original, null, null);
        }

        /// <summary>Copies a GameObject with its children into the scene at a position and rotation.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Copy(original, position, rotation);
        }

        /// <summary>Live components of type T on active objects of the current scene, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component component in Engine.SceneComponents())
            {
                if (component is T match && component.gameObject.activeInHierarchy)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }
    }

    /// <summary>A part attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject owner;
        internal bool started;
        internal long order;

        /// <summary>The GameObject this component is attached to.</summary>
        public GameObject gameObject
        {
            get { return owner; }
        }

        /// <summary>The GameObject's transform.</summary>
        public Transform transform
        {
            get { return owner.transform; }
        }

        /// <summary>The GameObject's name.</summary>
        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        /// <summary>The first component of type T on the same GameObject, or null.</summary>
        public T GetComponent<T>() where T : class
        {
            return owner.GetComponent<T>();
        }

        /// <summary>The first component of type T on the GameObject or its active children.</summary>
        public T GetComponentInChildren<T>() where T : class
        {
            return owner.GetComponentInChildren<T>();
        }
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        /// <summary>Disabled behaviours get no Start, Update or LateUpdate.</summary>
        public bool enabled = true;
    }

    /// <summary>Base of the game's scripts.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Writes a line to standard output.</summary>
        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>An object in the scene: a name, a transform and components.</summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool prefab;

        /// <summary>The object's tag, "MainCamera" for the main camera.</summary>
        public string tag = "Untagged";

        /// <summary>Position, rotation, scale and the hierarchy.</summary>
        public readonly Transform transform;

        /// <summary>Makes an object in the current scene.</summary>
        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            transform.owner = this;
            Engine.Register(this);
        }

        /// <summary>True when the object and all its parents are active.</summary>
        public bool activeInHierarchy
        {
            get
            {
                return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>Activates or deactivates the object.</summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>The first live component of type T, or null.</summary>
        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && component is T match)
                {
                    return match;
                }
            }
            return null;
        }

        /// <summary>The first component of type T on this object or its active children, depth first.</summary>
        public T GetComponentInChildren<T>() where T : class
        {
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>Adds a component; its Awake runs at once (after the builder while a scene loads).</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Engine.Attach(this, component);
            Engine.AwakeOrDefer(component);
            return component;
        }

        /// <summary>The first live, active object of the current scene with that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject gameObject in Engine.SceneObjects())
            {
                if (gameObject.name == name && gameObject.activeInHierarchy)
                {
                    return gameObject;
                }
            }
            return null;
        }
    }

    /// <summary>Position, rotation and scale of a GameObject, and its place in the hierarchy.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>Position relative to the parent.</summary>
        public Vector3 localPosition;

        /// <summary>Rotation.</summary>
        public Quaternion rotation = Quaternion.identity;

        /// <summary>Scale.</summary>
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>The parent, or null for a root.</summary>
        public Transform parent { get; private set; }

        /// <summary>Position in the world.</summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        /// <summary>Number of children.</summary>
        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>The child at an index.</summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Moves this transform under a new parent, keeping its world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            position = world;
        }
    }
}
