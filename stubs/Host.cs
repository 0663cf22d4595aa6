// Host side of the engine stand-in (not Unity's API): what the Unity player and the device do
// around the game's scripts. Used by example/ and tests/ to clear the scene, start the game,
// step frames, set input, platform and paths, and send the application messages.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Stubs
{
    public static class Host
    {
        /// <summary>
        /// What the stand-ins for devices, native code and SDKs are asked to do.
        /// </summary>
        public static event Action<string> Recorded;

        /// <summary>
        /// Whether the ad network has a video to show.
        /// </summary>
        public static bool AdsAvailable { get; set; }

        internal static void Record(string what)
        {
            if (Recorded != null)
            {
                Recorded(what);
            }
        }

        /// <summary>
        /// A fresh scene: no objects, time 0, no handlers, the platform a desktop player, and
        /// PlayerPrefs read from the data folder, which is made as a device has it.
        /// </summary>
        public static void Reset(string dataFolder, string streamingAssetsFolder)
        {
            Engine.Clear();
            Directory.CreateDirectory(dataFolder);
            Recorded = null;
            AdsAvailable = true;
            Application.ClearLogHandlers();
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.dataPath = AppContext.BaseDirectory;
            Application.persistentDataPath = dataFolder;
            Application.streamingAssetsPath = streamingAssetsFolder;
            Input.Set(0, 0, false);
            Input.EndFrame();
            PlayerPrefs.Load();
        }

        public static void SetPlatform(RuntimePlatform platform)
        {
            Application.platform = platform;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetOrthographicSize(Camera camera, float size)
        {
            camera.orthographicSize = size;
        }

        /// <summary>
        /// Runs the [RuntimeInitializeOnLoadMethod] methods of the game assembly, as Unity does
        /// after the scene has loaded.
        /// </summary>
        public static void RunInitializeMethods(Assembly game)
        {
            foreach (Type type in game.GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                    {
                        method.Invoke(null, null);
                    }
                }
            }
        }

        public static void Step(float deltaTime)
        {
            Engine.Step(deltaTime);
        }

        /// <summary>
        /// Pointer in screen pixels; the button going up is seen in the next frame.
        /// </summary>
        public static void SetPointer(float x, float y, bool down)
        {
            Input.Set(x, y, down);
        }

        public static void Pause(bool paused)
        {
            Engine.SendToAll("OnApplicationPause", new object[] { paused });
        }

        /// <summary>
        /// Sends OnApplicationQuit, then writes PlayerPrefs to its file.
        /// </summary>
        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit", new object[0]);
            PlayerPrefs.Save();
        }
    }
}
