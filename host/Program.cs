// The start: does the engine's part for the game. It starts the game-server stand-in (unless
// GAME_SERVER_URL names one), loads SceneIntro and reads the player's taps as typed commands,
// one a line: call, tap, wait, show, scene, quit (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        GameServer.Server server = null;
        if (string.IsNullOrEmpty(url))
        {
            server = GameServer.Server.Start();
            url = server.Url;
        }
        Scenes.Register();
        StandIn.Reset();
        StandIn.LoadScene(ManagerGame.SCENE_INTRO);
        ServerApiMN.instance._ServerApiUrl = url;

        string line;
        while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (!Command(line)) break;
        }
        StandIn.Reset();    // the app closes: its objects are destroyed, as on a device
        server?.Stop();
    }

    // Runs one typed command; false ends the program.
    public static bool Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "call": Call(words.Skip(1).ToArray()); break;
            case "tap": Tap(rest); break;
            case "wait": StandIn.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
            case "show": Show(rest); break;
            case "scene": StandIn.LoadScene(rest); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
        return !StandIn.QuitRequested;
    }

    // call <Type>[#n].<Method> [args…]: a method on the n-th live instance of a component type (a
    // public handler, or an engine callback such as OnTriggerEnter).
    static void Call(string[] words)
    {
        if (words.Length == 0) { Console.WriteLine("usage: call <Type>[#n].<Method> [args]"); return; }
        int dot = words[0].LastIndexOf('.');
        string typePart = dot < 0 ? words[0] : words[0].Substring(0, dot), method = dot < 0 ? "" : words[0].Substring(dot + 1);
        int n = 1, hash = typePart.IndexOf('#');
        if (hash >= 0) { n = int.Parse(typePart.Substring(hash + 1)); typePart = typePart.Substring(0, hash); }
        Type type = FindType(typePart);
        if (type == null) { Console.WriteLine("no such type: " + typePart); return; }
        var all = UnityEngine.Object.FindObjectsOfType(type, true);
        if (all.Length < n) { Console.WriteLine("no live " + typePart + " #" + n); return; }
        object target = all[n - 1];
        string[] args = words.Skip(1).ToArray();
        var m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(x => x.Name == method && x.GetParameters().Length >= args.Length)
            .OrderBy(x => !x.IsPublic).ThenBy(x => x.GetParameters().Length).FirstOrDefault();
        if (m == null) { Console.WriteLine("no such method: " + typePart + "." + method); return; }
        var ps = m.GetParameters();
        object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType)
            : p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
        try { m.Invoke(target, values); }
        catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
    }

    // An engine object argument (a contact's collider) is the newest active object of that name.
    static object Convert(string s, Type t)
    {
        if (t == typeof(string) || t == typeof(object)) return s;
        if (typeof(Component).IsAssignableFrom(t))
            return UnityEngine.Object.FindObjectsOfType(t).Cast<Component>().LastOrDefault(c => c.name == s);
        if (t.IsEnum) return Enum.Parse(t, s, true);
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    static Type FindType(string name)
        => new[] { typeof(ManagerGame).Assembly, typeof(StandIn).Assembly }.SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

    // tap <object name>: clicks that object's Button; the newest active one of that name.
    static void Tap(string name)
    {
        var button = UnityEngine.Object.FindObjectsOfType<Button>().LastOrDefault(b => b.name == name);
        if (button == null) { Console.WriteLine("no active button: " + name); return; }
        if (!button.interactable || !button.enabled) { Console.WriteLine("button not interactable: " + name); return; }
        button.onClick.Invoke();
    }

    // show [<object name or Type>]: the active scene and the text of every active Text (under it).
    static void Show(string what)
    {
        Console.WriteLine("[scene] " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        GameObject[] roots = StandIn.Roots();
        if (what.Length > 0)
        {
            Type type = FindType(what);
            var go = type != null ? (UnityEngine.Object.FindObjectOfType(type) as Component)?.gameObject : GameObject.Find(what);
            if (go == null) { Console.WriteLine("nothing active named " + what); return; }
            roots = new[] { go };
        }
        foreach (var root in roots)
            foreach (var text in root.GetComponentsInChildren<Text>())
                if (text.enabled && !string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + text.name + ": " + text.text);
    }
}
