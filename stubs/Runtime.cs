// Stand-in for the Unity engine (UnityEngine): time, input, logging, PlayerPrefs kept in a file,
// JSON, the application, scene loading, the social API and the web read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityStandIn;

namespace UnityStandIn
{
    public static partial class Engine
    {
        internal static Vector3 mousePosition;
        internal static bool mouseDown, mouseHeld, mouseUp;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Touch[] touches = new Touch[0];

        public static string PrefsPath;

        /// <summary>
        /// The mouse for the next Step: down and up last one frame, held stays until changed.
        /// </summary>
        public static void SetMouse(Vector3 position, bool down, bool held, bool up)
        {
            mousePosition = position;
            mouseDown = down;
            mouseHeld = held;
            mouseUp = up;
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SetTouches(params Touch[] frameTouches)
        {
            touches = frameTouches;
        }

        static void ResetInput()
        {
            mouseDown = false;
            mouseUp = false;
            keysDown.Clear();
            touches = new Touch[0];
        }

        /// <summary>
        /// Keeps PlayerPrefs in this file: loads it now if it exists, writes it on Save.
        /// </summary>
        public static void UsePrefsFile(string path)
        {
            PrefsPath = path;
            PlayerPrefs.Load();
        }
    }
}

namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return Engine.time; }
        }

        public static float deltaTime
        {
            get { return Engine.FixedDeltaTime; }
        }

    }

    public enum KeyCode
    {
        None,
        /// <summary>
        /// Escape has the value 1 here, while in Unity it is 27, so casts to or from int differ.
        /// </summary>
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return Engine.mousePosition; }
        }

        public static int touchCount
        {
            get { return Engine.touches.Length; }
        }

        public static Touch[] touches
        {
            get { return Engine.touches; }
        }

        public static Touch GetTouch(int index)
        {
            return Engine.touches[index];
        }

        /// <summary>
        /// Only button 0 can report a press here, while Unity also reports the right and middle
        /// buttons as 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && Engine.mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Engine.mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && Engine.mouseUp;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }

    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.LogLines.Add(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            // This writes to the same log as Log with no error level, unlike Unity, which marks
            // errors apart.
            Log(message);
        }

        public static void LogException(Exception exception)
        {
            // Only the type and message are logged, while Unity also logs the stack trace.
            Log(exception.GetType().Name + ": " + exception.Message);
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        WindowsPlayer,
        WindowsEditor,
        OSXEditor,
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return Engine.Platform; }
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
            Debug.Log("[Application] Quit");
        }

        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Debug.Log("[Application] OpenURL " + url);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Kept in memory, and in the file at Engine.PrefsPath when the host names one.
    /// </summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store = new Store();

        internal static void Load()
        {
            store = Engine.PrefsPath != null && File.Exists(Engine.PrefsPath)
                ? JsonSerializer.Deserialize<Store>(File.ReadAllText(Engine.PrefsPath))
                : new Store();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return store.ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            store.ints[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return store.strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            store.strings[key] = value;
        }

        public static void DeleteKey(string key)
        {
            store.ints.Remove(key);
            store.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            store = new Store();
        }

        public static void Save()
        {
            if (Engine.PrefsPath != null)
            {
                File.WriteAllText(Engine.PrefsPath, JsonSerializer.Serialize(store));
            }
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// With IncludeFields the serializer writes public fields and public properties but not
        /// private fields marked SerializeField. Unity's JsonUtility does the reverse for both,
        /// skipping properties and including such fields.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static object FromJson(string json, Type type)
        {
            return JsonSerializer.Deserialize(json, type, options);
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active;

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active == null) callback(false);
            else Active.ReportScore(score, board, callback);
        }

        public static void ShowLeaderboardUI()
        {
            Active?.ShowLeaderboardUI();
        }
    }

    /// <summary>
    /// Reads file:// and http:// URLs at once.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        public byte[] bytes = new byte[0];
        public string error;

        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                }
                else
                {
                    using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                    {
                        bytes = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                return texture;
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// As in Unity, the scene loads at the start of the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.QueueScene(sceneBuildIndex);
        }
    }
}
