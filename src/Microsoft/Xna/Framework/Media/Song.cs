/*
 * A song is just a settable Unity AudioClip, and Dispose releases nothing.
 */
using System;
using UnityEngine;

namespace Microsoft.Xna.Framework.Media
{
	public class Song : IDisposable
	{
		public AudioClip Clip {
			get;
			set;
		}

		public void Dispose ()
		{
		}
	}
}
