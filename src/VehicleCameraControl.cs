/*
 * Drives a chase camera behind a vehicle's Rigidbody. Update finds the target (re-searching for
 * the Player tag every frame if AutoAssignPlayer is set), eases a roll angle toward the car's
 * sideways speed and widens the field of view with speed. FixedUpdate eases yaw and height, places
 * the camera distance units behind along that yaw, aims at the car and applies the roll.
 * FixedUpdate does nothing until both playerCar and playerRigid are set.
 */
using UnityEngine;

[AddComponentMenu("PRIBENIX Vehicle Physics 2.0/Camera Effects/VehicleCameraControl")]
public class VehicleCameraControl : MonoBehaviour {
	[Tooltip("The target we are following")]
	public Transform playerCar;
	private Rigidbody playerRigid;

	Camera cam;

	[Tooltip("The distance in the x-z plane to the target")]
	public float distance  = 10.0f;
	[Tooltip("the height we want the camera to be above the target")]
	public float height  = 5.0f;
	[Tooltip("how much the camera dips when going off a ramp, for example")]
	public float heightDamping  = 2.0f;
	public float rotationDamping  = 3.0f;

	[Tooltip("the camera's FOV increases and adds a good sense of speed. I recommend enabling it.")]
	public bool useZoom = true;
	public float defaultFOV = 60.0f;
	public float zoomMultiplier = 0.3f;

	[Tooltip("will the camera look behind the car when reversing")]
	public bool lookBack = true;

	[Tooltip("tilts the camera on the z axis based on steer angle. (Seen in need for speed games)")]
	public bool useTilt = true;

	public float maximumTilt = 15f;
	float defaultHeight = 0;

	float tiltAngle = 0;

	[Tooltip("Find the player automatically?")]
	public bool AutoAssignPlayer = true;

	void Start () {
		if(!playerCar)
			return;
		
		playerRigid = playerCar.GetComponent<Rigidbody>();

		cam = GetComponent<Camera>();
	}
	
	void Update () 
	{
		if(AutoAssignPlayer)
		{
			GameObject target = GameObject.FindGameObjectWithTag("Player");
			// With auto-assign on and no tagged object, the whole frame is skipped, zoom and tilt
			// included, even if a car was assigned by hand.
			if(!target)
				return;
			
			playerCar = target.GetComponent<Rigidbody>().transform;
		}

		if(!playerCar)
			return;
		
		if(playerRigid != playerCar.GetComponent<Rigidbody>())
			playerRigid = playerCar.GetComponent<Rigidbody>();

		// Sideways local speed is doubled and capped at ±35, then approached at rate 2 per second;
		// 10 units/s sideways targets 20.
		tiltAngle = Mathf.Lerp(tiltAngle, Mathf.Clamp(playerCar.InverseTransformDirection(playerRigid.velocity).x * 2.0f, -35, 35), Time.deltaTime * 2.0f);

		if(!cam)
			cam = GetComponent<Camera>();
	
		// Zoom grows linearly with speed: 20 units/s with multiplier 0.3 gives 60 + 6 = 66.
		if(useZoom)
			cam.fieldOfView = defaultFOV + (playerRigid.velocity.magnitude * zoomMultiplier);
	}

	void FixedUpdate () {
		if(!playerCar || !playerRigid)
			return;

		// Forward local speed times 3, so below -5 means reversing faster than about 1.7 units/s.
		float Z = playerRigid.transform.InverseTransformDirection(playerRigid.velocity).z * 3;

		Vector3	wantedEulerAngles = playerCar.eulerAngles;
		float	wantedHeight = playerCar.position.y + height;
		
		float	currentRotationAngle = transform.eulerAngles.y;
		float	currentHeight = transform.position.y;

		// Held keys swing the view to a side or the rear; the reverse check below overrides them.
		if(Input.GetKey ("v")) { wantedEulerAngles.y = (playerCar.eulerAngles.y - 90.0f); }
		if(Input.GetKey ("n")) { wantedEulerAngles.y = (playerCar.eulerAngles.y + 90.0f); }
		if(Input.GetKey ("b")) { wantedEulerAngles.y = (playerCar.eulerAngles.y + 180.0f); }

		if(Z < -5 && lookBack)
		{
			wantedEulerAngles.y = (playerCar.eulerAngles.y + 180.0f);
		}

		// Only yaw and height are smoothed, so the offset ignores the car's pitch and roll.
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedEulerAngles.y, rotationDamping   * Time.deltaTime);
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping   * Time.deltaTime);
		
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

		transform.position = playerCar.position;
		transform.position -= currentRotation * Vector3.forward * distance;
		transform.position = new Vector3(transform.position.x, currentHeight + defaultHeight, transform.position.z);

		// LookAt sets pitch toward the car; the tilt step then replaces only the roll.
		transform.LookAt (playerCar);

		// With useTilt, roll follows tiltAngle, limited to ±maximumTilt.
		if(useTilt)
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Mathf.Clamp(tiltAngle, -maximumTilt, maximumTilt));
	}
}
