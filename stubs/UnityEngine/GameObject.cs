// Plain stand-in of the Unity engine for running the game headless: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool keptOnLoad;
        internal bool destroying;

        public bool isStatic { get; set; }

        public GameObject()
            : this("New Game Object")
        {
        }

        /// <summary>A new active root object with a Transform.</summary>
        public GameObject(string name)
        {
            objectName = name;
            Attach(new Transform());
            EngineLoop.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Activating runs Awake of components not yet awoken; deactivating stops the coroutines of
        /// the behaviours below.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            HierarchyActiveChanged(wasActive);
        }

        internal void HierarchyActiveChanged(bool wasActive)
        {
            if (!wasActive && activeInHierarchy)
            {
                AwakeTree();
            }
            else if (wasActive && !activeInHierarchy)
            {
                EngineLoop.StopInactiveCoroutines();
            }
        }

        internal void AwakeTree()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.awoken && !b.destroyed)
                {
                    b.RunAwake();
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.AwakeTree();
            }
        }

        internal Component Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                EngineLoop.behaviours.Add(b);
            }
            return c;
        }

        internal void ReplaceTransform(RectTransform rt)
        {
            Transform old = transform;
            rt.owner = this;
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.parent_ = old.parent_;
            if (old.parent_ != null)
            {
                old.parent_.children[old.parent_.children.IndexOf(old)] = rt;
            }
            rt.children.AddRange(old.children);
            foreach (Transform child in rt.children)
            {
                child.parent_ = rt;
            }
            components[0] = rt;
            old.destroyed = true;
        }

        /// <summary>Adds a component and runs its Awake at once when the object is active.</summary>
        public T AddComponent<T>() where T : Component
        {
            T c = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            if ((c is UI.Graphic || c is Canvas || c is UI.LayoutGroup || c is UI.LayoutElement) && !(transform is RectTransform))
            {
                ReplaceTransform(new RectTransform());
            }
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && activeInHierarchy)
            {
                b.RunAwake();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        /// <summary>Depth first, this object first; inactive objects only when includeInactive.</summary>
        internal T GetComponentInChildren<T>(bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                T found = GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>The components of type T on this object and its children that are active.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectComponents(found);
            return found.ToArray();
        }

        private void CollectComponents<T>(List<T> found)
        {
            if (activeInHierarchy)
            {
                foreach (Component c in components)
                {
                    if (c is T)
                    {
                        found.Add((T)(object)c);
                    }
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CollectComponents(found);
            }
        }

        /// <summary>The first active object with this name, or null.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.objectName == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        internal override Object NameHolder()
        {
            return owner;
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// Its messages Awake, Start, Update, LateUpdate and OnDestroy (public or not, declared on the
    /// class or a base) are called by the engine loop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();
        private static readonly string[] messageNames = { "Awake", "Start", "Update", "LateUpdate", "OnDestroy" };
        private MethodInfo[] messages;
        internal bool awoken;
        internal bool started;

        /// <summary>Runs the routine at once to its first yield; it then goes on in the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        /// <summary>Awake done, enabled, not destroyed and on an active object.</summary>
        internal bool IsRunning
        {
            get { return awoken && enabled && !destroyed && owner.activeInHierarchy; }
        }

        internal void RunAwake()
        {
            awoken = true;
            Call(0);
        }

        internal void Call(int message)
        {
            if (messages == null)
            {
                Type type = GetType();
                lock (messageCache)
                {
                    if (!messageCache.TryGetValue(type, out messages))
                    {
                        messages = new MethodInfo[messageNames.Length];
                        for (int i = 0; i < messageNames.Length; i++)
                        {
                            for (Type t = type; messages[i] == null && t != typeof(MonoBehaviour); t = t.BaseType)
                            {
                                messages[i] = t.GetMethod(messageNames[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                            }
                        }
                        messageCache[type] = messages;
                    }
                }
            }
            if (messages[message] == null)
            {
                return;
            }
            try
            {
                messages[message].Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
