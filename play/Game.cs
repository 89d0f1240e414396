// The host's session: starts the game at Main, turns typed commands into input and frames, and prints
// what a player would read on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// One session: the constructor resets Host and Kit, registers the scenes, loads Main and runs
    /// a frame. Do then takes one command at a time and answers with any error, the new log entries
    /// and the screen.
    /// </summary>
    public class Game
    {
        // Extra lines a scene shows besides its texts and buttons (the Ingame board).
        public static readonly Dictionary<string, Func<string>> SceneViews = new Dictionary<string, Func<string>>();
        /// <summary>
        /// These game seconds run after a press, toggle or key, so effects started by the handler
        /// can finish before the screen is read.
        /// </summary>
        const float Settle = 2f;
        /// <summary>
        /// These are the fingers still down after the last touch command; they decide Began against
        /// Moved, and an empty touch command ends them.
        /// </summary>
        Touch[] lastTouches = new Touch[0];

        public bool Quit => Host.QuitRequested;

        public Game(string resources = null, string save = null)
        {
            resources ??= FindResources();
            save ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".skyisland");
            // The save folder defaults to ".skyisland" in the user's home and is made if missing;
            // CreateDirectory leaves an existing folder as it is.
            Directory.CreateDirectory(save);
            Host.Reset(save, resources);
            Kit.Reset();
            Scenes.Register();
            Host.LoadFirstScene("Main");
            Host.Frame();
        }

        public static string FindResources()
        {
            // Walks from the program's folder up to the root and takes the first folder holding
            // src/Assets/Resources. Failing that, the relative path is left to resolve against the
            // working folder.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "src", "Assets", "Resources");
                if (Directory.Exists(path)) return path;
            }
            return Path.Combine("src", "Assets", "Resources");
        }

        public string Do(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank line only reprints the screen; no frame is run.
            if (words.Length == 0) return View();
            string rest = string.Join(" ", words.Skip(1));
            // Only log entries added during this command are printed, each marked "* ".
            int logStart = Host.log.Count;
            string error = null;
            switch (words[0])
            {
                case "press": error = Press(rest); break;
                // The label is every word between the command and the last word. The last word
                // must be "on" to turn the toggle on, and any other word turns it off, e.g.
                // "toggle Ingame.BGMToggle off".
                case "toggle": error = SetToggle(words.Skip(1).Take(words.Length - 2), words.Last()); break;
                // mouse takes an action and an x y point in screen pixels: "down", "drag", or any
                // other word, which is treated as up.
                case "mouse": Mouse(words[1], Num(words[2]), Num(words[3])); break;
                // touch takes x y pairs, one pair per finger; with no numbers, every finger held
                // is lifted.
                case "touch": Touches(words.Skip(1).Select(Num).ToArray()); break;
                case "pointer": error = Pointer(string.Join(" ", words.Skip(1).Take(words.Length - 2)), words.Last()); break;
                // The word must be a KeyCode name such as Space.
                case "key": Key(Enum.Parse<KeyCode>(words[1])); break;
                case "wait": Host.Run(Num(words[1])); break;
                // cell answers with the screen point alone, ready for a mouse or touch command; no
                // frame is run.
                case "cell": return Kit.Cell((int)Num(words[1]), (int)Num(words[2]));
                case "show": break;
                case "quit": Application.Quit(); break;
                default: error = "unknown command: " + words[0]; break;
            }
            var output = new StringBuilder();
            if (error != null) output.AppendLine("! " + error);
            foreach (var entry in Host.log.Skip(logStart)) output.AppendLine("* " + entry);
            output.Append(View());
            return output.ToString();
        }

        /// <summary>
        /// Invariant culture makes "1.5" parse the same under any system locale.
        /// </summary>
        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>
        /// The input set by the caller holds for one frame. Afterwards only the pointer position is
        /// given again before the settle time runs.
        /// </summary>
        void Frames(float seconds)
        {
            Host.Frame();
            Host.SetInput(Input.mousePosition);
            Host.Run(seconds);
        }

        string Press(string label)
        {
            var target = Kit.Find<Button>(label);
            if (target == null) return "no button " + label;
            Host.SetInput(Input.mousePosition, overUI: true);
            // Unity's Button ignores the click when it is not active or not interactable.
            target.OnPointerClick(new PointerEventData(EventSystem.current));
            Frames(Settle);
            return null;
        }

        string SetToggle(IEnumerable<string> labelWords, string state)
        {
            string label = string.Join(" ", labelWords);
            var toggle = Kit.Find<Toggle>(label);
            if (toggle == null) return "no toggle " + label;
            Host.SetInput(Input.mousePosition, overUI: true);
            // Setting isOn calls the toggle's listeners only when the value changes, so turning on
            // a toggle that is already on does nothing beyond the settle frames.
            toggle.isOn = state == "on";
            Frames(Settle);
            return null;
        }

        // A drag moves the pointer through the way between, a frame per step, as a hand does.
        void Mouse(string action, float x, float y)
        {
            var position = new Vector3(x, y, 0);
            var key = new[] { KeyCode.Mouse0 };
            if (action == "drag")
            {
                Vector3 from = Input.mousePosition;
                // There is one step per 30 pixels, at least one. From (0,0) to (100,0) gives
                // ceil(3.33) = 4 steps and five frames at x 0, 25, 50, 75 and 100, all with the
                // button held and no down or up frame.
                int steps = Math.Max(1, (int)Math.Ceiling((position - from).magnitude / 30));
                for (int i = 0; i <= steps; i++)
                {
                    Host.SetInput(from + (position - from) * ((float)i / steps), held: key);
                    Host.Frame();
                }
            }
            else
            {
                if (action == "down") Host.SetInput(position, down: key, held: key);
                else Host.SetInput(position, up: key);
                Host.Frame();
            }
            // Afterwards only the pointer position is set, with no key given.
            Host.SetInput(position);
        }

        void Touches(float[] xy)
        {
            var touches = new Touch[xy.Length / 2];
            for (int i = 0; i < touches.Length; i++)
                touches[i] = new Touch
                {
                    fingerId = i,
                    position = new Vector2(xy[i * 2], xy[i * 2 + 1]),
                    phase = i < lastTouches.Length ? TouchPhase.Moved : TouchPhase.Began
                };
            // No numbers means lift: every finger from last time gets an Ended touch at its last
            // position.
            if (touches.Length == 0) touches = lastTouches.Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Ended }).ToArray();
            Host.SetInput(touches.Length > 0 ? (Vector3)touches[0].position : Input.mousePosition, touches: touches);
            Host.Frame();
            // Ended fingers are dropped. Between commands the remaining ones are given as
            // Stationary, or no touches are given when none remain.
            lastTouches = touches.Where(t => t.phase != TouchPhase.Ended).ToArray();
            Host.SetInput(Input.mousePosition, touches: lastTouches.Length > 0 ? lastTouches.Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary }).ToArray() : null);
        }

        string Pointer(string name, string action)
        {
            // The name is all words but the last, so it may hold spaces; the first active object
            // with exactly that name is used.
            var go = Host.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            if (go == null) return "no object " + name;
            var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            Host.SetInput(Input.mousePosition, overUI: true);
            // Only handlers on the object itself are called, not those on its children; each
            // action calls only the handler of its matching interface.
            foreach (var handler in go.GetComponentsInChildren<IEventSystemHandler>().Where(h => ((Component)h).gameObject == go))
            {
                if (action == "down" && handler is IPointerDownHandler d) d.OnPointerDown(data);
                if (action == "up" && handler is IPointerUpHandler u) u.OnPointerUp(data);
                if (action == "enter" && handler is IPointerEnterHandler en) en.OnPointerEnter(data);
                if (action == "exit" && handler is IPointerExitHandler ex) ex.OnPointerExit(data);
                if (action == "click" && handler is IPointerClickHandler c) c.OnPointerClick(data);
            }
            Host.Frame();
            // After down, the input set before the frame is left in place; any other action goes
            // back to the bare pointer position.
            if (action != "down") Host.SetInput(Input.mousePosition);
            return null;
        }

        void Key(KeyCode key)
        {
            // The key counts as pressed and held for one frame, then Frames gives the input again
            // without it.
            Host.SetInput(Input.mousePosition, down: new[] { key }, held: new[] { key });
            Frames(Settle);
        }

        // The screen as text: the scene, what can be read, what can be pressed.
        public string View()
        {
            var sb = new StringBuilder();
            string scene = SceneManager.GetActiveScene().name;
            sb.AppendLine("== " + scene + (Quit ? " (quit)" : ""));
            foreach (var go in Host.Objects.Where(g => g.activeInHierarchy))
            {
                var text = go.GetComponent<Text>();
                // Texts that are empty or fully transparent are skipped, and line breaks show as "
                // / ".
                if (text != null && text.text.Length > 0 && text.color.a > 0) sb.AppendLine($"  {go.name}: {text.text.Replace("\n", " / ")}");
                var button = go.GetComponent<Button>();
                // Only interactable buttons with a Kit label are listed. Labelled toggles are
                // listed in any state, with ", locked" when not interactable.
                if (button != null && button.interactable && Kit.Label(button) != null) sb.AppendLine($"  [{Kit.Label(button)}]");
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null && Kit.Label(toggle) != null) sb.AppendLine($"  <{Kit.Label(toggle)}: {(toggle.isOn ? "on" : "off")}{(toggle.interactable ? "" : ", locked")}>");
            }
            if (SceneViews.TryGetValue(scene, out var extra)) sb.Append(extra());
            return sb.ToString();
        }
    }
}
