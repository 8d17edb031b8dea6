// Stand-in for the Unity engine's built-in components and assets (renderers, materials, bodies,
// colliders, camera, audio, particles) and its static services (Time, Input, Screen, Resources,
// PlayerPrefs, Application, RenderSettings, Handheld, Physics) and inspector attributes. It keeps
// the state the game reads and prints what a player would see or hear; it renders nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material() { }

        public Material(Material source)
        {
            if (source != null)
            {
                this.name = source.name;
                this.color = source.color;
                this.mainTexture = source.mainTexture;
            }
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial = new Material();
        bool instanced;

        /// <summary>This renderer's own material, copied from the shared one on first use.</summary>
        public Material material
        {
            get
            {
                if (!this.instanced)
                {
                    // Unlike Unity, which names the copied material after the shared one with "
                    // (Instance)" added, this copy keeps the same name.
                    this.sharedMaterial = new Material(this.sharedMaterial);
                    this.instanced = true;
                }
                return this.sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// The withChildren argument is ignored here, and only this system is marked as playing; in
        /// Unity, true also plays the child particle systems.
        /// </summary>
        public void Play(bool withChildren = true)
        {
            this.isPlaying = true;
            Console.WriteLine("[effect] " + this.name + " plays");
        }

        public void Stop()
        {
            this.isPlaying = false;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    /// <summary>The contact the physics engine reports to OnCollisionEnter/Exit.</summary>
    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; private set; }

        public GameObject gameObject
        {
            get { return this.collider.gameObject; }
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public float volume = 1;
        public float pitch = 1;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Nothing ever sets isPlaying back to false or moves time on, unlike Unity, where a clip
        /// that does not loop stops playing when it ends.
        /// </summary>
        public void Play()
        {
            this.isPlaying = true;
            Console.WriteLine(string.Format("[sound] {0} ({1}) volume {2:0.00} pitch {3:0.00}", this.name, this.clip != null ? this.clip.name : "no clip", this.volume, this.pitch));
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get { return time; } }
        public static float deltaTime { get; internal set; }
    }

    /// <summary>The pointer. Host.Pointer sets it, as a finger or mouse would.</summary>
    public static class Input
    {
        internal static bool pressed, down, up;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only button 0 is ever seen as pressed in this stub; Unity also reports the other mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed here, while Unity reports the real screen or window size.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    public enum SystemLanguage
    {
        Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Portuguese,
        Romanian, Russian, Spanish, Turkish, Ukrainian, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// The language is always English in this stub, unlike Unity, which reports the device's
        /// language.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
    }

    public static class RenderSettings
    {
        public static Color fogColor;
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("[vibrate]");
        }
    }

    /// <summary>Reads the program's Resources/ folder. Art that is not there comes back as a
    /// blank placeholder of the asked type; a missing text comes back null.</summary>
    public static class Resources
    {
        static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                var file = Path.Combine(folder, path + ".txt");
                return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
            }
            // Unity returns null for a path with no asset, but this stub makes an empty object of
            // the asked type instead.
            var placeholder = (Object)Activator.CreateInstance(type);
            placeholder.name = path;
            return placeholder;
        }
    }

    /// <summary>Saved settings, kept as key=value lines in the file that path names (the
    /// PLAYERPREFS_PATH environment variable, else a file in the user's data folder).</summary>
    public static class PlayerPrefs
    {
        static string path_ = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ballrunner", "playerprefs.txt");
        static Dictionary<string, int> values;

        public static string path
        {
            get { return path_; }
            set { path_ = value; values = null; }
        }

        static Dictionary<string, int> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, int>();
                if (File.Exists(path_))
                {
                    foreach (var line in File.ReadAllLines(path_))
                    {
                        var at = line.LastIndexOf('=');
                        if (at > 0 && int.TryParse(line.Substring(at + 1), out var value))
                        {
                            values[line.Substring(0, at)] = value;
                        }
                    }
                }
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
        }

        /// <summary>
        /// Values are written to the file only when this is called, while Unity also saves them
        /// when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path_)));
            var lines = new List<string>();
            foreach (var pair in Values())
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(path_, lines);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
