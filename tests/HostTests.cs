/*
 * Starts the built Host.dll under `dotnet` as a separate process, writes newline-separated
 * commands to its standard input, and checks the text it prints, which `Screens` cuts into one
 * entry per printed scene. Each test instance owns a fresh temporary folder that serves as the
 * host's working directory, so saved choices and scores carry across several `Host` or `Output`
 * calls within one test but not between tests. Some tests seed state in-process first by pointing
 * `PlayerPrefs.FilePath` at PlayerPrefs.txt in that folder and clearing the path once the writes
 * are done.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BrickIt.Controllers;
using BrickIt.Model;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the start (host/) by its commands, as a user would, each run in its own process.
/// </summary>
public class HostTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own new temporary folder.
    /// </summary>
    readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// Runs the host in this test's folder; returns what each `show` printed, in order.
    /// </summary>
    string[] Host(params string[] commands)
    {
        return Screens(Output(commands));
    }

    static string[] Screens(string output)
    {
        // Splitting on the marker drops it, so it is added back to each piece; `Skip(1)` discards
        // any text printed before the first screen. For example "unknown command: jump\nscene:
        // Menu…" yields just ["scene: Menu…"].
        return output.Split("scene: ").Skip(1).Select(screen => "scene: " + screen).ToArray();
    }

    string Output(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
        {
            WorkingDirectory = _folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        using var process = Process.Start(start);
        // The trailing newline ends the last command too, and closing standard input marks the end
        // of the script.
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        // Reading all output before `WaitForExit` keeps a full output pipe from blocking the host
        // while the test waits for it to exit.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    /// <summary>
    /// Board 1 played to the end, then the commands. Each life: launch straight up, dodge left, and
    /// let the ball fall.
    /// </summary>
    static string[] AfterAGame(params string[] commands)
    {
        // Three copies of this pair follow the board's start; `commands` then run on whatever
        // screen the game reaches.
        var life = new[] { "touch 100 100", "frames 200" };
        return new[] { "tile 1", "frames 5" }.Concat(life).Concat(life).Concat(life).Concat(commands).ToArray();
    }

    [Fact]
    public void MenuShowsBoardsWithWinsLeft()
    {
        Fresh.State();
        // The seeding calls below write into this test's folder, where the host will start; the
        // path is cleared once they are done.
        PlayerPrefs.FilePath = Path.Combine(_folder, "PlayerPrefs.txt");
        // The expected counts follow these calls: index 1 is set twice, index 2 once and index 3
        // never, and the menu then shows 1, 2 and 3 wins left for boards 2, 3 and 4.
        LevelsCompletedController.ForceLevelComplete(0);
        LevelsCompletedController.SetCompleted(1);
        LevelsCompletedController.SetCompleted(1);
        LevelsCompletedController.SetCompleted(2);
        PlayerPrefs.FilePath = null;

        string menu = Host("show")[0];
        Assert.Contains("tile 1: Board 1 [Group1Board1]", menu);
        Assert.Contains("tile 2: Board 2 - 1 win to unlock [Group1Board2Gray]", menu);
        Assert.Contains("tile 3: Board 3 - 2 wins to unlock [Group1Board3Gray]", menu);
        Assert.Contains("tile 4: Board 4 - 3 wins to unlock [Group1Board4Gray]", menu);
    }

    [Fact]
    public void TilesOpenHighscoresAndUnlockedBoardsOnly()
    {
        string output = Output("jump", "tile 2", "frames 2", "show", "tile 1", "frames 5", "show", "click button1", "button QUIT",
            "frames 2", "tile 0", "frames 2", "show");
        // Checked on the raw output because `Screens` drops the text that comes before the first
        // screen.
        Assert.StartsWith("unknown command: jump\n", output);
        var screens = Screens(output);
        // Board 2 is locked in a fresh folder, so "tile 2" leaves the menu in place and the first
        // screen is still the Menu.
        Assert.StartsWith("scene: Menu", screens[0]);
        Assert.StartsWith("scene: Game", screens[1]);
        Assert.Contains("bricks: brick02 x2", screens[1]);
        Assert.Contains("sprite paddle_large at 460,628", screens[1]);
        Assert.StartsWith("scene: Highscore", screens[2]);
    }

    [Fact]
    public void MusicAndSoundSwitchesAreShownSavedAndHeard()
    {
        var screens = Host("show", "click button2", "frames 2", "show", "click button1", "show", "click button1", "show");
        Assert.Contains("button1: text \"\", background sound_on", screens[0]);
        Assert.Contains("button2: text \"\", background Music_off", screens[0]);
        Assert.Contains("music: stopped", screens[0]);
        // The trailing comma tells the plain "Music" background apart from "Music_off" and
        // "Music_small".
        Assert.Contains("button2: text \"\", background Music,", screens[1]);
        Assert.Contains("music: playing", screens[1]);
        // Turning sound off also stops the music, and turning it back on restarts it.
        Assert.Contains("button1: text \"\", background sound_off", screens[2]);
        Assert.Contains("music: stopped", screens[2]);
        Assert.Contains("button1: text \"\", background sound_on", screens[3]);
        Assert.Contains("music: playing", screens[3]);

        // Saved: the next start and the Game scene show the same choice; music plays across loads.
        screens = Host("show", "tile 1", "frames 5", "show", "click button3", "show", "click button2", "click button3",
            "show");
        // Same folder as the first run, so the music-on choice made there is what this start
        // shows.
        Assert.Contains("background Music,", screens[0]);
        Assert.Contains("button2: text \"\", background Music_small,", screens[1]);
        Assert.Contains("button3: text \"\", background sound_small_on", screens[1]);
        Assert.Contains("music: playing", screens[1]);
        Assert.Contains("button3: text \"\", background sound_small_off", screens[2]);
        Assert.Contains("music: stopped", screens[2]);
        // Both switches are clicked before this show; the music stays off even after the sound
        // switch is clicked again.
        Assert.Contains("button2: text \"\", background Music_small_off", screens[3]);
        Assert.Contains("music: stopped", screens[3]);
    }

    [Fact]
    public void PauseStopsTheGameUntilResumeAndQuitGoesToMenu()
    {
        var screens = Host("tile 1", "frames 5", "touch 510 100", "frames 10", "click button1", "frames 1", "show",
            "frames 30", "show", "button RESUME", "frames 30", "show", "background", "frames 1", "show",
            "button QUIT", "frames 2", "show");
        Assert.Contains("label: GAME PAUSED", screens[0]);
        Assert.Contains("button: RESUME", screens[0]);
        Assert.Contains("button: QUIT", screens[0]);
        // Two screens 30 frames apart are identical, so nothing moved while paused.
        Assert.Equal(screens[0], screens[1]);
        Assert.DoesNotContain("GAME PAUSED", screens[2]);
        Assert.NotEqual(Ball(screens[1]), Ball(screens[2]));
        // The "background" command pauses the game the same way the pause button does.
        Assert.Contains("label: GAME PAUSED", screens[3]);
        Assert.StartsWith("scene: Menu", screens[4]);
    }

    static string Ball(string screen)
    {
        // Ball sprite lines ending in ",50" are skipped; `First` throws if no other ball line is
        // present.
        return screen.Split('\n').First(line => line.StartsWith("sprite ball at") && !line.EndsWith(",50"));
    }

    [Fact]
    public void GameOverLeadsToHighscoresWhereANameIsAddedOrDropped()
    {
        var screens = Host(AfterAGame("show", "button QUIT", "frames 2", "show", "type Ann", "frames 1", "button OK",
            "frames 2", "show"));
        Assert.Contains("label: GAME OVER", screens[0]);
        Assert.StartsWith("scene: Highscore", screens[1]);
        Assert.Contains("label: NEW HIGHSCORE", screens[1]);
        // The list stays disabled while the name entry is open and is enabled again after OK.
        Assert.Contains("listBox1: text \"\", background none, disabled", screens[1]);
        Assert.Contains("row 2: 50 - Ann", screens[2]);
        Assert.Contains("listBox1: text \"\", background none, enabled", screens[2]);

        // A second game's score is dropped with CANCEL.
        screens = Host(AfterAGame("button QUIT", "frames 2", "type Bob", "frames 1", "button CANCEL", "frames 2", "show"));
        Assert.Contains("row 2: 50 - Ann", screens[0]);
        Assert.DoesNotContain("Bob", screens[0]);
        Assert.DoesNotContain("NEW HIGHSCORE", screens[0]);

        // A list of one score shows it.
        Fresh.State();
        PlayerPrefs.FilePath = Path.Combine(_folder, "PlayerPrefs.txt");
        HighscoreController.SaveHighScore(new List<HighScore> { new HighScore(900, "Zed") });
        PlayerPrefs.FilePath = null;
        Assert.Contains("row 2: 900 - Zed", Host("tile 0", "frames 2", "show")[0]);
    }

    [Fact]
    public void AFinishedGameShowsOneAdOnTheNextMenu()
    {
        string output = Output(AfterAGame("button QUIT", "frames 2", "button CANCEL", "frames 2", "click button1",
            "frames 2", "tile 0", "frames 2", "click button1", "frames 2"));
        // One finished game, two visits to the menu, exactly one fullscreen ad line.
        Assert.Single(output.Split('\n'), line => line == "ad: fullscreen");
        // A new start in the same folder shows no ad.
        Assert.DoesNotContain("ad: fullscreen", Output("frames 2"));
    }
}
