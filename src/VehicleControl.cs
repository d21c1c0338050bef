using UnityEngine;
using System.Collections;

[AddComponentMenu ("PRIBENIX Vehicle Physics 2.0/Vehicle Movement/VehicleControl")]

[RequireComponent(typeof (Rigidbody))]
[RequireComponent(typeof (AudioSource))]

public class VehicleControl : MonoBehaviour
{
    public Vector3 centerOfMass;
    public GearBox Transmission;

    [Tooltip("If you're too lazy to configure the wheel colliders yourself, choose one of the wheel collider setups I've made in the script. Types are: Drift: Low friction, Grip: high friction, Best Setup: the best results a wheel collider can give you.")]
    public Handling CarHandlingType = Handling.BestSetup;
    public CarWheel[] wheels = new CarWheel[0];
	WheelData[] m_wheelDatas = new WheelData[0];

    [Range(0, 90)]
    [Tooltip("the highest steer angle at low speeds")]
    public float maxSteer = 25f;

    [Range(0, 90)]
    [Tooltip("the highest steer angle at high speeds")]
    public float lowestSteer = 10f;

    [Tooltip("the number that determines how fast the steering subsides")]
    public float speedSteerRate = 100f;

    [Range(0, 6)]
    [Tooltip("time until the car starts to lose traction and does burnouts and donuts and other cool stuff. Physically speaking, kind of unrealistic. But we're dealing with an arcade racer here. This option is disabled with the use of Traction Control")]
    public float slipTime = 2.5f;


    [Header("Driving")]
    [Space(2)]

    [Tooltip("the downward push on the car as it speeds up. Adds grip")]
    [Range(0, 10)]
    public float downForce = 5f;
    [Tooltip("top speed in gear D")]
    public float topSpeed = 150f;

    [Tooltip("top speed in gear R")]
    public float topReverseSpeed = 50f;

    [Tooltip("AKA acceleration")]
    public float maxTorque = 2500f;

    [Tooltip("number of drive gears the car has excluding the reverse gear.")]
    public int Gears = 6;
    [Tooltip("The time it takes for the car to change into the approprite gear")]
    public float gearShiftDelay = 0.1f;
    [Tooltip("skips the gear shift delay in first gear (may be helpful for slow cars)")]
    public bool skipFirstGear = false;
    public bool revLimiter = false;

    public float[] privateGearRatio;

    [Header("Braking")]
    [Space(2)]
    public float maxBrakeTorque = 2000f;
    [Tooltip("how much strength the handbraking slip has has based on this slider")]
    [Range(0.02f, 0.1f)]
    public float handBrakeSlipStrength = 1f;

    [Tooltip("if you dont wan't spinouts, this options disables it")]
    public bool tractionControl = false;

    [Header("Driving Assists")]

    [Tooltip("Pushes the rigidbody based on which direction the rigidbody is sliding by calculating the forward and sideways slip of the wheelColliders. Disabling this option makes the car drift harder, therefore making it spinout more.")]
    public bool DriftHelper = true;
    [Range(0, 1)]
    public float DriftHelperStrength = 0.5f;

    [Tooltip("the slip threshold a wheel has to reach before it's power will be cut off ")]
    public float TCslipLimit = 0.3f;

    #region Private Gameobjects and Elements

    [HideInInspector]
    public float throttle = 0f;
    [HideInInspector]
    public float brake = 0f;
    [Range(-1, 1)]
    private float steerInput = 0f;
    private float boostValue = 0;


    public bool DisableControls = false;

    private Rigidbody m_Rigidbody;
    [HideInInspector]
    public int m_currentGear = 0;
    [HideInInspector]
    public float m_engineRPM = 0f;
    [HideInInspector]
    public float m_currentSpeed = 0f;
    [HideInInspector]
    public AnimationCurve[] powerCurves;

    AudioSource gearSound, engineSound, crashSound, boostSound, turboSound;
    int poweredWheels = 0;

    #endregion 
    #region UI ELEMENTS and boost

    [HideInInspector]
    public bool Shifting = false;
    bool reversing = false;
    [Range(0, 1)]
    public float rpmSlider = 0;
    float revRate = 0;

    bool boosting = false;

    public GameObject NosButton;
    public GameObject BoostButton;
    #endregion

    #region Hidden Private Objects
    private float timer = 0f;
    private float timerStamp = -1f;
    private float newRotValueMotor = 0f;
    private float newRotValueIdle = 0f;
    private float speedSteerFactor = 0f;
    private bool handBraking = false;
    private float speedFactor = 0f;
    #endregion

    [System.Serializable]
    public class AudioAndEngine
    {
        [Header("Sounds and FX")]


        public AudioClip EngineClip;
        [Space(5)]

        public WheelCollider[] GroundCheckers;
        public ParticleEmitter[] exhaustFlames;
        public Material brakeMat;
        public float shiftRate = 2000;
        [Tooltip("Radius of the gizmo that shows which direction the cars weight will go in")]

        public AudioClip gearShiftClip;
        public AudioClip turboWhistle;
        public float turboWhistleVolume = 0.11f;
        public float GearShiftClipVolume = 0.1f;

        [Tooltip("the different clips that play on collision")]
        public float MaxRPM = 5000f;
        public float IdleRPM = 1000f; //no need naming it idle, the min rpm can't go bellow the assigned variable

        public float minEngineVolume = 0.04f;
        public float maxEngineVolume = 1f;

        public float IdlePitch = 1f, MaxPitch = 4f;

    }
    public AudioAndEngine AudioAndEngineAttributes = new AudioAndEngine();

