/*
 * Plays the game through its public members alone: Fresh.Game opens a board, Fresh.Ticks advances
 * time, TouchPressed or HitBrick act on it, and the assertions read bricks, ball, paddle, score,
 * lives, PlayerPrefs and the sprite queue. Positions use the 1020 by 768 Screen, and Y grows
 * downward, so a positive Y velocity means falling. The last test also reads the level files from
 * Resources/Content beside the test binary and briefly adds one of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.BrickIt;
using BrickIt.Actors;
using BrickIt.Controllers;
using BrickIt.Model;
using Microsoft.Xna.Framework;
using UnityEngine;
using Xunit;
using Vector2 = Microsoft.Xna.Framework.Vector2;

public class GameTests
{
    [Fact]
    public void BoardIsPlayedByTicksAndTouches()
    {
        var game = Fresh.Game(0);
        var ball = Fresh.Ball();
        Assert.Equal(8, game.Mylevel.Bricks.Count(brick => brick.Enabled));
        Assert.False(ball.Launched);

        // A touch above the paddle's centre launches the ball straight up into board 1's bricks.
        game.TouchPressed(new UnityEngine.Vector2(510, 100));
        Assert.True(ball.Launched);
        Fresh.Ticks(game, 70);
        Assert.Equal(7, game.Mylevel.Bricks.Count(brick => brick.Enabled));
        // One brick gave 50 points, and the positive Y velocity shows that the ball bounced and is
        // coming back down.
        Assert.Equal(50u, game.PlayerInfo.Score);
        Assert.True(ball.Velocity.Y > 0);

        float paddleX = game.Paddle.Position.X;
        // A touch far left of the paddle pulls it toward the touch, and 30 ticks carry it more
        // than 100 px.
        game.TouchPressed(new UnityEngine.Vector2(200, 100));
        Fresh.Ticks(game, 30);
        Assert.True(game.Paddle.Position.X < paddleX - 100);

        // The lives row: one ball per life left, at y 50.
        Assert.Equal(3, game.DrawQueue.LastSpriteQueue.Count(call => call.Position.Y == 50));
    }

    [Fact]
    public void ClearingABoardCountsAWinAndStartsTheNextBoard()
    {
        var game = Fresh.Game(0);
        foreach (var brick in game.Mylevel.Bricks.Where(brick => brick.Enabled).ToList())
        {
            game.HitBrick(brick, false);
        }
        // Level numbers here are board index plus one, so after this single win level 1 still
        // needs two more.
        Assert.Equal(2, LevelsCompletedController.WinLeftUntilCompleted(1));
        // Board index 1 is now in play: its 30 × 8 = 240 tiles match the second length checked in
        // ShippedBoardsAreRead.
        Assert.Equal(30 * 8, game.Mylevel.Bricks.Length);
        Assert.True(game.PlayerInfo.Score >= 400);
        Assert.Equal(3, game.PlayerInfo.LivesLeft());
        Assert.False(Fresh.Ball().Launched);

        // After the last board comes the first.
        game = Fresh.Game(3);
        // Clearing the last of the four boards wraps round to board index 0 (60 tiles) and counts
        // the win for level number 4.
        game.ClearLevel();
        Assert.Equal(30 * 2, game.Mylevel.Bricks.Length);
        Assert.Equal(2, LevelsCompletedController.WinLeftUntilCompleted(4));
    }

    [Fact]
    public void LosingTheLastBallEndsTheGameAndStoresTheScore()
    {
        var game = Fresh.Game(0);
        game.PlayerInfo.Score = 1234;
        game.Paddle.MiniPaddle();
        for (int life = 3; life > 0; life--)
        {
            var ball = Fresh.Ball();
            // At x 10, far from the paddle, a ball thrown straight down at 8 px a tick falls past
            // it within the 60 ticks.
            ball.Position.X = 10;
            ball.Launch(new Vector2(0, 8));
            Fresh.Ticks(game, 60);
            Assert.Equal(life - 1, game.PlayerInfo.LivesLeft());
            if (life == 3)
            {
                // Losing a ball undoes MiniPaddle: the paddle returns as Large, and a fresh ball
                // waits on it unlaunched.
                Assert.Equal(PaddleSize.Large, game.Paddle.Size);
                Assert.False(Fresh.Ball().Launched);
            }
        }
        Assert.True(game.GameOver);
        // The final score is kept under the float key "Score".
        Assert.Equal(1234f, PlayerPrefs.GetFloat("Score"));
        Assert.True(AdsController.ShouldShowAds());

        // Over: touches and ticks change nothing.
        float paddleX = game.Paddle.Position.X;
        game.TouchPressed(new UnityEngine.Vector2(0, 0));
        Fresh.Ticks(game, 10);
        Assert.Equal(paddleX, game.Paddle.Position.X);
    }

    [Fact]
    public void BallBouncesOffWallsPaddleAndSolidBricks()
    {
        var game = Fresh.Game(0);
        var ball = Fresh.Ball();

        ball.Launch(new Vector2(8, -1));
        // At x 1000 an 8 px step runs into the right side of the 1020 px wide screen, so X turns
        // from 8 to -8.
        ball.Position = new Vector2(1000, 400);
        Fresh.Ticks(game, 1);
        Assert.Equal(-8, ball.Velocity.X);

        // 20 px right of the paddle's centre steers 20 * .35 = 7 to the right.
        float centre = game.Paddle.Position.X + 50;
        ball.Velocity = new Vector2(0, 4);
        // The falling ball starts just above the paddle so one tick makes contact, and the
        // vertical speed then flips from 4 to -4.
        ball.Position = new Vector2(centre + 20 - 7.5f, game.Paddle.Position.Y - 16);
        Fresh.Ticks(game, 1);
        Assert.Equal(new Vector2(7, -4), ball.Velocity);

        var brick = game.Mylevel.Bricks.First(b => b.Enabled);
        ball.Velocity = new Vector2(0, -4);
        // Two px below the brick and rising 4 px a tick, the ball reaches it in one tick, breaks
        // it and bounces, so Y turns from -4 to 4.
        ball.Position = new Vector2(brick.Position.X + 5, brick.Position.Y + brick.Height + 2);
        Fresh.Ticks(game, 1);
        Assert.False(brick.Enabled);
        Assert.Equal(4, ball.Velocity.Y);
    }

    [Fact]
    public void FireyBallGoesThroughAndDestroysEvenMetal()
    {
        var game = Fresh.Game(1);
        var ball = Fresh.Ball();
        var metal = game.Mylevel.Bricks.First(b => b.Type == BrickType.Metal);
        ball.Launch(new Vector2(0, -4));
        ball.SetState(State.Firey);
        ball.Position = new Vector2(metal.Position.X + 5, metal.Position.Y + metal.Height + 2);
        Fresh.Ticks(game, 1);
        Assert.False(metal.Enabled);
        // A solid ball would bounce, but the firey one keeps rising with Y still -4, and Metal,
        // which a normal hit leaves standing, is gone.
        Assert.Equal(-4, ball.Velocity.Y);
    }

    [Fact]
    public void BricksFollowTheirTypesRules()
    {
        var game = Fresh.Game(3);
        Brick Find(BrickType type) => game.Mylevel.Bricks.First(b => b.Type == type && b.Enabled);

        var hard = Find(BrickType.Hard);
        // A Hard brick takes two hits: the first turns it into a Red brick and the second removes
        // it.
        game.HitBrick(hard, false);
        Assert.True(hard.Enabled);
        Assert.Equal(BrickType.Red, hard.Type);
        game.HitBrick(hard, false);
        Assert.False(hard.Enabled);

        uint score = game.PlayerInfo.Score;
        var metal = Find(BrickType.Metal);
        // A normal hit leaves Metal standing and adds no points.
        game.HitBrick(metal, false);
        Assert.True(metal.Enabled);
        Assert.Equal(score, game.PlayerInfo.Score);

        var invisible = Find(BrickType.Invisible);
        Assert.True(invisible.Invisible);
        // The first hit only reveals an Invisible brick; it stays on the board.
        game.HitBrick(invisible, false);
        Assert.True(invisible.Enabled);
        Assert.False(invisible.Invisible);
    }

    [Fact]
    public void TouchesAreIgnoredWhilePaused()
    {
        var game = Fresh.Game(0);
        game.PauseGame();
        game.TouchPressed(new UnityEngine.Vector2(100, 100));
        Fresh.Ticks(game, 10);
        Assert.False(Fresh.Ball().Launched);
        // Ticks while paused still fill the sprite queue, so the board keeps being drawn.
        Assert.NotEmpty(game.DrawQueue.LastSpriteQueue);
        game.Continue();
        game.TouchPressed(new UnityEngine.Vector2(100, 100));
        Assert.True(Fresh.Ball().Launched);
    }

    [Fact]
    public void ShippedBoardsAreRead()
    {
        Fresh.State();
        var loader = new LoadController();
        loader.InitializeLevels();
        var levels = loader.GetLevels();
        Assert.Equal(new[] { "Board 1", "Board 2", "Board 3", "Board 4" }, levels.Select(level => level.Name));
        Assert.Equal(new[] { 60, 240, 300, 360 }, levels.Select(level => level.Layer.Length));
        Assert.DoesNotContain(levels.SelectMany(level => level.Layer), tile => tile == null);

        // Keys are read in any case.
        string content = Path.Combine(AppContext.BaseDirectory, "Resources", "Content");
        string settings = File.ReadAllText(Path.Combine(content, "settings.txt"));
        // A board of size 2,1 whose one row holds tiles 1 and 2; adding its name to settings.txt
        // makes InitializeLevels load it as a fifth board.
        File.WriteAllText(Path.Combine(content, "Levels", "capitals.txt"), "[LevelInfo]\nName=Capitals\nSize=2,1\n[MainLayer]\n1,2\n");
        File.AppendAllText(Path.Combine(content, "settings.txt"), "capitals\n");
        // The finally block restores settings.txt and deletes the extra board even if loading
        // throws, so later runs see only the four shipped boards.
        try
        {
            loader.InitializeLevels();
        }
        finally
        {
            File.WriteAllText(Path.Combine(content, "settings.txt"), settings);
            File.Delete(Path.Combine(content, "Levels", "capitals.txt"));
        }
        // The extra board's row comes back as one string per tile, split at the comma.
        Assert.Equal(new[] { "1", "2" }, loader.GetLevels()[4].Layer);
    }
}
