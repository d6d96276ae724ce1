// Stands for Unity's engine API: the base objects (Object, Component, Behaviour, MonoBehaviour, ScriptableObject).
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string _name;

        public string name
        {
            get => this is Component c ? c.go?.name : _name;
            set { if (this is Component c) c.go.name = value; else _name = value; }
        }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";
        internal Object CloneAsset() { var c = (Object)MemberwiseClone(); c.destroyed = false; return c; }

        public static void Destroy(Object o, float t = 0) => Engine.Destroy(o, t);
        /// <summary>
        /// Unity honours this only for a root object and warns for a child; here the child's
        /// topmost parent is marked kept instead.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            var t = (o as GameObject)?.transform ?? (o as Component)?.transform;
            while (t != null && t.p != null) t = t.p;
            if (t != null) t.go.keep = true;
        }
        public static Object Instantiate(Object o) => Engine.Copy(o);
        public static T Instantiate<T>(T o) where T : Object => (T)Engine.Copy(o);
        public static T Instantiate<T>(T o, Vector3 position, Quaternion rotation) where T : Object
        {
            var c = (T)Engine.Copy(o);
            var t = (c as GameObject)?.transform ?? (c as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return c;
        }
        public static Object FindObjectOfType(Type t) => Engine.FindAll(t).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        /// <summary>An array of the type asked for, as the engine gives (callers cast it to T[]).</summary>
        public static Object[] FindObjectsOfType(Type t) { var all = Engine.FindAll(t).ToArray(); var a = (Object[])Array.CreateInstance(t, all.Length); all.CopyTo(a, 0); return a; }
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T)).Cast<T>().ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.SendMessage(m, v, o);
        public void SendMessage(string m, SendMessageOptions o) => go.SendMessage(m, null, o);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        [NonSerialized] internal bool awoken, started, live;
        public bool enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; Engine.Refresh(this); } }
        public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCo(this, routine, null);
        public Coroutine StartCoroutine(string method, object value = null) =>
            Engine.StartCo(this, (IEnumerator)(value == null ? Engine.Call(this, method) : Engine.Call(this, method, value)), method);
        public void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
        public void StopCoroutine(string method) { foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.method == method)) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines.Where(c => c.owner == this)) c.done = true; }
        public void Invoke(string method, float time) => Engine.invokes.Add(new Engine.Inv { b = this, m = method, at = Engine.now + time, rep = -1 });
        public void InvokeRepeating(string method, float time, float rate) => Engine.invokes.Add(new Engine.Inv { b = this, m = method, at = Engine.now + time, rep = rate });
        public void CancelInvoke(string method = null) => Engine.invokes.RemoveAll(i => i.b == this && (method == null || i.m == method));
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type t) => (ScriptableObject)Engine.New(t);
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
