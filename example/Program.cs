// The example does the engine's part: it builds the assets, prefabs and scenes that the editor
// would hold, runs the frame loop, and stands in for the keyboard and the clicks. Commands come
// from standard input; README.md lists them.
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FunnyMiner.Example
{
    /// <summary>
    /// Drives the scene from outside: Boot starts a run, and Frames, Click and Hold advance it
    /// while feeding input, and Show prints what is on screen.
    /// </summary>
    public static class Game
    {
        /// <summary>A fresh player: the assets and scenes registered, the boot scene loaded and one frame run.</summary>
        public static void Boot()
        {
            Engine.Reset();
            // The static buff and diamond handlers are cleared so that none attached during an
            // earlier boot stays on them.
            BuffController.OnBuffEnabled = null;
            PlayerVariablesController.Instance.OnLevelDiamondsCountUpdate = null;
            // A pause left at time scale 0 by an earlier run would otherwise stall every timed
            // coroutine and tween in the new one.
            Time.timeScale = 1;
            // Assets and scenes have to be registered before the Boot scene can be loaded by name.
            Assets.Register();
            Scenes.Register();
            SceneManager.LoadScene("Boot");
            Engine.Frame();
        }

        /// <summary>Set by the program: each frame then takes 1/64 s of real time, as the engine's frames do.</summary>
        public static bool RealTime;
        /// <summary>
        /// Measures real time from program start, which sets each frame's deadline.
        /// </summary>
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        /// <summary>
        /// 1/64 s is 15.625 ms.
        /// </summary>
        private static readonly TimeSpan FrameTime = TimeSpan.FromSeconds(1 / 64.0);
        private static TimeSpan _frameEnd;

        /// <summary>One frame; in real time it ends a frame's time after the last one did, or after now when the program has waited for a command.</summary>
        private static void Frame()
        {
            var now = Clock.Elapsed;
            // Keeps a steady pace while frames come back to back. If the last frame ended at 100
            // ms and now is 105 ms, the gap is under 15.625 ms, so the next frame ends at 115.625
            // ms. After waiting 400 ms for a command, the gap is too large and the frame ends
            // 15.625 ms after now. A frame that starts early also counts from the old deadline.
            _frameEnd = (now - _frameEnd < FrameTime ? _frameEnd : now) + FrameTime;
            Engine.Frame();
            // This is a busy wait, used only in real-time mode. Otherwise frames run as fast as
            // the engine allows.
            if (RealTime) SpinWait.SpinUntil(() => Clock.Elapsed >= _frameEnd);
        }

        public static void Frames(int count)
        {
            // Stops early once a quit is requested, so later frames are not run on a closing game.
            for (var i = 0; i < count && !Application.QuitRequested; i++) Frame();
        }

        /// <summary>
        /// Finds the first active button whose name matches, ignoring case. Returns null when none
        /// is shown.
        /// </summary>
        public static Button Button(string name) =>
            UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.activeInHierarchy && string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>Clicks a shown button: press, release and click, then one frame.</summary>
        public static bool Click(string name)
        {
            var button = Button(name);
            if (button == null) return false;
            // Sends pointer down, then pointer up, then onClick, the order a real tap gives.
            // Components that react to the press see both pointer events before the click.
            Press(button, true);
            Press(button, false);
            button.onClick.Invoke();
            Frame();
            return true;
        }

        private static void Press(Button button, bool down)
        {
            foreach (var handler in button.GetComponents<MonoBehaviour>())
            {
                // Each component that implements the pointer interface gets its own fresh event
                // data.
                if (down) (handler as IPointerDownHandler)?.OnPointerDown(new PointerEventData());
                else (handler as IPointerUpHandler)?.OnPointerUp(new PointerEventData());
            }
        }

        /// <summary>Holds a direction, a virtual button or a key (lower-case words) or a shown pad button (its name) for some frames.</summary>
        public static bool Hold(string name, int frames)
        {
            Action<bool> hold;
            switch (name)
            {
                // Axis values are -1 or 1 while held and go back to 0 on release.
                case "left": hold = on => Input.SetAxis("Horizontal", on ? -1 : 0); break;
                case "right": hold = on => Input.SetAxis("Horizontal", on ? 1 : 0); break;
                case "up": hold = on => Input.SetAxis("Vertical", on ? 1 : 0); break;
                case "down": hold = on => Input.SetAxis("Vertical", on ? -1 : 0); break;
                case "jump": hold = on => Input.SetButton("Jump", on); break;
                case "dig": hold = on => Input.SetButton("Fire1", on); break;
                case "choose": hold = on => Input.SetButton("Choose Level", on); break;
                case "escape": hold = on => Input.SetKey(KeyCode.Escape, on); break;
                // Any other word is looked up as a shown button and held with pointer down and up,
                // without onClick.
                default:
                    var button = Button(name);
                    if (button == null) return false;
                    hold = on => Press(button, on);
                    break;
            }
            // Holding for n frames costs n + 1 frames. The extra frame lets the game see the
            // release, so "hold jump 5" runs 6 frames.
            hold(true);
            Frames(frames);
            hold(false);
            Frame();
            return true;
        }

        public static string Show()
        {
            var text = new StringBuilder("scene: " + SceneManager.GetActiveScene().name + "\n");
            foreach (var view in ViewManager.Instance.Views.Where(v => v.gameObject.activeInHierarchy))
            {
                var texts = view.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.name + "=" + t.text);
                var buttons = view.GetComponentsInChildren<Button>().Where(b => b.gameObject.activeInHierarchy).Select(b => b.name);
                text.AppendLine("view " + view.name + ": " + string.Join(", ", texts) + " [" + string.Join(", ", buttons) + "]");
            }
            // Lists only the buttons that sit under no view, since each view's buttons are printed
            // with that view.
            var sceneButtons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.gameObject.activeInHierarchy && b.GetComponentInParent<ViewController>() == null);
            text.AppendLine("buttons: " + string.Join(", ", sceneButtons.Select(b => b.name)));
            if (PlayerCharacter.Instance != null && PlayerCharacter.Instance.unit != null) text.AppendLine("miner: " + PlayerCharacter.Instance.unit.position);
            var counter = ViewManager.Instance.Views.OfType<DiamondsCollectedViewController>().FirstOrDefault();
            // The counter's first text holds the diamond count.
            if (counter != null) text.AppendLine("diamonds: " + counter.GetComponentsInChildren<Text>()[0].text);
            return text.ToString();
        }
    }

    public static class Program
    {
        public static void Main()
        {
            // Sets frames to 1/64 s of real time before booting, so the game runs at the engine's
            // speed.
            Game.RealTime = true;
            Game.Boot();
            // Ten frames run after boot before any command is read.
            Game.Frames(10);
            string line;
            while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // Runs of spaces are treated as one separator, and a blank line is skipped.
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                var rest = string.Join(" ", words.Skip(1));
                var ok = true;
                switch (words[0].ToLowerInvariant())
                {
                    case "hold":
                        // A last word that parses as a number is the frame count when there are at
                        // least three words. "hold left 20" holds left for 20 frames, and "hold
                        // jump" holds for 1.
                        ok = words.Length > 2 && int.TryParse(words.Last(), out var n)
                            ? Game.Hold(string.Join(" ", words.Skip(1).Take(words.Length - 2)), n)
                            : Game.Hold(rest, 1);
                        break;
                    case "click": ok = Game.Click(rest); break;
                    // A missing or non-numeric count waits one frame.
                    case "wait": Game.Frames(int.TryParse(rest, out var w) ? w : 1); break;
                    case "show": Console.Write(Game.Show()); break;
                    case "menu":
                        // "menu name item" runs the context menu item on the first object whose
                        // name matches exactly, case included.
                        var target = UnityEngine.Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == words.ElementAtOrDefault(1));
                        // Stops at the first component that handles the item. Fails when the
                        // command does not have exactly three words or no object has that name.
                        ok = words.Length == 3 && target != null && target.GetComponents<MonoBehaviour>().Any(c => Engine.InvokeContextMenu(c, words[2]));
                        break;
                    case "quit": Application.Quit(); break;
                    default: ok = false; break;
                }
                // Any command that fails or is unknown is echoed back after "? ".
                if (!ok) Console.WriteLine("? " + line);
            }
        }
    }
}
