/*
 * Mode selection menu in which each button plays the click sound and loads a scene. The two mode
 * buttons first save "Level_Mode" to PlayerPrefs, 1 for level mode and 2 for free mode, and
 * Game_Play_Script reads that key later. Start must find the audio object before any button is
 * pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Mode_Selection_Script : MonoBehaviour {

	public AudioScript audio_Obj;

	void Start () {
		Time.timeScale = 1;
		AudioListener.volume = 1;
		audio_Obj = GameObject.Find ("Script_Holder").GetComponent<AudioScript> ();
		audio_Obj.playMusic (-1);
	}

	public void Level_Mode_Pressed () {
		audio_Obj.playButtonClickSound();
		PlayerPrefs.SetInt ("Level_Mode",1 );
		SceneManager.LoadScene ("Level_Selection_Scene");
	}
	public void Free_Mode_Pressed () {
		audio_Obj.playButtonClickSound();
		PlayerPrefs.SetInt ("Level_Mode",2 );
		SceneManager.LoadScene ("Free_Mode_Selection");
	}
	public void Back_Button_Pressed () {
		audio_Obj.playButtonClickSound();
		SceneManager.LoadScene ("Main_Menu_Scene");
	}
}
