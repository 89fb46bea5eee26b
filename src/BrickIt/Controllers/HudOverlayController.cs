/*
 * Draws one ball icon for each life the player has left, in a row near the top left of the screen;
 * DrawHudOverlay draws nothing.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace BrickIt.Controllers
{
    public static class HudOverlayController
    {
        public static void DrawHudOverlay(SpriteBatch spriteBatch, GamePage game)
        {
        }

        public static void DrawHUD(SpriteBatch spriteBatch, GamePage game)
        {
            if (game.PlayerInfo != null)
            {
                 for (var i = 0; i < game.PlayerInfo.LivesLeft(); i++)
                 {
                    // Icons start at x=15 and step by the ball texture width plus 5 pixels, all at
                    // y=50; e.g. a 10-pixel ball gives x=15, 30, 45.
                    Vector2 drawLocation = new Vector2(15 + (Texture2DController.BallTex[0].Width + 5) * i, 50);
                    spriteBatch.Draw(Texture2DController.BallTex[0], drawLocation, Color.White);
                }
            }
        }
    }
}
