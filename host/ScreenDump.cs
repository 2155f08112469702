/*
 * Writes a plain-text snapshot of the running UI: the active scene's name, one line per menu
 * manager with its menu names, then one line for each active object whose components have
 * something to report. Print collects everything in one StringBuilder and writes it once; Walk
 * recurses through the hierarchy building slash-joined paths, State joins what Describe makes of
 * each component of one object, and Describe turns a single component into a short text or null.
 */
using System.IO;
using System.Linq;
using System.Text;
using Core.UI.Element;
using Michsky.UI.ModernUIPack;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Host
{
    /// <summary>
    /// The "screen" command: the menus on each menu manager's stack, then every active widget as
    /// "path: state": texts, input fields, buttons (interactable or not), toggles and switches,
    /// sliders, dropdowns, coloured images and animator states.
    /// </summary>
    public static class ScreenDump
    {
        public static void Print(TextWriter output)
        {
            var text = new StringBuilder();
            text.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            foreach (var manager in MenuManager.Instances)
                text.AppendLine("menus: " + string.Join(" > ", manager.getMenuStack().Reverse().Select(m => m.GetType().Name)));
            foreach (var root in Player.RootObjects())
                if (root.activeInHierarchy) Walk(root.transform, root.name, text);
            output.Write(text.ToString());
        }

        static void Walk(Transform t, string path, StringBuilder text)
        {
            string state = State(t.gameObject);
            // An object with nothing to report prints no line, but its children are still walked.
            if (state != null) text.AppendLine(path + ": " + state);
            foreach (Transform child in t)
                if (child.gameObject.activeSelf) Walk(child, path + "/" + child.name, text);
        }

        static string State(GameObject go)
        {
            var parts = go.GetComponents<Component>().Select(Describe).Where(s => s != null).ToList();
            // Null rather than an empty string, so Walk can leave the object out.
            return parts.Count == 0 ? null : string.Join(" ", parts);
        }

        static string Describe(Component c)
        {
            // The first matching case wins; a component that matches none adds nothing.
            switch (c)
            {
                case TMP_InputField f: return "[input \"" + f.text + "\"]";
                case InputField f: return "[input \"" + f.text + "\"]";
                // The option's text is added only when the index is within the options: value 2
                // with two options prints "[dropdown 2]".
                case TMP_Dropdown d: return "[dropdown " + d.value + (d.options.Count > d.value && d.value >= 0 ? " " + d.options[d.value].text : "") + "]";
                case CustomDropdown d: return "[dropdown " + d.selectedItemIndex + "]";
                // Empty texts are skipped, and newlines become " | " so each object stays on one
                // output line.
                case TMP_Text t: return t.text.Length > 0 ? t.text.Replace("\n", " | ") : null;
                case Text t: return t.text.Length > 0 ? t.text.Replace("\n", " | ") : null;
                case Button b: return b.interactable ? "[button]" : "[button disabled]";
                case Toggle t: return t.isOn ? "[toggle on]" : "[toggle off]";
                case SwitchManager s: return s.isOn ? "[switch on]" : "[switch off]";
                case SwitchButton s: return s.isOn ? "[switch on]" : "[switch off]";
                // Invariant culture always writes a dot: 0.5 gives "0.5" and 1 gives "1".
                case Slider s: return "[slider " + s.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "]";
                // White is left out, so only tinted images are reported.
                case Image i: return i.color != Color.white ? "[image " + i.color + "]" : null;
                case UILineRenderer l: return l.Points.Length > 0 ? "[line " + l.Points.Length + " points to " + l.Points[l.Points.Length - 1] + "]" : null;
                case Animator a: return a.currentState != null ? "[animator " + a.currentState + "]" : null;
                default: return null;
            }
        }
    }
}
