/*
 * An empty font type that DrawString just hands on with its call.
 */
namespace Microsoft.Xna.Framework.Graphics
{
	public class SpriteFont
	{
	}
}
