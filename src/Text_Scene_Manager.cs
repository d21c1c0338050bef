/*
 * Loads the scene named main(Mobile) when movetovehicleselection is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Text_Scene_Manager : MonoBehaviour {

	public void movetovehicleselection(){
		SceneManager.LoadScene ("main(Mobile)");
	}
}
