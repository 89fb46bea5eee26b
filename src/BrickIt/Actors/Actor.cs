/*
 * Holds the game's actors, which all share Actor's Position, Velocity and Enabled flag. Falling
 * pickups and shots add Velocity to Position on each Update and switch Enabled off once they leave
 * the screen. Brick and Paddle keep a GamePage for its random generator and screen size, and
 * Paddle calls GamePage.CheckBallPositions after each width change. Ball's fire effect counts
 * seconds down on a System.Timers.Timer, whose ticks arrive apart from the game loop.
 */
using System;
using System.Timers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BrickIt.Controllers;
using BrickIt.Model;

namespace BrickIt.Actors
{
    public class Actor
    {
        public Vector2 Position;
        public Vector2 Velocity;

        public bool Enabled;
    }

    public class Ball : Actor
    {
        public Vector2 Size;
        public State State;
        public bool PaddleCollision;
        public bool Launched;

        /// <summary>
        /// Seconds left in the fiery state; EffectTimerOnTick lowers it by one each tick.
        /// </summary>
        public int EffectTime = 0;
        public Timer effectTimer;        

        /// <summary>
        /// Runs on the timer's thread once a second and reverts the ball to Solid when the count
        /// reaches zero or below. After MakeBallFirey(3) the ticks leave 2, 1 and then 0, so the
        /// third tick calls StopEffect.
        /// </summary>
        private void EffectTimerOnTick(object sender, System.EventArgs eArgs)
        {
            EffectTime--;
            if (EffectTime <= 0)
            {
                StopEffect();
            }
        }

        /// <summary>
        /// Velocity, State and Enabled are left as they were, so callers set them separately.
        /// </summary>
        public void Spawn(Vector2 location, bool launched, Vector2 ballSize)
        {
            Position = location;

            Launched = launched;
            Size = ballSize;
            
            PaddleCollision = true;
        }

        public void Launch(Vector2 newVelocity)
        {
            Velocity = newVelocity;
            Launched = true;
        }

        /// <summary>
        /// Only a Solid ball bounces unless forceBump is set, so ordinary calls leave a Firey
        /// ball's course alone. Direction 0 reverses X. Direction 1 reverses Y and, for a non-zero
        /// distance, replaces X with distance times 0.35, so 20 gives 7. Any other direction
        /// changes nothing.
        /// </summary>
        public void Bump(int direction, float distance, bool forceBump)
        {
            if (State == State.Solid || forceBump)
            {
                if (direction == 0)
                {
                    Velocity.X *= -1;
                }

                else if (direction == 1)
                {
                    if (distance != 0)
                        Velocity.X = distance * .35f;
                    Velocity.Y *= -1;
                }
            }
        }

        public void Draw(Texture2D ballTex, Texture2D trailTex, SpriteBatch spriteBatch, SpriteBatch overlayBatch)
        {
            if( Enabled )
                spriteBatch.Draw(ballTex, Position, Color.White);
        }


        public void SetState(State newState)
        {
            State = newState;
        }

        /// <summary>
        /// A running effect timer keeps ticking. Its next tick finds EffectTime below one and calls
        /// StopEffect, which puts State back to Solid.
        /// </summary>
        public void Destroy()
        {
            EffectTime = 0;
            Enabled = false;
            Launched = false;
            Position.X = 0;
            Position.Y = 0;
        } // Destroy

        /// <summary>
        /// Special effects for countdown timer.
        /// </summary>
        /// <param name="seconds">Seconds to keep special effect on for.</param>
		public void MakeBallFirey(int seconds)
        {
            State = State.Firey;
            EffectTime = seconds;
            // A running countdown is stopped first, so a second power-up does not add a timer.
            if (effectTimer != null)
            {
                effectTimer.Stop();
            }
            // A 1000 ms interval makes EffectTime a count of whole seconds.
            effectTimer = new Timer(1000);
            effectTimer.Elapsed += new System.Timers.ElapsedEventHandler(EffectTimerOnTick);
            effectTimer.Start();
        }

