using UnityEngine;

/// <summary>
/// Serialized so arrays of effects and sounds can be edited inline on a component that holds this.
/// </summary>
[System.Serializable]
public class CollisionFX 
{	
	public GameObject[] collisionParticles = new GameObject[1];  // The prefabs that will be instantiated
	
	public AudioClip[] crashSounds = new AudioClip[1];  //The sounds used by the script on impact
	/// <summary>
	/// Ranges cap the Inspector slider only; nothing here keeps min below max.
	/// </summary>
	[Range(0.0f, 2.0f)]												// Simply for setting the max and min volume ranges a bit easier
	public float minCrashVolume = 0.45f;						// A minimum volume that the crash sound cannot go below
	[Range(0.0f, 2.0f)]												// Simply for setting the max and min volume ranges a bit easier
	public float maxCrashVolume = 1.0f;							// A maximum volume that the crash sound cannot go above
}
