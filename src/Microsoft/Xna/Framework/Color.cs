namespace Microsoft.Xna.Framework
{
	/// <summary>
	/// Red, green, blue and alpha from 0 to 1, as the Vector4 that SpriteBatch queues.
	/// </summary>
	public struct Color
	{
		private readonly Vector4 _vector;

		public static readonly Color White = new Color (1, 1, 1, 1);

		public Color (Vector4 vector)
		{
			_vector = vector;
		}

		public Color (float r, float g, float b, float alpha) : this (new Vector4 (r, g, b, alpha))
		{
		}

		public Vector4 ToVector4 ()
		{
			return _vector;
		}
	}
}
