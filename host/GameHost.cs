/*
 * Runs the game the way the Unity player does: registers the scenes and prefabs, loads the first
 * scene, runs frames and passes the player's commands on (see README for the command list).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using SOLVITIX;

namespace Host
{
    /// <summary>
    /// Holds the output writer and the Quit flag. Run splits a command line, changes input or
    /// broadcasts a message, and then moves the game on through Frames, so each command's effect
    /// shows up after the frames it runs.
    /// </summary>
    public class GameHost
    {
        /// <summary>
        /// Gets the text from show, the unknown-command and bad-command messages, and the
        /// no-active-object notes from call and show.
        /// </summary>
        private readonly TextWriter mOut;
        /// <summary>
        /// Set by the quit command, or after a frame in which Application.IsQuitRequested turned
        /// true. Once it is set, Frames runs no more frames.
        /// </summary>
        public bool Quit { get; private set; }

        public GameHost(TextWriter output)
        {
            mOut = output;
        }

        /// <summary>
        /// Registers the scenes first and then the prefabs. Start calls it before it loads any
        /// scene.
        /// </summary>
        public static void Register()
        {
            Scenes.Register();
            Prefabs.Register();
        }

        /// <summary> Registers every scene and prefab and opens the first scene. </summary>
        public void Start()
        {
            Register();
            // Opens "Title" when User.IsTermsUse is true and "TermsUse" when it is not.
            PlayerLoop.LoadNow(User.IsTermsUse ? "Title" : "TermsUse");
        }

        public void Frames(int count)
        {
            // Stops early once Quit is set. A count of zero or less runs no frame.
            for (int i = 0; i < count && !Quit; ++i)
            {
                PlayerLoop.Frame();
                // Called after every frame, so each frame runs on the input that was set before
                // Frames was called and EndFrame comes only after it.
                UnityEngine.Input.EndFrame();
                // Checked after each frame, so a quit asked for during frame k stops the loop
                // before frame k+1.
                if (Application.IsQuitRequested) Quit = true;
            }
        }

        /// <summary>
        /// Sixty frames a second, and never fewer than one. For example, 2.5 s gives 150 frames,
        /// and 0.001 s rounds to 0, which Math.Max raises to 1.
        /// </summary>
        public void Wait(float seconds) { Frames(Math.Max(1, (int)Math.Round(seconds * 60f))); }

        private void Mouse(string[] a, bool held, bool down, bool up)
        {
            // A missing coordinate throws IndexOutOfRangeException and a word that isn't a number
            // throws FormatException. Run turns both into "bad command". The parse uses the
            // invariant culture, so "1.5" always reads with a dot.
            Vector2 p = new Vector2(float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture));
            UnityEngine.Input.SetMouse(p, held, down, up);
            // One frame lets the game see the new mouse state before the next command.
            Frames(1);
        }

        /// <summary> Runs one command line; prints what `show` asks for and any error. </summary>
        public void Run(string line)
        {
            // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps
            // that repeated spaces or tabs would leave.
            string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # do nothing.
            if (a.Length == 0 || a[0].StartsWith("#")) return;
            try
            {
                switch (a[0])
                {
                    case "wait": Wait(float.Parse(a[1], CultureInfo.InvariantCulture)); break;
                    case "press": Mouse(a, true, true, false); break;
                    case "move": Mouse(a, true, false, false); break;
                    case "release": Mouse(a, false, false, true); break;
                    // Press and release at the same point take two frames, so the game sees a down
                    // frame and then an up frame.
                    case "tap": Mouse(a, true, true, false); Mouse(a, false, false, true); break;
                    case "call": Call(a); break;
                    case "back": UnityEngine.Input.PressKey(KeyCode.Escape); Frames(1); break;
                    case "pause": PlayerLoop.Broadcast("OnApplicationPause", true); Frames(1); break;
                    case "resume": PlayerLoop.Broadcast("OnApplicationPause", false); Frames(1); break;
                    case "show": mOut.Write(Show(a.Length > 1 ? a[1] : null)); break;
                    // Sets Quit without running a frame, so later Frames calls do nothing.
                    case "quit": PlayerLoop.Broadcast("OnApplicationQuit"); Quit = true; break;
                    default: mOut.WriteLine("unknown command: " + a[0]); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                // Only parse errors and missing arguments land here. Any other exception from a
                // command or from the game passes on to the caller.
                mOut.WriteLine("bad command: " + line.Trim());
            }
        }

        private void Call(string[] a)
        {
            // Unity's GameObject.Find returns only active objects, which is why an inactive one is
            // reported as missing.
            GameObject go = GameObject.Find(a[1]);
            if (go == null)
            {
                mOut.WriteLine("no active object: " + a[1]);
                return;
            }
            object arg = null;
            // Only a[3] is tested for an integer. "call Obj M 5" sends 5, "call Obj M hi there"
            // sends "hi there", and "call Obj M 5 6" sends 5 and drops the 6.
            if (a.Length > 3)
            {
                int n;
                arg = int.TryParse(a[3], out n) ? (object)n : string.Join(" ", a.Skip(3));
            }
            // With no fourth word the argument stays null.
            go.SendMessage(a[2], arg);
            Frames(1);
        }

        /// <summary> The scene name and the active hierarchy, one object a line. </summary>
        public string Show(string name)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("scene " + PlayerLoop.ActiveScene);
            if (name != null)
            {
                GameObject go = GameObject.Find(name);
                if (go == null) sb.AppendLine("no active object: " + name);
                else Show(sb, go.transform, 1);
                return sb.ToString();
            }
            // Lists the roots that have no parent and are active themselves. Depth 1 indents them
            // two spaces.
            foreach (GameObject root in GameObject.SceneObjects().Where(g => g.transform.parent == null && g.activeSelf).ToList())
            {
                Show(sb, root.transform, 1);
            }
            return sb.ToString();
        }

        private static void Show(StringBuilder sb, Transform t, int depth)
        {
            sb.Append(' ', depth * 2).Append(Line(t)).AppendLine();
            // Children whose activeSelf is false are left out, together with everything under
            // them.
            List<Transform> children = t.Cast<Transform>().Where(c => c.gameObject.activeSelf).ToList();
            for (int i = 0; i < children.Count; ++i)
            {
                // A run of plain, alike siblings (grid cells, guide dots) is shown as its first one and a count.
                int n = 1;
                // Only leaves can be grouped. A null from Plain, meaning art or text is shown,
                // stops the run at once.
                string plain = children[i].childCount == 0 ? Plain(children[i]) : null;
                while (plain != null && i + n < children.Count && children[i + n].childCount == 0 && Plain(children[i + n]) == plain) n++;
                // Runs of one or two are printed one by one. For example, five alike cells Cell0
                // to Cell4 print as "Cell0 … and 4 more alike", and i jumps by 4 before the loop's
                // own ++.
                if (n < 3)
                {
                    Show(sb, children[i], depth + 1);
                    continue;
                }
                // depth*2+2 is the same indent that Show(depth + 1) would give a single child.
                sb.Append(' ', depth * 2 + 2).Append(Line(children[i])).Append(" and ").Append(n - 1).AppendLine(" more alike");
                i += n - 1;
            }
        }

        /// <summary> Name, tag, components, sprite, text and world position of one object. </summary>
        private static string Line(Transform t)
        {
            StringBuilder sb = new StringBuilder();
            GameObject go = t.gameObject;
            sb.Append(go.name);
            if (go.tag != "Untagged") sb.Append(" #").Append(go.tag);
            // RectTransform derives from Transform, so it is left out of the list as well.
            string comps = string.Join(",", go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
            if (comps.Length > 0) sb.Append(" [").Append(comps).Append(']');
            Text text = go.GetComponents<Text>().FirstOrDefault();
            Image image = go.GetComponents<Image>().FirstOrDefault();
            if (image != null && image.sprite != null) sb.Append(" <").Append(image.sprite.name).Append('>');
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                // Newlines are escaped so each object stays on one line. Texts longer than 60
                // characters are cut to 60 and end in "...".
                string s = text.text.Replace("\n", "\\n");
                sb.Append(" \"").Append(s.Length > 60 ? s.Substring(0, 60) + "..." : s).Append('"');
            }
            Vector3 p = t.position;
            sb.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y));
            return sb.ToString();
        }

        /// <summary> What alike siblings share: name less its number, tag and components; null for one with art shown or text. </summary>
        private static string Plain(Transform t)
        {
            Image image = t.GetComponents<Image>().FirstOrDefault();
            Text text = t.GetComponents<Text>().FirstOrDefault();
            // An image counts as art here only when it is enabled. Line shows the sprite even when
            // the image is disabled.
            if ((image != null && image.enabled && image.sprite != null) || (text != null && !string.IsNullOrEmpty(text.text))) return null;
            // Trailing digits are trimmed, so "Cell07" and "Cell12" with the same tag and
            // component types give the same key. Unlike Line, this list keeps the Transform.
            return t.name.TrimEnd("0123456789".ToCharArray()) + "#" + t.gameObject.tag + string.Join(",", t.GetComponents<Component>().Select(c => c.GetType().Name));
        }
    }
}