        /// <summary>
        /// Stops the timer but keeps the object, and returns to Solid whatever the count.
        /// </summary>
        private void StopEffect()
        {
            if (effectTimer != null)
            {
                effectTimer.Stop();
            }
            State = State.Solid;
        }
    } // Ball

    public class Brick : Actor
    {
        /// <summary>
        /// Matches the 34 by 17 frames of the animated explosive bricks.
        /// </summary>
        public int Height = 17;
        public int Width = 34;
        
        public Rectangle SourceRect;
        /// <summary>
        /// Set only in the constructor, so a later SetType(Metal) leaves it false and Touched still
        /// disables that brick.
        /// </summary>
        public readonly bool Metal;
        public bool Invisible;

        public BrickType Type;
        public int TypeAsInt;

        public AnimatedSpriteController _animatedSprite;

		private readonly GamePage _gamePage;

        /// <summary>
        /// A type whose numeric value is 0 leaves the brick disabled. _gamePage is assigned before
        /// SetType because an Explosive brick draws a random index from it.
        /// </summary>
        public Brick(Vector2 spawnLocation, BrickType brickType, GamePage gamePage)
        {
            if (Convert.ToInt32(brickType) != 0)
                Enabled = true;

            switch (brickType)
            {
                case BrickType.Metal:
                    Metal = true;
                    break;
                case BrickType.Invisible:
                    Invisible = true;
                    break;
            }

            _gamePage = gamePage;

            Position = spawnLocation;
            SetType(brickType);

            SourceRect = new Rectangle(0, 0, 40, 20);
        }

        /// <summary>
        /// For Explosive, Next's exclusive upper bound gives an index from 0 to 6 with seven
        /// variants. Bricks that get the same index share one controller and show the same frame.
        /// Other types keep any earlier _animatedSprite.
        /// </summary>
        public void SetType(BrickType newType)
        {
            Type = newType;
            if (Convert.ToInt32(newType) != 0)
            {
                switch (Type)
                {
                    case BrickType.Explosive:
                        int randomExplosive = _gamePage.RandomClass.Next(0, AnimateTextureController.AnimatedBricks.Length);
                        _animatedSprite = AnimateTextureController.AnimatedBricks[randomExplosive];
                        break;
                }
            }

            TypeAsInt = Convert.ToInt32(newType);
        } // SetType


        /// <summary>
        /// Reads Type, while Touched reads the Invisible flag. So a revealed invisible brick still
        /// counts as not destroyable.
        /// </summary>
        public bool IsDestroyableBrick()
        {
            if (Type == BrickType.Invisible)
                return false;

            if (Type == BrickType.Metal)
                return false;

            return true;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
        } // Draw

        /// <summary>
        /// A forced touch disables any brick, metal included. Otherwise the first match applies.
        /// Hard becomes Red and stays enabled, so it needs a second touch. A hidden brick only
        /// loses its Invisible flag. A non-metal brick is disabled.
        /// </summary>
        public void Touched(bool bforceDestroy)
        {
            if (bforceDestroy)
            {
                Enabled = false;
                return;
            }

            if (Type == BrickType.Hard)
            {
                SetType(BrickType.Red);
            }
            else if (Invisible)
            {
                Invisible = false;
            }
            else if (Metal == false)
            {
                Enabled = false;
            }
        } // Touched
    } // Brick

    public class Diamond : Actor
    {
        public DiamondType Type;

        private Texture2D _texture2D;

        public Diamond()
        {
            Enabled = false;
        }

        /// <summary>
        /// Only Velocity.Y is written, so any earlier X velocity is kept.
        /// </summary>
        public void SetDiamond(Vector2 location, int type, float dropSpeed)
        {
            Position = location;
            SetType(type);
            Velocity.Y = dropSpeed;
            Enabled = true;
        }

