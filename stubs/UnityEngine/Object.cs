// Stand-in for Unity's UnityEngine.Object: names, destruction, cloning and lookups of engine objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        static bool IsGone(Object obj)
        {
            return (object)obj == null || obj.destroyed;
        }

        public static implicit operator bool(Object obj)
        {
            return !IsGone(obj);
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsGone(a) || IsGone(b))
                return IsGone(a) && IsGone(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other is Object obj)
                return this == obj;
            return other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>Destroys the object at the end of the current frame, as Unity does.</summary>
        public static void Destroy(Object obj)
        {
            if ((object)obj != null)
                Player.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object found in Player.FindAll(type))
                return found;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform transform = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (transform != null)
            {
                transform.position = position;
                transform.rotation = rotation;
            }
            return copy;
        }

        /// <summary>
        /// Copies an object. A GameObject is copied with its whole hierarchy and components; the
        /// components' serialised fields are copied, and references into the copied hierarchy are
        /// pointed at the copy. The copy is a new root object named "original(Clone)".
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                // Any object other than a GameObject or component is copied shallowly with all its
                // fields, unserialised ones included, unlike Unity, which copies only serialised
                // data.
                Object copy = (Object)original.MemberwiseClone();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyHierarchy(sourceObject, null, map);
            root.name = sourceObject.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component source && !(source is Transform))
                    CopyFields(source, (Component)pair.Value, map);
            Player.Sync(root);
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false);
            map[source] = copy;
            copy.activeSelf = source.activeSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            Transform transform = copy.transform;
            map[source.transform] = transform;
            transform.localPosition = source.transform.localPosition;
            transform.localRotation = source.transform.localRotation;
            transform.localScale = source.transform.localScale;
            if (parent != null)
                transform.Attach(parent);
            foreach (Component component in source.components)
            {
                if (component is Transform)
                    continue;
                Component copyComponent = copy.Attach(component.GetType());
                if (component is Behaviour behaviour)
                    ((Behaviour)copyComponent).enabledSelf = behaviour.enabledSelf;
                map[component] = copyComponent;
            }
            foreach (Transform child in source.transform.children)
                CopyHierarchy(child.gameObject, transform, map);
            return copy;
        }

        /// <summary>Copies the fields Unity would serialise: public or [SerializeField], of a serialisable type.</summary>
        static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    if (serialized && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(field.FieldType))
                        field.SetValue(copy, CopyValue(field.GetValue(source), map));
                }
            }
        }

        static bool Serializable(Type type)
        {
            if (type.IsArray)
                return Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(type.GetGenericArguments()[0]);
            // Every value type passes here, and arrays and lists nest to any depth, whereas Unity
            // serialises only primitives, enums, its own structs and [Serializable] structs, and
            // no jagged arrays or nested lists.
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type));
        }

        /// <summary>A value for the copy: references into the copied hierarchy re-pointed, lists, arrays and serialisable classes copied.</summary>
        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null serialisable class or list stays null in the copy here, whereas Unity's
            // serialiser gives the copy a new empty instance.
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (value is Object obj)
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
