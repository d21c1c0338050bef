using UnityEngine;

namespace SPVP2
{
	/// <summary>
	/// Marks the player's vehicle, which MobileControls looks up.
	/// </summary>
	public class VehicleControlInput : MonoBehaviour
	{
	}
}
