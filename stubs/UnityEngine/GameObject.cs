// Stands for Unity's engine API: GameObject and Transform, the object hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        [NonSerialized] internal bool self = true, keep, placeholder, asset;
        [NonSerialized] internal int depth;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            transform = new Transform { go = this };
            comps.Add(transform);
            if (!asset) Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !destroyed && (transform.p == null || transform.p.go.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value) { if (self == value) return; self = value; Engine.Refresh(this); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (t == typeof(Transform)) return transform;
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (rt != null && !comps.Any(rt.IsInstanceOfType) && Engine.CanMake(rt)) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            // a component the code asks of a deep placeholder: the object's content is filled as if it were near the top
            if (placeholder && Engine.filling == 0 && depth > 1 && !Engine.deferFill)
            {
                depth = 1;
                foreach (var k in comps.ToList()) Engine.Fill(k, this, depth);
            }
            if (placeholder && !Engine.deferFill) Engine.Fill(c, this, depth);
            if (placeholder && !Engine.deferFill) Engine.Dress(c);
            if (c is Behaviour b) Engine.Refresh(b);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t)
        {
            var c = comps.FirstOrDefault(t.IsInstanceOfType);
            // a scene's root scripts answer for each other, as scripts sharing one object would
            if (c == null && placeholder && transform.p == null && Engine.Root(t) is { } r) return r ? r : null;
            // Unity gives null when no component of the type is on the object; here a placeholder
            // object gets a new one added instead.
            return c == null && placeholder && Engine.CanMake(t) ? AddComponent(t) : c;
        }

        internal IEnumerable<GameObject> Tree(bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var k in transform.kids.ToList())
                foreach (var g in k.go.Tree(inactive)) yield return g;
        }
        public T GetComponentInChildren<T>()
        {
            var c = Tree(false).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
            return c == null && placeholder && Engine.CanMake(typeof(T)) ? GetComponent<T>() : c;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();

        public void SendMessage(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (var c in comps.OfType<MonoBehaviour>().ToList())
            {
                var mi = Engine.Method(c.GetType(), m, v == null ? 0 : 1);
                if (mi == null) continue;
                found = true;
                if (Engine.Invoke(c, mi, v) is IEnumerator e) c.StartCoroutine(e);
            }
            if (!found && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver!");
        }
        public void SendMessage(string m, SendMessageOptions o) => SendMessage(m, null, o);

        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split('/');
            foreach (var g in Engine.objects.ToList())
                if (g.activeInHierarchy && g.name == parts[parts.Length - 1])
                {
                    var t = g.transform;
                    int i = parts.Length - 2;
                    while (i >= 0 && t.p != null && t.p.name == parts[i]) { t = t.p; i--; }
                    if (i < 0 && (!name.StartsWith("/") || t.p == null)) return g;
                }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform p;
        [NonSerialized] internal List<Transform> kids = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            // World position is only the parent's position plus localPosition; Unity also applies
            // the parent's rotation and scale.
            get => p == null ? localPosition : p.position + localPosition;
            set => localPosition = p == null ? value : value - p.position;
        }
        /// <summary>
        /// Rotation here is always the local one, while Unity combines it with the parents'
        /// rotations.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
        public Transform parent { get => p; set => SetParent(value); }
        public int childCount => kids.Count;

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var w = position;
            p?.kids.Remove(this);
            p = parent;
            parent?.kids.Add(this);
            if (worldPositionStays) position = w;
            Engine.Refresh(go);
        }
        public Transform GetChild(int i)
        {
            while (go.placeholder && kids.Count <= i) Engine.Blank("Child" + kids.Count, this);
            return kids[i];
        }
        public Transform Find(string path)
        {
            var t = this;
            foreach (var s in path.Split('/'))
            {
                var k = t.kids.FirstOrDefault(x => x.name == s);
                // Unity returns null for any missing step; a placeholder here makes a blank child
                // of that name and goes on.
                if (k == null)
                {
                    if (!t.go.placeholder) return null;
                    k = Engine.Blank(s, t).transform;
                }
                t = k;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);
        public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();
        /// <summary>
        /// Unity rotates the direction by the transform's rotation; here it comes back unchanged,
        /// and RotateAround below does nothing.
        /// </summary>
        public Vector3 TransformDirection(Vector3 v) => v;
        public void RotateAround(Vector3 point, Vector3 axis, float angle) { }
        public void Translate(Vector3 v) => localPosition += v;
    }
}
