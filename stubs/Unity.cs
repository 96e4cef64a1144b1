// Stands in for the Unity engine: objects with its null check, game objects, components, transforms and the value types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // Destroying an object also destroys what hangs from it.
        internal virtual bool Destroyed => destroyed;

        /// <summary>
        /// Takes effect at once here, while Unity delays destruction until after the current
        /// frame's update.
        /// </summary>
        public static void Destroy(Object obj)
        {
            (obj as GameObject)?.SetActive(false);
            obj.destroyed = true;
        }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed;
            bool bNull = b is null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        /// <summary>
        /// The name is not kept and only a RectTransform in the list is honoured, whereas Unity
        /// names the object and adds every listed component.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            Components.Add(transform);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal override bool Destroyed => destroyed || transform.parent is not null && transform.parent.Destroyed;

        /// <summary>
        /// Only OnDisable is sent here, while Unity also sends OnEnable when an object becomes
        /// active.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive && !activeInHierarchy)
            {
                Send("OnDisable");
            }
        }

        /// <summary>
        /// Awake is sent even when the object is inactive, and no OnEnable follows, unlike Unity,
        /// which waits for activation.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            Components.Add(component);
            component.Send("Awake");
            return component;
        }

        // To this object and its active children, as the engine sends to scripts.
        private void Send(string message)
        {
            Components.ForEach(component => component.Send(message));
            foreach (Transform child in transform.Children.Where(child => child.gameObject.activeSelf))
            {
                child.gameObject.Send(message);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        internal override bool Destroyed => destroyed || gameObject.Destroyed;

        public T GetComponentInChildren<T>(bool includeInactive) where T : class
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
            {
                return null;
            }
            return gameObject.Components.OfType<T>().FirstOrDefault()
                ?? transform.Children.Select(child => child.GetComponentInChildren<T>(includeInactive))
                    .FirstOrDefault(found => found != null);
        }

        internal void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, null);
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        protected Vector3 localPosition;

        public Transform parent { get; private set; }

        public Quaternion rotation { get; set; }

        public int childCount => Children.Count;

        public Vector3 position
        {
            // Parents only add their offsets here, while Unity also applies the parent's rotation
            // and scale.
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        /// <summary>
        /// A null parent throws here, while Unity accepts it to detach the transform.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parent?.Children.Remove(this);
            parent = newParent;
            newParent.Children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }

        public Vector2 anchorMax { get; set; }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; }

        // Measured from the parent's position, in its units.
        public Vector2 anchoredPosition
        {
            // Anchors play no part here, unlike Unity, which measures this from the anchors'
            // reference point.
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        // Bottom left, top left, top right, bottom right.
        public void GetWorldCorners(Vector3[] corners)
        {
            Vector3 min = position - new Vector3(pivot.x * sizeDelta.x, pivot.y * sizeDelta.y, 0f);
            corners[0] = min;
            corners[1] = min + new Vector3(0f, sizeDelta.y, 0f);
            corners[2] = min + new Vector3(sizeDelta.x, sizeDelta.y, 0f);
            corners[3] = min + new Vector3(sizeDelta.x, 0f, 0f);
        }
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public record struct Color(float r, float g, float b);

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; }

        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform => (RectTransform)transform;
    }
}
