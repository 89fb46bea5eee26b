/*
 * Keeps an ads on/off flag in PlayerPrefs as "Y" or "N" and saves it on each change. A missing key
 * reads as off.
 */
using System.Text;
using UnityEngine;

namespace Assets.Scripts.BrickIt
{
    public class AdsController
    {
        public static void EnableAds()
        {
            PlayerPrefs.SetString( "ShowAds", "Y" );
            PlayerPrefs.Save();
        }

        public static void DisableAds()
        {
            PlayerPrefs.SetString( "ShowAds", "N" );
            PlayerPrefs.Save();
        }

        public static bool ShouldShowAds()
        {
            return ( PlayerPrefs.GetString( "ShowAds", "N" ) == "Y" );
		}

	}
}
