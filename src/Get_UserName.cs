/*
 * Stores the text handed to GetInput in the static Name, where other scenes read it, then opens
 * vehicle selection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Get_UserName : MonoBehaviour
{
	[SerializeField]
	private InputField input;
	public static  string Name;

	public void GetInput(string guess)
	{
		Debug.Log("You Entered : " + guess);
		
		input.text = guess;
		Name = guess;
		SceneManager.LoadScene ("Vehicle_Selection_Scene");

	}


}
