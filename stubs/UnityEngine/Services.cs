// Stand-in for the Unity engine's services: Time, Application, Debug, PlayerPrefs (kept in a file
// so values last across runs), SystemInfo, Screen (a portrait phone), Input (set by the host),
// Camera and WWW (over HttpClient).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        // Kept in double, as Unity's clock is, so frames of 1/60 s add up to whole seconds.
        internal static double clock;
        public static float time { get { return (float)clock; } }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Host.persistentDataPath);
                return Host.persistentDataPath;
            }
        }

        public static string loadedLevelName { get; internal set; }

        // Reloads the scene at the end of the frame.
        public static void LoadLevel(int index) { Host.RequestLoad(index); }

        /// <summary>
        /// Only writes the address to the console; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class PlayerPrefs
    {
        static string _loadedFrom;
        static Dictionary<string, string> _values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (_loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        /// <summary>
        /// Each set rewrites the whole file at once, while Unity holds changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(FilePath);
        }

        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            var v = Get(key);
            return v != null && v[0] == 'i' ? int.Parse(v.Substring(1), System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            var v = Get(key);
            return v != null && v[0] == 'f' ? float.Parse(v.Substring(1), System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            var v = Get(key);
            return v != null && v[0] == 's' ? v.Substring(1) : defaultValue;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName))).ToLowerInvariant(); }
        }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Takes the first enabled camera on any active object, whatever its tag; Unity returns the
        /// first enabled camera tagged MainCamera, or null if there is none.
        /// </summary>
        public static Camera main
        {
            get { return Host.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    // Starts its request at once; a coroutine that yields it waits until it is done.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });

        volatile bool _isDone;
        string _text;
        string _error;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var header in headers)
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            Send(request);
        }

        async void Send(HttpRequestMessage request)
        {
            try
            {
                var response = await client.SendAsync(request);
                _text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            _isDone = true;
        }

        public bool isDone { get { return _isDone; } }
        public string text { get { return _text ?? ""; } }
        public string error { get { return _error; } }

        /// <summary>
        /// Does nothing; Unity's Dispose aborts a request still in progress.
        /// </summary>
        public void Dispose() { }
    }
}
