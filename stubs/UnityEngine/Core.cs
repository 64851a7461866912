// Stand-in of the Unity engine (not Unity's code): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform and RectTransform, enough for the game's scripts to run under .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns; a destroyed Object compares equal to null.</summary>
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject?.name : objectName;
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        /// <summary>Deep clone of the object, its children and components, references inside the copy remapped.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var clones = new List<Component>();
            GameObject clone = CloneTree(original, map, clones);
            clone.name = original.name + "(Clone)";
            foreach (Component c in clones)
            {
                RemapFields(c, map);
            }
            clone.transform.Attach(parent);
            if (clone.activeInHierarchy)
            {
                Engine.AwakeTree(clone);
            }
            return clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> clones)
        {
            var go = new GameObject(source.name);
            go.activeSelfValue = source.activeSelf;
            var src = (RectTransform)source.transform;
            var dst = (RectTransform)go.transform;
            dst.localPosition = src.localPosition;
            dst.localScale = src.localScale;
            dst.sizeDelta = src.sizeDelta;
            map[source] = go;
            map[src] = dst;
            foreach (Component comp in source.components)
            {
                if (comp is Transform)
                {
                    continue;
                }
                var c = (Component)((Object)comp).MemberwiseClone();
                c.ResetForClone(go);
                go.components.Add(c);
                Engine.Live.Add(c);
                map[comp] = c;
                clones.Add(c);
            }
            foreach (Transform child in src.children)
            {
                CloneTree(child.gameObject, map, clones).transform.Attach(dst);
            }
            return go;
        }

        private static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    // Only fields holding an Object or an array of Objects are remapped; a List of
                    // Objects in the copy still points into the original, whereas Unity's
                    // Instantiate remaps references inside serialized lists too.
                    if (value is Object o)
                    {
                        if (map.TryGetValue(o, out Object mapped))
                        {
                            f.SetValue(c, mapped);
                        }
                    }
                    else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    {
                        Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++)
                        {
                            object item = array.GetValue(i);
                            copy.SetValue(item is Object io && map.TryGetValue(io, out Object m) ? m : item, i);
                        }
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        /// <summary>Immediate: a GameObject goes with its children and components, a Component alone.</summary>
        public static void Destroy(Object obj)
        {
            // Unity's Object.Destroy waits until the end of the current frame; here the object is
            // gone, and compares equal to null, as soon as this returns.
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.Attach(null);
                MarkDestroyed(go);
                Engine.Live.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                Engine.Live.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
            Engine.DropDeadCoroutines();
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        /// <summary>Components of type T on objects active in hierarchy, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (Object o in Engine.Live)
            {
                if (o is T t && (o is GameObject g ? g.activeInHierarchy : ((Component)o).gameObject.activeInHierarchy))
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return (object)obj != null && !obj.destroyed;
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
            // Unity's ToString gives the name followed by the type in parentheses; this stub gives
            // the name alone.
            return name;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        private readonly Transform transformValue;

        public GameObject() : this("GameObject")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Engine.Live.Add(this);
            // A new object here always gets a RectTransform sized 100 by 100, where Unity's new
            // GameObject gets a plain Transform.
            var rect = new RectTransform();
            rect.sizeDelta = new Vector2(100f, 100f);
            rect.gameObject = this;
            transformValue = rect;
            components.Add(rect);
            Engine.Live.Add(rect);
        }

        public Transform transform => transformValue;

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy => !destroyed && activeSelfValue && ((object)transformValue.parent == null || transformValue.parent.gameObject.activeInHierarchy);

        /// <summary>Creates the component; it gets Awake at once when the object is active in hierarchy.</summary>
        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            Engine.Live.Add(c);
            if (activeInHierarchy)
            {
                Engine.Awake(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        /// <summary>Self first, then children depth-first; inactive objects are searched too.</summary>
        public T GetComponentInChildren<T>()
        {
            // Unity's GetComponentInChildren without includeInactive returns a component only from
            // an active object; this stub returns one from inactive objects too.
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transformValue.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformValue; (object)t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfValue = value;
            Engine.HierarchyChanged(this, was);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        /// <summary>Clears the engine state a MemberwiseClone copied from the original.</summary>
        internal virtual void ResetForClone(GameObject owner)
        {
            gameObject = owner;
            destroyed = false;
            awoken = false;
            started = false;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here only stores the flag; Unity calls OnEnable or OnDisable when it
        /// changes.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine up to its first yield now; the player loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            coroutine.Step();
            if (!coroutine.finished)
            {
                Engine.Coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    public class Transform : Component
    {
        private Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => parentValue;

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>World position: no rotation, so parent position plus parent world scale times local position.</summary>
        public Vector3 position
        {
            get => (object)parentValue == null ? localPosition : parentValue.position + Vector3.Scale(parentValue.WorldScale, localPosition);
            set
            {
                if ((object)parentValue == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = parentValue.WorldScale;
                Vector3 d = value - parentValue.position;
                localPosition = new Vector3(s.x == 0f ? 0f : d.x / s.x, s.y == 0f ? 0f : d.y / s.y, s.z == 0f ? 0f : d.z / s.z);
            }
        }

        internal Vector3 WorldScale => (object)parentValue == null ? localScale : Vector3.Scale(parentValue.WorldScale, localScale);

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            Attach(parent);
            // Only the world position is kept here; Unity's SetParent with worldPositionStays also
            // adjusts local rotation and scale so the world values stay the same.
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.HierarchyChanged(gameObject, was);
        }

        public void SetAsLastSibling()
        {
            if ((object)parentValue != null)
            {
                parentValue.children.Remove(this);
                parentValue.children.Add(this);
            }
        }

        /// <summary>Relinks parent and children lists only, keeping local values.</summary>
        internal void Attach(Transform newParent)
        {
            if ((object)parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = newParent;
            if ((object)newParent != null)
            {
                newParent.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        /// <summary>Local rectangle around a centered pivot.</summary>
        public Rect rect => new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y);

        /// <summary>Fills bottom-left, top-left, top-right, bottom-right in world space.</summary>
        public void GetWorldCorners(Vector3[] fourCorners)
        {
            Rect r = rect;
            Vector3 p = position;
            Vector3 s = WorldScale;
            fourCorners[0] = p + Vector3.Scale(s, new Vector3(r.xMin, r.yMin));
            fourCorners[1] = p + Vector3.Scale(s, new Vector3(r.xMin, r.yMax));
            fourCorners[2] = p + Vector3.Scale(s, new Vector3(r.xMax, r.yMax));
            fourCorners[3] = p + Vector3.Scale(s, new Vector3(r.xMax, r.yMin));
        }
    }
}
