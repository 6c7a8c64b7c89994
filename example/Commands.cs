// The start's commands: wait, send, key, stick, show and quit, as a player types them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Parses one typed command at a time and runs it against the live scene, writing replies and
/// object dumps to the writer it is given; Execute returning false is the only signal to stop
/// reading lines.
/// </summary>
public class Commands
{
    readonly TextWriter output;

    public Commands(TextWriter output) { this.output = output; }

    /// <summary>Runs one command line; false when the player quits.</summary>
    public bool Execute(string line)
    {
        List<string> words = Split(line);
        // An empty line, or one whose first word starts with #, does nothing and keeps the session
        // going, so command scripts can hold blank lines and comments.
        if (words.Count == 0 || words[0].StartsWith("#")) return true;
        // A missing word makes the List indexer throw ArgumentOutOfRangeException, which is an
        // ArgumentException; a bad number throws FormatException and a bad key name throws
        // ArgumentException. All of these become a "Bad command" reply instead of ending the
        // session, while other exceptions still propagate.
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    // Numbers are parsed with the invariant culture, so "wait 0.5" works under any
                    // machine locale and "wait 0,5" is rejected.
                    EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "send":
                    Send(words);
                    break;
                case "key":
                    // Key names match KeyCode without regard to case, so "key space down" presses
                    // Space; any third word other than "down" releases the key.
                    Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), words[2] == "down");
                    break;
                case "stick":
                    Input.SetAxis("Horizontal", float.Parse(words[1], CultureInfo.InvariantCulture));
                    Input.SetAxis("Vertical", float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    // With a name it dumps that one object; with no name it lists the scene's
                    // active hierarchy.
                    output.Write(words.Count > 1 ? ShowObject(words[1]) : ShowScene());
                    break;
                default:
                    output.WriteLine("Unknown command: " + words[0] + " (wait, send, key, stick, show, quit)");
                    break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is FormatException)
        {
            output.WriteLine("Bad command: " + line.Trim());
        }
        return true;
    }

    // A press happens during a frame; the frame then runs to its end.
    void Send(List<string> words)
    {
        // GameObject.Find sees only active objects, so a hidden panel or its children can't be
        // targeted by name.
        GameObject target = GameObject.Find(words[1]);
        if (target == null) { output.WriteLine("No active object named " + words[1]); return; }
        // These two message names are refused outright, so a purchase result can't be produced by
        // typing it.
        if (words[2] == "PurchasedItemPack" || words[2] == "PurchaseSucceeded")
        {
            output.WriteLine("Only the billing service answers a purchase: press PurchasePack1 to PurchasePack3.");
            return;
        }
        if (words.Count > 3)
        {
            // Argument returns null only for an @name that finds no active object, so the name
            // reported here drops its leading @.
            object argument = Argument(words[3]);
            if (argument == null) { output.WriteLine("No active object named " + words[3].Substring(1)); return; }
            target.SendMessage(words[2], argument);
        }
        else target.SendMessage(words[2]);
        // Each early return above also skips this frame step.
        EngineHost.Frame();
    }

    static object Argument(string word)
    {
        if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
        if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        if (word == "true" || word == "false") return word == "true";
        if (word.StartsWith("@")) return GameObject.Find(word.Substring(1));
        return word;
    }

    /// <summary>
    /// Splits on whitespace outside double quotes and drops the quote marks, so send Player "Take
    /// Damage" 5 gives four words, with Take Damage as one of them. A bare "" still yields an empty
    /// word, because a quote sets any.
    /// </summary>
    static List<string> Split(string line)
    {
        var words = new List<string>();
        var word = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in line.Trim())
        {
            if (c == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(c) && !quoted) { if (any) words.Add(word.ToString()); word.Clear(); any = false; }
            else { word.Append(c); any = true; }
        }
        if (any) words.Add(word.ToString());
        return words;
    }

    // ---------------------------------------------------------------- show

    static string ShowScene()
    {
        var text = new StringBuilder();
        text.AppendLine(string.Format(CultureInfo.InvariantCulture, "scene \"{0}\", time {1:F2}, timeScale {2}",
            Application.loadedLevelName, Time.time, Time.timeScale));
        // Only root objects start a tree; children are reached through their parent's transform,
        // so each object is listed once.
        foreach (GameObject go in EngineHost.Objects)
            if (go.transform.parent == null) ShowTree(go, 0, text);
        return text.ToString();
    }

    static void ShowTree(GameObject go, int depth, StringBuilder text)
    {
        // An inactive object is skipped together with its whole subtree, even children that are
        // active themselves.
        if (!go.activeSelf) return;
        // Indent is two spaces per level, so a grandchild of a root is indented by four.
        text.Append(' ', depth * 2).AppendLine(go.name);
        foreach (Transform child in go.transform) ShowTree(child.gameObject, depth + 1, text);
    }

    public static string ShowObject(string name)
    {
        // A missing or inactive object gives a one-line message rather than throwing.
        GameObject go = GameObject.Find(name);
        if (go == null) return "No active object named " + name + "\n";
        var text = new StringBuilder();
        text.AppendLine(go.name + " tag=" + go.tag + " position=" + go.transform.position + " rotation=" + go.transform.eulerAngles);
        // Components on descendants are listed too, prefixed with their object's name and a slash;
        // Transforms are skipped because the header already shows position and rotation.
        foreach (Component c in go.GetComponentsInChildren(typeof(Component)))
        {
            if (c is Transform) continue;
            text.Append("  ").Append(c.gameObject == go ? "" : c.gameObject.name + "/").Append(c.GetType().Name).Append(':');
            foreach (string field in Fields(c)) text.Append(' ').Append(field);
            text.AppendLine();
        }
        return text.ToString();
    }

    /// <summary>
    /// Lists the public instance fields of any component. Public properties are added only for
    /// types from the engine's own assembly, and then only declared ones that are readable, take no
    /// index and are value types or strings; script components therefore show their fields alone.
    /// </summary>
    static IEnumerable<string> Fields(object o)
    {
        Type type = o.GetType();
        foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            yield return f.Name + "=" + Format(f.GetValue(o), 0);
        if (type.Assembly != typeof(GameObject).Assembly) yield break;
        foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            if (p.GetIndexParameters().Length == 0 && p.CanRead && (p.PropertyType.IsValueType || p.PropertyType == typeof(string)))
                yield return p.Name + "=" + Format(p.GetValue(o), 0);
    }

    static string Format(object value, int depth)
    {
        // Case order matters: Material comes before the general UnityEngine.Object case, and
        // string before IEnumerable, because the later case would also match them.
        switch (value)
        {
            case null: return "null";
            case Material m: return m.name + " (offset " + m.mainTextureOffset + ")";
            // The engine's object truth test is false for destroyed objects, so they print as null
            // instead of failing on name.
            case UnityEngine.Object o: return o ? o.name : "null";
            case string s: return "\"" + s.Replace("\n", "\\n") + "\"";
            // Floats keep at most two decimals: 0.333 prints as 0.33 and 3 prints as 3.
            case float f: return f.ToString("0.##", CultureInfo.InvariantCulture);
            case AnimationState s: return s.name + (s.enabled ? "(playing)" : "");
            case IEnumerable list:
                var items = new List<string>();
                foreach (object item in list) items.Add(Format(item, depth + 1));
                // Every item is formatted even when only the count is shown. A nested list, or one
                // with more than 12 items, prints as a count such as [13 items].
                if (depth > 0 || items.Count > 12) return "[" + items.Count + " items]";
                return "[" + string.Join(", ", items) + "]";
        }
        Type type = value.GetType();
        // Public fields of serializable classes are expanded at depth 0 and 1 only; a class met at
        // depth 2 falls through to plain conversion.
        if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && depth < 2)
        {
            var fields = new List<string>();
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                fields.Add(f.Name + "=" + Format(f.GetValue(value), depth + 1));
            return "{" + string.Join(", ", fields) + "}";
        }
        // Everything else, including structs such as vectors, goes through Convert.ToString with
        // the invariant culture.
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
