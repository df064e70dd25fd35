/*
 * A lazily created singleton, not a component, that reports the SDK player's stats to the game
 * server as query parameters of an HTTP GET. updatePlayer has to run as a coroutine: it yields
 * until the request finishes, then logs either the reply text or the error.
 */
using System.Collections;
using ALLATRO.Sdk.Services.PlayerData;
using UnityEngine;

public class OnlineManager
{
    static OnlineManager instance;

    public int maptype = 0;
    public int mapId = 1;

    public static OnlineManager getInstance()
    {
        if (instance == null)
        {
            instance = new OnlineManager();
        }
        return instance;
    }

    public IEnumerator updatePlayer()
    {
        Player p = PlayerDataManager.Instance.mPlayer;
        // Only the two text fields are URL-escaped; the numbers go in as plain digits.
        string url = string.Format("http://game-server.example:7982/galaxy/updateplayer?username={0}&displayname={1}&money={2}&win={3}&lose={4}&level={5}",
            WWW.EscapeURL(p.userid), WWW.EscapeURL(p.disname), p.money, p.win, p.lose, p.level);
        using (WWW www = new WWW(url))
        {
            yield return www;
            Debug.Log(www.error == null ? "updatePlayer: " + www.text : "updatePlayer failed: " + www.error);
        }
    }
}
