/*
 * Loads the daily login table once, when the panel is first enabled, and shows the reward picked
 * by the saved streak. ClaimBonus checks the saved once-a-day flag, grants the reward through
 * Constants, sets the flag, advances the streak and closes the panel. The flag stays set until
 * ResetDailyMissionStateForNewDay clears it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The daily login bonus: shows the reward of the day from a 7-day table (Resources/DailyBonus) by
/// "loginDayInRow", and grants it once a day.
/// </summary>
public class DailyBonus : MonoBehaviour
{
    [Serializable]
    public class BonusDay
    {
        public BonusItemType type;
        public int count;
        public int plane;
    }

    public RewardItem rewardItem;
    private List<BonusDay> days;

    private BonusDay Today
    {
        // The streak wraps around the table, e.g. day 9 with 7 entries gives entry 2; the table
        // needs at least one entry.
        get { return days[PlayerPrefs.GetInt("loginDayInRow", 0) % days.Count]; }
    }

    private void OnEnable()
    {
        if (days == null)
        {
            // Parsed only on the first enable and reused afterwards.
            days = JsonConvert.DeserializeObject<List<BonusDay>>(Resources.Load<TextAsset>("DailyBonus").text);
        }
        rewardItem.SetInfo(Today.type, Today.count);
    }

    public void ClaimBonus()
    {
        if (PlayerPrefs.GetInt("isGetBonusToday", 0) == 1)
        {
            return;
        }
        BonusDay day = Today;
        switch (day.type)
        {
            case BonusItemType.gold:
                Constants.AddCoin(day.count);
                Constants.SaveCoin();
                break;
            case BonusItemType.crystal:
                Constants.AddCrystal(day.count);
                Constants.SaveCrystal();
                break;
            case BonusItemType.missle:
                // Item grants add to the saved count and copy the new total into the matching
                // click counter.
                Constants.SetRocket(Constants.totalRocketClick.Value = Constants.GetRocket() + day.count);
                break;
            case BonusItemType.shield:
                Constants.SetShield(Constants.totalShieldClick.Value = Constants.GetShield() + day.count);
                break;
            case BonusItemType.support:
                Constants.SetSupport(Constants.totalSupportClick.Value = Constants.GetSupport() + day.count);
                break;
            case BonusItemType.aircraft:
                Constants.SetLockPlane(day.plane, 1);
                break;
            // Any other type adds count cards to the given plane's collection.
            default:
                Constants.SetCardCollectPlane(day.plane, Constants.GetCardCollectPlane(day.plane) + day.count);
                break;
        }
        Constants.isGetBonusToday = 1;
        PlayerPrefs.SetInt("isGetBonusToday", 1);
        Constants.loginDayInRow = PlayerPrefs.GetInt("loginDayInRow", 0) + 1;
        // The streak advances only on a successful claim.
        PlayerPrefs.SetInt("loginDayInRow", Constants.loginDayInRow);
        MenuEventListener.instance.UpdateText();
        CloseBonus();
    }

    public void CloseBonus()
    {
        gameObject.SetActive(false);
    }
}
