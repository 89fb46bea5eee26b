/*
 * Exposes one Unity AudioSource as a static field that any code can set or read.
 */
using UnityEngine;

namespace Microsoft.Xna.Framework.Media
{
	public static class MediaPlayer
	{
		public static AudioSource AudioSource;
	}
}
