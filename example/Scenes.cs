// Builds, in code, each scene that the scripts load: the objects named and tagged as the scripts
// look them up, and the Inspector fields filled as the scene would fill them. Art is a blank
// placeholder: clips, materials and meshes carry a name and a size only.
using System.Linq;
using System.Reflection;
using SPVP2;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs as the sceneLoaded handler that Host.Start installs, creating the objects of each scene as
/// it loads.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The only names Host's load command accepts. Each one has a case in Build.
    /// </summary>
    public static readonly string[] Names = { "MainMenu", "Main_Menu_Scene", "Vehicle_Selection_Scene", "Mode_Selection_Scene", "Level_Selection_Scene", "Free_Mode_Selection", "main(Mobile)" };

    /// <summary>
    /// Chosen by name. Both main-menu names get the same layout, and a name without a case builds
    /// nothing. The three selection scenes each get the shared Script_Holder plus one object with
    /// its script.
    /// </summary>
    public static void Build(Scene scene)
    {
        switch (scene.name)
        {
            case "MainMenu":
            case "Main_Menu_Scene":
                MainMenu();
                break;
            case "Vehicle_Selection_Scene":
                VehicleSelection();
                break;
            case "Mode_Selection_Scene":
                ScriptHolder();
                Obj("Mode_Selection").AddComponent<Mode_Selection_Script>();
                break;
            case "Level_Selection_Scene":
                ScriptHolder();
                Obj("Story_Text").AddComponent<Text_Scene_Manager>();
                break;
            case "Free_Mode_Selection":
                ScriptHolder();
                Obj("Free_Mode").AddComponent<Fee_Mode_GamePlay_Script>();
                break;
            case "main(Mobile)":
                Race();
                break;
        }
    }

    /// <summary>
    /// Sets the tag before SetActive, then activity last. A child starts at its parent's current
    /// position, copied once. Inactive objects are skipped by Host's Find, Scripts, Broadcast and
    /// Show.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.transform.position = parent.transform.position;
        }
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, GameObject parent = null)
    {
        return Obj(name, parent).AddComponent<Text>();
    }

    /// <summary>
    /// The clip is a placeholder with a name and a length in seconds. playOnAwake is off, so the
    /// source plays only when a script calls Play.
    /// </summary>
    static AudioSource Sound(GameObject go, string clip, float length)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip, length);
        source.playOnAwake = false;
        return source;
    }

    /// <summary>Fills a private [SerializeField] field, as the Inspector does.</summary>
    static void Set(object target, string field, object value)
    {
        // Looks up a non-public instance field by exact name on the runtime type. A misspelt name
        // makes GetField return null, and SetValue then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>Runs a script's context-menu item, as its maker does in the editor.</summary>
    public static void ContextMenuItem(MonoBehaviour script, string item)
    {
        // Finds the first method, public or not, carrying a ContextMenu attribute with exactly
        // this item text, and invokes it with no arguments. If no method matches, First throws
        // InvalidOperationException.
        script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(m => m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == item)).Invoke(script, null);
    }

    static void ScriptHolder()
    {
        // Every menu scene gets this holder: AudioScript with a 90-second music source and a
        // 0.2-second click source.
        GameObject holder = Obj("Script_Holder");
        AudioScript audio = holder.AddComponent<AudioScript>();
        audio.Music_Source = Sound(holder, "Menu_Music", 90);
        audio.Click_Source = Sound(holder, "Button_Click", 0.2f);
    }

    static void MainMenu()
    {
        ScriptHolder();
        Obj("Ads_Manager").AddComponent<AdsManagerMainMenu>().Banner_Id = "smart_banner_bottom";
        Obj("Gif_Handler").AddComponent<MyGifHandler>();
        GameObject gifImage = Obj("Gif_Image");
        gifImage.AddComponent<RawImage>();
        // UniGifTest's private image field points at the UniGifImage on Gif_Image. That object
        // also carries the RawImage that UniGifImage looks up with GetComponent to show the
        // frames.
        Set(Obj("Gif_Button").AddComponent<UniGifTest>(), "m_uniGifImage", gifImage.AddComponent<UniGifImage>());
        GameObject nameField = Obj("Name_Field");
        // Get_UserName is wired to the InputField on its own object.
        Set(nameField.AddComponent<Get_UserName>(), "input", nameField.AddComponent<InputField>());
        privacypolicy privacy = Obj("Privacy").AddComponent<privacypolicy>();
        // The policy panel and its close button start hidden, and only the button that opens them
        // is visible.
        privacy.scrollview = Obj("Privacy_Policy", active: false);
        privacy.crossbt = Obj("Close_Button", active: false);
        privacy.privacyButton = Obj("Privacy_Button");
    }

    static void VehicleSelection()
    {
        ScriptHolder();
        Obj("Player_Name").AddComponent<Get_Username_Player>().GIveMeName = Label("Player_Name_Text");
        Weapon_Selection_Script shop = Obj("Vehicle_Shop").AddComponent<Weapon_Selection_Script>();
        // Three vehicles and three speed bars, all inactive. Their indexes 0 to 2 match
        // Vehicles_Price, so vehicle 0 costs 0, vehicle 1 costs 1500 and vehicle 2 costs 3000.
        shop.Vehicles = Enumerable.Range(0, 3).Select(i => Obj("Vehicle_" + i, active: false)).ToArray();
        shop.SpeedBars = Enumerable.Range(0, 3).Select(i => Obj("Speed_Bar_" + i, active: false)).ToArray();
        shop.Vehicles_Price = new[] { 0, 1500, 3000 };
        shop.V_Price_Text = Label("Price_Text");
        shop.Total_Earning_text = Label("Total_Earning_Text");
        // Buy button, lock, confirmation and not-enough-money panels start hidden. The select
        // button, arrows and background start shown.
        shop.buy_Button = Obj("Buy_Button", active: false);
        shop.Lock = Obj("Lock", active: false);
        shop.Select_Button = Obj("Select_Button");
        shop.Are_You_Sure = Obj("Are_You_Sure", active: false);
        shop.BackGround = Obj("BackGround");
        shop.Not_Enough_Money = Obj("Not_Enough_Money", active: false);
        shop.Right_Button = Obj("Right_Button");
        shop.Left_Button = Obj("Left_Button");
        shop.RIght_Arrow = Obj("Right_Arrow");
        shop.Left_Arrow = Obj("Left_Arrow");
        shop.Loading_Image = Obj("Loading_Image");
        // The loading bar is created as a child of the loading image.
        shop.Loading_Bar = Obj("Loading_Bar", shop.Loading_Image).AddComponent<Image>();
    }

    static void Race()
    {
        Label("Informer");
        Label("Score");
        Text countdown = Label("Countdown");
        // The Timer writes to the Text on its own object.
        countdown.gameObject.AddComponent<Timer>().countdownText = countdown;
        // The holder is tagged Missions_Holder, and its three children, Mission_1 to Mission_3,
        // start inactive.
        GameObject missions = Obj("Missions", tag: "Missions_Holder");
        for (int i = 1; i <= 3; i++)
            Obj("Mission_" + i, missions, false);
        // Prefabs is inactive, so Crash_Particle under it is inactive in the hierarchy even though
        // it is active itself. Host lookups therefore skip it.
        GameObject prefabs = Obj("Prefabs", active: false);
        GameObject particle = Obj("Crash_Particle", prefabs);
        particle.AddComponent<ParticleEmitter>();
        GameObject nos = Obj("Nos_Button");
        GameObject boost = Obj("Boost_Button");

        Game_Play_Script game = Obj("Game_Play").AddComponent<Game_Play_Script>();
        // Three cars share one crash particle object and the same NOS and boost buttons.
        game.Player_Car = Enumerable.Range(0, 3).Select(i => Car(particle, nos, boost)).ToArray();
        Obj("Main Camera").AddComponent<Camera>().gameObject.AddComponent<VehicleCameraControl>();
        Obj("Mobile_Controls").AddComponent<MobileControls>().Canvas2 = Obj("Pause_Canvas").AddComponent<Canvas>();

        // Both result panels start hidden. Finish serves as CarPoistionCheck's WinTrigger and also
        // hosts Success, which gets the same panels.
        GameObject failed = Obj("Failed_Panel", active: false);
        GameObject win = Obj("Win_Panel", active: false);
        GameObject finish = Obj("Finish");
        CarPoistionCheck check = Obj("Checkpoint").AddComponent<CarPoistionCheck>();
        check.DisplayPosition = Label("Position_Text");
        check.Coins = Label("Coins_Text");
        check.FirstPosition = Label("First_Position_Text");
        // This label sits under Failed_Panel, so it is active only while that panel is.
        check.test = Label("Your_Position_Text", failed);
        check.Failed = failed;
        check.WinTrigger = finish;
        Success success = finish.AddComponent<Success>();
        success.PlayerScore = Label("Player_Score_Text", win);
        success.Win = win;
        success.WinSound = Sound(finish, "Win", 3);
        success.Failed = failed;
        success.WinTrigger = finish;

        GameObject prop = Obj("Spinning_Prop");
        prop.AddComponent<Rigidbody>().mass = 200;
        prop.AddComponent<rotate>();
    }

    /// <summary>One of the three player cars: inactive until Game_Play_Script picks it.</summary>
    static GameObject Car(GameObject crashParticle, GameObject nos, GameObject boost)
    {
        // All three cars share the name "Player" and the Player tag, and each starts inactive.
        GameObject car = Obj("Player", active: false, tag: "Player");
        car.AddComponent<Rigidbody>().mass = 1500;
        car.AddComponent<AudioSource>();
        car.AddComponent<VehicleControlInput>();
        VehicleControl control = car.AddComponent<VehicleControl>();
        // Six gear ratios and six power curves, one per entry. Each curve falls linearly from 1 at
        // key 0 to 0.2 at key 160.
        control.privateGearRatio = new float[] { 0, 20, 40, 60, 80, 100 };
        control.powerCurves = Enumerable.Range(0, 6).Select(g => new AnimationCurve(new Keyframe(0, 1), new Keyframe(160, 0.2f))).ToArray();
        control.NosButton = nos;
        control.BoostButton = boost;
        control.AudioAndEngineAttributes.EngineClip = new AudioClip("Engine", 2);
        control.AudioAndEngineAttributes.gearShiftClip = new AudioClip("Gear_Shift", 0.3f);
        control.AudioAndEngineAttributes.turboWhistle = new AudioClip("Turbo_Whistle", 1);
        control.AudioAndEngineAttributes.brakeMat = new Material("Brake_Light");
        control.AudioAndEngineAttributes.exhaustFlames = new[] { Obj("Exhaust", car).AddComponent<ParticleEmitter>() };
        control.BoostControl.boostFlames = new[] { Obj("Boost_Flame", car).AddComponent<ParticleEmitter>() };
        control.BoostControl.boostClip = new AudioClip("Boost", 2);
        control.CrashEffects.crashSounds = new[] { new AudioClip("Crash", 1) };
        control.CrashEffects.collisionParticles = new[] { crashParticle };

        // The order is front-left, front-right, rear-left, rear-right. Even indexes sit at x =
        // -0.8 and odd ones at 0.8. Indexes 0 and 1 are at z = 1.3 and steer, while 2 and 3 are at
        // z = -1.3, drive and take the handbrake, and every wheel brakes. For example, i = 2 gives
        // Tire_RL at (-0.8, 0.35, -1.3). The fresh car sits at the origin, so these are also world
        // positions.
        string[] tires = { "Tire_FL", "Tire_FR", "Tire_RL", "Tire_RR" };
        control.wheels = new CarWheel[tires.Length];
        for (int i = 0; i < tires.Length; i++)
        {
            GameObject tire = Obj(tires[i], car);
            tire.transform.position = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.35f, i < 2 ? 1.3f : -1.3f);
            // Each tire's bounds are centred on it with size 0.3 by 0.7 by 0.7.
            tire.AddComponent<MeshRenderer>().bounds = new Bounds(tire.transform.position, new Vector3(0.3f, 0.7f, 0.7f));
            control.wheels[i] = new CarWheel { tireObj = tire.transform, steerable = i < 2, motor = i >= 2, brake = true, Ebrake = i >= 2 };
        }
        // Runs after the tires and wheels entries exist, in the order an editor user would:
        // generate the colliders first, then align them.
        ContextMenuItem(control, "Generate and assign Wheel Colliders");
        ContextMenuItem(control, "Properly Allign Wheel Colliders to Transforms");

        Camera_Handling_Script cameras = car.AddComponent<Camera_Handling_Script>();
        // Camera_1 starts active and the other two inactive. Camera_Handling_Script's Update then
        // keeps only the camera at index switcher active, which is 0 by default.
        cameras.Cameras = Enumerable.Range(1, 3).Select(i => Obj("Camera_" + i, car, i == 1)).ToArray();
        foreach (GameObject camera in cameras.Cameras)
            camera.AddComponent<Camera>();
        car.AddComponent<StuntDetector>();
        MeshFilter body = Obj("Body", car).AddComponent<MeshFilter>();
        // Eight vertices at the corners of a box with x = ±1, y from 0.2 to 1.2 and z = ±2. z
        // varies fastest, so the first two are (-1, 0.2, -2) and (-1, 0.2, 2).
        body.mesh.vertices = new[] { -1, 1 }.SelectMany(x => new[] { 0.2f, 1.2f }.SelectMany(y => new[] { -2, 2 }.Select(z => new Vector3(x, y, z)))).ToArray();
        car.AddComponent<VehicleDamageController>().DeformMeshes = new[] { body };
        return car;
    }
}
