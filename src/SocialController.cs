/*
 * Scene hub for the social panels, registered as the static instance in Awake. It shows and hides
 * the loading panel and reads the stored best score. Both login methods pass the caller's callback
 * unchanged to SignIn.Login, so they behave alike.
 */
using System;
using System.Collections;
using UnityEngine;

public class SocialController : MonoBehaviour
{
    public static SocialController instance;

    public GameObject panelLeaderBoard;
    public GameObject panelLoading;
    public GameObject panelChoseShareFeed;
    public GameObject panelShareShootScreen;
    public GameObject panelShareTwitter;
    public GameObject panelInviteFriendsRandom;
    public GameObject panelEnoughRecommend;
    public GameObject popupReward;
    public UILevelOffer uiLevelOffer;
    public bool checkActiveSceneGift;

    void Awake()
    {
        instance = this;
    }

    public int GetBestScoreReal()
    {
        // Returns 0 while the key has never been stored.
        return PlayerPrefs.GetInt("BestScoreReal");
    }

    /// <summary>
    /// Waits one frame, then at most logs a message when checkActiveSceneGift is set; nothing is
    /// sent.
    /// </summary>
    public IEnumerator SendGiftStart()
    {
        yield return null;
        if (checkActiveSceneGift)
        {
            Debug.Log("SendGiftStart: no gift to send");
        }
    }

    public void OpenPanelLoading()
    {
        panelLoading.SetActive(true);
    }

    public void ClosePanelLoading()
    {
        panelLoading.SetActive(false);
    }

    public void logingame(Action<int, string, string> callback)
    {
        SignIn.Login(callback);
    }

    public void login4online(Action<int, string, string> callback)
    {
        SignIn.Login(callback);
    }
}
