// Stands in for the Unity engine (not the engine): GameObject, with its components and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Deactivating only clears the flag. Unity also calls OnDisable on the object's scripts when
    /// it is deactivated, and nothing on the false path here does that.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name = "New Game Object") : this(name, typeof(Transform)) { }

        // A RectTransform among the types takes the place of the Transform, as in Unity.
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Type transformType = types.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            transform = (Transform)Attach((Component)Activator.CreateInstance(transformType));
            Engine.objects.Add(this);
            foreach (Type t in types.Where(t => t != transformType))
                Add((Component)Activator.CreateInstance(t));
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
            if (value)
                Engine.Wake(this);
        }

        internal Component Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            Engine.components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        Component Add(Component c)
        {
            Attach(c);
            if (activeInHierarchy)
                Engine.Awake(c as MonoBehaviour);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        // The object itself first, then its children, depth first, leaving out inactive children.
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>(components.OfType<T>());
            foreach (Transform child in transform)
                if (child.gameObject.active)
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        public void SendMessage(string methodName)
        {
            if (destroyed)
                throw new MissingReferenceException(name);
            foreach (Component c in components.ToList())
                Engine.Call(c, methodName);
        }
    }
}
