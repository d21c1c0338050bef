using UnityEngine;

[System.Serializable]
public class CarWheel
{
    public WheelCollider collider;
    public Transform tireObj;
    public bool motor;
    public bool steerable;
    public bool brake;
    public bool Ebrake;
}

// The friction each wheel starts with, which Spinouts and Braking restore.
public class WheelData
{
    public CarWheel wheel;
    public WheelCollider wc;
    public Transform transform;
    public WheelFrictionCurve forwardSlip;
    public WheelFrictionCurve sidewaySlip;
}

public enum GearBox { Automatic, Manual }

public enum Handling { Drift, Grip, BestSetup }
