/*
 * Decides when a brick hit drops a power-up item, spawns that item with a random type and fall
 * speed, moves and draws enabled items, and tests them against the paddle. A caught item applies
 * its effect to the balls, paddle, score, lives or level. All state is static and shared: a
 * brick-hit counter, the threshold it must reach, and one System.Random that is created lazily.
 * Callers invoke CheckItemSpawnTime on each brick hit and Update once per frame; Update leads to
 * CheckItemCollision and then ApplyItemEffect. ExecuteAction triggers an effect by type or by name
 * without an item being caught. Explosive bricks spread through HandleExplosiveBrick, which
 * recurses into neighbouring explosive bricks.
 */
using System;
using BrickIt.Actors;
using BrickIt.Controllers;
using BrickIt.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;
using UnityEngine;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace BrickIt.Controllers
{
    internal static class ItemController
    {
        /// <summary>
        /// Number of brick hits needed before a spawn may be tried; it starts at 6 and is drawn
        /// again from 6 to 9 after each spawn.
        /// </summary>
        private static int _itemSpawnHit = 6;
        /// <summary>
        /// Brick hits counted since the last spawn or reset; every call to CheckItemSpawnTime adds
        /// one, explosion hits included.
        /// </summary>
        private static int _brickHits;

        /// <summary>
        /// Shared generator for spawn chance, item type, fall speed and split offsets; SpawnItem
        /// sometimes replaces it with a freshly seeded one.
        /// </summary>
        private static System.Random Random;

        /// <summary>
        /// Seeds from the Unity realtime clock in hundredths of a second; e.g. 12.34 seconds gives
        /// seed 1234.
        /// </summary>
        public static void SetRandom() {
            Random = new System.Random(Convert.ToInt32(100*Time.realtimeSinceStartup));
        }
        
        /// <summary>
        /// Returns true only when an item was spawned. Explosion hits still advance the counter but
        /// never spawn, so the counter can already be past its threshold when the next normal hit
        /// arrives.
        /// </summary>
        public static bool CheckItemSpawnTime (Vector2 spawnLoc, GamePage gamePage, bool explosion = false)
        {
            // Lazy seeding makes sure the generator exists even if SetRandom was never called.
            if (Random == null) SetRandom();

            _brickHits++;

            if (!explosion)
            {
                var items = ObjectManager.GetItems();
                // Only enabled items count toward the cap of three, since disabled items stay in
                // the manager's list.
                var activeItems = items.Count(item => item.Enabled);

                // Spawn an item after x brick hits
                if (activeItems < 3 && _brickHits >= _itemSpawnHit)
                {
                    // Next(0, 2) returns 0 or 1, so once the threshold is reached each hit has a
                    // one-in-two chance. On a miss the counter keeps growing and the next hit
                    // tries again.
                    var weHaveWinner = Random.Next(0, 2);

                    if (weHaveWinner == 1)
                    {
                        // Passing -1 tells SpawnItem to choose a random type.
                        SpawnItem(spawnLoc, -1, gamePage);

                        // reset bricks hit counter, and get a new number to reach
                        _brickHits = 0;
                        // The upper bound is exclusive, so the new threshold is 6 to 9 hits.
                        _itemSpawnHit = Random.Next(6, 10);
                        return true;
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Textures are indexed by the item's type value, so the order of ItemTex must line up with
        /// the ItemType values.
        /// </summary>
        public static void Draw (SpriteBatch spriteBatch)
        {
            // Execute draw on all the Items
            foreach (var item in ObjectManager.GetItems())
            {
                if (item.Enabled)
                    item.Draw(Texture2DController.ItemTex[(int)item.Type], spriteBatch);
            }
        }

        /// <summary>
        /// Each item is tested against the paddle only after its position has been advanced for
        /// this frame.
        /// </summary>
        public static void Update (int screenHeight, GamePage gamePage)
        {
            // Update item positions and check for collisions with paddle
            foreach (var item in ObjectManager.GetItems())
            {
                if (item.Enabled)
                {
                    item.Update(screenHeight);
                    CheckItemCollision(item, gamePage);
                }
            }
        }

        private static void SpawnItem (Vector2 spawnLoc, int itemType, GamePage gamePage)
        {
            // Set speed at which the item drop
            float itemSpeed = Random.Next(15, 40);
            // Next(15, 40) yields 15 to 39, which the 0.1 scale turns into a fall speed of 1.5 to
            // 3.9.
            itemSpeed *= 0.1f;

            // A negative type allows any texture index, so the range of types is the length of
            // ItemTex.
            if (itemType < 0)
            {
                itemType = Random.Next(0, Texture2DController.ItemTex.Length);
            }

            // Rarer types get a second roll. If it misses, the type is replaced by a fresh
            // unrestricted draw, which may land on any type, including the same rare one.
            switch (itemType)
            {
                case 3:
                case 4:
                case 10:
                {
                    // Types 3, 4 and 10 are kept only when Next(0, 6) returns 1, a one-in-six
                    // chance.
                    if (Random.Next(0, 6) != 1)
                    {
                        itemType = Random.Next(0, Texture2DController.ItemTex.Length);
                        Random = new System.Random(Convert.ToInt32(100 * Time.realtimeSinceStartup));
                    }
                }
                    break;
                case 7:
                {
                    // Type 7 is always kept while the player has 3 or more lives; below 3 it
                    // survives only with a one-in-ten chance.
                    if (gamePage.PlayerInfo.LivesLeft() < 3 && Random.Next(0, 10) != 1)
                    {
                        itemType = Random.Next(0, Texture2DController.ItemTex.Length);
                        Random = new System.Random(Convert.ToInt32(100 * Time.realtimeSinceStartup));
                    }
                }
                    break;
                case 8:
                {
                    // Type 8 is kept with a one-in-eight chance.
                    if (Random.Next(0, 8) != 1)
                    {
                        itemType = Random.Next(0, Texture2DController.ItemTex.Length);
                    }
                }
                    break;
            }

            // Centres the item within a brick-sized cell; e.g. a brick width of 64 and an item
            // width of 32 shift X by 16. The division is on integers, so an odd leftover pixel is
            // dropped.
            spawnLoc.X = spawnLoc.X + (Texture2DController.BrickTex[1].Width - Texture2DController.ItemTex[itemType].Width)/ 2;
            spawnLoc.Y = spawnLoc.Y + (Texture2DController.BrickTex[1].Height - Texture2DController.ItemTex[itemType].Height) / 2;

            ObjectManager.AddItem(spawnLoc, itemType, itemSpeed);
        }

        /// <summary>
        /// Uses an axis-aligned rectangle overlap test. The paddle's box comes from the source
        /// rectangle of the texture for its current size, so the hit area follows expand and
        /// shrink.
        /// </summary>
        public static void CheckItemCollision (Item item, GamePage gamePage)
        {
            // Check for collision with paddle
            if (item.Enabled &&
                gamePage.Paddle != null &&
                item.Position.X < gamePage.Paddle.Position.X + Texture2DController.PaddleTex[(int) gamePage.Paddle.Size].SourceRect.Width &&
                item.Position.X + Texture2DController.ItemTex[(int) item.Type].Width > gamePage.Paddle.Position.X &&
                item.Position.Y < gamePage.Paddle.Position.Y + Texture2DController.PaddleTex[(int) gamePage.Paddle.Size].SourceRect.Height &&
                item.Position.Y + Texture2DController.ItemTex[(int) item.Type].Height > gamePage.Paddle.Position.Y)
            {
                // Disable item
                item.Enabled = false;
                // Apply item effect
                ApplyItemEffect(item.Type, gamePage);
            }
        }

        /// <summary>
        /// Plays the power-up sound when sound is on, then changes game state by type and adds a
        /// score bonus. A type with no case here only plays the sound.
        /// </summary>
        private static void ApplyItemEffect (ItemType itemType, GamePage gamePage)
        {
            if (Assets.Scripts.SoundController.IsSoundEnabled())
            {
                gamePage.ItemPowerup.Play();
            }

            switch (itemType)
              {
                case ItemType.SplitBall:
                    {
                        gamePage.PlayerInfo.Score += 50;
                        // The list is copied before looping, so balls added by SplitBall are not
                        // split again during the same pickup.
                        var ballsInPlay = ObjectManager.GetBalls().Where(ball => ball.Enabled && ball.Launched).ToList();
                        foreach (var ball in ballsInPlay)
                        {
                            SplitBall(ball);
                        }
                    }

                    break;
                case ItemType.Expand:
                    gamePage.Paddle.MakeLarger();
                    gamePage.PlayerInfo.Score += 50;
                    break;
                case ItemType.Shrink:
                    gamePage.Paddle.MakeSmaller();
                    gamePage.PlayerInfo.Score += 200;
                    break;
                case ItemType.SpawnMultipleBalls:
                    // Only the first enabled, launched ball is multiplied; if none is in play, the
                    // score is still added.
                    var ball1 = ObjectManager.GetBalls().FirstOrDefault(x => x.Enabled && x.Launched);
                    if (ball1 != null)
                    {
                        SplitMultiBall(ball1);
                    }
                    gamePage.PlayerInfo.Score += 100;
                    break;
                case ItemType.KillSelf:
                    KillSelf(gamePage);
                    gamePage.PlayerInfo.Score += 500;
                    break;
                case ItemType.FastBall:
                    SpeedUpBalls();
                    gamePage.PlayerInfo.Score += 100;
                    break;
                case ItemType.MiniPaddle:
                    gamePage.Paddle.MiniPaddle();
                    gamePage.PlayerInfo.Score += 100;
                    break;
                case ItemType.ExtraLife:
                    gamePage.PlayerInfo.Lives++;
                    gamePage.PlayerInfo.Score += 300;
                    break;
                case ItemType.NextLevel:
                    NextLevel(gamePage);
                    gamePage.PlayerInfo.Score += 100;
                    break;
                case ItemType.SlowBall:
                    SlowDownBalls();
                    gamePage.PlayerInfo.Score += 50;
                    break;
                case ItemType.ShootFire:
                    gamePage.PlayerInfo.Score += 50;
                    gamePage.FireShootController.EnableFire();
                    break;
                case ItemType.FireBall:
                    ApplyFireBall();
                    gamePage.PlayerInfo.Score += 50;
                    break;
                case ItemType.BlowUpBricks:
                    BlowUpBricks(gamePage);
                    gamePage.PlayerInfo.Score += 50;
                    break;
            }
        }

        /// <summary>
        /// Adds one ball at the source ball's position with the same velocity and fire state, then
        /// shifts its horizontal speed by one of five random offsets so the two balls diverge. If
        /// AddBall returns null, nothing happens.
        /// </summary>
        private static void SplitBall (Ball split)
        {
            var newBall = ObjectManager.AddBall();

            if (newBall != null)
            {
                newBall.Spawn(split.Position, true, new Vector2(Texture2DController.BallTex[0].Width, Texture2DController.BallTex[0].Height));
                newBall.Launch(split.Velocity);
                if (split.State == State.Firey)
                {
                    newBall.MakeBallFirey(split.EffectTime);
                }
                // Next(0, 5) picks one of cases 0 to 4.
                var num = Random.Next(0, 5);

                switch (num)
                {
                    case 0:
                        newBall.Velocity.X = newBall.Velocity.X + 2.9f;
                        break;
                    case 1:
                        newBall.Velocity.X = newBall.Velocity.X + 1.5f;
                        break;
                    case 2:
                        newBall.Velocity.X = newBall.Velocity.X - 3.5f;
                        break;
                    case 3:
                        newBall.Velocity.X = newBall.Velocity.X + 2.75f;
                        break;
                    case 4:
                        newBall.Velocity.X = newBall.Velocity.X - 3.75f;
                        break;
                } 
            }
          }

        /// <summary>
        /// Makes up to eight copies of the ball, each with a fixed horizontal offset of +2, +4, +6,
        /// +8, -2, -4, -6 or -8 added to the shared velocity, so they fan out. A null from AddBall
        /// skips only that copy.
        /// </summary>
        private static void SplitMultiBall(Ball split)
        {
            for (var i = 0; i < 8; i++)
            {
                var newBall = ObjectManager.AddBall();

                if (newBall != null)
                {
                    newBall.Spawn(split.Position, true, new Microsoft.Xna.Framework.Vector2(Texture2DController.BallTex[0].Width, Texture2DController.BallTex[0].Height));
                    newBall.Launch(split.Velocity);
                    if (split.State == State.Firey)
                    {
                        newBall.MakeBallFirey(split.EffectTime);
                    }

                    switch (i)
                    {
                        case 0:
                            newBall.Velocity.X = newBall.Velocity.X + 2;
                            break;
                        case 1:
                            newBall.Velocity.X = newBall.Velocity.X + 4;
                            break;
                        case 2:
                            newBall.Velocity.X = newBall.Velocity.X + 6;
                            break;
                        case 3:
                            newBall.Velocity.X = newBall.Velocity.X + 8;
                            break;
                        case 4:
                            newBall.Velocity.X = newBall.Velocity.X - 2;
                            break;
                        case 5:
                            newBall.Velocity.X = newBall.Velocity.X - 4;
                            break;
                        case 6:
                            newBall.Velocity.X = newBall.Velocity.X - 6;
                            break;
                        case 7:
                            newBall.Velocity.X = newBall.Velocity.X - 8;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Destroys every ball, then clears balls, items and diamonds, and only then runs the
        /// page's game-over check.
        /// </summary>
        private static void KillSelf (GamePage gamePage)
        {
            foreach (var destroyBall in ObjectManager.GetBalls())
            {
                destroyBall.Destroy();
            }

            gamePage.RemoveBalls();
            gamePage.RemoveItemsAndDiamonds();
            gamePage.CheckForGameOver();
        }

        private static void NextLevel (GamePage gamePage)
        {
            gamePage.ClearLevel();
        }

        /// <summary>
        /// Sets off every enabled explosive brick in the level. playSound is true only for the
        /// first explosive brick found.
        /// </summary>
        private static void BlowUpBricks (GamePage gamePage)
        {
            bool playSound = true;

            foreach (var brickInfo in gamePage.Mylevel.Bricks)
            {
                // Enabled is checked as each brick is reached, so changes made by earlier blasts
                // in this same loop are taken into account.
                if (brickInfo.Type == BrickType.Explosive && brickInfo.Enabled)
                {
                    gamePage.BrickHit(brickInfo, true);
                    HandleExplosiveBrick(brickInfo, gamePage, playSound);
                    playSound = false;
                }
            }

            // The end-of-level check runs once, after all blasts have finished.
            gamePage.CheckEndGame();
        }

        /// <summary>
        /// Hits every enabled brick in the eight surrounding cells and tries item and diamond
        /// spawns in explosion mode. It adds 50 points per neighbour and recurses into explosive
        /// neighbours, so chains spread outward.
        /// </summary>
        public static void HandleExplosiveBrick (Brick thisBrick, GamePage game, bool playSound)
        {
            var bricksToCheck = game.Mylevel.BricksWithinOneRange(thisBrick);

            foreach (var brickInfo in bricksToCheck)
            {
                game.ExplosionController.SpawnExplosionForBrickType(brickInfo);
                game.BrickHit(brickInfo, true);
                // In explosion mode the hit counter grows but no item drops.
                CheckItemSpawnTime(brickInfo.Position, game, true);
                DiamondController.CheckDiamondSpawn(brickInfo.Position, true);

                switch (brickInfo.Type)
                {
                    case BrickType.Explosive:
                        HandleExplosiveBrick(brickInfo, game, false);
                        break;
                }

                game.PlayerInfo.Score += 50;
            }
        }

        private static void ApplyFireBall ()
        {
            foreach (var ball in ObjectManager.GetBalls())
            {
                if (ball != null && ball.Enabled && ball.Launched)
                {
                    // Only enabled, launched balls change; 25 is passed as the effect time.
                    ball.MakeBallFirey(25);
                }
            }
        }

        private static void SpeedUpBalls ()
        {
            foreach (var ball in ObjectManager.GetBalls())
            {
                if (ball != null && ball.Enabled && ball.Launched)
                {
                    // Scales both velocity components by 1.5, e.g. (2, -4) becomes (3, -6);
                    // repeated pickups compound.
                    ball.Velocity = Microsoft.Xna.Framework.Vector2.Multiply(ball.Velocity, 1.5f);
                }
            }
        }

        private static void SlowDownBalls ()
        {
            foreach (var ball in ObjectManager.GetBalls())
            {
                if (ball != null && ball.Enabled && ball.Launched)
                {
                    // Scales both velocity components by 0.8, e.g. (5, -10) becomes (4, -8); a
                    // slow pickup followed by a fast one gives 1.2 times the original speed.
                    ball.Velocity = Microsoft.Xna.Framework.Vector2.Multiply(ball.Velocity, 0.8f);
                }
            }
        }

        private static void InvertBall ()
        {
            foreach (var ball in ObjectManager.GetBalls())
            {
                if (ball != null && ball.Enabled && ball.Launched)
                {
                    // Reverses the direction and scales by 1.25, e.g. (4, -8) becomes (-5, 10).
                    ball.Velocity = Microsoft.Xna.Framework.Vector2.Multiply(ball.Velocity, -1.25f);
                }
            }
        }

        /// <summary>
        /// Still plays the sound and adds the score, just as a caught item would.
        /// </summary>
        public static void ExecuteAction (ItemType itemType, GamePage gamePage)
        {
            ApplyItemEffect(itemType, gamePage);
        }

        /// <summary>
        /// Maps a name to an effect using exact, case-sensitive matches. Both "Split" and
        /// "SplitBall" map to SplitBall, and an unknown name does nothing.
        /// </summary>
        public static void ExecuteAction (string text, GamePage gamePage)
        {
            if (text == "Explosion")
                ApplyItemEffect(ItemType.BlowUpBricks, gamePage);
            else if (text == "Split")
                ApplyItemEffect(ItemType.SplitBall, gamePage);
            else if (text == "Expand")
                ApplyItemEffect(ItemType.Expand, gamePage);
            else if (text == "ExtraLife")
                ApplyItemEffect(ItemType.ExtraLife, gamePage);
            else if (text == "FastBall")
                ApplyItemEffect(ItemType.FastBall, gamePage);
            else if (text == "FireBall")
                ApplyItemEffect(ItemType.FireBall, gamePage);
            else if (text == "KillSelf")
                ApplyItemEffect(ItemType.KillSelf, gamePage);
            else if (text == "MiniPaddle")
                ApplyItemEffect(ItemType.MiniPaddle, gamePage);
            else if (text == "ShootFire")
                ApplyItemEffect(ItemType.ShootFire, gamePage);
            else if (text == "NextLevel")
                ApplyItemEffect(ItemType.NextLevel, gamePage);
            else if (text == "Shrink")
                ApplyItemEffect(ItemType.Shrink, gamePage);
            else if (text == "SlowBall")
                ApplyItemEffect(ItemType.SlowBall, gamePage);
            else if (text == "SpawnMultipleBalls")
                ApplyItemEffect(ItemType.SpawnMultipleBalls, gamePage);
            else if (text == "SplitBall")
                ApplyItemEffect(ItemType.SplitBall, gamePage);
        }

        /// <summary>
        /// Items stay in the manager's list but are no longer drawn, moved, caught or counted
        /// toward the three-item cap.
        /// </summary>
        public static void RemoveItems ()
        {
            var items = ObjectManager.GetItems();
            foreach (var item in items)
            {
                item.Enabled = false;
            }
        }

        /// <summary>
        /// After this, the next spawn again needs six hits.
        /// </summary>
        public static void ResetBrickHits()
        {
            _itemSpawnHit = 6;
            _brickHits = 0;
        }
    }
}
