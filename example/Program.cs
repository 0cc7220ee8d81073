// Starts the game: builds the scene, then reads typed commands, one a line, and plays the device
// and the frames for them until the input ends or the game quits.
using System;
using System.Globalization;
using TMPro;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public const float Frame = 1f / 60;

        public static void Main() {
            PanGestureRecognizer.pan += delta => Console.WriteLine("pan " + delta);
            ZoomGestureRecognizer.zoom += zoom => Console.WriteLine("zoom " + zoom.ToString("F2", CultureInfo.InvariantCulture));
            Scene.Build();
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
                try {
                    Run(line);
                } catch (Exception e) {
                    Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// tap NAME, down F NAME, down F X Y, move F X Y, up F, key KEY down|up, wait SECONDS, show,
        /// send OBJECT METHOD [ARG]. Each touch and key command runs one frame.
        /// </summary>
        public static void Run(string line) {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            switch (w[0]) {
            case "tap":
                Input.SetFinger(0, At(w[1]));
                Engine.Step(Frame);
                Input.LiftFinger(0);
                break;
            case "down":
                Input.SetFinger(int.Parse(w[1]), w.Length > 3 ? Point(w[2], w[3]) : At(w[2]));
                break;
            case "move":
                Input.SetFinger(int.Parse(w[1]), Point(w[2], w[3]));
                break;
            case "up":
                Input.LiftFinger(int.Parse(w[1]));
                break;
            case "key":
                Input.SetKey(Enum.Parse<KeyCode>(w[1]), w[2] == "down");
                break;
            case "wait":
                for (int i = (int)Math.Round(Number(w[1]) / Frame); i > 0 && !Engine.QuitRequested; i--) Engine.Step(Frame);
                return;
            case "show":
                Show();
                return;
            case "send":
                Find(w[1]).SendMessage(w[2], w.Length > 3 ? w[3] : null);
                return;
            default:
                throw new ArgumentException("unknown command: " + line);
            }
            Engine.Step(Frame);
        }

        static GameObject Find(string name) {
            return GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
        }

        static float Number(string s) {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static Vector2 Point(string x, string y) {
            return new Vector2(Number(x), Number(y));
        }

        /// <summary>
        /// The screen point over the active object.
        /// </summary>
        static Vector2 At(string name) {
            return Camera.main.WorldToScreenPoint(Find(name).transform.position);
        }

        /// <summary>
        /// Each active object with a sprite or a text, where it stands, the player's animation
        /// state, and how often each sound has played.
        /// </summary>
        static void Show() {
            foreach (var g in Engine.Objects) {
                if (!g.activeInHierarchy) continue;
                var p = g.transform.position;
                string at = string.Format(CultureInfo.InvariantCulture, " at ({0:F2}, {1:F2})", p.x, p.y);
                var sr = g.GetComponent<SpriteRenderer>();
                var text = g.GetComponent<TextMeshPro>();
                var animator = g.GetComponent<Animator>();
                var audio = g.GetComponent<AudioSource>();
                if (sr != null) {
                    Console.WriteLine(g.name + ": " + (sr.sprite != null ? sr.sprite.name : "-") + (sr.color.a < 1 ? " (dimmed)" : "")
                        + (animator != null && animator.state != null ? ", " + animator.state : "") + at);
                }
                if (text != null) Console.WriteLine(g.name + ": \"" + text.text + "\"" + at);
                if (audio != null && audio.plays > 0) Console.WriteLine(g.name + ": played " + audio.plays + " times");
            }
        }
    }
}
