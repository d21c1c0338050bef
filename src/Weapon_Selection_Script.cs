/*
 * Runs the vehicle selection screen, where the player browses, buys and picks a vehicle. The arrow
 * buttons move a shared index, assigner, through the Vehicles and SpeedBars arrays, showing one
 * pair at a time and saving the index under "Selected_Gun" for gameplay. Ownership is kept in
 * PlayerPrefs as "car_Buyed" plus the index, and money under "Total_Earning". Buying takes two
 * steps: Buy_Button_Pressed checks the balance and opens a confirmation, and Yes_Pressed deducts
 * the price and marks the vehicle owned.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Weapon_Selection_Script : MonoBehaviour {

	public GameObject[] Vehicles;
	public GameObject[] SpeedBars;
	public int[] Vehicles_Price;
	public Text V_Price_Text;
	public GameObject buy_Button;
	public GameObject Are_You_Sure;
	public GameObject BackGround;
	public GameObject Not_Enough_Money;
	public GameObject Right_Button;
	public GameObject Left_Button;
	
	
	public Text Total_Earning_text;
	public GameObject Select_Button;
	
	
	
	
	
	public AudioScript audio_Obj;
	public GameObject Lock;
	
	public bool case0 = false;
	/// <summary>
	/// Running count of arrow presses. The index is this count taken modulo the array length.
	/// </summary>
	int Checker;
	public bool[] Yes_Bool;
	public GameObject RIght_Arrow;
	public GameObject Left_Arrow;
	
	bool yes_Load_Level = false;
	public Image Loading_Bar;
	public GameObject Loading_Image ;
	/// <summary>
	/// Index of the vehicle on display. Every button handler below reads it.
	/// </summary>
	int assigner;
	
	// Use this for initialization
	void Start () {

		V_Price_Text.enabled = false;
		Total_Earning_text.text = ""+PlayerPrefs.GetInt("Total_Earning");
		Time.timeScale = 1;
		AudioListener.volume = 1;
		
		Vehicles [0].SetActive (true);
		SpeedBars [0].SetActive (true);
		// Each visit starts on vehicle 0 and records it, so gameplay gets a valid index even if no
		// arrow is pressed.
		PlayerPrefs.SetInt ("Selected_Gun", 0);
		
		PlayerPrefs.GetInt ("Selected_Gun");
		
		Not_Enough_Money.SetActive (false);
		
		print ("Start PlayerPref " + PlayerPrefs.GetInt ("Selected_Gun"));
		
		Loading_Bar.GetComponent<Image> ().fillAmount = 0;
		Loading_Image.SetActive (false);
		
		audio_Obj = GameObject.Find ("Script_Holder").GetComponent<AudioScript> ();
		audio_Obj.playMusic (-1);
		
		AudioListener.volume = 1;
		// Vehicle 0 counts as owned from the start.
		PlayerPrefs.SetInt ("car_Buyed0", 1);
		// Any vehicle without a saved flag gets 0, so later reads find a value, while existing
		// flags keep earlier purchases.
		for (int a=0; a < Vehicles.Length; a++) {
			if (PlayerPrefs.HasKey ("car_Buyed" + a)) {
				
				
			} else {
				PlayerPrefs.SetInt ("car_Buyed" + a, 0);
				print ("car_Buyed" + a+"="+a);
			}
		}
	
		print ("First Check =" + PlayerPrefs.GetInt ("car_Buyed0"));
		// Paired with the removal in OnDisable.
		MoPubManager.OnRewardedVideoClosedEvent += onRewardedVideoClosedEvent;

	}




	// Update is called once per frame
	void Update () {

		if (yes_Load_Level) {

			// Image keeps fillAmount within 0 to 1, so repeated adding stops at exactly 1, the
			// value the check below waits for.
			Loading_Bar.GetComponent<Image> ().fillAmount += 0.01f;
			
		}
		if (Loading_Bar.GetComponent<Image> ().fillAmount==1) {
			yes_Load_Level = false;
			
			StartCoroutine ("main(Mobile)");
		}
	}



	public void Right_Button_Pressed()
	{


		// Hides the current pair before the index moves, so only one vehicle and speed bar stay
		// visible.
		Vehicles [assigner].gameObject.SetActive (false);
		SpeedBars [assigner].gameObject.SetActive (false);				
		Checker = Checker + 1;
		audio_Obj.playButtonClickSound();
		V_Price_Text.enabled = true;

		// The second assignment decides the index, and it matches the first while both arrays have
		// the same length. For example, Checker 5 with 4 vehicles gives index 1.
		assigner = Checker % Vehicles.Length;
		assigner = Checker % SpeedBars.Length;
		
		// Each move saves the index at once, so gameplay activates whichever vehicle was last
		// shown.
		PlayerPrefs.SetInt ("Selected_Gun", assigner);
		print ("Right Button PlayerPref " + PlayerPrefs.GetInt ("Selected_Gun"));
		
		Vehicles [assigner].gameObject.SetActive (true);
		
		SpeedBars [assigner].gameObject.SetActive (true);
		Show_Vehicle_State ();
	}
	
	public void Left_Button_Pressed()
	{


		Vehicles [assigner].gameObject.SetActive (false);

		SpeedBars [assigner].gameObject.SetActive (false);


		audio_Obj.playButtonClickSound();
		Checker = Checker - 1;
		V_Price_Text.enabled = true;

		// For Checker of 0 or less, Temp becomes SpeedBars.Length + Checker. For example, -1 with
		// 4 bars gives 4 - 1 = 3, the last vehicle.
		if (Checker<=0) {
			int Temp = 0;
			Temp = Vehicles.Length + Checker;
			Temp=SpeedBars.Length + Checker;
			Checker = Temp;
			
			
		}
		// Checker reaching 0 is reset to the length, which the modulo maps back to index 0.
		// Checker 2 with 4 vehicles gives index 2.
		assigner = Checker % Vehicles.Length;
		assigner = Checker % SpeedBars.Length;
		
		
		
		PlayerPrefs.SetInt ("Selected_Gun", assigner);
		print ("Left Button PlayerPref " + PlayerPrefs.GetInt ("Selected_Gun"));
		Vehicles [assigner].gameObject.SetActive (true);
		SpeedBars [assigner].gameObject.SetActive (true);
		Show_Vehicle_State ();
		
	}

	// The browsed vehicle's price, and Lock and buy_Button while it is not owned, Select_Button once it is.
	void Show_Vehicle_State()
	{
		// The flag is 1 only for vehicle 0 or after Yes_Pressed has bought that vehicle.
		bool owned = PlayerPrefs.GetInt ("car_Buyed" + assigner) == 1;
		V_Price_Text.text = ""+Vehicles_Price [assigner];
		Lock.SetActive (!owned);
		buy_Button.SetActive (!owned);
		Select_Button.SetActive (owned);
	}
	
	
	public void Buy_Button_Pressed()
	{
		print ("Buy Pressing");
		audio_Obj.playButtonClickSound();
		// A vehicle already owned is not sold again.
		if (PlayerPrefs.GetInt ("car_Buyed" + assigner) == 1)
			return;
		
		print ("PP" + PlayerPrefs.GetInt ("Total_Earning"));


		print ("VP" + Vehicles_Price[assigner]);
		
		// When the player can afford it, as with 1500 earned against a 1000 price, this opens the
		// confirmation and hides the background and vehicle; Yes_Pressed or No_Button_Pressed
		// restores them.
		if ((PlayerPrefs.GetInt ("Total_Earning")) >= (Vehicles_Price [assigner])) {
			
			Are_You_Sure.SetActive (true);
			BackGround.SetActive (false);

			Vehicles [assigner].SetActive (false);
			
		} else {
			Not_Enough_Money.SetActive (true);
			// Cancellor hides the notice after three seconds.
			StartCoroutine (Cancellor ());

		}
		
	}
	public void Back_Button_Pressed()
	{
		audio_Obj.playButtonClickSound();
		SceneManager.LoadScene("MainMenu");

	}
	
	
	public void Yes_Pressed()
	{
		audio_Obj.playButtonClickSound();
		
		
		print ("Yes Pressing");
		
		Vehicles [assigner].SetActive (true);
		PlayerPrefs.SetInt ("car_Buyed" + assigner, 1);


		Select_Button.SetActive (true);
		
		BackGround.SetActive (true);
		Are_You_Sure.SetActive (false);
		
		
		
		// Buy_Button_Pressed already checked that earnings cover this price, so 1500 earned minus
		// 1000 leaves 500.
		PlayerPrefs.SetInt("Total_Earning", PlayerPrefs.GetInt("Total_Earning") - Vehicles_Price[assigner]);
		Total_Earning_text.text = ""+PlayerPrefs.GetInt("Total_Earning");
		
		PlayerPrefs.SetInt ("car_Buyed" + assigner, 1);
		
	
		buy_Button.SetActive (false);
		Lock.SetActive(false);
		V_Price_Text.enabled = false;

	}
	
	
	public void No_Button_Pressed()
	{
		audio_Obj.playButtonClickSound();
		
		
		Vehicles [assigner].SetActive (true);
		
		BackGround.SetActive (true);
		Are_You_Sure.SetActive (false);
		
		
	}
	
	public void Select_Button_Pressed()
	{
		audio_Obj.playButtonClickSound();
		// Selected_Gun already holds this index from the last arrow press or from Start.
		Vehicles [assigner].SetActive (false);
	
		SceneLoader();
	}
	
	void SceneLoader()
	{
		SceneManager.LoadScene ("Level_Selection_Scene");
	}
	
	
	
	
	IEnumerator Move_To_Game_Play () {
		
		yield return new WaitForSeconds (10);
		SceneManager.LoadScene ("Mode_Selection_Scene");
	}
	IEnumerator Cancellor () {
		
		yield return new WaitForSeconds (3);
		Not_Enough_Money.SetActive (false);
	}


	/// <summary>
	/// Writes the singleton's quality and sound settings to PlayerPrefs whenever the app pauses.
	/// </summary>
	public void OnApplicationPause()
	{
		
		PlayerPrefs.SetInt("Quality_Integer", Singleton_Cls.Instance.quality_Integer);
		PlayerPrefs.SetInt("Sound_Value", Singleton_Cls.Instance.Sound_Mode);
		Debug.Log("Quality_Integer" + Singleton_Cls.Instance.quality_Integer);
		Debug.Log("Sound_Value" + Singleton_Cls.Instance.Sound_Mode);
			print("Quiting Game");
		
	}
	public void Add_Calling_One()
	{
		Debug.Log ("Check");
	}

	/// <summary>
	/// Writes the same two settings when the app quits.
	/// </summary>
	public void OnApplicationQuit()
	{
		PlayerPrefs.SetInt("Quality_Integer", Singleton_Cls.Instance.quality_Integer);
		PlayerPrefs.SetInt("Sound_Value", Singleton_Cls.Instance.Sound_Mode);
		print("Quiting Game");
			Debug.Log ("Quality_Integer" + Singleton_Cls.Instance.quality_Integer);
			Debug.Log ("Sound_Value" + Singleton_Cls.Instance.Sound_Mode);
		
		
	}
	void onRewardedVideoClosedEvent(string adUnitId)
	{
		Debug.Log ("onRewardedVideoClosedEvent: ");
		// Each closed rewarded video adds 1000 to the saved earnings and refreshes the label.
		PlayerPrefs.SetInt("Total_Earning", PlayerPrefs.GetInt("Total_Earning") + 1000);
		Total_Earning_text.text = ""+PlayerPrefs.GetInt("Total_Earning");
	}

	void OnDisable()
	{
		// Removes the handler added in Start, so the static event stops calling into this screen.
		MoPubManager.OnRewardedVideoClosedEvent -= onRewardedVideoClosedEvent;
	}
	}
