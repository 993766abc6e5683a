/*
 * Runs the game from a console. Main loads stored preferences from a file, builds the scene, runs
 * one frame, and then hands each input line to Run until input ends or the player quits. Run
 * splits the line on spaces and dispatches on the first word. The call, set and get commands reach
 * component members by reflection through Member and Arg. The notify command forwards level events
 * to the ZedoApp, and show walks the root objects printing what is visible. A failing command
 * prints an error and the loop goes on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Host;

/// <summary>
/// Plays the engine's part: builds the scene, runs frames and takes typed commands, one a line.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed once at start and again after any unknown command.
    /// </summary>
    const string Help = "commands: call OBJECT METHOD [ARGS], click OBJECT, set OBJECT FIELD VALUE, get OBJECT FIELD, "
        + "notify EVENT [LEVEL|OBJECT], wait SECONDS, focus on|off, ads none|ready, show, quit";

    public static void Main()
    {
        // The PLAYERPREFS_FILE environment variable overrides the default file. Loading comes
        // before Start so that Awake methods, such as Constants reading its stats, see the stored
        // values.
        PlayerPrefs.Load(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt");
        Start();
        Console.WriteLine(Help);
        string line;
        // The loop stops on end of input (a null line) or when Run returns false after quit.
        while ((line = Console.ReadLine()) != null && Run(line)) { }
        // Only reached when input ran out; quit already called Engine.Quit inside Run, so it is
        // not called twice.
        if (line == null) Engine.Quit();
    }

    /// <summary>Builds the scene and runs its first frame.</summary>
    public static void Start()
    {
        Scene.Build();
        Engine.Frame(Engine.FrameTime);
    }

    static GameObject Find(string name)
    {
        // Takes the first object with exactly that name, so a later object with the same name
        // cannot be reached. The exception is caught and printed by Run.
        return Engine.Objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object " + name);
    }

    /// <summary>
    /// Converts one word to a parameter or field type. Enums parse case-insensitively, GameObject
    /// and Component types are looked up by object name, and anything else goes through Convert
    /// with the invariant culture, so "1.5" reads as one and a half in any locale.
    /// </summary>
    static object Arg(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text, true);
        if (type == typeof(GameObject)) return Find(text);
        if (typeof(Component).IsAssignableFrom(type)) return Find(text).GetComponent(type);
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The first component of the object that has the member.</summary>
    static (Component, T) Member<T>(string obj, Func<Type, T> find) where T : MemberInfo
    {
        // Components are tried in GetComponents order, and the first whose type yields a non-null
        // member wins. If two components share a field name, only the first one's field is
        // reachable.
        foreach (var c in Find(obj).GetComponents<Component>())
        {
            var m = find(c.GetType());
            if (m != null) return (c, m);
        }
        throw new ArgumentException(obj + " has no such member");
    }

    /// <summary>Runs one command; false once the player quits.</summary>
    public static bool Run(string line)
    {
        // Empty entries are dropped, so runs of spaces do not make empty words and a blank line
        // gives zero words, which lands in the "" case. Too few words throw an index error, which
        // is printed below.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "":
                    break;
                case "call":
                    // The method is matched by name and by parameter count equal to the words
                    // after the method name. For example, "call X Y 5" needs a one-parameter Y on
                    // some component of X. Among same-count overloads, the first one GetMethods
                    // returns is used.
                    var (target, method) = Member(w[1], t => t.GetMethods().FirstOrDefault(m => m.Name == w[2] && m.GetParameters().Length == w.Length - 3));
                    // Word i+3 is converted by Arg to the type of parameter i.
                    method.Invoke(target, method.GetParameters().Select((p, i) => Arg(w[i + 3], p.ParameterType)).ToArray());
                    break;
                case "click":
                    var button = Find(w[1]).GetComponent<Button>();
                    // A click only counts when a real tap would: the object needs a Button that is
                    // interactable, active and enabled.
                    if (button != null && button.interactable && button.isActiveAndEnabled) button.onClick.Invoke();
                    else Console.WriteLine(w[1] + " can't be clicked now");
                    break;
                case "set":
                    var (owner, field) = Member(w[1], t => t.GetField(w[2]));
                    // The value is the rest of the line joined with single spaces, so text values
                    // can hold spaces, though runs of spaces shrink to one.
                    field.SetValue(owner, Arg(string.Join(" ", w.Skip(3)), field.FieldType));
                    break;
                case "get":
                    // Uses the same lookup as set; only public fields are found, not properties.
                    var (holder, value) = Member(w[1], t => t.GetField(w[2]));
                    Console.WriteLine(w[2] + " = " + value.GetValue(holder));
                    break;
                case "notify":
                    // The third word is optional and names an object passed with the event.
                    Notify(w[1], w.Length > 2 ? w[2] : null);
                    break;
                case "wait":
                    // Advances engine time by the given seconds, parsed with the invariant
                    // culture.
                    Engine.Advance(float.Parse(w[1], CultureInfo.InvariantCulture));
                    break;
                case "focus":
                    Engine.Focus(w[1] == "on");
                    break;
                case "ads":
                    // Any word other than "ready" makes the rewarded video unavailable.
                    IronSource.Agent.rewardedVideoReady = w[1] == "ready";
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    Engine.Quit();
                    // False ends Main's loop.
                    return false;
                default:
                    Console.WriteLine("unknown command: " + line + "; " + Help);
                    break;
            }
        }
        catch (Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            // Reflection wraps exceptions thrown by invoked methods, so the innermost exception is
            // unwrapped first and its message is the one shown.
            Console.WriteLine("error: " + line + ": " + e.Message);
        }
        // Every command except quit, including a failed one, keeps the loop running.
        return true;
    }

    /// <summary>
    /// The level gameplay's events, as the level game would send them; a new level sets the level number.
    /// </summary>
    static void Notify(string e, string arg)
    {
        var app = UnityEngine.Object.FindObjectOfType<ZedoApp>();
        // The level number goes into the model, Constants and PlayerPrefs before the event is
        // sent, so handlers read the new level. A missing number makes int.Parse throw, and the
        // error is printed by Run.
        if (e == "start_new_level")
        {
            int level = int.Parse(arg);
            app.model.currrentNumberOfLevel = level;
            Constants.Instance.currentLevel = level;
            PlayerPrefs.SetInt("currentLevel", level);
            app.Notify(e, app);
        }
        else
        {
            // Other events carry either no extra argument or the one object named by arg.
            app.Notify(e, app, arg == null ? new object[0] : new object[] { Find(arg) });
        }
    }

    /// <summary>What is on screen: each active object's text, slider and image.</summary>
    static void Show()
    {
        // Only root objects are visited here; their children are reached by the recursion below.
        foreach (var go in Engine.Objects.Where(o => o.transform.parent == null).ToList())
        {
            Show(go.transform, "");
        }
    }

    static void Show(Transform t, string path)
    {
        // An inactive object is skipped together with its whole subtree, since the recursion stops
        // here.
        if (!t.gameObject.activeInHierarchy) return;
        var text = t.GetComponent<Text>();
        var slider = t.GetComponent<Slider>();
        var image = t.GetComponent<Image>();
        var sprite = t.GetComponent<SpriteRenderer>();
        // Empty text, missing sprites and fully transparent sprite renderers add nothing. For
        // example, a slider at 250 of 1000 adds " 250/1000", and "0.#" keeps at most one decimal.
        var shown = (text != null && text.text != "" ? " \"" + text.text + "\"" : "")
            + (slider != null ? " " + slider.value.ToString("0.#", CultureInfo.InvariantCulture) + "/" + slider.maxValue : "")
            + (image != null && image.sprite != null ? " [" + image.sprite.name + "]" : "")
            + (sprite != null && sprite.color.a > 0 ? " [" + t.name + "]" : "");
        // Objects that show nothing are not printed, but their children are still visited.
        if (shown != "") Console.WriteLine(path + t.name + ":" + shown);
        for (int i = 0; i < t.childCount; i++)
        {
            // The prefix is only the parent's name, not the full chain, so a grandchild prints as
            // "ArmyStats/warriorsLabel" rather than with Canvas in front.
            Show(t.GetChild(i), t.name + "/");
        }
    }
}
