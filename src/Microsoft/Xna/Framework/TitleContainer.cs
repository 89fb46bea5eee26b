using System.IO;
using System.Text;
using UnityEngine;

namespace Microsoft.Xna.Framework
{
	public static class TitleContainer
	{
		/// <summary>
		/// "Content/settings.txt" is read from the text asset "Content/settings", as ContentManager
		/// loads textures through Resources.
		/// </summary>
		public static Stream OpenStream (string name)
		{
			TextAsset asset = (TextAsset)Resources.Load (Path.ChangeExtension (name, null));
			if (asset == null)
				throw new FileNotFoundException (name);
			return new MemoryStream (Encoding.UTF8.GetBytes (asset.text));
		}
	}
}
