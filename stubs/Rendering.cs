// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio, UnityEngine.SceneManagement):
// renderers, camera, audio, screen, application, PlayerPrefs, Debug and the attributes. Nothing is
// drawn; a sound prints its name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        // A new line has two points, as in Unity.
        readonly List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.forward };

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get { return points.Count; }
            set
            {
                if (value < points.Count) points.RemoveRange(value, points.Count - value);
                while (points.Count < value) points.Add(Vector3.zero);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Count) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else points[index] = position;
        }

        public Vector3 GetPosition(int index) { return index >= 0 && index < points.Count ? points[index] : Vector3.zero; }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < points.Count; i++) points[i] = positions[i];
        }
    }

    // Records the world positions its transform passes, one each frame it has moved far enough.
    public class TrailRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();

        const float MinVertexDistance = 0.1f;

        public int positionCount { get { return points.Count; } }
        public Vector3 GetPosition(int index) { return points[index]; }
        public void Clear() { points.Clear(); }

        internal void Record()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            Vector3 p = transform.position;
            if (points.Count == 0 || Vector3.Distance(p, points[points.Count - 1]) > MinVertexDistance) points.Add(p);
        }
    }

    public class Material : Object
    {
        public Material(Shader shader) { name = shader is null ? "" : shader.name; }
        public Color color { get; set; } = Color.white;
    }

    public class Shader : Object
    {
        Shader() { }
    }

    public class Sprite : Object
    {
        Sprite() { }
        // Stand-in only, not Unity's: a blank sprite with a name.
        public static Sprite Create(string name) { return new Sprite { name = name }; }
    }

    public class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get { return Engine.Find<Camera>(false).FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }
    }

    public class Canvas : Behaviour
    {
        // Nothing is laid out, so there is nothing to do.
        public static void ForceUpdateCanvases() { }
    }

    public class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; private set; }

        // A blank clip; only its name and length matter.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        double playStart;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        public bool isPlaying { get { return playing && clip != null && (loop || Engine.now - playStart < clip.length); } }

        // Prints the clip's name instead of playing it.
        public void Play()
        {
            if (clip == null) return;
            playing = true;
            playStart = Engine.now;
            Console.WriteLine("Sound: " + clip.name);
        }
    }

    public static class Screen
    {
        public static int height { get { return 1080; } }
    }

    public static class Application
    {
        public static event Action quitting;

        // Raises quitting; PlayerPrefs are saved on quit, as in Unity.
        public static void Quit()
        {
            quitting?.Invoke();
            PlayerPrefs.Save();
        }
    }

    /// <summary>Kept in memory; saved to and loaded from FilePath when the player sets one.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string filePath;

        // Stand-in only, not Unity's: setting it loads that file if it exists; Save writes to it.
        public static string FilePath
        {
            set { filePath = value; if (value != null && File.Exists(value)) Load(value); }
        }

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }

        // One key a line: type, key and value separated by tabs.
        public static void Save()
        {
            if (filePath == null) return;
            var lines = values.Select(pair => string.Join("\t",
                pair.Value is int ? "int" : "float",
                pair.Key,
                Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(filePath, lines);
        }

        static void Load(string path)
        {
            values.Clear();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = parts[1], text = parts[2];
                if (parts[0] == "int") values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                else if (parts[0] == "float") values[key] = float.Parse(text, CultureInfo.InvariantCulture);
            }
        }
    }

    // To the console: the player prints what it shows and the tests read it.
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        public static void LogException(Exception exception)
        {
            while (exception is System.Reflection.TargetInvocationException && exception.InnerException != null) exception = exception.InnerException;
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    // AddComponent adds the required component first when the object lacks it, as in Unity.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.SceneManagement
{
    // One scene only; here so the scripts' using directive compiles.
    public static class SceneManager { }
}
