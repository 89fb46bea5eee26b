/*
 * Drives the scene scripts from text commands. Main builds the Menu scene, shows one frame, then
 * reads standard input line by line until input ends or "quit" is read. Each command either sets
 * input state (touches, mouse button 0, a pressed GUI button or typed text), calls script methods
 * by name through Run, or prints what the current scene shows. Frame then runs Start, Update,
 * coroutines, OnGUI and any pending scene load, in that order. Started and Coroutines carry over
 * from frame to frame, and _scene keeps the name of the last scene built for messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the Unity player's part: runs the scenes frame by frame and reads commands from standard input.
/// </summary>
static class Program
{
    /// <summary>
    /// Wait is the seconds left before the routine resumes; Frame lowers it by Time.deltaTime each
    /// frame.
    /// </summary>
    class Coroutine { public Behaviour Owner; public IEnumerator Routine; public float Wait; }

    static string _scene;
    /// <summary>
    /// A component is added on its first live, enabled frame, and Add returning true is what makes
    /// Start run exactly once.
    /// </summary>
    static readonly HashSet<Component> Started = new HashSet<Component>();
    /// <summary>
    /// Routines waiting to resume; Advance takes a routine out and puts it back only if it yielded
    /// again.
    /// </summary>
    static readonly List<Coroutine> Coroutines = new List<Coroutine>();

    static void Main()
    {
        PlayerPrefs.FilePath = "PlayerPrefs.txt";
        // Every frame counts as 1/60 s, so a WaitForSeconds(1) resumes after about 60 frames.
        Time.deltaTime = 1f / 60;
        Scenes.Build(_scene = "Menu");
        // The player shows the first frame before anyone can touch it.
        Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so runs of spaces act as one and blank lines are skipped.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
                continue;
            // rest is everything after the first word with inner spaces kept, so "button Play Now"
            // gives "Play Now".
            string rest = line.Trim().Substring(w[0].Length).Trim();
            if (w[0] == "quit")
                break;
            // A known word whose guard fails, such as "frames x", also lands here and is reported
            // as unknown.
            if (!Command(w, rest))
                Console.WriteLine("unknown command: " + line.Trim());
        }
    }

    static bool Command(string[] w, string rest)
    {
        float x = 0, y = 0;
        int n = 0;
        // Parses word i with the invariant culture, so "1.5" reads the same in any locale; a
        // missing word becomes "" and fails.
        bool num(int i, out float v) => float.TryParse(w.Length > i ? w[i] : "", NumberStyles.Float, CultureInfo.InvariantCulture, out v);
        switch (w[0])
        {
            // Runs n frames; 0 or a negative count runs none.
            case "frames" when w.Length == 2 && int.TryParse(w[1], out n):
                for (int i = 0; i < n; i++)
                    Frame();
                return true;
            case "touch" when w.Length == 3 && num(1, out x) && num(2, out y):
                // The touch exists for exactly one frame and is cleared afterwards, so no script
                // sees it twice.
                Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = TouchPhase.Began } };
                Frame();
                Input.touches = new Touch[0];
                return true;
            // "hold 100 200 3" runs four frames: down and held, held, held, then a release frame
            // with ButtonUp set. With n 0 only the release frame runs.
            case "hold" when w.Length == 4 && num(1, out x) && num(2, out y) && int.TryParse(w[3], out n):
                Input.mousePosition = new Vector2(x, y);
                for (int i = 0; i < n; i++)
                {
                    Input.ButtonDown[0] = i == 0;
                    Input.ButtonHeld[0] = true;
                    Frame();
                }
                Input.ButtonDown[0] = Input.ButtonHeld[0] = false;
                Input.ButtonUp[0] = true;
                Frame();
                Input.ButtonUp[0] = false;
                return true;
            case "click" when w.Length == 2:
                // Takes the first live component whose type name starts with "iGUICode_", reads
                // the public field named by the word, and calls "<name>_Click" with it. No frame
                // is run.
                Component gui = Live().FirstOrDefault(c => c.GetType().Name.StartsWith("iGUICode_"));
                object element = gui?.GetType().GetField(w[1])?.GetValue(gui);
                if (element is iGUI.iGUIElement)
                    Run(() => gui.Call(w[1] + "_Click", element));
                else
                    Console.WriteLine("no element " + w[1] + " in " + _scene);
                return true;
            case "tile" when w.Length == 2 && int.TryParse(w[1], out n):
                // The index is handed to Click as given; no range check is made here.
                var group = (LiveTilesGroup)UnityEngine.Object.FindObjectOfType(typeof(LiveTilesGroup));
                if (group != null)
                    Run(() => group.Click(n));
                else
                    Console.WriteLine("no tiles in " + _scene);
                return true;
            case "button" when rest != "":
                // Only stored here; OnGUI reads it in the next frame, and Frame clears it after
                // OnGUI.
                GUI.PressedButton = rest;
                return true;
            case "type" when rest != "":
                GUI.TypedText = rest;
                return true;
            case "background":
            case "foreground":
                // Goes to every live component, whether enabled or not.
                bool paused = w[0] == "background";
                foreach (Component c in Live())
                    Run(() => c.Call("OnApplicationPause", paused));
                return true;
            case "show" when w.Length == 1:
                Show();
                return true;
        }
        return false;
    }

    /// <summary>
    /// One frame: Start before the first Update, Update, coroutines (those begun this frame wait for the
    /// next), OnGUI, then a requested scene load.
    /// </summary>
    static void Frame()
    {
        // Taken before Start runs, so a coroutine begun by Start this frame, already advanced
        // once, is not advanced again until the next frame.
        List<Coroutine> waiting = Coroutines.ToList();
        // A copy, because scripts may add or destroy objects during the loop; IsLive is checked
        // again before each call.
        foreach (Behaviour b in Live().OfType<Behaviour>().ToList())
        {
            if (!IsLive(b) || !b.enabled)
                continue;
            if (Started.Add(b))
            {
                object result = null;
                Run(() => result = b.Call("Start"));
                // A Start that returns an IEnumerator is a coroutine; its code up to the first
                // yield runs now.
                if (result is IEnumerator routine)
                    Advance(new Coroutine { Owner = b, Routine = routine });
            }
            // Checked again because Start may have destroyed or disabled the behaviour.
            if (IsLive(b) && b.enabled)
                Run(() => b.Call("Update"));
        }
        foreach (Coroutine co in waiting)
        {
            // Only a destroyed owner drops its routine; a disabled owner's routine keeps running.
            if (!IsLive(co.Owner))
                Coroutines.Remove(co);
            else if ((co.Wait -= Time.deltaTime) <= 0)
                Advance(co);
        }
        // Cleared before OnGUI so Show reports only what the last frame drew.
        GUI.Drawn.Clear();
        foreach (Behaviour b in Live().OfType<Behaviour>().ToList().Where(b => IsLive(b) && b.enabled))
            Run(() => b.Call("OnGUI"));
        GUI.PressedButton = null;
        GUI.TypedText = null;
        // The load happens at the end of the frame; objects marked KeepOnLoad survive, and the new
        // scene's Start calls run in the next frame.
        if (Application.LevelToLoad != null)
        {
            string scene = Application.LevelToLoad;
            Application.LevelToLoad = null;
            foreach (GameObject go in GameObject.All.Where(go => !go.KeepOnLoad).ToList())
                UnityEngine.Object.Destroy(go);
            Scenes.Build(_scene = scene);
        }
    }

    /// <summary>
    /// Runs a coroutine to its next yield: WaitForSeconds waits its seconds, any other yield one frame.
    /// </summary>
    static void Advance(Coroutine co)
    {
        bool more = false;
        Run(() => more = co.Routine.MoveNext());
        // Removed first so a routine is never listed twice; one that finished stays out.
        Coroutines.Remove(co);
        if (!more)
            return;
        // A Wait of 0 passes the "<= 0" test in the next frame, so a plain yield resumes one frame
        // later.
        co.Wait = co.Routine.Current is WaitForSeconds wait ? wait.seconds : 0;
        Coroutines.Add(co);
    }

    static List<Component> Live()
    {
        // Copies both lists so callers can add or destroy objects while iterating.
        return GameObject.All.ToList().SelectMany(go => go.Components.ToList()).ToList();
    }

    static bool IsLive(Component c)
    {
        // Live only while its GameObject still exists and the component is still attached to it.
        return GameObject.All.Contains(c.gameObject) && c.gameObject.Components.Contains(c);
    }

    /// <summary>
    /// Runs script code; an exception it throws is printed and the run goes on.
    /// </summary>
    public static void Run(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            // Calls made through reflection wrap a script's exception in
            // TargetInvocationException; the inner one is printed so the script's own error shows.
            Console.WriteLine((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString());
        }
    }

    static void Show()
    {
        Console.WriteLine("scene: " + _scene);
        Component gui = Live().FirstOrDefault(c => c.GetType().Name.StartsWith("iGUICode_"));
        foreach (FieldInfo f in gui == null ? new FieldInfo[0] : Scenes.Elements(gui.GetType()))
        {
            var e = (iGUI.iGUIElement)f.GetValue(gui);
            if (e == null)
                continue;
            Console.WriteLine($"{f.Name}: text \"{e.label.text}\", background {e.style.normal.background?.name ?? "none"}, {(e.enabled ? "enabled" : "disabled")}");
            if (e is iGUI.iGUIListBox list)
            {
                for (int i = 0; i < list.items.Count; i++)
                    Console.WriteLine($"row {i}: {list.items[i].label.text}");
            }
        }
        var group = (LiveTilesGroup)UnityEngine.Object.FindObjectOfType(typeof(LiveTilesGroup));
        for (int i = 0; group != null && i < group.Tiles.Count; i++)
        {
            LiveTile t = group.Tiles[i];
            string image = t.BackImages != null && t.BackImages.Length > 0 && t.BackImages[0] != null ? t.BackImages[0].name : "none";
            Console.WriteLine($"tile {i}: {t.Counter} [{image}]");
        }
        foreach (GUICall c in GUI.Drawn.Where(c => c.Kind != "texture"))
            Console.WriteLine($"{c.Kind}: {c.Text}");
        // Brick textures, named "brick…" or "explosive_block…", are counted per name; every other
        // texture is listed with its position rounded to whole pixels.
        var sprites = GUI.Drawn.Where(c => c.Kind == "texture").ToLookup(c => IsBrick(c.Texture?.name));
        if (sprites[true].Any())
            Console.WriteLine("bricks: " + string.Join(", ", sprites[true].GroupBy(c => c.Texture.name).Select(g => $"{g.Key} x{g.Count()}")));
        foreach (GUICall c in sprites[false])
            Console.WriteLine($"sprite {c.Texture?.name ?? "none"} at {(int)Math.Round(c.Rect.x)},{(int)Math.Round(c.Rect.y)}");
        // A missing "Game Music" object or audio source counts as stopped.
        bool music = GameObject.Find("Game Music")?.audio?.isPlaying ?? false;
        Console.WriteLine("music: " + (music ? "playing" : "stopped"));
        // Adds up the playing AudioSources on every object named "SoundEffectAudioClip".
        int effects = GameObject.All.Where(go => go.name == "SoundEffectAudioClip")
            .Sum(go => go.GetComponents<AudioSource>().Count(a => a.isPlaying));
        Console.WriteLine("sound effects playing: " + effects);
    }

    static bool IsBrick(string name)
    {
        return name != null && (name.StartsWith("brick") || name.StartsWith("explosive_block"));
    }
}
