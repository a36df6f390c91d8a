// Stand-in for the Unity engine: objects, game objects, components, transforms and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        /// <summary>
        /// Only one required type is taken here, unlike Unity, whose attribute also has
        /// constructors for two or three types.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class Object
    {
        internal bool m_destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_destroyed, bNull = b is null || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjectsOfType(type); }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = Engine.FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_prefab;

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            transform = new Transform { m_gameObject = this };
            m_components.Add(transform);
            Engine.m_objects.Add(this);
        }

        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is taken as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get { return m_active && (transform.m_parent is null || transform.m_parent.gameObject.activeInHierarchy); }
        }

        internal bool InScene
        {
            get { return !m_destroyed && activeInHierarchy && !IsPrefab; }
        }

        private bool IsPrefab
        {
            get { return m_prefab || !(transform.m_parent is null) && transform.m_parent.gameObject.IsPrefab; }
        }

        public void SetActive(bool value)
        {
            m_active = value;
            if (!value)
            {
                Engine.StopInactiveCoroutines();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) is null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.m_gameObject = this;
            m_components.Add(component);
            Engine.AwakeAdded(new[] { component });
            return component;
        }

        public Component GetComponent(Type type)
        {
            return m_components.Find(c => type.IsInstanceOfType(c) && !c.m_destroyed);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t && !c.m_destroyed)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        // Like Unity, only active objects are searched.
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (activeInHierarchy)
            {
                found.AddRange(GetComponents<T>());
                foreach (Transform child in transform.m_children)
                {
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>());
                }
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options); }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awakened;
        internal bool m_started;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
    }

    // Positions follow the parents' positions and scales; rotations are kept but not applied.
    public sealed class Transform : Component
    {
        internal Vector3 m_localPosition;
        internal Vector3 m_localScale = Vector3.one;
        internal Quaternion m_rotation;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Quaternion rotation
        {
            get { return m_rotation; }
            set { m_rotation = value; }
        }

        public Vector3 lossyScale
        {
            get { return m_parent is null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 position
        {
            get { return m_parent is null ? m_localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition); }
            set { m_localPosition = m_parent is null ? value : Divide(value - m_parent.position, m_parent.lossyScale); }
        }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 worldPosition = position, worldScale = lossyScale;
                if (!(m_parent is null))
                {
                    m_parent.m_children.Remove(this);
                }
                m_parent = value;
                if (!(value is null))
                {
                    value.m_children.Add(this);
                }
                position = worldPosition;
                m_localScale = value is null ? worldScale : Divide(worldScale, value.lossyScale);
            }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index) { return m_children[index]; }
        public void Translate(Vector3 translation) { position += translation; }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }

    // Instantiate copies a hierarchy with the fields of its components: references into the hierarchy
    // point at the copies; arrays, lists and [Serializable] classes are copied the same way; strings,
    // delegates and outside objects are shared; other objects (e.g. a dictionary) keep the copy's own.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var component = original as Component;
            GameObject source = component is null ? (GameObject)original : component.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var components = new List<Component>();
            GameObject root = CloneTree(source, map, components);
            root.name = source.name + "(Clone)";
            root.transform.m_localPosition = position ?? source.transform.position;
            root.transform.m_rotation = rotation ?? source.transform.rotation;
            foreach (Component c in components)
            {
                CopyFields(c, map[c], c.GetType(), typeof(Component), map);
            }
            Engine.AwakeAdded(components.ConvertAll(c => (Component)map[c]));
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<Component> components)
        {
            var go = new GameObject(source.name) { tag = source.tag, m_active = source.m_active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.m_localPosition = source.transform.m_localPosition;
            go.transform.m_localScale = source.transform.m_localScale;
            go.transform.m_rotation = source.transform.m_rotation;
            foreach (Component c in source.m_components)
            {
                if (!(c is Transform) && !c.m_destroyed)
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.m_gameObject = go;
                    go.m_components.Add(copy);
                    map[c] = copy;
                    components.Add(c);
                }
            }
            foreach (Transform child in source.transform.m_children)
            {
                Transform copy = CloneTree(child.gameObject, map, components).transform;
                copy.m_parent = go.transform;
                go.transform.m_children.Add(copy);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Type type, Type stop, Dictionary<object, object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != stop; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    object value = field.GetValue(source);
                    if (!field.IsDefined(typeof(NonSerializedAttribute), false) && (Copied(value) || value is Object || value is Delegate))
                    {
                        field.SetValue(target, Copy(value, map));
                    }
                }
            }
        }

        private static bool Copied(object value)
        {
            Type type = value is null ? null : value.GetType();
            return type == null || value is string || type.IsValueType || value is Array
                || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)
                || type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System");
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            object copy = null;
            if (value is null || map.TryGetValue(value, out copy))
            {
                return copy;
            }
            if (value is string || value.GetType().IsValueType || !Copied(value) || value is Component || value is GameObject)
            {
                return value;
            }
            if (value is Array array)
            {
                var arrayCopy = (Array)array.Clone();
                map[value] = arrayCopy;
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(Copy(array.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            if (value is IList list)
            {
                var listCopy = (IList)Activator.CreateInstance(value.GetType());
                map[value] = listCopy;
                foreach (object item in list)
                {
                    listCopy.Add(Copy(item, map));
                }
                return listCopy;
            }
            copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
            map[value] = copy;
            CopyFields(value, copy, value.GetType(), typeof(object), map);
            return copy;
        }
    }
}
