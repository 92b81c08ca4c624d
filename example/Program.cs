using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

// Plays the engine's part: loads the first room and runs the frames while the headset turns to each
// target named on the command line (an object of the current room, or a point x,y,z) and holds the gaze
// about 5 seconds, following it as the player moves.
XRSettings.enabled = true;
Rooms.Register();
SceneManager.LoadScene("Room1");
Host.Step();
UnityEngine.Object.FindObjectsOfType<Skeleton>().FirstOrDefault()?.SetTarget(new Vector3(3.5f, 0, 2.5f));

foreach (string target in args)
{
    GameObject thing = GameObject.Find(target);
    float[] xyz = target.Split(',').Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
    if (thing == null && (xyz.Length != 3 || xyz.Any(float.IsNaN)))
    {
        Console.WriteLine($"> nothing called {target} here");
        continue;
    }

    Console.WriteLine($"> looking at {target}");
    Vector3 point = thing == null ? new Vector3(xyz[0], xyz[1], xyz[2]) : Vector3.zero;
    bool follow = thing != null;
    // A picked or removed target ends the gaze.
    for (int frame = 0; frame < 300 && (!follow || thing != null); frame++)
    {
        if (thing != null)
            point = Rooms.Center(thing);
        Rooms.Camera.transform.LookAt(point);
        Host.Step();
    }
    Console.WriteLine($"  player at {Rooms.Player.transform.position}");
}
Host.Run(10f);
