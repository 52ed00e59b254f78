// Stand-in for the Unity engine's object model: GameObjects in one scene with a parent/child
// hierarchy, active state, layers and components, found by name and by type, cloned and destroyed.
// Leaves out tags, assets, the editor and the engine's serializer: a clone copies every field but
// delegates and those marked NonSerialized.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>Marks the object; it leaves at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Host.Doomed.Add(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<T>()).ToArray();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            Host.Kept.Add(go);
        }

        static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            Host.Wake(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, Active = source.activeSelf };
            map[source] = copy;
            foreach (var c in source.Components)
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (var child in source.transform.Children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>
        /// Copies private fields too, skipping only NonSerialized, readonly and delegate fields.
        /// Unity's clone copies only serialized fields, so a private field without SerializeField
        /// keeps its initial value there but is copied in this stub.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = from.GetType(); t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(all))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        /// <summary>References inside the cloned tree point at their copies; arrays are copied.</summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (var i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            // Anything else is shared by reference, so a List or a plain class instance is the
            // same object in original and clone. Unity's serializer gives the clone its own copy
            // of serialized lists and serializable classes.
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool Active = true;

        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Host.Objects.Add(this);
        }

        public Transform transform => (Transform)Components[0];
        public bool activeSelf => Active;
        public bool activeInHierarchy => Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            Active = value;
            if (value) Host.Wake(this);
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            return Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<T>()).ToArray();
        }

        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.Children.ToArray().SelectMany(c => c.gameObject.Tree()));
        }

        /// <summary>Adds the components that T requires first; wakes T if this object is active.</summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!Components.Any(r.Type.IsInstanceOfType)) AddComponent(r.Type);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Host.Wake(this);
            return c;
        }

        /// <summary>A transform replaces the one the object has, as a UI object's RectTransform does.</summary>
        internal void Attach(Component c)
        {
            c.Owner = this;
            if (c is Transform t && Components.Count > 0)
            {
                t.TakeOver(transform);
                Components[0] = t;
            }
            else
            {
                Components.Add(c);
            }
        }

        /// <summary>Calls the named message on each of this object's scripts, as the host reports a contact.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var b in Components.OfType<MonoBehaviour>().ToArray()) Host.Send(b, methodName, value);
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only, whereas Unity's GameObject.Find reads a '/' in the name
            // as a path through the hierarchy.
            return Host.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        [NonSerialized]
        internal GameObject Owner;

        public GameObject gameObject => Owner;
        public Transform transform => Owner.transform;

        public override string name
        {
            get { return Owner.name; }
            set { Owner.name = value; }
        }

        public T GetComponent<T>() => Owner.GetComponent<T>();
        public T[] GetComponents<T>() => Owner.Components.OfType<T>().ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool Awoken, Started;
        [NonSerialized]
        internal List<IEnumerator> Routines = new List<IEnumerator>();

        /// <summary>Runs the routine to its first yield now, then one step a frame after Update.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Routines.Add(routine);
        }
    }

    public class Transform : Component
    {
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;
        [NonSerialized]
        Transform _parent;
        [NonSerialized]
        internal List<Transform> Children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : _parent.rotation.Inverse * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        Vector3 TransformPoint(Vector3 p)
        {
            var local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = _localRotation.Inverse * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - _localPosition);
            return new Vector3(v.x / _localScale.x, v.y / _localScale.y, v.z / _localScale.z);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var p = position;
            var r = rotation;
            _parent?.Children.Remove(this);
            _parent = parent;
            _parent?.Children.Add(this);
            if (!worldPositionStays) return;
            // Only position and rotation are restored here. Unity also adjusts localScale to keep
            // the world scale, while this stub leaves it unchanged.
            position = p;
            rotation = r;
        }

        /// <summary>A direct child by name.</summary>
        public Transform FindChild(string name) => Children.FirstOrDefault(c => c.name == name);

        internal void TakeOver(Transform old)
        {
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            Children = old.Children;
            foreach (var c in Children) c._parent = this;
            _parent = old._parent;
            _parent?.Children.Remove(old);
            _parent?.Children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type Type;

        public RequireComponent(Type type)
        {
            Type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
