/*
 * Decides whether to show the daily bonus panel by comparing today's date with the last login day
 * saved in PlayerPrefs; Start runs the check only when two saved flags match. A new day also
 * resets daily missions and flags a new random offer pack, and when GetVip returns 1 it adds 200
 * crystals.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardController : MonoBehaviour
{
    public static DailyRewardController instance;

    private WaitForSeconds waitShowDaily;
    public DailyBonus dailyBonusPanel;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Runs only when both saved flags hold these exact values; otherwise nothing is checked or
        // stored this session.
        if (PlayerPrefs.GetInt("Tutorialfordailyonus", 0) == 1 && PlayerPrefs.GetInt("lan_dau_tien") == -1)
        {
            ShowDailyOffer();
        }
    }

    public void ShowDailyOffer()
    {

        // The result is not used, because the check itself already shows the panel.
        if (!CheckShowDailyBonus())
        {

        }
    }


    public void testDailybonus()
    {
        dailyBonusPanel.gameObject.SetActive(true);
    }
    /// Reset thông tin dùng để random pack mỗi khi hết ngày 
    private bool CheckShowDailyBonus()
    {
        // Lay ve ngay hien tai
        bool isShow = false;

        DateTime lastlogginDay;

        DateTime currentLoginDay = DateTimeUtil.GetCurrentTime();

        string lastDay = PlayerPrefs.GetString("lastLoginDay");

        if (!lastDay.Equals(string.Empty))
        {
            lastlogginDay = DateTime.Parse(lastDay);
        }
        else
        {
            // With no saved day, today counts as the last login, so a first run takes the same-day
            // branch and shows the panel if no bonus was taken.
            lastlogginDay = DateTimeUtil.GetCurrentTime();
        }



        Constants.loginDayInRow = PlayerPrefs.GetInt("loginDayInRow", 0);
        Constants.loginDayInRowOffer = PlayerPrefs.GetInt("loginDayInRowOffer", 0);
        // On the first check ever, flags the offer pack for a new random pick and marks that as
        // done.
        if (Constants.loginDayInRowOffer == 0)
        {
            Constants.isRandomPackDailyOffer = true;
            PlayerPrefs.SetInt("loginDayInRowOffer", 1);
        }


        Constants.isGetBonusToday = PlayerPrefs.GetInt("isGetBonusToday", 0);

        if (currentLoginDay.Date == lastlogginDay.Date)
        {
            if (Constants.isGetBonusToday == 0)
            {
                isShow = true;
                dailyBonusPanel.gameObject.SetActive(true);
            }
        }
        else if (currentLoginDay.Date >= lastlogginDay.Date.AddDays(1))
        {
            Constants.ResetDailyMissionStateForNewDay();
            PlayerPrefs.SetInt("hasTodayMission", 0);
            isShow = true;
            dailyBonusPanel.gameObject.SetActive(true);
            if (Constants.GetVip() == 1)
            {
                // The balance is reloaded from storage before the 200 are added and saved.
                Constants.lastCrystal.Value = Constants.GetCrystal();
                Constants.lastCrystal.Value += 200;
                Constants.SaveCrystal();
            }
            Constants.isRandomPackDailyOffer = true;  // random lại gói khi có ngày mới
        }

        // Saved on every check, in the year/month/day form that DateTime.Parse reads back above.
        PlayerPrefs.SetString("lastLoginDay", currentLoginDay.ToString("yyyy/MM/dd"));
        return isShow;
    }
    public void CloseBonusPanel()
    {
        dailyBonusPanel.CloseBonus();
    }
}
