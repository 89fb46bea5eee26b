using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using BrickIt.Controllers;

namespace BrickIt.Controllers {
	public static class AnimateTextureController {
		public static AnimatedSpriteController[] AnimatedBricks;
        /// <summary>
        /// Must run before any Explosive brick is created, because Brick.SetType picks from
        /// AnimatedBricks.
        /// </summary>
        public static void LoadContent(ContentManager content) {
            int animLength = 16; 

            AnimatedBricks = new AnimatedSpriteController[7];
    
            // One 34 by 17 frame per row, ticking every 200 ms over frames 0 to 16 with no pause.
            // The interval differs per entry, so each animates at its own rate.
            AnimatedBricks[0] = new AnimatedSpriteController(1, new Vector2( 34.0f, 17.0f ), 200.0, 0, animLength, 0, 0);
            AnimatedBricks[0].AnimationTex = content.Load<Texture2D>("textures\\explosive_block_1");
            // AnimationList needs room for index animID, since AddAnimation writes there. Lower
            // entries stay default, with Start and End 0.
            AnimatedBricks[0].AnimationList = new AnimatedSpriteController.Animation[2];
            AnimatedBricks[0].AddAnimation(1, 0, animLength, true, true);
            // The timer already runs from the constructor, so frames advance as soon as content
            // loads.
            AnimatedBricks[0].PlayAnimation(1);
            AnimatedBricks[0].Textures = new Texture2D[animLength];

            AnimatedBricks[1] = new AnimatedSpriteController(1, new Vector2(34.0f, 17.0f), 150.0, 0, animLength, 0, 50);
            AnimatedBricks[1].AnimationTex = content.Load<Texture2D>("textures\\explosive_block_2");
            AnimatedBricks[1].AnimationList = new AnimatedSpriteController.Animation[3];
            AnimatedBricks[1].AddAnimation(2, 0, animLength, true, true);
            AnimatedBricks[1].PlayAnimation(2);
            AnimatedBricks[1].Textures = new Texture2D[animLength];

            AnimatedBricks[2] = new AnimatedSpriteController(1, new Vector2(34.0f, 17.0f), 130.0, 0, animLength, 0, 100);
            AnimatedBricks[2].AnimationTex = content.Load<Texture2D>("textures\\explosive_block_3");
            AnimatedBricks[2].AnimationList = new AnimatedSpriteController.Animation[4];
            AnimatedBricks[2].AddAnimation(3, 0, animLength, true, true);
            AnimatedBricks[2].PlayAnimation(3);
            AnimatedBricks[2].Textures = new Texture2D[animLength];

            AnimatedBricks[3] = new AnimatedSpriteController(1, new Vector2(34.0f, 17.0f), 150.0, 0, animLength, 0, 120);
            AnimatedBricks[3].AnimationTex = content.Load<Texture2D>("textures\\explosive_block_4");
            AnimatedBricks[3].AnimationList = new AnimatedSpriteController.Animation[5];
            AnimatedBricks[3].AddAnimation(4, 0, animLength, true, true);
            AnimatedBricks[3].PlayAnimation(4);
            AnimatedBricks[3].Textures = new Texture2D[animLength];

            AnimatedBricks[4] = new AnimatedSpriteController(1, new Vector2(34.0f, 17.0f), 134.0, 0, animLength, 0, 80);
            AnimatedBricks[4].AnimationTex = content.Load<Texture2D>("textures\\explosive_block_5");
            AnimatedBricks[4].AnimationList = new AnimatedSpriteController.Animation[6];
            AnimatedBricks[4].AddAnimation(5, 0, animLength, true, true);
            AnimatedBricks[4].PlayAnimation(5);
            AnimatedBricks[4].Textures = new Texture2D[animLength];

            AnimatedBricks[5] = new AnimatedSpriteController(1, new Vector2(34.0f, 17.0f), 190.0, 0, animLength, 0, 90);
            AnimatedBricks[5].AnimationTex = content.Load<Texture2D>("textures\\explosive_block_6");
            AnimatedBricks[5].AnimationList = new AnimatedSpriteController.Animation[7];
            AnimatedBricks[5].AddAnimation(6, 0, animLength, true, true);
            AnimatedBricks[5].PlayAnimation(6);
            AnimatedBricks[5].Textures = new Texture2D[animLength];

            AnimatedBricks[6] = new AnimatedSpriteController(1, new Vector2(34.0f, 17.0f), 110.0, 0, animLength, 0, 200);
            AnimatedBricks[6].AnimationTex = content.Load<Texture2D>("textures\\explosive_block_7");
            AnimatedBricks[6].AnimationList = new AnimatedSpriteController.Animation[8];
            AnimatedBricks[6].AddAnimation(7, 0, animLength, true, true);
            AnimatedBricks[6].PlayAnimation(7);
            AnimatedBricks[6].Textures = new Texture2D[animLength];

            // Every controller gets the same sixteen frames, explosive_block_1 to _16, in Textures
            // 0 to 15. Only timing and AnimationTex differ.
            for(int i = 0 ; i < AnimatedBricks.Length ; i++) {
                for(int x = 1 ; x < 17 ; x++) {
                    AnimatedBricks[i].Textures[x-1] = content.Load<Texture2D>(string.Format("textures\\explosive_block_{0}", x));
                }
            }
        }
	}
}