        /// <summary>
        /// Ids 0 to 3 map to colours, and any other id keeps the previous Type. The texture is
        /// taken from Diamonds at Type's numeric value.
        /// </summary>
        private void SetType(int typeId)
        {
            switch (typeId)
            {
                case 0:
                    Type = DiamondType.Pink;
                    break;
                case 1:
                    Type = DiamondType.Red;
                    break;
                case 2:
                    Type = DiamondType.Green;
                    break;
                case 3:
                    Type = DiamondType.Blue;
                    break;
            }
            _texture2D = Texture2DController.Diamonds[Convert.ToInt32(Type)];
        }

        /// <summary>
        /// Switches off once Position.Y passes screenHeight.
        /// </summary>
        public void Update(int screenHeight)
        {
            if (Enabled)
            {
                Position = Vector2.Add(Position, Velocity);

                if (Position.Y > screenHeight)
                    Enabled = false;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (Enabled)
            {
                spriteBatch.Draw(_texture2D, Position, Color.White);
            }
        }
    } // Diamond

    public class Item : Actor
    {
        public ItemType Type;

        public Item()
        {
            Enabled = false;
        }

        /// <summary>
        /// Same reuse pattern as SetDiamond, but the texture comes from the caller at Draw.
        /// </summary>
        public void SetItem(Vector2 location, int itemType, float dropSpeed)
        {
            Position = location;
            SetType(itemType);
            Velocity.Y = dropSpeed;
            Enabled = true;
        }

        /// <summary>
        /// Ids 0 to 12 map to item kinds; any other id leaves Type unchanged.
        /// </summary>
        private void SetType(int typeID)
        {
            switch (typeID)
            {
                case 0:
                    Type = ItemType.SplitBall;
                    break;
                case 1:
                    Type = ItemType.Expand;
                    break;
                case 2:
                    Type = ItemType.Shrink;
                    break;
                case 3:
                    Type = ItemType.SpawnMultipleBalls;
                    break;
                case 4:
                    Type = ItemType.KillSelf;
                    break;
                case 5:
                    Type = ItemType.FastBall;
                    break;
                case 6:
                    Type = ItemType.MiniPaddle;
                    break;
                case 7:
                    Type = ItemType.ExtraLife;
                    break;
                case 8:
                    Type = ItemType.NextLevel;
                    break;
                case 9:
                    Type = ItemType.SlowBall;
                    break;
                case 10:
                    Type = ItemType.ShootFire;
                    break;
                case 11:
                    Type = ItemType.FireBall;
                    break;
                case 12:
                    Type = ItemType.BlowUpBricks;
                    break;
            }
        }

        public void Update(int screenHeight)
        {
            if (Enabled)
            {
                Position = Vector2.Add(Position, Velocity);

                if (Position.Y > screenHeight)
                    Enabled = false;
            }
        }

        public void Draw(Texture2D texture, SpriteBatch spriteBatch)
        {
            if (Enabled)
            {
                spriteBatch.Draw(texture, Position, Color.White);
            }
        }
    }

    public class MovingText : Actor
    {
        private readonly string _textString;
        /// <summary>
        /// Shrunk by 4% before each step. The steps 14.4, 13.82 and so on add up to under 360, so
        /// the fade starts only when distance is under 360. A distance of 0 or less fades at once.
        /// </summary>
        private float _move = 15;
        private Vector4 _colorVector;
        public readonly Textfont Font;
        private Vector2 _target;

        public MovingText(string text, Vector3 rgb, Vector2 spawnLoc, float distance, Textfont myFont)
        {
            Position = spawnLoc;
            Font = (myFont == Textfont.Menu) ? Textfont.Title : myFont;

            //Something is wrong with the .X position... cannot set to 0
            if (Position.X == 0)
                Position.X = 1;

            _target = new Vector2(Position.X + distance, Position.Y);
            _colorVector = new Vector4(rgb.X, rgb.Y, rgb.Z, 0);
            _textString = text;
            Enabled = true;
        }

