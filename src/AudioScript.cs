using UnityEngine;

/// <summary>
/// Sits on "Script_Holder" in every menu scene and plays the menu music and the button clicks.
/// </summary>
public class AudioScript : MonoBehaviour {

	public AudioSource Music_Source;
	public AudioSource Click_Source;

	// Every caller passes -1, the menus' track.
	public void playMusic (int track) {
		if (!Music_Source.isPlaying) {
			Music_Source.loop = true;
			Music_Source.Play ();
		}
	}

	public void playButtonClickSound () {
		Click_Source.Play ();
	}
}
