// Part of the start (stubs/Player): typed input and what the screen shows. Objects are named by
// their path from the top of the world ("Lobby/LobbyContainer/PrebLobby(Clone)/Container/Login")
// or the end of it ("Login/BtnLoginMail"), "NAME#n" for the n-th of several that share it; only
// active objects count. The tests use the same.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Host
    {
        /// <summary>Every active object, parents first, with its path.</summary>
        private static IEnumerable<(string path, GameObject go)> Active()
        {
            foreach (var root in EngineLoop.RootObjects)
            {
                foreach (var x in Walk(root, root.name)) yield return x;
            }
        }

        private static IEnumerable<(string path, GameObject go)> Walk(GameObject go, string path)
        {
            if (!go.activeInHierarchy) yield break;
            yield return (path, go);
            foreach (Transform child in go.transform)
            {
                foreach (var x in Walk(child.gameObject, path + "/" + child.name)) yield return x;
            }
        }

        /// <summary>Each active object that shows something, as "path: what it shows".</summary>
        public static List<string> Screen()
        {
            var lines = new List<string>();
            foreach (var (path, go) in Active())
            {
                foreach (var c in go.GetComponents<Component>())
                {
                    var shown = Shows(c);
                    if (shown != null) lines.Add(path + ": " + shown);
                }
            }
            return lines;
        }

        private static string Shows(Component c)
        {
            switch (c)
            {
                case Behaviour b when !b.enabled:
                    return null;
                case Text text:
                    var plain = Regex.Replace(text.text, "</?(color|b|i|size)[^>]*>", string.Empty).Replace("&lt;", "<").Replace("&gt;", ">");
                    return plain.Length == 0 ? null : plain;
                case InputField input:
                    return "[input] " + input.text;
                case Toggle toggle:
                    return (toggle.isOn ? "[x]" : "[ ]") + (toggle.interactable ? string.Empty : " (disabled)");
                case Button button:
                    return button.interactable ? "(button)" : "(button, disabled)";
                case Slider slider:
                    return string.Format(CultureInfo.InvariantCulture, "[slider {0} of {1}..{2}]", slider.value, slider.minValue, slider.maxValue);
                case Dropdown dropdown:
                    return "[dropdown] " + (dropdown.options.Count > dropdown.value ? dropdown.options[dropdown.value].text : string.Empty);
                case Image image when image.sprite != null:
                    return "[image " + image.sprite.name + "]";
                case RawImage raw when raw.texture != null:
                    return "[image " + raw.texture.width + "x" + raw.texture.height + "]";
                default:
                    return null;
            }
        }

        /// <summary>The one active object of that path or path end that carries a T; "NAME#n" is
        /// the n-th of several (rows of one list share their path).</summary>
        public static T Find<T>(string name) where T : Component
        {
            var nth = Regex.Match(name, "#(\\d+)$");
            var index = nth.Success ? int.Parse(nth.Groups[1].Value) : 0;
            if (nth.Success) name = name.Substring(0, nth.Index);
            var all = Active().Where(x => x.go.GetComponents<T>().Any()).ToList();
            var found = all.Where(x => x.path == name || x.path.EndsWith("/" + name)).ToList();
            if (index >= 1 && index <= found.Count) found = found.GetRange(index - 1, 1);
            if (found.Count == 1) return found[0].go.GetComponents<T>().First();
            var last = name.Split('/').Last();
            var candidates = found.Count > 1 ? found : all.Where(x => x.path.Split('/').Last().IndexOf(last, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            if (candidates.Count == 0) candidates = all;
            throw new ArgumentException((found.Count > 1 ? "ambiguous name " : "no active " + typeof(T).Name + " named ") + name
                + "; candidates:\n  " + string.Join("\n  ", candidates.Select(x => x.path)));
        }

        /// <summary>Clicks a button or flips a toggle.</summary>
        public static void Click(string name)
        {
            var target = Find<Selectable>(name);
            if (!(target is Button) && !(target is Toggle)) throw new ArgumentException(name + " is no button or toggle");
            if (!target.interactable) throw new ArgumentException(name + " is disabled");
            if (target is Button button) Game(button.onClick.Invoke);
            else Game(() => ((Toggle)target).isOn = !((Toggle)target).isOn);
        }

        /// <summary>Fills an input field, as typing and leaving it does.</summary>
        public static void Type(string name, string text)
        {
            var input = Find<InputField>(name);
            Game(() =>
            {
                input.text = text;
                input.onEndEdit.Invoke(input.text);
            });
        }

        /// <summary>Moves a slider, or picks a dropdown entry by its index or text.</summary>
        public static void Set(string name, string value)
        {
            var target = Find<Selectable>(name);
            if (target is Slider slider)
            {
                var number = float.Parse(value, CultureInfo.InvariantCulture);
                Game(() => slider.value = number);
            }
            else if (target is Dropdown dropdown)
            {
                var index = int.TryParse(value, out var n) ? n : dropdown.options.FindIndex(o => o.text == value);
                Game(() => dropdown.value = index);
            }
            else throw new ArgumentException(name + " is no slider or dropdown");
        }

        /// <summary>Runs the game code that an input sets off; what it throws comes out wrapped, so
        /// that it is told apart from a wrong command.</summary>
        private static void Game(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                throw new TargetInvocationException(e);
            }
        }

        /// <summary>Presses a key for one frame.</summary>
        public static void Key(string key) => Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), key, true));

        /// <summary>Runs one command line; the answer lines.</summary>
        public static List<string> Run(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return new List<string>();
            try
            {
                switch (parts[0])
                {
                    case "click": Click(parts[1]); break;
                    case "type": Type(parts[1], parts.Length > 2 ? parts[2] : string.Empty); break;
                    case "set": Set(parts[1], parts[2]); break;
                    case "key": Key(parts[1]); break;
                    case "wait": EngineLoop.Run(float.Parse(parts[1], CultureInfo.InvariantCulture)); break;
                    case "screen": return Screen();
                    case "quit": Application.Quit(); break;
                    default: throw new ArgumentException("unknown command " + parts[0] + " (click, type, set, key, wait, screen, quit)");
                }
                return new List<string> { "ok" };
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
            {
                return new List<string> { "error: " + (e is IndexOutOfRangeException ? "missing argument" : e.Message) };
            }
            catch (TargetInvocationException e)
            {
                // A handler that throws is logged and the game goes on, as Unity does.
                EngineLoop.Report(e);
                return new List<string> { "error: " + e.InnerException.Message };
            }
        }
    }
}
