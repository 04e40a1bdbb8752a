using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
    /// <summary>
    /// Plays Unity's part: builds the first scene, registers the others, runs frames and feeds the
    /// input commands read one a line.
    /// </summary>
    public class Host
    {
        private readonly TextWriter output_;
        private GameObject pressed_;

        public Host(string dataFolder, TextWriter output)
        {
            output_ = output;
            Engine.Reset();
            Application.persistentDataPath = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(Application.persistentDataPath);
            Engine.Log = line => output_.WriteLine(line);
            Engine.SceneLoaded += name => output_.WriteLine("scene: " + name);
            Scenes.RegisterAll();
            Engine.Boot(Scenes.First);
        }

        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Execute(line);
            }
        }

        public void Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            try
            {
                Command(words[0], words.Skip(1).ToArray(), line.Trim());
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                output_.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
            }
        }

        private void Command(string name, string[] args, string line)
        {
            switch (name)
            {
                case "frames":
                    Frames(int.Parse(args[0]));
                    break;
                case "press":
                    Press(line.Substring("press".Length).Trim());
                    break;
                case "type":
                    Find<UnityEngine.UI.InputField>(args[0]).text = args.Length > 1 ? line.Substring(line.IndexOf(args[0], 4) + args[0].Length + 1) : string.Empty;
                    break;
                case "slide":
                    Find<UnityEngine.UI.Slider>(args[0]).value = Number(args[1]);
                    break;
                case "key":
                    Input.PressKey(Key(args[0]));
                    break;
                case "hold":
                    Input.HoldKey(Key(args[0]), true);
                    break;
                case "release":
                    Input.HoldKey(Key(args[0]), false);
                    break;
                case "axis":
                    Input.SetAxis(args[0], Number(args[1]));
                    break;
                case "click":
                    Drag(new Vector2(Number(args[0]), Number(args[1])), new Vector2(Number(args[0]), Number(args[1])), 0);
                    break;
                case "drag":
                    Drag(new Vector2(Number(args[0]), Number(args[1])), new Vector2(Number(args[2]), Number(args[3])), 5);
                    break;
                case "touch":
                    Touch(new Vector2(Number(args[0]), Number(args[1])));
                    break;
                case "show":
                    output_.Write(args.Length == 0 ? ShowScene() : ShowObject(line.Substring("show".Length).Trim()));
                    break;
                default:
                    output_.WriteLine("unknown command: " + line);
                    break;
            }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame();
            }
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static KeyCode Key(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        private T Find<T>(string path) where T : Component
        {
            GameObject go = GameObject.Find(path);
            T component = go != null ? go.GetComponent<T>() : null;
            if (component == null)
            {
                throw new ArgumentException("no active " + typeof(T).Name + " at " + path);
            }
            return component;
        }

        /// <summary>Runs the onClick of the UI Button at that path, as a click on it does.</summary>
        public void Press(string path)
        {
            UnityEngine.UI.Button button = Find<UnityEngine.UI.Button>(path);
            if (!button.interactable)
            {
                output_.WriteLine("not interactable: " + path);
                return;
            }
            Engine.Guard(button.onClick.Invoke);
        }

        /// <summary>Mouse button 0 down at one point, moved over some frames, up at the other.</summary>
        private void Drag(Vector2 from, Vector2 to, int steps)
        {
            Input.SetMouse(from, true);
            PointerDown(from);
            Engine.Frame();
            for (int i = 1; i <= steps; i++)
            {
                Input.SetMouse(Vector3.Lerp(from, to, i / (float)steps), true);
                Engine.Frame();
            }
            Input.SetMouse(to, false);
            PointerUp(to);
            Engine.Frame();
        }

        private void Touch(Vector2 at)
        {
            Input.SetTouches(new UnityEngine.Touch { fingerId = 0, position = at, phase = TouchPhase.Began });
            Engine.Frame();
            Input.SetTouches(new UnityEngine.Touch { fingerId = 0, position = at, phase = TouchPhase.Ended });
            Engine.Frame();
        }

        /// <summary>The input module's part: the topmost UI object under the pointer gets the press.</summary>
        private void PointerDown(Vector2 at)
        {
            pressed_ = TopUiObject(at);
            PointerRelay relay = pressed_ != null ? pressed_.GetComponentInParent<PointerRelay>() : null;
            if (relay != null)
            {
                Engine.Guard(relay.onPointerDown.Invoke);
            }
        }

        private void PointerUp(Vector2 at)
        {
            GameObject pressed = pressed_;
            pressed_ = null;
            if (pressed == null)
            {
                return;
            }
            PointerRelay relay = pressed.GetComponentInParent<PointerRelay>();
            if (relay != null)
            {
                Engine.Guard(relay.onPointerUp.Invoke);
            }
            UnityEngine.UI.Button button = pressed.GetComponentInParent<UnityEngine.UI.Button>();
            if (button != null && button.interactable && TopUiObject(at) == pressed)
            {
                Engine.Guard(button.onClick.Invoke);
            }
        }

        private static GameObject TopUiObject(Vector2 at)
        {
            EventSystem system = EventSystem.current;
            if (system == null)
            {
                return null;
            }
            List<RaycastResult> results = new List<RaycastResult>();
            system.RaycastAll(new PointerEventData(system) { position = at }, results);
            return results.Count > 0 ? results[0].gameObject : null;
        }

        /// <summary>The active scene's objects with their positions, children indented.</summary>
        public string ShowScene()
        {
            StringBuilder text = new StringBuilder("scene " + Application.loadedLevelName + ", frame " + Engine.FrameCount + ", exceptions " + Engine.ExceptionCount + "\n");
            foreach (GameObject root in Engine.SceneObjects().Where(g => g.transform.parent == null))
            {
                ShowTree(root.transform, 1, text);
            }
            return text.ToString();
        }

        private static void ShowTree(Transform t, int depth, StringBuilder text)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            text.Append(new string(' ', depth * 2)).Append(t.gameObject.name).Append(' ').Append(Format(t.position)).Append('\n');
            foreach (Transform child in t)
            {
                ShowTree(child, depth + 1, text);
            }
        }

        /// <summary>One object: tag, layer, transform and every field of its components.</summary>
        public string ShowObject(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null)
            {
                return "no active object at " + path + "\n";
            }
            Transform t = go.transform;
            StringBuilder text = new StringBuilder();
            text.Append(go.name).Append(" tag ").Append(go.tag).Append(" layer ").Append(go.layer).Append('\n');
            text.Append("  position ").Append(Format(t.position)).Append(" euler ").Append(Format(t.eulerAngles)).Append(" scale ").Append(Format(t.localScale)).Append('\n');
            if (t is RectTransform rect)
            {
                text.Append("  localPosition ").Append(Format(rect.localPosition)).Append(" sizeDelta ").Append(Format(rect.sizeDelta)).Append('\n');
            }
            foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
            {
                text.Append("  ").Append(c.GetType().FullName).Append('\n');
                for (Type type = c.GetType(); type != null && type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.Name.Contains("k__BackingField") && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            text.Append("    ").Append(f.Name).Append(" = ").Append(Format(f.GetValue(c))).Append('\n');
                        }
                    }
                }
            }
            return text.ToString();
        }

        public static string Format(object value)
        {
            switch (value)
            {
                case null:
                    return "null";
                case Material m when m:
                    return m.name + " " + m.color;
                case UnityEngine.Object o:
                    return o ? o.name : "null";
                case string s:
                    return "\"" + s + "\"";
                case float f:
                    return f.ToString("0.##", CultureInfo.InvariantCulture);
                case double d:
                    return d.ToString("0.##", CultureInfo.InvariantCulture);
                case IDictionary dictionary:
                    return "{" + string.Join(", ", dictionary.Keys.Cast<object>().Take(30).Select(k => Format(k) + ": " + Format(dictionary[k]))) + "}";
                case IEnumerable list:
                    return "[" + string.Join(", ", list.Cast<object>().Take(30).Select(Format)) + "]";
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
