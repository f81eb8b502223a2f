// Stand-in for the game engine (objects, components, transforms, life cycle, physics, camera,
// input): a plain replacement so that the scripts in src/ run without the engine. Engine.Frame is
// the engine's main loop, driven by the example.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Uses the original's local position and rotation, unlike Unity, which gives the copy the
        /// original's world ones; they agree only when the original's parents add no offset or
        /// turn.
        /// </summary>
        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.localPosition, original.transform.localRotation);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = GameObject.Copy(original, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Awaken();
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        /// <summary>
        /// Of the given types only RectTransform has an effect, unlike Unity, which adds a
        /// component for each type listed.
        /// </summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted, unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake is sent here, unlike Unity, which also calls OnEnable or OnDisable when an
        /// object is turned on or off.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            Awaken();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = (T)Attach(new T());
            Awaken();
            return component;
        }

        /// <summary>
        /// The whole name is compared, so a name with a slash such as Dawn/Evening is found as
        /// written, unlike Unity, which reads a slash as a path through parents.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        // Awake runs once, when a component is first active in the hierarchy.
        internal void Awaken()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component component in components.Where(c => !c.awoken).ToList())
            {
                component.awoken = true;
                Engine.Send(component, "Awake");
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Awaken();
            }
        }

        // Copies the hierarchy; each component gets the original's serialized fields.
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            copy.transform.Link(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Skip(1))
            {
                Component clone = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // References are copied as they are, so a field that points into the
                        // copied hierarchy still points at the original's object, unlike Unity,
                        // which points it at the copy's own.
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            object value = field.GetValue(component);
                            field.SetValue(clone, value is IList ? Activator.CreateInstance(field.FieldType, value) : value);
                        }
                    }
                }
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                Copy(original.transform.GetChild(i).gameObject, copy.transform);
            }
            return copy;
        }

        internal void Kill()
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                transform.GetChild(i).gameObject.Kill();
            }
            foreach (Component component in components)
            {
                Engine.Send(component, "OnDestroy");
                component.destroyed = true;
            }
            transform.Link(null);
            destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 lossyScale => Diagonal(Quaternion.Inverse(rotation), TransformVector(Vector3.right), TransformVector(Vector3.up), TransformVector(Vector3.forward));
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
        public void Rotate(Vector3 axis, float angle) => localRotation *= Quaternion.AngleAxis(angle, axis);

        // Keeps the world position, rotation and size.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            Quaternion turn = rotation;
            Vector3 x = TransformVector(Vector3.right), y = TransformVector(Vector3.up), z = TransformVector(Vector3.forward);
            Link(newParent);
            rotation = turn;
            if (newParent != null)
            {
                x = newParent.InverseTransformVector(x);
                y = newParent.InverseTransformVector(y);
                z = newParent.InverseTransformVector(z);
            }
            localScale = Diagonal(Quaternion.Inverse(localRotation), x, y, z);
            position = world;
        }

        internal void Link(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? p : parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parent == null ? point : parent.InverseTransformPoint(point);
            return Vector3.Divide(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            Vector3 v = localRotation * Vector3.Scale(localScale, vector);
            return parent == null ? v : parent.TransformVector(v);
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 v = parent == null ? vector : parent.InverseTransformVector(vector);
            return Vector3.Divide(Quaternion.Inverse(localRotation) * v, localScale);
        }

        // The size along each axis of the frame that 'back' turns to, from the mapped unit axes.
        static Vector3 Diagonal(Quaternion back, Vector3 x, Vector3 y, Vector3 z) =>
            new Vector3((back * x).x, (back * y).y, (back * z).z);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Transform transform;
        internal float distance;
    }

    public static class Physics
    {
        // Nearest hit first, against the box colliders of active objects.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            // Every box collider counts whatever its layer, unlike Unity, whose default mask skips
            // the Ignore Raycast layer.
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                Vector3 origin = box.transform.InverseTransformPoint(ray.origin) - box.center;
                Vector3 direction = box.transform.InverseTransformVector(ray.direction);
                // A ray that starts inside a box hits it at distance 0, unlike Unity, which does
                // not report colliders that contain the ray's origin.
                float enter = 0, exit = maxDistance;
                for (int axis = 0; axis < 3; axis++)
                {
                    float half = box.size[axis] / 2;
                    float near = (-half - origin[axis]) / direction[axis], far = (half - origin[axis]) / direction[axis];
                    enter = Math.Max(enter, Math.Min(near, far));
                    exit = Math.Min(exit, Math.Max(near, far));
                }
                if (enter <= exit && enter < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { transform = box.transform, distance = enter };
                }
            }
            return hitInfo.transform != null;
        }
    }

    // A perspective camera with a 60 degree vertical view on a 1920 x 1080 screen.
    public class Camera : Component
    {
        const float Width = 1920, Height = 1080, TanY = 0.57735027f, TanX = TanY * Width / Height;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(transform.position, transform.rotation * new Vector3((pos.x / Width * 2 - 1) * TanX, (pos.y / Height * 2 - 1) * TanY, 1));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((v.x / v.z / TanX + 1) / 2 * Width, (v.y / v.z / TanY + 1) / 2 * Height, v.z);
        }
    }

    public static class LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Only the built-in layer names are known; a layer a project defines itself gives -1 here.
        /// </summary>
        public static int NameToLayer(string layerName) => Array.IndexOf(builtIn, layerName);
    }

    public enum KeyCode
    {
        Space
    }

    // Per-frame input state; the example sets it as the user's hands would.
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];

        /// <summary>
        /// The setter exists only here, unlike Unity, where mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// An unknown key name just gives false, unlike Unity, which throws an ArgumentException.
        /// </summary>
        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());
        public static bool GetMouseButton(int button) => mouseHeld[button];
        public static bool GetMouseButtonDown(int button) => mouseDown[button];
        public static bool GetMouseButtonUp(int button) => mouseUp[button];

        public static void SetKey(string name, bool pressed)
        {
            if (pressed && held.Add(name))
            {
                down.Add(name);
            }
            else if (!pressed)
            {
                held.Remove(name);
            }
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed != mouseHeld[button])
            {
                (pressed ? mouseDown : mouseUp)[button] = true;
            }
            mouseHeld[button] = pressed;
        }

        internal static void EndFrame(bool all)
        {
            down.Clear();
            Array.Clear(mouseDown);
            Array.Clear(mouseUp);
            if (all)
            {
                held.Clear();
                Array.Clear(mouseHeld);
                mousePosition = Vector3.zero;
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts 0.02 seconds, unlike Unity, where deltaTime follows the real time
        /// between frames.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting, which sets Example.quit, unlike Unity, which also ends the player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    // The engine's main loop: Start before a behaviour's first Update, Update once a frame on each
    // active behaviour, then the frame's Destroy calls.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();

        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            Input.EndFrame(true);
        }

        // 'events' stands for the UI events of this frame.
        public static void Frame(Action events)
        {
            List<MonoBehaviour> live = Object.FindObjectsOfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in live.Where(b => !b.started))
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            Guard(events);
            foreach (MonoBehaviour behaviour in live)
            {
                if (behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, "Update");
                }
            }
            // Only game objects are removed; a component passed to Destroy stays attached, unlike
            // Unity, which removes it.
            foreach (GameObject gone in doomed.OfType<GameObject>().ToList())
            {
                // A child destroyed with its parent, or one destroyed twice, goes once.
                if (!gone.destroyed)
                {
                    gone.Kill();
                }
            }
            doomed.Clear();
            Input.EndFrame(false);
        }

        internal static void Send(Component component, string message)
        {
            MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            Guard(method == null ? null : () => method.Invoke(component, null));
        }

        // As in the engine, an exception in a script is logged and the frame goes on.
        static void Guard(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException ? e.InnerException : e;
                Console.WriteLine(cause.GetType().Name + ": " + cause.Message);
            }
        }
    }
}
