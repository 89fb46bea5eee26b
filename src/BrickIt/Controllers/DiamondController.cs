/*
 * Spawns, moves, collects and clears the falling diamonds that ObjectManager holds.
 * GamePage.HitBrick asks CheckDiamondSpawn for a chance drop, GamePage.Step calls Update to move
 * each enabled diamond and test it against the paddle, and Draw renders them. RemoveDiamonds
 * disables all of them when a board is cleared.
 */
using System;
using BrickIt.Actors;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BrickIt.Controllers
{
    internal static class DiamondController
    {
        /// <summary>
        /// Made on the first spawn check, seeded from hundredths of a second since startup.
        /// </summary>
        private static System.Random Random;

        /// <summary>
        /// One hit in ten drops a diamond, one in twenty inside an explosion chain.
        /// </summary>
        public static void CheckDiamondSpawn (Vector2 position, bool explosion)
        {
            if (Random == null)
                Random = new System.Random(Convert.ToInt32(100 * UnityEngine.Time.realtimeSinceStartup));

            // Next(0, 20) yields 0 to 19, so exactly one value in twenty spawns.
            if (Random.Next(0, explosion ? 20 : 10) == 0)
            {
                // Next(15, 40) yields 15 to 39, giving a drop speed of 1.5 to 3.9; the type is 0
                // to 3.
                float dropSpeed = Random.Next(15, 40) * 0.1f;
                ObjectManager.AddDiamond(position, Random.Next(0, 4), dropSpeed);
            }
        }

        public static void Update (GamePage game)
        {
            foreach (var diamond in ObjectManager.GetDiamonds())
            {
                if (diamond.Enabled)
                {
                    diamond.Update(game.ScreenSize.Y);
                    CheckDiamondCollision(diamond, game);
                }
            }
        }

        private static void CheckDiamondCollision (Diamond diamond, GamePage game)
        {
            var type = (int) diamond.Type;
            // The hit box is the size of the diamond's own texture.
            var size = new Vector2(Texture2DController.Diamonds[type].Width, Texture2DController.Diamonds[type].Height);
            if (diamond.Enabled &&
                game.Paddle != null &&
                GamePage.Overlaps(diamond.Position, size, game.Paddle.Position, game.PaddleRect.Width, game.PaddleRect.Height))
            {
                diamond.Enabled = false;
                // Type 0 is worth 100 points and type 3 is worth 400; disabling the diamond first
                // keeps it from scoring twice.
                game.PlayerInfo.Score += (uint) ((type + 1) * 100);
            }
        }

        public static void Draw (SpriteBatch spriteBatch)
        {
            foreach (var diamond in ObjectManager.GetDiamonds())
            {
                diamond.Draw(spriteBatch);
            }
        }

        public static void RemoveDiamonds ()
        {
            foreach (var diamond in ObjectManager.GetDiamonds())
            {
                diamond.Enabled = false;
            }
        }
    }
}
