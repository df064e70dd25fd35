/*
 * Drives the main menu scene through commands and checks what its controllers and PlayerPrefs then
 * show: counters, the plane carousel and its lock states, unlock and purchase paths, shop lists,
 * panels and the back button. Most tests start from Menu or Prep, which skip the tutorials, and
 * read UI objects through MenuEventListener.instance and other singletons after each command.
 * Constants.currentPlane counts from 1 while the per-plane pref keys and getters count from 0, so
 * plane 2 maps to LockPlane1 and CardCollectPlane1.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Base
{
    static string PlaneText => M.NamePlane.GetComponent<Text>().text;

    [Fact]
    public void StartShowsPlaneCountersAndFirstLevelTutorial()
    {
        // Clean rather than Prep leaves every tutorial pref unset, so the level-1 tutorial opens
        // over the menu; the 25 stored cards show against a requirement of 20.
        Clean("Gold", 1234, "Crystal", 56, "Energy", 50, "LevelPlane0", 3, "CardCollectPlane0", 25);
        R("load Menu");
        Assert.Equal(("1234", "56", "50", "00:00"), (M.txtCoin.text, M.txtCrystal.text, M.txtEnergy.text, M.txtCounter.text));
        Assert.Equal(("猎鹰 等级.3", "14"), (PlaneText, IndexPlane.instance.txtAttack.text));
        Assert.Equal(("下一等级", "25/20"), (M.txtTier.text, M.txtCardRequire.text));
        Assert.True(On(M.txtCounter) && On(M.listRank[0]) && On(M.fight) && !On(M.lockPlane));
        var ui = UITutorialController.instance;
        Assert.True(On(ui.panelDark) && On(ui.stepTutorialLevel1[0]));
        // While the tutorial's dark panel is up, back shows no exit hint and leaves the tutorial
        // open.
        Assert.DoesNotContain("再按", R("tap MenuEventListener.back"));
        Assert.True(On(ui.panelDark));
    }

    [Fact]
    public void FirstStartTutorialOpensTheDailyBonus()
    {
        Clean("TutorialLevel1", 1);
        R("load Menu");
        var ui = UITutorialController.instance;
        Assert.True(On(ui.panelDark) && On(ui.stepTutorialFirst[0]));
        // TutorialLevel1 alone selects the first-start tutorial instead; two CheckTutorialFirst
        // calls finish it, storing -1 in lan_dau_tien and 1 in Tutorialfordailyonus, so the next
        // load opens the daily reward.
        R("call TutorialController.CheckTutorialFirst");
        R("call TutorialController.CheckTutorialFirst");
        Assert.False(On(ui.panelDark));
        Assert.Equal((-1, 1), (P("lan_dau_tien"), P("Tutorialfordailyonus")));
        R("load Menu");
        Assert.True(On(M.dailyRewardPanel));
    }

    [Fact]
    public void TimedFreeCardsFollowTheHourOncePerWindow()
    {
        Prep("ReceiveCard1", 0, "ReceiveCard2", 0);
        // Expected cards depend on the local hour the test runs at: 10 in total from 7 up to 11,
        // 15 from 17 up to 20, otherwise none.
        int h = DateTime.Now.Hour;
        bool morning = h >= 7 && h < 11, evening = h >= 17 && h < 20;
        // The second load checks that a window pays only once: the ReceiveCard flag set by the
        // first grant keeps the totals unchanged.
        for (int load = 0; load < 2; load++)
        {
            R("load Menu");
            R("wait 2.5");
            Assert.Equal(morning ? 10 : evening ? 15 : 0, Enumerable.Range(0, 12).Sum(Constants.GetCardCollectPlane));
            Assert.Equal((morning ? 1 : 0, evening ? 1 : 0), (P("ReceiveCard1"), P("ReceiveCard2")));
        }
    }

    [Fact]
    public void CarouselChoosesPlane()
    {
        Menu();
        // NextScreen moves the carousel to plane 2, which is locked, and writes it to
        // Constants.currentPlane.
        R("call ScrollSnapRect.NextScreen");
        Assert.Equal((2, "雷霆 等级.1", "锁定"), ((int)Constants.currentPlane, PlaneText, M.txtTier.text));
        R("call ScrollSnapRect.PreviousScreen");
        Assert.Equal((1, "猎鹰 等级.1"), ((int)Constants.currentPlane, PlaneText));
    }

    [Theory]
    [InlineData(1, 0, true, true, false)]
    [InlineData(2, 0, false, true, true)]
    [InlineData(2, 1, true, true, false)]
    [InlineData(11, 0, false, false, false)]
    public void CheckLockPlaneBranches(int plane, int plane2Open, bool fight, bool card, bool gems)
    {
        Prep("LockPlane1", plane2Open);
        Constants.currentPlane = plane;
        R("load Menu");
        // Fight and the lock and buy objects are exclusive, so one flag covers three of the five
        // states.
        Assert.Equal((fight, !fight, !fight, card, gems), (On(M.fight), On(M.lockPlane), On(M.buyPlane), On(M.cardRequire), On(M.unlockgems_f)));
        Assert.Equal(plane == 2 && !fight ? "解锁" : "", M.costPlane.text);
        if (gems) Assert.Equal("100", M.unlockgems_f.transform.GetChild(0).GetComponent<Text>().text);
        // The buy button sits at x 105 for locked planes that have the crystal option and at 0 for
        // plane 11, which has none.
        if (!fight) Assert.Equal(plane == 11 ? 0 : 105, M.buyPlane.transform.localPosition.x);
    }

    [Fact]
    public void FightGoesToSelectLevel()
    {
        // At LevelPlane0 2 the first plane's stats are stored as attack 12, defence 110 and energy
        // 55 before SelectLevel loads, with endless mode off.
        Menu("LevelPlane0", 2);
        R("tap MenuEventListener.fight");
        Assert.Equal(("SelectLevel", "SelectLevel"), (Scenes.Current, LoadingScreen.SCENE));
        Assert.Equal((12, 110, 55, 0), ((int)Constants.attackPlane, (int)Constants.defendPlane, (int)Constants.energyPlane, (int)Constants.isEnless));
    }

    [Fact]
    public void TrialNeedsAnOpenPlaneThenPlaysEndless()
    {
        Prep();
        // currentPlane is set before the load so the menu opens on locked plane 2, where trial
        // play only shows a message.
        Constants.currentPlane = 2;
        R("load Menu");
        Assert.Contains("解锁飞机进行游戏！", R("tap MenuEventListener.trialplay"));
        R("call ScrollSnapRect.PreviousScreen");
        R("tap MenuEventListener.trialplay");
        // Trial play on an open plane starts GamePlay as endless at level 10; the checks follow a
        // short wait.
        R("wait 0.2");
        Assert.Equal(("GamePlay", 1, 10), (Scenes.Current, (int)Constants.isEnless, (int)Constants.currentLevel));
        Assert.NotNull(LoadJsonQuest.instance.questData.quest);
        Assert.True(On(MapControll.instance.waveManager));
    }

    [Fact]
    public void UnlockPlaneWithCards()
    {
        Prep("CardCollectPlane1", 10);
        Constants.currentPlane = 2;
        R("load Menu");
        R("call MenuEventListener.ClickUpRank");
        Assert.Contains("没有足够的卡解锁！", R("tap MenuEventListener.buyPlane"));
        PlayerPrefs.SetInt("CardCollectPlane1", 20);
        // 10 cards were refused; 20 cards unlock plane 2 and leave 5, shown in the rank panel
        // against the next requirement of 30.
        Assert.Contains("成功解锁航天器！", R("tap MenuEventListener.buyPlane"));
        Assert.Equal((1, 5, "5/30"), (Constants.GetLockPlane(1), Constants.GetCardCollectPlane(1), UpgradeRankController.instance.txtCard.text));
        Assert.True(On(M.fight) && !On(M.buyPlane));
    }

    [Fact]
    public void UnlockPlaneWithCrystals()
    {
        Prep("Crystal", 150);
        Constants.currentPlane = 2;
        R("load Menu");
        // The crystal unlock costs 100 here: 150 becomes 50, and plane 3 is then refused with 50
        // left and nothing changed.
        Assert.Contains("成功解锁航天器！", R("tap MenuEventListener.unlockgems_f"));
        Assert.Equal((1, 50, "50"), (Constants.GetLockPlane(1), Constants.GetCrystal(), M.txtCrystal.text));
        R("call ScrollSnapRect.NextScreen");
        Assert.Contains("没有足够的水晶解锁！", R("tap MenuEventListener.unlockgems_f"));
        Assert.Equal((0, 50), (Constants.GetLockPlane(2), Constants.GetCrystal()));
    }

    [Fact]
    public void UnlockPlane11()
    {
        // Plane 11 reads CardCollectPlane10; 7 cards suffice and the count is cleared to 0.
        Prep("CardCollectPlane10", 7);
        Constants.currentPlane = 11;
        R("load Menu");
        Assert.Contains("成功解锁航天器！", R("tap MenuEventListener.buyPlane"));
        Assert.Equal((1, 0), (Constants.GetLockPlane(10), Constants.GetCardCollectPlane(10)));
        Assert.True(On(M.fight));
    }

    [Fact]
    public void YesBuyPaysAndCountsTheFirstThreePlanes()
    {
        Prep("Gold", 6000, "Crystal", 700);
        Constants.currentPlane = 2;
        R("load Menu");
        // The popup is shown by hand so the test can see YesBuy close it; later calls set
        // currentPlane directly, with no reload.
        M.popupBuyPlane.SetActive(true);
        Assert.Contains("成功解锁宇宙飞船！", R("call MenuEventListener.YesBuy"));
        // Plane 2 costs 5000 gold (6000 to 1000), plane 3 costs 200 crystals (700 to 500) and
        // plane 5 costs 400 (500 to 100); each of these buys sets one of claim8 to claim10.
        Assert.Equal(("1000", 1, 1, false), (M.txtCoin.text, Constants.GetLockPlane(1), P("claim8"), On(M.popupBuyPlane)));
        R("call ScrollSnapRect.NextScreen");
        R("call MenuEventListener.YesBuy");
        Assert.Equal(("500", 1), (M.txtCrystal.text, P("claim9")));
        Constants.currentPlane = 5;
        R("call MenuEventListener.YesBuy");
        Assert.Equal((100, 1), (Constants.GetCrystal(), P("claim10")));
        Constants.currentPlane = 11;
        R("call MenuEventListener.YesBuy");
        // A fourth call on plane 11 leaves achievement progress 7 to 9 at one each, so only the
        // first three buys count.
        Assert.Equal((1, 1, 1), (Constants.GetAchievementProcess(7), Constants.GetAchievementProcess(8), Constants.GetAchievementProcess(9)));
    }

    [Fact]
    public void UpgradeScreen()
    {
        Menu("NamePlaneUpgrade", "幻影");
        // A stored NamePlaneUpgrade blocks the upgrade screen with a message naming that plane;
        // once the key is deleted the screen opens on the first plane model, showing attack 10.
        Assert.Contains("请稍后 '幻影' 升级!", R("tap MenuEventListener.upgrade"));
        Assert.False(On(M.LastUpgradeCanvas));
        PlayerPrefs.DeleteKey("NamePlaneUpgrade");
        R("tap MenuEventListener.upgrade");
        var planes = UIUpgradeControl.instance.planeMain;
        Assert.True(On(M.LastUpgradeCanvas) && On(planes[0]) && !On(planes[1]) && !On(M.showCanvas) && !On(M.itemShop));
        Assert.Equal("10", IndexPlaneUpdate.instance.txtAttack.text);
        R("tap MenuEventListener.back");
        Assert.True(!On(M.LastUpgradeCanvas) && On(M.showCanvas) && On(M.itemShop));
    }

    [Fact]
    public void ItemShop()
    {
        Menu();
        R("tap MenuEventListener.itemShop");
        Assert.True(On(M.itemCanvas) && !On(M.showCanvas) && !On(M.LastCanvas) && !On(M.itemShop));
        R("tap MenuEventListener.back");
        Assert.True(!On(M.itemCanvas) && On(M.showCanvas) && On(M.LastCanvas) && On(M.itemShop));
    }

    [Fact]
    public void GoldAndCrystalLists()
    {
        Menu();
        var list = UIListItem.instance;
        Animator gold = M.listGold.GetComponent<Animator>(), crystal = M.listCrystal.GetComponent<Animator>();
        R("tap MenuEventListener.coinBtn");
        Assert.Equal("ListItemShopMove", gold.state);
        // The coin button slides the gold list in and enables only the gold buy buttons; the
        // crystal button swaps both lists and both button sets.
        Assert.True(On(M.bgShop) && list.btnGold[0].interactable && !list.btnCrystal[0].interactable && !M.goldAdBtn.interactable);
        R("tap MenuEventListener.crystalBtn");
        Assert.Equal(("ListItemShopIdie", "ListItemShopMove"), (gold.state, crystal.state));
        Assert.True(!list.btnGold[0].interactable && list.btnCrystal[0].interactable);
        R("tap MenuEventListener.btnCloseCrytal");
        Assert.False(On(M.bgShop) || M.isShowPopupItem);
    }

    [Theory, InlineData(0, 10), InlineData(2, 20), InlineData(6, 40), InlineData(10, 60)]
    public void EnergyPriceTiersAndPurchase(int bought, int price)
    {
        // NumberBuyEnergy sets the price tier: 0 bought costs 10 crystals, 2 cost 20, 6 cost 40
        // and 10 cost 60. Starting one crystal short shows the disabled sprite and the not-enough
        // popup.
        Menu("NumberBuyEnergy", bought, "Crystal", price - 1);
        var banner = M.popupRecommend.GetComponent<BannerShow>();
        R("tap MenuEventListener.energyBtn");
        Assert.Equal(price.ToString(), M.txtPriceEnergy.text);
        Assert.Same(banner.disBtn, M.btnEnegry.sprite);
        R("call MenuEventListener.BuyEnergy");
        Assert.True(On(M.popupNotEnough));
        R("tap MenuEventListener.back");
        // The pref and Constants.lastCrystal both get the price, so the retry has exactly enough.
        PlayerPrefs.SetInt("Crystal", Constants.lastCrystal = price);
        R("tap MenuEventListener.energyBtn");
        Assert.Same(banner.enableBtn, M.btnEnegry.sprite);
        Assert.Contains("100能量接收成功！", R("call MenuEventListener.BuyEnergy"));
        // A buy spends all the crystals, adds 100 to the starting 100 energy, counts the purchase
        // and swaps in the disabled button sprite.
        Assert.Equal((0, 200, bought + 1, "200"), (Constants.GetCrystal(), Constants.GetEnergy(), P("NumberBuyEnergy"), M.txtEnergy.text));
        Assert.Same(M.disableBtnEnegry, M.btnEnegry.sprite);
    }

    [Fact]
    public void SpinWheelOpensAndCancels()
    {
        Menu();
        R("tap MenuEventListener.spinWheel");
        Assert.True(On(M.spinWheelObject) && On(M.luckyWheel) && On(M.panelTurn) && M.isShowSpin);
        Assert.False(On(M.showCanvas) || On(M.LastCanvas) || On(M.itemShop));
        R("tap MenuEventListener.spinWheel");
        Assert.True(!On(M.spinWheelObject) && !On(M.luckyWheel) && !M.isShowSpin && On(M.showCanvas) && On(M.itemShop));
    }

    [Fact]
    public void SettingsInfoGiftCodeRankCaptureMemento()
    {
        Menu();
        R("tap MenuEventListener.btnSetting");
        R("tap MenuEventListener.btnInfo");
        R("call MenuEventListener.ongiftcodeclick");
        R("call MenuEventListener.ClickUpRank");
        R("call MenuEventListener.CaptureScreen");
        Assert.True(On(M.panelSetting) && On(M.panelInfo) && On(M.panelGiftCode) && On(M.panelUpgradeRank) && Constants.isShareFromCaptureScreenShot);
        // ClickKyNiem toggles its panel: four calls starting from closed end closed, and a fifth
        // opens it.
        for (int i = 0; i < 4; i++) R("call MenuEventListener.ClickKyNiem");
        Assert.False(On(M.panelKyNiem));
        R("call MenuEventListener.ClickKyNiem");
        Assert.True(On(M.panelKyNiem));
    }

    [Fact]
    public void BackClosesPanelsInOrderThenExitsOnSecondPress()
    {
        Menu();
        R("tap MenuEventListener.itemShop");
        var s = SocialController.instance;
        var list = UIListItem.instance;
        var order = new[]
        {
            RateAppControl.instance.popup, M.newPlanePromotionPanel, s.uiLevelOffer.panelLeveOffer, s.panelEnoughRecommend,
            M.panelFirstIAP, M.dailyOfferPanel, M.marketPanel, M.boxPanel, M.panelUpgradeRank, M.panelBuyVip, list.popupSuccess,
            list.popupNotEnough, M.popupUnlockPlane, s.popupReward, PopupManager.instance.popup, M.popupConfirmSpin, M.panelSkipTime,
            M.popupSuccess10, M.popupNotiLock, M.popupBuyPlane, M.popupNotEnoughBuy, M.popupGetPlane, M.panelUpgradeItem,
            M.archiementPanel, M.panelQuestDaily, M.panelSetting, M.popupRecommend, s.panelLoading, s.panelChoseShareFeed,
            s.panelLeaderBoard, s.panelShareShootScreen, s.panelShareTwitter, M.panelInfo, M.panelOnlineGift, M.LastUpgradeCanvas,
            M.spinWheelObject, UIItemControl.instance.listCombo, UIItemControl.instance.listItem, M.itemCanvas,
        };
        // Every panel is opened at once; order lists the priority in which back closes them.
        foreach (var panel in order) panel.SetActive(true);
        for (int i = 0; i < order.Length; i++)
        {
            R("tap MenuEventListener.back");
            Assert.False(On(order[i]), order[i].name);
            // Each press must close exactly the first panel still open and leave all later ones
            // open.
            Assert.All(order.Skip(i + 1), panel => Assert.True(On(panel), panel.name));
        }
        // With nothing left open, the first press only shows the exit hint and the second requests
        // quit.
        Assert.Contains("再按一次返回键离开游戏", R("tap MenuEventListener.back"));
        Assert.False(EngineHost.QuitRequested);
        R("tap MenuEventListener.back");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void QuitPanelAndDestroyObjectHidesFx()
    {
        Menu();
        M.quitPanel.SetActive(true);
        R("tap MenuEventListener.noQuit");
        Assert.False(On(M.quitPanel) || EngineHost.QuitRequested);
        M.quitPanel.SetActive(true);
        R("tap MenuEventListener.yesQuit");
        Assert.True(EngineHost.QuitRequested && !On(M.quitPanel) && PlayerPrefs.HasKey("TimeSaveX2Coin"));
    }

    [Fact]
    public void RateAppAndFanPage()
    {
        Menu();
        Assert.Contains("OpenURL market://details?id=com.example.spacegame", R("call MenuEventListener.rateApp"));
        // rateApp opens the store page through OpenURL, which the host logs, and sets Rated to 1.
        Assert.Equal(1, P("Rated"));
        Assert.Contains("OpenURL https://www.facebook.com/ExampleGamePage", R("call MenuEventListener.opendFanpage"));
    }

    [Fact]
    public void ShowCanvasRefreshesOnEnable()
    {
        Menu();
        R("tap MenuEventListener.itemShop");
        UIListItem.instance.reduce10Percent.SetActive(true);
        Constants.currentPlane = 2;
        // currentPlane changes while the menu canvas is hidden; back re-enables the canvas, whose
        // refresh shows plane 2 at attack 13 and hides reduce10Percent.
        R("tap MenuEventListener.back");
        Assert.Equal(("雷霆 等级.1", "13"), (PlaneText, IndexPlane.instance.txtAttack.text));
        Assert.False(On(UIListItem.instance.reduce10Percent));
    }

    [Theory]
    [InlineData(0.5f, 1f, 0f)]
    [InlineData(0.5f, 0f, 300f)]
    [InlineData(0.4f, 0.5f, 100f)]
    [InlineData(0.6f, 0.5f, 200f)]
    public void AutoPickRowSnaps(float from, float to, float y)
    {
        Menu();
        R("tap MenuEventListener.itemShop");
        var row = Scenes.Find<AutoPickRow>();
        row.rectContent.anchoredPosition = new Vector2(0, 150);
        row.scrollBar.value = from;
        R("wait 0.05");
        R("press");
        row.scrollBar.value = to;
        R("wait 0.05");
        R("release");
        // Content starts at y 150, midway between the snap points 100 and 200. The ends of the bar
        // snap to 0 and 300; released at 0.5, the content snaps to 100 after a drag from 0.4 and
        // to 200 after one from 0.6, so the direction of the drag decides.
        R("wait 3");
        Assert.InRange(row.rectContent.anchoredPosition.y, y - 1, y + 1);
    }

    [Fact]
    public void RewardItemShowsIconAndCount()
    {
        Menu();
        var item = Scenes.Find<RewardItem>();
        foreach (BonusItemType type in Enum.GetValues(typeof(BonusItemType)))
        {
            item.SetInfo(type, 7);
            // Each enum value needs a public field named after it plus Icon; aircraft shows a
            // plane name instead of the count.
            Assert.Same(typeof(RewardItem).GetField(type + "Icon").GetValue(item), item.icon.sprite);
            Assert.Equal(type == BonusItemType.aircraft ? "术士" : "7", item.num.text);
        }
    }

    [Fact]
    public void DestroyObjectHidesAfterTimeEachShow()
    {
        Menu();
        M.archiementPanel.SetActive(true);
        var fx = M.archiementPanel.GetComponent<ArchiementControl>().fxGold;
        for (int i = 0; i < 2; i++)
        {
            fx.SetActive(true);
            // The effect must hide between 0.9 and 1.1 seconds after it is shown, and the timer
            // restarts on every activation.
            R("wait 0.9");
            Assert.True(fx.activeSelf);
            R("wait 0.2");
            Assert.False(fx.activeSelf);
        }
    }

    [Fact]
    public void FindAllPointRegistersPointsWhileLoaded()
    {
        Menu();
        var points = Scenes.Find<FindAllPoint>().allPointLst;
        Assert.Equal(5, points.Count);
        // The menu's five points are registered in GuideManager under their object names, and
        // loading another scene clears them.
        Assert.All(points, p => Assert.Same(p, GuideManager.Instance.points[p.gameObject.name]));
        R("load GamePlay");
        Assert.Empty(GuideManager.Instance.points);
    }
}
