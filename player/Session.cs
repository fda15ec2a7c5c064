/*
 * Drives the game one typed command at a time. Start resets the engine loop, registers the scenes,
 * loads the menu and runs one frame. Each Run dispatches a command, runs a frame for most commands
 * and then reports. A command either sets engine input, calls a method on the current scene script
 * by reflection, or acts on a named component found through the script's fields or the scene.
 * Report prints the game's log lines, then only the object states that changed since the last
 * report, which are remembered in seen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// One run of the game: the engine's part. Start opens the menu; Run takes one typed line (a tap) and
    /// returns what the game logged and what a player would now see.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Holds the last reported state string for each object or component. It is never cleared,
        /// so keys from earlier scenes stay in it.
        /// </summary>
        readonly Dictionary<object, string> seen = new Dictionary<object, string>();
        bool quit;

        public bool Ended => quit || EngineLoop.QuitRequested;

        public string Start()
        {
            EngineLoop.Reset();
            // Registration must come before LoadScene, which needs the builder for index 1.
            Scenes.Register();
            EngineLoop.LoadScene(1);
            EngineLoop.Frame();
            return Report();
        }

        public string Run(string line)
        {
            // Empty entries are dropped, so extra spaces are harmless; a blank line returns
            // nothing and runs no frame.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            try
            {
                Do(words[0], words.Skip(1).ToArray());
            }
            catch (Exception e)
            {
                // Reflection wraps the game's exception, so the inner one is reported. Report
                // still runs and shows whatever changed before the failure.
                EngineLoop.ReportException(e is TargetInvocationException ? e.InnerException : e);
            }
            return Report();
        }

        /// <summary>
        /// Uses the invariant culture, so 0.5 parses the same on any machine locale.
        /// </summary>
        static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        void Do(string command, string[] args)
        {
            switch (command)
            {
                // wait, quit and pause return at once; every other command falls through to one
                // extra frame, so its effects appear in the report.
                case "wait":
                    // Runs the given seconds divided by FrameStep frames, rounded, and stops early
                    // once the session ends.
                    for (int i = (int)Math.Round(Number(args[0]) / EngineLoop.FrameStep); i > 0 && !Ended; i--) EngineLoop.Frame();
                    return;
                case "quit":
                    quit = true;
                    return;
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    break;
                case "tilt":
                    // Sets only the x axis, the one MoveCar reads for tilt steering.
                    Input.acceleration = new Vector3(Number(args[0]), 0, 0);
                    break;
                case "pause":
                    EngineLoop.ApplicationPause(true);
                    return;
                case "resume":
                    EngineLoop.ApplicationPause(false);
                    break;
                case "click":
                    Find<Button>(args[0]).onClick.Invoke();
                    break;
                case "pick":
                    // The three words are the red, green and blue channels for the body colour
                    // picker.
                    Find<CUIColorPicker>("ColorPickeForBody").Color = new Color(Number(args[0]), Number(args[1]), Number(args[2]));
                    break;
                case "dropdown":
                    Find<Dropdown>(args[0]).value = (int)Number(args[1]);
                    break;
                default:
                    // Any other word is taken as the name of a public method on the scene script.
                    Tap(command, args.FirstOrDefault());
                    break;
            }
            EngineLoop.Frame();
        }

        /// <summary>Runs the scene script's public method as a button wired to it would.</summary>
        static void Tap(string method, string arg)
        {
            var script = Scenes.Script;
            var m = script.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
            if (m == null) throw new ArgumentException("no tap named " + method);
            var parameters = m.GetParameters();
            // Only the first parameter matters: with none, no argument is passed; an int parameter
            // parses the word; anything else gets the scene object named by the word.
            object[] values = parameters.Length == 0 ? null
                : parameters[0].ParameterType == typeof(int) ? new object[] { int.Parse(arg) }
                : new object[] { Scenes.Object(arg) };
            m.Invoke(script, values);
        }

        /// <summary>The component T on the scene script's field NAME, or on the scene object so named.</summary>
        static T Find<T>(string name) where T : class
        {
            var field = Scenes.Script.GetType().GetField(name);
            var value = field?.GetValue(Scenes.Script);
            // A field that holds null falls through to the scene lookup, as does a name that
            // matches no field.
            var found = value is GameObject g ? g.GetComponent<T>() : value is Component c ? c.GetComponent<T>() : Scenes.Object(name).GetComponent<T>();
            return found ?? throw new ArgumentException(name + " has no " + typeof(T).Name);
        }

        /// <summary>What the game logged, then each text, animation, visibility, image, button and paint that changed.</summary>
        string Report()
        {
            var text = new StringBuilder();
            foreach (var line in EngineLoop.Output) text.Append("  ").AppendLine(line);
            EngineLoop.Output.Clear();
            foreach (var g in EngineLoop.SceneObjects().ToList())
            {
                // Visibility is reported only when it changes, never the first time an object is
                // seen.
                Show(text, g, g.name + (g.activeSelf ? " shown" : " hidden"), false);
                foreach (var c in g.components)
                {
                    switch (c)
                    {
                        case Text t: Show(text, t, g.name + ": " + t.text, t.text != ""); break;
                        case Animator a: Show(text, a, g.name + " plays " + a.lastPlayed, a.lastPlayed != null); break;
                        case Image i: Show(text, i, g.name + " image " + i.sprite?.name + ", fill " + i.fillAmount.ToString("0.00"), false); break;
                        case Button b: Show(text, b, g.name + (b.interactable ? " interactable" : " not interactable"), false); break;
                        case Renderer r when r.sharedMaterial != null: Show(text, r, g.name + " colour " + r.material.GetColor("_BaseColor"), false); break;
                    }
                }
            }
            return text.ToString();
        }

        void Show(StringBuilder text, object key, string state, bool showFirst)
        {
            // A key seen before prints only when its state differs. A new key prints only if
            // showFirst is set, which is how non-empty texts and played animations appear on first
            // sight. Example: a button first seen as interactable prints nothing, then prints "not
            // interactable" once it changes.
            if (seen.TryGetValue(key, out var before) ? before != state : showFirst) text.Append("  ").AppendLine(state);
            seen[key] = state;
        }
    }
}
