// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): only what the game's scripts and the example call. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>
        /// Gives the name alone here, whereas Unity's ToString adds the type in parentheses after
        /// the name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Host.Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        // The components of type T on the active objects of the scene, in the order they were made.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.Live().SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Copy(original, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Copy(original, position, rotation);
        }

        // A deep copy of the object's tree, placed before it wakes: references into the copied tree
        // point at the copies.
        static T Copy<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copies = new List<GameObject>();
            Host.holdWake++;
            try
            {
                GameObject copy = CopyTree(source, map, copies);
                foreach (object made in map.Values.ToList())
                    if (made is Component component && !(made is Transform))
                        Remap(component, component.GetType(), map);
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation;
                }
            }
            finally
            {
                Host.holdWake--;
            }
            foreach (GameObject go in copies)
                Host.WakeNew(go);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<GameObject> copies)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.SetActive(source.activeSelf);
            copies.Add(go);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                    continue;
                // MemberwiseClone copies every field, private and unserialized ones too, whereas
                // Unity's Instantiate carries over only serialized fields.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = go;
                clone.OnCopied();
                go.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map, copies).transform.SetParent(go.transform, false);
            return go;
        }

        static void Remap(object target, Type type, Dictionary<object, object> map)
        {
            for (; type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(target);
                    object remapped = RemapValue(value, map);
                    if (!ReferenceEquals(value, remapped))
                        field.SetValue(target, remapped);
                }
        }

        internal static object RemapValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (value is Object && map.TryGetValue(value, out object copy))
                return copy;
            if (value is Array array && array.Rank == 1 && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++)
                    result.SetValue(RemapValue(result.GetValue(i), map), i);
                return result;
            }
            if (value is UnityEvent unityEvent)
                return unityEvent.Remapped(map);
            if (value.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false) && value.GetType().IsClass)
            {
                object closure = CloneOf(value);
                Remap(closure, closure.GetType(), map);
                return closure;
            }
            return value;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object CloneOf(object value)
        {
            return memberwiseClone.Invoke(value, null);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, keepOnLoad;
        bool active = true;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.Register(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed)
                    return false;
                Transform parent = transform.parent;
                return parent == null ? !asset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            List<GameObject> tree = Tree();
            bool[] before = tree.Select(go => go.activeInHierarchy).ToArray();
            active = value;
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now && !before[i])
                    Host.Activated(tree[i]);
                else if (!now && before[i])
                    Host.Deactivated(tree[i]);
            }
        }

        internal List<GameObject> Tree()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform child in list[i].transform.children)
                    list.Add(child.gameObject);
            return list;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
                Host.Wake(behaviour);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found && !component.destroyed)
                    return found;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            foreach (GameObject go in Tree())
                if (go.activeInHierarchy || go == this)
                    list.AddRange(go.components.OfType<T>());
            return list.ToArray();
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only; Unity also reads a name containing '/' as a path
            // through the hierarchy.
            return Host.Live().FirstOrDefault(go => go.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws a
            // UnityException.
            return Host.Live().FirstOrDefault(go => go.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        internal T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        // Engine components that keep reference-typed state give the copy its own.
        internal virtual void OnCopied()
        {
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
                    behaviour.Send(value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return on && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override void OnCopied()
        {
            awoken = false;
            started = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Host.Method(GetType(), methodName, 0).Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            Host.AddInvoke(this, Host.Method(GetType(), methodName, 0), time);
        }

        public void CancelInvoke(string methodName)
        {
            Host.CancelInvoke(this, methodName);
        }

        public static void print(object message)
        {
            // Writes straight to the console, whereas Unity's print goes through Debug.Log.
            Console.WriteLine(message);
        }

        internal void Send(string message, params object[] args)
        {
            MethodInfo method = Host.Method(GetType(), message, args.Length);
            if (method != null)
                Call(method, args);
        }

        internal void Call(MethodInfo method, params object[] args)
        {
            try
            {
                method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Host.Log(e.InnerException);
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal float resumeAt;
        internal int resumeFrame;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Due
        {
            get { return Time.frameCount >= resumeFrame && Time.time >= resumeAt && (waitFor == null || waitFor.done); }
        }

        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Host.Log(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator inner)
                {
                    stack.Push(inner);
                    continue;
                }
                resumeFrame = Time.frameCount + 1;
                resumeAt = current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                waitFor = current as Coroutine;
                return;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
