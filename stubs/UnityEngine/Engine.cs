// Stands for Unity's engine API: the player loop itself (frames, coroutines, scenes, scene content). Not a Unity
// type: SceneInfo and Engine are how the host and the tests drive the engine stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    /// <summary>One row of the host's scene table.</summary>
    public sealed class SceneInfo
    {
        public string Name;
        public int BuildIndex;
        public Type[] Scripts;
        public Dictionary<string, int> ArraySizes;
        public string[] Objects;
        public Dictionary<Type, string> Tags;
        public Dictionary<Type, Action<Component>> Dress;   // what a placeholder holding that script also gets (its prefab's other parts)
        public Dictionary<string, string[]> ItemNames;   // "Type.field" -> names of that array's placeholder elements (and its size), or the path of that field's placeholder
        public Action Setup;                     // values the editor's scene holds, set after the placeholders, before Awake
    }

    /// <summary>The frame loop on the game clock, the scene loader and the object registry.</summary>
    public static class Engine
    {
        public static List<SceneInfo> Scenes = new List<SceneInfo>();
        public static string ActiveScene { get; private set; }
        public static bool QuitRequested;

        internal static int buildIndex = -1, frame;
        internal static double now;
        internal static string pending;
        internal static bool building, deferFill;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Inv> invokes = new List<Inv>();
        static List<(Object o, double at)> doomed = new List<(Object, double)>();
        static List<Component> roots = new List<Component>();
        const int MaxDepth = 3;

        internal class Inv { public MonoBehaviour b; public string m; public double at; public float rep; }

        internal static SceneInfo Scene(string name) => Scenes.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        public static void Reset()
        {
            foreach (var g in objects.ToList()) Kill(g);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear(); roots.Clear();
            now = 0; frame = 0; pending = null; ActiveScene = null; buildIndex = -1; QuitRequested = false;
            Time.deltaTime = 0;
            Resources.cache.Clear(); Input.axes.Clear();
        }

        public static void LoadSceneNow(string name)
        {
            var s = Scene(name);
            if (s == null) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the scene table"); return; }
            pending = null;
            foreach (var g in objects.ToList()) if (g.transform.p == null && !g.keep) Kill(g);
            ActiveScene = s.Name; buildIndex = s.BuildIndex;
            building = deferFill = true;
            roots.Clear();
            var made = new List<GameObject>();
            foreach (var t in s.Scripts ?? Type.EmptyTypes)
            {
                var g = new GameObject(t.Name) { placeholder = true };
                if (s.Tags != null && s.Tags.TryGetValue(t, out var tag)) g.tag = tag;
                roots.Add(g.AddComponent(t));
                made.Add(g);
            }
            deferFill = false;
            try
            {
                foreach (var g in made) foreach (var c in g.comps.ToList()) { Fill(c, g, 0, s); Dress(c); }
                foreach (var n in s.Objects ?? new string[0]) // "Root/child/…": a child of a root script's object
                    made.Add(n.Contains('/') ? made.First(g => g.name == n.Split('/')[0]).transform.Find(n.Substring(n.IndexOf('/') + 1)).gameObject : Blank(n, null));
                s.Setup?.Invoke();
            }
            catch (Exception x) { Log(x); }
            building = false;
            foreach (var g in made) Refresh(g);
        }

        public static void Run(float seconds)
        {
            double end = now + seconds;
            while (now < end - 1e-6 && !QuitRequested) Frame((float)Math.Min(0.02, end - now));
        }

        public static void Frame(float dt)
        {
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed.TotalSeconds < 15 && coroutines.Any(c => !c.done && c.wait is CustomYieldInstruction y && y.keepWaiting)) Thread.Sleep(2);
            frame++; now += dt; Time.deltaTime = dt;
            var bs = Live();
            foreach (var b in bs)
                if (b.live && !b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e && b is MonoBehaviour mb) StartCo(mb, e, null);
                }
            Physics();
            foreach (var b in Live()) if (b.live && b.started) Call(b, "Update");
            foreach (var i in invokes.Where(i => i.at <= now + 1e-6).ToList())
            {
                if (!i.b) { invokes.Remove(i); continue; }
                if (i.rep > 0) i.at += i.rep; else invokes.Remove(i);
                Call(i.b, i.m);
            }
            foreach (var c in coroutines.ToList()) if (!c.done && c.frame < frame && Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var b in Live()) if (b.live && b.started) Call(b, "LateUpdate");
            foreach (var b in Live()) if (b.live && b.started) Call(b, "OnGUI");
            Input.down.Clear(); GUI.clicked = null;
            foreach (var d in doomed.Where(d => d.at <= now + 1e-6).ToList()) { doomed.Remove(d); Kill(d.o); }
            if (pending != null) LoadSceneNow(pending);
        }

        static List<Behaviour> Live() => objects.ToList().SelectMany(g => g.comps.OfType<Behaviour>()).Where(b => b.live).ToList();

        static void Physics()
        {
            var cols = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            // Trigger contact differs from Unity's: no shapes, positions or Rigidbody2D are
            // checked, so every enabled trigger counts as touching every enabled collider on any
            // other active object. touched.Add refuses a pair already held, and a pair of two
            // triggers is skipped from its second side, so while the pair stays in touched both
            // sides get OnTriggerEnter2D once, and no stay or exit message is ever sent.
            foreach (var t in cols.Where(c => c.isTrigger))
                foreach (var o in cols)
                    if (o.go != t.go && !(o.isTrigger && o.touched.Contains(t)) && t.touched.Add(o) && t && o)
                    {
                        t.go.SendMessage("OnTriggerEnter2D", o, SendMessageOptions.DontRequireReceiver);
                        o.go.SendMessage("OnTriggerEnter2D", t, SendMessageOptions.DontRequireReceiver);
                    }
        }

        // ---- lifecycle ----
        internal static void Refresh(GameObject g)
        {
            foreach (var c in g.comps.ToList()) if (c is Behaviour b) Refresh(b);
            foreach (var k in g.transform.kids.ToList()) Refresh(k.go);
        }

        internal static void Refresh(Behaviour b)
        {
            if (building || b.destroyed || b.go.asset) return;
            bool act = b.go.activeInHierarchy;
            if (act && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
            bool live = act && b.enabled && b.awoken && !b.destroyed;
            if (live != b.live) { b.live = live; Call(b, live ? "OnEnable" : "OnDisable"); }
        }

        internal static void Destroy(Object o, float t)
        {
            if (o is null) return;
            if (o is GameObject g && g.asset || o is Component c && c.go.asset) { Kill(o); return; }
            doomed.Add((o, now + t));
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var k in g.transform.kids.ToList()) Kill(k.go);
                foreach (var c in g.comps.ToList()) if (!(c is Transform)) Kill(c);
                g.destroyed = g.transform.destroyed = true;
                g.transform.p?.kids.Remove(g.transform);
                objects.Remove(g);
            }
            else if (o is Transform t) Kill(t.go);
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.live) { b.live = false; Call(b, "OnDisable"); }
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        internal static IEnumerable<Object> FindAll(Type t) =>
            objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => t == typeof(GameObject) ? new Object[] { g } : g.comps.Where(t.IsInstanceOfType).Cast<Object>());

        // ---- messages by name ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Method(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name);
                m = all.FirstOrDefault(x => x.GetParameters().Length == argc) ?? all.FirstOrDefault(x => x.GetParameters().Length == 0);
            }
            return methods[(type, name, argc)] = m;
        }

        internal static object Call(object o, string name, params object[] args)
        {
            var m = Method(o.GetType(), name, args.Length);
            return m == null ? null : Invoke(o, m, args.Length == 0 ? null : args[0]);
        }

        internal static object Invoke(object o, MethodInfo m, object arg)
        {
            try { return m.Invoke(o, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException x) { Log(x.InnerException); return null; }
        }

        internal static void Log(Exception x) => Console.Error.WriteLine(x);

        // ---- coroutines ----
        internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator e, string method)
        {
            if (e == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, method = method };
            co.stack.Push(e);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static bool Ready(Coroutine c) => c.wait switch
        {
            Coroutine o => o.done,
            WaitForSeconds _ => now >= c.until - 1e-6,
            CustomYieldInstruction y => !y.keepWaiting,
            _ => true
        };

        static void Step(Coroutine co)
        {
            co.frame = frame;
            while (!co.done)
            {
                if (!co.owner || !co.owner.go.activeInHierarchy) { co.done = true; return; }
                var e = co.stack.Peek();
                try
                {
                    if (!e.MoveNext()) { co.stack.Pop(); co.done = co.stack.Count == 0; continue; }
                }
                catch (Exception x) { Log(x); co.done = true; return; }
                co.wait = e.Current;
                if (e.Current is IEnumerator n && !(n is CustomYieldInstruction)) co.stack.Push(n);
                else { if (e.Current is WaitForSeconds w) co.until = now + w.seconds; return; }
            }
        }

        // ---- scene content: placeholders ----
        // an iTween is on an object only while its tween runs, never one the scene holds
        internal static bool CanMake(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Component) && t != typeof(iTween);

        internal static GameObject Blank(string name, Transform parent, bool path)
        {
            if (path && name.Contains('/')) return parent.Find(name).gameObject;   // "status/broken": blank parents on the way
            return Blank(name, parent);
        }

        internal static GameObject Blank(string name, Transform parent)
        {
            // one named as a prefab is an asset outside the scene, as the editor's prefabs are
            bool prefab = parent != null && name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            var g = new GameObject(name, parent != null && (parent.go.asset || prefab)) { placeholder = true, depth = parent == null ? 0 : parent.go.depth + 1 };
            if (parent != null && !prefab) g.transform.SetParent(parent, false);
            return g;
        }

        static bool Serialized(FieldInfo f, bool all) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || all && f.DeclaringType.Assembly == typeof(Engine).Assembly);

        static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f, all)) yield return f;
        }

        static bool Plain(Type t) => t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !(t.Namespace ?? "").StartsWith("System") && !typeof(Object).IsAssignableFrom(t);

        internal static Component Root(Type t) => roots.FirstOrDefault(c => c && t.IsInstanceOfType(c)) ?? roots.FirstOrDefault(t.IsInstanceOfType);

        internal static void Dress(Component c) { if (Scene(ActiveScene)?.Dress is { } d && d.TryGetValue(c.GetType(), out var a)) a(c); }

        internal static int filling;   // > 0 while placeholders are being filled

        internal static void Fill(object o, GameObject g, int depth, SceneInfo s = null)
        {
            s ??= Scene(ActiveScene);
            filling++;
            try { FillFields(o, g, depth, s); } finally { filling--; }
        }

        /// <summary>
        /// Unity's loader leaves an unassigned object reference null; here every serialized field
        /// still null after construction is filled instead, with a matching component already on
        /// the same object, a root script of the scene, a new placeholder object named from
        /// ItemNames or the field, an array or list sized from ItemNames or ArraySizes, or a new
        /// serializable class, until the nesting depth reaches three.
        /// </summary>
        static void FillFields(object o, GameObject g, int depth, SceneInfo s)
        {
            foreach (var f in Fields(o.GetType(), false))
                if (f.GetValue(o) == null)
                {
                    var names = Names(s, o.GetType().Name + "." + f.Name) ?? Names(s, f.DeclaringType.Name + "." + f.Name);
                    // a component the owner's own object already holds (a tweener's slider) is that one
                    object v = f.FieldType != typeof(Transform) && typeof(Component).IsAssignableFrom(f.FieldType) ? g.comps.FirstOrDefault(c => (object)c != o && f.FieldType.IsInstanceOfType(c)) : null;
                    v ??= Make(f.FieldType, names != null && names.Length == 1 && !f.FieldType.IsArray && !typeof(IList).IsAssignableFrom(f.FieldType) ? names[0] : f.Name, g, depth, names?.Length ?? Size(s, o.GetType().Name + "." + f.Name) ?? Size(s, f.DeclaringType.Name + "." + f.Name) ?? 0, s, names);
                    if (v != null) f.SetValue(o, v);
                }
        }

        static int? Size(SceneInfo s, string key) => s?.ArraySizes != null && s.ArraySizes.TryGetValue(key, out var n) ? n : (int?)null;
        static string[] Names(SceneInfo s, string key) => s?.ItemNames != null && s.ItemNames.TryGetValue(key, out var n) ? n : null;

        static object Make(Type t, string name, GameObject g, int depth, int size, SceneInfo s, string[] names = null)
        {
            if (t == typeof(string)) return "";
            var et = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (et != null)
            {
                var a = Array.CreateInstance(et, size);
                for (int i = 0; i < size; i++) a.SetValue(Make(et, names?[i] ?? name + (i + 1), g, depth, 0, s), i); // named from 1, as scene objects are (Item1, Item2 …)
                if (t.IsArray) return a;
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in a) l.Add(x);
                return l;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                var r = Root(t);
                if (r is not null) return r ? r : null;   // a destroyed root script stays gone (no new one in its place)
                if (depth >= MaxDepth || !(t == typeof(Transform) || CanMake(t))) return null;
                var k = Blank(name, g.transform, true);
                return k.GetComponent(t);
            }
            if (t == typeof(GameObject)) return depth < MaxDepth ? Blank(name, g.transform, true) : null;
            if (typeof(ScriptableObject).IsAssignableFrom(t))
                return t.IsAbstract ? null : Resources.Find(t.Name) is Object so && t.IsInstanceOfType(so) ? so : ScriptableObject.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t))
                return t.IsAbstract ? null : Named((Object)New(t), name);
            if (Plain(t) && depth < MaxDepth && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var x = Activator.CreateInstance(t);
                Fill(x, g, depth + 1, s);
                return x;
            }
            return null;
        }

        static Object Named(Object o, string n) { o.name = n; return o; }

        /// <summary>A new instance, by its parameterless constructor where it has one (as Unity makes assets).</summary>
        internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // ---- Instantiate ----
        internal static Object Copy(Object o)
        {
            if (o is Component c) { var g = (GameObject)Copy(c.go); return g.comps[c.go.comps.IndexOf(c)]; }
            if (!(o is GameObject src)) return o.CloneAsset();
            var map = new Dictionary<object, object>();
            bool was = building;
            building = true;
            var copy = Dup(src, null, map);
            foreach (var kv in map) if (kv.Key is Component a) CopyFields(a, kv.Value, map, 0);
            building = was;
            copy.name = src.name + "(Clone)";
            Refresh(copy);
            return copy;
        }

        static GameObject Dup(GameObject s, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name) { placeholder = s.placeholder, depth = s.depth, tag = s.tag, layer = s.layer, self = s.self };
            map[s] = g; map[s.transform] = g.transform;
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (var c in s.comps.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g; g.comps.Add(n); map[c] = n;
            }
            foreach (var k in s.transform.kids) Dup(k.go, g.transform, map);
            return g;
        }

        static void CopyFields(object s, object d, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Fields(s.GetType(), true)) f.SetValue(d, CopyValue(f.GetValue(s), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return r;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var n = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) n.Add(CopyValue(x, map, depth));
                    return n;
            }
            if (!Plain(v.GetType()) || depth > 8) return v;
            var y = RuntimeHelpers.GetUninitializedObject(v.GetType());
            CopyFields(v, y, map, depth + 1);
            return y;
        }
    }
}
