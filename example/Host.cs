// Unity's part at run time: starts on "MainMenu", runs frames and carries out the player's
// commands (buttons, physics reports, collisions, keys, app pause and quit, ad callbacks), and
// prints what the scene holds. No game logic lives here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Turns text commands into engine events. The only state it keeps between calls is whether the
/// scene hook is installed and the last simulated collision.
/// </summary>
public static class Host
{
    /// <summary>
    /// Guards the sceneLoaded subscription, so calling Start a second time does not add
    /// Scenes.Build again and build every scene's objects twice.
    /// </summary>
    static bool started;
    /// <summary>
    /// The collision from the latest "hit" command. "part" sends this same object to
    /// OnCollisionExit so a script can match exit to enter. Before any hit it is null, and "part"
    /// sends an empty Collision instead.
    /// </summary>
    static Collision lastHit;

    /// <summary>Fills the cross-promotion list with the given urls and loads the first scene.</summary>
    public static void Start(IEnumerable<string> urls)
    {
        // The handler is attached before the first LoadScene, so "MainMenu" is built the same way
        // as every later scene.
        if (!started)
            SceneManager.sceneLoaded += Scenes.Build;
        started = true;
        // Each call replaces the promotion list with the given urls rather than adding to it.
        PelderixAdSdk.MelrovikAds.arlistgif = urls.ToList();
        SceneManager.LoadScene("MainMenu");
    }

    public static void Run(string line)
    {
        // A null separator array splits on any whitespace, and RemoveEmptyEntries drops runs of
        // spaces. Blank lines and lines beginning with # are ignored silently.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#"))
            return;
        try
        {
            // Arguments are read by position without length checks. A missing one raises
            // IndexOutOfRangeException, which the catch below reports.
            switch (w[0])
            {
                case "load":
                    // Only the names in Scenes.Names are accepted, so a scene that Build cannot
                    // populate is never loaded.
                    if (!Scenes.Names.Contains(w[1]))
                        throw new ArgumentException("no scene named " + w[1]);
                    SceneManager.LoadScene(w[1]);
                    break;
                case "click":
                    // Everything after the method name is joined with single spaces into one
                    // value. For example, "click SetName Ann  Lee" passes "Ann Lee". With no
                    // value, null is passed.
                    Click(w[1], w.Length > 2 ? string.Join(" ", w.Skip(2)) : null);
                    break;
                case "frames":
                    // "frames 3" runs three frames. Zero or a negative count runs none.
                    for (int i = int.Parse(w[1]); i > 0; i--)
                        Engine.Frame();
                    break;
                case "drive":
                    // The order is speed, rpm, slip, grounded. The last must be true or false, in
                    // any case.
                    Drive(Number(w[1]), Number(w[2]), Number(w[3]), bool.Parse(w[4]));
                    break;
                case "trigger":
                    Trigger(Find(w[1]), w[2]);
                    break;
                case "hit":
                    Hit(Find(w[1]), new Vector3(Number(w[2]), Number(w[3]), Number(w[4])), Number(w[5]));
                    break;
                case "part":
                    GameObject parted = Find(w[1]);
                    // The exit is sent inside a frame, like enter in Hit, so scripts see it at the
                    // same point of the frame loop.
                    Engine.Frame(() => parted.SendMessage("OnCollisionExit", lastHit ?? new Collision()));
                    break;
                case "hold":
                case "release":
                    // The same key is pressed for "hold" and let go for "release".
                    Input.Hold(w[1], w[0] == "hold");
                    break;
                case "pause":
                    Broadcast("OnApplicationPause", true);
                    break;
                case "quit":
                    Broadcast("OnApplicationQuit", null);
                    break;
                case "reward":
                    // Raises the closed event with a fixed ad unit id, as if the player had closed
                    // a rewarded video.
                    MoPubManager.EmitRewardedVideoClosedEvent("rewarded_video");
                    break;
                case "show":
                    Show();
                    break;
                case "inspect":
                    Inspect(Find(string.Join(" ", w.Skip(1))));
                    break;
                default:
                    throw new ArgumentException("unknown command");
            }
        }
        catch (Exception e)
        {
            // Turns the bare index error from a short command into a readable message. Any other
            // exception, such as a FormatException from a bad number, is printed with its own
            // message, and the loop carries on with the next line.
            if (e is IndexOutOfRangeException)
                e = new ArgumentException("a value is missing");
            Console.WriteLine("can't do '" + line.Trim() + "': " + e.Message);
        }
    }

