// Stand-in for Unity's UnityEngine.GameObject: a named node of the scene that holds components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal readonly bool asset;
        readonly Transform _transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false)
        {
        }

        /// <summary>An asset object (a loaded prefab template) is kept out of the scene and never wakes.</summary>
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            _transform = (Transform)Attach(typeof(Transform));
            if (!asset)
                Player.objects.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && !asset && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            Player.Sync(this);
        }

        /// <summary>Adds a component without any of its messages.</summary>
        internal Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && !asset)
                Player.behaviours.Add(behaviour);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = Attach(componentType);
            Player.Wake(component);
            return component;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component component in components)
                if (type.IsInstanceOfType(component) && !component.destroyed)
                    return component;
            return null;
        }

        /// <summary>
        /// Returns the component of the type; where the object has none (the scene or prefab would
        /// have held it) a fresh one is added, if the type can be made.
        /// </summary>
        public Component GetComponent(Type type)
        {
            Component component = FindComponent(type);
            if (component == null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
                component = AddComponent(type);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>
        /// The components of the type that the object holds, none made.
        /// </summary>
        public Component[] GetComponents(Type type)
        {
            return components.FindAll(component => type.IsInstanceOfType(component) && !component.destroyed).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            foreach (T found in GetComponentsInChildren<T>(false))
                return found;
            return GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject gameObject, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
                return;
            foreach (Component component in gameObject.components)
                if (component is T match && !component.destroyed)
                    found.Add(match);
            foreach (Transform child in gameObject._transform.children)
                Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>
        /// Finds an active object by name, or by a path "A/B" from a root. Where none is found
        /// (the scene would have held it) an empty object is made at that path.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] names = name.Trim('/').Split('/');
            if (names.Length == 1 && !name.StartsWith("/"))
            {
                foreach (GameObject gameObject in Player.objects)
                    if (gameObject.name == name && gameObject.activeInHierarchy)
                        return gameObject;
            }
            GameObject root = null;
            foreach (GameObject gameObject in Player.objects)
                if (gameObject.name == names[0] && gameObject._transform.parent == null && gameObject.activeSelf && !gameObject.destroyed)
                {
                    root = gameObject;
                    break;
                }
            if (root == null)
                root = new GameObject(names[0]);
            if (names.Length == 1)
                return root;
            return root.transform.Find(string.Join("/", names, 1, names.Length - 1)).gameObject;
        }
    }
}
