// Plain stand-in for the Unity engine, not the engine: objects, components, their messages and
// coroutines, as far as the scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None }

    public class Object
    {
        internal bool Destroyed;

        public string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed;
            bool bNull = b is null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o && this == o;

        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Transform parent = null) =>
            Engine.Copy(original, parent);

        // Carried out at the end of the frame.
        public static void Destroy(GameObject obj) => Engine.PendingDestroy.Add(obj);

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object =>
            Engine.Find<T>().ToArray();

        public static T FindFirstObjectByType<T>() where T : Object => Engine.Find<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal readonly bool IsAsset;
        private bool _activeSelf = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            IsAsset = Engine.BuildingAsset > 0;
            AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            if (!IsAsset)
            {
                Engine.SceneObjects.Add(this);
            }

            foreach (Type type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)Components[0];
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
            {
                return;
            }

            bool was = activeInHierarchy;
            _activeSelf = value;
            if (!was && activeInHierarchy)
            {
                Engine.Wake(this);
            }
            else if (was && !activeInHierarchy)
            {
                Engine.Sleep(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Components.Add(component);
            Engine.Wake(component);
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Engine.Hierarchy(this).Where(go => includeInactive || go.activeInHierarchy)
                .SelectMany(go => go.Components.OfType<T>()).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public new string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            gameObject.GetComponentInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (value)
                {
                    Engine.Wake(this);
                }
                else
                {
                    Engine.Disable(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool IsOn;
        internal bool Started;

        // Runs to its first yield at once, as Unity does.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { Routine = routine, Owner = this };
            Engine.Coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) => coroutine.Done = true;
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }

        // Keeps the world position, as Unity's parent setter does.
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 world = position;
                _parent?.Children.Remove(this);
                _parent = value;
                _parent?.Children.Add(this);
                position = world;
            }
        }

        public int childCount => Children.Count;

        public Transform GetChild(int index) => Children[index];

        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
    }

    public sealed class Coroutine
    {
        internal IEnumerator Routine;
        internal MonoBehaviour Owner;
        internal int Frame;
        internal float ResumeAt;
        internal bool Done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    /// <summary>
    /// The engine's own state: the scene, the messages, the frame's coroutines and destroys.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        internal static readonly List<GameObject> PendingDestroy = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int Hold;
        internal static int BuildingAsset;
        internal static int FrameCount;

        internal static IEnumerable<GameObject> Hierarchy(GameObject go) =>
            new[] { go }.Concat(go.transform.Children.SelectMany(c => Hierarchy(c.gameObject)));

        internal static IEnumerable<T> Find<T>() =>
            SceneObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.Components.OfType<T>());

        private static bool Live(GameObject go) => Hold == 0 && !go.IsAsset && !go.Destroyed && go.activeInHierarchy;

        // Called by name on the most derived declaration, private ones included.
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!Messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; type != null && method == null; type = type.BaseType)
                {
                    method = type.GetMethod(message,
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        Type.EmptyTypes);
                }

                Messages[key] = method;
            }

            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Wake(Component component)
        {
            if (component is not MonoBehaviour behaviour || !Live(behaviour.gameObject))
            {
                return;
            }

            if (!behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Send(behaviour, "Awake");
            }

            if (behaviour.enabled && !behaviour.IsOn && Live(behaviour.gameObject))
            {
                behaviour.IsOn = true;
                Send(behaviour, "OnEnable");
            }
        }

        internal static void Wake(GameObject go)
        {
            foreach (Component component in go.Components.ToList())
            {
                Wake(component);
            }

            if (Live(go))
            {
                foreach (Transform child in go.transform)
                {
                    Wake(child.gameObject);
                }
            }
        }

        internal static void Disable(Component component)
        {
            if (component is MonoBehaviour { IsOn: true } behaviour)
            {
                behaviour.IsOn = false;
                Send(behaviour, "OnDisable");
            }
        }

        // Deactivating an object disables its scripts and ends their coroutines.
        internal static void Sleep(GameObject go)
        {
            foreach (Component component in go.Components.ToList())
            {
                Disable(component);
            }

            Coroutines.ForEach(c => c.Done |= ReferenceEquals(c.Owner.gameObject, go));
            foreach (Transform child in go.transform)
            {
                Sleep(child.gameObject);
            }
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.Destroyed)
            {
                return;
            }

            Sleep(go);
            List<GameObject> all = Hierarchy(go).ToList();
            foreach (MonoBehaviour behaviour in all.SelectMany(g => g.Components.OfType<MonoBehaviour>()).Where(b => b.Awoken))
            {
                Send(behaviour, "OnDestroy");
            }

            go.transform.parent = null;
            foreach (GameObject g in all)
            {
                g.Destroyed = true;
                g.Components.ForEach(c => c.Destroyed = true);
                SceneObjects.Remove(g);
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            if (!coroutine.Routine.MoveNext())
            {
                coroutine.Done = true;
                return;
            }

            coroutine.Frame = FrameCount;
            coroutine.ResumeAt = coroutine.Routine.Current is WaitForSeconds wait ? Time.time + wait.Seconds : 0f;
        }

        // Start before the first Update, Update, coroutines, then the frame's destroys.
        internal static void Frame(float deltaTime)
        {
            FrameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> behaviours = SceneObjects.SelectMany(go => go.Components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.IsOn && !b.Started))
            {
                behaviour.Started = true;
                Send(behaviour, "Start");
            }

            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.IsOn && b.Started))
            {
                Send(behaviour, "Update");
            }

            foreach (Coroutine coroutine in Coroutines.ToList())
            {
                if (!coroutine.Done && coroutine.Frame < FrameCount && Time.time >= coroutine.ResumeAt)
                {
                    Step(coroutine);
                }
            }

            Coroutines.RemoveAll(c => c.Done);
            FlushDestroys();
            Input.MouseDown = false;
        }

        internal static void FlushDestroys()
        {
            while (PendingDestroy.Count > 0)
            {
                GameObject go = PendingDestroy[0];
                PendingDestroy.RemoveAt(0);
                DestroyNow(go);
            }
        }

        // Copies the hierarchy with its serialized fields; references inside it point at the copy.
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            Hold++;
            try
            {
                copy = Clone(original, parent, map);
                foreach (var pair in map.Where(p => p.Key is Component and not Transform).ToList())
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            finally
            {
                Hold--;
            }

            Wake(copy);
            return copy;
        }

        private static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name + "(Clone)", original.transform.GetType());
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            foreach (Component component in original.Components.Skip(1))
            {
                map[component] = copy.AddComponent(component.GetType());
            }

            foreach (Transform child in original.transform)
            {
                Clone(child.gameObject, copy.transform, map);
            }

            return copy;
        }

        // Serialized fields: public, or marked [SerializeField]; others keep their initial values.
        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != typeof(Object) && type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value is Object)
            {
                return map.TryGetValue(value, out object mapped) ? mapped : value;
            }

            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }

                return copy;
            }

            if (value != null && value is not string && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(value.GetType());
                CopyFields(value, copy, map);
                return copy;
            }

            return value;
        }
    }
}
