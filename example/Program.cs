// The start: a console host that does the engine's part. It loads "Garage", runs frames and takes
// one command a line from standard input (see README.md); PlayerPrefs live in prefs.txt.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Seconds of game time per frame, so "wait 1" runs Math.Round(1 / 0.02) = 50 frames.
    /// </summary>
    public const float FrameLength = 0.02f;

    public static void Main()
    {
        EngineHost.UsePrefsFile("prefs.txt");
        Scenes.Register();
        SceneManager.LoadScene("Garage");
        // One frame runs the scene load and every Awake and Start before the first command is
        // read.
        EngineHost.Frame(FrameLength);
        // Reading stops at the end of input or once the engine asks to quit.
        for (string line; !EngineHost.QuitRequested && (line = Console.ReadLine()) != null;)
        {
            // When commands come from a file, each one is echoed so the output reads as a
            // transcript.
            if (Console.IsInputRedirected)
                EngineHost.Print("> " + line);
            try { Run(line); }
            catch (Exception e) { EngineHost.Error(e); }
        }
    }

    /// <summary>Runs one command; each but show and wait is followed by one frame.</summary>
    public static void Run(string line)
    {
        // At most four words, so the last one keeps its spaces: "set Text1 text Hello there" gives
        // the value "Hello there".
        string[] w = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        // The word that names the object: none for wait and key, the second for set, goto and
        // show, otherwise the first, as in "Taxi0 ResetVehicle". A bare "show" gives null and so
        // prints the whole screen.
        string name = w[0] == "wait" || w[0] == "key" ? null : w[0] == "set" || w[0] == "goto" || w[0] == "show" ? w.ElementAtOrDefault(1) : w[0];
        GameObject g = name == null ? null : Find(name);
        if (name != null && g == null)
        {
            EngineHost.Print("No object " + name);
            return;
        }
        switch (w[0])
        {
            case "wait":
                // A wait shorter than half a frame, or a negative one, runs no frames.
                for (int i = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / FrameLength); i > 0; i--)
                    EngineHost.Frame(FrameLength);
                return;
            case "show":
                if (g == null)
                    ShowScreen();
                else
                    ShowObject(g);
                return;
            case "key":
                EngineHost.Press(Enum.Parse<KeyCode>(w[1]));
                break;
            case "goto":
                // Moves the object tagged Player onto the named object's position.
                GameObject.FindGameObjectWithTag("Player").transform.position = g.transform.position;
                break;
            case "set":
                // Takes the first component that has a public field of that name. If none has one,
                // First throws, and Main prints the error.
                Component c = g.GetComponents<Component>().First(c => c.GetType().GetField(w[2]) != null);
                FieldInfo f = c.GetType().GetField(w[2]);
                // The text is converted to the field's type with the invariant culture, so floats
                // are written as "1.5".
                f.SetValue(c, Convert.ChangeType(w[3], f.FieldType, CultureInfo.InvariantCulture));
                break;
            default:
                // The second word is the method and the optional third its only argument, passed
                // as a string.
                Call(g, w[1], w.Skip(2).FirstOrDefault());
                break;
        }
        // Each command is followed by one frame, so its effects (Start, trigger entries) show
        // before the next command.
        EngineHost.Frame(FrameLength);
    }

    /// <summary>An object by name, or by a path of names such as "Taxi1/Mesh/Body"; active ones first.</summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/', 2);
        // OrderByDescending keeps creation order among equals, so the first active object with
        // that name wins, and an inactive one is taken only when no active one matches.
        GameObject g = EngineHost.Objects.OrderByDescending(o => o.activeInHierarchy).FirstOrDefault(o => o.name == names[0]);
        return names.Length == 1 || g == null ? g : g.transform.FindChild(names[1])?.gameObject;
    }

    /// <summary>Calls a public method of a component of the object, as a UI button's click does.</summary>
    static void Call(GameObject g, string method, string argument)
    {
        foreach (Component c in g.GetComponents<Component>())
        {
            MethodInfo m = c.GetType().GetMethod(method);
            // Matches on name and parameter count only: no parameters without an argument, one
            // with it.
            if (m == null || m.GetParameters().Length != (argument == null ? 0 : 1))
                continue;
            // The method's own exception is printed, not the reflection wrapper.
            try { m.Invoke(c, argument == null ? null : new object[] { argument }); }
            catch (TargetInvocationException e) { EngineHost.Error(e.InnerException); }
            // Only the first matching component is called.
            return;
        }
        EngineHost.Print("No method " + method + " on " + g.name);
    }

    static void ShowScreen()
    {
        // Every active object with a Text, then the labels that the last frame's OnGUI drew.
        foreach (GameObject g in EngineHost.Objects.Where(g => g.activeInHierarchy && g.GetComponent<Text>() != null))
            EngineHost.Print(g.name + ": " + g.GetComponent<Text>().text);
        foreach (string label in EngineHost.Labels)
            EngineHost.Print("GUI: " + label);
    }

    static void ShowObject(GameObject g)
    {
        EngineHost.Print(g.name + " at " + g.transform.position + ", parent " + Format(g.transform.parent) + (g.activeInHierarchy ? ", active" : ", inactive"));
        // Transform is skipped because the heading line already shows it. Fields are listed as the
        // inspector shows them (public or [SerializeField]), then the public properties declared
        // on the component's own class.
        foreach (Component c in g.GetComponents<Component>().Where(c => c.GetType() != typeof(Transform)))
            EngineHost.Print("  " + c.GetType().Name + ": " + string.Join(", ", c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).Select(f => f.Name + " = " + Format(f.GetValue(c)))
                .Concat(c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).Select(p => p.Name + " = " + Format(p.GetValue(c))))));
        foreach (Transform child in g.transform)
            EngineHost.Print("  child " + child.name + " at " + child.position + (child.gameObject.activeSelf ? "" : ", inactive"));
    }

    /// <summary>
    /// A destroyed Unity object tests false and prints as none. The string case must come before
    /// IEnumerable, or "abc" would print as [a, b, c].
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "none",
        UnityEngine.Object o => o ? o.ToString() : "none",
        string s => s,
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
        _ => Convert.ToString(value, CultureInfo.InvariantCulture),
    };
}
