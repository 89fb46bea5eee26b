/*
 * A mutable float X and Y pair with adding, scaling by a number and negating, each of which
 * returns a new vector.
 */
namespace Microsoft.Xna.Framework
{
	public struct Vector2
	{
		public float X;
		public float Y;

		public static readonly Vector2 Zero = new Vector2 (0, 0);

		public Vector2 (float x, float y)
		{
			X = x;
			Y = y;
		}

		public static Vector2 Add (Vector2 value1, Vector2 value2)
		{
			return new Vector2 (value1.X + value2.X, value1.Y + value2.Y);
		}

		public static Vector2 Multiply (Vector2 value, float scaleFactor)
		{
			return new Vector2 (value.X * scaleFactor, value.Y * scaleFactor);
		}

		public static Vector2 operator + (Vector2 value1, Vector2 value2)
		{
			return Add (value1, value2);
		}

		/// <summary>
		/// Negates both parts, so (3, -2) becomes (-3, 2).
		/// </summary>
		public static Vector2 operator - (Vector2 value)
		{
			return new Vector2 (-value.X, -value.Y);
		}
	}
}
