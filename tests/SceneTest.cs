using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in and DependencyInjector's links are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with its console lines captured.
/// </summary>
public abstract class SceneTest : IDisposable
{
    private static readonly IDictionary links =
        (IDictionary)typeof(DependencyInjector).GetField("refMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    private readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        Host.Reset();
        links.Clear();
        Console.SetOut(log);
    }

    public void Dispose() => Console.SetOut(console);

    protected string Log => log.ToString();

    protected static int Count(string text, string part) => text.Split(part).Length - 1;

    protected static T Service<T>() => (T)links[typeof(T)];

    protected static object Field(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null)
                return f.GetValue(target);
        }
        throw new MissingFieldException(name);
    }

    /// <summary>
    /// Loads a room with the kept services and player rig, and what build adds ("Again" loads build alone).
    /// </summary>
    protected static void Load(Action build, bool rig = true)
    {
        Host.RegisterScene("Test", () =>
        {
            if (rig)
                Rooms.Kept();
            build();
        });
        Host.RegisterScene("Again", build);
        SceneManager.LoadScene("Test");
        Host.Step();
    }

    /// <summary>
    /// Turns the headset to the point for the given time, following it.
    /// </summary>
    protected static void Gaze(Vector3 point, float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
        {
            Rooms.Camera.transform.LookAt(point);
            Host.Step();
        }
    }

    protected static void Gaze(string name, float seconds) => Gaze(Rooms.Center(GameObject.Find(name)), seconds);

    protected static GazeFocusable Focusable(string name) => GameObject.Find(name).GetComponent<GazeFocusable>();
}