    [System.Serializable]
    public class Display
    {
        [Header("Display")]
        [Tooltip("allows the speedometer to be displayed on screen")]
        public bool showGUI = false;
        [Tooltip("allows the speedometer values to be shown on the screen")]
        public bool showTelemetry = true;
        [Tooltip("the texture that shows the tachometer")]
        public Texture2D Tachometer;
        [Tooltip("the texture that shows the tachometer's needle")]
        public Texture2D TachoNeedle;
        [Tooltip("the point that the needle resets to")]
        public float restingAngle = -90;
        [Tooltip("the angle the needle should change into")]
        public float maxAngle = 90;
        public Vector2 size = new Vector2(300, 300);
    }
    public Display GUIAndDisplay = new Display();

    [System.Serializable]
    public class CollisionFX
    {
        [Header("Collision FX")]
        [Tooltip("the different clips that play on collision")]
        public AudioClip[] crashSounds;
        [Tooltip("the particles that appear on collision")]
        public GameObject[] collisionParticles;
        [Tooltip("the volume the collision clip will have")]
        public float maxCrashVolume = 1f;
        public float minCrashVolume = 0.3f;
    }
    public CollisionFX CrashEffects = new CollisionFX();

    [System.Serializable]
    public class Nitro
    {
        [Header("NOS/Nitrous")]
        [Tooltip("the particles for when you hold onto the boost button")]
        public ParticleEmitter[] boostFlames;
        [Tooltip("the turbo/nitrous sound")]
        public AudioClip boostClip;

        [Range(0, 1)]
        public float boostClipVolume = 1f;
    }
    public Nitro BoostControl = new Nitro();
    public float boostLeft = 100f;

    // Use this for initialization
    void Start ()
    {
        foreach (ParticleEmitter flames in AudioAndEngineAttributes.exhaustFlames)
        {
            flames.emit = false;
        }
        foreach (ParticleEmitter flames in BoostControl.boostFlames)
        {
            flames.emit = false;
        }
        // Rev speed scales with torque: the default maxTorque of 2500 gives revRate 2.5, the
        // per-second rate used for the handbrake rev lerp.
        revRate = maxTorque / 1000;

        // no need to continue if theres no adequite wheels for the script to actually function at all
        if (wheels.Length == 0)
        {
            // Every method that loops over wheels depends on this array, so the component turns
            // itself off instead.
            Debug.LogError("no adequite wheels found on the car. try entering a number for how many wheels you like. For now, the script will be disabled");
            enabled = false;
			return;
        }

		// Setup wheel data
		m_wheelDatas = new WheelData[wheels.Length];
		for(int i = 0; i < m_wheelDatas.Length; i++)
		{
			m_wheelDatas[i] = new WheelData();
			m_wheelDatas[i].wheel = wheels[i];

			if (wheels[i].collider == null)
				Debug.LogError("One of the wheel elements is missing a wheel collider. Specifically, the object: " + gameObject.name);
			if (wheels[i].tireObj == null)
				Debug.LogError("One of the wheel elements is missing a wheel object. Specifically, the object: " + gameObject.name);

			m_wheelDatas[i].wc = wheels[i].collider;
			m_wheelDatas[i].transform = wheels[i].tireObj;

		}

		// save slip values
		SetSlipValues();

        // make sure there's an audio source for the engine sound
        if (!GetComponent<AudioSource>())
        {
            gameObject.AddComponent<AudioSource>();
        }

        GetComponent<AudioSource>().clip = AudioAndEngineAttributes.EngineClip;
        GetComponent<AudioSource>().spatialBlend = 1;
        GetComponent<AudioSource>().dopplerLevel = 0.1f;
        GetComponent<AudioSource>().minDistance = 7;
        GetComponent<AudioSource>().loop = true;

        GetComponent<AudioSource>().playOnAwake = true;
        GetComponent<AudioSource>().Play();

        // setup turbo sounds
        if(AudioAndEngineAttributes.turboWhistle)
        {
            // Turbo starts silent and looping; HandleAudio raises its volume with the throttle.
            turboSound = SetupSound("turboSource", 7, 0, AudioAndEngineAttributes.turboWhistle, true, false);
        }

        foreach (CarWheel wheel in wheels)
        {
            if (wheel.motor)
            {
                poweredWheels++;
            }
        }


        //assigning boost sounds
        if (BoostControl.boostClip)
        {
            GameObject BoostAudioSource = new GameObject("BoostAudio");
            BoostAudioSource.transform.parent = transform;
            BoostAudioSource.transform.position = Vector3.zero;
            BoostAudioSource.transform.rotation = transform.rotation;
            BoostAudioSource.AddComponent<AudioSource>();
            boostSound = BoostAudioSource.GetComponent<AudioSource>();

            boostSound.clip = BoostControl.boostClip;
            boostSound.minDistance = 10f;
            boostSound.dopplerLevel = 0;
            boostSound.spatialBlend = 1;
            boostSound.loop = false;

            boostSound.transform.parent = transform;
            boostSound.transform.position = transform.position;
        }
		m_Rigidbody = GetComponent<Rigidbody>();
	}


	private void SetSlipValues()
	{
		foreach(CarWheel wheel in wheels)
		{
			foreach(WheelData wheelData in m_wheelDatas)
			{
				if (wheelData.wheel != wheel) continue; // each wheel data keeps its own wheel's friction
				wheelData.forwardSlip = wheel.collider.forwardFriction;
				wheelData.sidewaySlip = wheel.collider.sidewaysFriction;
			}
		}
	}

