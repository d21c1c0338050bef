/******************
This is an example of how you could reward the player for doing stunts
The idea is that the more points you get, the faster your vehicle's turbo charge bar fills
Game designers or creatives can then fine tune how long you want each car to be usable for. Players
would have to race until they can use their turbo again. 
Alternatively, you can save the total points somewhere to set as an experience/leveling experience
similar to need for speed games
*******************/

using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inspector-exposed settings for StuntDetector, serialized so they appear as a foldout on the
/// component.
/// </summary>
[System.Serializable]
public class AdvancedStuff
{
	[Tooltip("automatically finds and assigns the informer and score texts, if it is in your current scene.")]
	public bool autoFindController = true;
	public float slipLimit = 0.3f;			// How much should the vehicle wheel slip before it is a drift?
}

[AddComponentMenu("PRIBENIX Vehicle Physics 2.0/Extras/StuntDetector")]
public class StuntDetector : MonoBehaviour {
	public Text scoreCounter;
	public Text informerText;
	public AdvancedStuff advanced;
	WheelCollider[] inspectedWheels;		// The wheels we want to inspect. Collider only wheels, if you have otherwise set them up
	bool drifting;
	bool jumping;
	float driftScore, jumpScore;			// How many points you got from drifting or jumping in the current stunt
	public float totalScore;
	bool colliding;
	Rigidbody rb;
	int multiplier = 1;
	float multiplierTimer;
	
	/// <summary>
	/// With autoFindController set, scene objects named "Informer" and "Score" must exist and carry
	/// a Text, or Find/GetComponent fails here.
	/// </summary>
	void Awake() {
		if (advanced.autoFindController)
		{
			informerText = GameObject.Find("Informer").GetComponent<Text>();
			scoreCounter = GameObject.Find("Score").GetComponent<Text>();
		}
		informerText.text = string.Empty;
		rb = GetComponent<Rigidbody>();
		inspectedWheels= GetComponentsInChildren<WheelCollider>();
	}
	
	/// <summary>
	/// Runs per physics step, so scores grow per step rather than per second.
	/// </summary>
	void FixedUpdate()
	{
		scoreCounter.text = totalScore.ToString(); // update score GUI
		DetectDrift();
		DetectAir();
	}
	
	void DetectDrift() {
		// render drift score
		foreach (WheelCollider wheel in inspectedWheels) { // determine if the car is drifting, and how long it has been drifting
			WheelHit wheelhit;
			wheel.GetGroundHit(out wheelhit);
			
			WheelHit wheelhit2;
			wheel.GetGroundHit(out wheelhit2);

			// Both hits come from the same wheel, so this average equals that wheel's own
			// sidewaysSlip.
			float avgSlip = (wheelhit.sidewaysSlip+wheelhit2.sidewaysSlip) / 2;

			if ((Mathf.Abs(avgSlip) >= advanced.slipLimit) && (rb.velocity.magnitude > 10)) {
				drifting = true;
				break; // one slipping wheel is a drift
			}
			else {
				drifting = false;
			}
		}
		
		if (drifting) {
			if (colliding) { // if you're drifting and colliding with something, reset drift info
				multiplierTimer = 0;
				multiplier = 1;
				driftScore = 0;
				if (colliding)
				{
					informerText.text = "Crashed!";
					StartCoroutine("delayedMessage");
				}
			} else if (!colliding) { // calculate the score generated
				// Inside FixedUpdate Time.deltaTime is the fixed step, so this counts seconds of
				// continuous clean drifting.
				multiplierTimer+= Time.deltaTime;
				// Two points per physics step; at the default 0.02 s step that is 100 points per
				// second before the multiplier.
				driftScore+= 2;
				// Checks run in ascending order so the highest passed threshold wins, e.g. 10 s of
				// drifting gives multiplier 5.
				if (multiplierTimer > 2) {multiplier = 2;}
				if (multiplierTimer > 4) {multiplier = 3;}
				if (multiplierTimer > 6) {multiplier = 4;}
				if (multiplierTimer > 9) {multiplier = 5;}
				if (multiplierTimer > 12) {multiplier = 6;}
				if (multiplierTimer > 18) {multiplier = 7;}
				if (multiplierTimer > 25) {multiplier = 8;}
				if (multiplierTimer > 32) {multiplier = 9;}
				if (multiplierTimer > 40) {multiplier = 10;}
			}
		} else { // if not drifting, reset multiplier and timer and finalize score drift
			multiplierTimer = 0;
			// Drift points bank only when the drift ends without contact; e.g. 500 points at X5
			// adds 2500.
			totalScore+= colliding? 0 : driftScore*multiplier;
			driftScore = 0;
			multiplier = 1;
		}

		// show drift score
		if (!colliding && !jumping) {
			informerText.text = drifting ? ("Drift!: "+driftScore+" X"+multiplier) : string.Empty;
		}
	}
	
	/// <summary>
	/// As with drifting, only the last wheel's grounded state sets jumping.
	/// </summary>
	void DetectAir() {
		foreach (WheelCollider wheel in inspectedWheels) { // determine if the car is off the ground at certain velocity
			if ((!wheel.isGrounded) && (rb.velocity.magnitude > 10)) {
				jumping = true;
			}
			else {
				jumping = false;
			}
		}

		if (jumping) {
			if (colliding) { // if you're in the air and colliding? reset your jump score
				jumpScore = 0;
				if (colliding) {
					informerText.text = "Crashed!";
					StartCoroutine("delayedMessage");
				}
			} else if (!colliding) { // otherwise calculate the score air time generates
				jumpScore+= 3;
			} 
		} else {
			// Air points bank on landing unless the car is touching something at that moment.
			totalScore+= colliding? 0 : jumpScore;
			jumpScore = 0;
		}

		// show air score
		if (!colliding && !drifting) {
			informerText.text = jumping ? ("Air Time!: +"+jumpScore) : string.Empty;
		}
	}
	
	/// <summary>
	/// A single flag, so touching two objects and leaving one clears it while the other still
	/// touches.
	/// </summary>
	void OnCollisionEnter(Collision other) { 
		colliding = true;
	}
	
	void OnCollisionExit(Collision other) { 
		colliding = false;
	}
	
	/// <summary>
	/// Started by name, so renaming this method silently stops the message from clearing.
	/// </summary>
	IEnumerator delayedMessage()
	{
		yield return new WaitForSeconds(1.0f);
		informerText.text = string.Empty;
	}
}
