// Stand-in for the game engine: the host's side (scenes, prefabs, the frame loop, input) and the
// engine's Time, Input, Physics, Camera and SceneManager as the game's scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the engine stand-in: scenes, prefabs, frames and input.</summary>
    public static class Engine
    {
        /// <summary>Seconds per frame.</summary>
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static List<Component> pendingAwakes;
        static string pendingScene;
        static long nextOrder;
        static bool makingPrefab;
        static GameObject hovered;

        internal static readonly HashSet<int> buttonsHeld = new HashSet<int>();
        internal static readonly HashSet<int> buttonsDown = new HashSet<int>();
        internal static readonly HashSet<int> buttonsUp = new HashSet<int>();
        internal static readonly HashSet<string> keysDown = new HashSet<string>();
        internal static Vector3 pointer;
        internal static float scroll;

        /// <summary>The name of the loaded scene.</summary>
        public static string SceneName { get; private set; } = "";

        /// <summary>Registers the builder that lays out a scene.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            builders[name] = builder;
        }

        /// <summary>True when a builder is registered under that name.</summary>
        public static bool HasScene(string name)
        {
            return builders.ContainsKey(name);
        }

        /// <summary>Loads a scene now: the old scene's objects go, the builder runs, then every Awake.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject gameObject in SceneObjects())
            {
                if (gameObject.transform.parent == null)
                {
                    DestroyNow(gameObject);
                }
            }
            pendingDestroys.Clear();
            hovered = null;
            SceneName = name;
            pendingAwakes = new List<Component>();
            if (builders.TryGetValue(name, out Action builder))
            {
                builder();
            }
            List<Component> built = pendingAwakes;
            pendingAwakes = null;
            foreach (Component component in built)
            {
                if (!component.destroyed)
                {
                    SendMessage(component, "Awake");
                }
            }
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        /// <summary>Makes a GameObject kept outside the scene: not found, not updated, only copied.</summary>
        public static GameObject MakePrefab(string name)
        {
            makingPrefab = true;
            try
            {
                return new GameObject(name);
            }
            finally
            {
                makingPrefab = false;
            }
        }

        internal static void Register(GameObject gameObject)
        {
            gameObject.prefab = makingPrefab;
            objects.Add(gameObject);
        }

        internal static void Attach(GameObject gameObject, Component component)
        {
            component.owner = gameObject;
            component.order = nextOrder++;
            StartEmpty(component);
            gameObject.components.Add(component);
            components.Add(component);
        }

        internal static void AwakeOrDefer(Component component)
        {
            if (InPrefab(component.gameObject))
            {
                return;
            }
            if (pendingAwakes != null)
            {
                pendingAwakes.Add(component);
            }
            else
            {
                SendMessage(component, "Awake");
            }
        }

        static bool InPrefab(GameObject gameObject)
        {
            Transform root = gameObject.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            return root.gameObject.prefab;
        }

        /// <summary>Live objects of the current scene, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(o => !o.destroyed && !InPrefab(o)).ToList();
        }

        internal static IEnumerable<Component> SceneComponents()
        {
            return components.Where(c => !c.destroyed && !InPrefab(c.gameObject)).ToList();
        }

        /// <summary>Sets public list and array fields that are null to empty ones, as the serializer leaves them.</summary>
        static void StartEmpty(Component component)
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.IsDefined(typeof(NonSerializedAttribute)) || field.GetValue(component) != null)
                {
                    continue;
                }
                if (field.FieldType.IsArray)
                {
                    field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
                else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a message method found by name on the component's class, private or public.</summary>
        internal static void SendMessage(Component component, string message)
        {
            Type type = component.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method != null)
            {
                try
                {
                    method.Invoke(component, null);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        static bool Runs(Component component)
        {
            return !component.destroyed && component.gameObject.activeInHierarchy && (!(component is Behaviour b) || b.enabled);
        }

        /// <summary>Runs one frame: Starts, pointer messages, Update, LateUpdate, destroys, a scene load.</summary>
        public static void Step()
        {
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            List<Component> live = SceneComponents().Where(c => !(c is Transform)).ToList();
            foreach (Component component in live)
            {
                if (!component.started && Runs(component))
                {
                    component.started = true;
                    SendMessage(component, "Start");
                }
            }
            GameObject under = Pick(pointer.x, pointer.y);
            if (under != hovered)
            {
                if (hovered != null)
                {
                    Message(hovered, "OnMouseExit");
                }
                hovered = under;
                if (under != null)
                {
                    Message(under, "OnMouseEnter");
                }
            }
            if (under != null)
            {
                Message(under, "OnMouseOver");
            }
            foreach (Component component in live)
            {
                if (component.started && Runs(component))
                {
                    SendMessage(component, "Update");
                }
            }
            foreach (Component component in live)
            {
                if (component.started && Runs(component))
                {
                    SendMessage(component, "LateUpdate");
                }
            }
            buttonsDown.Clear();
            buttonsUp.Clear();
            keysDown.Clear();
            scroll = 0;
            foreach (Object obj in pendingDestroys.ToList())
            {
                DestroyNow(obj);
            }
            pendingDestroys.Clear();
            if (pendingScene != null)
            {
                LoadScene(pendingScene);
            }
        }

        static void Message(GameObject gameObject, string message)
        {
            foreach (Component component in gameObject.components.ToList())
            {
                if (Runs(component) && component is MonoBehaviour)
                {
                    SendMessage(component, message);
                }
            }
        }

        /// <summary>The object of the highest live collider within half a unit of world x,z.</summary>
        internal static GameObject Pick(float x, float z)
        {
            BoxCollider best = null;
            foreach (BoxCollider collider in Object.FindObjectsOfType<BoxCollider>())
            {
                Vector3 p = collider.transform.position;
                if (Math.Abs(p.x - x) <= 0.5f && Math.Abs(p.z - z) <= 0.5f && (best == null || p.y > best.transform.position.y))
                {
                    best = collider;
                }
            }
            return best == null ? null : best.gameObject;
        }

        /// <summary>Moves the pointer to screen x,y (world x,z).</summary>
        public static void SetPointer(float x, float y)
        {
            pointer = new Vector3(x, y, 0);
        }

        /// <summary>Presses a mouse button (0 left, 1 right).</summary>
        public static void PressButton(int button)
        {
            buttonsHeld.Add(button);
            buttonsDown.Add(button);
        }

        /// <summary>Releases a mouse button.</summary>
        public static void ReleaseButton(int button)
        {
            buttonsHeld.Remove(button);
            buttonsUp.Add(button);
        }

        /// <summary>Presses a key by name, such as "space" or "escape".</summary>
        public static void PressKey(string key)
        {
            keysDown.Add(key);
        }

        /// <summary>Turns the mouse wheel.</summary>
        public static void Scroll(float delta)
        {
            scroll = delta;
        }

        internal static void DestroyLater(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !pendingDestroys.Contains(obj))
            {
                pendingDestroys.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (Component component in gameObject.components)
                {
                    component.destroyed = true;
                }
                gameObject.transform.destroyed = true;
                foreach (Transform child in gameObject.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                if (gameObject.transform.parent != null)
                {
                    gameObject.transform.parent.children.Remove(gameObject.transform);
                }
                objects.Remove(gameObject);
                components.RemoveAll(c => c.owner == gameObject);
            }
            else if (obj is Component component)
            {
                component.owner.components.Remove(component);
                components.Remove(component);
            }
        }

        /// <summary>Copies a GameObject and its children into the scene, then runs their Awake.</summary>
        internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject copy = CopyObject(source, null, map, pairs);
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map);
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
            }
            if (rotation.HasValue)
            {
                copy.transform.rotation = rotation.Value;
            }
            foreach ((Component from, Component to) in pairs)
            {
                AwakeOrDefer(to);
            }
            return map[original];
        }

        static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                Component twin = (Component)Activator.CreateInstance(component.GetType(), true);
                Attach(copy, twin);
                map[component] = twin;
                pairs.Add((component, twin));
            }
            foreach (Transform child in source.transform.children)
            {
                CopyObject(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.IsDefined(typeof(NonSerializedAttribute)) || field.IsInitOnly)
                {
                    continue;
                }
                object value = field.GetValue(from);
                if (value is IList list && (field.FieldType.IsArray || field.FieldType.IsGenericType))
                {
                    Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
                    if (!Serialized(element))
                    {
                        continue;
                    }
                    IList twin = field.FieldType.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(field.FieldType);
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (field.FieldType.IsArray)
                        {
                            twin[i] = Mapped(list[i], map);
                        }
                        else
                        {
                            twin.Add(Mapped(list[i], map));
                        }
                    }
                    field.SetValue(to, twin);
                }
                else if (value is UI.Button.ButtonClickedEvent clicked)
                {
                    field.SetValue(to, clicked.CopyFor(target => Mapped(target, map)));
                }
                else if (Serialized(field.FieldType))
                {
                    field.SetValue(to, Mapped(value, map));
                }
            }
        }

        static bool Serialized(Type type)
        {
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
        }

        static object Mapped(object value, Dictionary<Object, Object> map)
        {
            return value is Object obj && map.TryGetValue(obj, out Object twin) ? twin : value;
        }
    }

    /// <summary>Frame time.</summary>
    public static class Time
    {
        /// <summary>Seconds of the last frame.</summary>
        public static float deltaTime { get; internal set; }

        /// <summary>Seconds since the start.</summary>
        public static float time { get; internal set; }
    }

    /// <summary>Mouse, keys and wheel as the host sets them; down and up last one frame.</summary>
    public static class Input
    {
        /// <summary>The pointer in screen coordinates.</summary>
        public static Vector3 mousePosition
        {
            get { return Engine.pointer; }
        }

        /// <summary>True in the frame a button is pressed.</summary>
        public static bool GetMouseButtonDown(int button)
        {
            return Engine.buttonsDown.Contains(button);
        }

        /// <summary>True in the frame a button is released.</summary>
        public static bool GetMouseButtonUp(int button)
        {
            return Engine.buttonsUp.Contains(button);
        }

        /// <summary>True while a button is held.</summary>
        public static bool GetMouseButton(int button)
        {
            return Engine.buttonsHeld.Contains(button);
        }

        /// <summary>True in the frame a key is pressed.</summary>
        public static bool GetKeyDown(string name)
        {
            return Engine.keysDown.Contains(name);
        }

        /// <summary>"Mouse ScrollWheel": the wheel's turn in this frame.</summary>
        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse ScrollWheel" ? Engine.scroll : 0f;
        }
    }

    /// <summary>A ray from a point in a direction.</summary>
    public struct Ray
    {
        /// <summary>Start of the ray.</summary>
        public Vector3 origin;

        /// <summary>Makes a ray.</summary>
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
        }
    }

    /// <summary>What a raycast hit.</summary>
    public struct RaycastHit
    {
        /// <summary>The transform of the collider hit.</summary>
        public Transform transform;
    }

    /// <summary>A collider that pointer messages and raycasts find.</summary>
    public class BoxCollider : Component
    {
    }

    /// <summary>Raycasts straight down in the top-down view.</summary>
    public static class Physics
    {
        /// <summary>Hits the highest collider within half a unit of the ray's x,z.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            GameObject hit = Engine.Pick(ray.origin.x, ray.origin.z);
            hitInfo = new RaycastHit { transform = hit == null ? null : hit.transform };
            return hit != null;
        }
    }

    /// <summary>A camera looking straight down: for picking, screen x,y are world x,z.</summary>
    public class Camera : Behaviour
    {
        /// <summary>Half the height of the view.</summary>
        public float orthographicSize = 5f;

        /// <summary>The camera whose GameObject is tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject gameObject in Engine.SceneObjects())
                {
                    if (gameObject.tag == "MainCamera" && gameObject.activeInHierarchy && gameObject.GetComponent<Camera>() != null)
                    {
                        return gameObject.GetComponent<Camera>();
                    }
                }
                return null;
            }
        }

        /// <summary>A ray straight down through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, 1000f, position.y), Vector3.down);
        }

        /// <summary>
        /// The camera's position plus the pointer's (x, 0, y), so the world point under a screen
        /// point moves with the camera, as in the engine's orthographic view.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3(position.x, 0f, position.y);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene.</summary>
    public struct Scene
    {
        /// <summary>The scene's name.</summary>
        public string name;
    }

    /// <summary>Loads scenes at the end of the frame.</summary>
    public static class SceneManager
    {
        /// <summary>Asks for a scene to be loaded at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        /// <summary>The scene now loaded.</summary>
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.SceneName };
        }
    }
}
