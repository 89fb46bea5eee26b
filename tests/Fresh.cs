/*
 * Wipes the game's static state through reflection, starts a game on a chosen board and steps it
 * one frame at a time. State must run before anything reads PlayerPrefs or the level, score or
 * sound caches, because those statics otherwise carry over from test to test; the assembly
 * attribute runs tests one at a time for the same reason.
 */
using System;
using System.Linq;
using System.Reflection;
using BrickIt;
using BrickIt.Actors;
using BrickIt.Controllers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game keeps its state in statics: each test starts from fresh ones.
/// </summary>
static class Fresh
{
    static void Reset(Type type, string field, object value)
    {
        // Only non-public statics are searched, so a renamed field makes GetField return null and
        // SetValue throw.
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
    }

    public static void State()
    {
        Reset(typeof(PlayerPrefs), "_values", null);
        Reset(typeof(LevelsCompletedController), "_completedLevels", null);
        Reset(typeof(HighscoreController), "_cachedHighScores", null);
        Reset(typeof(Assets.Scripts.SoundController), "_didCache", false);
        GameObject.All.Clear();
        ItemController.ResetBrickHits();
        ObjectManager.Initialize();
    }

    /// <summary>
    /// A game on board index level, begun as MainGame.Start begins it.
    /// </summary>
    public static GamePage Game(int level = 0)
    {
        State();
        PlayerPrefs.SetInt("CurrentLevel", level);
        var game = new GamePage();
        game.Begin();
        ItemController.SetRandom();
        return game;
    }

    public static Ball Ball()
    {
        // Single throws unless exactly one ball is enabled, so this helper fits only moments with
        // one ball in play.
        return ObjectManager.GetBalls().Single(ball => ball.Enabled);
    }

    public static void Ticks(GamePage game, int steps)
    {
        for (int i = 0; i < steps; i++)
        {
            game.Tick(1f / 60);
            // Clearing after each tick leaves that tick's sprites in LastSpriteQueue for the tests
            // to inspect.
            game.DrawQueue.Clear();
        }
    }
}
