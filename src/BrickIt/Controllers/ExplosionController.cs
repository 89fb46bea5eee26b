/*
 * Keeps a pool of particle bursts and starts one at the centre of each broken brick, with a colour
 * range chosen by the brick's type. It passes update and draw calls on to every burst in the pool.
 * No entry is ever removed: a burst whose BEnabled is false is reused by the next spawn, so the
 * list grows only when every burst is still live. GamePage calls Update from its fixed step and
 * Draw from its per-tick draw, which also hands on the game's pause flag.
 */
using System.Collections.Generic;
using System.Linq;
using BrickIt.Actors;
using BrickIt.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BrickIt.Controllers
{
    public class ExplosionController
    {
        /// <summary>
        /// Length of each of the seven arrays given to a newly created burst.
        /// </summary>
        private const int Particles = 6;

        private readonly GamePage _game;
        /// <summary>
        /// Only ever grows; finished bursts stay here and are picked up again by
        /// SpawnExplosionForBrickType.
        /// </summary>
        private readonly List<ParticleExplosionController> _explosions = new List<ParticleExplosionController>();

        public ExplosionController(GamePage game)
        {
            _game = game;
        }

        /// <summary>
        /// Reuses a finished burst, or adds one when all are live.
        /// </summary>
        public void SpawnExplosionForBrickType(Brick brick)
        {
            // Takes the first finished burst in list order; on an empty list, or when every burst
            // is live, this is null and a new one is made.
            var explosion = _explosions.FirstOrDefault(e => !e.BEnabled);
            if (explosion == null)
            {
                explosion = new ParticleExplosionController(new Vector2[Particles], new Vector2[Particles], new float[Particles],
                    new float[Particles], new float[Particles], new float[Particles], new float[Particles]);
                _explosions.Add(explosion);
            }

            // Colour ranges in hundredths: red min/max, green min/max, blue min/max.
            int[] rgb;
            // Brick types without a case of their own get the grey range below.
            switch (brick.Type)
            {
                case BrickType.Red:
                    rgb = new[] { 80, 100, 0, 20, 0, 20 };
                    break;
                case BrickType.Yellow:
                    rgb = new[] { 85, 100, 80, 100, 0, 20 };
                    break;
                case BrickType.Blue:
                    rgb = new[] { 0, 20, 20, 50, 80, 100 };
                    break;
                case BrickType.Purple:
                    rgb = new[] { 60, 80, 0, 20, 70, 100 };
                    break;
                case BrickType.GreenLight:
                    rgb = new[] { 40, 60, 85, 100, 30, 50 };
                    break;
                case BrickType.GreenDark:
                    rgb = new[] { 0, 20, 50, 70, 0, 20 };
                    break;
                case BrickType.LightRed:
                    rgb = new[] { 90, 100, 40, 60, 40, 60 };
                    break;
                case BrickType.Explosive:
                    rgb = new[] { 90, 100, 40, 80, 0, 10 };
                    break;
                default:
                    // Hard, Metal, Invisible: greys.
                    rgb = new[] { 60, 90, 60, 90, 60, 90 };
                    break;
            }

            // Brick's centre; for example, a 34 by 17 brick at (68, 97) gives (85, 105.5).
            var centre = brick.Position + new Vector2(brick.Width / 2f, brick.Height / 2f);
            // Next's upper bound is exclusive, so any index of ParticleTex can be drawn.
            var texture = Texture2DController.ParticleTex[_game.RandomClass.Next(0, Texture2DController.ParticleTex.Length)];
            // The six colour bounds go in array order (red, green, blue, each min then max), and
            // each burst gets its own random seed.
            explosion.LoadParticleExplosionController(centre, rgb[0], rgb[1], rgb[2], rgb[3], rgb[4], rgb[5],
                1f, .98f, 1f, GamePage.BaseScreenSize, _game.RandomClass.Next(), texture);
        }

        public void Update()
        {
            foreach (var explosion in _explosions)
            {
                // Every burst gets the call, finished or not.
                explosion.Update();
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (var explosion in _explosions)
            {
                explosion.Draw(spriteBatch, _game.GamePaused);
            }
        }
    }
}
