// The console host: does the Unity player's part. It registers the scene builders (Scenes.cs), boots the first scene,
// runs the frame loop at a fixed step of game time and turns input lines into a player's presses, taps and swipes, or into calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class BelviriaHost
{
    /// <summary>Sets the save and Resources folders (null keeps BELVIRIA_DATA_PATH / BELVIRIA_RESOURCES or the defaults),
    /// resets the player, loads the boot scene and runs until the title scene's loading has finished and its login
    /// buttons show. Throws if that does not happen within a minute of game time.</summary>
    public static void Boot(string dataPath = null, string resourcesPath = null)
    {
        if (dataPath != null) Environment.SetEnvironmentVariable("BELVIRIA_DATA_PATH", Path.GetFullPath(dataPath));
        if (resourcesPath != null) Environment.SetEnvironmentVariable("BELVIRIA_RESOURCES", Path.GetFullPath(resourcesPath));
        RestartStatics();
        StandInPlayer.Reset();
        Scenes.Register();
        StandInPlayer.LoadScene(Scenes.Boot);
        if (!StandInPlayer.RunUntil(TitleReady, 60f))
            throw new InvalidOperationException("boot: the title scene's loading did not finish within 60 s of game time (scene '" + StandInPlayer.ActiveScene + "', Resources folder " + Resources.RootFolder + ")");
    }

    static Dictionary<FieldInfo, object> firstStatics;
    /// <summary>A new start is a new process for the game: its static fields get back the values they had at the first
    /// boot (collections as fresh copies), so a second Boot in one process starts like a restarted program.</summary>
    static void RestartStatics()
    {
        const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        if (firstStatics == null)
            firstStatics = typeof(BelviriaMainController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(all)).Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));
        else
            foreach (var kv in firstStatics) kv.Key.SetValue(null, Copy(kv.Value));
    }
    static object Copy(object v) => v is Array a ? a.Clone()
        : v != null && v.GetType().IsGenericType && v is System.Collections.ICollection ? Activator.CreateInstance(v.GetType(), v) : v;

    static bool TitleReady()
    {
        var title = UnityEngine.Object.FindObjectOfType<BelviriaTitleScreenController>();
        return title != null && title.buttonCG != null && title.buttonCG.gameObject.activeInHierarchy && title.buttonCG.alpha >= 1f;
    }

    /// <summary>Runs one input line: "Type.Method arg ...", "Type#N.Method ..." (the call itself, past any button), "wait S",
    /// "press Type#N" (the UI button on that object; "not interactable" unless it shows, is enabled and interactable),
    /// "press Type#N.field" (the button that field holds), "tap Type#N" (a touch on that object), "drag Type#N Type#M" (a
    /// touch moved from one object to another), "swipe Left|Right|Up|Down" (a touch across the screen) or a "#" comment.
    /// Returns the called method's return value as text ("" for void, waits and comments);
    /// throws InvalidOperationException for an unknown type or method, no live component, or arguments that do not
    /// convert. Exceptions thrown by the game method are logged like the engine logs them (StandInPlayer.LoggedExceptions)
    /// and the line still returns "".</summary>
    public static string Execute(string line)
    {
        var words = Split(line ?? "");
        if (words.Count == 0 || words[0].StartsWith("#")) return "";
        if (words[0] == "wait")
        {
            if (words.Count != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) || s < 0f)
                throw new InvalidOperationException("usage: wait SECONDS");
            StandInPlayer.Run(s);
            return "";
        }
        if (words[0] == "press")
        {
            if (words.Count != 2) throw new InvalidOperationException("usage: press Type#N | press Type#N.field");
            var button = PressTarget(words[1]);
            // A finger finds only a button that shows, is enabled and is interactable.
            if (!button.gameObject.activeInHierarchy || !button.enabled || !button.interactable) return "not interactable";
            button.onClick.Invoke();
            StandInPlayer.Step(StandInPlayer.FixedStep);
            return "";
        }
        if (words[0] == "swipe")
        {
            var directions = new Dictionary<string, Vector3> { ["Left"] = Vector3.left, ["Right"] = Vector3.right, ["Up"] = Vector3.up, ["Down"] = Vector3.down };
            if (words.Count != 2 || !directions.TryGetValue(words[1], out var direction)) throw new InvalidOperationException("usage: swipe Left|Right|Up|Down");
            // One finger across the middle of the screen, two world units (past the board's swipe distance).
            var from = Camera.main.transform.position;
            Touch(TouchPhase.Began, from);
            Touch(TouchPhase.Moved, from + 2f * direction);
            Touch(TouchPhase.Ended, from + 2f * direction);
            return "";
        }
        if (words[0] == "tap" || words[0] == "drag")
        {
            if (words.Count != (words[0] == "tap" ? 2 : 3)) throw new InvalidOperationException("usage: tap Type#N | drag Type#N Type#M");
            Vector3 from = Find(words[1]).transform.position, to = words.Count == 3 ? Find(words[2]).transform.position : from;
            Touch(TouchPhase.Began, from);
            if (words.Count == 3) Touch(TouchPhase.Moved, to);
            Touch(TouchPhase.Ended, to);
            return "";
        }
        int dot = words[0].LastIndexOf('.');
        if (dot <= 0) throw new InvalidOperationException("expected Type.Method, 'wait S' or '# comment': " + words[0]);
        string methodName = words[0].Substring(dot + 1);
        var target = Find(words[0].Substring(0, dot));
        var args = words.Skip(1).ToList();
        var type = target.GetType();
        var methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(m => m.Name == methodName).ToList();
        if (methods.Count == 0) throw new InvalidOperationException(type.Name + " has no public method " + methodName);
        string why = null;
        foreach (var m in methods.OrderBy(m => m.GetParameters().Length))
        {
            var ps = m.GetParameters();
            if (args.Count > ps.Length || ps.Skip(args.Count).Any(p => !p.HasDefaultValue)) continue;
            var values = new object[ps.Length];
            try { for (int i = 0; i < ps.Length; i++) values[i] = i < args.Count ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue; }
            catch (Exception e) when (!(e is InvalidOperationException && e.Message.StartsWith("no live"))) { why = e.Message; continue; }
            object result = null;
            try { result = m.Invoke(m.IsStatic ? null : target, values); }
            catch (TargetInvocationException e)
            {
                var inner = e.InnerException ?? e;
                StandInPlayer.LoggedExceptions.Add(inner);
                Console.Error.WriteLine(inner.GetType().FullName + ": " + inner.Message + "\n" + inner.StackTrace);
            }
            StandInPlayer.Step(StandInPlayer.FixedStep);   // a frame, so callbacks of the tap land
            return m.ReturnType == typeof(void) ? "" : Show(result);
        }
        throw new InvalidOperationException(type.Name + "." + methodName + ": no overload takes " + args.Count + " argument(s)" + (why != null ? " (" + why + ")" : ""));
    }

    /// <summary>The button of "Type#N" (on that object) or of "Type#N.field" (the one the component's field holds).</summary>
    static UnityEngine.UI.Button PressTarget(string name)
    {
        int dot = name.LastIndexOf('.');
        if (dot < 0 || dot < name.IndexOf('#') || ComponentType(name) != null)
            return Find(name).GetComponent<UnityEngine.UI.Button>() ?? throw new InvalidOperationException(name + " has no Button");
        var owner = Find(name.Substring(0, dot));
        var field = owner.GetType().GetField(name.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?? throw new InvalidOperationException(owner.GetType().Name + " has no field " + name.Substring(dot + 1));
        return field.GetValue(owner) switch
        {
            UnityEngine.UI.Button b => b,
            Component c => c.GetComponent<UnityEngine.UI.Button>(),
            GameObject g => g.GetComponent<UnityEngine.UI.Button>(),
            _ => null,
        } ?? throw new InvalidOperationException(name + " holds no Button");
    }

    /// <summary>A finger on the screen where the main camera sees this world point, for one frame.</summary>
    static void Touch(TouchPhase phase, Vector3 world)
    {
        StandInPlayer.SetTouches(new Touch { phase = phase, position = Camera.main.WorldToScreenPoint(world) });
        StandInPlayer.Step(StandInPlayer.FixedStep);
    }

    /// <summary>The live (active, enabled) component named "Type" (the first one) or "Type#N" (the Nth, counted from 0).</summary>
    public static Component Find(string name)
    {
        int n = 0, hash = name.IndexOf('#');
        if (hash >= 0 && !int.TryParse(name.Substring(hash + 1), out n)) throw new InvalidOperationException("bad index in " + name);
        string typeName = hash >= 0 ? name.Substring(0, hash) : name;
        var type = ComponentType(typeName) ?? throw new InvalidOperationException("unknown type " + typeName);
        var live = UnityEngine.Object.FindObjectsOfType(type);
        if (n >= live.Length) throw new InvalidOperationException("no live " + typeName + (hash >= 0 ? " #" + n + " (" + live.Length + " live)" : ""));
        return (Component)live[n];
    }

    static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
    static Type ComponentType(string name)
    {
        if (types.TryGetValue(name, out var t)) return t;
        foreach (var asm in new[] { typeof(BelviriaMainController).Assembly, typeof(Component).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct())
        {
            Type[] all;
            try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
            t = all.FirstOrDefault(x => (x.FullName == name || x.Name == name) && typeof(Component).IsAssignableFrom(x));
            if (t != null) break;
        }
        return types[name] = t;
    }

    static object Convert(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (s == "null" && !t.IsValueType) return null;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            var c = Find(s);
            if (t.IsInstanceOfType(c)) return c;
            if (t == typeof(GameObject)) return c.gameObject;
            return c.GetComponent(t) ?? throw new ArgumentException(s + " is not a " + t.Name);
        }
        if (t == typeof(bool)) return s == "1" || bool.Parse(s);
        return System.Convert.ChangeType(s, Nullable.GetUnderlyingType(t) ?? t, CultureInfo.InvariantCulture);
    }

    static string Show(object v)
    {
        if (v == null) return "null";
        if (v is string s) return s;
        if (v is System.Collections.IEnumerable e && !(v is UnityEngine.Object))
            return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
        return System.Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    /// <summary>Words separated by white space; "double quotes" keep spaces inside one word.</summary>
    static List<string> Split(string line)
    {
        var words = new List<string>();
        var cur = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char ch in line.Trim())
        {
            if (ch == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(ch) && !quoted) { if (any) words.Add(cur.ToString()); cur.Clear(); any = false; }
            else { cur.Append(ch); any = true; }
        }
        if (any) words.Add(cur.ToString());
        return words;
    }

    public static int Main(string[] args)
    {
        string data = null, res = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--resources" && i + 1 < args.Length) res = args[++i];
            else { Console.Error.WriteLine("usage: Host [--data DIR] [--resources DIR]  (input lines on stdin)"); return 2; }
        }
        try { Boot(data, res); }
        catch (InvalidOperationException e) { Console.Out.WriteLine("error: " + e.Message); return 1; }
        string line;
        while (!StandInPlayer.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            Console.Out.WriteLine("> " + line);
            try
            {
                var r = Execute(line);
                if (r.Length > 0) Console.Out.WriteLine("-> " + r);
            }
            catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentException || e is OverflowException)
            {
                Console.Out.WriteLine("error: " + e.Message);
            }
            Console.Out.Flush();
        }
        return 0;
    }
}
