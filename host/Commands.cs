using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Carries out one typed command: "Type.Method args" calls a public method of the live
    /// component of that type (for a menu, its Instance), as the button wired to it in the scene
    /// would; "screen" prints what is on screen; "wait seconds"; "quit".
    /// </summary>
    public class Commands
    {
        static readonly Assembly app = typeof(AppConfig).Assembly;

        /// <summary>Returns how many seconds to wait before the next command.</summary>
        public float Execute(string line)
        {
            List<string> words = Split(line);
            if (words.Count == 0 || words[0].StartsWith("#")) return 0;
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (words[0])
                {
                    case "screen":
                        ScreenDump.Print(Console.Out);
                        return 0;
                    case "wait":
                        return float.Parse(words[1], CultureInfo.InvariantCulture);
                    case "quit":
                        Application.Quit();
                        return 0;
                    default:
                        Call(words[0], words.Skip(1).ToList());
                        return 0;
                }
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("! " + inner.GetType().Name + ": " + inner.Message);
                return 0;
            }
        }

        /// <summary>Words split at spaces; "double quotes" keep spaces in one word.</summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var current = new System.Text.StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line.Trim())
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (c == ' ' && !quoted)
                {
                    if (current.Length > 0 || any) words.Add(current.ToString());
                    current.Clear();
                    any = false;
                    continue;
                }
                current.Append(c);
            }
            if (current.Length > 0 || any) words.Add(current.ToString());
            return words;
        }

        /// <summary>
        /// Calls the method with the arguments it takes. Words past those act on widgets first, as the
        /// user did before pressing: "name" clicks it (a toggle is pressed on, a button or switch
        /// clicked), "name=text" types into an input field, moves a slider or picks a dropdown option;
        /// "name#2" is the second object of that name. When the type has no such method, "Type.name"
        /// clicks its widget.
        /// </summary>
        public static void Call(string target, List<string> args)
        {
            int dot = target.IndexOf('.');
            if (dot < 0) throw new ArgumentException("Use Type.Method, screen, wait or quit");
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            Type type = app.GetTypes().FirstOrDefault(t => t.Name == typeName && !t.IsNested)
                ?? throw new ArgumentException("No type " + typeName);
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Count)
                .OrderByDescending(m => Math.Min(m.GetParameters().Length, args.Count))
                .ThenBy(m => m.GetParameters().Length)
                .FirstOrDefault();
            object instance = method != null && method.IsStatic ? null : FindLive(type);
            if (instance == null && (method == null || !method.IsStatic)) throw new ArgumentException("No live " + typeName);
            var component = instance as Component;

            int taken = method == null ? 0 : Math.Min(method.GetParameters().Length, args.Count);
            foreach (var word in args.Skip(taken)) Act(component, word);
            if (method == null)
            {
                Click(Find(component, methodName) ?? throw new ArgumentException("No method or widget " + methodName + " in " + typeName));
                return;
            }

            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                values[i] = i < taken ? Convert(args[i], parameters[i].ParameterType, component) : parameters[i].DefaultValue;
            object result = method.Invoke(instance, values);
            if (result != null && !(result is System.Threading.Tasks.Task) && !result.GetType().Name.StartsWith("TaskCompletionSource"))
                Console.WriteLine("= " + result);
        }

        /// <summary>A menu's Instance, else the live component of the type, inactive ones last.</summary>
        static object FindLive(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo instance = t.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
                if (instance != null && t.IsGenericType)
                {
                    var menu = instance.GetValue(null) as UnityEngine.Object;
                    return menu ? menu : null;
                }
            }
            var live = UnityEngine.Object.FindObjectOfType(type) ?? UnityEngine.Object.FindObjectOfType(type, true);
            return live ? live : null;
        }

        /// <summary>"name" clicks a widget; "name=text" types into it, moves it or picks that option.</summary>
        static GameObject Act(Component target, string word)
        {
            int eq = word.IndexOf('=');
            GameObject go = Find(target, eq < 0 ? word : word.Substring(0, eq)) ?? throw new ArgumentException("No object named " + word);
            if (eq < 0)
            {
                Click(go);
                return go;
            }
            string text = word.Substring(eq + 1);
            if (go.GetComponent<InputField>() is InputField field) field.text = text;
            else if (go.GetComponent<TMPro.TMP_InputField>() is TMPro.TMP_InputField tmpField) tmpField.text = text;
            else if (go.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(text, CultureInfo.InvariantCulture);
            else if (go.GetComponent<TMPro.TMP_Dropdown>() is TMPro.TMP_Dropdown dropdown) dropdown.value = dropdown.options.FindIndex(o => o.text == text);
            else throw new ArgumentException(go.name + " takes no typed value");
            return go;
        }

        /// <summary>
        /// A toggle is pressed on; a button (switches carry one) is clicked if it is interactable. A
        /// placeholder would answer the toggle lookup with a new blank toggle, so only one it
        /// already carries counts.
        /// </summary>
        static void Click(GameObject go)
        {
            if (go.GetComponents<Toggle>().FirstOrDefault() is Toggle toggle) toggle.isOn = true;
            else if (go.GetComponent<Button>() is Button button && button.interactable) button.onClick.Invoke();
        }

        /// <summary>
        /// Text to the parameter's type: numbers, true/false, enum names, text; an engine object
        /// by the name of its GameObject, acted on as the words past the parameters are.
        /// </summary>
        static object Convert(string text, Type type, Component target)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type.IsPrimitive) return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                GameObject go = text.Contains('=') || typeof(Selectable).IsAssignableFrom(type) || type.Name.StartsWith("Switch")
                    ? Act(target, text)
                    : Find(target, text) ?? throw new ArgumentException("No object named " + text);
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            throw new ArgumentException("Cannot pass text as " + type.Name);
        }

        /// <summary>The object named so ("name#2": the second), under the target first, else anywhere.</summary>
        static GameObject Find(Component target, string name)
        {
            int index = 1;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n)) { index = n; name = name.Substring(0, hash); }
            return FindByName(target, name, index);
        }

        static GameObject FindByName(Component target, string name, int index)
        {
            if (target != null)
            {
                var found = target.GetComponentsInChildren<Transform>(true).Where(t => t.name == name).Skip(index - 1).FirstOrDefault();
                if (found != null) return found.gameObject;
            }
            var anywhere = Player.RootObjects().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Where(t => t.name == name).Skip(index - 1).FirstOrDefault();
            return anywhere != null ? anywhere.gameObject : null;
        }
    }
}
