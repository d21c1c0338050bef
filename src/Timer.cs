/*
 * Counts timeLeft down once per second and shows it as a Ready label. When it reaches zero, the
 * countdown stops and the label is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {
	public Text countdownText;
	public int timeLeft = 3; 

	void Start () {
		StartCoroutine ("LoseTime");
	}

	void Update () {
		countdownText.text = "Ready= " + timeLeft;
		if (timeLeft <= 0) {
			StopCoroutine ("LoseTime");
			countdownText.text = string.Empty;
		}
	} 

	IEnumerator LoseTime() {
		while(true) {
			yield return new WaitForSeconds(1);
			timeLeft--;
		}
	}
}
