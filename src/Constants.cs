/*
 * Holds game-wide state as static fields and wraps saved PlayerPrefs keys behind typed getters and
 * setters. Currencies and energy live in two places: the SafeInt fields hold the running value,
 * Add* changes only that field, and Save* copies it to its key, so a grant needs both calls to
 * survive a restart. Per-plane and per-level keys append an index to a fixed prefix. Each getter
 * supplies the default used before anything was saved. Achievement progress and the daily flags
 * are also kept here for the panels that grant rewards.
 */
using MySafeData;
using UnityEngine;

public static class Constants
{
    public static SafeInt lastCoin;
    public static SafeInt lastCrystal;
    public static SafeInt energyToPlay;
    public static SafeInt levelMissile;
    public static SafeInt levelSupport;
    public static SafeInt levelShield;
    public static SafeInt totalRocketClick;
    public static SafeInt totalSupportClick;
    public static SafeInt totalShieldClick;
    /// <summary>
    /// The current plane is 1-based, while the plane keys below take a 0-based index; callers
    /// subtract 1, as IndexPlane does.
    /// </summary>
    public static SafeInt currentPlane = new SafeInt(1);
    public static SafeInt currentLevel;
    public static SafeInt isEnless;
    public static SafeInt isplayonline;
    public static SafeInt attackPlane;
    public static SafeInt defendPlane;
    public static SafeInt energyPlane;

    public static bool PlaneFull = false;
    public static bool isFire;
    public static bool isRandomPackDailyOffer;
    public static bool isShareFromCaptureScreenShot;
    public static bool isShowAnim;
    public static bool isShowUpgrade;
    public static int countSpin;
    public static int countNotifiAchievement;
    public static int goToMainMenuSceneTime;
    public static int levelLose;
    public static int loseCount;
    public static int loginDayInRow;
    public static int loginDayInRowOffer;
    /// <summary>
    /// Mirrors the saved isGetBonusToday flag: 1 once today's login bonus was claimed, 0 after the
    /// daily reset.
    /// </summary>
    public static int isGetBonusToday;
    public static float currentTimeX2Coin;
    public static RewardedAdsType TypeTabTop;

    public static string[] LIST_ID_PACK_DAILY_OFFER = { "IdPackDailyOffer1", "IdPackDailyOffer2" };

    /// <summary>
    /// Kept only in PlayerPrefs and not in memory, so every read and write goes to the saved key.
    /// </summary>
    public static int achievementRewardGetToday
    {
        get { return PlayerPrefs.GetInt("achievementRewardGetToday", 0); }
        set { PlayerPrefs.SetInt("achievementRewardGetToday", value); }
    }

    public static void AddCoin(int value) { lastCoin.Value += value; }
    public static void AddCrystal(int value) { lastCrystal.Value += value; }
    public static void AddEnergy(int value) { energyToPlay.Value += value; }
    public static void SaveCoin() { PlayerPrefs.SetInt("Gold", lastCoin.Value); }
    public static void SaveCrystal() { PlayerPrefs.SetInt("Crystal", lastCrystal.Value); }
    public static void SaveEnergy() { PlayerPrefs.SetInt("Energy", energyToPlay.Value); }
    public static int GetGold() { return PlayerPrefs.GetInt("Gold", 0); }
    public static int GetCrystal() { return PlayerPrefs.GetInt("Crystal", 0); }
    /// <summary>
    /// Energy starts at 100 when nothing is saved.
    /// </summary>
    public static int GetEnergy() { return PlayerPrefs.GetInt("Energy", 100); }

    /// <summary>
    /// Plane 0 is unlocked (1) by default and every other plane is locked (0), e.g. LockPlane3
    /// reads 0 until it is set.
    /// </summary>
    public static int GetLockPlane(int index) { return PlayerPrefs.GetInt("LockPlane" + index, index == 0 ? 1 : 0); }
    public static void SetLockPlane(int index, int value) { PlayerPrefs.SetInt("LockPlane" + index, value); }
    /// <summary>
    /// Plane levels start at 1.
    /// </summary>
    public static int GetLevelPlane(int index) { return PlayerPrefs.GetInt("LevelPlane" + index, 1); }
    public static void SetLevelPlane(int index, int value) { PlayerPrefs.SetInt("LevelPlane" + index, value); }
    public static int GetLevelRankPlane(int index) { return PlayerPrefs.GetInt("LevelRankPlane" + index, 0); }
    public static int GetCardCollectPlane(int index) { return PlayerPrefs.GetInt("CardCollectPlane" + index, 0); }
    public static void SetCardCollectPlane(int index, int value) { PlayerPrefs.SetInt("CardCollectPlane" + index, value); }

    public static void SetHighScore(int level, int value) { PlayerPrefs.SetInt("HighScore" + level, value); }
    public static void SetLevelStar(int level, int value) { PlayerPrefs.SetInt("LevelStar" + level, value); }

