using UnityEngine;

/// <summary>
/// Keeps the one of the car's cameras that switcher picks active.
/// </summary>
public class Camera_Handling_Script : MonoBehaviour {

	public int switcher;
	public GameObject[] Cameras;

	void Update () {
		for (int a = 0; a < Cameras.Length; a++) {
			Cameras [a].SetActive (a == switcher);
		}
	}
}
