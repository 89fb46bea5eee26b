/*
 * Keeps the sound and music on/off settings in PlayerPrefs as the strings "true" and "false". The
 * sound setting is read once and then cached in static fields, while the music setting is read
 * again on every call.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class SoundController
    {
        private static bool _cachedIsSoundEnabled;
        private static bool _didCache = false;

        public static bool IsSoundEnabled ()
        {
			if (!_didCache) {
				_didCache=true;
				// A missing key defaults to sound on, and any stored value other than exactly
				// "true" counts as off.
				_cachedIsSoundEnabled = (PlayerPrefs.GetString ("SoundOn", "true").Equals ("true"));
			}
			return _cachedIsSoundEnabled;
        }
		public static bool IsMusicEnabled ()
		{
			// Music defaults to off when the key has never been written.
			return (PlayerPrefs.GetString ("MusicOn", "false").Equals ("true"));
		}
		public static bool CanPlayMusic()
		{
			return IsSoundEnabled()&&IsMusicEnabled();
		}
		public static void InvertSoundEnabled ()
		{
			if (IsSoundEnabled ()) {
				//turn it off
				_cachedIsSoundEnabled = false;
				PlayerPrefs.SetString ("SoundOn", "false");
			} else {
				//turn it on
				_cachedIsSoundEnabled = true;
				PlayerPrefs.SetString ("SoundOn", "true");
			}
			PlayerPrefs.Save ();
		}
		public static void InvertMusicEnabled ()
		{
			if (IsMusicEnabled ()) {
				//turn it off
				PlayerPrefs.SetString ("MusicOn", "false");
			} else {
				//turn it on
				PlayerPrefs.SetString ("MusicOn", "true");
			}
			PlayerPrefs.Save ();
		}
    }
}
