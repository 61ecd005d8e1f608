// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform and RectTransform, with fake null, messages, activation and Instantiate as the engine does them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        // A destroyed object compares equal to null, as in the engine; two objects compare by identity.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null))
                return IsNull(b);
            if (ReferenceEquals(b, null))
                return IsNull(a);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Gives the short type name, as "Cube (GameObject)", where Unity writes the full one,
            // "Cube (UnityEngine.GameObject)".
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj)
        {
            Host.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Host.DestroyNow(obj);
        }

        /// <summary>
        /// A child object is passed over silently here, where Unity logs a warning that only root
        /// objects can be kept.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null && go.transform.parent == null)
                go.keepOnLoad = true;
        }

        /// <summary>
        /// Only components of active objects are searched, so asking for GameObject or another
        /// non-component type gives an empty array here, where Unity returns the matching objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.LiveObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        /// <summary>
        /// Clones the hierarchy; references, lists and events that point inside it point at the clone's
        /// counterparts, as the engine's Instantiate does.
        /// </summary>
        static Object Instantiate(Object original, Action<Transform> place)
        {
            // A source that is neither a GameObject nor a Component, such as a Material, fails
            // this cast with InvalidCastException here, where Unity returns a copy of it.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Value is Component c)
                    Remap(c, map);
            }
            clone.name = source.name + "(Clone)";
            place?.Invoke(clone.transform);
            Host.Adopt(clone);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source, map);
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map);
            return go;
        }

        internal Object CloneShallow()
        {
            // Every field is copied and then remapped, including private fields without
            // SerializeField. Unity copies only serialized fields, so in a Unity clone the other
            // fields start from their initializers.
            var copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }

        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v == null || f.FieldType.IsValueType || v is string)
                        continue;
                    f.SetValue(c, RemapValue(v, map));
                }
            }
        }

        static object RemapValue(object v, Dictionary<object, object> map)
        {
            if (map.TryGetValue(v, out object mapped))
                return mapped;
            if (v is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    object e = copy.GetValue(i);
                    if (e != null && map.TryGetValue(e, out object m))
                        copy.SetValue(m, i);
                }
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list)
                    copy.Add(e != null && map.TryGetValue(e, out object m) ? m : e);
                return copy;
            }
            if (v is Events.UnityEventBase ev)
                return ev.CloneFor(map);
            // An instance of a plain class is shared by the source and the clone here, and so is
            // any list or array element that is not in the map. Unity gives the clone its own copy
            // of a serializable class.
            return v;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        internal bool isPrefab;

        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Host.Register(this);
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(t);
        }

        // Clone constructor used by Instantiate; the map records source -> clone for every object made.
        internal GameObject(GameObject source, Dictionary<object, object> map)
        {
            name = source.name;
            activeSelfValue = source.activeSelfValue;
            map[source] = this;
            foreach (Component c in source.components)
            {
                var copy = (Component)c.CloneShallow();
                map[c] = copy;
                Attach(copy);
                if (copy is Transform t)
                {
                    // The tree is cloned parent first, so a parent inside it is already mapped.
                    transform = t;
                    t.children = new List<Transform>();
                    Transform sourceParent = ((Transform)c).parentTransform;
                    t.parentTransform = sourceParent != null && map.TryGetValue(sourceParent, out object p) ? (Transform)p : null;
                    t.parentTransform?.children.Add(t);
                }
            }
            Host.Register(this);
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            if (c is MonoBehaviour mb)
                mb.ResetLifecycle();
            components.Add(c);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get { return !isPrefab && !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            Host.ChangeHierarchy(this, () => activeSelfValue = value);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 == typeof(RectTransform) && !(transform is RectTransform))
                    ReplaceTransform();
                else if (GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0);
            }
            if (type == typeof(RectTransform))
            {
                ReplaceTransform();
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Host.FillSerializedCollections(c);
            Attach(c);
            Host.ComponentAdded(c);
            return c;
        }

        void ReplaceTransform()
        {
            var old = transform;
            var rt = new RectTransform();
            rt.CopyFrom(old);
            components[components.IndexOf(old)] = rt;
            rt.gameObject = this;
            transform = rt;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>Depth first, this object first; inactive children are passed over.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>(GetComponents<T>());
            foreach (Transform child in transform.children.ToList())
            {
                if (includeInactive || child.gameObject.activeSelf)
                    result.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return result.ToArray();
        }

        /// <summary>
        /// The name is matched whole, so a path such as "Canvas/Panel" finds nothing unless an
        /// object bears that exact name, whereas Unity walks such a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.LiveObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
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

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                Host.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal void ResetLifecycle()
        {
            awoken = false;
            started = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        internal void CopyFrom(Transform other)
        {
            parentTransform = other.parentTransform;
            children = other.children;
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
            if (parentTransform != null)
                parentTransform.children[parentTransform.children.IndexOf(other)] = this;
            foreach (Transform child in children)
                child.parentTransform = this;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Local position, scale and rotation are kept, so the world position moves with the new
        /// parent. Unity's SetParent by default keeps the world position and changes the local one.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (parentTransform == newParent)
                return;
            Host.ChangeHierarchy(gameObject, () =>
            {
                parentTransform?.children.Remove(this);
                parentTransform = newParent;
                newParent?.children.Add(this);
            });
        }

        public Vector3 lossyScale
        {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        // Rotation of parents is left out: nothing here places children of a rotated parent.
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set { localPosition = parent == null ? value : Vector3.Scale(value - parent.position, Vector3.Inverse(parent.lossyScale)); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            // The value is stored as the local rotation even under a rotated parent. Unity stores
            // it relative to the parent, so the world rotation reads back as set.
            set { localRotation = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
    }
}
