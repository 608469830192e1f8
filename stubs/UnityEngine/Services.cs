// Stand-in for the Unity engine (not rebuilt): PlayerPrefs kept in a file, Application, Debug,
// Screen, the yield instructions, WWW doing real HTTP, and the plain state of sounds, particles,
// colliders, sprites and textures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _values;
        static string _loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return _values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Directory.CreateDirectory(Application.persistentDataPath);
            // Unity writes preferences to disk only on PlayerPrefs.Save or when the application
            // quits; this stub rewrites the whole JSON file on each Set.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    public static class Application
    {
        public static string bundleIdentifier
        {
            // A fixed identifier in this stub; in Unity it comes from the build settings.
            get { return "com.example.blockpuzzle"; }
        }

        /// <summary>The folder named by UNITY_PERSISTENT_DATA_PATH, else one under the user's data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BlockPuzzle") : path;
            }
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL here, while Unity hands it to the system to open.
            Console.WriteLine("[Application] open " + url);
        }

        public static void CaptureScreenshot(string filename)
        {
            // Logs the name and writes no file, whereas Unity saves a PNG screenshot under that
            // name.
            Console.WriteLine("[Application] screenshot " + filename);
        }

        public static void Quit()
        {
            Console.WriteLine("[Application] quit");
            // Unity ends the player on Quit; this stub logs and only sets Player.quit.
            Player.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("ERROR: " + message);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }

    /// <summary>
    /// A real HTTP request, a GET or a POST of the form, done when made. This machine has no
    /// network beyond itself, so a host other than this machine fails as unreachable.
    /// </summary>
    public class WWW
    {
        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            try
            {
                Uri uri = new Uri(url);
                if (!uri.IsLoopback) throw new HttpRequestException("Cannot resolve destination host: " + uri.Host);
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                {
                    HttpResponseMessage response = form == null ? client.GetAsync(uri).Result : client.PostAsync(uri, new FormUrlEncodedContent(form._fields)).Result;
                    text = response.Content.ReadAsStringAsync().Result;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>A burst that plays for its duration after Play.</summary>
    public class ParticleSystem : Component
    {
        public Color startColor;
        public float duration = 1f;
        float _playedAt = float.MinValue;

        public void Play()
        {
            _playedAt = Time.time;
        }

        public bool isPlaying
        {
            get { return Time.time < _playedAt + duration; }
        }

        public bool isStopped
        {
            get { return !isPlaying; }
        }
    }

    public class BoxCollider2D : Behaviour
    {
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored here; Unity cuts the sprite from that rect of the
            // texture and places its pivot there.
            return new Sprite { texture = texture };
        }
    }
}
