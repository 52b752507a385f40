// Stand-in for the Unity engine, not Unity itself: only the members the game calls, with the
// engine's own part in Engine.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Components of type T on the active objects of the scene.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            all.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// As in Unity, only active objects are found.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Unlike Unity, which also accepts a path such as "a/b", this stub matches only a
            // whole object name.
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// OnEnable runs at once when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // Only OnEnable is sent here; Unity also runs Awake first.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy)
                Engine.Send(component, "OnEnable");
            return component;
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            // Deactivating sends no OnDisable, and reactivating sends OnEnable only to this
            // object's own components, whereas Unity notifies the children in the hierarchy too.
            if (!wasActive && activeInHierarchy)
                foreach (Component component in components.ToArray())
                    Engine.Send(component, "OnEnable");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    /// <summary>
    /// Position only: no rotation, so right is always the x axis.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        private Transform _parent;
        private List<Transform> _children = new List<Transform>();

        public Vector3 right
        {
            get { return new Vector3(1f, 0f, 0f); }
        }

        public Transform parent
        {
            get { return _parent; }
            // Position is a plain field, so a child keeps its own coordinates and does not follow
            // its parent as it would in Unity; a null parent throws here, where Unity detaches the
            // object.
            set { _parent = value; value._children.Add(this); }
        }

        public Transform Find(string childName)
        {
            return _children.FirstOrDefault(t => t.gameObject.name == childName);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponentAttribute : Attribute
    {
        public RequireComponentAttribute(Type type)
        {
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        public float mass = 1f;
        public bool isKinematic;
        internal Vector2 force;

        public void AddForce(Vector2 f)
        {
            force += f;
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    /// <summary>
    /// An axis-aligned box of size centred on the object.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public class Collision2D
    {
    }

    public class AudioSource : Component
    {
        public float pitch = 1f;
        public float volume = 1f;
    }

    /// <summary>
    /// An orthographic camera looking along z, with no rotation.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        public static Camera main
        {
            get
            {
                GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
                return camera == null ? null : camera.GetComponent<Camera>();
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
        }
    }

    public class Sprite : Object
    {
    }
}
