using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Fee_Mode_GamePlay_Script : MonoBehaviour {

	public AudioScript audio_Obj;



	// Use this for initialization
	void Start () {
		// Time scale is global and survives scene loads, so it is reset to normal speed here.
		Time.timeScale = 1;
		audio_Obj = GameObject.Find ("Script_Holder").GetComponent<AudioScript> ();
		audio_Obj.playMusic (-1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
