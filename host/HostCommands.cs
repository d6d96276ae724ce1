/*
 * Turns typed command lines into reflection on the running scene. Execute splits off the verb,
 * then call, set and show resolve specs like "Type#2.a.b" through Target, Member and Value to find
 * components, walk their members and convert words into typed values. After each call, set or
 * load, one frame of 0.02 seconds runs so the change takes effect before the next line. Most
 * failures become one "error:" line and the host keeps reading, while call and set send exceptions
 * raised inside the invoked game code to standard error. Start must run before the first command.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The host's commands: call, set, wait, show (labels, or one member's value), load, quit. Each call, set and load runs one frame after it.
/// </summary>
public static class HostCommands
{
    /// <summary>
    /// Reaches public and non-public, instance and static members, including static ones declared
    /// on base types.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

    /// <summary>Clears the engine, registers the scene table and loads the first scene.</summary>
    public static void Start(string scene = "splash")
    {
        Engine.Reset();
        Engine.Scenes = SceneTable.Scenes();
        Engine.LoadSceneNow(scene);
    }

    /// <summary>Runs one command line; false when the host is to end.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        // At most two parts, so "set Label.text two words" keeps the spaces inside the value.
        var words = line.Trim().Split(' ', 2);
        var arg = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words[0])
            {
                case "": case "#": break;
                case "quit": return false;
                // Invariant culture makes "0.5" parse the same on every system locale.
                case "wait": Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "show": if (arg == "") Show(output); else output.WriteLine(arg + " = " + Path(arg, null)); break;
                case "load": Engine.LoadSceneNow(arg); Engine.Frame(0.02f); break;
                case "call": Call(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries), output); Engine.Frame(0.02f); break;
                case "set": Set(arg); Engine.Frame(0.02f); break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception x) when (!(x is TargetInvocationException))
        {
            // The host keeps running after an error; only quit or a quit requested by the game
            // ends it.
            output.WriteLine("error: " + x.Message);
        }
        // Game code run by this command may have asked to quit, which ends the host too.
        if (!Engine.QuitRequested) return true;
        output.WriteLine("the game quit");
        return false;
    }

    static void Show(TextWriter output)
    {
        output.WriteLine("scene: " + Engine.ActiveScene);
        foreach (var c in Object.FindObjectsOfType(typeof(Component)).Cast<Component>())
        {
            var n = c.GetType().Name;
            // Since && binds before ||, a disabled Behaviour is skipped whatever its type.
            if (n != "UILabel" && n != "TextMesh" && n != "TextMeshPro" || c is Behaviour b && !b.enabled) continue;
            // Tries a "text" property, then a "text" field, and skips components with neither or
            // with an empty value.
            var text = (c.GetType().GetProperty("text")?.GetValue(c) ?? c.GetType().GetField("text")?.GetValue(c)) as string;
            if (string.IsNullOrEmpty(text)) continue;
            var path = c.name;
            // Prefixes each parent's name, giving paths such as "UIRoot/Panel/Title".
            for (var t = c.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            output.WriteLine(path + ": " + text.Replace("\n", "\\n"));
        }
    }

    static void Call(string[] a, TextWriter output)
    {
        // The last dot splits "Door#2.Open" into the spec "Door#2" and the method "Open"; the type
        // lookup drops the "#2" or "@text" suffix.
        int dot = a[0].LastIndexOf('.');
        var type = FindType(a[0].Substring(0, dot).Split('#', '@')[0]);
        var name = a[0].Substring(dot + 1);
        var args = a.Skip(1).ToArray();
        // Picks the first method with this name whose parameters fit: at least one word for each
        // required parameter, and no more words than parameters unless the last one takes text.
        var m = type.GetMethods(Any).FirstOrDefault(x => x.Name == name && (args.Length <= x.GetParameters().Length || x.GetParameters().LastOrDefault()?.ParameterType == typeof(string))
            && args.Length >= x.GetParameters().Count(p => !p.IsOptional)) ?? throw new Exception("no method " + a[0]);
        var target = m.IsStatic ? null : Target(a[0].Substring(0, dot));
        var ps = m.GetParameters();
        // The last text parameter takes the rest of the words ("call GUI.Click Next Char").
        var values = ps.Select((p, i) => i < args.Length ? Value(i == ps.Length - 1 ? string.Join(" ", args.Skip(i)) : args[i], p.ParameterType) : p.DefaultValue).ToArray();
        object r;
        try { r = m.Invoke(target, values); }
        catch (TargetInvocationException x) { Console.Error.WriteLine(x.InnerException); return; }
        // A returned enumerator runs as a coroutine only when the target is a MonoBehaviour; other
        // results are printed.
        if (r is IEnumerator e) (target as MonoBehaviour)?.StartCoroutine(e);
        else if (r != null) output.WriteLine("= " + r);
    }

    static void Set(string arg)
    {
        var words = arg.Split(' ', 2);
        // With no value after the path, the member is set from the empty string.
        try { Path(words[0], words.Length > 1 ? words[1] : ""); }
        catch (TargetInvocationException x) { Console.Error.WriteLine(x.InnerException); }
    }

    /// <summary>Reads the member at the end of "Type[#N].a.b", or sets it when text is given.</summary>
    static object Path(string spec, string text)
    {
        var path = spec.Split('.');
        object o = Target(path[0]);
        // Every part between the type and the last one is only read; a numeric part on a list
        // reads that element, as in "Team.ScreenTeams.0.name".
        for (int i = 1; i < path.Length - 1; i++) o = Member(o, path[i], null, out _);
        return Member(o, path[^1], text, out _);
    }

    /// <summary>Reads the member, or sets it when text is given.</summary>
    static object Member(object o, string name, string text, out Type type)
    {
        var t = o.GetType();
        if (o is IList list && text == null && int.TryParse(name, out var index)) { type = t; return list[index]; }
        var f = t.GetField(name, Any);
        var p = f == null ? t.GetProperty(name, Any) ?? throw new Exception("no member " + name + " in " + t.Name) : null;
        type = f?.FieldType ?? p.PropertyType;
        if (text == null) return f != null ? f.GetValue(o) : p.GetValue(o);
        var v = Value(text, type);
        if (f != null) f.SetValue(o, v); else p.SetValue(o, v);
        return v;
    }

    static object Value(string s, Type t)
    {
        // The word "null" gives null for any parameter or member type.
        if (s == "null") return null;
        if (t == typeof(string) || t == typeof(object)) return s;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (typeof(Component).IsAssignableFrom(t)) return Target(s);
        // A GameObject is looked up by its scene name first, then by a target spec.
        if (t == typeof(GameObject)) return GameObject.Find(s) ?? Target(s).gameObject;
        return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    /// <summary>The active object of a type, "Type#N" for the N-th (from 1), "Type@text" for the first whose object's name holds the text.</summary>
    static Component Target(string spec)
    {
        var parts = spec.Split('#', '@');
        // "Robot#3" takes the third active Robot; "Robot@Left" takes the first whose object name
        // contains "Left".
        int n = parts.Length > 1 && spec.Contains('#') ? int.Parse(parts[1]) : 1;
        var all = Object.FindObjectsOfType(FindType(parts[0])).Where(c => !spec.Contains('@') || c.name.Contains(parts[1])).ToArray();
        return all.Length >= n ? (Component)all[n - 1] : throw new Exception("no active " + spec);
    }

    /// <summary>
    /// Searches the game's assembly and the engine's; nested types are skipped, so only top-level
    /// types match a name.
    /// </summary>
    static Type FindType(string name) =>
        new[] { typeof(LoadLevelManager).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => (t.Name == name || t.FullName == name) && !t.IsNested) ?? throw new Exception("no type " + name);
}
