/*
 * Ends a race when a collider tagged PlayerCol enters this trigger. Any place but first shows the
 * fail panel. First place shows the win panel, an interstitial ad and the score. In both cases
 * audio is muted and time is paused.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Success : MonoBehaviour {
	public StuntDetector score;
	public Text PlayerScore;

	public GameObject Win;
	public AudioSource WinSound;
	public GameObject Failed;
	public GameObject WinTrigger;
	// Use this for initialization
	void Start () {
		score = FindObjectOfType <StuntDetector>();
	}
	/// <summary>
	/// Called only from OnTriggerEnter. It advances the saved level and the video counter only when
	/// Level_To_Load equals StaticVariables.MaxLevels.
	/// </summary>
	void OnGUI2 () {

		Win.SetActive (true);
		MoPubAds.showAd (MoPubAds._interstitialOnGpEndId);

        PlayerScore.text = score.totalScore.ToString();

        if (PlayerPrefs.GetInt("Level_To_Load") == StaticVariables.MaxLevels) {
            PlayerPrefs.SetInt ("Level_To_Load", PlayerPrefs.GetInt ("Level_To_Load") + 1);
            PlayerPrefs.SetInt ("Level_To_watchvideo", PlayerPrefs.GetInt ("Level_To_watchvideo") + 1);
            print ("Success Value" + PlayerPrefs.GetInt ("Level_To_Load"));
            PlayerScore.text = score.totalScore.ToString ();
            Debug.Log (PlayerScore);
            Time.timeScale = 0f;
        }



		Debug.Log ("hello");
	}


	void OnTriggerEnter(Collider other){

		if (other.gameObject.tag == "PlayerCol") {

			int position = FindObjectOfType<CarPoistionCheck> ().position;
			// Position 1 is first place; any higher number counts as a loss.
			if (position > 1) {

				Failed.gameObject.SetActive (true);
				WinTrigger.gameObject.SetActive (false);

				AudioListener.volume = 0f;
				Time.timeScale = 0f;
				Debug.Log ("Fail Hogya hahha");
				return;
			}

			OnGUI2 ();
			WinSound.Play ();
			AudioListener.volume = 0f;
			Time.timeScale = 0f;

		}

	}
}