        public void Update()
        {
            if (Enabled)
            {

                // Alpha rises by 0.03 per update while sliding and is held at 1 once it gets
                // there.
                if (Position.X < _target.X)
                {
                    _move *= .96f;
                    Position.X += _move;
                    if (_colorVector.W < 1)
                        _colorVector.W += .03f;
                    else
                        _colorVector.W = 1;
                }
                else
                {
                    // Alpha falls by 0.02 per update, so from 1 it takes about 50 updates to drop
                    // under 0.01 and call Disable.
                    Position.X = _target.X;
                    _colorVector.W -= .02f;

                    if (_colorVector.W < .01)
                        Disable();
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, SpriteFont font)
        {
            spriteBatch.DrawString(font, _textString, Position, new Color(_colorVector));
        }

        private void Disable()
        {
            Enabled = false;
            _colorVector.W = 0;
        }
    }

    public class Paddle : Actor
    {
        public Vector2 MaxVelocity = new Vector2(20, 0);
        public PaddleSize Size;

        /// <summary>
        /// A velocity of 20 becomes 17 and then 14.45, so the paddle glides to a stop.
        /// </summary>
        private readonly float _speedDecay = .85f;
        private const PaddleSize DefaultSize = PaddleSize.Large;
        private readonly GamePage _arkanoidGame;

        /// <summary>
        /// _arkanoidGame is assigned first because Reset reads its ScreenSize.
        /// </summary>
        public Paddle(GamePage game)
        {
            _arkanoidGame = game;
            Size = PaddleSize.Large;
            Reset();
        }

        public void Update()
        {
            if (Enabled)
            {
                Velocity = Vector2.Multiply(Velocity, _speedDecay);
                Position = Vector2.Add(Position, Velocity);

                CheckScreenLimits();
            }
        }

        /// <summary>
        /// Uses the sprite at PaddleTex[Size's hash code], which is the enum's numeric value, and
        /// zeroes velocity on an axis it hits. With screen width 800, sprite width 100 and X 750, X
        /// becomes 700.
        /// </summary>
        private void CheckScreenLimits()
        {
            if (Position.X < 0)
            {
                Position.X = 0;
                Velocity.X = 0;
            }
            else if (Position.X + Texture2DController.PaddleTex[Size.GetHashCode()].SourceRect.Width > _arkanoidGame.ScreenSize.X)
            {
                Position.X = _arkanoidGame.ScreenSize.X - Texture2DController.PaddleTex[Size.GetHashCode()].SourceRect.Width;
                Velocity.X = 0;
            }

            if (Position.Y < 0)
            {
                Position.Y = 0;
                Velocity.Y = 0;
            }
            else if (Position.Y + Texture2DController.PaddleTex[Size.GetHashCode()].SourceRect.Height > _arkanoidGame.ScreenSize.Y)
            {
                Position.Y = _arkanoidGame.ScreenSize.Y - Texture2DController.PaddleTex[Size.GetHashCode()].SourceRect.Height;
                Velocity.Y = 0;
            }
        }

        public void Draw(SpriteBatch spriteBatch, Texture2D texture, Rectangle sourceRect, Rectangle destRect)
        {
            if (Enabled)
            {
                spriteBatch.Draw(texture, Position, Color.White);
            }
        }

        /// <summary>
        /// On an 800 by 600 screen with a 100 by 20 sprite, the paddle lands at (350, 460):
        /// centred, and seven heights above the bottom.
        /// </summary>
        public void Reset()
        {
            Position.X = _arkanoidGame.ScreenSize.X / 2 - Texture2DController.PaddleTex[Size.GetHashCode()].SourceRect.Width / 2;
            Position.Y = _arkanoidGame.ScreenSize.Y - (Texture2DController.PaddleTex[Size.GetHashCode()].SourceRect.Height * 7);
            Enabled = true;
        }

        /// <summary>
        /// Biggest stays Biggest. Adding half the width change to X keeps the centre still, so
        /// growing from 100 to 120 moves X left by 10.
        /// </summary>
        public void MakeLarger()
        {
            var previousWidth = Texture2DController.PaddleTex[Size.GetHashCode()].SourceRect.Width;
            if (Size.Equals(PaddleSize.Small))
                Size = PaddleSize.Normal;
            else if (Size.Equals(PaddleSize.Normal))
                Size = PaddleSize.Large;
            else if (Size.Equals(PaddleSize.Large))
                Size = PaddleSize.Extralarge;
            else if (Size.Equals(PaddleSize.Extralarge))
                Size = PaddleSize.Huge;
            else if (Size.Equals(PaddleSize.Huge))
                Size = PaddleSize.Biggest;

            Position.X += (previousWidth - Texture2DController.PaddleTex[Size.GetHashCode()].SourceRect.Width) / 2;
            _arkanoidGame.CheckBallPositions();
        }

        /// <summary>
        /// Mirror of MakeLarger: Small stays Small, and the centre is kept.
        /// </summary>
        public void MakeSmaller()
        {
            var previousWidth = Texture2DController.PaddleTex[Size.GetHashCode()].SourceRect.Width;
            if (Size.Equals(PaddleSize.Biggest))
                Size = PaddleSize.Huge;
            else if (Size.Equals(PaddleSize.Huge))
                Size = PaddleSize.Extralarge;
            else if (Size.Equals(PaddleSize.Extralarge))
                Size = PaddleSize.Large;
            else if (Size.Equals(PaddleSize.Large))
                Size = PaddleSize.Normal;
            else if (Size.Equals(PaddleSize.Normal))
                Size = PaddleSize.Small;

            Position.X += (previousWidth - Texture2DController.PaddleTex[Size.GetHashCode()].SourceRect.Width) / 2;
            _arkanoidGame.CheckBallPositions();
        }

        /// <summary>
        /// Only Small and Normal grow back to Large; position is not changed.
        /// </summary>
        public void ResetPaddleOnDeath()
        {
            if (Size.Equals(PaddleSize.Small) || Size.Equals(PaddleSize.Normal))
                Size = PaddleSize.Large;
        }

        /// <summary>
        /// Goes to Small from any size, keeping the centre.
        /// </summary>
        public void MiniPaddle()
        {
            var previousWidth = Texture2DController.PaddleTex[Size.GetHashCode()].SourceRect.Width;
            Size = PaddleSize.Small;
            Position.X += (previousWidth - Texture2DController.PaddleTex[Size.GetHashCode()].SourceRect.Width) / 2;
            _arkanoidGame.CheckBallPositions();
        }

        /// <summary>
        /// Always returns to Large and recentres, unlike ResetPaddleOnDeath.
        /// </summary>
        public void ResetSize()
        {
            Size = PaddleSize.Large;
            Reset();
        }
    }

    public class ShootFire : Actor
    {
        public ShootFire()
        {
            Enabled = false;
        }

        /// <summary>
        /// Update subtracts this positive speed, so the shot moves up.
        /// </summary>
        public void SetShootFire(Vector2 location, float dropSpeed)
        {
            Position = location;
            Velocity.Y = dropSpeed;
            Enabled = true;
        }

        /// <summary>
        /// Switches off once its top reaches Y 0.
        /// </summary>
        public void Update()
        {
            if (Enabled)
            {
                Position = Vector2.Add(Position, -Velocity);

                if (Position.Y <= 0)
                    Enabled = false;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (Enabled)
            {
                spriteBatch.Draw(Texture2DController.ShootFire, Position, Color.White);
            }
        }
    } // ShootFire
}
