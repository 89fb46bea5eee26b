/*
 * Runs one game of brick breaking: the constructor loads content and the board list once, and
 * Begin then starts the stored board with a fresh paddle and player record. Tick adds real time
 * and runs Step in fixed steps of 1/60 s. Each step moves the paddle, moves each ball one axis at
 * a time against walls, bricks and paddle, and updates items, diamonds, shots and bursts. Every
 * Tick also draws, even while paused. A broken brick goes through HitBrick into scoring, spawns
 * and CheckEndGame, which loads the next board once all bricks are down. A life is lost when no
 * enabled ball is left. Begin must run before Tick, since it sets up Paddle and Mylevel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BrickIt;
using BrickIt.Actors;
using BrickIt.Controllers;
using BrickIt.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BrickIt
{
    /// <summary>
    /// The game of the Game scene: one board after another, advanced in fixed steps of 1/60 s and
    /// drawn into DrawQueue on every Tick.
    /// </summary>
    public class GamePage
    {
        /// <summary>
        /// ScreenSize starts as this and ExplosionController hands it to each burst.
        /// </summary>
        public static Point BaseScreenSize = new Point(1020, 768);

        private const float StepTime = 1f / 60;
        // Keeps the lives row, drawn at y 50, clear of the bricks.
        private const int TopMargin = 80;
        /// <summary>
        /// Negative Y is upward: a Y position below 0 is the top wall.
        /// </summary>
        private static readonly Vector2 LaunchVelocity = new Vector2(0, -8);

        public Point ScreenSize = BaseScreenSize;
        public Random RandomClass = new Random();
        public DrawQueue DrawQueue = new DrawQueue();
        public LevelController Mylevel;
        public PlayerInfo PlayerInfo;
        public Paddle Paddle;
        public SoundEffect ItemPowerup;
        public FireShootController FireShootController;
        public ExplosionController ExplosionController;
        public bool GamePaused;
        public bool GameOver;

        private readonly List<Levels> _levels;
        private readonly SpriteBatch _spriteBatch;
        private int _currentLevel;
        /// <summary>
        /// Carried time not yet used by a step, kept across Ticks.
        /// </summary>
        private float _elapsed;

        public GamePage()
        {
            var content = new ContentManager();
            Texture2DController.LoadContent(content);
            AnimateTextureController.LoadContent(content);
            ItemPowerup = content.Load<SoundEffect>("sounds\\powerup");

            var loadController = new LoadController();
            loadController.InitializeLevels();
            _levels = loadController.GetLevels();

            _spriteBatch = new SpriteBatch(DrawQueue);
            FireShootController = new FireShootController(this);
            ExplosionController = new ExplosionController(this);
        }

        /// <summary>
        /// Starts the board whose zero-based index Mediator stored as "CurrentLevel".
        /// </summary>
        public void Begin()
        {
            // Falls back to the first board when nothing is stored.
            _currentLevel = UnityEngine.PlayerPrefs.GetInt("CurrentLevel", 0);
            Paddle = new Paddle(this);
            // New for each Begin, so score and lives never carry over from an earlier game.
            PlayerInfo = new PlayerInfo(3);
            LoadLevel();
        }

        private void LoadLevel()
        {
            // Bricks are 34 by 17, as Brick's Width and Height.
            Mylevel = new LevelController(new Point(34, 17), this);
            // Each entry's index is the brick id that GetTileLocation turns into a place, and its
            // text is converted to the brick's number.
            string[] layer = _levels[_currentLevel].Layer;
            for (int i = 0; i < layer.Length; i++)
            {
                Mylevel.AddBrick(i, Convert.ToInt32(layer[i]));
            }
            // Runs once, after every brick of the layer is added.
            Mylevel.LoadBricksToArrayAndSetBricksLeft();
            SpawnBall();
        }

        public Vector2 GetTileLocation(int brickID, Vector2 size)
        {
            // Columns come from integer division: 1020 / 34 gives 30. Brick 45 then lands at
            // column 15, row 1, which is (510, 97) with the 80 px margin.
            int columns = ScreenSize.X / (int)size.X;
            return new Vector2(brickID % columns * size.X, TopMargin + brickID / columns * size.Y);
        }

        internal Rectangle PaddleRect
        {
            // Width and height of the current paddle size, used for both collisions and drawing.
            get { return Texture2DController.PaddleTex[(int)Paddle.Size].SourceRect; }
        }

        private void SpawnBall()
        {
            Ball ball = ObjectManager.AddBall();
            // Placed at zero and then moved onto the paddle by RestOnPaddle.
            ball.Spawn(Vector2.Zero, false, new Vector2(Texture2DController.BallTex[0].Width, Texture2DController.BallTex[0].Height));
            RestOnPaddle(ball);
        }

        private void RestOnPaddle(Ball ball)
        {
            // Centres the ball over the paddle: a 100 px paddle at 460 with a 16 px ball puts it
            // at 502.
            ball.Position.X = Paddle.Position.X + (PaddleRect.Width - ball.Size.X) / 2;
            ball.Position.Y = Paddle.Position.Y - ball.Size.Y;
        }

        public void Tick(float elapsed)
        {
            // While paused or over, no time is banked, so resuming does not set off a burst of
            // catch-up steps.
            if (!GamePaused && !GameOver)
            {
                _elapsed += elapsed;
                // For example, 0.04 s plus nothing carried runs two steps and keeps about 0.0067
                // s. The GameOver check stops the rest of the steps once the last life is gone.
                while (_elapsed >= StepTime && !GameOver)
                {
                    _elapsed -= StepTime;
                    Step();
                }
            }
            Draw();
        }

        private void Step()
        {
            Paddle.Update();
            foreach (Ball ball in ObjectManager.GetBalls())
            {
                if (ball.Enabled && !ball.Launched)
                    RestOnPaddle(ball);
                else if (ball.Enabled)
                    MoveBall(ball);
            }
            // Runs once per loss, because CheckForGameOver either spawns a new ball or ends the
            // game.
            if (!ObjectManager.GetBalls().Any(ball => ball.Enabled))
                CheckForGameOver();

            ItemController.Update(ScreenSize.Y, this);
            DiamondController.Update(this);
            FireShootController.Update();
            ExplosionController.Update();
        }

        /// <summary>
        /// Moves the ball one axis at a time, so a bounce knows its side. A bounce off a wall or
        /// a brick takes back that axis' move; a Firey ball goes on through bricks.
        /// </summary>
        private void MoveBall(Ball ball)
        {
            ball.Position.X += ball.Velocity.X;
            bool wall = ball.Position.X < 0 || ball.Position.X + ball.Size.X > ScreenSize.X;
            if (wall || BallHitsBrick(ball))
            {
                // A Solid ball is put back; a Firey ball keeps its move and goes on through the
                // brick.
                if (wall || ball.State == State.Solid)
                    ball.Position.X -= ball.Velocity.X;
                ball.Bump(0, 0, wall);
            }
            // A cleared board has put a new ball on the paddle.
            if (!ball.Launched)
                return;

            ball.Position.Y += ball.Velocity.Y;
            // Only the top is a wall on this axis; the bottom lets the ball fall out.
            wall = ball.Position.Y < 0;
            if (wall || BallHitsBrick(ball))
            {
                if (wall || ball.State == State.Solid)
                    ball.Position.Y -= ball.Velocity.Y;
                ball.Bump(1, 0, wall);
            }
            else if (ball.Velocity.Y > 0 && Overlaps(ball.Position, ball.Size, Paddle.Position, PaddleRect.Width, PaddleRect.Height))
            {
                ball.Position.Y = Paddle.Position.Y - ball.Size.Y;
                // Ball centre minus paddle centre: a ball centred at 530 over a 100 px paddle at
                // 460 gives 20, to the right of centre.
                float distance = ball.Position.X + ball.Size.X / 2 - (Paddle.Position.X + PaddleRect.Width / 2f);
                ball.Bump(1, distance, true);
            }
            else if (ball.Position.Y > ScreenSize.Y)
            {
                // Leaves the ball disabled; Step then sees no enabled ball and takes a life.
                ball.Destroy();
            }
        }

        private bool BallHitsBrick(Ball ball)
        {
            // Only the first enabled brick found is hit, so one axis move breaks at most one brick
            // here.
            foreach (Brick brick in Mylevel.Bricks)
            {
                if (brick.Enabled && Overlaps(ball.Position, ball.Size, brick.Position, brick.Width, brick.Height))
                {
                    HitBrick(brick, ball.State == State.Firey);
                    return true;
                }
            }
            return false;
        }

        internal static bool Overlaps(Vector2 position, Vector2 size, Vector2 otherPosition, float otherWidth, float otherHeight)
        {
            // The inequalities are strict, so boxes that only touch do not overlap: a 10 px ball
            // at x 0 against a brick at x 10 gives 10 > 10, false.
            return position.X < otherPosition.X + otherWidth && position.X + size.X > otherPosition.X &&
                   position.Y < otherPosition.Y + otherHeight && position.Y + size.Y > otherPosition.Y;
        }

        /// <summary>
        /// A ball or a shot meets a brick: what ItemController.HandleExplosiveBrick does for each
        /// of its bricks follows, unless a Metal brick stood the hit.
        /// </summary>
        public void HitBrick(Brick brick, bool force)
        {
            // Runs before the Metal check, so it is the brick's state after this hit that decides.
            BrickHit(brick, force);
            if (brick.Metal && brick.Enabled)
                return;

            ExplosionController.SpawnExplosionForBrickType(brick);
            ItemController.CheckItemSpawnTime(brick.Position, this);
            DiamondController.CheckDiamondSpawn(brick.Position, false);
            // Every brick that gives way is worth 50 points.
            PlayerInfo.Score += 50;
            if (brick.Type == BrickType.Explosive)
                ItemController.HandleExplosiveBrick(brick, this, true);
            // Runs last, so the counts include any bricks the explosion took.
            CheckEndGame();
        }

        public void BrickHit(Brick brick, bool force)
        {
            brick.Touched(force);
            // Recounts destroyed bricks after every touch, so the count stays correct even when no
            // end check follows.
            Mylevel.SetBricksDestroyed();
        }

        public void CheckEndGame()
        {
            Mylevel.SetBricksDestroyed();
            // Uses >= rather than ==, so the board still clears if the count overshoots.
            if (Mylevel.BricksDestroyed >= Mylevel.BrickCount)
                ClearLevel();
        }

        /// <summary>
        /// Counts a win toward the next board (entry n opens board n + 1) and goes on with the next
        /// board in settings.txt, keeping score and lives.
        /// </summary>
        public void ClearLevel()
        {
            LevelsCompletedController.SetCompleted(_currentLevel + 1);
            // After the last board, play wraps back to the first.
            _currentLevel = (_currentLevel + 1) % _levels.Count;
            // Everything is cleared before LoadLevel, because LoadLevel spawns the new ball and
            // RemoveBalls would destroy it if it ran afterwards.
            RemoveBalls();
            RemoveItemsAndDiamonds();
            FireShootController.RemoveShots();
            ItemController.ResetBrickHits();
            LoadLevel();
        }

        /// <summary>
        /// Takes a life once no ball is left; after the last, the game is over and its score is
        /// stored for Highscore.
        /// </summary>
        public void CheckForGameOver()
        {
            // The life is counted first, so LivesLeft already reflects this loss.
            PlayerInfo.LivesUsed++;
            if (PlayerInfo.LivesLeft() > 0)
            {
                Paddle.ResetPaddleOnDeath();
                SpawnBall();
            }
            else
            {
                GameOver = true;
                // Save writes the stored score out at once instead of waiting for Unity to do it.
                UnityEngine.PlayerPrefs.SetFloat("Score", PlayerInfo.Score);
                UnityEngine.PlayerPrefs.Save();
                AdsController.EnableAds();
            }
        }

        public void RemoveBalls()
        {
            foreach (Ball ball in ObjectManager.GetBalls())
            {
                ball.Destroy();
            }
        }

        public void RemoveItemsAndDiamonds()
        {
            ItemController.RemoveItems();
            DiamondController.RemoveDiamonds();
        }

        /// <summary>
        /// Applies Step's rule for resting balls outside a step, so they stay on the paddle between
        /// steps.
        /// </summary>
        public void CheckBallPositions()
        {
            foreach (Ball ball in ObjectManager.GetBalls())
            {
                if (ball.Enabled && !ball.Launched)
                    RestOnPaddle(ball);
            }
        }

        /// <summary>
        /// pos is a Unity screen position (pixels, origin bottom-left); only its x steers.
        /// </summary>
        public void TouchPressed(UnityEngine.Vector2 pos)
        {
            if (GamePaused || GameOver)
                return;

            // Maps screen pixels to game units: on a 2040 px wide screen, pos.x 1020 gives 510.
            float x = pos.x * ScreenSize.X / UnityEngine.Screen.width;
            // Paddle.Update keeps .85 of the speed each step, so a start of d * .15 / .85 glides d.
            float speed = (x - (Paddle.Position.X + PaddleRect.Width / 2f)) * .15f / .85f;
            // Clamped to ±MaxVelocity.X whatever the distance.
            Paddle.Velocity.X = Math.Max(-Paddle.MaxVelocity.X, Math.Min(Paddle.MaxVelocity.X, speed));

            // The same touch launches every ball resting on the paddle.
            foreach (Ball ball in ObjectManager.GetBalls())
            {
                if (ball.Enabled && !ball.Launched)
                    ball.Launch(LaunchVelocity);
            }
            // Called on every touch; the tests show that no shots appear until EnableFire.
            FireShootController.Shoot();
        }

        public void PauseGame()
        {
            GamePaused = true;
        }

        public void Continue()
        {
            GamePaused = false;
        }

        private void Draw()
        {
            Paddle.Draw(_spriteBatch, Texture2DController.PaddleTex[(int)Paddle.Size], PaddleRect, PaddleRect);
            foreach (Ball ball in ObjectManager.GetBalls())
            {
                // Index 1 of BallTex is the Firey look, and index 0 is used for any other state.
                ball.Draw(Texture2DController.BallTex[ball.State == State.Firey ? 1 : 0], null, _spriteBatch, _spriteBatch);
            }
            ItemController.Draw(_spriteBatch);
            DiamondController.Draw(_spriteBatch);
            FireShootController.Draw(_spriteBatch);
            ExplosionController.Draw(_spriteBatch);
            HudOverlayController.DrawHUD(_spriteBatch, this);
        }
    }
}