    /// <summary>
    /// Sums the stars saved for levels 0 to 59, e.g. 3 stars on level 0 and 3 on level 1 give 6;
    /// keys for level 60 and up are not counted.
    /// </summary>
    public static int GetStar()
    {
        int star = 0;
        for (int i = 0; i < 60; i++)
        {
            star += PlayerPrefs.GetInt("LevelStar" + i, 0);
        }
        return star;
    }

    public static int GetLevelCompleted() { return PlayerPrefs.GetInt("LevelCompleted", 1); }
    public static void SetLevelCompleted(int value) { PlayerPrefs.SetInt("LevelCompleted", value); }
    public static int GetTotalHighScore() { return PlayerPrefs.GetInt("TotalHighScore", 0); }
    public static void SetTotalHighScore(int value) { PlayerPrefs.SetInt("TotalHighScore", value); }

    public static int GetRocket() { return PlayerPrefs.GetInt("Rocket", 0); }
    public static void SetRocket(int value) { PlayerPrefs.SetInt("Rocket", value); }
    public static int GetSupport() { return PlayerPrefs.GetInt("Support", 0); }
    public static void SetSupport(int value) { PlayerPrefs.SetInt("Support", value); }
    public static int GetShield() { return PlayerPrefs.GetInt("Shield", 0); }
    public static void SetShield(int value) { PlayerPrefs.SetInt("Shield", value); }
    public static int GetLevelMissile() { return PlayerPrefs.GetInt("LevelMissile", 1); }
    public static void SetLevelMissile(int value) { PlayerPrefs.SetInt("LevelMissile", value); }
    public static int GetLevelSupport() { return PlayerPrefs.GetInt("LevelSupport", 1); }
    public static void SetLevelSupport(int value) { PlayerPrefs.SetInt("LevelSupport", value); }
    public static int GetLevelShield() { return PlayerPrefs.GetInt("LevelShield", 1); }
    public static void SetLevelShield(int value) { PlayerPrefs.SetInt("LevelShield", value); }

    public static int GetOpenCommonFree() { return PlayerPrefs.GetInt("OpenCommonFree", 0); }
    public static void SetOpenCommonFree(int value) { PlayerPrefs.SetInt("OpenCommonFree", value); }
    public static int GetOpenRareFree() { return PlayerPrefs.GetInt("OpenRareFree", 0); }
    public static void SetOpenRareFree(int value) { PlayerPrefs.SetInt("OpenRareFree", value); }
    public static int GetReceiveCard1() { return PlayerPrefs.GetInt("ReceiveCard1", 0); }
    public static void SetReceiveCard1(int value) { PlayerPrefs.SetInt("ReceiveCard1", value); }
    public static int GetReceiveCard2() { return PlayerPrefs.GetInt("ReceiveCard2", 0); }
    public static void SetReceiveCard2(int value) { PlayerPrefs.SetInt("ReceiveCard2", value); }

    public static int GetVip() { return PlayerPrefs.GetInt("Vip", 0); }
    public static void SetVip(int value) { PlayerPrefs.SetInt("Vip", value); }
    public static int GetCountSpin() { return PlayerPrefs.GetInt("CountSpin", 0); }
    public static string GetNamePlaneUpgrade() { return PlayerPrefs.GetString("NamePlaneUpgrade", string.Empty); }
    public static void SetTimeX2Coin(float value) { PlayerPrefs.SetFloat("TimeX2Coin", value); }

    public static int GetAchievementProcess(int index) { return PlayerPrefs.GetInt("AchievementProcess" + index, 0); }

    /// <summary>
    /// id is 1-based: progress is kept under index id-1 and the claim flag under id, e.g. id 3 adds
    /// one to AchievementProcess2 and checks entry 2 of the achievement table.
    /// </summary>
    public static void SaveAchievement1(int id)
    {
        int process = GetAchievementProcess(id - 1) + 1;
        PlayerPrefs.SetInt("AchievementProcess" + (id - 1), process);
        // Here the claim flag only goes from 0 to 1, once the requirement is met; further progress
        // leaves it unchanged.
        if (process >= LoadJsonAchievement.instance.archiement.archiement[id - 1].require
            && PlayerPrefs.GetInt("claim" + id, 0) == 0)
        {
            PlayerPrefs.SetInt("claim" + id, 1);
        }
    }

    /// <summary>
    /// Clears the once-a-day flags both in memory and in PlayerPrefs; the login streak
    /// loginDayInRow is left as it is.
    /// </summary>
    public static void ResetDailyMissionStateForNewDay()
    {
        isGetBonusToday = 0;
        PlayerPrefs.SetInt("isGetBonusToday", 0);
        achievementRewardGetToday = 0;
        SetReceiveCard1(0);
        SetReceiveCard2(0);
    }
}
