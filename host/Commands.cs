using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Yarn.Unity;

namespace Host
{
    /// <summary>
    /// Typed input, one command a line: load, wait, key, axis, scroll, mouse, down, up, click, hover,
    /// show, select, dialogue. Unknown commands and names print an error and the program goes on.
    /// </summary>
    public static class Commands
    {
        private static GameObject hoveredUi;

        /// <summary>
        /// Hands the scene builder to the engine and loads the main menu.
        /// </summary>
        public static void Start(string firstScene = "MainMenu")
        {
            Simulation.SceneBuilder = Scenes.Build;
            Simulation.LoadScene(firstScene);
        }

        public static void Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            string rest = string.Join(" ", words.Skip(1));
            try
            {
                switch (words[0])
                {
                    case "load":
                        Simulation.LoadScene(rest);
                        break;
                    case "wait":
                        Simulation.Run(Number(words[1]));
                        break;
                    case "key":
                        Input.PressKey(Enum.Parse<KeyCode>(rest, true));
                        Simulation.Step();
                        break;
                    case "axis":
                        Input.SetAxis(string.Join(" ", words.Skip(1).Take(words.Length - 2)), Number(words[^1]));
                        break;
                    case "scroll":
                        Input.Scroll(Number(rest));
                        Simulation.Step();
                        break;
                    case "mouse":
                        Input.SetMouseWorldPosition(new Vector3(Number(words[1]), Number(words[2]), 0f));
                        Simulation.Step();
                        break;
                    case "down":
                    case "up":
                        Input.SetMouseButton(words[0] == "down");
                        Simulation.Step();
                        break;
                    case "click":
                        Click(Require(rest));
                        break;
                    case "hover":
                        Hover(Require(rest));
                        break;
                    case "show":
                        Console.WriteLine(Show(Require(rest)));
                        break;
                    case "select":
                        var dropdown = Require(words[1]).GetComponent<TMP_Dropdown>() ?? throw new ArgumentException($"'{words[1]}' is not a dropdown");
                        dropdown.value = int.Parse(words[2], CultureInfo.InvariantCulture);
                        Simulation.Step();
                        break;
                    case "dialogue":
                        var runner = UnityEngine.Object.FindAnyObjectByType<DialogueRunner>();
                        if (runner == null) throw new InvalidOperationException("no dialogue runner in this scene");
                        runner.RunCommand(rest);
                        Simulation.Step();
                        break;
                    default:
                        Console.WriteLine($"Error: unknown command '{words[0]}'");
                        break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException || e is IndexOutOfRangeException)
            {
                Console.WriteLine($"Error: {e.Message}");
            }
        }

        private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        private static GameObject Require(string name) =>
            Simulation.Find(name) ?? throw new ArgumentException($"no object named '{name}'");

        /// <summary>
        /// A UI button gets pointer down and, when interactable, its onClick; a world object a press and a
        /// release of the left button at its position.
        /// </summary>
        public static void Click(GameObject target)
        {
            var button = target.GetComponent<Button>();
            if (button != null)
            {
                if (!target.activeInHierarchy) throw new InvalidOperationException($"'{target.name}' is not shown");
                foreach (var handler in target.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(new PointerEventData(null));
                if (button.interactable) button.onClick.Invoke();
                else Console.WriteLine($"'{target.name}' is not interactable");
                Simulation.Step();
                return;
            }
            Input.SetMouseWorldPosition(target.transform.position);
            Input.SetMouseButton(true);
            Simulation.Step();
            Input.SetMouseButton(false);
            Simulation.Step();
        }

        public static void Hover(GameObject target)
        {
            if (hoveredUi != null)
            {
                foreach (var handler in hoveredUi.GetComponents<IPointerExitHandler>()) handler.OnPointerExit(new PointerEventData(null));
            }
            hoveredUi = target;
            foreach (var handler in target.GetComponents<IPointerEnterHandler>()) handler.OnPointerEnter(new PointerEventData(null));
            Simulation.Step();
        }

        /// <summary>
        /// The object's active state and the public and serialized fields of its components.
        /// </summary>
        public static string Show(GameObject target)
        {
            var text = new System.Text.StringBuilder($"{target.name}: active={target.activeInHierarchy} position={target.transform.position}");
            foreach (var component in target.GetComponents<Component>())
            {
                text.Append($"\n  {component.GetType().Name}:");
                if (component is Behaviour behaviour) text.Append($" enabled={behaviour.enabled}");
                if (component is Renderer renderer) text.Append($" enabled={renderer.enabled}");
                for (Type t = component.GetType(); t != null && t.Assembly == typeof(Commands).Assembly == false && t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.Name.StartsWith("m_") || f.Name.Contains('<')) continue;
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) text.Append($" {f.Name}={Format(f.GetValue(component))}");
                    }
                }
            }
            return text.ToString();
        }

        private static string Format(object value)
        {
            switch (value)
            {
                case null: return "null";
                case UnityEngine.Object o: return o == null ? "destroyed" : o.name;
                case string s: return $"\"{s}\"";
                case IEnumerable list:
                    var items = list.Cast<object>().Take(8).Select(Format).ToList();
                    return "[" + string.Join(", ", items) + "]";
            }
            var property = value.GetType().GetProperty("Value");
            if (property != null) return Format(property.GetValue(value));
            if (!value.GetType().IsDefined(typeof(SerializableAttribute), false) || value.GetType().IsValueType) return value.ToString();
            var fields = value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => $"{f.Name}={Format(f.GetValue(value))}");
            return "{" + string.Join(" ", fields) + "}";
        }
    }
}
