using System;
using System.IO;
using UnityEngine;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
	public class ContentManager
	{
		public ContentManager ()
		{
		}
		
		internal T Load<T> (string asset) where T : IDisposable
		{
			Type type = typeof(T);
			
			// Resources paths use forward slashes, e.g. "Sounds\\hit" becomes
			// "Content/Sounds/hit".
			asset = Path.Combine ("Content", asset);
			asset = asset.Replace ("\\", "/");
			
			if (type == typeof(Microsoft.Xna.Framework.Graphics.Texture2D)) {
				Microsoft.Xna.Framework.Graphics.Texture2D loaded = LoadTexture2D (asset);
				
				return (T)Convert.ChangeType (loaded, type);
			} else if (type == typeof(SoundEffect)) {
				SoundEffect loaded = LoadSoundEffect (asset);
				
				return (T)Convert.ChangeType (loaded, type);
			} else if (type == typeof(Song)) {
				Song loaded = LoadSong (asset);
				
				return (T)Convert.ChangeType (loaded, type);
			}

			// Types other than Texture2D, SoundEffect and Song yield default(T), which is null for
			// classes.
			return default(T);
		}
		
		private Microsoft.Xna.Framework.Graphics.Texture2D LoadTexture2D (string asset)
		{
			// Resources.Load returns null for a missing asset, and the wrapper then holds null.
			UnityEngine.Texture2D texture = (UnityEngine.Texture2D)Resources.Load (asset);
			return new Microsoft.Xna.Framework.Graphics.Texture2D (texture);
		}
		
		private SoundEffect LoadSoundEffect (string asset)
		{
			SoundEffect effect = new SoundEffect ();
			
			effect.Clip = (AudioClip)Resources.Load (asset);
			
			return effect;
		}
		
		private Song LoadSong (string asset)
		{
			Song song = new Song ();
			
			song.Clip = (AudioClip)Resources.Load (asset);
			
			return song;
		}
		
		internal void Unload ()
		{
		}
		
		public string RootDirectory {
			get;
			set;
		}
	}
}
