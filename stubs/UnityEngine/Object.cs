// Plain stand-in of the Unity engine for running the game headless: Object (null checks of destroyed objects, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string objectName = "";

        public string name
        {
            get { return NameHolder().objectName; }
            set { NameHolder().objectName = value; }
        }

        internal virtual Object NameHolder()
        {
            return this;
        }

        /// <summary>True for null and for an object that has been destroyed.</summary>
        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !EngineLoop.pendingDestroy.Contains(obj))
            {
                EngineLoop.pendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                EngineLoop.DestroyNow(obj);
            }
        }

        /// <summary>Keeps the object's root GameObject through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component c = target as Component;
            if (go == null && c != null)
            {
                go = c.gameObject;
            }
            if (go != null)
            {
                // Only the root of a child's hierarchy is marked here, unlike Unity, which keeps
                // only root GameObjects and ignores a child with a warning.
                go.transform.Root().gameObject.keptOnLoad = true;
            }
        }

        /// <summary>The first object of type T on an active GameObject, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineLoop.objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    return (T)(Object)go;
                }
                foreach (Component c in go.components)
                {
                    if (c is T)
                    {
                        return (T)(Object)c;
                    }
                }
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        /// <summary>
        /// Clones a GameObject (or a component's GameObject) with its children and components; the
        /// clone's fields that pointed inside the original hierarchy point at the clones. Returns the
        /// clone of the given object.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Component comp = original as Component;
            GameObject source = comp != null ? comp.gameObject : original as GameObject;
            if (source == null)
            {
                // A shallow copy, so reference fields stay shared with the original, whereas
                // Unity's Instantiate copies such an object's serialized fields.
                Object copy = (Object)original.MemberwiseClone();
                copy.objectName = original.objectName + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                    Behaviour b = pair.Key as Behaviour;
                    if (b != null)
                    {
                        ((Behaviour)pair.Value).enabled = b.enabled;
                    }
                }
            }
            clone.AwakeTree();
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.activeSelf = source.activeSelf;
            go.isStatic = source.isStatic;
            Transform t = go.transform;
            RectTransform sourceRect = source.transform as RectTransform;
            if (sourceRect != null)
            {
                RectTransform rt = new RectTransform();
                rt.anchorMin = sourceRect.anchorMin;
                rt.anchorMax = sourceRect.anchorMax;
                rt.pivot = sourceRect.pivot;
                rt.sizeDelta = sourceRect.sizeDelta;
                go.ReplaceTransform(rt);
                t = rt;
            }
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (parent != null)
            {
                t.Attach(parent);
            }
            map[source] = go;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, t, map);
            }
            return go;
        }

        /// <summary>
        /// Copies the fields the engine would keep: all fields of engine types; public fields of the
        /// game's types. Unity values, objects (remapped), arrays, lists and serializable classes are
        /// copied; other fields keep what the new object's constructor gave them.
        /// </summary>
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields of the game's types are skipped even when marked
                    // SerializeField, unlike Unity, which copies them.
                    if (f.IsInitOnly || f.IsNotSerialized || !(engineType || f.IsPublic))
                    {
                        continue;
                    }
                    object value;
                    if (TryCloneValue(f.GetValue(from), map, depth, engineType, out value))
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        private static bool TryCloneValue(object v, Dictionary<Object, Object> map, int depth, bool engineType, out object result)
        {
            result = v;
            // A null field of a serializable class type stays null here, while Unity's clone gets
            // a new instance there.
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return true;
            }
            Object o = v as Object;
            if (o != null)
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            if (v is Events.UnityEventBase)
            {
                // A new event with no listeners, so listeners set in the editor are lost, whereas
                // Unity's clone keeps those persistent listeners and drops only ones added at
                // runtime.
                result = Activator.CreateInstance(v.GetType(), true);
                return true;
            }
            Type type = v.GetType();
            Array array = v as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object e;
                    TryCloneValue(array.GetValue(i), map, depth, engineType, out e);
                    copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                {
                    object e;
                    TryCloneValue(item, map, depth, engineType, out e);
                    list.Add(e);
                }
                result = list;
                return true;
            }
            // Nested serializable classes are copied down to seven levels here, fewer than Unity's
            // limit of ten.
            if (type.IsSerializable && !type.IsGenericType && !(v is Delegate) && type.Assembly != typeof(object).Assembly && depth < 7)
            {
                result = FormatterServices.GetUninitializedObject(type);
                CopyFields(v, result, map, depth + 1);
                return true;
            }
            return engineType;
        }
    }
}
