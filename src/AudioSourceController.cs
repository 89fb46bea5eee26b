/*
 * Destroys its game object once its audio clip's length has passed.
 */
using UnityEngine;
using System.Collections;

public class AudioSourceController : MonoBehaviour {

	IEnumerator Start () {
		yield return new WaitForSeconds( this.audio.clip.length );
		Destroy( this.gameObject );
	}
}
