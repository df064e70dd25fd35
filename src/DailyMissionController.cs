using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily mission "claim an achievement reward": its progress and badge come from
/// Constants.achievementRewardGetToday.
/// </summary>
public class DailyMissionController : MonoBehaviour
{
    public static DailyMissionController instance;
    public Text txtProgress;
    public GameObject notification;

    private const int require = 1;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        UpdateMissionProgress();
        UpdateNotification();
    }

    public void UpdateMissionProgress()
    {
        txtProgress.text = Math.Min(Constants.achievementRewardGetToday, require) + "/" + require;
    }

    public void UpdateNotification()
    {
        notification.SetActive(Constants.achievementRewardGetToday >= require);
    }
}
