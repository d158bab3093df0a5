// Stand-in for UnityEngine (the Unity engine): objects, components and behaviours, so that the
// game's scripts run outside Unity. A plain stand-in written from the game's calls, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// GameObject.live lists every object not yet destroyed, and searches and each Engine frame
    /// read it; a GameObject owns its components, its Transform holds the parent and child links,
    /// and activation changes run down active children, calling Awake, OnEnable and OnDisable
    /// through Engine.Call, while destroying also calls OnDestroy and stops the behaviour's
    /// coroutines.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// Only this conversion treats a destroyed object as missing: with no == overload here, obj
        /// == null stays false after Destroy, whereas Unity's == reports a destroyed object as
        /// null.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return (object)obj != null && !obj.destroyed;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in GameObject.live.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T self)
                    found.Add(self);
                found.AddRange(go.components.OfType<T>());
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType<Object>().FirstOrDefault(type.IsInstanceOfType);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform root = (target as GameObject)?.transform ?? (target as Component)?.transform;
            // Unity applies DontDestroyOnLoad only to root objects and warns otherwise; here the
            // root above the target is found and kept, with all its children.
            while (root != null && root.parent != null)
                root = root.parent;
            if (root != null)
                root.gameObject.keptOnLoad = true;
        }

        /// <summary>
        /// Destruction happens at once here, callbacks included; Unity defers it until after the
        /// current frame's updates.
        /// </summary>
        public static void Destroy(Object target)
        {
            if (target is GameObject go)
                go.DestroyNow();
            else if (target is Component component)
                component.gameObject.RemoveComponent(component);
            else if ((object)target != null)
                target.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        readonly Transform ownTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            ownTransform = AddComponent<Transform>();
            live.Add(this);
        }

        public Transform transform { get { return ownTransform; } }
        public bool activeSelf { get; private set; }
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            return live.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy)
                HierarchyActiveChanged(!wasActive);
        }

        void HierarchyActiveChanged(bool nowActive)
        {
            foreach (Behaviour behaviour in components.OfType<Behaviour>().ToArray())
            {
                if (nowActive)
                    behaviour.Activate();
                else
                    behaviour.Deactivate();
            }
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                    child.gameObject.HierarchyActiveChanged(nowActive);
            }
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour behaviour && activeInHierarchy)
                behaviour.Activate();
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>Searches this object and its children depth first, inactive ones included.</summary>
        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(true).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy)
                found.AddRange(components.OfType<T>());
            foreach (Transform child in transform)
                found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return found.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>Calls the named method, public or not, on each behaviour of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
                received |= Engine.Call(behaviour, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal void RemoveComponent(Component component)
        {
            if (component is Behaviour behaviour)
                behaviour.Destroyed(activeInHierarchy);
            components.Remove(component);
            component.destroyed = true;
        }

        internal void DestroyNow()
        {
            if (destroyed)
                return;
            foreach (Transform child in transform.Cast<Transform>().ToArray())
                child.gameObject.DestroyNow();
            bool active = activeInHierarchy;
            foreach (Behaviour behaviour in components.OfType<Behaviour>().ToArray())
                behaviour.Destroyed(active);
            foreach (Component component in components)
                component.destroyed = true;
            transform.parent = null;
            destroyed = true;
            live.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable", null);
            }
        }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake", null);
            }
            if (isEnabled && !destroyed)
                Engine.Call(this, "OnEnable", null);
        }

        internal void Deactivate()
        {
            if (isEnabled && awoken)
                Engine.Call(this, "OnDisable", null);
            Engine.StopCoroutines(this, null);
        }

        internal void Destroyed(bool wasActive)
        {
            if (wasActive)
                Deactivate();
            if (awoken)
                Engine.Call(this, "OnDestroy", null);
            Engine.StopCoroutines(this, null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        /// <summary>Starts the named coroutine method, public or not, with the value as its argument.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = (IEnumerator)Engine.Invoke(this, methodName, value);
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            // Only offsets add up here; Unity also applies the parents' rotation and scale.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                // The local position is kept, so the world position moves with the new parent,
                // whereas Unity's parent setter keeps the world position.
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