    // This function creates a speaker object for audio playback and default settings
    public AudioSource SetupSound(string name, float dist, float volume, AudioClip clip, bool loop, bool destroy)
    {
        GameObject speaker = new GameObject(name);
        speaker.transform.position = transform.position;
        speaker.transform.rotation = transform.rotation;
        speaker.transform.parent = transform;
        speaker.AddComponent<AudioSource>();
        speaker.GetComponent<AudioSource>().clip = clip;
        speaker.GetComponent<AudioSource>().minDistance = dist;
        speaker.GetComponent<AudioSource>().volume = volume;
        speaker.GetComponent<AudioSource>().loop = loop;
        speaker.GetComponent<AudioSource>().spatialBlend = 1;
        speaker.GetComponent<AudioSource>().dopplerLevel = 0;
        speaker.GetComponent<AudioSource>().Play();
        if(destroy)
        {
            // Destroy-after-play is timed to the clip length, so a destroying sound needs a clip.
            Destroy(speaker, clip.length);
        }
        return speaker.GetComponent<AudioSource>();
    }
    // applies center of mass to rigidbody component
    private void LateUpdate()
    {
        // The wanted centre of mass is reapplied whenever the rigidbody's value differs from the
        // field, so changes made in the Inspector take effect while playing.
        if (m_Rigidbody.centerOfMass != centerOfMass)
        {
            GetComponent<Rigidbody>().centerOfMass = centerOfMass;
        }
    }

    void Update()
    {
        BrakeLights();
    }

    void BrakeLights()
    {
        if (!AudioAndEngineAttributes.brakeMat)
            return;

        // Brake light brightness equals the size of the negative throttle, so half reverse input
        // gives emission 0.5.
        if ((throttle < 0 && !reversing) || handBraking)
        {
            AudioAndEngineAttributes.brakeMat.SetFloat("_Emission", Mathf.Abs(throttle));
        }
        else
        {
            AudioAndEngineAttributes.brakeMat.SetFloat("_Emission", 0);
        }
    }

    public void Boosting(bool boostButton)
    {
        //if there's no boost clip, don't even bother with this function
        if (!BoostControl.boostClip)
            return;
        // Boost only engages above 5 m/s, so it cannot be used from a standstill.
        if (boostButton == true && boostLeft > 0 && m_Rigidbody.velocity.magnitude > 5)
        {
            boosting = true;
            boostValue = 0.7f;
            // Boost drains 20 units per second, so a full tank of 100 lasts about 5 seconds of
            // held boost.
            boostLeft -= Time.deltaTime * 20;

            foreach (ParticleEmitter flames in BoostControl.boostFlames)
            {
                //if the car is shifting, boost flames dont activate
                if (!Shifting)
                    flames.emit = true;
            }

            if (!boostSound.isPlaying)
            {
                boostSound.loop = false;
                boostSound.volume = BoostControl.boostClipVolume;
                boostSound.Play();
            }
        }
        else
        {
            boosting = false;
            boostValue = 0;
            if (boostLeft < 100)
                foreach (ParticleEmitter flames in BoostControl.boostFlames)
                {
                    if (!Shifting)
                        flames.emit = false;
                }
            if (boostSound.isPlaying)
            {
                boostSound.volume = 0;
                boostSound.Stop();
                boostSound.loop = false;
            }
        }

        // The buttons are hidden only once boostLeft goes below 0. Both NosButton and BoostButton
        // must be assigned, or this line throws.
        if (boostLeft < 0)
        {
            NosButton.gameObject.SetActive(false);
            BoostButton.gameObject.SetActive(false);
        }


        // Refilling can push boostLeft past 100, and this line brings it back to 100 on the next
        // call.
        if (boostLeft > 100f)
        {
            boostLeft = 100f;
        }
        else if (!boosting)
        {
            if (boostSound.isPlaying)
            {
                boostSound.volume = 0;
                boostSound.Stop();
                boostSound.loop = false;
            }
        }

        // Each wheel that is airborne or sliding sideways past 0.3 refills boost at 0.3 per second
        // while the car moves faster than 5 m/s. Four sliding wheels refill 1.2 per second.
        foreach (CarWheel wheel in wheels)
        {
            WheelHit hit;
            wheel.collider.GetGroundHit(out hit);
            if (!wheel.collider.isGrounded || hit.sidewaysSlip > 0.3f)
            {
                if (m_Rigidbody.velocity.magnitude > 5f)
                {
                    boostLeft += Time.deltaTime * 0.3f;
                }
            }
            else
            {
                boostLeft += Time.deltaTime * 0;
            }
        }
    }

    //every 0.02s, calls the given functions
    void FixedUpdate()
    {
		
        //splitting the main functions into smaller ones just for organization's sake

        //makes the car a bit more controllable at high speeds, reduces the chance of spinouts
        DriftAssist();

        //Push the car down, adding grip
        AddDownForce();

        //the car's wheels rotate locally and on the world according to the model's position. This makes sure it's alligned correctly according to the wheel's colliders
        AllignWheels();

        //main function that controls most of the engine sounds properties
        HandleAudio();

        //if traction control is enabled, then the wheels will stop spinning when slip passes that threshold value
        TractionControl();

        //our main component that handles the engine and drifting/spinning capabilities
        foreach (CarWheel wheel in wheels)
        {
            if (wheel.motor)
            {
                WheelCollider wc_left = wheel.collider;
                WheelCollider wc_right = wheel.collider;

                //do you want to set the limiter? default is off
                if (revLimiter)
                {
                    //if the engine rpm is less than the max value we assigned (to make sure the limiter doesn't activate first thing), only then can the engine rpm get calculated properly
                    if (m_engineRPM <= AudioAndEngineAttributes.MaxRPM - 100f)
                    {
                        if (!handBraking)
                        {
                            // if the hand brake is NOT activated, then engine values are normalized as we want
                            m_engineRPM = Mathf.Clamp(((Mathf.Abs(((wc_left.rpm + wc_right.rpm) / 1.5f)) * AudioAndEngineAttributes.shiftRate + AudioAndEngineAttributes.IdleRPM) / (m_currentGear + 1)), AudioAndEngineAttributes.IdleRPM, AudioAndEngineAttributes.MaxRPM);
                        }
                        else
                        {
                            // engine values are lerped and the clmap is disabled, down shifts during hand braking prevents a lot of the state machine checks we have. The rev values are also lerped differently to give it a nice tire spinning effect when braking
                            m_engineRPM = Mathf.Lerp(m_engineRPM, Mathf.Lerp(AudioAndEngineAttributes.IdleRPM, AudioAndEngineAttributes.MaxRPM, Mathf.Abs(throttle)), Time.deltaTime * revRate);
                        }
                    }
                    else
                    {
                        // engine drops to 0 if conditions never get met
                        m_engineRPM = Mathf.Lerp(m_engineRPM, 0, Time.deltaTime * 5);
                    }
                }
                //if the rev limiter option is off, then both assign and clamp the value to all the variables
                else
                {
                    if (!handBraking)
                    {
                        m_engineRPM = Mathf.Clamp(((Mathf.Abs(((wc_left.rpm + wc_right.rpm) / 1.5f)) * AudioAndEngineAttributes.shiftRate + AudioAndEngineAttributes.IdleRPM) / (m_currentGear + 1)), AudioAndEngineAttributes.IdleRPM, AudioAndEngineAttributes.MaxRPM);
                    }
                    else
                    {
                        m_engineRPM = Mathf.Lerp(m_engineRPM, Mathf.Lerp(AudioAndEngineAttributes.IdleRPM, AudioAndEngineAttributes.MaxRPM, Mathf.Abs(throttle)), Time.deltaTime * revRate);
                    }
                }
            }
        }

        //just a regular accurate speedometer
        m_currentSpeed = GetComponent<Rigidbody>().velocity.magnitude * 2.2369363f;

        // Reversing is decided only from wheel 0, so the first element of wheels must be a wheel
        // that touches the ground. With no throttle and that wheel below 20 rpm, the car counts as
        // reversing, which switches HandleMotor to reverse torque.
        if (throttle <= 0 && wheels[0].collider.rpm < 20)
        {
            reversing = true;
        }
        else
        {
            reversing = false;
        }

    }

