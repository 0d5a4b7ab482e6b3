// The stand-in Unity player: runs the player loop, reads the user's commands, prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using PlayFab;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
    const float FrameTime = 1f / 30f;
    readonly Scenes scenes;

    /// <summary>A fresh player: its PlayerPrefs in dataFolder, talking to the server at serverUrl.</summary>
    public Host(string dataFolder, string serverUrl)
    {
        // Engine, network, language, URL list and prefs settings are all static, so they are reset
        // before anything is built; otherwise root objects and state from an earlier Host in the
        // same process would remain.
        PhotonNetwork.ResetClient();
        foreach (GameObject root in Engine.Roots) UnityEngine.Object.DestroyImmediate(root);
        Engine.Reset();
        Lang.Selected = Language.EN;
        Application.OpenedURLs.Clear();
        // PlayerPrefs read and write under dataFolder, so hosts with different folders keep
        // separate saved data.
        PlayerPrefs.Folder = dataFolder;
        PlayFabSettings.ServerUrl = serverUrl;
        // HTTP_PROXY gets the same URL, so HTTP clients in the process that honour that variable
        // send their requests to the server too.
        Environment.SetEnvironmentVariable("HTTP_PROXY", serverUrl);
        // Scenes registers its scene builders in its constructor, so it must exist before
        // LoadLobby; the one-second Run then lets the lobby start up before the first Show.
        scenes = new Scenes();
        scenes.LoadLobby();
        Run(1);
    }

    public bool Quit => Application.isQuitting;

    public void Run(float seconds)
    {
        // Frames stop as soon as the game quits, and a zero or negative duration runs none.
        for (float t = 0; t < seconds && !Application.isQuitting; t += FrameTime) Engine.Frame(FrameTime);
    }

    /// <summary>Runs one typed command, then lets the player run a few seconds; returns what it prints.</summary>
    public string Do(string line)
    {
        // At most two pieces: the verb and the rest, which keeps its inner spaces, so "click Buy
        // #2" gives verb click and rest "Buy #2"; a blank line gives no words and prints nothing.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string verb = words[0], rest = words.Length > 1 ? words[1].Trim() : "";
        string output = "";
        switch (verb)
        {
            // show, wait, quit and unknown verbs return at once, without the two seconds of frames
            // the other commands get.
            case "show": return Show();
            // The invariant culture makes "0.5" mean half a second on any locale.
            case "wait": Run(float.Parse(rest, CultureInfo.InvariantCulture)); return "";
            case "quit": Application.Quit(); return "";
            case "click": output = Click(rest); break;
            case "call": output = Call(rest); break;
            case "set": output = Set(rest); break;
            // The Unity-style bool test covers a missing TouchController; that case and Press
            // returning false both report the zone as off.
            case "press": output = TouchController.Instance && TouchController.Instance.Press(int.Parse(rest)) ? "" : "zone " + rest + " is off"; break;
            case "collide": output = Collide(rest); break;
            case "aim": output = Aim(rest); break;
            default: return "unknown command " + verb + " (show, click, call, set, press, collide, aim, wait, quit)";
        }
        // Acting commands get two seconds of frames, so their effects are in place before the next
        // Show.
        Run(2);
        return output;
    }

    /// <summary>
    /// activeInHierarchy holds only when the object and all its parents are active, so buttons in
    /// hidden panels are left out.
    /// </summary>
    static IEnumerable<GameObject> Active() => Engine.AllObjects().Where(g => g.activeInHierarchy);

    static string Label(GameObject g)
    {
        Text t = g.GetComponentInChildren<Text>();
        return t ? t.text : g.name;
    }

    /// <summary>LABEL or LABEL #N: the button (UI or OnGUI) or the room row of that label.</summary>
    static string Click(string label)
    {
        int index = 1;
        int hash = label.LastIndexOf(" #", StringComparison.Ordinal);
        // "Buy #2" gives hash 3, label "Buy" and index 2; hash must be above 0, so a label
        // starting with " #" is never split. A failed TryParse leaves index at 0, so the else
        // branch restores 1 and "Buy #x" stays a whole label.
        if (hash > 0 && int.TryParse(label.Substring(hash + 2), out index)) label = label.Substring(0, hash);
        else index = 1;
        // A button matches on its shown label or its object name, only while enabled and active;
        // matches keep Engine.AllObjects order, which #N counts in.
        List<Button> buttons = Active().Select(g => g.GetComponent<Button>()).Where(b => b && b.enabled && (Label(b.gameObject) == label || b.name == label)).ToList();
        if (buttons.Count >= index)
        {
            // The Nth match is used even when greyed out, so it reports that instead of falling
            // through to a room row or OnGUI button of the same name.
            if (!buttons[index - 1].interactable) return label + " is not interactable";
            buttons[index - 1].onClick.Invoke();
            return "";
        }
        // Room rows match on the room's name; the first one wins and #N plays no part.
        RoomUI room = Active().Select(g => g.GetComponent<RoomUI>()).FirstOrDefault(r => r && r.room.Name == label);
        if (room)
        {
            room.OnPointerClick(new PointerEventData());
            return "";
        }
        return GUI.Click(label, index) ? "" : "no button " + label;
    }

    /// <summary>
    /// Assembly.GetType needs the full type name, namespace included, and gives null when neither
    /// assembly has it.
    /// </summary>
    static Type GameType(string name) => typeof(Lobby).Assembly.GetType(name) ?? typeof(TouchController).Assembly.GetType(name);

    static Component Find(string typeName)
    {
        Type type = GameType(typeName);
        // The component test skips objects without the type, so the first active object that has
        // one wins.
        return type == null ? null : Active().Select(g => g.GetComponent(type)).FirstOrDefault(c => c);
    }

    /// <summary>Component.Method [args]: what a scene button or input is wired to.</summary>
    static string Call(string rest)
    {
        string[] parts = rest.Split(' ', 2);
        string[] target = parts[0].Split('.');
        Component c = Find(target[0]);
        if (!c) return "no active " + target[0];
        string[] args = parts.Length > 1 ? parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
        // The first public instance method of that name taking the given count is used: no more
        // required parameters than arguments and no fewer parameters in all.
        MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(x => x.Name == target[1] && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
        if (m == null) return "no method " + rest;
        ParameterInfo[] ps = m.GetParameters();
        // Given arguments convert in order and the rest take declared defaults; for M(int n, bool
        // b = true), "call X.M 3" passes 3 and true.
        object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        m.Invoke(c, values);
        return "";
    }

    static object Convert(string value, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, value);
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            // A Unity object argument names a scene object first, then an asset registered by
            // Scenes; a component type then comes from that object, null when nothing matches or
            // it lacks the component.
            GameObject g = Engine.AllObjects().FirstOrDefault(x => x.name == value) ?? Scenes.Asset(value);
            return type == typeof(GameObject) ? g : g?.GetComponent(type);
        }
        // The invariant culture makes "0.5" become 0.5f for a float parameter.
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Component.field VALUE: types into the input, slider, toggle or dropdown of that field.</summary>
    static string Set(string rest)
    {
        string[] parts = rest.Split(' ', 2);
        string[] target = parts[0].Split('.');
        Component c = Find(target[0]);
        if (!c) return "no active " + target[0];
        // The value is everything after the first space, so typed text may hold spaces.
        string value = parts.Length > 1 ? parts[1] : "";
        // Only a public field is found; a missing or null field falls to the default branch.
        object field = c.GetType().GetField(target[1])?.GetValue(c);
        // bool.Parse accepts true or false in any letter case, and a Dropdown value is an option
        // index.
        switch (field)
        {
            case InputField input: input.Type(value); break;
            case Toggle toggle: toggle.isOn = bool.Parse(value); break;
            case Slider slider: slider.value = float.Parse(value, CultureInfo.InvariantCulture); break;
            case Dropdown dropdown: dropdown.value = int.Parse(value); break;
            default: return "no input " + rest;
        }
        return "";
    }

    static string Collide(string rest)
    {
        // Names may hold spaces: the first split that names two objects is taken.
        string[] words = rest.Split(' ');
        GameObject a = null, b = null;
        // i counts the words of the first name: for "Zombie Head Player", i = 1 tries "Zombie"
        // with "Head Player", i = 2 tries "Zombie Head" with "Player". Both lookups repeat each
        // pass, and fewer than two words never enter the loop.
        for (int i = 1; i < words.Length && !(a && b); i++)
        {
            a = Active().FirstOrDefault(g => g.name == string.Join(" ", words.Take(i)));
            b = Active().FirstOrDefault(g => g.name == string.Join(" ", words.Skip(i)));
        }
        if (!a || !b) return "no objects " + rest;
        // Each object gets Enter and then Stay, with a Collision naming the other.
        foreach (string message in new[] { "OnCollisionEnter", "OnCollisionStay" })
        {
            Engine.Send(a, message, new Collision(b));
            Engine.Send(b, message, new Collision(a));
        }
        return "";
    }

    /// <summary>OBJECT or OBJECT/CHILD/...: turns the local player's camera to it, as a finger on the look zone would.</summary>
    static string Aim(string path)
    {
        string[] names = path.Split('/');
        // The first segment names an active object anywhere; each later one must be a direct child
        // of the one before, and a missing link leaves t null.
        Transform t = Active().FirstOrDefault(g => g.name == names[0])?.transform;
        foreach (string n in names.Skip(1)) t = t ? t.Find(n) : null;
        if (!t || !characterControls.Instance) return "no object " + path;
        characterControls.Instance.fpsCam.transform.LookAt(t);
        return "";
    }

    /// <summary>Every active object that shows something, then what OnGUI drew.</summary>
    public string Show()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in Engine.Roots) Dump(root, 0, sb);
        foreach (string drawn in GUI.Drawn) sb.AppendLine("gui: " + drawn);
        return sb.ToString();
    }

    static void Dump(GameObject g, int depth, StringBuilder sb)
    {
        if (!g.activeInHierarchy) return;
        string shown = null;
        Text label = null;
        // Only the first matching kind prints per object, in this order, so a button with an Image
        // shows as a button; sliders use "0.##", printing 0.5 as 0.5 and 1 as 1.
        if (g.GetComponent<Button>() is Button b && b)
        {
            // The label Text is remembered so the child walk skips it instead of printing it
            // twice.
            label = g.GetComponentInChildren<Text>();
            shown = "[" + Label(g) + "]" + (b.interactable ? "" : " (off)");
        }
        else if (g.GetComponent<InputField>() is InputField i && i) shown = "input: " + i.text;
        else if (g.GetComponent<Toggle>() is Toggle t && t) shown = "toggle: " + (t.isOn ? "on" : "off");
        else if (g.GetComponent<Slider>() is Slider s && s) shown = "slider: " + s.value.ToString("0.##", CultureInfo.InvariantCulture);
        else if (g.GetComponent<Dropdown>() is Dropdown d && d) shown = "dropdown: " + (d.options.Count > 0 ? d.options[d.value].text : "");
        else if (g.GetComponent<Text>() is Text x && x && x.text != "") shown = x.text.Replace("\n", " / ") + (x.color == Color.white ? "" : " (" + x.color + ")");
        else if (g.GetComponent<Image>() is Image im && im) shown = "fill " + im.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
        else if (g.GetComponent<RawImage>() is RawImage r && r && r.texture) shown = "<" + r.texture.name + ">";
        // Two spaces per level; depth grows only under objects that printed a line, so silent
        // containers add no indentation.
        if (shown != null) sb.AppendLine(new string(' ', depth * 2) + g.name + ": " + shown);
        // Input fields and dropdowns print their own text, so their children, which hold that same
        // text, are not walked.
        if (g.GetComponent<InputField>() || g.GetComponent<Dropdown>()) return;
        foreach (Transform child in g.transform)
            if (!label || child.gameObject != label.gameObject) Dump(child.gameObject, shown != null ? depth + 1 : depth, sb);
    }

    public static void Main()
    {
        string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        StandIn.Server server = null;
        if (url == null)
        {
            // With no GAME_SERVER_URL, a server is started on GAME_SERVER_PORT, 5080 by default,
            // with data under GAME_SERVER_DATA or data/server.
            int port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "5080");
            // A SocketException, as when the port is already bound, means a server is taken to be
            // listening there; it is used without being owned.
            try { server = new StandIn.Server(port, Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.Combine("data", "server")); }
            catch (System.Net.Sockets.SocketException) { Console.WriteLine("Using the server already on port " + port); }
            url = "http://127.0.0.1:" + port;
        }
        // Any value of GAME_LOG turns on debug output.
        if (Environment.GetEnvironmentVariable("GAME_LOG") != null) Debug.Output = Console.Out;
        var host = new Host(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine("data", "client"), url);
        Console.WriteLine("Server " + url + ". Commands: show, click LABEL [#N], call Component.Method [args], set Component.field VALUE, press ZONE, collide A B, aim OBJECT, wait SECONDS, quit");
        Console.Write(host.Show());
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            string output = host.Do(line);
            if (output != "") Console.WriteLine(output);
            // The screen prints after every command but show, which already printed it, and not
            // once the game has quit.
            if (line.Trim() != "show" && !host.Quit) Console.Write(host.Show());
        }
        // Only a server started here is disposed; null means an outside one was used.
        server?.Dispose();
    }
}
