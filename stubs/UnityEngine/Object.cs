// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour): plain C# objects that keep Unity's rules (fake null after Destroy, hierarchy,
// components, activation). The life cycle itself runs in StandIn (StandIn.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal bool _Destroyed;
        readonly int _Id = ++s_NextId;
        string _Name = "";

        public virtual string name { get => _Name; set => _Name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => _Id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)StandIn.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)StandIn.Clone(original, position, rotation, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)StandIn.Clone(original, null, null, parent);
        public static Object Instantiate(Object original) => StandIn.Clone(original, null, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => StandIn.Clone(original, position, rotation, null);

        public static void Destroy(Object obj) => StandIn.Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => StandIn.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => StandIn.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => StandIn.KeepOnLoad(target);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type, false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T), false).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var list = new List<Object>();
            foreach (var go in StandIn.LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) list.Add(go);
                foreach (var c in go._Components)
                    if (type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _Components = new List<Component>();
        internal Transform _Transform;
        internal bool _ActiveSelf = true;
        internal StandIn.SceneSlot _Slot;   // the scene it lives in; null for an asset (prefab)
        string _Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _Transform = new RectTransform { _GameObject = this };
            _Components.Add(_Transform);
            StandIn.Created(this);
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        public Transform transform => _Transform;
        public GameObject gameObject => this;
        public string tag { get => _Tag; set => _Tag = value; }
        public int layer { get; set; }
        public bool activeSelf => _ActiveSelf;
        public bool activeInHierarchy => _ActiveSelf && (_Transform._Parent == null || _Transform._Parent.gameObject.activeInHierarchy);
        public SceneManagement.Scene scene => new SceneManagement.Scene(_Slot);

        public void SetActive(bool value) => StandIn.SetActive(this, value);
        public bool CompareTag(string t) => _Tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => StandIn.AddComponent(this, type);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => _Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._Destroyed);
        public T[] GetComponents<T>() => _Components.Where(c => c is T && !c._Destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go._Transform._Children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = _Transform; t != null; t = t._Parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            if (activeInHierarchy && !StandIn.SendMessageTo(this, methodName, value))
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => StandIn.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindWithTag(string tag) => StandIn.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g._Tag == tag);
    }

    public class Component : Object
    {
        internal GameObject _GameObject;
        public GameObject gameObject => _GameObject;
        public Transform transform => _GameObject?._Transform;
        public override string name { get => _GameObject?.name; set { if (_GameObject != null) _GameObject.name = value; } }
        public string tag { get => _GameObject.tag; set => _GameObject.tag = value; }
        public bool CompareTag(string t) => _GameObject.CompareTag(t);
        public T GetComponent<T>() => _GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _GameObject.GetComponent(type);
        public T[] GetComponents<T>() => _GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _GameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value) => _GameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool _Enabled = true;
        public bool enabled { get => _Enabled; set => StandIn.SetEnabled(this, value); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _Awoken, _Started, _OnEnableCalled;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => StandIn.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine._Done = true; }
        public void Invoke(string methodName, float time) => StandIn.AddInvoke(this, methodName, time);
        public void CancelInvoke(string methodName) => StandIn.CancelInvoke(this, methodName);
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _Owner;
        internal readonly Stack<System.Collections.IEnumerator> _Stack = new Stack<System.Collections.IEnumerator>();
        internal object _Wait;
        internal bool _Done;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float _Seconds; public WaitForSeconds(float seconds) { _Seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float _Until;
        public WaitForSecondsRealtime(float time) { _Until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < _Until;
    }
    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float _Progress;
        internal bool _IsDone;
        public bool isDone => _IsDone;
        public float progress => _Progress;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute(float height = 8) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