    //the same thing as TC, but to organize it a bit, place it in a different function
    void TractionControl()
    {
        if (!tractionControl)
        {
            return;
        }

        //does the foreach loop and take the sidewaySlip values of each wheel and stops the wheels from spinning once it hits the given limit
        foreach (CarWheel wheel in wheels)
        {
            WheelHit hit;
            wheel.collider.GetGroundHit(out hit);
            if (hit.sidewaysSlip > TCslipLimit)
            {
                wheel.collider.motorTorque = 0;
                wheel.collider.brakeTorque = 100;
            }
        }
    }

    //exhaust flames control
    IEnumerator ExhaustFlameControl()
    {
        foreach (ParticleEmitter flame in AudioAndEngineAttributes.exhaustFlames)
        {
            flame.emit = true;
        }
        yield return new WaitForSeconds(0.15f);
        foreach (ParticleEmitter flame in AudioAndEngineAttributes.exhaustFlames)
        {
            flame.emit = false;
        }
    }

    void Spinouts()
    {
        if (tractionControl)
        {
            return;
        }
        //when going around corners, we reset the sideways slip values of the wheel collider. if that doesn't happen, the car may grip on a corner a little too much.
        foreach (CarWheel wheel in wheels)
        {
            foreach (WheelData wheelData in m_wheelDatas)
            {
                if (wheelData.wheel != wheel) continue;
                //if the steering is above 50% and the handbrake isn't being held, by the following time speed will increase
                if (Mathf.Abs(steerInput) > 0.5f && !reversing && throttle > 0.5f && !handBraking && m_currentSpeed < 35)
                {
                    // Spinouts runs for each wheel, and Braking calls it once per wheel, so the
                    // timer advances only on the first call of each step, keeping slipTime in seconds.
                    if (timerStamp != Time.time)
                    {
                        timer += Time.deltaTime; //creates a timer that changes wheel collider slip values after a certain point
                        timerStamp = Time.time;
                    }
                }
                else
                {
                    SetWheelSlipProperties(wheelData.forwardSlip.stiffness, wheelData.sidewaySlip.stiffness, wheel.collider);
                    timer = 0;
                }
                if (wheel.motor) // if theres 2 powered wheels or more
                {
                    // After slipTime, the powered wheels lose most of their side grip (0.04) when
                    // some wheels are unpowered. When every wheel is powered, side grip drops only
                    // to 0.9.
                    if (timer >= slipTime && poweredWheels < wheels.Length)
                    {
                        SetWheelSlipProperties(wheelData.forwardSlip.stiffness, 0.04f,  wheel.collider);
                    }
                    if (timer >= slipTime && poweredWheels >= wheels.Length)
                    {
                        SetWheelSlipProperties(wheelData.forwardSlip.stiffness, 0.9f, wheel.collider);
                    }
                }
            }
        }
    }

    //makes the car drift. (oppose to gripping too much and is harder to control at high speeds, which has no fun factor to it)
    void DriftAssist()
    {
        float forwardSlip = 0;
        if (!DriftHelper)
        {
            return;
        }
        foreach (CarWheel wheel in wheels)
        {
            WheelHit hit;
            wheel.collider.GetGroundHit(out hit);
            // The sideways slip, clamped to -1 to 1, sets the push direction along the car's right
            // axis. The push is applied only when the slip magnitude is above 0.5 and the car is
            // under topSpeed.
            forwardSlip = Mathf.Clamp(hit.sidewaysSlip, -1, 1);
            if (Mathf.Abs(hit.sidewaysSlip) > 0.5f && m_currentSpeed < topSpeed)
            {
                //pushes the car based on the rigidbody's velocity and sideways slip of the wheelcollider
                wheel.collider.attachedRigidbody.AddForce(transform.right * ((forwardSlip * m_Rigidbody.velocity.magnitude) * DriftHelperStrength));
            }
        }
    }

    //the higher velocity, the more of a downwards push the car gets
    void AddDownForce()
    {
        foreach (CarWheel wheel in wheels)
        {
            if (wheel.collider.isGrounded)
            {
                // Force is added once per grounded wheel, so total down force grows with the
                // number of wheels touching the ground. At 20 m/s with downForce 5, each grounded
                // wheel adds 100 N, and four wheels add 400 N.
                GetComponent<Rigidbody>().AddForce(-transform.up * GetComponent<Rigidbody>().velocity.magnitude * downForce);
            }
        }
    }

