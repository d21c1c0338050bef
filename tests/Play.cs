using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as example/ does and drives it with the player's commands.</summary>
static class Play
{
    public static string Data, Assets;

    /// <summary>A new run on MainMenu; a new PlayerPrefs and GIF cache unless keepData.</summary>
    public static void Start(bool keepData = false, params string[] urls)
    {
        Engine.Reset();
        if (!keepData)
        {
            Data = Directory.CreateTempSubdirectory("game").FullName;
            Assets = Directory.CreateTempSubdirectory("assets").FullName;
        }
        Application.persistentDataPath = Data;
        Application.streamingAssetsPath = Assets;
        Get_UserName.Name = null;
        StaticVariables.MaxLevels = 1;
        Host.Start(urls);
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public static string Do(params string[] commands)
    {
        return Log(() => { foreach (string command in commands) Host.Run(command); });
    }

    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>A new run straight into "main(Mobile)" with the given car, after its first frame.</summary>
    public static VehicleControl Race(int car = 0)
    {
        Start();
        PlayerPrefs.SetInt("Selected_Gun", car);
        Do("load main(Mobile)", "frames 1");
        return Get<VehicleControl>("Player");
    }

    public static GameObject Obj(string name) { return GameObject.Find(name); }
    public static T Get<T>(string name) { return Obj(name).GetComponent<T>(); }
    public static string Text(string name) { return Get<Text>(name).text; }
    public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
}
