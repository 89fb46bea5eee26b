/*
 * An integer rectangle made of X, Y, width and height, all public, mutable fields.
 */
namespace Microsoft.Xna.Framework
{
	public struct Rectangle
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;

		public Rectangle (int x, int y, int width, int height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
	}
}
