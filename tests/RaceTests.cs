/*
 * Drives races started by Play.Race or a load of main(Mobile), then steps frames and sends host
 * commands that set the car's motion (drive), press and hold keys, make contacts (hit, part) and
 * fire triggers. Results are read from wheel colliders, GUI boxes, UI text, PlayerPrefs and
 * Time.timeScale. Some tests change a component before the first frame, such as a wheel's grip or
 * the meshes to deform, so that the car starts from the changed value, as their later checks show.
 * The torques, grip values, scores, speeds and frame counts asserted here are what the race
 * scene's settings produce.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
    [Fact]
    public void Race_activates_the_chosen_car_and_mission_and_cycles_its_cameras()
    {
        Play.Start();
        PlayerPrefs.SetInt("Selected_Gun", 2);
        // MaxLevels is raised from the 1 that Play.Start sets, and Mission_2 rather than Mission_1
        // is then active.
        StaticVariables.MaxLevels = 2;
        Play.Do("load main(Mobile)", "frames 1");
        GameObject[] cars = Play.Get<Game_Play_Script>("Game_Play").Player_Car;
        // Only the chosen third car of the three is active.
        Assert.Equal(new[] { false, false, true }, cars.Select(c => c.activeSelf));
        Assert.NotNull(Play.Obj("Mission_2"));
        Assert.Null(Play.Obj("Mission_1"));
        // Each click moves to the next camera and wraps: one click gives camera 2, two more pass
        // camera 3 and return to camera 1.
        Play.Do("click Change_Camera_Pressed", "frames 1");
        Assert.NotNull(Play.Obj("Camera_2"));
        Assert.Null(Play.Obj("Camera_1"));
        Play.Do("click Change_Camera_Pressed", "click Change_Camera_Pressed", "frames 1");
        Assert.NotNull(Play.Obj("Camera_1"));
        Assert.Null(Play.Obj("Camera_3"));
    }

    [Fact]
    public void Throttle_and_steering_reach_the_wheels_and_the_telemetry()
    {
        VehicleControl car = Play.Race();
        // The first drive value is the speed in m/s; full throttle drives rear wheel 2 but not
        // front wheel 0, and the negative steer turns only the front.
        Play.Do("click SetThrottle 1", "click setSteer -0.5", "drive 5 100 0 true", "frames 1");
        Assert.True(car.wheels[2].collider.motorTorque > 0);
        Assert.Equal(0, car.wheels[0].collider.motorTorque);
        Assert.True(car.wheels[0].collider.steerAngle < 0);
        Assert.Equal(0, car.wheels[2].collider.steerAngle);
        // 5 m/s shows as 18 KMH (5 x 3.6) and 11 MPH (5 x 2.237 = 11.2, shown as 11).
        Assert.Contains("MPH: 11", GUI.Boxes);
        Assert.Contains("KMH: 18", GUI.Boxes);
        AudioSource engine = car.GetComponent<AudioSource>();
        // Fifty frames at speed take the engine pitch above 2.5; after a drive to speed 0 it falls
        // below 1.5.
        Play.Do("frames 50");
        Assert.True(engine.pitch > 2.5f);
        Play.Do("drive 5 0 0 true", "frames 50");
        Assert.True(engine.pitch < 1.5f);
        // In this scene Recover moves the car to (0, 3, -1281).
        Play.Do("click Recover");
        Assert.Equal(new Vector3(0, 3, -1281), car.transform.position);
    }

    [Fact]
    public void Car_without_wheels_turns_its_controller_off()
    {
        Play.Start();
        GameObject kart = new GameObject("Kart");
        // A rigidbody but no wheels: the first frame logs the message and disables VehicleControl.
        kart.AddComponent<Rigidbody>();
        VehicleControl control = kart.AddComponent<VehicleControl>();
        Assert.Contains("no adequite wheels found", Play.Do("frames 1"));
        Assert.False(control.enabled);
    }

    [Fact]
    public void Automatic_gears_shift_up_with_speed_and_down_when_it_drops()
    {
        VehicleControl car = Play.Race();
        // At 13.5 m/s the gearbox is at index 1, shown as "2", and holds it for 20 more frames; at
        // 4.5 m/s it drops to index 0.
        Play.Do("drive 13.5 300 0 true", "frames 10");
        Assert.Equal(1, car.m_currentGear);
        Assert.Equal("2", car.DisplayGearState());
        Play.Do("frames 20");
        Assert.Equal(1, car.m_currentGear);
        Play.Do("drive 4.5 0 0 true", "frames 10");
        Assert.Equal(0, car.m_currentGear);
    }

    [Fact]
    public void Boost_pushes_harder_drains_refills_while_sliding_and_hides_its_buttons_when_empty()
    {
        VehicleControl car = Play.Race();
        Play.Do("click SetThrottle 1", "drive 6 100 0 true", "frames 1");
        float torque = car.wheels[2].collider.motorTorque;
        Play.Do("click boosting true", "frames 2");
        // Boost multiplies rear motor torque by 1.7, so 100 becomes 170, and drains boostLeft
        // below 100.
        Assert.Equal(torque * 1.7f, car.wheels[2].collider.motorTorque, 1);
        Assert.True(car.boostLeft < 100);
        Play.Do("click boosting false");
        float left = car.boostLeft;
        // A nonzero third drive value makes the car slip sideways, and slipping with boost off
        // refills boostLeft.
        Play.Do("drive 6 100 0.5 true", "frames 10");
        Assert.True(car.boostLeft > left);
        // Three hundred frames of boost empty it, and both boost buttons are then gone.
        Play.Do("drive 6 100 0 true", "click boosting true", "frames 300");
        Assert.Null(Play.Obj("Nos_Button"));
        Assert.Null(Play.Obj("Boost_Button"));
    }

    [Fact]
    public void Handbrake_and_brake_hold_the_wheels_and_light_the_brake_lights()
    {
        Play.Start();
        Play.Do("load main(Mobile)");
        VehicleControl car = Play.Get<VehicleControl>("Player");
        WheelCollider front = car.wheels[0].collider;
        WheelFrictionCurve grip = front.sidewaysFriction;
        // Front grip is set to 2 before the first frame; the later check that it is back at 2
        // shows the car restores the value it started with, not a fixed 1.
        grip.stiffness = 2;
        front.sidewaysFriction = grip;
        Play.Do("frames 1");
        Material lights = car.AudioAndEngineAttributes.brakeMat;
        // Handbrake puts 2500 brake torque on rear wheel 3 and cuts its side grip to 0.05.
        Play.Do("click HandBrakes true", "drive 10 100 0 true", "frames 1");
        Assert.Equal(2500, car.wheels[3].collider.brakeTorque);
        Assert.Equal(0.05f, car.wheels[3].collider.sidewaysFriction.stiffness, 3);
        // Releasing it with throttle -1 brakes the front with 2000 and sets the brake material's
        // _Emission to 1; throttle 0 clears it and grip returns to each wheel's own value.
        Play.Do("click HandBrakes false", "click SetThrottle -1", "frames 1");
        Assert.Equal(2000, car.wheels[0].collider.brakeTorque);
        Assert.Equal(1, lights.GetFloat("_Emission"));
        Play.Do("click SetThrottle 0", "frames 1");
        Assert.Equal(0, lights.GetFloat("_Emission"));
        Assert.Equal(2, front.sidewaysFriction.stiffness);
        Assert.Equal(1, car.wheels[3].collider.sidewaysFriction.stiffness);
        // Above 20 m/s part throttle still drives.
        Play.Do("click SetThrottle 0.5", "drive 25 300 0 true", "frames 40");
        Assert.True(car.wheels[3].collider.motorTorque > 0);
        Assert.Equal(0, car.wheels[3].collider.brakeTorque);
    }

    [Fact]
    public void Cornering_hard_with_throttle_loses_rear_grip_after_slipTime_seconds()
    {
        VehicleControl car = Play.Race();
        // Full throttle and steer at 10 m/s keep rear grip at 1 for 100 frames; 50 frames later
        // the rear drops to 0.04 while the front stays at 1.
        Play.Do("click SetThrottle 1", "click setSteer 1", "drive 10 300 0 true", "frames 100");
        Assert.Equal(1, car.wheels[3].collider.sidewaysFriction.stiffness);
        Play.Do("frames 50");
        Assert.Equal(0.04f, car.wheels[3].collider.sidewaysFriction.stiffness, 3);
        Assert.Equal(1, car.wheels[0].collider.sidewaysFriction.stiffness);
    }

    [Fact]
    public void Collision_plays_a_crash_sound_and_particles_that_go_away()
    {
        Play.Race();
        // The hit names a target and contact numbers; it makes a CRASH!! sound object and a
        // particle clone, both gone within 80 frames.
        Play.Do("drive 10 100 0 true", "hit Player 0 0.5 3 8");
        Assert.NotNull(Play.Obj("CRASH!!"));
        Assert.NotNull(Play.Obj("Crash_Particle(Clone)"));
        Play.Do("frames 80");
        Assert.Null(Play.Obj("CRASH!!"));
        Assert.Null(Play.Obj("Crash_Particle(Clone)"));
        // With no crash sounds the hit spawns no particle either.
        Play.Get<VehicleControl>("Player").CrashEffects.crashSounds = new AudioClip[0];
        Play.Do("hit Player 0 0.5 3 8");
        Assert.Null(Play.Obj("Crash_Particle(Clone)"));
    }

    [Fact]
    public void Pause_menu_shows_an_ad_resumes_with_a_banner_restarts_and_goes_home()
    {
        Play.Race();
        Canvas pause = Play.Get<Canvas>("Pause_Canvas");
        // Pausing logs the interstitial id and shows the pause canvas; resume logs a banner
        // request and hides it.
        Assert.Contains("show ad " + MoPubAds._interstitialOnSelectionId, Play.Do("click Pause2"));
        Assert.True(pause.enabled);
        Assert.Contains("banner", Play.Do("click resume"));
        Assert.False(pause.enabled);
        Play.Do("click restart");
        Assert.Equal("main(Mobile)", Play.Scene);
        // Restart reloads the scene, so the canvas held from before now compares equal to null.
        Assert.True(pause == null);
        Play.Do("click Home");
        Assert.Equal("MainMenu", Play.Scene);
        // A fresh race so TakeToHomeScene is checked on its own from the race scene.
        Play.Race();
        Play.Do("click TakeToHomeScene");
        Assert.Equal("MainMenu", Play.Scene);
    }

    [Fact]
    public void Collision_dents_the_body_near_the_contact_and_repair_moves_it_back()
    {
        Play.Start();
        Play.Do("load main(Mobile)");
        MeshFilter wing = new GameObject("Spoiler").AddComponent<MeshFilter>();
        wing.transform.position = new Vector3(0, 1.5f, -2);
        wing.transform.rotation = Quaternion.Euler(0, 90, 0);
        wing.mesh.vertices = new[] { new Vector3(1, 0, 0) };
        // The spoiler sits at (0, 1.5, -2), turned 90 degrees about y, with one vertex at local
        // (1, 0, 0); both meshes are set before the first frame.
        Play.Get<VehicleDamageController>("Player").DeformMeshes = new[] { Play.Get<MeshFilter>("Body"), wing };
        Play.Do("frames 1");
        Mesh body = Play.Get<MeshFilter>("Body").mesh;
        Vector3[] whole = body.vertices;
        // Repair on an undamaged car leaves every vertex where it was.
        Play.Do("click Repair true", "frames 5");
        Assert.Equal(whole, body.vertices);
        // A hit at (1, 1.2, 2.3) with force 40 moves body vertex 7 by more than 0.2 and leaves
        // vertex 0 untouched.
        Play.Do("click Repair false", "hit Player 1 1.2 2.3 40");
        Vector3[] dented = body.vertices;
        Assert.True((dented[7] - whole[7]).magnitude > 0.2f);
        Assert.Equal(whole[0], dented[0]);
        // The spoiler, turned a quarter, is pushed toward the car (its own -x), not sideways.
        Play.Do("hit Player 0 1.5 -3.3 40");
        Vector3 bent = wing.mesh.vertices[0];
        // Below 0.8 means at least 0.2 of travel from the starting x of 1.
        Assert.True(bent.x < 0.8f);
        Assert.Equal(0, bent.z, 3);
        // Fifty frames of repair close more than half the body's dent and bring the spoiler vertex
        // over halfway back toward x = 1.
        Play.Do("click Repair true", "frames 50");
        Assert.True((body.vertices[7] - whole[7]).magnitude < (dented[7] - whole[7]).magnitude / 2);
        Assert.True(wing.mesh.vertices[0].x > (1 + bent.x) / 2);
    }

    [Fact]
    public void Chase_camera_follows_zooms_with_speed_looks_back_aside_and_tilts()
    {
        VehicleControl car = Play.Race();
        Transform cam = Play.Obj("Main Camera").transform;
        // At 10 m/s the field of view settles at 63, with the camera behind (z below -9) and above
        // (y over 4).
        Play.Do("drive 10 100 0 true", "frames 100");
        Assert.Equal(63, Play.Get<Camera>("Main Camera").fieldOfView, 1);
        Assert.True(cam.position.z < -9 && cam.position.y > 4);
        // Driving backward puts the camera ahead of the car, at z over 9.
        Play.Do("drive -10 -100 0 true", "frames 200");
        Assert.True(cam.position.z > 9);
        // Holding v swings the camera to the side, x over 9.
        Play.Do("drive 10 100 0 true", "hold v", "frames 200");
        Assert.True(cam.position.x > 9);
        Play.Do("release v");
        // A velocity of 8 sideways and 10 forward rolls the camera to 15 degrees.
        car.GetComponent<Rigidbody>().velocity = new Vector3(8, 0, 10);
        Play.Do("frames 100");
        Assert.Equal(15, cam.eulerAngles.z, 1);
        // With the car inactive the camera must keep running without errors.
        car.gameObject.SetActive(false);
        Assert.DoesNotContain("Error", Play.Do("frames 5"));
    }

    [Fact]
    public void Drifting_and_air_time_earn_points_and_the_drift_multiplier_grows()
    {
        StuntDetector stunts = Play.Race().GetComponent<StuntDetector>();
        Play.Do("drive 12 100 0.4 true", "frames 10");
        // Ten frames of drift at slip 0.4 show 20 points at X1; two straight frames then bank them
        // into totalScore and the Score text.
        Assert.Equal("Drift!: 20 X1", Play.Text("Informer"));
        Play.Do("drive 12 100 0 true", "frames 2");
        Assert.Equal(20, stunts.totalScore);
        Assert.Equal("20", Play.Text("Score"));
        // A long drift of 110 frames raises the multiplier to X2.
        Play.Do("drive 12 100 0.4 true", "frames 110");
        Assert.EndsWith(" X2", Play.Text("Informer"));
        // A false last drive value leaves the car off the ground, so the frames count air time
        // until it lands again.
        Play.Do("drive 12 100 0 false", "frames 1", "frames 10");
        Assert.Equal("Air Time!: +33", Play.Text("Informer"));
        Play.Do("drive 12 100 0 true", "frames 1");
        // 20 from the first drift, 220 at X2 from the second, and 33 air time: 20 + 440 + 33 =
        // 493.
        Assert.Equal(20 + 220 * 2 + 33, stunts.totalScore);
    }

    [Fact]
    public void Crash_during_a_stunt_wipes_it_and_shows_crashed_for_a_second()
    {
        StuntDetector stunts = Play.Race().GetComponent<StuntDetector>();
        // A hit mid-drift shows Crashed! at once; it lasts through 5 frames and is cleared after
        // the contact ends with part, and totalScore stays 0 because the drift was never banked.
        Play.Do("drive 12 100 0.4 true", "frames 10", "hit Player 0 0.5 3 8", "frames 1");
        Assert.Equal("Crashed!", Play.Text("Informer"));
        Play.Do("drive 12 100 0 true", "frames 5");
        Assert.Equal("Crashed!", Play.Text("Informer"));
        Play.Do("frames 50", "part Player", "frames 1");
        Assert.Equal("", Play.Text("Informer"));
        Assert.Equal(0, stunts.totalScore);
    }

    [Fact]
    public void Checkpoint_gives_third_place_the_failed_panel_and_coins_that_the_shop_spends()
    {
        Play.Race();
        Get_UserName.Name = "Sara";
        PlayerPrefs.SetInt("Total_Earning", 100);
        // Two AI cars pass first, so the player is third; first place shows the name from
        // Get_UserName.Name, Finish is hidden and time stops.
        Play.Do("trigger Checkpoint AI_Car", "trigger Checkpoint AI_Car", "trigger Checkpoint PlayerCol");
        Assert.Equal(3, Play.Get<CarPoistionCheck>("Checkpoint").position);
        Assert.Equal("Your Position : 3", Play.Text("Your_Position_Text"));
        Assert.Equal("Sara", Play.Text("First_Position_Text"));
        Assert.Null(Play.Obj("Finish"));
        Assert.Equal(0, Time.timeScale);
        Play.Do("load Vehicle_Selection_Scene", "frames 1");
        // Coins start at 100 and third place adds 500, so the shop shows 600.
        Assert.Equal("600", Play.Text("Total_Earning_Text"));
    }

    [Fact]
    public void Checkpoint_reached_first_does_not_fail()
    {
        Play.Race();
        // Reached first, the checkpoint pays 500 coins, shows no failed panel and leaves time
        // running.
        Play.Do("trigger Checkpoint PlayerCol");
        Assert.Equal("Position:1Coins :500", Play.Text("Position_Text"));
        Assert.Null(Play.Obj("Failed_Panel"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(500, PlayerPrefs.GetInt("Total_Earning"));
    }

    [Fact]
    public void Finish_reached_first_on_the_newest_level_wins_and_unlocks_the_next()
    {
        Play.Race();
        // Level_To_Load 1 marks the newest level; the drift before it banks 20 points for the win
        // panel.
        PlayerPrefs.SetInt("Level_To_Load", 1);
        Play.Do("drive 12 100 0.4 true", "frames 10", "drive 12 100 0 true", "frames 1");
        string log = Play.Do("trigger Checkpoint PlayerCol", "trigger Finish PlayerCol");
        Assert.NotNull(Play.Obj("Win_Panel"));
        Assert.Equal("20", Play.Text("Player_Score_Text"));
        Assert.Contains("show ad " + MoPubAds._interstitialOnGpEndId, log);
        // The win raises Level_To_Load from 1 to 2, logs the end-of-game interstitial, plays the
        // finish sound and stops time.
        Assert.Equal(2, PlayerPrefs.GetInt("Level_To_Load"));
        Assert.True(Play.Get<AudioSource>("Finish").isPlaying);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void Finish_on_an_older_level_unlocks_nothing_and_not_first_fails()
    {
        Play.Race();
        // With Level_To_Load already at 3, the win leaves it unchanged.
        PlayerPrefs.SetInt("Level_To_Load", 3);
        Play.Do("trigger Checkpoint PlayerCol", "trigger Finish PlayerCol");
        Assert.NotNull(Play.Obj("Win_Panel"));
        Assert.Equal(3, PlayerPrefs.GetInt("Level_To_Load"));
        Play.Race();
        // Forcing position 2 makes Finish show the failed panel and hide itself.
        Play.Get<CarPoistionCheck>("Checkpoint").position = 2;
        Play.Do("trigger Finish PlayerCol");
        Assert.NotNull(Play.Obj("Failed_Panel"));
        Assert.Null(Play.Obj("Win_Panel"));
        Assert.Null(Play.Obj("Finish"));
    }

    [Fact]
    public void Countdown_shows_three_two_one_a_second_apart_then_nothing()
    {
        Play.Race();
        // Three shows by frame 45, two after 10 more, one after 50 more and empty after another
        // 50, so 50 frames make a second here.
        Play.Do("frames 45");
        Assert.Equal("Ready= 3", Play.Text("Countdown"));
        Play.Do("frames 10");
        Assert.Equal("Ready= 2", Play.Text("Countdown"));
        Play.Do("frames 50");
        Assert.Equal("Ready= 1", Play.Text("Countdown"));
        Play.Do("frames 50");
        Assert.Equal("", Play.Text("Countdown"));
    }

    [Fact]
    public void Spinning_prop_gains_spin_every_frame()
    {
        Play.Race();
        // Nine frames bring the prop's spin about y to 1000.
        Play.Do("frames 9");
        Assert.Equal(new Vector3(0, 1000, 0), Play.Get<Rigidbody>("Spinning_Prop").angularVelocity);
    }

    [Fact]
    public void Wheel_colliders_are_made_sized_from_each_tire_mesh_and_lined_up_with_it()
    {
        WheelCollider front = Play.Race().wheels[0].collider;
        Assert.Equal("Tire_FL", front.name);
        // The front-left collider takes the tire's name, a 0.35 radius and the tire's position.
        Assert.Equal(0.35f, front.radius, 3);
        Assert.Equal(new Vector3(-0.8f, 0.5f, 1.3f), front.transform.position);
        GameObject tire = new GameObject("Tire");
        for (int i = 0; i < 2; i++)
        {
            GameObject part = new GameObject("Part");
            part.transform.parent = tire.transform;
            // Child heights 1 and 0.6 give half-heights 0.5 and 0.3, and the 0.4 radius below
            // matches their mean: (0.5 + 0.3) / 2.
            part.AddComponent<MeshRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(1, 1 - 0.4f * i, 1));
        }
        VehicleControl kart = new GameObject("Kart").AddComponent<VehicleControl>();
        kart.wheels = new[] { new CarWheel { tireObj = tire.transform } };
        Scenes.ContextMenuItem(kart, "Generate and assign Wheel Colliders");
        Assert.Equal(0.4f, kart.wheels[0].collider.radius, 3);
    }

    [Fact]
    public void Wheel_set_up_refuses_with_its_message_when_an_input_is_missing()
    {
        Play.Start();
        VehicleControl kart = new GameObject("Kart").AddComponent<VehicleControl>();
        kart.wheels = new[] { new CarWheel() };
        string make = "Generate and assign Wheel Colliders", allign = "Properly Allign Wheel Colliders to Transforms";
        // Each missing input gives its own message and stops: no tire object, no colliders to
        // align, a tire without a renderer, colliders already set, then a wheel with no transform
        // to align to.
        Assert.Contains("the Tireobj slot is empty.", Play.Log(() => Scenes.ContextMenuItem(kart, make)));
        Assert.Contains("you need to specify your wheel colliders", Play.Log(() => Scenes.ContextMenuItem(kart, allign)));
        kart.wheels[0].tireObj = new GameObject("Bare").transform;
        Assert.Contains("doesn't have a mesh renderer", Play.Log(() => Scenes.ContextMenuItem(kart, make)));
        kart.wheels[0].tireObj.gameObject.AddComponent<MeshRenderer>();
        kart.wheels[0].collider = new GameObject("Collider").AddComponent<WheelCollider>();
        Assert.Contains("already have your colliders assigned", Play.Log(() => Scenes.ContextMenuItem(kart, make)));
        kart.wheels[0].tireObj = null;
        Assert.Contains("Please assign your wheel transform", Play.Log(() => Scenes.ContextMenuItem(kart, allign)));
    }
}
