// Stand-in for Unity's UI, events, scene loading, WWW, Social and Android bridge (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.SceneManagement, UnityEngine.Networking). Nothing is drawn: texts, sprites and
// values are kept for the host to show; a scene load is handed to the host through EngineHost.PendingScene.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 velocity;
        public void StopMovement() { velocity = new Vector2(0, 0); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Only records the name, and a second call before the host acts replaces the first; Unity
        /// itself starts the load and completes it in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) { EngineHost.PendingScene = sceneName; }
    }
}

namespace UnityEngine.Networking
{
    public static class UnityWebRequest
    {
        internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    }
}

namespace UnityEngine
{
    public class Sprite : Object { }

    public sealed class WWW : IDisposable
    {
        readonly Task<HttpResponseMessage> request;
        public string error { get; private set; }
        public string text { get; private set; } = "";

        public WWW(string url) { request = UnityWebRequest.client.GetAsync(url); }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }

        internal void Wait()
        {
            try
            {
                var response = request.GetAwaiter().GetResult();
                text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose() { }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
        }

        public static ILocalUser localUser { get; } = new LocalUser();
        public static void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI"); }
        public static void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI"); }
    }

    public class AndroidJavaObject
    {
        /// <summary>
        /// Any Call, Get or GetStatic returns an empty string, a new empty AndroidJavaObject or the
        /// type's default, whatever the name; Unity's version calls into Java and throws when the
        /// member is missing.
        /// </summary>
        static T Empty<T>() { return typeof(T) == typeof(string) ? (T)(object)"" : typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T); }
        public T Call<T>(string methodName, params object[] args) { return Empty<T>(); }
        public T Get<T>(string fieldName) { return Empty<T>(); }
        public T GetStatic<T>(string fieldName) { return Empty<T>(); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
