/*
 * Tests set up a fresh game through Fresh and check power-ups, diamonds, paddle shots and
 * explosive bricks through the same controller calls the game uses. One theory catches each item
 * type with ItemController.CheckItemCollision and asserts that type's effect on balls, paddle,
 * lives, board or shots. The other tests catch a diamond through DiamondController.Update, fire
 * shots at a board's bottom row over 60 ticks, and blow up an explosive brick, checking its eight
 * neighbours and the particle sprites queued on the next tick.
 */
using System.Linq;
using System.Threading;
using BrickIt.Actors;
using BrickIt.Controllers;
using BrickIt.Model;
using UnityEngine;
using Xunit;
using Vector2 = Microsoft.Xna.Framework.Vector2;

public class PowerUpTests
{
    [Theory]
    [InlineData(ItemType.SplitBall)]
    [InlineData(ItemType.Expand)]
    [InlineData(ItemType.Shrink)]
    [InlineData(ItemType.SpawnMultipleBalls)]
    [InlineData(ItemType.KillSelf)]
    [InlineData(ItemType.FastBall)]
    [InlineData(ItemType.MiniPaddle)]
    [InlineData(ItemType.ExtraLife)]
    [InlineData(ItemType.NextLevel)]
    [InlineData(ItemType.SlowBall)]
    [InlineData(ItemType.ShootFire)]
    [InlineData(ItemType.FireBall)]
    [InlineData(ItemType.BlowUpBricks)]
    public void CaughtItemGivesItsEffect(ItemType type)
    {
        var game = Fresh.Game(3);
        var ball = Fresh.Ball();
        // A known launched velocity, so FastBall (1.5 times, giving (3, -9)) and SlowBall (.8 of
        // Y) have exact expected results.
        ball.Launch(new Vector2(2, -6));
        ball.Position = new Vector2(500, 400);
        // Placed at the paddle's position, so the collision check catches it at once.
        var item = ObjectManager.AddItem(game.Paddle.Position, (int)type, 0);

        ItemController.CheckItemCollision(item, game);

        Assert.False(item.Enabled);
        // Each catch leaves a sound object in the scene.
        Assert.NotNull(GameObject.Find("SoundEffectAudioClip"));
        int balls = ObjectManager.GetBalls().Count(b => b.Enabled);
        switch (type)
        {
            case ItemType.SplitBall:
                Assert.Equal(2, balls);
                break;
            case ItemType.Expand:
                // The paddle keeps its centre: 100 px wide at 460 becomes 120 px wide at 450.
                Assert.Equal(PaddleSize.Extralarge, game.Paddle.Size);
                Assert.Equal(450, game.Paddle.Position.X);
                break;
            case ItemType.Shrink:
                Assert.Equal(PaddleSize.Normal, game.Paddle.Size);
                Assert.Equal(470, game.Paddle.Position.X);
                break;
            case ItemType.SpawnMultipleBalls:
                // Nine enabled balls, and at least one heads left.
                Assert.Equal(9, balls);
                Assert.Contains(ObjectManager.GetBalls(), b => b.Enabled && b.Velocity.X < 0);
                break;
            case ItemType.KillSelf:
                Assert.Equal(2, game.PlayerInfo.LivesLeft());
                Assert.False(Fresh.Ball().Launched);
                break;
            case ItemType.FastBall:
                Assert.Equal(new Vector2(3, -9), ball.Velocity);
                break;
            case ItemType.MiniPaddle:
                Assert.Equal(PaddleSize.Small, game.Paddle.Size);
                Assert.Equal(480, game.Paddle.Position.X);
                break;
            case ItemType.ExtraLife:
                Assert.Equal(4, game.PlayerInfo.LivesLeft());
                break;
            case ItemType.NextLevel:
                // The catch counts as a win toward board 4, and the new board has two rows of 30
                // bricks.
                Assert.Equal(2, LevelsCompletedController.WinLeftUntilCompleted(4));
                Assert.Equal(30 * 2, game.Mylevel.Bricks.Length);
                break;
            case ItemType.SlowBall:
                // Compared to 4 decimal places because of float rounding.
                Assert.Equal(-6 * .8f, ball.Velocity.Y, 4);
                break;
            case ItemType.ShootFire:
                // The touch launches the ball and fires, giving two live shots.
                game.TouchPressed(new UnityEngine.Vector2(510, 100));
                Assert.Equal(2, ObjectManager.GetFires().Count(fire => fire.Enabled));
                break;
            case ItemType.FireBall:
                Assert.Equal(State.Firey, ball.State);
                // A second one restarts the 25 s countdown, which then runs at one second a second.
                ItemController.ExecuteAction(type, game);
                Assert.Equal(25, ball.EffectTime);
                // The timer thread may start late on a busy machine: wait for the first tick, then
                // well short of the next, so only a second countdown could have taken another.
                Assert.True(SpinWait.SpinUntil(() => ball.EffectTime < 25, 10000));
                Thread.Sleep(300);
                Assert.Equal(24, ball.EffectTime);
                break;
            case ItemType.BlowUpBricks:
                Assert.DoesNotContain(game.Mylevel.Bricks, b => b.Type == BrickType.Explosive && b.Enabled);
                break;
        }
    }

    [Fact]
    public void CaughtDiamondScoresByItsType()
    {
        var game = Fresh.Game(0);
        var diamond = ObjectManager.AddDiamond(game.Paddle.Position, (int)DiamondType.Green, 0);
        // The diamond already overlaps the paddle, so one update catches it, and a Green one is
        // worth 300.
        DiamondController.Update(game);
        Assert.False(diamond.Enabled);
        Assert.Equal(300u, game.PlayerInfo.Score);
    }

    [Fact]
    public void ShotsFlyFromThePaddleAndBreakBricks()
    {
        var game = Fresh.Game(1);
        // Board 2's bottom row lies above both ends of the paddle, at columns 13 and 16.
        var row = game.Mylevel.Bricks.Skip(7 * 30).ToArray();
        game.TouchPressed(new UnityEngine.Vector2(510, 100));
        // Without EnableFire, a touch fires nothing.
        Assert.DoesNotContain(ObjectManager.GetFires(), fire => fire.Enabled);

        game.FireShootController.EnableFire();
        game.TouchPressed(new UnityEngine.Vector2(510, 100));
        // Sixty steps, about one second of play, is long enough for both shots to hit and
        // disappear.
        Fresh.Ticks(game, 60);
        Assert.False(row[13].Enabled);
        Assert.False(row[16].Enabled);
        // Column 12 lies outside the paddle's ends, so it stays.
        Assert.True(row[12].Enabled);
        Assert.DoesNotContain(ObjectManager.GetFires(), fire => fire.Enabled);
    }

    [Fact]
    public void ExplosiveBrickTakesItsNeighboursAndBursts()
    {
        var game = Fresh.Game(2);
        var explosive = game.Mylevel.Bricks.First(b => b.Type == BrickType.Explosive);
        var neighbours = game.Mylevel.BricksWithinOneRange(explosive);
        // Eight neighbours means this explosive brick sits away from every edge of the board.
        Assert.Equal(8, neighbours.Count);

        game.HitBrick(explosive, false);

        Assert.All(neighbours, brick => Assert.False(brick.Enabled));
        // The burst is queued for drawing by the next Tick, with particle textures.
        Fresh.Ticks(game, 1);
        Assert.Contains(game.DrawQueue.LastSpriteQueue, call => call.Texture2D.UnityTexture.name.StartsWith("particle"));
    }
}
