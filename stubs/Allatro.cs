// Stands in for the ALLATRO publisher SDK: cloud save (the cloud copy is the JSON file CLOUD_SAVE_FILE names;
// {"local": {...}, "remote": {...}} there is a conflict) and cross-promotion (no more-games panel here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ALLATRO.Sdk.Services.Interfaces;
using UnityEngine;

namespace ALLATRO.Sdk.Services
{
    public enum DataId { LOCAL, REMOTE }
}

namespace ALLATRO.Sdk.Services.Interfaces
{
    public interface IPlayerDataManager
    {
        void RegisterListener(Action<int, object> onLoad, Action<int> onSave, Action<object, object> onConflict);
        void Load();
        void ResolveConflict(DataId id);
    }

    public interface IMoreGamesManager
    {
        void RegisterListener(Action onLoaded, Action onLoadFailed, Action onOpening, Action onClosed, Action onClicked, Action<int> onReward);
        void LoadMoreGames(int x, int y, bool show);
        void ShowMoreGames();
    }
}

namespace ALLATRO.Sdk.Services.Manager
{
    public class SdkManager
    {
        public static SdkManager Instance { get; } = new SdkManager();

        public IPlayerDataManager PlayerDataManager { get { return ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance; } }
        public IMoreGamesManager MoreGamesManager { get; } = new MoreGames();

        class MoreGames : IMoreGamesManager
        {
            Action onOpening, onClosed;

            public void RegisterListener(Action onLoaded, Action onLoadFailed, Action onOpening, Action onClosed, Action onClicked, Action<int> onReward)
            {
                this.onOpening = onOpening;
                this.onClosed = onClosed;
            }

            public void LoadMoreGames(int x, int y, bool show)
            {
            }

            public void ShowMoreGames()
            {
                onOpening?.Invoke();
                onClosed?.Invoke();
            }
        }
    }
}

namespace ALLATRO.Sdk.Services.PlayerData
{
    public class Player
    {
        public string userid = "";
        public string disname = "";
        public int typeuser, islogin, money, win, lose, level;

        public void savedata()
        {
            PlayerPrefs.SetString("sdk_userid", userid);
            PlayerPrefs.SetString("sdk_disname", disname);
            PlayerPrefs.SetInt("sdk_typeuser", typeuser);
            PlayerPrefs.SetInt("sdk_islogin", islogin);
            PlayerPrefs.SetInt("sdk_money", money);
            PlayerPrefs.SetInt("sdk_win", win);
            PlayerPrefs.SetInt("sdk_lose", lose);
            PlayerPrefs.SetInt("sdk_level", level);
            PlayerPrefs.Save();
        }
    }

    public class PlayerDataManager : IPlayerDataManager
    {
        static PlayerDataManager instance;
        public static PlayerDataManager Instance { get { return instance ??= new PlayerDataManager(); } }

        public Player mPlayer = new Player
        {
            userid = PlayerPrefs.GetString("sdk_userid", ""),
            disname = PlayerPrefs.GetString("sdk_disname", ""),
            typeuser = PlayerPrefs.GetInt("sdk_typeuser"),
            islogin = PlayerPrefs.GetInt("sdk_islogin"),
            money = PlayerPrefs.GetInt("sdk_money"),
            win = PlayerPrefs.GetInt("sdk_win"),
            lose = PlayerPrefs.GetInt("sdk_lose"),
            level = PlayerPrefs.GetInt("sdk_level"),
        };

        Action<int, object> onLoad;
        Action<object, object> onConflict;
        string local, remote;

        public void RegisterListener(Action<int, object> onLoad, Action<int> onSave, Action<object, object> onConflict)
        {
            this.onLoad = onLoad;
            this.onConflict = onConflict;
        }

        public void Load()
        {
            string path = Environment.GetEnvironmentVariable("CLOUD_SAVE_FILE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                SdkCallbacks.Post(() => onLoad?.Invoke(1, null));
                return;
            }
            string text = File.ReadAllText(path);
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                JsonElement l, r;
                if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("local", out l) && doc.RootElement.TryGetProperty("remote", out r))
                {
                    local = l.GetRawText();
                    remote = r.GetRawText();
                    SdkCallbacks.Post(() => onConflict?.Invoke(local, remote));
                    return;
                }
            }
            SdkCallbacks.Post(() => onLoad?.Invoke(0, text));
        }

        public void ResolveConflict(DataId id)
        {
            string chosen = id == DataId.LOCAL ? local : remote;
            SdkCallbacks.Post(() => onLoad?.Invoke(chosen == null ? 1 : 0, chosen));
        }
    }

    // Answers come on a later frame, as the SDK's network answers do.
    public class SdkCallbacks : MonoBehaviour
    {
        static readonly Queue<Action> queue = new Queue<Action>();
        static SdkCallbacks runner;

        internal static void Post(Action action)
        {
            if (runner == null)
            {
                queue.Clear();
                GameObject go = new GameObject("~AllatroSdk");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<SdkCallbacks>();
            }
            queue.Enqueue(action);
        }

        void Update()
        {
            while (queue.Count > 0) queue.Dequeue()();
        }
    }
}
