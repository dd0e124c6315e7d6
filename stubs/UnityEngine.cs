/*
 * Stand-in for the Unity engine (UnityEngine), a host that no registry serves and that does not run
 * here. It holds only the members that the scripts of src/ call, each doing what Unity documents for
 * it as simply as that allows, plus Engine: the host's side (prefabs, the frame loop, an empty scene).
 * Nothing is drawn and no physics is simulated: a Rigidbody only holds its flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, == is not overloaded, so a destroyed object still compares unequal to null and
    /// only the bool conversion treats it as gone; Instantiate and Destroy also take only
    /// GameObjects here, where Unity takes components too.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // Unity: does the object exist (not null and not destroyed)?
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        // Copies a GameObject with its children and components into the scene, at the original's place.
        public static Object Instantiate(Object original) => ((GameObject)original).Copy(null);

        // Takes effect at the end of the frame; the children go with the object.
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        internal bool inScene => transform.parent == null ? !prefab : transform.parent.gameObject.inScene;

        /// <summary>
        /// Only the flag changes: Unity would also call OnEnable or OnDisable, and Awake on first
        /// activation, which this stub never does.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // The host's way to put a component on an object; a RequireComponent is added first.
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            // Awake is sent even when the object is inactive, while Unity delays it until the
            // object is first activated.
            if (inScene)
                Engine.Send(component, "Awake");
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// A tag no object carries gives an empty array, or null from FindGameObjectWithTag, with
        /// no check that the tag is defined; Unity throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();

        internal GameObject Copy(Transform parent)
        {
            // MemberwiseClone copies fields as they are, so a copied script still points at the
            // original's objects, where Unity's Instantiate redirects references inside the copied
            // hierarchy to the copies.
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
            copy.transform.localPosition = parent == null ? transform.position : transform.localPosition;
            copy.transform.localRotation = parent == null ? transform.rotation : transform.localRotation;
            copy.transform.Link(parent);
            foreach (var component in components)
            {
                var clone = (Component)component.Clone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                    behaviour.started = false;
                copy.components.Add(clone);
            }
            foreach (var child in transform.children)
                child.gameObject.Copy(copy.transform);
            if (parent == null)
                foreach (var component in copy.transform.GetComponentsInChildren<Component>(true))
                    Engine.Send(component, "Awake");
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Collider collider => GetComponent<Collider>();

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            if (includeInactive || gameObject.activeInHierarchy)
                found.AddRange(gameObject.components.OfType<T>());
            foreach (var child in transform.children)
                found.AddRange(child.GetComponentsInChildren<T>(includeInactive));
            return found.ToArray();
        }

        internal object Clone() => MemberwiseClone();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            // No scale is kept, where Unity's world position also applies the parents' scale.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public int childCount => children.Count;

        // Keeps the world position and rotation, as Unity does.
        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            Link(newParent);
            position = worldPosition;
            rotation = worldRotation;
        }

        internal void Link(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        // Walks the children by index, as the engine does: a child moved away during the loop
        // shifts the next one into its place.
        public IEnumerator GetEnumerator()
        {
            for (var i = 0; i < children.Count; i++)
                yield return children[i];
        }

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);

        public void Rotate(Vector3 axis, float angle) => localRotation *= Quaternion.AngleAxis(angle, axis);

        public void LookAt(Transform target)
        {
            var d = target.position - position;
            rotation = Quaternion.Euler(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * Quaternion.Degrees,
                                        MathF.Atan2(d.x, d.z) * Quaternion.Degrees, 0);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Quaternion
    {
        internal const float Degrees = 180 / MathF.PI;
        public float x, y, z, w;

        internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var half = angle / Degrees / 2;
            var a = axis * (MathF.Sin(half) / MathF.Sqrt(Vector3.Dot(axis, axis)));
            return new Quaternion(a.x, a.y, a.z, MathF.Cos(half));
        }

        // Unity's order: about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);

        internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var axis = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(axis, v) * 2;
            return v + t * q.w + Vector3.Cross(axis, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    // An orthographic camera looking along its forward axis; one screen pixel is 0.001 units.
    public class Camera : Behaviour
    {
        /// <summary>
        /// Any live camera counts, while Unity's Camera.main takes only an enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Engine.Live().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Ray ScreenPointToRay(Vector3 position)
        {
            var offset = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0) * 0.001f;
            return new Ray(transform.position + transform.rotation * offset, transform.rotation * Vector3.forward);
        }
    }

    public static class Physics
    {
        // The nearest enabled sphere collider of an active object that the ray crosses.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            var nearest = float.MaxValue;
            var d = ray.direction * (1 / MathF.Sqrt(Vector3.Dot(ray.direction, ray.direction)));
            foreach (var sphere in Engine.Live().SelectMany(g => g.components.OfType<SphereCollider>()).Where(c => c.enabled))
            {
                var toCenter = sphere.transform.position - ray.origin;
                var along = Vector3.Dot(toCenter, d);
                var miss = Vector3.Dot(toCenter, toCenter) - along * along;
                var distance = along - MathF.Sqrt(sphere.radius * sphere.radius - miss);
                if (miss <= sphere.radius * sphere.radius && distance >= 0 && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.collider = sphere;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    // Set by the host for one frame: BeginTouch and PressMouse.
    public static class Input
    {
        private static Touch touch;
        private static bool mouseDown;

        public static int touchCount { get; private set; }
        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// The index is ignored and the one stored touch comes back, while Unity throws for an
        /// index out of range.
        /// </summary>
        public static Touch GetTouch(int index) => touch;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static void BeginTouch(Vector2 position)
        {
            touch = new Touch { phase = TouchPhase.Began, position = position };
            touchCount = 1;
        }

        public static void PressMouse(Vector3 position)
        {
            mousePosition = position;
            mouseDown = true;
        }

        internal static void Clear()
        {
            touchCount = 0;
            mouseDown = false;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1136 by 640, where Unity gives the window's current size.
        /// </summary>
        public static int width => 1136;
        public static int height => 640;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        private static readonly System.Random dice = new System.Random();

        public static int Range(int min, int max) => dice.Next(min, max);
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    // There is no sound device here: playing a clip writes a line naming it.
    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine($"sound {clip.name} at {position}");
    }

    public class ParticleSystem : Component
    {
        public float time;

        public void Simulate(float t) => time = t;
    }

    // The host's side: the objects the engine holds, prefabs, and the frame loop.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();

        // An asset: out of the scene, found by no tag and never updated, until Instantiate copies it in.
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.inScene && g.activeInHierarchy).ToList();

        // One frame at 60 a second: Start, then Update, then the destroys, then the input is cleared.
        public static void Frame()
        {
            // deltaTime is always 1/60 here, where Unity measures each frame's real time.
            Time.deltaTime = 1 / 60f;
            Time.time += Time.deltaTime;
            var scripts = Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (var script in scripts.Where(s => s.started && s.gameObject.activeInHierarchy))
                Send(script, "Update");
            foreach (var gone in doomed.ToList())
            {
                gone.transform.Link(null);
                Forget(gone);
            }
            doomed.Clear();
            Input.Clear();
        }

        // Empties the scene and sets the clock back.
        public static void Clear()
        {
            objects.Clear();
            doomed.Clear();
            Time.time = 0;
            Input.Clear();
        }

        private static void Forget(GameObject gone)
        {
            gone.destroyed = true;
            gone.components.ForEach(c => c.destroyed = true);
            objects.Remove(gone);
            foreach (var child in gone.transform.children)
                Forget(child.gameObject);
        }

        internal static void Send(Component component, string message)
        {
            var method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
