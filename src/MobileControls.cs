/*
 * Routes on-screen controls into the scene's vehicle. UI callbacks store clamped throttle and
 * steering plus brake, boost and repair flags, and FixedUpdate forwards them to the vehicle on
 * each physics step. Start must find the vehicle first, because FixedUpdate and Recover use that
 * reference. The other handlers load scenes or show and hide the pause canvas.
 */
using UnityEngine;
using SPVP2;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[AddComponentMenu("SPB Vehicle Physics 2.0/Utillity/MobileControls")]
public class MobileControls : MonoBehaviour
{
    VehicleControl inspectedVehicle;

    //These variables are for the example mobile inputs
    public float accel;
    public float steer;
    public bool Ebrake, boost, repairng;
    public Canvas Canvas2;
    void Start()
    {
        // Takes the first object carrying VehicleControlInput, and uses its VehicleControl for all
        // later calls.
        inspectedVehicle = FindObjectOfType<VehicleControlInput>().GetComponent<VehicleControl>();
    }


    //Steering and throttle functions
    public void TakeToHomeScene()
    {
        SceneManager.LoadScene("MainMenu");
    }
    public void SetThrottle(float t)
    {
        accel = Mathf.Clamp(t, -1f, 1f);
    }
    public void setSteer(float s)
    {
        steer = Mathf.Clamp(s, -1f, 1f);
    }
    public void HandBrakes(bool hb)
    {
        Ebrake = hb;
    }
    public void boosting(bool b)
    {
        boost = b;
    }
    //Flipping function
    public void Recover()
    {
        inspectedVehicle.FlipCar();
    }
    public void Repair(bool r)
    {
        repairng = r;
    }

    void FixedUpdate()
    {
        // While the vehicle is shifting with positive throttle in an allowed gear, a fixed 0.165
        // replaces the player's throttle. The gear must be above zero when first gear is skipped,
        // and zero or above otherwise.
        inspectedVehicle.HandleMotor( (inspectedVehicle.Shifting && inspectedVehicle.throttle>0 && 
                   (inspectedVehicle.skipFirstGear? 
                       inspectedVehicle.m_currentGear> 0:  
                       inspectedVehicle.m_currentGear>= 0))? 
               0.165f: accel, steer
                );
        inspectedVehicle.GearShifting(true, true);
        inspectedVehicle.Boosting(boost);
        inspectedVehicle.Braking(Ebrake);
        // Repair is forwarded only when the vehicle has a damage controller.
        if (inspectedVehicle.GetComponent<VehicleDamageController>())
        {
            inspectedVehicle.GetComponent<VehicleDamageController>().Repair(repairng);
        }
    }
    public void Pause2()
    {
        Canvas2.enabled = true;
        Debug.Log("pakistan");
        MoPubAds.showAd(MoPubAds._interstitialOnSelectionId);
    }

    public void Home()
    {
        SceneManager.LoadScene("MainMenu");
    }
    public void resume()
    {
        Canvas2.enabled = false;
		AdsManagerMainMenu.instance.request_smart_banner ();

    }
    public void restart()
    {
        SceneManager.LoadScene("main(Mobile)");
        Canvas2.enabled = false;
    }
}
