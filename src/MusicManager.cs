using UnityEngine;

public class MusicManager : MonoBehaviour {
	
	public AudioClip NewMusic;
	
	public void Awake() {
		// Get the music object and make a reference to it        
		GameObject gameMusic = GameObject.Find("Game Music");
	    // NewMusic is set only when no clip is loaded, so a track already assigned stays.
	    if(gameMusic.audio.clip == null){

	        //Set the new sounds
	        gameMusic.audio.clip = NewMusic;
	    }
	}

	// Use this for initialization
	void Start () {
		StartMusic();	
	}
	
	public static void StartMusic() {
		if(Assets.Scripts.SoundController.CanPlayMusic()) {
			// Without a "Game Music" object, Find returns null and the exception is swallowed, so
			// no music plays.
			try {
				GameObject gameMusic = GameObject.Find("Game Music");
				if(gameMusic.audio.isPlaying == false){
					gameMusic.audio.Play();
				}
			}
			catch {
			// Do nothing
			}
		}
	}
	
	public static void StopMusic() {
		try {
			GameObject gameMusic = GameObject.Find("Game Music");
			// Pause keeps the playback position, so StartMusic resumes from there.
			gameMusic.audio.Pause();
		}
		catch {
			// Do nothing
		}
	}
}
