/*
 * Gives the paddle a timed fire power. EnableFire starts a countdown of 600 steps, and while it
 * runs Shoot, called on every touch from GamePage.TouchPressed, adds two shots. Update counts
 * down, moves each enabled shot and tests it against the bricks; a shot that meets an enabled
 * brick is disabled and passed to GamePage.HitBrick without force. RemoveShots disables every shot
 * and ends the power at once.
 */
using BrickIt.Actors;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BrickIt.Controllers
{
    public class FireShootController
    {
        // Update runs once per 1/60 s step, so 600 steps keep fire on for 10 seconds.
        private const int FireSteps = 600;
        private const float ShotSpeed = 8f;

        private readonly GamePage _game;
        private int _fireStepsLeft;

        public FireShootController(GamePage game)
        {
            _game = game;
        }

        public void EnableFire()
        {
            // Picking up fire again restarts the full 600 steps rather than adding to what is
            // left.
            _fireStepsLeft = FireSteps;
        }

        /// <summary>
        /// Fires one shot from each end of the paddle; does nothing while fire is off.
        /// </summary>
        public void Shoot()
        {
            if (_fireStepsLeft <= 0)
                return;

            var paddle = _game.Paddle;
            float paddleWidth = _game.PaddleRect.Width;
            // Sets the shot's bottom edge on the paddle's top edge.
            float y = paddle.Position.Y - Texture2DController.ShootFire.Height;

            ObjectManager.AddFire(new Vector2(paddle.Position.X, y), ShotSpeed);
            // The right shot's right edge meets the paddle's right edge: paddle x 400, width 100
            // and shot width 10 place it at 490.
            ObjectManager.AddFire(new Vector2(paddle.Position.X + paddleWidth - Texture2DController.ShootFire.Width, y), ShotSpeed);
        }

        public void Update()
        {
            // Counts down only to zero; shots already fired keep flying after the power ends.
            if (_fireStepsLeft > 0)
                _fireStepsLeft--;

            foreach (var shot in ObjectManager.GetFires())
            {
                if (shot.Enabled)
                {
                    shot.Update();
                    CheckShotCollision(shot);
                }
            }
        }

        private void CheckShotCollision(ShootFire shot)
        {
            var shotSize = new Vector2(Texture2DController.ShootFire.Width, Texture2DController.ShootFire.Height);
            // Only the first enabled brick found is hit, so a shot breaks at most one brick.
            foreach (var brick in _game.Mylevel.Bricks)
            {
                if (brick.Enabled && GamePage.Overlaps(shot.Position, shotSize, brick.Position, brick.Width, brick.Height))
                {
                    shot.Enabled = false;
                    _game.HitBrick(brick, false);
                    return;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (var shot in ObjectManager.GetFires())
            {
                shot.Draw(spriteBatch);
            }
        }

        public void RemoveShots()
        {
            foreach (var shot in ObjectManager.GetFires())
            {
                shot.Enabled = false;
            }
            _fireStepsLeft = 0;
        }
    }
}
