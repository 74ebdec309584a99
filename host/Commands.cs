/*
 * The typed commands a player drives the game with (one a line): click, tap, key, wait, show, inspect, prefs,
 * suspend, resume. Tests drive the game through the same entry.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Commands
    {
        /// <summary>
        /// Splits off the first word as the command and keeps the rest as one argument, so a name
        /// with spaces stays whole: "click Start Button" gives command "click" and argument "Start
        /// Button".
        /// </summary>
        public static void Execute(string line, TextWriter o)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return;
            }
            // The remainder is trimmed again, as it can still begin with spaces that followed the
            // first one; a bare command gets an empty argument.
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            // Only the command word ignores case; the argument keeps its case, and names are
            // matched exactly.
            switch (parts[0].ToLowerInvariant())
            {
                case "click": Click(arg, o); break;
                case "tap": Tap(arg, o); break;
                case "key": Key(arg, o); break;
                case "wait": Wait(arg, o); break;
                case "show": Show(o); break;
                case "inspect": Inspect(arg, o); break;
                case "prefs": o.WriteLine(PlayerPrefs.Dump()); break;
                case "suspend": Engine.ApplicationPause(true); break;
                case "resume": Engine.ApplicationPause(false); break;
                default:
                    o.WriteLine("unknown command: " + parts[0] + " (click, tap, key, wait, show, inspect, prefs, suspend, resume)");
                    break;
            }
        }

        /// <summary>
        /// Active with all its parents, and not an object the kit made for an empty reference;
        /// click, tap and show use this test, inspect does not.
        /// </summary>
        static bool Shown(GameObject go)
        {
            return go.activeInHierarchy && go.GetComponent<Placeholder>() == null;
        }

        // A press lands in a frame, as on a device: the frame before it runs (so a scene just loaded has had its
        // Starts), and the frame after it, so that what it opened or loaded is on screen.
        static void Click(string name, TextWriter o)
        {
            Engine.Step();
            // The first shown object of that name with a Button, or failing that a Toggle;
            // same-named objects with neither are passed over. The cast lets ?? fall through to
            // the Toggle.
            Component ui = Engine.SceneObjects.Where(g => g.name == name && Shown(g))
                .Select(g => (Component)g.GetComponent<Button>() ?? g.GetComponent<Toggle>()).FirstOrDefault(c => c != null);
            if (ui == null)
            {
                o.WriteLine("no active button or toggle named " + name);
                return;
            }
            Press(() =>
            {
                // Setting isOn to the opposite value fires the toggle's onValueChanged listeners,
                // as a touch would.
                if (ui is Toggle t)
                {
                    t.isOn = !t.isOn;
                }
                else
                {
                    ((Button)ui).onClick.Invoke();
                }
            });
        }

        static void Tap(string name, TextWriter o)
        {
            Engine.Step();
            // Unlike click, any shown object of that name qualifies, with or without a UI
            // component.
            GameObject go = Engine.SceneObjects.FirstOrDefault(g => g.name == name && Shown(g));
            if (go == null)
            {
                o.WriteLine("no active object named " + name);
                return;
            }
            Press(() => Engine.Tap(go));
        }

        /// <summary>
        /// An exception from a handler is logged, not thrown, so one failing press does not end the
        /// command stream and the following frame still runs.
        /// </summary>
        static void Press(Action press)
        {
            Engine.AsInput(() =>
            {
                try
                {
                    press();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            });
            Engine.Step();
        }

        static void Key(string name, TextWriter o)
        {
            KeyCode key;
            // Enum.TryParse also accepts a plain number such as "32" even if no key has that
            // value, so digits are refused; names match ignoring case: "space" gives
            // KeyCode.Space.
            if (!Enum.TryParse(name, true, out key) || int.TryParse(name, out _))
            {
                o.WriteLine("unknown key: " + name);
                return;
            }
            // No frame is stepped before the key, unlike click and tap.
            Engine.PressKey(key);
            Engine.Step();
        }

        static void Wait(string arg, TextWriter o)
        {
            float seconds;
            // The invariant culture makes "0.5" work on any locale; a missing, non-numeric or
            // negative argument is refused and no time runs.
            if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
            {
                o.WriteLine("wait needs a number of seconds: " + arg);
                return;
            }
            Engine.Run(seconds);
        }

        // a transform shows where the object is, not every derived value
        static readonly string[] TransformShown = { "parent", "position", "localScale", "anchoredPosition", "sizeDelta" };

        static void Show(TextWriter o)
        {
            // Inactive and kit-made objects are left out of both lists; text lines follow the
            // order of Engine.SceneObjects.
            var shown = Engine.SceneObjects.Where(Shown).ToList();
            foreach (GameObject go in shown)
            {
                Text t = go.GetComponent<Text>();
                if (t != null)
                {
                    o.WriteLine(go.name + ": " + t.text);
                }
            }
            var buttons = shown.Where(g => g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null).Select(g => g.name);
            o.WriteLine("buttons: " + string.Join(", ", buttons));
        }

        static void Inspect(string name, TextWriter o)
        {
            // Finds inactive and kit-made objects too; of several with the name an active one
            // wins, and OrderBy keeps scene order among equals.
            GameObject go = Engine.SceneObjects.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
            if (go == null)
            {
                o.WriteLine("no object named " + name);
                return;
            }
            o.WriteLine(go.name + (go.activeInHierarchy ? "" : " (inactive)"));
            foreach (Component c in go.GetComponents<Component>())
            {
                string type = c.GetType().Name;
                // Inherited members are included; those declared by Unity's base classes, such as
                // name, tag and enabled, are dropped below.
                foreach (MemberInfo m in c.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
                {
                    Type d = m.DeclaringType;
                    if (d == typeof(Component) || d == typeof(Behaviour) || d == typeof(MonoBehaviour) || d == typeof(UnityEngine.Object)
                        || c is Transform && !TransformShown.Contains(m.Name))
                    {
                        continue;
                    }
                    object value;
                    // A getter that throws is skipped without output; methods, events, write-only
                    // and indexed properties reach the continue below.
                    try
                    {
                        if (m is FieldInfo f)
                        {
                            value = f.GetValue(c);
                        }
                        else if (m is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0)
                        {
                            value = p.GetValue(c);
                        }
                        else
                        {
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    o.WriteLine(type + "." + m.Name + " = " + Format(value));
                }
            }
        }

        static string Format(object v)
        {
            // Tested before the plain null check because Unity's == reports a destroyed object as
            // null, so it prints "null" instead of reading its name.
            if (v is UnityEngine.Object u)
            {
                return u == null ? "null" : u.name;
            }
            if (v == null)
            {
                return "null";
            }
            if (v is string s)
            {
                return s;
            }
            if (v is ICollection list)
            {
                // Arrays and lists print only their count, such as "[5]" for five sprites.
                return "[" + list.Count + "]";
            }
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
