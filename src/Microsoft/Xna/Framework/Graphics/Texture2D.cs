using System;

namespace Microsoft.Xna.Framework.Graphics
{
	/// <summary>
	/// Wraps the Unity texture that OnGUI draws; SourceRect is the whole texture.
	/// </summary>
	public class Texture2D : IDisposable
	{
		public UnityEngine.Texture2D UnityTexture { get; private set; }

		public Texture2D (UnityEngine.Texture2D unityTexture)
		{
			UnityTexture = unityTexture;
		}

		public int Width {
			get { return UnityTexture.width; }
		}

		public int Height {
			get { return UnityTexture.height; }
		}

		public Rectangle SourceRect {
			get { return new Rectangle (0, 0, Width, Height); }
		}

		public void Dispose ()
		{
		}
	}
}
