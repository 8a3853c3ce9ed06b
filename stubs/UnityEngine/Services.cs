// A stand-in for the Unity engine: time, input, sound, animation, UI, scenes and the navmesh, with the
// host's side that sets what the scripts read.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// One fixed step of 0.02 s a frame, so every run can be repeated.
    /// </summary>
    public static class Time
    {
        public static float time { get { return (float)(Engine.frameCount * 0.02); } }
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public enum KeyCode
    {
        Escape
    }

    /// <summary>
    /// What the host says is held; a button or key is down on the first frame it is held.
    /// </summary>
    public static class Input
    {
        private static readonly Dictionary<string, int> heldSince = new Dictionary<string, int>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void hold(string name)
        {
            heldSince.TryAdd(name, Engine.frameCount);
        }

        public static void setAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void releaseAll()
        {
            heldSince.Clear();
            axes.Clear();
        }

        public static bool GetButton(string buttonName) { return heldSince.ContainsKey(buttonName); }
        public static bool GetButtonDown(string buttonName) { return heldSince.TryGetValue(buttonName, out int frame) && frame == Engine.frameCount; }
        public static bool GetKeyDown(KeyCode key) { return GetButtonDown(key.ToString()); }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0.0f; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
    }

    public static class Application
    {
        public static bool hasQuit { get; private set; } = false;

        public static void Quit()
        {
            hasQuit = true;
        }
    }

    /// <summary>
    /// Keeps what was set: each float, and each trigger counted under its name.
    /// </summary>
    public class Animator : Component
    {
        public Dictionary<string, float> parameters { get; } = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = parameters.GetValueOrDefault(name) + 1.0f; }
    }

    /// <summary>
    /// Plays a blank clip of clipLength seconds.
    /// </summary>
    public class AudioSource : Component
    {
        public float clipLength = 1.0f;
        private float playEnd = -1.0f;

        public bool isPlaying { get { return Time.time < playEnd; } }

        public void Play()
        {
            playEnd = Time.time + clipLength;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Each shape drawn is kept as one line: its kind, place, size and colour.
    /// </summary>
    public static class Gizmos
    {
        internal static readonly List<string> lines = new List<string>();
        public static Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        public static void DrawCube(Vector3 center, Vector3 size) { lines.Add("cube " + center + " size " + size + " " + color); }
        public static void DrawSphere(Vector3 center, float radius) { lines.Add("sphere " + center + " radius " + radius.ToString(CultureInfo.InvariantCulture) + " " + color); }
        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add("line " + from + " to " + to + " " + color); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        public float value = 0.0f;
        public float minValue = 0.0f;
        public float maxValue = 1.0f;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// Exposed parameters, each at 0 dB at first.
    /// </summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        public AudioMixer(params string[] exposedNames)
        {
            foreach (string exposedName in exposedNames)
                exposed[exposedName] = 0.0f;
        }

        public bool GetFloat(string name, out float value) { return exposed.TryGetValue(name, out value); }

        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name))
                return false;
            exposed[name] = value;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Carried out at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    /// <summary>
    /// The walkable area: flat rectangles at set heights that a scene adds.
    /// </summary>
    public static class NavMesh
    {
        internal static readonly List<float[]> areas = new List<float[]>();

        public static void addArea(float xMin, float zMin, float xMax, float zMax, float y)
        {
            areas.Add(new[] { xMin, zMin, xMax, zMax, y });
        }

        /// <summary>
        /// The nearest walkable point, nearest across first and then in height, as a navmesh takes
        /// the surface over or under a point; it succeeds within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            (float, float) best = (float.MaxValue, float.MaxValue);
            foreach (float[] a in areas)
            {
                Vector3 point = new Vector3(Math.Clamp(sourcePosition.x, a[0], a[2]), a[4], Math.Clamp(sourcePosition.z, a[1], a[3]));
                Vector3 across = new Vector3(point.x - sourcePosition.x, 0.0f, point.z - sourcePosition.z);
                (float, float) rank = (across.magnitude, Math.Abs(point.y - sourcePosition.y));
                if (rank.CompareTo(best) < 0)
                {
                    best = rank;
                    hit.position = point;
                }
            }
            return areas.Count > 0 && Vector3.Distance(hit.position, sourcePosition) <= maxDistance;
        }
    }
}
