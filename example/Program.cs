using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// The host's part: loads the scene, tells the scripts the app has launched, then runs frames of
/// 1/60 s paced to the wall clock while each typed command runs, printing a screen line after it.
/// Commands: tap, drag DX DY SECONDS, press NAME, wait SECONDS, background, foreground.
/// </summary>
public static class Program
{
    const float FrameTime = 1 / 60f;

    static readonly Stopwatch _clock = new Stopwatch();
    static long _frames;
    static readonly List<string> _sounds = new List<string>();
    static readonly Dictionary<AudioSource, AudioClip> _playing = new Dictionary<AudioSource, AudioClip>();

    // Off in the tests, which step frames as fast as they can.
    public static bool paced = true;

    // One optional argument, invincibility, builds the scene with invincibility pickups in place of
    // the energy ones.
    public static void Main(string[] args)
    {
        Scene.invincibility = args.Contains("invincibility");
        Console.WriteLine(Start());
        string line;
        while ((line = Console.ReadLine()) != null)
            if (line.Trim().Length > 0) Console.WriteLine(Command(line));
    }

    // Loads the scene and tells the scripts the app has launched, as Unity does.
    public static string Start()
    {
        Scene.Setup();
        Host.LoadScene(0);
        Host.SendToAll("OnApplicationPause", false);
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Frame();
        return ScreenLine();
    }

    // Runs one typed command and returns the screen line after it.
    public static string Command(string line)
    {
        _clock.Restart();
        _frames = 0;
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (!Run(words)) return "? commands: tap | drag DX DY SECONDS | press NAME | wait SECONDS | background | foreground";
        return ScreenLine();
    }

    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    static bool Run(string[] words)
    {
        switch (words[0])
        {
            case "tap":
                Touch("OnMouseDown");
                Frame();
                Touch("OnMouseUp");
                Frame();
                return true;
            case "drag":
                if (words.Length < 4) return false;
                var frames = Math.Max(1, (int)(Number(words[3]) / FrameTime));
                var step = new Vector3(Number(words[1]), Number(words[2]), 0) / frames;
                Touch("OnMouseDown");
                for (var i = 0; i < frames; i++)
                {
                    Frame();
                    Input.mousePosition += step;
                    Touch("OnMouseDrag");
                }
                Touch("OnMouseUp");
                Frame();
                return true;
            case "press":
                var button = words.Length > 1 ? GameObject.Find(words[1]) : null;
                if (button == null)
                {
                    Console.WriteLine("no button " + (words.Length > 1 ? words[1] : "") + " on screen");
                    return true;
                }
                button.SendMessage("OnMouseDown");
                Frame();
                button.SendMessage("OnMouseUp");
                Frame();
                return true;
            case "wait":
                if (words.Length < 2) return false;
                for (var i = (int)(Number(words[1]) / FrameTime); i > 0; i--) Frame();
                return true;
            case "background":
            case "foreground":
                Host.SendToAll("OnApplicationPause", words[0] == "background");
                Frame();
                return true;
        }
        return false;
    }

    static void Touch(string message)
    {
        var area = GameObject.Find("TouchArea");
        if (area != null) area.SendMessage(message);
    }

    // One frame, then waits until the wall clock has caught up with it.
    static void Frame()
    {
        Host.Step(FrameTime);
        NoteSounds();
        _frames++;
        var ahead = _frames * FrameTime * 1000 - _clock.ElapsedMilliseconds;
        if (paced && ahead > 0) Thread.Sleep((int)ahead);
    }

    // Remembers each clip the game's own sound players (the AudioPool and the audience) start.
    static void NoteSounds()
    {
        var game = Game.Instance;
        if (game == null) return;
        foreach (var source in game.GetComponentsInChildren<AudioSource>().Where(s => s.gameObject != game.gameObject))
        {
            AudioClip last;
            _playing.TryGetValue(source, out last);
            if (source.isPlaying && last != source.clip) _sounds.Add(source.clip.name);
            _playing[source] = source.isPlaying ? source.clip : null;
        }
    }

    public static string ScreenLine()
    {
        var game = Game.Instance;
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>();
        var texts = UnityEngine.Object.FindObjectsOfType<TextMesh>()
            .Where(t => t.name != "Shadow" && !string.IsNullOrEmpty(t.text) && !buttons.Any(b => t.transform.parent == b.transform))
            .Select(t => t.name + "=" + t.text);
        var modals = UnityEngine.Object.FindObjectsOfType<ModalClops>().Select(m => m.name);
        var line = string.Format("[{0:F1}s] {1} | buttons: {2} | modals: {3} | runner {4} {5}{6}", Time.time,
            string.Join(" ", texts), string.Join(", ", buttons.Select(b => b.name)), string.Join(", ", modals.DefaultIfEmpty("none")),
            game.player.Position, game.player.isDead ? "dead" : "alive", game.player.IsInvincible ? " invincible" : "");
        if (game.IsActive)
        {
            var followers = UnityEngine.Object.FindObjectsOfType<Follower>().Select(f => f.Position - game.player.Position).OrderBy(d => d.magnitude);
            line += string.Format(" | energy {0} | followers {1}{2} | cars:", game.player.Cached<Energy>().Value, followers.Count(),
                followers.Any() ? ", nearest at " + (Vector2)followers.First() : "");
            foreach (var car in UnityEngine.Object.FindObjectsOfType<Car>())
                line += string.Format(" {0}{1}{2}", car.direction, car.Position, car.IsStopped ? " stopped" : "");
        }
        if (game.isPaused) line += " | paused";
        if (_sounds.Count > 0) line += " | sounds: " + string.Join(", ", _sounds);
        _sounds.Clear();
        return line;
    }
}
