/*
 * Holds only the no-effect value, which SpriteBatch's short Draw passes.
 */
namespace Microsoft.Xna.Framework.Graphics
{
	public enum SpriteEffects
	{
		None
	}
}
