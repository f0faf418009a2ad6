// Stand-in for the Unity engine (no registry serves it): the values, objects, scene, frame loop,
// time and input that the scripts in src/ use, and no more.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0);
        internal float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        /// <summary>
        /// The comparison is exact here; Unity's Vector3 == treats vectors within a tiny distance
        /// of each other as equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    }

    /// <summary>
    /// Only turns about z occur in 2D, so only z and w are kept.
    /// </summary>
    public struct Quaternion
    {
        public float z, w;

        public static Quaternion identity => new Quaternion { w = 1 };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime;
    }

    public enum KeyCode
    {
        Mouse0,
        R,
        Alpha1,
        Alpha2
    }

    public static class Input
    {
        /// <summary>
        /// In screen pixels; the host sets it.
        /// </summary>
        public static Vector3 mousePosition;
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>
        /// Host side: the key or button goes down, seen in the next frame only.
        /// </summary>
        public static void Press(KeyCode key) => pressed.Add(key);
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // Destroyed objects compare equal to null, as the engine's do.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// The object is marked at once, so it compares equal to null straight away. Unity delays
        /// the destruction to the end of the frame and accepts any Object.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            if (obj is null)
            {
                return;
            }
            obj.destroyed = true;
            foreach (Transform child in obj.transform.children)
            {
                Destroy(child.gameObject);
            }
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject copy = Copy(original, parent);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            // The copy keeps the original's name; Unity appends (Clone) to an instance's name, so
            // a Find by the prefab's name would not match it there.
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components)
            {
                // Components are shallow copies, so their references and arrays still point at
                // what the original held. Unity remaps references to objects inside the copied
                // hierarchy onto the copy.
                copy.components.Add(component.CopyTo(copy));
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        /// <summary>
        /// Stand-in's own: a prefab asset, never in the scene, only copied by Instantiate.
        /// </summary>
        public bool isAsset;
        public readonly Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        internal bool inScene => !destroyed && (transform.parent == null ? !isAsset : transform.parent.gameObject.inScene);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public static GameObject Find(string name) => Engine.SceneObjects().Find(obj => obj.name == name);
        /// <summary>
        /// A tag that no object has gives null here; Unity throws for a tag that is not defined in
        /// the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.SceneObjects().Find(obj => obj.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject target)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = target;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        // The scripts' engine methods are private; the engine finds them by name.
        internal void Call(string method, params object[] arguments)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, arguments);
        }
    }

    /// <summary>
    /// Children follow their parent's position; rotation and scale are the object's own.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // The local position is kept, so the world position moves with the new parent;
                // Unity's parent setter keeps the world position instead.
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>
        /// Turns the object about z so that its x axis points along the vector.
        /// </summary>
        public Vector3 right
        {
            set
            {
                double half = Math.Atan2(value.y, value.x) / 2;
                rotation = new Quaternion { z = (float)Math.Sin(half), w = (float)Math.Cos(half) };
            }
        }
    }

    /// <summary>
    /// Stand-in's own: the scene and the frame loop that the host program drives.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();

        public static void NewScene()
        {
            objects.Clear();
            Physics2D.touching.Clear();
            Input.pressed.Clear();
            Input.mousePosition = Vector3.zero;
        }

        public static List<GameObject> SceneObjects() => objects.FindAll(obj => obj.inScene);

        /// <summary>
        /// One frame: Awake on new scripts, then Start, then Update on every live script, then
        /// physics. Scripts made during the frame begin at the next.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
            Input.down = Input.pressed;
            Input.pressed = new HashSet<KeyCode>();
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject obj in SceneObjects())
            {
                scripts.AddRange(obj.components.OfType<MonoBehaviour>());
            }
            // Awake waits for the next frame here; Unity calls Awake on an active object inside
            // Instantiate, before it returns.
            foreach (MonoBehaviour script in scripts.FindAll(script => !script.awoken))
            {
                script.awoken = true;
                script.Call("Awake");
            }
            foreach (MonoBehaviour script in scripts.FindAll(script => !script.started))
            {
                script.started = true;
                script.Call("Start");
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (script.gameObject.inScene)
                {
                    script.Call("Update");
                }
            }
            // Physics runs once per frame, after Update, with the frame's time; Unity steps 2D
            // physics on a fixed timestep before Update.
            Physics2D.Step(deltaTime);
            objects.RemoveAll(obj => obj.destroyed);
        }
    }
}
