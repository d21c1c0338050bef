/*
 * Displays the name Get_UserName stored in its static field, and opens vehicle selection on
 * request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class Get_Username_Player : MonoBehaviour {

public Text GIveMeName;
	void Start () {

		GIveMeName.text = Get_UserName.Name;
		


	}



	public void VehicleSelection()
	{
		SceneManager.LoadScene ("Vehicle_Selection_Scene");
	}




}
