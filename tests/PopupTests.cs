/*
 * Checks the menu popups through commands and PlayerPrefs: reward boxes with their free cooldowns,
 * weighted rolls and mythical choice, achievements, the daily login bonus and the daily offer with
 * its purchase. Timer tests write Base.Now seconds into keys such as TimeCommonCurrent to move a
 * cooldown without waiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PopupTests : Base
{
    static BoxController Box => BoxController.instance;

    [Fact]
    public void FreeBoxStartsACooldownKeptAcrossCloses()
    {
        Menu();
        R("call MenuEventListener.ClickBox");
        Assert.True(On(Box.txtOpenCommon) && !On(Box.txtCost[0]) && !On(M.btnBox));
        // A free common open grants 5 to 10 cards for one of planes 0 to 4, marks OpenCommonFree
        // and starts a four-hour cooldown shown as 03h 59m 59s.
        R("tap BoxController.btnGetCommon");
        int plane = Array.IndexOf(LoadJsonUpgrade.instance.namePlane, Box.txtNameCard.text), count = int.Parse(Box.txtNumberCard.text);
        Assert.InRange(plane, 0, 4);
        Assert.InRange(count, 5, 10);
        Assert.Equal((count, 1, "03h 59m 59s"), (Constants.GetCardCollectPlane(plane), Constants.GetOpenCommonFree(), Box.txtTime[0].text));
        Assert.True(On(Box.panelRewardSingle) && !On(Box.txtOpenCommon) && On(Box.txtCost[0]));
        R("tap BoxController.btnAccept");
        R("wait 3");
        R("tap BoxController.btnClose");
        Assert.True(!On(M.boxPanel) && On(M.btnBox));
        // Closing stores the seconds left: 14400 minus the wait of about 3 seconds, with slack for
        // the commands, gives 14390 to 14397.
        Assert.InRange(P("TimeCommonActiving"), 14390, 14397);
        R("call MenuEventListener.ClickBox");
        Assert.StartsWith("03h 59m 5", Box.txtTime[0].text);
        Assert.True(!On(Box.txtOpenCommon) && On(Box.txtTime[0]) && Constants.GetOpenCommonFree() == 1);
        R("tap BoxController.btnClose");
        // Moving TimeCommonCurrent back by the full 14400 seconds expires the cooldown, so the
        // free open returns and OpenCommonFree resets to 0.
        PlayerPrefs.SetInt("TimeCommonCurrent", P("TimeCommonCurrent") - 14400);
        R("call MenuEventListener.ClickBox");
        Assert.True(On(Box.txtOpenCommon) && !On(Box.txtTime[0]) && Constants.GetOpenCommonFree() == 0);
        // Closed 23 hours ago, at a later time of day, with one hour left: free again.
        Menu("OpenCommonFree", 1, "TimeCommonActiving", 3600, "TimeCommonCurrent", Now - 23 * 3600);
        R("call MenuEventListener.ClickBox");
        Assert.True(On(Box.txtOpenCommon) && Constants.GetOpenCommonFree() == 0);
    }

    [Theory, InlineData(0), InlineData(1)]
    public void BoxRollFollowsWeightsAndCostsCrystals(int box)
    {
        // Both free opens are on long cooldowns, so each button charges the box cost from 100000
        // crystals.
        Menu("OpenCommonFree", 1, "OpenRareFree", 1, "TimeCommonActiving", 80000, "TimeRareActiving", 80000,
            "TimeCommonCurrent", Now, "TimeRareCurrent", Now, "Crystal", 100000);
        R("call MenuEventListener.ClickBox");
        var data = LoadJson.instance.boxData.boxList[box];
        string button = "tap BoxController." + (box == 0 ? "btnGetCommon" : "btnGetRare");
        var hit = new HashSet<int>();
        var bounds = new List<int> { 1 };
        int c = 0;
        // Bounds are 1 plus, for each positive weight, the cumulative sum and the value after it.
        // For example, weights 60 and 40 give 1, 60, 61, 100 and 101, and 101 is then dropped as
        // outside the roll range.
        foreach (int w in data.rewardList.Where(w => w > 0)) bounds.AddRange(new[] { c += w, c + 1 });
        foreach (int target in bounds.Where(r => r <= 100))
        {
            // Finds the first seed whose first System.Random draw in 1 to 100 equals the target;
            // First throws if no seed below 100000 gives it.
            int seed = Enumerable.Range(0, 100000).First(n => new System.Random(n).Next(1, 101) == target);
            var rng = new System.Random(seed);
            int roll = rng.Next(1, 101), sum = 0, type = -1;
            // Repeats the pick: the first positive entry is always taken, and later ones only
            // while the roll exceeds the sum so far. With weights 60 and 40, roll 60 stays on the
            // first entry and roll 61 moves to the second.
            for (int i = 0; i < 12; i++)
                if (data.rewardList[i] > 0 && (type < 0 || roll > sum))
                {
                    sum += data.rewardList[i];
                    type = i;
                }
            // The next draw from the same sequence is the card count in numberMin to numberMax;
            // the box cost comes off the crystals.
            int cards = Constants.GetCardCollectPlane(type) + rng.Next(data.numberMin, data.numberMax + 1), crystal = Constants.GetCrystal() - data.cost;
            // The test expects UnityEngine.Random seeded with the same number to give these same
            // draws here.
            UnityEngine.Random.InitState(seed);
            R(button);
            Assert.Equal((LoadJsonUpgrade.instance.namePlane[type], cards, crystal), (Box.txtNameCard.text, Constants.GetCardCollectPlane(type), Constants.GetCrystal()));
            hit.Add(type);
            R("tap BoxController.btnAccept");
        }
        Assert.Equal(data.rewardList.Count(w => w > 0), hit.Count);
        Assert.Equal(Constants.GetCrystal().ToString(), M.txtCrystal.text);
        PlayerPrefs.SetInt("Crystal", data.cost - 1);
        // One crystal below the cost is refused and leaves the count unchanged.
        Assert.Contains("水晶不够打开盒子！", R(button));
        Assert.Equal(data.cost - 1, Constants.GetCrystal());
    }

    [Fact]
    public void MythicalChoiceNeedsACard()
    {
        Menu();
        R("call MenuEventListener.ClickBox");
        R("call BoxController.ClickGetMythical");
        // Accepting with no card chosen is refused and keeps the list open.
        Assert.Contains("请选择航天器卡！", R("tap BoxController.btnAccept"));
        Assert.True(On(Box.panelRewardList));
        R("call BoxController.ChooseItemMythical 5");
        R("call BoxController.ChooseItemMythical 3");
        Assert.True(On(Box.listMythical[3]) && !On(Box.listMythical[5]));
        Assert.Contains("接收航天器卡成功！", R("tap BoxController.btnAccept"));
        // Choosing 5 then 3 keeps only 3 selected, and accepting grants 1000 cards to plane index
        // 3 alone.
        Assert.Equal((1000, 0), (Constants.GetCardCollectPlane(3), Constants.GetCardCollectPlane(5)));
        Assert.False(On(Box.panelRewardList) || On(Box.panelReward) || On(Box.listMythical[3]));
    }

    [Fact]
    public void AchievementBadgeRowsAndClaim()
    {
        // claimN pairs with AchievementProcess(N-1): 1 marks a row claimable and 2 marks it
        // claimed, so rows 0 and 3 make the badge read 2 and row 7 shows complete.
        Menu("AchievementProcess0", 5, "claim1", 1, "AchievementProcess3", 1, "claim4", 1, "AchievementProcess7", 1, "claim8", 2,
            "AchievementProcess1", 3, "AchievementProcess4", 3, "Crystal", 7);
        R("call MenuEventListener.CheckNotifiAchievement");
        Assert.Equal((true, "2"), (On(M.indexNotification), M.indexNotification.text));
        M.archiementPanel.SetActive(true);
        var a = M.archiementPanel.GetComponent<ArchiementControl>();
        Assert.Equal(("完成5个关卡", "Reward: 10", "5/5", "3/20", "3/3"), (a.txtContent[0].text, a.txtReward[0].text, a.txtProgress[0].text, a.txtProgress[1].text, a.txtProgress[4].text));
        Assert.True(On(a.claim[0]) && !On(a.claim[1]) && !On(a.claim[4]) && !On(a.complete[4]));
        Assert.True(On(a.complete[7]) && !On(a.claim[7]) && !On(a.txtProgress[7]));
        R("call ArchiementControl.ClickClaim 1");
        // Claiming row 0 adds its reward of 10 crystals (7 to 17), sets claim1 to 2 and counts one
        // reward today, which the daily mission shows as 1/1.
        Assert.Equal((2, 17, 1, "1/1"), (P("claim1"), Constants.GetCrystal(), Constants.achievementRewardGetToday, DailyMissionController.instance.txtProgress.text));
        Assert.True(On(a.complete[0]) && !On(a.claim[0]) && On(a.fxCrystal) && On(DailyMissionController.instance.notification));
        R("call ArchiementControl.ClickClaim 4");
        R("call MenuEventListener.CheckNotifiAchievement");
        Assert.False(On(M.indexNotification));
    }

    [Theory]
    [InlineData(-1, 0, 0, true, 0)]
    [InlineData(0, 1, 0, false, 0)]
    [InlineData(0, 0, 0, true, 0)]
    [InlineData(1, 1, 0, true, 0)]
    [InlineData(1, 1, 1, true, 200)]
    public void LoginDayCheck(int daysAgo, int claimed, int vip, bool shown, int crystal)
    {
        Prep("Tutorialfordailyonus", 1, "isGetBonusToday", claimed, "Vip", vip, "achievementRewardGetToday", 3);
        if (daysAgo >= 0) PlayerPrefs.SetString("lastLoginDay", DateTime.Now.AddDays(-daysAgo).ToString("yyyy/MM/dd"));
        R("load Menu");
        bool newDay = daysAgo == 1;
        Assert.Equal((shown, crystal), (On(M.dailyRewardPanel), Constants.GetCrystal()));
        Assert.Equal((newDay ? 0 : claimed, newDay ? 0 : 3, newDay ? 0 : 1), (P("isGetBonusToday"), Constants.achievementRewardGetToday, P("ReceiveCard1")));
        Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), PlayerPrefs.GetString("lastLoginDay"));
    }

    [Fact]
    public void DailyBonusClaim()
    {
        // A one-day streak offers 5 crystals; claiming pays them, sets isGetBonusToday and raises
        // the streak to 2.
        Assert.Contains("text rewardItem/num: 5", Menu("Tutorialfordailyonus", 1, "loginDayInRow", 1));
        R("call DailyBonus.ClaimBonus");
        Assert.Equal((5, "5", 1, 2), (Constants.GetCrystal(), M.txtCrystal.text, P("isGetBonusToday"), P("loginDayInRow")));
        Assert.False(On(M.dailyRewardPanel));
    }

    static DailyBonusOffer OpenOffer()
    {
        // Each call reloads the menu, so every open makes a fresh daily-offer decision.
        R("load Menu");
        R("tap MenuEventListener.btnLevelOffer");
        return M.dailyOfferPanel.GetComponent<DailyBonusOffer>();
    }

    /// <summary>
    /// Gives the 1-based index of the first visible pack, or 0 if none is visible.
    /// </summary>
    static int ShownPack() => OpenOffer().listObjDisplay.FindIndex(On) + 1;

    [Theory, InlineData(0), InlineData(1)]
    public void DailyOfferRotation(int unlockAll)
    {
        Prep("Check purchase unlock all", unlockAll);
        var packs = new List<int>();
        var days = new List<int>();
        for (int day = 1; day <= 4; day++)
        {
            // The flag asks for a random pack on each simulated day. The following open, where the
            // test sets no flag, must show the same pack, except when unlock-all is owned and
            // TimeSHowDaily has wrapped to 0.
            Constants.isRandomPackDailyOffer = true;
            packs.Add(ShownPack());
            days.Add(P("TimeSHowDaily"));
            if (unlockAll == 0 || days.Last() != 0) Assert.Equal(packs.Last(), ShownPack());
        }
        Assert.Equal(new[] { 1, 2, 3 }, packs.Take(3).OrderBy(p => p));
        // The first three days show packs 1 to 3 in some order. TimeSHowDaily wraps to 0 after
        // three shows, or after two when unlock-all is owned, and in that case the fourth pick is
        // one of packs 1 to 3.
        Assert.Equal(unlockAll == 1 ? new[] { 1, 2, 0, 1 } : new[] { 1, 2, 3, 0 }, days);
        Assert.Equal(unlockAll == 1, packs[3] < 4);
    }

    [Fact]
    public void DailyOfferCountdownAndBuy()
    {
        Prep();
        var offer = OpenOffer();
        Assert.Equal(("全部飞机", "¥68"), (offer.txtTilePack.text, offer.txtPricePack.text));
        int[] t = offer.txtTime.text.Split(':').Select(int.Parse).ToArray();
        int left = 86400 - (int)DateTime.Now.TimeOfDay.TotalSeconds;
        // The countdown must equal the seconds left until local midnight, allowing 5 seconds for
        // the load.
        Assert.InRange(t[0] * 3600 + t[1] * 60 + t[2], left - 5, left + 1);
        Assert.Contains("购买失败", R("call DailyBonusOffer.BuyPackage"));
        Assert.Equal((0, 0), (P("Check purchase unlock all"), Constants.GetLockPlane(5)));
        try
        {
            Billing.SetPaidForTest(true);
            Assert.Contains("购买成功！", R("call DailyBonusOffer.BuyPackage"));
        }
        finally
        {
            // Reset in finally so a failing assert cannot leave billing paid for later tests.
            Billing.SetPaidForTest(false);
        }
        R("wait 0.3");
        // After a short wait all 12 planes are unlocked, the unlock-all flag is set and the offer
        // panel closes.
        Assert.True(Enumerable.Range(0, 12).All(i => Constants.GetLockPlane(i) == 1));
        Assert.Equal((1, false), (P("Check purchase unlock all"), On(M.dailyOfferPanel)));
    }
}
