// Stand-in for Unity's core (namespace UnityEngine): the objects, transforms, values and frame
// loop that the plug-in and the example call, with the behaviour they rely on. Not Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// Copies the whole GameObject hierarchy of the original under the parent; references that
        /// pointed into the original hierarchy point into the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            source.CloneInto(parent, copies);
            foreach (Object copy in copies.Values)
                if (copy is Component component) component.RemapReferences(copies);
            return (T)copies[original];
        }

        /// <summary>Acts at once on a GameObject: afterwards it compares equal to null.</summary>
        public static void Destroy(Object obj)
        {
            // Only a GameObject is handled here, and a component passed in is left as it is,
            // unlike Unity, which removes it; Unity also waits until the end of the current frame
            // before destroying either.
            if (obj is GameObject gameObject && !obj.destroyed) gameObject.DestroyNow();
        }

        public static bool operator ==(Object left, Object right)
        {
            bool leftGone = left is null || left.destroyed;
            bool rightGone = right is null || right.destroyed;
            if (leftGone || rightGone) return leftGone && rightGone;
            return ReferenceEquals(left, right);
        }

        public static bool operator !=(Object left, Object right)
        {
            return !(left == right);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        /// <summary>Every GameObject not yet destroyed, in order of creation; frames run over it.</summary>
        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        /// <summary>A RectTransform among the components takes the Transform's place.</summary>
        public GameObject(string name, params Type[] components) : this(name)
        {
            Type transformType = components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            transform = (Transform)AddComponent(transformType);
            foreach (Type type in components)
                if (type != transformType) AddComponent(type);
        }

        private GameObject(string name)
        {
            this.name = name;
            Live.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Deactivating calls OnDisable on every behaviour that was active in hierarchy under it.</summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            // Turning a GameObject on calls nothing here, unlike Unity, which calls OnEnable on
            // every behaviour that becomes active in hierarchy.
            List<MonoBehaviour> disabled = value ? new List<MonoBehaviour>() : ActiveBehaviours();
            activeSelf = value;
            foreach (MonoBehaviour behaviour in disabled) behaviour.Send("OnDisable");
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Calls the component's Awake, as the engine does for a new component.</summary>
        private Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            // Awake runs even when the GameObject is inactive in hierarchy, unlike Unity, which
            // waits until the object is activated, and OnEnable is never called here.
            if (component is MonoBehaviour behaviour) behaviour.Send("Awake");
            return component;
        }

        private List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            if (!activeInHierarchy) return found;
            found.AddRange(components.OfType<MonoBehaviour>());
            foreach (Transform child in transform.children)
                found.AddRange(child.gameObject.ActiveBehaviours());
            return found;
        }

        internal void CloneInto(Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(name) { activeSelf = activeSelf };
            copies[this] = copy;
            foreach (Component component in components)
            {
                Component clone = component.CloneFor(copy);
                copy.components.Add(clone);
                copies[component] = clone;
            }
            copy.transform = (Transform)copies[transform];
            copy.transform.SetParent(parent, false);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.CloneInto(copy.transform, copies);
        }

        internal void DestroyNow()
        {
            SetActive(false);
            transform.SetParent(null, false);
            MarkDestroyed();
        }

        private void MarkDestroyed()
        {
            destroyed = true;
            Live.Remove(this);
            foreach (Component component in components) component.destroyed = true;
            foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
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

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform node, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !node.gameObject.activeInHierarchy) return;
            found.AddRange(node.gameObject.components.OfType<T>());
            foreach (Transform child in node.children) Collect(child, includeInactive, found);
        }

        internal virtual Component CloneFor(GameObject owner)
        {
            Component clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }

        internal void RemapReferences(Dictionary<Object, Object> copies)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.GetValue(this) is Object value && copies.TryGetValue(value, out Object copy))
                        field.SetValue(this, copy);
        }
    }

    public class MonoBehaviour : Component
    {
        private static readonly Dictionary<(Type, string), MethodInfo> Messages =
            new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls the engine message (Awake, LateUpdate, OnDisable) where the behaviour declares it.</summary>
        internal void Send(string message)
        {
            if (!Messages.TryGetValue((GetType(), message), out MethodInfo method))
            {
                for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                Messages[(GetType(), message)] = method;
            }
            method?.Invoke(this, null);
        }
    }

    /// <summary>2D and unrotated: a local point p is the parent's point localPosition + localScale * p.</summary>
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        internal virtual Vector2 localPosition
        {
            get { return Vector2.zero; }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            // worldPositionStays is ignored: the local values are kept, so the world position can
            // shift, unlike Unity, which with true adjusts the local values to keep it.
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        /// <summary>A direct child by name.</summary>
        public Transform Find(string name)
        {
            // Unity also accepts a slash-separated path to a deeper descendant; here the whole
            // string is compared with each direct child's name.
            return children.FirstOrDefault(child => child.name == name);
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector2 origin = localPosition;
            Vector3 point = new Vector3(origin.x + localScale.x * position.x,
                origin.y + localScale.y * position.y, localScale.z * position.z);
            return parent == null ? point : parent.TransformPoint(point);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 point = parent == null ? position : parent.InverseTransformPoint(position);
            Vector2 origin = localPosition;
            return new Vector3((point.x - origin.x) / localScale.x, (point.y - origin.y) / localScale.y,
                point.z / localScale.z);
        }

        internal override Component CloneFor(GameObject owner)
        {
            Transform clone = (Transform)base.CloneFor(owner);
            clone.children = new List<Transform>();
            clone.parent = null;
            return clone;
        }
    }

    /// <summary>
    /// Unity's rules: size = sizeDelta + (anchorMax - anchorMin) * parent size; the rect starts at
    /// -pivot * size; the pivot sits at the parent rect's min + parent size * (anchorMin +
    /// (anchorMax - anchorMin) * pivot) + anchoredPosition.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; } = Vector2.zero;
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        private Rect parentRect
        {
            get { return parent is RectTransform rectParent ? rectParent.rect : new Rect(0f, 0f, 0f, 0f); }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, parentRect.size);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        internal override Vector2 localPosition
        {
            get
            {
                Rect outer = parentRect;
                Vector2 anchor = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
                return new Vector2(outer.x, outer.y) + Vector2.Scale(outer.size, anchor) + anchoredPosition;
            }
        }
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Material : Object
    {
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public static Vector2 Scale(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static bool operator ==(Vector2 a, Vector2 b)
        {
            // The comparison is exact here, unlike Unity, which treats vectors that differ by a
            // tiny amount as equal.
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        public static implicit operator Vector3(Vector2 value)
        {
            return new Vector3(value.x, value.y, 0f);
        }

        public static implicit operator Vector2(Vector3 value)
        {
            return new Vector2(value.x, value.y);
        }

        public override bool Equals(object other)
        {
            return other is Vector2 vector && this == vector;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin
        {
            get { return x; }
        }

        public float xMax
        {
            get { return x + width; }
        }

        public float yMax
        {
            get { return y + height; }
        }

        public Vector2 size
        {
            get { return new Vector2(width, height); }
        }

        public Vector2 center
        {
            get { return new Vector2(x + width / 2f, y + height / 2f); }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }
    }

    public static class Time
    {
        public static int frameCount { get; private set; }

        /// <summary>
        /// The stand-in's own call for the host (the example and tests): runs one frame, in which
        /// every behaviour active in hierarchy gets its LateUpdate.
        /// </summary>
        public static void RunFrame()
        {
            frameCount++;
            foreach (GameObject gameObject in GameObject.Live.ToArray())
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
                    if (!behaviour.destroyed && gameObject.activeInHierarchy) behaviour.Send("LateUpdate");
        }
    }
}