    //adjusts the tire orientations during runtime (when turning etc.)
    void AllignWheels()
    {
        RaycastHit hit;
        WheelHit WheelHit;

		foreach (CarWheel wheel in wheels)
		{
			Vector3 position = wheel.collider.transform.TransformPoint(wheel.collider.center);
			wheel.collider.GetGroundHit(out WheelHit);

			// The ray reaches suspension travel plus radius, scaled by the car's y scale. On a
			// hit, the tire sits one radius above the ground. On a miss, it hangs at full
			// suspension drop plus a small offset.
			if (Physics.Raycast(position, -wheel.collider.transform.up, out hit, (wheel.collider.suspensionDistance + wheel.collider.radius) * transform.localScale.y))
			{
				wheel.tireObj.transform.position = hit.point + (wheel.collider.transform.up * wheel.collider.radius) * transform.localScale.y;
			}
			else
			{
				wheel.tireObj.transform.position = position - (wheel.collider.transform.up * (wheel.collider.suspensionDistance + 0.065f)) * transform.localScale.y;
			}

			if (wheel.motor)
			{
				// One spin accumulator is shared by all powered wheels and another by all
				// unpowered wheels. Each wheel in a group adds its own rpm, so the visual spin
				// speed depends on how many wheels are in that group.
				newRotValueMotor += wheel.collider.rpm * Time.deltaTime * 2f;
				wheel.tireObj.transform.rotation = wheel.collider.transform.rotation * Quaternion.Euler(newRotValueMotor, wheel.collider.steerAngle, wheel.collider.transform.rotation.z);
			}

			if (!wheel.motor)
			{
				newRotValueIdle += wheel.collider.rpm * Time.deltaTime * 2f;
				wheel.tireObj.transform.rotation = wheel.collider.transform.rotation * Quaternion.Euler(newRotValueIdle, wheel.collider.steerAngle, wheel.collider.transform.rotation.z);

			}
		}
	}


