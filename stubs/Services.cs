// Stand-in for the Unity engine's coroutines, yield instructions, Time, Input, device and platform
// settings, Debug, Resources, PlayerPrefs, SceneManager and XR; and for the async helper library's
// yield-instruction awaiters (await new WaitForSeconds(..)).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingFor;
        private float resumeTime;
        private int resumedFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (!(waitingFor is WaitForEndOfFrame) && Time.frameCount == resumedFrame)
                return false;
            switch (waitingFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= resumeTime - 1e-4f;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case Coroutine c: return !endOfFrame && c.done;
                default: return !endOfFrame;
            }
        }

        /// <summary>Runs to the next yield; a yielded IEnumerator runs nested.</summary>
        internal void Resume()
        {
            resumedFrame = Time.frameCount;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = top.Current;
                if (waitingFor is WaitForSeconds wait)
                    resumeTime = Time.time + wait.seconds;
                return;
            }
            done = true;
        }
    }

    /// <summary>Lets async code await yield instructions: a coroutine on the hidden runner resumes it.</summary>
    public static class YieldInstructionAwaitExtensions
    {
        public static YieldAwaiter GetAwaiter(this WaitForSeconds instruction) => new YieldAwaiter(instruction);
        public static YieldAwaiter GetAwaiter(this WaitForEndOfFrame instruction) => new YieldAwaiter(instruction);
    }

    public sealed class YieldAwaiter : INotifyCompletion
    {
        private readonly YieldInstruction instruction;

        internal YieldAwaiter(YieldInstruction instruction) { this.instruction = instruction; }

        public bool IsCompleted => false;
        public void GetResult() { }
        public void OnCompleted(Action continuation) => Engine.Runner.StartCoroutine(Wait(continuation));

        private IEnumerator Wait(Action continuation)
        {
            yield return instruction;
            continuation();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at 1/60 s in this stub; in Unity, deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime { get; } = 1f / 60f;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None, Space, LeftShift, RightShift, LeftAlt, RightAlt }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> wasDown = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static Compass compass { get; private set; } = new Compass();
        public static LocationService location { get; } = new LocationService();
        public static Vector3 acceleration { get; set; }
        public static bool compensateSensors { get; set; }

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetKey(KeyCode key) => down.Contains(key);

        /// <summary>True in the frame the key is released.</summary>
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);

        internal static void NextFrame()
        {
            released = new HashSet<KeyCode>(wasDown.Except(down));
            wasDown = new HashSet<KeyCode>(down);
        }

        internal static void Clear()
        {
            axes.Clear();
            down.Clear();
            wasDown.Clear();
            released.Clear();
            gyro = new Gyroscope();
            compass = new Compass();
            acceleration = Vector3.zero;
        }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    public class Compass
    {
        public bool enabled { get; set; }
        public float trueHeading { get; set; }
        public float magneticHeading { get; set; }
        public Vector3 rawVector { get; set; }
    }

    public class LocationService
    {
        /// <summary>
        /// Empty in this stub; Unity's LocationService.Start begins location updates.
        /// </summary>
        public void Start() { }
    }

    public static class Application
    {
        public static bool isEditor { get; set; }
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The stub reports a fixed 1920 by 1080 screen; Unity reports the actual screen size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        /// <summary>
        /// The context object is ignored in this stub; Unity uses it to point at that object in the
        /// editor.
        /// </summary>
        public static void LogWarningFormat(Object context, string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    /// <summary>Reads Resources/&lt;name&gt;.json beside the program: its "type" and public fields.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
                return null;
            using JsonDocument json = JsonDocument.Parse(File.ReadAllText(file));
            string typeName = json.RootElement.GetProperty("type").GetString();
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
            var asset = (Object)json.RootElement.Deserialize(type, new JsonSerializerOptions { IncludeFields = true });
            asset.name = path;
            return asset;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// PlayerPrefs is held in memory here and lost when the process ends; Unity saves it to
        /// disk.
        /// </summary>
        internal static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static string GetString(string key) => values.TryGetValue(key, out string v) ? v : "";
        public static void SetString(string key, string value) => values[key] = value;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => Engine.OnFrameLoop(() => Engine.LoadScene(sceneName));

        /// <summary>Loads on a later frame; the operation can be yielded.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName);

        internal static void Loaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        internal static void Clear() => sceneLoaded = null;
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }
    }

    public static class InputTracking
    {
        /// <summary>
        /// Recenter only logs in this stub; Unity resets the tracking origin.
        /// </summary>
        public static void Recenter() => Debug.Log("Tracking recentered");
    }
}
