/*
 * Each draw call becomes a DrawSpriteCall or DrawStringCall record and is appended, in call order,
 * to one of the two lists of the shared DrawQueue.
 */
namespace Microsoft.Xna.Framework.Graphics
{
	/// <summary>
	/// Queues draws into the game's DrawQueue, which MainGame's OnGUI draws.
	/// </summary>
	public class SpriteBatch
	{
		private readonly DrawQueue _queue;

		public SpriteBatch (DrawQueue queue)
		{
			_queue = queue;
		}

		public void Draw (Texture2D texture, Vector2 position, Color color)
		{
			Draw (texture, position, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
		}

		public void Draw (Texture2D texture, Vector2 position, Color color, float rotation, Vector2 origin, float scale,
		                  SpriteEffects effects, float layerDepth)
		{
			_queue.SpriteQueue.Add (new DrawSpriteCall (texture, position, color.ToVector4 (), origin, effects));
		}

		public void DrawString (SpriteFont font, string text, Vector2 position, Color color)
		{
			// Strings go to StringQueue, which DrawQueue.Clear empties each frame instead of
			// keeping it as the last frame's list, as it does for sprites.
			_queue.StringQueue.Add (new DrawStringCall (font, text, position, color.ToVector4 ()));
		}
	}
}