    //engine audio is handled here
    void HandleAudio()
    {
        if (!reversing)
        {
            GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, Mathf.Clamp(throttle, AudioAndEngineAttributes.minEngineVolume, AudioAndEngineAttributes.maxEngineVolume), Time.deltaTime * 5);
        }
        else
        {
            GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, Mathf.Clamp(Mathf.Abs(throttle), AudioAndEngineAttributes.minEngineVolume, AudioAndEngineAttributes.maxEngineVolume), Time.deltaTime * 5);
        }

        // Pitch follows engine rpm. With IdleRPM 1000 and MaxRPM 5000, 5000 rpm gives (5000 -
        // 666.7) / 6000 ≈ 0.72, so pitch moves toward about 3.17 on the 1 to 4 range. The inner
        // Lerp clamps t to 0 to 1.
        GetComponent<AudioSource>().pitch = Mathf.Lerp(GetComponent<AudioSource>().pitch, Mathf.Lerp(AudioAndEngineAttributes.IdlePitch, AudioAndEngineAttributes.MaxPitch, (m_engineRPM - AudioAndEngineAttributes.IdleRPM / 1.5f) / (AudioAndEngineAttributes.MaxRPM + AudioAndEngineAttributes.IdleRPM)), Time.deltaTime * 5);

        if (AudioAndEngineAttributes.turboWhistle)
        {
            //the gears can't be less than 0, and the engine can also not be shifting when we take in these effects
            if (m_currentGear >= 0 && !Shifting)
            {
                turboSound.volume = Mathf.Lerp(turboSound.volume, Mathf.Clamp(Mathf.Abs(throttle), 0, AudioAndEngineAttributes.turboWhistleVolume), Time.deltaTime * 3);
                turboSound.pitch = Mathf.Lerp(turboSound.pitch, Mathf.Lerp(1.5f, 3, (m_engineRPM - AudioAndEngineAttributes.IdleRPM / 1.5f) / (AudioAndEngineAttributes.MaxRPM + AudioAndEngineAttributes.IdleRPM)), Time.deltaTime * 3);
            }
            else
            {
                turboSound.volume = Mathf.Lerp(turboSound.volume, 0, Time.deltaTime * 10);
            }
        }

    }

    //applies throttle torque and steering to the wheels
    public void HandleMotor (float accel, float steer)
    {
        if (!DisableControls)
        {
            if (!Shifting)
            {
                // During a shift the throttle is clamped to -1 to 1. Outside a shift it is taken
                // as given.
                throttle = accel;
            }
            else
            {
                throttle = Mathf.Clamp(accel, -1, 1);
            }
            steerInput = Mathf.Clamp(steer, -1, 1);

            //give the wheels the gas
            foreach (CarWheel wheel in wheels)
            {
                if(wheel.motor)
                {
                    bool max;
                    // A powered wheel above 5000 rpm gets no drive torque, and the same wheel gets
                    // a light brake if it is a braking wheel. This check runs after the torque is
                    // set, so it overrides that torque in the same pass.
                    if(wheel.collider.rpm > 5000)
                    {
                        max = true;
                    }
                    else
                    {
                        max = false;
                    }
                    if (m_currentSpeed < topSpeed && !reversing)
                    {
                        // Torque is scaled by the power curve of the current gear, evaluated at
                        // the mph speed, so powerCurves needs at least as many entries as there
                        // are gears. boostValue is added on top of the clamped throttle: full
                        // throttle with boost gives 1.7 times maxTorque times the curve value.
                        wheel.collider.motorTorque = maxTorque * (Mathf.Clamp(accel, 0f, 1f) + boostValue) * powerCurves[m_currentGear].Evaluate(m_currentSpeed);
                        if (wheel.brake)
                        {
                            wheel.collider.brakeTorque = 0;
                        }
                    }

                    if(max)
                    {
                        wheel.collider.motorTorque = 0;
                        if (wheel.brake)
                        {
                            wheel.collider.brakeTorque = 100;
                        }
                    }
                }
                else
                {
                    wheel.collider.brakeTorque = 0;
                    wheel.collider.motorTorque = 0;
                }

                //if we're accelerating backwards, use a lower torque
                if (reversing)
                {
                    // In reverse, torque is 60% of maxTorque times the throttle. Throttle is
                    // negative here, so the torque pushes backwards. It is cut once the car
                    // reaches topReverseSpeed or the wheel passes 3000 rpm in either direction.
                    if (m_currentSpeed < topReverseSpeed && Mathf.Abs(wheel.collider.rpm) < 3000)
                    {
                        wheel.collider.motorTorque = maxTorque * throttle * 0.6f;
                    }
                    else
                    {
                        wheel.collider.motorTorque = 0;
                    }
                }

                // steering checker and calculations
                if (wheel.steerable)
                {
                    //the speed according to the speed factors we made before and makes sure it doesn't go above 1, or the tire wouldnt steer at its maximum angle (defaulted to 25 and 10).
                    speedSteerFactor = GetComponent<Rigidbody>().velocity.magnitude / speedSteerRate;

                    //the steer angles are lerped according to the speed factor. The higher the speed, the lower the angles get 
                    float steerAng = Mathf.Lerp(maxSteer, lowestSteer, speedSteerFactor);

                    // Uses the raw steer argument and not the clamped steerInput, so inputs
                    // outside -1 to 1 scale the angle past maxSteer.
                    steerAng *= steer;
                    //then the angles are assigned to the wheel colliders steer angle.
                    wheel.collider.steerAngle = steerAng;
                }
            }

        }

        else
        {
            // With controls disabled, both torques are zeroed every call, so the car rolls freely.
            foreach (CarWheel wheel in wheels)
            {
                wheel.collider.motorTorque = 0;
                wheel.collider.brakeTorque = 0;
            }
        }

    }

    public void DisableMovement(float throttle)
    {
        if (!DisableControls)
        {
            return;
        }
    }

	//Braking input (only really used for handbrake on cars though)
    public void Braking(bool HandBrake)
    {
        if (!DisableControls)
        {
            brake = Mathf.Clamp01(brake);


            //iterate through all the wheels and change slip properties according to wether the handbrake is engaged or not
            foreach (CarWheel wheel in wheels)
            {

                if (HandBrake)
                {
                    handBraking = true;

					// Always have hand brake always function as below (below mimics VP1)
					if (wheel.Ebrake)
                    {
                        // If the car is standing still, set a high forward friction to keep the wheel from spinning at all
                        if (m_Rigidbody.velocity.magnitude < 5)
                        {
                            // Below 5 m/s the handbraked wheels get stiffness 1 in both
                            // directions, so a stopped car holds still instead of sliding.
                            SetWheelSlipProperties(1, 1, wheel.collider);
                        }
                        else
                        {
                            // the sideways slip is divided by the handbrake slip strength to give it a more drifty effect than a gripping one.
                            SetWheelSlipProperties(wheel.collider.forwardFriction.stiffness, 0.05f / handBrakeSlipStrength, wheel.collider);
                        }
                        // applies the brakes and adds the slip values to the wheel colliders
                        wheel.collider.brakeTorque = maxBrakeTorque * 1.25f;
                    }
                }
                else
                {
					// Slow down the vehicle if brake is pressed and we are not giving throttle
					// and the car is above a certain speed threshold

					if (Mathf.Abs(throttle) < 1 && throttle <= 0 && !Shifting && m_Rigidbody.velocity.magnitude > 20)
                    {
                        handBraking = false;
                        wheel.collider.brakeTorque = maxBrakeTorque * 0.025f;

						if(wheel.motor)
						wheel.collider.motorTorque = 0;
						Spinouts();
						continue;
                    }

                    // if the input above 0 and the car isnt reversing, there's no need for the brake light to appear
                    if (throttle < 0 && !reversing)
                    {
                        // if the wheel is one that 'using' the brake, then it brakes
                        if (wheel.brake)
                        {
                            brake = 1f;
                            wheel.collider.brakeTorque = maxBrakeTorque * brake;
                        }
                        //else, reset every value as usual
                    }
                    else
                    {
                        brake = 0;
                        handBraking = false;
                        wheel.collider.brakeTorque = 0;
                        foreach (WheelData wheelData in m_wheelDatas)
                        {
                            // Each collider gets back the stiffness stored for its own wheel.
                            if (wheelData.wheel == wheel)
                            SetWheelSlipProperties(wheelData.forwardSlip.stiffness, wheelData.sidewaySlip.stiffness, wheel.collider);
                        }
                    }
                    Spinouts();
                }
            }
        }

        else
        {
            foreach(CarWheel wheel in wheels)
            {
                wheel.collider.motorTorque = 0;
                wheel.collider.brakeTorque = 0;

            }
        }
    }

    #region GEARS AND SHIFTING

    // handles most of the functions here, because at the end of the day it's the driver's decision
    public void GearShifting(bool shiftingUp, bool shiftingDown)
    {
        // here, all of the gear ratios and automatic shifting happens. The delay is taken into account.
        if (Transmission == GearBox.Automatic)
        {
            // Automatic upshift happens when speed reaches the threshold of the next gear.
            // privateGearRatio must hold at least Gears entries, and wheels needs at least three
            // elements, because element 2 is read here.
            if (m_currentGear < Gears - 1 && !Shifting && m_currentSpeed >= privateGearRatio[m_currentGear + 1] && wheels[2].collider.rpm >= 0)
            {
                StartCoroutine("ShiftToAppropriateGear", m_currentGear + 1);
                gearSound = SetupSound("Gear shift sound (CLONE)", 5, AudioAndEngineAttributes.GearShiftClipVolume, AudioAndEngineAttributes.gearShiftClip, false, true);
            }

            // The downshift check runs through every threshold the speed is above and starts a
            // shift coroutine for each one. Shifting is only set once those coroutines begin, and
            // the one started last sets the gear last, which is the highest threshold passed.
            if (m_currentGear > 0 && m_engineRPM < AudioAndEngineAttributes.IdleRPM + 3500f && !Shifting)
            {
                for (int i = 0; i < privateGearRatio.Length; i++)
                {
                    if (m_currentSpeed > privateGearRatio[i])
                    {
                        StartCoroutine("ShiftToAppropriateGear", i);                        
                    }
                }
            }
        }


        //if transmission is set to manual, gear shifting is done according to the player, as it should be
        if (Transmission == GearBox.Manual)
        {
            if (m_currentGear < Gears - 1 && !Shifting && shiftingUp)
            {
                StartCoroutine("ShiftToAppropriateGear", m_currentGear + 1);
            }
            // Manual downshift is not blocked by Shifting, so pressing it during an upshift starts
            // a second coroutine alongside the first.
            if (m_currentGear > 0 && shiftingDown)
            {
                StartCoroutine("ShiftToAppropriateGear", m_currentGear - 1);
            }
        }
    }

    // after the delay takes place, the actual gears are shifted to with this function
    IEnumerator ShiftToAppropriateGear(int gear)
    {
        // Shifting stays true for gearShiftDelay seconds. During that time the gear readout shows
        // N and the boost flames are left alone. The gear number changes only when the delay ends.
        Shifting = true;
        if(!boosting)
        {
            foreach(ParticleEmitter flame in AudioAndEngineAttributes.exhaustFlames)
            {
                flame.emit = true;
            }
        }
        yield return new WaitForSeconds(gearShiftDelay);
        Shifting = false;
        m_currentGear = gear;
        // The exhaust flames burn 0.1 s longer than the shift itself.
        yield return new WaitForSeconds(0.1f);
        foreach (ParticleEmitter flame in AudioAndEngineAttributes.exhaustFlames)
        {
            flame.emit = false;
        }
    }
    #endregion

    //handbrake, traction control and spinout settings here
    public void SetWheelSlipProperties(float ForwardFriction, float SidewaysFriction, WheelCollider targetWheel)
    {
        // WheelFrictionCurve is a struct, so it has to be copied, changed and written back for the
        // new stiffness to take effect.
        WheelFrictionCurve fFriction = targetWheel.forwardFriction;
        fFriction.stiffness = ForwardFriction;
        targetWheel.forwardFriction = fFriction;
        WheelFrictionCurve sidewaysFriction = targetWheel.sidewaysFriction;
        sidewaysFriction.stiffness = SidewaysFriction;
        targetWheel.sidewaysFriction = sidewaysFriction;
    }
    //for enthusiasts
    public void FlipCar()
    {
        // Sets fixed heading and depth values and lifts the car 3 units, keeping only its current
        // x and height.
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, 267.9f, 0);
        transform.position = new Vector3(transform.position.x, transform.position.y + 3.0f, -1281);
    }

    void OnGUI()
        {
        //the speedometer magic
        float rpm = Mathf.Lerp(GUIAndDisplay.restingAngle, GUIAndDisplay.maxAngle, (m_engineRPM - AudioAndEngineAttributes.IdleRPM / 1.5f) / (AudioAndEngineAttributes.IdleRPM + AudioAndEngineAttributes.MaxRPM));
        speedFactor = Mathf.Lerp(speedFactor, rpm, Time.deltaTime * 2.5f);

        //show the values for telemetry
        if (GUIAndDisplay.showTelemetry)
            {

                GUI.Box(new Rect(50, 10, 200, 35), "MPH: " + Mathf.Round(m_currentSpeed));
                GUI.Box(new Rect(50, 80, 200, 35), "RPM:" + Mathf.Round(m_engineRPM));
                GUI.Box(new Rect(50, 120, 200, 35), "Gear: " + DisplayGearState());
                // The bar width reuses speedFactor, which here is an angle and not a 0 to 1 value.
                // Lerp clamps it, so any angle of 1 or more draws the full 200-pixel bar.
                GUI.Box(new Rect(50, 60, Mathf.Lerp(0, 200, speedFactor), 10), "------------");
                GUI.Box(new Rect(50, 160, 200, 35), "KMH: " + Mathf.Round(GetComponent<Rigidbody>().velocity.magnitude * 3.6f));
            }

        //and if the GUI is shown, the images are placed accordingly
        if (GUIAndDisplay.showGUI)
            {
            GUI.DrawTexture(new Rect(Screen.width - 300, Screen.height - 300, GUIAndDisplay.size.x, GUIAndDisplay.size.y), GUIAndDisplay.Tachometer);
            GUIUtility.RotateAroundPivot(speedFactor, new Vector2(Screen.width - 150, Screen.height - 150));
            GUI.DrawTexture(new Rect(Screen.width - 300, Screen.height - 300, 300, 300), GUIAndDisplay.TachoNeedle);
            }
        }

    //OtherCar collision handling
    void OnCollisionEnter(Collision other)
    {
        // Crash effects need at least one sound and one particle prefab. If either list is empty,
        // collisions do nothing.
        if(CrashEffects.crashSounds.Length == 0 || CrashEffects.collisionParticles.Length == 0)
        {
            return;
        }
        
        if (other.transform != transform) //make sure its not the player
        {
            if (other.contacts.Length > 0) //if both the particles and sounds succeed
            {
                // Crash volume is twice the speed in m/s, clamped to the crash volume range. Any
                // hit above 0.5 m/s reaches the default maximum of 1.
                crashSound = SetupSound("CRASH!!", 5, Mathf.Clamp(m_Rigidbody.velocity.magnitude * 2, CrashEffects.minCrashVolume, CrashEffects.maxCrashVolume), CrashEffects.crashSounds[Random.Range(0, CrashEffects.crashSounds.Length)], false, true);
                
                for (int i = 0; i < other.contacts.Length; i++) //start instantiating as many particles as contact points
                {
                    GameObject crashParticle = Instantiate(CrashEffects.collisionParticles[Random.Range(0, CrashEffects.collisionParticles.Length)], other.contacts[i].point, Quaternion.identity);
                    Destroy(crashParticle, 1.5f);
                }
            }
        }
    }



    void OnCollisionStay(Collision other)
    {
        if(CrashEffects.collisionParticles.Length == 0)
        {
            return;
        }
        if (other.transform != transform)
        {
            // Sliding contact keeps spawning one particle per contact point on every physics step
            // while the car is above 30 mph. Each particle is destroyed after 1 second.
            if (other.contacts.Length > 0 && m_currentSpeed > 30f) //if it's above a certain speed
            {
                for (int i = 0; i < other.contacts.Length; i++)
                {
                    GameObject crashParticle = Instantiate(CrashEffects.collisionParticles[Random.Range(0, CrashEffects.collisionParticles.Length)],other.contacts[i].point, Quaternion.identity);
                    Destroy(crashParticle, 1);
                }
            }
        }

    }

    //shows gear state strings on telemetry (useful for manual shifting)
    public string DisplayGearState()
    {
        // if any of the wheels showing any 'motor' RPM values are below 0, its reversing
        foreach (CarWheel wheel in wheels)
        {
            // Any powered wheel turning backwards faster than 5 rpm shows R, ahead of the neutral
            // check.
            if (wheel.motor && wheel.collider.rpm < -5f)
            {
                return "R";
            }
        }

        // if the engine is below a certain point, or the gears are shifting, then its neutral
        if (m_engineRPM <= AudioAndEngineAttributes.IdleRPM || Shifting)
        {
            return "N";
        }

        // by default, the gear is shown by the state of current gear +1 and if the gear is 0, add a string at the end and make it show 1 just so the player isn't confused
        else
        {
            if (m_currentGear == 0)
            {
                return "1";
            }
            return (m_currentGear + 1) + string.Empty;
        }

    }

    [ContextMenu("Generate and assign Wheel Colliders")]
    //for the first time, we need to generate wheel colliders according to the given wheel models (tired objs)
    void MakeColliders()
        {
        GameObject GO = new GameObject("WheelColliders");
        GO.transform.position = transform.position;
        GO.transform.rotation = transform.rotation;
        GO.transform.parent = transform;
        foreach (CarWheel wheel in wheels)
            {
            if (wheel.tireObj == null)
                {
                Debug.LogError("the Tireobj slot is empty.");
                return;
                }
            //if no mesh renderers (usually if the body is separate from the tires_) and no mesh renderer on the object itself, throw error cause think its impossible to calculate the radius
            if (wheel.tireObj.GetComponentsInChildren<MeshRenderer>().Length == 0 && !wheel.tireObj.GetComponent<MeshRenderer>())
                {
                Debug.LogError("the tire doesn't have a mesh renderer on it. The radius could not be calculated");
                return;
                }
            if (wheel.collider != null)
                {
                Debug.LogError("you already have your colliders assigned! why do you wnat to create more?");
                return;
                }

            GameObject wheelcolliders = new GameObject(wheel.tireObj.name);
            wheelcolliders.transform.position = GO.transform.position;
            wheelcolliders.transform.rotation = GO.transform.rotation;
                wheelcolliders.transform.parent = GO.transform;
                wheelcolliders.AddComponent<WheelCollider>();
            wheel.collider = wheelcolliders.GetComponent<WheelCollider>(); //assigned

            if (!wheel.tireObj.GetComponent<MeshRenderer>()) //if the wheel doesn't have any mesh renderers on it (so it's a parent object with models as child objects)
                {
                wheelcolliders.GetComponent<WheelCollider>().radius = 0;
                foreach (MeshRenderer tireMesh in wheel.tireObj.GetComponentsInChildren<MeshRenderer>()) //divide each child mesh's height by the number of child meshes to estimate the radius
                    {
                    // The children's heights add up to their average, which is halved and
                    // corrected for the car's scale.
                    wheelcolliders.GetComponent<WheelCollider>().radius += tireMesh.bounds.size.y / wheel.tireObj.GetComponentsInChildren<MeshRenderer>().Length / 2 / transform.localScale.y; //set radius :D
                    }
                }
            if (wheel.tireObj.GetComponent<MeshRenderer>()) //else, if it's one and that's on the same tired object, make the radius according to that mesh renderer
                {
                wheelcolliders.GetComponent<WheelCollider>().radius = wheel.tireObj.GetComponent<MeshRenderer>().bounds.size.y / 2 / transform.localScale.y;
                }
            }
        return;
        }

    //for when the wheel objects and wheel colliders aren't properly alligned
    [ContextMenu("Properly Allign Wheel Colliders to Transforms")]
    void AdjustWheelColliders()
        {
        foreach (CarWheel wheel in wheels)
            {
            if (wheel.collider == null)
                {
                Debug.LogError("you need to specify your wheel colliders");
                return; //end the function
                }
            AllignColliders(wheel.collider, wheel.tireObj); //allign colliders and transform together
            }
        return;
        }



    void AllignColliders(WheelCollider wc, Transform trans)
        {
            //if the transform slot is empty, we need to assign it first
            if(trans == null)
            {
                Debug.LogError("Please assign your wheel transform to the TireObj slot");
                return; //end the function
            }
            // The collider is raised half the suspension travel above the tire so the tire sits
            // mid-stroke at rest.
            wc.transform.position = trans.position + (trans.up * wc.suspensionDistance * 0.5f);
            wc.transform.rotation = trans.transform.rotation;
        }


    void OnDrawGizmos()
    {
        //assist us in moving the car's centerOfMass in real time
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position + centerOfMass, 0.25f);
    }

}
