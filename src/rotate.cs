using UnityEngine;

/************************************************************************************************
 *
 * This script spins the rigidbody of the object it is attached to around its up axis by
 * applying a constant torque scaled by the rigidbody's mass.
 * 
 ***********************************************************************************************/

[AddComponentMenu("SPB Vehicle Physics 2.0/Extras/rotate")]
public class rotate : MonoBehaviour
{

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
			// Scaling by mass keeps the spin-up similar across bodies of different weight. Torque
			// is added every physics step.
			GetComponent<Rigidbody>().AddTorque (transform.up * 5000f * GetComponent<Rigidbody>().mass); 

        }
    }
