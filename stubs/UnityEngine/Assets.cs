// Stand-in for the Unity engine (UnityEngine): assets loaded from the Resources folder next to the
// binaries, local file reads, the camera and collider, and plain stand-ins for devices and native
// code (audio, particles, Java classes) that record what they are asked, for the host to print.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Text files load as TextAsset, .wav files as AudioClip (length from the header); the
        /// first file of the type, by name, is the one loaded.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string[] files = Directory.GetFiles(folder, Path.GetFileName(path) + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                T asset = LoadFile(file) as T;
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        private static Object LoadFile(string file)
        {
            Object asset;
            if (Path.GetExtension(file) == ".wav")
            {
                AudioClip clip = new AudioClip();
                clip.length = WavLength(File.ReadAllBytes(file));
                asset = clip;
            }
            else
            {
                TextAsset text = new TextAsset();
                text.text = File.ReadAllText(file);
                asset = text;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        /// <summary>
        /// Data bytes over the byte rate; the chunks after "fmt " are walked to find "data".
        /// </summary>
        private static float WavLength(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            for (int at = 12; at + 8 <= wav.Length; at += 8 + BitConverter.ToInt32(wav, at + 4))
            {
                if (Encoding.ASCII.GetString(wav, at, 4) == "data")
                {
                    return (float)BitConverter.ToInt32(wav, at + 4) / byteRate;
                }
            }
            return 0;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest(Load<T>(path));
        }
    }

    /// <summary>
    /// Done from the frame after it was made.
    /// </summary>
    public class ResourceRequest
    {
        private readonly int frame = Engine.frameCount;

        internal ResourceRequest(Object asset)
        {
            this.asset = asset;
        }

        public Object asset { get; private set; }

        public bool isDone
        {
            get { return Engine.frameCount > frame; }
        }

        public float progress
        {
            get { return isDone ? 1 : 0; }
        }
    }

    /// <summary>
    /// Reads local files, given as file:// URLs or plain paths.
    /// </summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            if (File.Exists(path))
            {
                text = File.ReadAllText(path);
            }
            else
            {
                error = "File not found: ";
            }
        }

        public string text { get; private set; }
        public string error { get; private set; }

        public bool isDone
        {
            get { return true; }
        }

        /// <summary>
        /// The file was read whole, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class BoxCollider : Behaviour
    {
    }

    /// <summary>
    /// Orthographic: world = camera position + (screen point - screen centre) x 2 x
    /// orthographicSize / Screen.height.
    /// </summary>
    public class Camera : Behaviour
    {
        internal float orthographicSize = 1;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unit, c.y + (position.y - Screen.height / 2f) * unit, c.z + position.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Stubs.Host.Record("sound " + clip.name);
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Stubs.Host.Record("particles " + name);
        }
    }

    /// <summary>
    /// Native Java calls are only recorded, with their arguments; a call that returns a value
    /// answers the type's default.
    /// </summary>
    public class AndroidJavaClass
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
            Stubs.Host.Record("java class " + className);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Stubs.Host.Record("java " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            CallStatic(methodName, args);
            return default(ReturnType);
        }
    }
}
