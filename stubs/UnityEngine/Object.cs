// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour). Not the engine: only what the game calls, so that its scripts run.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// This flag only marks the object. Unlike Unity, which overloads == so that a destroyed
        /// object equals null, this stub leaves the reference unequal to null.
        /// </summary>
        internal bool destroyed;

        /// <summary>
        /// Copies the hierarchy of a game object (or of a component's object) as the engine does
        /// for prefabs: serialized fields are copied and references into the copied hierarchy are
        /// pointed at the copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Copy(source, null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    CopyFields(component, pair.Value, map);
                }
            }
            // In Unity, Awake runs on an active copy during Instantiate; in this stub it runs on
            // the next Host.Frame.
            return (T)map[original];
        }

        static void Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, unlike Unity, which adds "(Clone)" to the name of
            // the copied root.
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            var transform = copy.transform;
            transform.SetParent(parent, false);
            transform.localPosition = source.transform.localPosition;
            transform.localEulerAngles = source.transform.localEulerAngles;
            transform.localScale = source.transform.localScale;
            map[source.transform] = transform;
            foreach (var component in source.components)
            {
                if (!(component is Transform))
                {
                    map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
                }
            }
            foreach (Transform child in source.transform)
            {
                Copy(child.gameObject, transform, map);
            }
        }

        static readonly Dictionary<Type, List<FieldInfo>> serialized = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>The fields the engine serializes: the public ones.</summary>
        static List<FieldInfo> Serialized(Type type)
        {
            if (!serialized.TryGetValue(type, out var fields))
            {
                fields = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                {
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        // Only public fields are copied here; Unity also serializes private fields
                        // marked [SerializeField].
                        if (!field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly)
                        {
                            fields.Add(field);
                        }
                    }
                }
                serialized[type] = fields;
            }
            return fields;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var field in Serialized(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value is Delegate)
            {
                return value;
            }
            if (value is Object reference)
            {
                return map.TryGetValue(reference, out var copy) ? copy : reference;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (value is Array array)
            {
                var result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return result;
            }
            if (type.IsValueType)
            {
                CopyFields(value, value, map);
                return value;
            }
            if (type.IsDefined(typeof(SerializableAttribute)))
            {
                var result = Activator.CreateInstance(type);
                CopyFields(value, result, map);
                return result;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";

        internal bool activeSelf_ = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            this.Attach(new Transform());
            Host.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)this.components[0]; }
        }

        public bool activeSelf
        {
            get { return this.activeSelf_; }
            internal set { this.activeSelf_ = value; }
        }

        public bool activeInHierarchy
        {
            get { return this.activeSelf_ && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            this.activeSelf_ = value;
            if (!value)
            {
                // A body that leaves the scene comes back at rest.
                foreach (var body in this.transform.GetComponentsInChildren<Rigidbody>(true))
                {
                    body.velocity = Vector3.zero;
                }
            }
        }

        internal Component Attach(Component component)
        {
            component.gameObject_ = this;
            this.components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)this.Attach(new T());
        }

        public T GetComponent<T>()
        {
            foreach (var component in this.components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>Calls the named method, whatever its access, on every script of the object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // If no script has the method, this stub does nothing; by default Unity reports an
            // error that the message had no receiver.
            foreach (var component in this.components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Host.Call(behaviour, methodName, value);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject gameObject_;

        public GameObject gameObject
        {
            get { return this.gameObject_; }
        }

        public Transform transform
        {
            get { return this.gameObject_.transform; }
        }

        public override string name
        {
            get { return this.gameObject_ != null ? this.gameObject_.name : null; }
            set { this.gameObject_.name = value; }
        }

        public T GetComponent<T>()
        {
            return this.gameObject_.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this.transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform transform, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !transform.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var component in transform.gameObject.components)
            {
                if (component is T item)
                {
                    found.Add(item);
                }
            }
            foreach (Transform child in transform)
            {
                Collect(child, includeInactive, found);
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake;
        internal bool started;
    }
}
