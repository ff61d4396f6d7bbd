// Stand-in for the Unity engine: console, assets, sound, rendering placeholders, input, camera,
// physics rays and PlayerPrefs. Plain, but each does its real work.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message)
        {
            Console.WriteLine(message);
            Engine.errors.Add(message.ToString());
        }

        public static void LogException(Exception exception) => LogError(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Assets by path, filled by the start; an unknown path loads null.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Add(string path, Object asset) => assets[path] = asset;
        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out Object a) ? a as T : null;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play()
        {
            // Unity plays the clip's sound, but this stub only prints "sound: " and the clip's
            // name to the console, and prints nothing when no clip is set.
            if (clip != null) Console.WriteLine("sound: " + clip.name);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownMaterial;

        /// <summary>
        /// Reading it gives this renderer its own copy of the shared material.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = false;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
    }

    public class CanvasGroup : Component
    {
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real window size, but this stub always gives 1920 by 1080. Camera
        /// projection therefore works to that size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum KeyCode
    {
        Space,
        Escape,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        Alpha1
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// What Engine feeds in: keys held down for one frame, the finger on the screen, the mouse.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => touches.Length;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static Touch GetTouch(int index) => touches[index];
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    /// <summary>
    /// A perspective camera with a vertical field of view over the whole screen.
    /// </summary>
    public class Camera : Component
    {
        static readonly List<Camera> cameras = new List<Camera>();

        public float fieldOfView = 60;

        public Camera()
        {
            cameras.Add(this);
        }

        /// <summary>
        /// Unity's main camera is the first enabled camera tagged MainCamera, but this stub takes
        /// the first camera created whose object is active, with no tag check.
        /// </summary>
        public static Camera main => cameras.FirstOrDefault(c => c.gameObject != null && c.gameObject.activeInHierarchy);

        float HalfHeight => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float Aspect => Screen.width / (float)Screen.height;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 d = new Vector3((pos.x / Screen.width * 2 - 1) * HalfHeight * Aspect, (pos.y / Screen.height * 2 - 1) * HalfHeight, 1);
            return new Ray(transform.position, transform.rotation * d);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((l.x / (l.z * HalfHeight * Aspect) + 1) * 0.5f * Screen.width, (l.y / (l.z * HalfHeight) + 1) * 0.5f * Screen.height, l.z);
        }
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> colliders = new List<Collider>();

        public Collider()
        {
            colliders.Add(this);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box collider on an active object along the ray.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Collider.colliders.RemoveAll(c => c.destroyed);
            // Unity tests every collider shape and does not hit a collider the ray starts inside.
            // This stub tests only box colliders, and because near starts at 0, a ray starting
            // inside a box hits it at distance 0.
            foreach (BoxCollider box in Collider.colliders.OfType<BoxCollider>().Where(c => c.gameObject.activeInHierarchy))
            {
                // In the box's own space the ray keeps its distances, scale and all.
                Vector3 o = box.transform.ToLocal(ray.origin, true) - box.center;
                Vector3 d = box.transform.ToLocal(ray.direction, false);
                float near = 0, far = float.MaxValue;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float half = box.size[i] * 0.5f;
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (Math.Abs(o[i]) > half) near = float.MaxValue;
                        continue;
                    }
                    float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { collider = box, distance = near };
                }
            }
            return hitInfo.collider != null;
        }
    }

    /// <summary>
    /// Kept in a plain text file, a key and its value a line, written on each Set; the host or a
    /// test names the file, and the next run reads it back.
    /// </summary>
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        public static string filePath
        {
            get => file;
            set
            {
                file = value;
                values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
        }

        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key) => values.TryGetValue(key, out string s) && int.TryParse(s, out int i) ? i : 0;
        public static string GetString(string key) => values.TryGetValue(key, out string s) ? s : "";

        static void Set(string key, string value)
        {
            values[key] = value;
            if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }
    }
}
