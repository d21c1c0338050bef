/*
 * Ranks the player at a finish trigger by counting every collider that enters it; the player's
 * count becomes their position, 500 is added to the saved earnings, and any position past first
 * shows the fail screen and freezes the game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class CarPoistionCheck : MonoBehaviour
{
  public int collided;
public int position;
public Text DisplayPosition;
public Text test;
public Text Coins;
public Text FirstPosition;
 public GameObject Failed;
 public GameObject WinTrigger;



private void Start()
{
    collided = 0;
}
private void Update()
{
    
}
private void OnTriggerEnter(Collider other)
{
  // Counts every entry, so two earlier arrivals make the player third.
  collided = collided+1;
  Debug.Log(collided);
 
 if(other.gameObject.tag=="PlayerCol")
 {
      position = collided;
      PlayerPrefs.SetInt("Total_Earning", PlayerPrefs.GetInt("Total_Earning") + 500);
      FirstPosition.text = Get_UserName.Name;
      Coins.text = 500.ToString();

      DisplayPosition.text = "Position:" + position + "Coins :" + Coins.text;
      if(position>1)
      {
       Failed.gameObject.SetActive(true);
      WinTrigger.gameObject.SetActive(false);
          test.text = "Your Position : " + position;
       DisplayPosition.text = "Position:" + position;
       AudioListener.volume=0f;
       // A zero time scale halts physics and time-scaled updates.
       Time.timeScale=0f;
      Debug.Log("Fail Hogya hahha");
      }
 }
}
  
  
}
