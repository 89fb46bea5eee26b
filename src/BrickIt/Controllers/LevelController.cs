/*
 * Holds the bricks of one level. AddBrick places each brick at its tile's pixel location in a
 * staging list, and LoadBricksToArrayAndSetBricksLeft then copies that list into the Bricks array
 * and sets the counters. BricksWithinOneRange finds the enabled bricks around a given brick for
 * explosions. Columns and rows come from the screen size divided by the brick size.
 */
using System.Collections.Generic;
using System.Linq;
using BrickIt.Actors;
using BrickIt.Controllers;
using BrickIt.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BrickIt.Controllers
{
    public class LevelController
    {
        /// <summary>
        /// Counts slots that are null, empty, disabled, invisible or metal, so it starts above zero
        /// when a level contains such bricks.
        /// </summary>
        public int BricksDestroyed;
        /// <summary>
        /// Total number of slots in Bricks, including unbreakable types.
        /// </summary>
        public int BrickCount;
        public Point BrickSize;
        public List<Brick> TempBricks;
        public Brick[] Bricks;
        private int Cols;
        private readonly GamePage _myGame;
        private int Rows;

        public LevelController(Point brickSize, GamePage game)
        {
            TempBricks = new List<Brick>();
            BrickSize = brickSize;
            _myGame = game;
            // Integer division counts whole tiles only; e.g. an 800-pixel width with 64-pixel
            // bricks gives 12 columns.
            Cols = _myGame.ScreenSize.X / BrickSize.X;
            Rows = _myGame.ScreenSize.Y / BrickSize.Y;
        }

        /// <summary>
        /// Must run after all AddBrick calls. TempBricks is not cleared here, so bricks added later
        /// are kept for the next load.
        /// </summary>
        public void LoadBricksToArrayAndSetBricksLeft()
        {
            // Copy list to array
            Bricks = new Brick[TempBricks.Count];

            for (var i = 0; i < TempBricks.Count; i++)
            {
                Bricks[i] = TempBricks[i];
            }

            // Count breakable bricks
            SetBricksDestroyed();
            BrickCount = Bricks.Count();
        }

        /// <summary>
        /// Recounts from scratch on each call. Bricks must already be loaded, or LINQ's Count
        /// throws on the null array.
        /// </summary>
        public void SetBricksDestroyed()
        {
            BricksDestroyed =
                Bricks.Count(
                    t =>
                        t == null || t.Type == BrickType.Empty || !t.Enabled || t.Type == BrickType.Invisible ||
                        t.Type == BrickType.Metal);
        }

        public void AddBrick(int brickID, int brickType)
        {
            // The page turns brickID into a pixel location using the brick size.
            var location = _myGame.GetTileLocation(brickID, new Vector2(BrickSize.X, BrickSize.Y));
            TempBricks.Add(new Brick(location, (BrickType) brickType, _myGame));
        }

        public void Draw(SpriteBatch spriteBatch)
        {
        }

        /// <summary>
        /// Returns the enabled bricks in the eight cells around check, matched by exact position
        /// equality using each candidate's own width and height. The check brick itself matches no
        /// offset and is never returned.
        /// </summary>
        public List<Brick> BricksWithinOneRange(Brick check)
        {
            var bricksToCheck = new List<Brick>();

            foreach(var brick in Bricks.Where(brick => brick.Enabled))
            {
                if (check.Position.X - brick.Width == brick.Position.X && check.Position.Y == brick.Position.Y)
                {
                    bricksToCheck.Add(brick);
                }
                else if (check.Position.X + brick.Width == brick.Position.X && check.Position.Y == brick.Position.Y)
                {
                    bricksToCheck.Add(brick);
                }
                else if (check.Position.Y + brick.Height == brick.Position.Y && check.Position.X == brick.Position.X)
                {
                    bricksToCheck.Add(brick);
                }
                else if (check.Position.Y - brick.Height == brick.Position.Y && check.Position.X == brick.Position.X)
                {
                    bricksToCheck.Add(brick);
                }
                else if (check.Position.Y - brick.Height == brick.Position.Y &&
                         check.Position.X - brick.Width == brick.Position.X)
                {
                    bricksToCheck.Add(brick);
                }
                else if (check.Position.Y - brick.Height == brick.Position.Y &&
                         check.Position.X + brick.Width == brick.Position.X)
                {
                    bricksToCheck.Add(brick);
                }
                else if (check.Position.Y + brick.Height == brick.Position.Y &&
                         check.Position.X - brick.Width == brick.Position.X)
                {
                    bricksToCheck.Add(brick);
                }
                else if (check.Position.Y + brick.Height == brick.Position.Y &&
                         check.Position.X + brick.Width == brick.Position.X)
                {
                    bricksToCheck.Add(brick);
                }
            }

            return bricksToCheck;
        }
    }
}
