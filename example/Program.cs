// The start: registers the two scenes, loads SampleScene and runs the player loop with typed commands
// (one a line, from standard input) as DESIGN.md section 5 lists them. This is the host's part, not game code.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Every simulated frame advances 1/60 s; wait and Drag use the same step.
    /// </summary>
    const float Step = 1 / 60f;

    public static void Main()
    {
        Start();
        string line;
        // Reading stops at end of input or at a line that reads quit once trimmed.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Blank lines print nothing. A failing command is reported and the loop goes on; the
            // inner exception is preferred because Call's reflective Invoke wraps the method's own
            // exception.
            try { if (line.Trim() != "") Console.Write(Command(line.Trim())); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
        Host.Quit();
    }

    public static void Start()
    {
        Host.RegisterScene("SampleScene", SampleScene.Build);
        Host.RegisterScene("Challenge", ChallengeScene.Build);
        Host.LoadScene("SampleScene");
        // The loaded scene gets one frame before the first command is read.
        Host.Frame(Step);
    }

    // Runs one command and returns what it prints.
    public static string Command(string line)
    {
        // Empty entries are dropped, so repeated spaces between words are ignored. type rejoins
        // its text with single spaces.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "call": Call(arg, words.Skip(2).ToArray()); break;
            case "click": Host.Click(Need(arg)); break;
            case "activate": Need(arg, true).SetActive(true); break;
            case "type": Need(arg).GetComponentInChildren<InputField>().text = string.Join(' ', words.Skip(2)); break;
            // drag, down and move index words[2] directly. A missing word throws, and Main prints
            // that as an error.
            case "drag": Drag(Need(arg), Need(words[2])); break;
            case "down": Host.PointerDown(new Vector2(F(words[1]), F(words[2]))); break;
            case "move": Host.PointerMove(new Vector2(F(words[1]), F(words[2]))); break;
            case "up": Host.PointerUp(); break;
            // Key names match KeyCode members regardless of case.
            case "key": Host.Key(Enum.Parse<KeyCode>(arg, true)); break;
            // wait runs the given seconds in 1/60 s steps and returns before the extra frame
            // below.
            case "wait": Host.Run(F(arg), Step); return "";
            case "show": return Show(arg);
            case "prefs": return string.Concat(Host.Prefs.OrderBy(p => p.Key).Select(p => p.Key + " = " + p.Value + "\n"));
            default: return "unknown command: " + words[0] + "\n";
        }
        // Each command that breaks out of the switch is followed by exactly one frame, so the next
        // command sees its effects.
        Host.Frame(Step);
        return "";
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Only activate passes includeInactive, so every other command ignores hidden objects.
    /// </summary>
    static GameObject Need(string nameOrPath, bool includeInactive = false) =>
        Host.Find(nameOrPath, includeInactive) ?? throw new ArgumentException("no object " + nameOrPath);

    // What a scene button wired to that public method does: the active component of that script.
    static void Call(string target, string[] args)
    {
        // target has the form Type.Method. The first active and enabled MonoBehaviour whose type
        // name matches receives the call.
        var parts = target.Split('.');
        var script = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .First(m => m.GetType().Name == parts[0] && m.isActiveAndEnabled);
        // Overloads are told apart only by parameter count. First throws when nothing matches, and
        // Main reports that.
        var method = script.GetType().GetMethods().First(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
        var values = method.GetParameters().Select((p, i) => Arg(args[i], p.ParameterType)).ToArray();
        method.Invoke(script, values);
    }

    // An argument as int, float, string or bool, or a Vector3 given as x,y or x,y,z.
    static object Arg(string s, Type type)
    {
        // Conversion uses the invariant culture, so decimals take a dot.
        if (type != typeof(Vector3)) return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        float[] v = s.Split(',').Select(F).ToArray();
        // With two components z defaults to 0: "1,2" gives (1, 2, 0).
        return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
    }

    // Pointer down on the first object, moved across in a few frames, up over the second.
    static void Drag(GameObject from, GameObject to)
    {
        // Both ends are converted from world to screen coordinates, since the pointer calls take
        // screen positions.
        Vector3 a = Camera.main.WorldToScreenPoint(from.transform.position), b = Camera.main.WorldToScreenPoint(to.transform.position);
        Host.PointerDown(a);
        Host.Frame(Step);
        // Down, ten moves and up, each followed by one frame, make twelve frames or 0.2 s; the
        // last move lands exactly on b.
        for (int i = 1; i <= 10; i++) { Host.PointerMove(Vector3.Lerp(a, b, i / 10f)); Host.Frame(Step); }
        Host.PointerUp();
        Host.Frame(Step);
    }

    // The active objects as a tree, with what a player would see of each.
    public static string Show(string nameOrPath = null)
    {
        var sb = new StringBuilder();
        // Without a name every active root is listed. Tree skips inactive children, so hidden
        // branches never appear.
        if (nameOrPath != null) Tree(Need(nameOrPath).transform, 0, sb);
        else foreach (var root in Host.Roots.Where(r => r.activeSelf)) Tree(root.transform, 0, sb);
        return sb.ToString();
    }

    static void Tree(Transform t, int depth, StringBuilder sb)
    {
        var go = t.gameObject;
        Vector3 p = t.position;
        // Each level is indented two spaces, followed by world x and y with at most two decimals.
        sb.Append(new string(' ', depth * 2)).Append(go.name).Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y));
        if (go.GetComponent<Text>() is Text text) sb.Append(" \"").Append(text.text).Append('"');
        if (go.GetComponent<TextMesh>() is TextMesh mesh) sb.Append(" \"").Append(mesh.text).Append('"');
        if (go.GetComponent<InputField>() is InputField field) sb.Append(" [input \"").Append(field.text).Append("\"]");
        if (go.GetComponent<Slider>() is Slider slider) sb.Append(string.Format(CultureInfo.InvariantCulture, " [slider {0:0.##}/{1:0.##}]", slider.value, slider.maxValue));
        // A button is shown as off when it is either non-interactable or disabled.
        if (go.GetComponent<Button>() is Button button) sb.Append(button.interactable && button.enabled ? " [button]" : " [button off]");
        if (go.GetComponent<Image>() is Image image && image.sprite != null) sb.Append(" <").Append(image.sprite.name).Append('>');
        if (go.GetComponent<SpriteRenderer>() is SpriteRenderer sprite && sprite.sprite != null) sb.Append(" <").Append(sprite.sprite.name).Append('>');
        sb.Append('\n');
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Tree(child, depth + 1, sb);
    }
}
