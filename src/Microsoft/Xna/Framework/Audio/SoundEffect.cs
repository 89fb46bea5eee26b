/*
 * Wraps a Unity AudioClip as a sound effect, and each Play builds a fresh GameObject with its own
 * AudioSource.
 */
using System;
using UnityEngine;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Audio
{
	public class SoundEffect:IDisposable
	{
		public AudioClip Clip {
			get;
			set;
		}
		
		public SoundEffect ()
		{
			
		}
		
		public void Play ()
		{
			GameObject go = new GameObject("SoundEffectAudioClip");
			//add audio source
			go.AddComponent<AudioSource>();
			// go.audio refers to the AudioSource added just above, so the clip can only be set
			// after AddComponent.
			go.audio.clip = Clip;
			go.audio.Play();
			go.AddComponent<AudioSourceController>();
		}

		public void Dispose ()
		{
		}
	}
}
