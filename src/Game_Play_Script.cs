/*
 * Sets up a gameplay scene from choices that earlier menus stored. Awake shows the car whose index
 * PlayerPrefs holds under "Selected_Gun", the key the vehicle selection screen writes. Start
 * gathers the children of the object tagged "Missions_Holder" in order and activates the one at
 * StaticVariables.MaxLevels - 1. It also caches the selected car's Camera_Handling_Script for the
 * camera button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class Game_Play_Script : MonoBehaviour {

	public AudioScript audio_Obj;
	public GameObject Missions;
	public int loaded_Level;
	public List<GameObject> Missions_Holder=new List<GameObject>();
	public int total_Lap;
	private int level_Number;
	public GameObject Objective_Dilaogue;
	public Text Objective_Text;
	public GameObject  Our_Player;
	public GameObject[] Player_Car;
	public GameObject Player_Car_Camera;
	public Camera_Handling_Script Player_Car_Script_OBJ;

	void Awake(){
		
		print ("Car to Active in GamePlay = "+PlayerPrefs.GetInt ("Selected_Gun"));
		print ("level = "+PlayerPrefs.GetInt("Level_To_Load"));
		Player_Car [PlayerPrefs.GetInt ("Selected_Gun")].gameObject.SetActive (true);
	}

	void Start () {
		Time.timeScale = 1;
		AudioListener.volume = 1;
	
		Missions = GameObject.FindGameObjectWithTag ("Missions_Holder");
		print ("maxxxx"+StaticVariables.MaxLevels);
		// The index is zero-based, so a MaxLevels of 3 activates the third mission child, index 2;
		// this relies on the list being empty before the loop below appends to it.
		level_Number = StaticVariables.MaxLevels-1;
		print ("Static Max Value"+level_Number);

		Our_Player = GameObject.Find ("Player");
	


		for (int a=0; a < Missions.transform.childCount; a++) {
			Missions_Holder.Add(Missions.transform.GetChild(a).gameObject);
		}
				
		print ("Level Number Sam "+level_Number);
	
		Missions_Holder[level_Number].SetActive (true);

		if (PlayerPrefs.GetInt("Level_Mode") == 1 )
		{
		}
	
		Player_Car_Script_OBJ = Player_Car [PlayerPrefs.GetInt ("Selected_Gun")].gameObject.GetComponent<Camera_Handling_Script> ();
		
		if (level_Number == 0) {
		}
		if (level_Number == 1) {
		}
		if (level_Number == 2) {
		}
		if (level_Number == 3) {
		}
		if (level_Number == 4) {
		}
		
		if (level_Number == 5) {
		}
		if (level_Number ==6) {
		}
		if (level_Number == 7) {
		}
		if (level_Number ==8) {
		}
		
		if (level_Number == 9) {
		}
	}
	public void Change_Camera_Pressed(){
	
		// Wraps switcher through 0, 1 and 2: from 2 the increment gives 3 and the modulo turns it
		// into 0. Uses the reference that Start assigns.
		Player_Car_Script_OBJ.switcher++;
		print("Value = "+Player_Car_Script_OBJ.switcher);
		Player_Car_Script_OBJ.switcher=Player_Car_Script_OBJ.switcher%3;
		
	}
	
	
}