    static float Number(string s)
    {
        // Parsing is culture-invariant, so "0.5" works on every machine, while "0,5" fails.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>An active object by name, or by a path of names such as WheelColliders/Tire_FL.</summary>
    static GameObject Find(string name)
    {
        // The first name goes through GameObject.Find. Each later name is matched against the
        // direct children of the previous object, taking the first active child with that exact
        // name. Once a step finds nothing, go stays null and the method throws with the whole
        // path.
        string[] path = name.Split('/');
        GameObject go = GameObject.Find(path[0]);
        foreach (string part in path.Skip(1))
            go = go == null ? null : Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject)
                .FirstOrDefault(c => c.activeInHierarchy && c.name == part);
        if (go == null)
            throw new ArgumentException("no active object named " + name);
        return go;
    }

    static List<MonoBehaviour> Scripts()
    {
        // Returns every MonoBehaviour on objects active in the hierarchy, in the order of
        // Engine.Objects. Click and its targets depend on this order.
        return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Component>()).OfType<MonoBehaviour>().ToList();
    }

    /// <summary>What a button, slider, toggle or field wired to the method does, during a frame.</summary>
    static void Click(string method, string value)
    {
        // Collects every active script that has a public instance method of that name, and all of
        // them are invoked. This mirrors an event wired to several targets.
        List<KeyValuePair<MonoBehaviour, MethodInfo>> targets = Scripts()
            .Select(s => new KeyValuePair<MonoBehaviour, MethodInfo>(s, s.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public)))
            .Where(p => p.Value != null).ToList();
        if (targets.Count == 0)
            throw new ArgumentException("no active script has " + method);
        // Parameters are read from the first target only. The value is converted once for that
        // signature and the same arguments go to every target.
        ParameterInfo[] parameters = targets[0].Value.GetParameters();
        if (parameters.Length > 0 && value == null)
            throw new ArgumentException(method + " takes a " + parameters[0].ParameterType.Name);
        // Convert.ChangeType turns "3" into an int or "true" into a bool, using the invariant
        // culture. A value that cannot be converted throws here, before any frame runs. A
        // parameterless method gets null arguments.
        object[] args = parameters.Length == 0 ? null : new[] { Convert.ChangeType(value, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
        // The calls happen during a frame, as a UI event would. An exception inside one target is
        // logged and the remaining targets still run.
        Engine.Frame(() =>
        {
            foreach (KeyValuePair<MonoBehaviour, MethodInfo> target in targets)
                try
                {
                    target.Value.Invoke(target.Key, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                }
        });
    }

    /// <summary>What physics reports for the active player car: forward speed (m/s), wheel rpm, sideways slip, grounded.</summary>
    static void Drive(float speed, float rpm, float slip, bool grounded)
    {
        // Needs a Player-tagged object that the lookup returns. Scenes creates all three cars
        // inactive until one is picked.
        GameObject car = GameObject.FindGameObjectWithTag("Player");
        if (car == null)
            throw new ArgumentException("no active player car");
        // Velocity is set along the car's own forward axis, so speed is forward speed and a
        // negative value means reversing. These values are written at once, outside a frame, and
        // scripts read them on the following frames.
        car.GetComponent<Rigidbody>().velocity = car.transform.forward * speed;
        // Every WheelCollider under the car gets the same rpm, grounded flag and sideways slip.
        foreach (WheelCollider wheel in car.GetComponentsInChildren<WheelCollider>())
        {
            wheel.rpm = rpm;
            wheel.isGrounded = grounded;
            wheel.groundHit.sidewaysSlip = slip;
        }
    }

    static void Trigger(GameObject target, string tag)
    {
        Engine.Frame(() =>
        {
            // A throwaway object carries the requested tag and a Collider, and that collider is
            // the argument to OnTriggerEnter. It is destroyed after the message returns.
            GameObject other = new GameObject(tag);
            other.tag = tag;
            target.SendMessage("OnTriggerEnter", other.AddComponent<Collider>());
            Object.Destroy(other);
        });
    }

    /// <summary>Something strikes the object at the point, moving toward its centre at the speed.</summary>
    static void Hit(GameObject target, Vector3 point, float speed)
    {
        Engine.Frame(() =>
        {
            GameObject obstacle = new GameObject("Obstacle");
            // The normal points from the contact point toward the target's centre. For example,
            // with the target at the origin, the point at (0,0,2) and speed 10, the normal is
            // (0,0,-1) and relativeVelocity is (0,0,-10).
            Vector3 normal = (target.transform.position - point).normalized;
            lastHit = new Collision { transform = obstacle.transform, relativeVelocity = normal * speed };
            lastHit.contacts = new[] { new ContactPoint { point = point, normal = normal } };
            target.SendMessage("OnCollisionEnter", lastHit);
            // The obstacle is destroyed, but lastHit still refers to its transform for a later
            // "part".
            Object.Destroy(obstacle);
        });
    }

    static void Broadcast(string message, object value)
    {
        // Sends the message with one argument to every active object, in Engine.Objects order.
        // Pause sends true and quit sends null.
        foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
            o.SendMessage(message, value);
    }

    static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            Text text = o.GetComponent<Text>();
            InputField field = o.GetComponent<InputField>();
            // Text wins over InputField when an object has both. An object with neither is printed
            // by name alone.
            string shown = text != null ? text.text : field != null ? field.text : null;
            Console.WriteLine("  " + o.name + (shown != null ? ": \"" + shown + "\"" : ""));
        }
        // Lists the labels of the GUI boxes drawn in the last frame, then every PlayerPrefs entry
        // as key=value.
        foreach (string box in GUI.Boxes)
            Console.WriteLine("  [" + box + "]");
        Console.WriteLine("prefs: " + string.Join(", ", PlayerPrefs.All.Select(p => p.Key + "=" + p.Value)));
    }

    static void Inspect(GameObject o)
    {
        Transform t = o.transform;
        Console.WriteLine(o.name + " (tag " + o.tag + "): position " + t.position + ", rotation " + t.eulerAngles + ", scale " + t.localScale);
        // Lists each component except Transform. Fields include inherited public ones, while
        // DeclaredOnly limits properties to those the component's own class declares. Indexers are
        // skipped because GetValue would need an index.
        foreach (Component c in o.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            Console.WriteLine("  " + c.GetType().Name);
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                Console.WriteLine("    " + f.Name + " = " + Describe(f.GetValue(c), 0));
            foreach (PropertyInfo p in c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                if (p.GetIndexParameters().Length == 0)
                    Console.WriteLine("    " + p.Name + " = " + Describe(p.GetValue(c), 0));
        }
    }

    static string Describe(object v, int depth)
    {
        // The order of checks matters. A destroyed Unity object tests false through its bool
        // conversion and shows as None, like null. Scene objects and components show only their
        // name, so Describe does not walk into the scene graph. Other Unity objects, such as
        // clips, materials and meshes, list their public properties. Strings are handled before
        // IEnumerable because a string would otherwise print as a list of chars.
        if (v == null || v is Object u && !u)
            return "None";
        if (v is GameObject || v is Component)
            return ((Object)v).name;
        if (v is Object asset)
            return (asset.name ?? asset.GetType().Name) + " {" + string.Join(", ", v.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.Name != "name").Select(p => p.Name + "=" + Describe(p.GetValue(v), depth + 1))) + "}";
        if (v is string s)
            return "\"" + s + "\"";
        if (v is IEnumerable list)
            return "[" + string.Join(", ", list.Cast<object>().Select(x => Describe(x, depth + 1))) + "]";
        Type type = v.GetType();
        Type declaring = type.GetMethod("ToString", Type.EmptyTypes).DeclaringType;
        // Only this branch checks depth. A value whose ToString is inherited from object or
        // ValueType is expanded field by field, for example {stiffness=1} for a
        // WheelFrictionCurve. Past depth 4, or when ToString is overridden, as in Vector3, the
        // value prints through invariant-culture ToString.
        if (depth < 4 && (declaring == typeof(object) || declaring == typeof(ValueType)))
            return "{" + string.Join(", ", type.GetFields().Select(f => f.Name + "=" + Describe(f.GetValue(v), depth + 1))) + "}";
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}
