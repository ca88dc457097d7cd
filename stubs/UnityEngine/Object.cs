// Stand-in for the Unity engine: objects, game objects, components and transforms, written from
// the calls the game's scripts make. No rendering, physics or audio output.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string ObjectName;
        internal bool Destroyed;

        public virtual string name
        {
            get { return ObjectName; }
            set { ObjectName = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null)
            {
                return (object)b == null || b.Destroyed;
            }
            if ((object)b == null)
            {
                return a.Destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            // This is plain reference equality, so a destroyed object's Equals(null) is false.
            // Unity's Equals treats a destroyed object as null, as == does.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Puts a copy of a game object (a prefab asset or a scene object) into the scene.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject;
            // Only a GameObject can be copied here; a component is rejected with the null message.
            // Unity also instantiates components.
            if (source == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            // Awake waits until the whole copy is built.
            bool inFrame = Engine.InFrame;
            Engine.InFrame = false;
            GameObject copy = source.Copy(null);
            Engine.InFrame = inFrame;
            copy.name = source.name + "(Clone)";
            if (inFrame)
            {
                Engine.AwakeTree(copy);
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0.0f);
        }

        /// <summary>
        /// The object goes at the end of the frame in which t seconds have passed.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                Engine.ScheduleDestroy(obj, Time.time + t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Any object is flagged, a child too. Unity only keeps root objects this way and warns
            // otherwise.
            go.KeepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool Active = true;
        internal bool KeepOnLoad;
        internal bool IsAsset;

        /// <summary>
        /// Any string is accepted; Unity throws when setting a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        /// <summary>
        /// A RectTransform among the types becomes the object's transform, as for UI objects.
        /// </summary>
        public GameObject(string name, params Type[] components) : this(name, false, components)
        {
        }

        internal GameObject(string name, bool asset, params Type[] components)
        {
            this.name = name;
            IsAsset = asset;
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            if (!asset)
            {
                Engine.Objects.Add(this);
            }

            foreach (Type type in components)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return (Transform)Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return Active; }
        }

        public bool activeInHierarchy
        {
            get { return Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Deactivating calls nothing on scripts here, while Unity sends OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            Active = value;
            if (value && Engine.InFrame)
            {
                Engine.AwakeTree(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component component in Components)
            {
                if (!component.Destroyed && component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            Collect(found, false);
            return found.ToArray();
        }

        /// <summary>
        /// Components of this object and its descendants, active objects only.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            if (activeInHierarchy)
            {
                Collect(found, true);
            }
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool children)
        {
            foreach (Component component in Components)
            {
                if (!component.Destroyed && component is T match)
                {
                    found.Add(match);
                }
            }

            if (children)
            {
                foreach (Transform child in transform.Children)
                {
                    if (child.gameObject.Active)
                    {
                        child.gameObject.Collect(found, true);
                    }
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (component is MonoBehaviour behaviour && !IsAsset)
            {
                Engine.Behaviours.Add(behaviour);
                if (Engine.InFrame && activeInHierarchy)
                {
                    Engine.Awake(behaviour);
                }
            }
            return component;
        }

        void Attach(Component component)
        {
            component.Owner = this;
            Components.Add(component);
        }

        /// <summary>
        /// Finds an active object by name, or by a path of names such as "A/B".
        /// </summary>
        public static GameObject Find(string name)
        {
            // Slashes are trimmed and the path matches as a suffix, so a leading slash does not
            // limit the search to root objects as in Unity.
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.Destroyed && go.activeInHierarchy && go.EndsWith(path))
                {
                    return go;
                }
            }
            return null;
        }

        bool EndsWith(string[] path)
        {
            Transform current = transform;
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (current == null || current.gameObject.name != path[i])
                {
                    return false;
                }
                current = current.parent;
            }
            return true;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.Destroyed && go.tag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Calls the named method on every script of this object, as the physics engine does for
        /// contact messages such as OnTriggerEnter2D.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in Components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.Destroyed)
                {
                    Engine.Send(behaviour, methodName, value);
                }
            }
        }

        /// <summary>
        /// Copies this object and its children with fresh components of the same types. Public
        /// fields of the scripts are carried over, as the engine does for serialized fields.
        /// </summary>
        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name, false, transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = tag;
            copy.layer = layer;
            copy.Active = Active;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;

            foreach (Component component in Components)
            {
                if (component is Transform || component.Destroyed)
                {
                    continue;
                }

                Component fresh = copy.AddComponent(component.GetType());
                // Only public fields are copied, as references unchanged. Properties such as a
                // collider's radius keep their defaults, and references into the copied tree still
                // point at the original. Unity copies serialized state and remaps such references.
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    field.SetValue(fresh, field.GetValue(component));
                }
            }

            foreach (Transform child in transform.Children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject Owner;

        public GameObject gameObject
        {
            get { return Owner; }
        }

        public Transform transform
        {
            get { return Owner.transform; }
        }

        public string tag
        {
            get { return Owner.tag; }
        }

        public override string name
        {
            get { return Owner.name; }
            set { Owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return Owner.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return Owner.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Owner.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName, object value)
        {
            Owner.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain flag: it sends no OnEnable or OnDisable, as Unity would.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Started;
    }

    /// <summary>
    /// A position composes with the parent's position. Scale and rotation are kept per object.
    /// </summary>
    public class Transform : Component
    {
        Transform Parent;
        internal readonly List<Transform> Children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; }

        public Vector3 position
        {
            // Only the parent's position is added; Unity also applies the parent's scale and
            // rotation.
            get { return Parent == null ? localPosition : Parent.position + localPosition; }
            set { localPosition = Parent == null ? value : value - Parent.position; }
        }

        public Vector3 right
        {
            get
            {
                float angle = rotation.eulerAngles.z * Mathf.PI / 180.0f;
                return new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0.0f);
            }
        }

        /// <summary>
        /// Setting the parent keeps the local position, scale and rotation.
        /// </summary>
        public Transform parent
        {
            get { return Parent; }
            set
            {
                // Unity's parent setter keeps the world position instead.
                if (Parent != null)
                {
                    Parent.Children.Remove(this);
                }
                Parent = value;
                if (value != null)
                {
                    value.Children.Add(this);
                }
            }
        }

        /// <summary>
        /// Finds a direct child by name, inactive ones too, or a path of names such as "A/B".
        /// </summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.Children)
                {
                    if (!child.Destroyed && child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMax { get; set; }
    }
}
