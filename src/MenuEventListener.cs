/*
 * Drives the main menu scene: Awake wires every menu button, seeds the cached currency, energy and
 * upgrade values from Constants, and keeps the shown plane, its lock state and its card progress
 * in step with stored data. Most actions read and write the shared Constants store keyed by the
 * 1-based Constants.currentPlane, then call UpdateText, CheckActive or CheckLockPlane to redraw.
 * Back2Click is the single back handler: it closes the first open panel in a fixed priority order
 * and starts the two-press exit only when nothing is open. The class also handles cloud-save load
 * and conflict callbacks, energy purchases priced by a purchase count, timed card gifts, and the
 * online login chain that ends in the Online scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ALLATRO.Sdk.Services;
using ALLATRO.Sdk.Services.Interfaces;
using ALLATRO.Sdk.Services.Manager;
using ALLATRO.Sdk.Services.PlayerData;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using MySafeData;
using Newtonsoft.Json;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuEventListener : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; other menu scripts reach this listener through it, and each new menu
    /// scene overwrites it with its own instance.
    /// </summary>
    public static MenuEventListener instance;
    /// <summary>
    /// Seconds since the first back press; ExitGames and Update advance it while _isFirstExit is
    /// false, and it is cleared once it passes 5.
    /// </summary>
    private float _intervalExitTime;
    public Button fight;

    public Button buyPlane;


    public Button back;

    public Button coinBtn;
    public Button crystalBtn;
    public Button energyBtn;
    public Button btnSetting;
    public Button btnMoreGame;


    public Button onlineGift;

    public Button upgrade;
    public Button trialplay;
    public Button itemShop;
    public Button btnLevelOffer;
    public Button restorePurchase;

    public Button hackGold;
    public Button hackLevel;
    public Button spinWheel;
    public GameObject unlockgems;
    public Button unlockgems_f;

    public GameObject[] mainUpdate;

    public ShowPlaneAnim[] mainObject;

    /// <summary>
    /// Each of these three arrays must hold at least 12 entries, one per plane, because Awake reads
    /// indexes 0 to 11 from each to cache their SkeletonAnimator components.
    /// </summary>
    public GameObject[] mainSpaceShip;
    public GameObject[] spSpaceShip1;
    public GameObject[] spSpaceShip2;

    public Text txtCoin;
    public Text txtCrystal;
    public Text txtEnergy;


    public Text txtCounter;

    /// <summary>
    /// UnlockClick compares the unlock button's current sprite with btnEnable to decide whether
    /// unlocking is allowed, so the sprite doubles as the button's state.
    /// </summary>
    public Sprite btnEnable;
    public Sprite btnDisable;
    public GameObject upgradeExplosion;

    public Text timeCountVip;
    public GameObject NamePlane;
    public Text txtCardRequire;
    public Text txtTier;
    public Image imgCard;
    public List<GameObject> listRank;
    public List<Sprite> listSpriteCard;
    public GameObject panelUpgradeRank;
    public GameObject cardRequire;
    private Text txtNamePlane;
    public GameObject showCanvas;

    public GameObject itemCanvas;

    public GameObject archiementPanel;

    public GameObject slideCanvas;

    public GameObject fx;


    public GameObject LastCanvas;


    public GameObject LastUpgradeCanvas;
    
    public GameObject posMainSelected;

    public GameObject canvasTop;

    public GameObject spinWheelObject;

    public Button btnInfo;
    public GameObject panelInfo;
    public GameObject canvasInfo;
    public GameObject panelSetting;
    public GameObject panelSkipTime;
    public DailyMission dailyMissionPanel;
    public GameObject dailyOfferPanel;
    public GameObject dailyRewardPanel;
    public GameObject boxPanel;
    public GameObject marketPanel;
    private Animator animTextName;
    private int count;
    /// <summary>
    /// True while a gold or crystal list has been slid in by GoldClick, CrystalClick or
    /// showInappCrytal; Back2Click refuses to exit while it is set, and the close handlers clear
    /// it.
    /// </summary>
    public bool isShowPopupItem;

    private AudioSource audioSource;
    public GameObject lockPlane;
    public GameObject buyBtn;
    public Text costPlane;
    /// <summary>
    /// Set by ItemClick; together with an active itemCanvas it tells Back2Click to leave the item
    /// shop rather than just close the small currency lists.
    /// </summary>
    public bool isShopClick;

    public GameObject popupUnlockPlane;
    public Text txtContentUnlock;
    public Text txtDetailUnlock;
    public Button btnUnlock;
    private Image imgUnlock;
    public Button btnClockUnlock;
    public GameObject popupNotiLock;
    public Text txtNotiLock;

    public GameObject popupBuyPlane;
    public GameObject popupNotEnoughBuy;
    public GameObject popupSuccess10;
    public Text txtPopupNotBuy;

    public GameObject groupWaitUpgrade;
    private int countNotification;
    public Text indexNotification;
    /// <summary>
    /// Records that the upgrade canvas is the view underneath, so leaving the item shop returns
    /// there instead of to the main view.
    /// </summary>
    private bool isUpgradeOpen;


    private System.Globalization.CultureInfo cultures;

    public Image imgUpgrade;

    public GameObject rewardPanelDaily;

    public GameObject quitPanel;
    public Button yesQuit;
    public Button noQuit;

    public GameObject panelOnlineGift;
    public Text txtTimeGift;
    public Text txtTimeSpin;
    public Text txtIndexSpin;
    public GameObject iconTimeSpin;

    public GameObject panelQuestDaily;

    public GameObject panelInviteRandom;

    public GameObject popupRecommend;

    public GameObject popupConfirmSpin;
    public Text txtContentInvite;
    public Text txtContentVideo;
    public GameObject iconEnergy;

    public GameObject panelTurn;

    public GameObject luckyWheel;
    public Text txtTurn;

    public bool isWatchVideo;
    /// <summary>
    /// True while the spin wheel is open; the currency lists and the recommend popup refuse to
    /// open, and Back2Click cannot exit while it is set.
    /// </summary>
    public bool isShowSpin;


    private SkeletonAnimator[] skeletonMain;
    private SkeletonAnimator[] skeletonSP1;
    private SkeletonAnimator[] skeletonSP2;

    private System.Text.StringBuilder strBuilder;
    private bool isBackClick;

    public GameObject panelUpgradeItem;

	/// <summary>
	/// True means the next back press only shows the toast; false means a press within the 5 second
	/// window opens the exit dialog.
	/// </summary>
	private bool _isFirstExit = true;

    public GameObject popupGetPlane;

    public GameObject popupLoadSaved;
    public GameObject popUpConflict;
    public Button btnLoadSaved;
    public Button btnCancelLoad;

    /// <summary>
    /// While true, settings, the daily offer, leaderboards, screenshot sharing and closing the spin
    /// wheel by back are ignored; Awake clears it.
    /// </summary>
    public bool isClick;

    /// <summary>
    /// Full and 40% opacity white tints for the upgrade image; CheckLockPlane dims it to 40% for a
    /// locked plane.
    /// </summary>
    private Color colorUpgrade1;
    private Color colorUpgrade04;
    private Color colorNotiLock1;
    private Color colorNotiLock2;
    public GameObject btnRestorePlane;
    public Text costBuyThunder;
    public GameObject panelFirstIAP;
    public GameObject panelBuyVip;

    public GameObject newPlanePromotionPanel;

    public ScrollSnapRect planeScroller;

    public GameObject bgShop;
    public GameObject listGold;
    public GameObject listCrystal;
    private Animator animListGold;
    private Animator animListCrystal;

    public GameObject popupNotEnough;
    public Button btnCloseGold;
    public Button btnCloseCrytal;

    public Text txtPriceEnergy;

    public Sprite enableBtnEnegry;
    public Sprite disableBtnEnegry;

    public Image btnEnegry;

    public GameObject panelKyNiem;
    /// <summary>
    /// Tap counter for ClickKyNiem; reset to zero each time the panel opens.
    /// </summary>
    private int countKyNiem;

    public GameObject tabMissile;
    public GameObject btnUpgradeItem;
    public GameObject btnCloseInfo;
    public GameObject btnUpgradeGold;
    public GameObject btnBox;

    public GameObject btnOpenBoxFree;
    public GameObject btnOpenBoxFree2;
    public GameObject btnAcceptBox;
    public GameObject btnCloseBox;
    public GameObject cardRewardBox;

    public GameObject panelGiftCode;

    public GameObject aboutBtn;

    private void OnApplicationFocus(bool isFocus)
    {
    }

    /// <summary>
    /// Scratch values for UpdateTxtCounter's mm:ss text.
    /// </summary>
    private int minute;
    private int second;

    public Button goldAdBtn;
    public Button crystalAdBtn;
    public GameObject goldBlackIma;
    public GameObject crystalBlackIma;

    // Use this for initialization
    void Awake()
    {
        // The about button appears only when the ad manager's remote switch named kefu is on.
        if (YunBuAdManager.Instance.CanShowSwich("kefu"))
        {
            aboutBtn.SetActive(true);
        }
        else
        {
            aboutBtn.SetActive(false);   
        }
        // The list animators are cached once because every open and close of the gold and crystal
        // lists calls Play on them.
        animListGold = listGold.GetComponent<Animator>();
        animListCrystal = listCrystal.GetComponent<Animator>();
        colorUpgrade1 = new Color(1, 1, 1, 1);
        colorUpgrade04 = new Color(1, 1, 1, 0.4f);
        colorNotiLock1 = new Color(247, 255, 0, 1);
        colorNotiLock2 = new Color(255, 0, 0, 1);
        isClick = false;
        btnLoadSaved.onClick.AddListener(() =>
        {
            LoadSaved();
        });
        btnCancelLoad.onClick.AddListener(() =>
        {
            CancelLoad();
        });
        isWatchVideo = false;
        // In Awake a missing sound key reads as 0, so audio is unpaused only when the preference
        // is explicitly 1; OnEnable uses a default of 1 instead.
        if (AudioListener.pause == true && PlayerPrefs.GetInt("sound") == 1)
        {
            AudioListener.pause = false;
        }
        imgUnlock = btnUnlock.GetComponent<Image>();
        strBuilder = new System.Text.StringBuilder();
        // One animator slot per plane; CheckSpaceShip later enables only the selected plane's
        // three animators.
        skeletonMain = new SkeletonAnimator[12];
        skeletonSP1 = new SkeletonAnimator[12];
        skeletonSP2 = new SkeletonAnimator[12];
        for (int i = 0; i < 12; i++)
        {
            skeletonMain[i] = mainSpaceShip[i].GetComponent<SkeletonAnimator>();
            skeletonSP1[i] = spSpaceShip1[i].GetComponent<SkeletonAnimator>();
            skeletonSP2[i] = spSpaceShip2[i].GetComponent<SkeletonAnimator>();
        }
        
        
        cultures = System.Globalization.CultureInfo.CreateSpecificCulture("el-GR");
        slideCanvas.SetActive(true);
        // Published here, so every later caller in the scene reaches this listener through the
        // static field.
        instance = this;
        fight.onClick.AddListener(() =>
        {
            FightClick();
        });

        buyPlane.onClick.AddListener(() =>
        {
            BuyPlaneClick();
        });
        back.onClick.AddListener(() =>
        {
            Back2Click();
        });

        unlockgems_f.onClick.AddListener(() =>
        {
            BuyPlanegemsClick();
        });

        upgrade.onClick.AddListener(() =>
        {
            UpgradeClick();
        });
        trialplay.onClick.AddListener(() =>
        {
            trialClick();
        });

        btnInfo.onClick.AddListener(() =>
        {
            ShowInfo();
        });

        itemShop.onClick.AddListener(() =>
        {
            ItemClick();
        });

        btnLevelOffer.onClick.AddListener(() =>
        {
            ClickDailyOffer();
        });

        spinWheel.onClick.AddListener(() =>
        {
            ShowSpinWheel();
        });

        energyBtn.onClick.AddListener(() =>
        {
            ShowRecommend(RewardedAdsType.ENERGY);
        });

        // These four bind method groups directly; the others wrap the same kind of call in a
        // lambda, which behaves identically.
        coinBtn.onClick.AddListener(GoldClick);
        crystalBtn.onClick.AddListener(CrystalClick);
        btnCloseGold.onClick.AddListener(CloseGoldClick);
        btnCloseCrytal.onClick.AddListener(ColseCrystalClick);

        btnSetting.onClick.AddListener(() =>
        {
            ShowSetting();
        });

        btnClockUnlock.onClick.AddListener(() =>
        {
            ClosePopupUnlock();
        });

        btnUnlock.onClick.AddListener(() =>
        {
            UnlockClick();
        });

        yesQuit.onClick.AddListener(() =>
        {
            YesClick();
        });

        noQuit.onClick.AddListener(() =>
        {
            NoClick();
        });

        // The cached Value fields are seeded from storage so later code can read and change them
        // without reloading; code that writes storage directly, such as ReadData and
        // LoadGameCallback, reseeds them afterwards.
        Constants.lastCoin.Value = Constants.GetGold();
        Constants.lastCrystal.Value = Constants.GetCrystal();
        Constants.energyToPlay.Value = Constants.GetEnergy();
        Constants.levelMissile.Value = Constants.GetLevelMissile();
        Constants.levelSupport.Value = Constants.GetLevelSupport();
        Constants.levelShield.Value = Constants.GetLevelShield();

        Constants.countSpin = Constants.GetCountSpin();


        Constants.totalRocketClick.Value = Constants.GetRocket();
        Constants.totalSupportClick.Value = Constants.GetSupport();
        Constants.totalShieldClick.Value = Constants.GetShield();

        txtNamePlane = NamePlane.GetComponent<Text>();
        // UpdateTxtCounter(0) shows 00:00 while energy is below 100 until a caller passes a real
        // remaining time.
        UpdateText();
        UpdateTxtCounter(0);
        UpdateTextSpin();


        // When PlaneFull is set, every plane slot 0 to 11 gets lock flag 1, which the rest of the
        // class treats as unlocked, before Start first draws the plane.
        if (Constants.PlaneFull)
        {
            for (int i = 0; i < 12; i++)
            {
                Constants.SetLockPlane(i, 1);
            }
        }

        // The restore purchases button is shown only on iPhone builds.
        restorePurchase.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);

        LoadJson.instance.LoadJsonDataLevelNewTrial();
    }

    public void ClickKyNiem()
    {
        // Counts taps; the fifth tap opens the panel and the count starts again, so 10 taps open
        // it twice.
        countKyNiem++;
        if (countKyNiem >= 5)
        {
            panelKyNiem.SetActive(true);
            countKyNiem = 0;
        }
    }

    public void CloseKyNiem()
    {
        panelKyNiem.SetActive(false);
    }
    void OnDestroy()
    {
        // Clears the gift flag that OnEnable sets while this menu is active.
        SocialController.instance.checkActiveSceneGift = false;
    }

    /// <summary>
    /// Sets the buy, gem-unlock, fight and card widgets for the 1-based plane number id. Plane 1
    /// (id below 2) is always laid out as unlocked. For other planes the lock flag is read at id -
    /// 1: flag 0 shows the locked layout, anything else the playable one. Example: id 5 with flag 0
    /// at index 4 shows the card buy and gem unlock buttons side by side and dims the upgrade image
    /// to 40%.
    /// </summary>
    public void CheckLockPlane(int id)
    {

        lockPlane.SetActive(false);
        if (id >= 2)
        {
            if (Constants.GetLockPlane(id - 1) == 0)
            {

                // detail says how the plane is obtained; an iap plane changes widgets here only
                // when it is plane 11, and only non-iap planes set the buy button text.
                if (LoadJsonUpgrade.instance.detail[id - 1] == "iap")
                {
                    if (id == 11)
                    {
                        cardRequire.SetActive(false);
                        btnRestorePlane.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
                    }
                }
                else
                {
                    costPlane.text = "解锁";
                }

                // The gem price comes from cost_gems at the same 0-based index as the lock flag.
                unlockgems_f.transform.GetChild(0).GetComponent<Text>().text = LoadJsonUpgrade.instance.cost_gems[id - 1].ToString();
                lockPlane.SetActive(true);
                buyPlane.gameObject.SetActive(true);
                buyBtn.SetActive(true);
                unlockgems.SetActive(true);
                unlockgems_f.gameObject.SetActive(true);
                fight.gameObject.SetActive(false);
                imgUpgrade.color = colorUpgrade04;
                // Plane 11 has no gem unlock, so its buy button is centred at x 0; other planes
                // sit at x 105 beside the gem button.
                if (id != 11)
                {
                    cardRequire.SetActive(true);
                    buyPlane.transform.localPosition = new Vector3(105, -209, 0);
                    buyBtn.transform.localPosition = new Vector3(105, -209, 0);
                }
                else
                {
                    unlockgems.SetActive(false);
                    unlockgems_f.gameObject.SetActive(false);
                    buyPlane.transform.localPosition = new Vector3(0, -209, 0);
                    buyBtn.transform.localPosition = new Vector3(0, -209, 0);
                }
            }
            else
            {
                // Re-shows the card requirement that the plane 11 layout may have hidden;
                // CheckItemContent, which CheckActive runs afterwards, can hide it again for a
                // top-rank plane.
                if (!cardRequire.activeInHierarchy)
                {
                    cardRequire.SetActive(true);
                }
                lockPlane.SetActive(false);
                buyPlane.gameObject.SetActive(false);
                buyBtn.SetActive(false);
                unlockgems.SetActive(false);
                unlockgems_f.gameObject.SetActive(false);
                fight.gameObject.SetActive(true);
                imgUpgrade.color = colorUpgrade1;
            }
        }
        else if (id < 2)
        {
            if (!cardRequire.activeInHierarchy)
            {
                cardRequire.SetActive(true);
            }
            lockPlane.SetActive(false);
            buyPlane.gameObject.SetActive(false);
            buyBtn.SetActive(false);
            unlockgems.SetActive(false);
            unlockgems_f.gameObject.SetActive(false);
            fight.gameObject.SetActive(true);
            imgUpgrade.color = colorUpgrade1;
        }
    }

    /// <summary>
    /// Marks the menu as the active scene for gift handling while it is enabled, and activates both
    /// currency list objects so their Animators can run the Play calls made by the shop handlers.
    /// </summary>
    void OnEnable()
    {
        if (SocialController.instance != null) {
           SocialController.instance.checkActiveSceneGift = true;
        }
        listGold.SetActive(true);
        listCrystal.SetActive(true);
        // Here a missing sound key counts as on, unlike the check in Awake.
        if (AudioListener.pause == true && PlayerPrefs.GetInt("sound", 1) == 1)
        {
            AudioListener.pause = false;
        }
    }

    void OnDisable()
    {
        if (SocialController.instance != null) {
            SocialController.instance.checkActiveSceneGift = false;
        }
    }

    /// <summary>
    /// Waits 2 seconds, then grants at most one timed card gift by local clock: 10 cards between
    /// 07:00 and 10:59, 15 between 17:00 and 19:59. Each window has its own received flag, so it
    /// pays out only while that flag is 0 and sets it to 1 afterwards.
    /// </summary>
    IEnumerator WaitReceiveCard()
    {
        yield return new WaitForSeconds(2.0f);
        if (System.DateTime.Now.Hour >= 7 && System.DateTime.Now.Hour < 11 &&
            Constants.GetReceiveCard1() == 0)
        {
            // Candidates are planes whose drop value is non-zero in the stage row for the last
            // completed level; with one or no completed level row 1 is used. Example: 6 completed
            // levels reads stageList[5].
            List<int> listEnableReceive = new List<int>();
            for (int i = 0; i < 12; i++)
            {
                if (Constants.GetLevelCompleted() > 1)
                {
                    if (LoadJson.instance.dropCard.stageList[Constants.GetLevelCompleted() - 1].dropCard[i] != 0)
                    {
                        listEnableReceive.Add(i);
                    }
                }
                else
                {
                    if (LoadJson.instance.dropCard.stageList[1].dropCard[i] != 0)
                    {
                        listEnableReceive.Add(i);
                    }
                }
            }
            // Random.Range with int bounds excludes the upper bound, so every candidate in the
            // list can be picked.
            int index = listEnableReceive[UnityEngine.Random.Range(0, listEnableReceive.Count)];
            // Adds to the existing count, e.g. 23 cards become 33.
            int currentReceiveCard = Constants.GetCardCollectPlane(index) + 10;
            Constants.SetCardCollectPlane(index, currentReceiveCard);
            DialogSocial.instance.ShowDialog("[7h-10h]收货10" + LoadJsonUpgrade.instance.namePlane[index] + " 卡片成功！");
            // Redraws the card progress text so the new count shows at once.
            CheckItemContent();
            Constants.SetReceiveCard1(1);
            // Ends the coroutine so the evening check is not evaluated in the same run.
            yield break;
        }

        if (System.DateTime.Now.Hour >= 17 && System.DateTime.Now.Hour < 20 &&
            Constants.GetReceiveCard2() == 0)
        {
            List<int> listEnableReceive = new List<int>();
            for (int i = 0; i < 12; i++)
            {
                if (Constants.GetLevelCompleted() > 1)
                {
                    if (LoadJson.instance.dropCard.stageList[Constants.GetLevelCompleted() - 1].dropCard[i] != 0)
                    {
                        listEnableReceive.Add(i);
                    }
                }
                else
                {
                    if (LoadJson.instance.dropCard.stageList[1].dropCard[i] != 0)
                    {
                        listEnableReceive.Add(i);
                    }
                }
            }
            int index = listEnableReceive[UnityEngine.Random.Range(0, listEnableReceive.Count)];
            int currentReceiveCard = Constants.GetCardCollectPlane(index) + 15;
            Constants.SetCardCollectPlane(index, currentReceiveCard);
            DialogSocial.instance.ShowDialog("[17h-19h] 收获 15 " + LoadJsonUpgrade.instance.namePlane[index] + " 卡片成功！");
            CheckItemContent();
            Constants.SetReceiveCard2(1);
        }
    }

    void Start()
    {
        // Requests the banner ad as soon as the menu starts.
        YunBuAdManager.Instance.ShowBanner(80,"main");
        // The lose counter starts from zero on every visit to the menu.
        Constants.loseCount = 0;

        // register data listener
        SdkManager.Instance.PlayerDataManager.
          RegisterListener(OnLoad, OnSave, OnDataConflict);

        // register more games listener
        SdkManager.Instance.MoreGamesManager.
          RegisterListener(null, null, OnMoreGamePanelOpening,
          OnMoreGamePanelClosed, null, OnAdReward);

        // Preloads the more-games list so ClickMoreGame can show it.
        LoadMoreGame();


        // CheckShowInterstitalAds runs first and always increments the visit counter, even when
        // the later terms fail. The promotion panel shows only when no ad was chosen, at least 4
        // levels are done, the counter is a multiple of 3, and either of the last two planes
        // (indexes 10 and 11) is still locked. Example: counter 3 gives no ad and 3 % 3 == 0, so
        // the panel can show; counter 6 hits an ad slot (6 % 4 == 2) and skips it.
        if (!CheckShowInterstitalAds() && Constants.GetLevelCompleted() >= 4 && Constants.goToMainMenuSceneTime % 3 == 0)
        {
            if (Constants.GetLockPlane(10) == 0 || Constants.GetLockPlane(11) == 0)
            {
                newPlanePromotionPanel.SetActive(true);
            }
        }

        StartCoroutine(WaitReceiveCard());

        // Keeps the larger of the local total high score and the social best score, e.g. local 900
        // and social 1200 leaves 1200.
        if (Constants.GetTotalHighScore() > SocialController.instance.GetBestScoreReal())
        {
            Constants.SetTotalHighScore(Constants.GetTotalHighScore());
        }
        else
        {
            Constants.SetTotalHighScore(SocialController.instance.GetBestScoreReal());
        }

        StartCoroutine(SocialController.instance.SendGiftStart());
        
        
        
        count = 0;

        // Taken from this GameObject; Back2Click plays it on every accepted back press.
        audioSource = GetComponent<AudioSource>();

        isShowPopupItem = false;

        // CheckActive draws the selected plane before the canvas choice below, which may replace
        // the main view with the upgrade view.
        CheckActive();

        // isShowUpgrade asks for the menu to open directly on the upgrade canvas; it is cleared
        // here so only this one entry does so.
        if (!Constants.isShowUpgrade)
        {
            showCanvas.SetActive(true);
            itemCanvas.SetActive(false);
        }
        else
        {
            LastUpgradeCanvas.SetActive(true);
            itemCanvas.SetActive(false);
            showCanvas.SetActive(false);
            LastCanvas.SetActive(false);
            UIUpgradeControl.instance.SetAnimationMain();
            IndexPlaneUpdate.instance.SetInfoIndex();
            itemShop.gameObject.SetActive(false);

            isUpgradeOpen = true;
            Constants.isShowUpgrade = false;
        }

        // The first tutorial is checked only for players with one or no completed level.
        if (Constants.GetLevelCompleted() <= 1)
        {
            TutorialController.instance.CheckTutorial();
        }

        UITutorialController.instance.GetObjectTutorial();
        TutorialController.instance.CheckTutorialLevel3();
        TutorialController.instance.CheckTutorialLevel4();
        TutorialController.instance.CheckTutorialOpenBox();
        TutorialController.instance.CheckTutorialFirst();
        // An event popup is tried only while stateShowEvent is 0, events have been loaded, and the
        // lan_dau_tien preference is -1.
        if(FIRhelper.Instance.stateShowEvent==0 && FIRhelper.Instance.listEvent.Count>0 && PlayerPrefs.GetInt("lan_dau_tien") == -1)
        {
            int ptype;
            // Event type 1 is used for a Vietnamese system language and type 0 for every other
            // language.
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                ptype = 1;
            }
            else
            {
                ptype = 0;
            }


            // Only the first event of the matching type is tried; the loop breaks after it whether
            // or not it showed, and stateShowEvent becomes 1 only when it did.
            for (int i = 0; i < FIRhelper.Instance.listEvent.Count; i++)
            {
                if (FIRhelper.Instance.listEvent[i].type == ptype)
                {
                    if (MyEventControl.show(FIRhelper.Instance.listEvent[i]))
                    {
                        FIRhelper.Instance.stateShowEvent = 1;
                       
                    }
                    break;
                }
            }
        }    
    }

    /// <summary>
    /// Counts menu visits in Constants.goToMainMenuSceneTime. The first visit always returns false.
    /// On visits 2, 6, 10 and so on a 1 to 100 roll picks the order: below 40 tries 1 first, 40 to
    /// 69 tries 2 first, 70 and up tries 3 first; e.g. a roll of 55 passes (2, 1, 3). The result of
    /// TryToshowAds is returned on those visits and false on all others.
    /// </summary>
    private bool CheckShowInterstitalAds()
    {
        Constants.goToMainMenuSceneTime++;

        if (Constants.goToMainMenuSceneTime <= 1)
        {
            return false;
        }
        if (Constants.goToMainMenuSceneTime % 4 == 2)
        {
            int randomAdsInterstitals = UnityEngine.Random.Range(1, 101);
            if (randomAdsInterstitals < 40)
            {
                return TryToshowAds(1, 2, 3);
            }
            else if (randomAdsInterstitals < 70)
            {
                return TryToshowAds(2, 1, 3);
            }
            else
            {
                return TryToshowAds(3, 1, 2);
            }
        }
        else
        {
            return false;
        }
    }

    private bool TryToshowAds(int firstChoice, int secondChoice, int thirdChoice)
    {
        return true;
    }

    /// <summary>
    /// Counts achievements 1 to 13 that are ready: progress in 0-based slot i - 1 equals the
    /// requirement from LoadJsonAchievement, and the claim preference for number i is 1. The total
    /// goes to Constants.countNotifiAchievement and is shown as a badge, e.g. two ready
    /// achievements show 2; zero hides the badge.
    /// </summary>
    public void CheckNotifiAchievement()
    {
        Constants.countNotifiAchievement = 0;
        for (int i = 1; i <= 13; i++)
        {
            if (Constants.GetAchievementProcess(i - 1) == LoadJsonAchievement.instance.archiement.archiement[i - 1].require
                && PlayerPrefs.GetInt("claim" + i) == 1)
            {
                Constants.countNotifiAchievement++;
            }
        }

        if (Constants.countNotifiAchievement >= 1)
        {
            indexNotification.gameObject.SetActive(true);
            indexNotification.text = Constants.countNotifiAchievement.ToString();
        }
        else
        {
            indexNotification.gameObject.SetActive(false);
        }
    }

    void ShowSetting()
    {
        if (!isClick)
        {
            panelSetting.SetActive(true);
        }
    }

    public void ClickMoreGame()
    {
        SdkManager.Instance.MoreGamesManager.ShowMoreGames();
    }

    void LoadMoreGame()
    {
        SdkManager.Instance.MoreGamesManager.LoadMoreGames(0, 0, false);
    }

    /// <summary>
    /// Opens only while the level offer panel is closed, then lets the level 3 tutorial re-check
    /// its step.
    /// </summary>
    void ShowInfo()
    {
        if (!SocialController.instance.uiLevelOffer.panelLeveOffer.activeInHierarchy)
        {
            panelInfo.SetActive(true);
            TutorialController.instance.CheckTutorialLevel3();
        }
    }

    /// <summary>
    /// Acts as a toggle: a closed wheel is opened with the main, last and shop views hidden; an
    /// open one is cancelled through SpinWheel.
    /// </summary>
    void ShowSpinWheel()
    {
        if (!spinWheelObject.activeInHierarchy)
        {
            isShowSpin = true;
            luckyWheel.SetActive(true);
            itemShop.gameObject.SetActive(false);
            panelTurn.SetActive(true);
            showCanvas.SetActive(false);
            LastCanvas.SetActive(false);
            spinWheelObject.SetActive(true);
        }
        else
        {
            SpinWheel.instance.SpinCancel();
        }

    }

    void ClickMarket()
    {
        marketPanel.SetActive(true);
    }

    void ClickDailyOffer()
    {
        if (!isClick)
        {
            PopupOfferController.instance.ShowOffer();
        }

    }

    void ShowAchievement()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        
    }
    /// <summary>
    /// Sign-in is started at most once through PlayGameServiceManager's isAuthenticate flag, which
    /// is set before the callback so repeated taps do not start another; the board opens only on
    /// success.
    /// </summary>
    void ShowLeaderboards()
    {
        if (!isClick)
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
                if (!Singleton<PlayGameServiceManager>.Instance.isAuthenticate)
                {
                    Singleton<PlayGameServiceManager>.Instance.isAuthenticate = true;
                    Social.localUser.Authenticate((bool isSuccess) =>
                    {
                        if (isSuccess)
                        {
                            Social.ShowLeaderboardUI();
                        }
                    });
                }
            }
        }
        
    }

    void HackGold()
    {
    }

    void HackLevelFull()
    {
    }

    /// <summary>
    /// Full redraw of the selected plane: lock widgets, index panel, enabled spine animators and
    /// name and card text. NamePlane is turned off and on around the update, so components on it
    /// get a fresh OnEnable after the text changes.
    /// </summary>
    public void CheckActive()
    {
        isWatchVideo = false;
        CheckLockPlane(Constants.currentPlane.Value);
        IndexPlane.instance.SetInfoIndex();
        NamePlane.SetActive(false);
        CheckSpaceShip(Constants.currentPlane);
        CheckItemContent();
        NamePlane.SetActive(true);
    }

    /// <summary>
    /// index is the 1-based plane number: all 12 animators of each set are disabled and only slot
    /// index - 1 enabled, e.g. plane 3 enables slot 2. Values of 0 or above 12 fall outside the
    /// arrays.
    /// </summary>
    private void CheckSpaceShip(int index)
    {
        for (int i = 0; i < 12; i++)
        {
            skeletonMain[i].enabled = false;
            skeletonSP1[i].enabled = false;
            skeletonSP2[i].enabled = false;
        }

        skeletonMain[index - 1].enabled = true;
        skeletonSP1[index - 1].enabled = true;
        skeletonSP2[index - 1].enabled = true;

    }

    /// <summary>
    /// Opens the item shop full screen with the energy tab on top; isShopClick tells Back2Click how
    /// to leave it.
    /// </summary>
    public void ItemClick()
    {
        isShopClick = true;
        LastCanvas.SetActive(false);
        showCanvas.SetActive(false);
        LastUpgradeCanvas.SetActive(false);
        itemCanvas.SetActive(true);
        itemShop.gameObject.SetActive(false);

        Constants.TypeTabTop = RewardedAdsType.ENERGY;
    }

    /// <summary>
    /// Fills the recommend popup for the chosen reward type and opens it, but not while the spin
    /// wheel is shown. For energy the crystal price follows the NumberBuyEnergy count: 0 to 1
    /// purchases cost 10, 2 to 5 cost 20, 6 to 9 cost 40, 10 or more cost 60. BuyEnergy and
    /// CheckStageImageButton repeat these tiers, so all three must stay identical.
    /// </summary>
    void ShowRecommend(RewardedAdsType type)
    {
        if (!isShowSpin)
        {
            switch (type)
            {
                case RewardedAdsType.GOLD:
                    Constants.TypeTabTop = type;
                    txtContentInvite.text = "Receive 500 gold";

                    txtContentVideo.text = "Receive gold";

                    iconEnergy.SetActive(false);
                    break;
                case RewardedAdsType.CRYSTAL:
                    Constants.TypeTabTop = type;
                    txtContentInvite.text = "Receive 5 crystals";

                    txtContentVideo.text = "Receive crystals";

                    iconEnergy.SetActive(false);
                    break;
                case RewardedAdsType.ENERGY:
                    Constants.TypeTabTop = type;
                    int numberEnergy = PlayerPrefs.GetInt("NumberBuyEnergy");
                    if (numberEnergy < 2)
                    {
                        txtPriceEnergy.text = "10";
                    }
                    else if (numberEnergy < 6)
                    {
                        txtPriceEnergy.text = "20";
                    }
                    else if (numberEnergy < 10)
                    {
                        txtPriceEnergy.text = "40";
                    }
                    else
                    {
                        txtPriceEnergy.text = "60";
                    }
                    break;
            }

            popupRecommend.SetActive(true);
        }
    }

    public void ClickBox()
    {
        // While the box tutorial runs, opening the box also lets it advance.
        if (TutorialController.instance.isTutorialBox)
        {
            TutorialController.instance.CheckTutorialOpenBox();
        }
        boxPanel.SetActive(true);
    }
    /// <summary>
    /// Starts an endless run from level 10 with the current plane. It needs lock flag 1 at
    /// currentPlane - 1 and the level offer panel closed; the energy test passes for any value of
    /// zero or more. Stats come from the plane's upgrade level, the quest file name is built from
    /// the start level as QuestLevel10, and the Loading scene then opens GamePlay.
    /// </summary>
    void trialClick()
    {
        Constants.isplayonline.Value = 0;

        if (Constants.GetLockPlane(Constants.currentPlane - 1) == 1)
        {
            if (!SocialController.instance.uiLevelOffer.panelLeveOffer.activeInHierarchy)
            {

                if (Constants.energyToPlay >= 0)
                {
                    UpdateText();
                    Constants.SaveEnergy();
                    Constants.isEnless.Value = 1;
                    Constants.isplayonline.Value = 0;

                    int level = Constants.GetLevelPlane(Constants.currentPlane - 1);
                    Constants.attackPlane.Value = LoadJsonUpgrade.instance.GetAttackPlaneByLevel(level);
                    Constants.defendPlane.Value = LoadJsonUpgrade.instance.GetDefendPlaneByLevel(level);
                    Constants.energyPlane.Value = LoadJsonUpgrade.instance.GetEnergyPlaneByLevel(level);

                    int levelStart = 10;

                    Constants.currentLevel.Value = levelStart;

                    // The level to retry after a loss starts as the trial start level.
                    Constants.levelLose = Constants.currentLevel;

                    LoadJsonQuest.instance.LoadJsonDataQuest("QuestLevel" + levelStart.ToString());

                    LoadingScreen.SCENE = "GamePlay";
                    SceneManager.LoadScene("Loading");
                }
                else
                {
                    DialogSocial.instance.ShowDialog("没有足够的能量！");
                }
            }
        }
        else
        {
            DialogSocial.instance.ShowDialog("解锁飞机进行游戏！");
        }
    }

    /// <summary>
    /// Normal offline play: endless and online flags are cleared, and the plane's stats for its
    /// upgrade level are copied into Constants before leaving for level selection. Ignored while
    /// the level offer panel is open.
    /// </summary>
    void FightClick()
    {
        Constants.isEnless.Value = 0;
        Constants.isplayonline.Value = 0;

        if (!SocialController.instance.uiLevelOffer.panelLeveOffer.activeInHierarchy)
        {
            // A running level 3 or level 4 tutorial gets a chance to advance before the scene
            // changes.
            if (TutorialController.instance.isTutorialLevel3 || TutorialController.instance.isTutorialLevel4)
            {
                TutorialController.instance.CheckTutorialLevel3();
                TutorialController.instance.CheckTutorialLevel4();
            }

            int level = Constants.GetLevelPlane(Constants.currentPlane - 1);
            Constants.attackPlane.Value = LoadJsonUpgrade.instance.GetAttackPlaneByLevel(level);
            Constants.defendPlane.Value = LoadJsonUpgrade.instance.GetDefendPlaneByLevel(level);
            Constants.energyPlane.Value = LoadJsonUpgrade.instance.GetEnergyPlaneByLevel(level);
            isBackClick = true;
            LoadingScreen.SCENE = "SelectLevel";
            if (SceneFading.Instance != null)
            {
                SceneFading.Instance.LoadLevel("SelectLevel");
            }
            else
            {
                SceneManager.LoadScene("SelectLevel");
            }

            if (SceneFading.Instance != null)
            {
                SceneFading.Instance.LoadLevel("SelectLevel");
            }
            else
            {
                LoadingScreen.SCENE = "SelectLevel";
                SceneManager.LoadScene("Loading");
            }
        }
    }

    /// <summary>
    /// Unlocks the current plane for its gem price from cost_gems[currentPlane - 1]. Example: 500
    /// crystals against a price of 300 unlocks it and leaves 200; 250 crystals shows the not-enough
    /// dialog and changes nothing. The rank panel is refreshed only if it is open.
    /// </summary>
    public void BuyPlanegemsClick()
    {
        if (Constants.GetCrystal() >= LoadJsonUpgrade.instance.cost_gems[Constants.currentPlane - 1])
        {
            Constants.SetLockPlane(Constants.currentPlane - 1, 1);
            Constants.AddCrystal(-LoadJsonUpgrade.instance.cost_gems[Constants.currentPlane - 1]);
            Constants.SaveCrystal();
            UpdateText();
            CheckActive();
            DialogSocial.instance.ShowDialog("成功解锁航天器！");
            if (panelUpgradeRank.activeInHierarchy)
            {
                UpgradeRankController.instance.SetInfo();
            }
        }
        else
        {
            DialogSocial.instance.ShowDialog("没有足够的水晶解锁！");
        }

    }

    /// <summary>
    /// Unlocks the current plane. Planes marked iap act only for plane 11, which is unlocked here
    /// with its card count set to 0. Other planes need at least the card requirement for their
    /// current rank, and the surplus stays with the plane: 70 cards against 50 required leaves 20.
    /// </summary>
    public void BuyPlaneClick()
    {
        if (LoadJsonUpgrade.instance.detail[Constants.currentPlane - 1] == "iap")
        {
            if (Constants.currentPlane == 11)
            {
                Constants.SetLockPlane(Constants.currentPlane - 1, 1);
                int cardRemain = 0;
                Constants.SetCardCollectPlane(Constants.currentPlane - 1, cardRemain);
                CheckActive();
                DialogSocial.instance.ShowDialog("成功解锁航天器！");
                if (panelUpgradeRank.activeInHierarchy)
                {
                    UpgradeRankController.instance.SetInfo();
                }
            }

        }
        else
        {
            if (Constants.GetCardCollectPlane(Constants.currentPlane - 1) >= LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1)))
            {

                Constants.SetLockPlane(Constants.currentPlane - 1, 1);
                int cardRemain = Constants.GetCardCollectPlane(Constants.currentPlane - 1) - LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1));
                Constants.SetCardCollectPlane(Constants.currentPlane - 1, cardRemain);
                CheckActive();
                DialogSocial.instance.ShowDialog("成功解锁航天器！");
                if (panelUpgradeRank.activeInHierarchy)
                {
                    UpgradeRankController.instance.SetInfo();
                }
            }
            else
            {
                DialogSocial.instance.ShowDialog("没有足够的卡解锁！");
            }
        }
    }

    public void CaptureScreen()
    {
        if (!isClick)
        {
            // Only sets the share flag; Back2Click clears it when the screenshot share panel is
            // closed.
            Constants.isShareFromCaptureScreenShot = true;
        }
    }

    /// <summary>
    /// Confirms a purchase: the plane is unlocked first, then cost[currentPlane - 1] is taken from
    /// gold or crystal according to detail; any other detail value takes no currency. Then the
    /// achievement chain advances one step per purchase: slot 7 at 0 saves 8, slot 7 at 1 with slot
    /// 8 at 0 saves 9, slot 8 at 1 with slot 9 at 0 saves 10.
    /// </summary>
    public void YesBuy()
    {

        Constants.SetLockPlane(Constants.currentPlane - 1, 1);
        popupBuyPlane.SetActive(false);
        Constants.GetStar();
        if (LoadJsonUpgrade.instance.detail[Constants.currentPlane - 1] == "gold")
        {
            Constants.AddCoin(-LoadJsonUpgrade.instance.cost[Constants.currentPlane - 1]);
            Constants.SaveCoin();
        }
        else if (LoadJsonUpgrade.instance.detail[Constants.currentPlane - 1] == "crystal")
        {
            Constants.AddCrystal(-LoadJsonUpgrade.instance.cost[Constants.currentPlane - 1]);
            Constants.SaveCrystal();
        }
        UpdateText();
        CheckLockPlane(Constants.currentPlane);
        DialogSocial.instance.ShowDialog("成功解锁宇宙飞船！");
        if (Constants.GetAchievementProcess(7) == 0)
        {
            Constants.SaveAchievement1(8);
        }
        else if (Constants.GetAchievementProcess(7) == 1 && Constants.GetAchievementProcess(8) == 0)
        {
            Constants.SaveAchievement1(9);
        }
        else if (Constants.GetAchievementProcess(8) == 1 && Constants.GetAchievementProcess(9) == 0)
        {
            Constants.SaveAchievement1(10);
        }
    }

    public void NoBuy()
    {
        popupBuyPlane.SetActive(false);
    }

    public void YesGoShop()
    {
        ItemClick();
        popupNotEnoughBuy.SetActive(false);
    }

    public void NoGoShop()
    {
        popupNotEnoughBuy.SetActive(false);
    }

    /// <summary>
    /// Only the btnEnable sprite allows unlocking. With that sprite plane 6 is left locked and no
    /// notice shows; the unlock popup closes in every case.
    /// </summary>
    public void UnlockClick()
    {
        if (imgUnlock.sprite == btnEnable)
        {
            if (Constants.currentPlane.Value != 6)
            {
                Constants.SetLockPlane(Constants.currentPlane - 1, 1);
                CheckLockPlane(Constants.currentPlane);
                popupNotiLock.SetActive(true);
                txtNotiLock.text = "UNLOCK SUCCESSFUL !";
                txtNotiLock.color = colorNotiLock1;
            }
        }
        else
        {
            popupNotiLock.SetActive(true);
            txtNotiLock.text = "UNLOCK UNSUCCESSFUL !";
            txtNotiLock.color = colorNotiLock2;
        }
        popupUnlockPlane.SetActive(false);
    }

    public void CloseNotiLock()
    {
        popupNotiLock.SetActive(false);
    }

    /// <summary>
    /// Restores the main menu layout: show, last and top canvases on, item and upgrade canvases
    /// off.
    /// </summary>
    void BackClick()
    {
        showCanvas.SetActive(true);
        itemCanvas.SetActive(false);
        LastCanvas.SetActive(true);
        LastUpgradeCanvas.SetActive(false);
        canvasTop.SetActive(true);
    }

    /// <summary>
    /// Two-press exit: the first press shows a toast and clears _isFirstExit; a press while it is
    /// false opens the exit dialog and re-arms the first-press state. Update resets the state after
    /// 5 seconds, so a second press 6 seconds later shows the toast again instead of the dialog.
    /// </summary>
    public  void ExitGames()
    {
        if(_isFirstExit)
		{

			YunBuAdManager.Instance.ShowToast("再按一次返回键离开游戏");
			_isFirstExit = false;
		}
		else{
			YunBuAdManager.Instance.ShowExit();
			_isFirstExit = true;
			_intervalExitTime = 0.0f;
		}
		// After a first press this adds the current frame's delta, starting the window that Update
		// continues.
		if (!_isFirstExit)
        {
            _intervalExitTime += Time.deltaTime;

            if (_intervalExitTime > 5f)
            {
                _isFirstExit = true;
                _intervalExitTime = 0f;
            }
        }
    }

    /// <summary>
    /// Single back handler for the menu. While the tutorial dark panel is up, presses are ignored
    /// unless step 3 of the level 3 tutorial is showing. Every accepted press plays the click
    /// sound.
    /// </summary>
    void Back2Click()
    {
        if (UITutorialController.instance.panelDark.activeInHierarchy
            && !UITutorialController.instance.stepTutorialLevel3[2].activeInHierarchy)
        {
            return;
        }
		audioSource.Play();

        // Exit is offered only when none of these panels, popups or flags is active; otherwise
        // exactly one branch below runs and closes the first open item in the listed order, so one
        // press closes one layer.
        if (!LastUpgradeCanvas.activeInHierarchy
            && !itemCanvas.activeInHierarchy && !archiementPanel.activeInHierarchy
            && !panelInfo.activeInHierarchy
            && !panelSetting.activeInHierarchy
            && !popupBuyPlane.activeInHierarchy
            && !popupNotEnoughBuy.activeInHierarchy
            && !SocialController.instance.panelLeaderBoard.activeInHierarchy
            && !panelOnlineGift.activeInHierarchy
            && !SocialController.instance.panelLoading.activeInHierarchy
            && !SocialController.instance.panelChoseShareFeed.activeInHierarchy
            && !panelQuestDaily.activeInHierarchy
            && !SocialController.instance.panelShareShootScreen.activeInHierarchy
            && !SocialController.instance.panelShareTwitter.activeInHierarchy
            && !SocialController.instance.panelInviteFriendsRandom.activeInHierarchy
            && !popupRecommend.activeInHierarchy
            && !UIListItem.instance.popupSuccess.activeInHierarchy
            && !UIListItem.instance.popupNotEnough.activeInHierarchy
            && !popupUnlockPlane.activeInHierarchy
            && !popupBuyPlane.activeInHierarchy
            && !popupNotEnoughBuy.activeInHierarchy
            && !popupNotiLock.activeInHierarchy
            && !spinWheelObject.activeInHierarchy
            && !isShowSpin
            && !popupSuccess10.activeInHierarchy
            && !panelUpgradeItem.activeInHierarchy
            && !popupGetPlane.activeInHierarchy
            && !popupConfirmSpin.activeInHierarchy
            && !panelSkipTime.activeInHierarchy
            && !SocialController.instance.panelEnoughRecommend.activeInHierarchy
            && !PopupManager.instance.popup.activeInHierarchy
            && !panelFirstIAP.activeInHierarchy
            && !panelBuyVip.activeInHierarchy
            && !SocialController.instance.popupReward.activeInHierarchy
            && !RateAppControl.instance.popup.activeInHierarchy
            && !newPlanePromotionPanel.activeInHierarchy
            && !isShowPopupItem
            && !dailyOfferPanel.activeInHierarchy
            && !SocialController.instance.panelEnoughRecommend.activeInHierarchy
            && !SocialController.instance.uiLevelOffer.panelLeveOffer.activeInHierarchy
            && !dailyRewardPanel.activeInHierarchy
            && !boxPanel.activeInHierarchy
            && !panelUpgradeRank.activeInHierarchy
            && !marketPanel.activeInHierarchy
        )
        {
            ExitGames();
            
        }
        else if (RateAppControl.instance.popup.activeInHierarchy)
        {
            RateAppControl.instance.popup.SetActive(false);
        }
        else if (newPlanePromotionPanel.activeInHierarchy)
        {
            newPlanePromotionPanel.SetActive(false);
        }
        else if (SocialController.instance.uiLevelOffer.panelLeveOffer.activeInHierarchy)
        {
            SocialController.instance.uiLevelOffer.CloseOffer();
        }
        else if (SocialController.instance.panelEnoughRecommend.activeInHierarchy)
        {
            SocialController.instance.panelEnoughRecommend.SetActive(false);
        }
        else if (panelFirstIAP.activeInHierarchy)
        {
            panelFirstIAP.SetActive(false);
        }
        else if (dailyOfferPanel.activeInHierarchy)
        {
            dailyOfferPanel.SetActive(false);
        }
        else if (marketPanel.activeInHierarchy)
        {
            marketPanel.SetActive(false);
        }
        else if (boxPanel.activeInHierarchy)
        {
            boxPanel.SetActive(false);
        }
        else if (panelUpgradeRank.activeInHierarchy)
        {
            panelUpgradeRank.SetActive(false);
        }
        else if (panelBuyVip.activeInHierarchy)
        {
            panelBuyVip.SetActive(false);
        }
        else if (UIListItem.instance.popupSuccess.activeInHierarchy)
        {
            UIListItem.instance.popupSuccess.SetActive(false);
        }
        else if (UIListItem.instance.popupNotEnough.activeInHierarchy)
        {
            UIListItem.instance.popupNotEnough.SetActive(false);
        }
        else if (popupUnlockPlane.activeInHierarchy)
        {
            popupUnlockPlane.SetActive(false);
        }
        else if (SocialController.instance.popupReward.activeInHierarchy)
        {
            SocialController.instance.popupReward.SetActive(false);
        }
        else if (PopupManager.instance.popup.activeInHierarchy)
        {
            PopupManager.instance.popup.SetActive(false);
        }
        else if (SocialController.instance.panelEnoughRecommend.activeInHierarchy)
        {
            popupUnlockPlane.SetActive(false);
        }
        else if (popupConfirmSpin.activeInHierarchy)
        {
            popupConfirmSpin.SetActive(false);
        }
        else if (panelSkipTime.activeInHierarchy)
        {
            panelSkipTime.SetActive(false);
        }
        else if (popupSuccess10.activeInHierarchy)
        {
            popupSuccess10.SetActive(false);
        }
        else if (popupNotiLock.activeInHierarchy)
        {
            popupNotiLock.SetActive(false);
        }
        else if (popupBuyPlane.activeInHierarchy)
        {
            popupBuyPlane.SetActive(false);
        }
        else if (popupNotEnoughBuy.activeInHierarchy)
        {
            popupNotEnoughBuy.SetActive(false);
        }
        else if (popupGetPlane.activeInHierarchy)
        {
            popupGetPlane.SetActive(false);
        }
        else if (panelUpgradeItem.activeInHierarchy)
        {
            // The upgrade item panel stays open while UIUpgradeItem reports an action in progress
            // through its isClick flag.
            if (UIUpgradeItem.instance != null && !UIUpgradeItem.instance.isClick)
            {
                panelUpgradeItem.SetActive(false);
            }
        }
        else if (!isShopClick && isShowPopupItem)
        {
            SetDefaultPanelGoldAndCrytal();
        }
        else if (archiementPanel.activeInHierarchy)
        {
            archiementPanel.SetActive(false);
        }
        else if (panelQuestDaily.activeInHierarchy)
        {
            // A showing mission reward is hidden and DailyMission finishes the claim before the
            // quest panel closes.
            if (DailyMission.instance.missionReward.activeInHierarchy)
            {
                rewardPanelDaily.SetActive(false);
                DailyMission.instance.ClosePanelAfterReceived();
            }
            panelQuestDaily.SetActive(false);
        }
        else if (panelSetting.activeInHierarchy)
        {
            panelSetting.SetActive(false);
        }
        else if (popupRecommend.activeInHierarchy)
        {
            popupRecommend.SetActive(false);
        }
        else if (SocialController.instance.panelInviteFriendsRandom.activeInHierarchy)
        {
        }
        else if (SocialController.instance.panelLoading.activeInHierarchy)
        {
            SocialController.instance.panelLoading.SetActive(false);
        }
        else if (SocialController.instance.panelChoseShareFeed.activeInHierarchy)
        {
            SocialController.instance.panelChoseShareFeed.SetActive(false);
        }
        else if (SocialController.instance.panelLeaderBoard.activeInHierarchy)
        {
            SocialController.instance.panelLeaderBoard.SetActive(false);
        }
        else if (SocialController.instance.panelShareShootScreen.activeInHierarchy)
        {
            // Clears the share flag set by CaptureScreen along with closing its panel.
            Constants.isShareFromCaptureScreenShot = false;
            SocialController.instance.panelShareShootScreen.SetActive(false);
        }
        else if (SocialController.instance.panelShareTwitter.activeInHierarchy)
        {
            SocialController.instance.panelShareTwitter.SetActive(false);
        }
        else if (popupBuyPlane.activeInHierarchy)
        {
            popupBuyPlane.SetActive(false);
        }
        else if (popupNotEnoughBuy.activeInHierarchy)
        {
            popupNotEnoughBuy.SetActive(false);
        }
        else if (panelInfo.activeInHierarchy)
        {
            panelInfo.SetActive(false);
        }
        else if (panelOnlineGift.activeInHierarchy)
        {
            panelOnlineGift.SetActive(false);
        }
        else if (LastUpgradeCanvas.activeInHierarchy)
        {
            spinWheel.gameObject.SetActive(true);
            TutorialController.instance.CheckTutorialLevel4();
            LastUpgradeCanvas.SetActive(false);
            showCanvas.SetActive(true);
            LastCanvas.SetActive(true);
            itemShop.gameObject.SetActive(true);
            isUpgradeOpen = false;
        }
        else if (spinWheelObject.activeInHierarchy && !isClick)
        {
            panelTurn.SetActive(false);
            spinWheelObject.SetActive(false);
            LastCanvas.SetActive(true);
            showCanvas.SetActive(true);
            luckyWheel.SetActive(false);
            itemShop.gameObject.SetActive(true);
            isShowSpin = false;
        }
        else if (UIItemControl.instance.listCombo.activeInHierarchy)
        {
            UIItemControl.instance.CloseCombo();
        }
        else if (UIItemControl.instance.listItem.activeInHierarchy)
        {
            UIItemControl.instance.CloseItem();
        }
        else if (isShopClick && itemCanvas.activeInHierarchy)
        {

            if (!isUpgradeOpen)
            {
                showCanvas.SetActive(true);
                LastCanvas.SetActive(true);
                spinWheel.gameObject.SetActive(true);
                itemShop.gameObject.SetActive(true);
                itemCanvas.SetActive(false);
                isShopClick = false;
                CheckLockPlane(Constants.currentPlane);
                // When PopupManager hid the info canvas for the upgrade item, it is shown again
                // and the flag cleared.
                if (PopupManager.instance.isHideUpgradeItem)
                {
                    canvasInfo.SetActive(true);
                    PopupManager.instance.isHideUpgradeItem = false;
                }
            }
            else
            {
                itemCanvas.SetActive(false);
                isShopClick = false;
                LastUpgradeCanvas.SetActive(true);
                UIUpgradeControl.instance.SetAnimationMain();
            }
        }
    }

    void BackArchiement()
    {
        archiementPanel.SetActive(false);
        fx.SetActive(true);
        LastCanvas.SetActive(true);
    }

    /// <summary>
    /// Opens the upgrade canvas when the current plane is unlocked or is plane 1, and the level
    /// offer panel is closed. Only one plane may be upgrading: an empty GetNamePlaneUpgrade or one
    /// equal to the shown name opens the canvas; any other name is reported in a dialog instead.
    /// </summary>
    void UpgradeClick()
    {
        if (!SocialController.instance.uiLevelOffer.panelLeveOffer.activeInHierarchy)
        {
            if (Constants.GetLockPlane(Constants.currentPlane - 1) == 1 || Constants.currentPlane.Value == 1)
            {
                if (Constants.GetNamePlaneUpgrade() == string.Empty || Constants.GetNamePlaneUpgrade() == txtNamePlane.text)
                {
                    LastUpgradeCanvas.SetActive(true);
                    itemCanvas.SetActive(false);
                    showCanvas.SetActive(false);
                    LastCanvas.SetActive(false);
                    UIUpgradeControl.instance.SetAnimationMain();
                    IndexPlaneUpdate.instance.SetInfoIndex();
                    itemShop.gameObject.SetActive(false);
                    isUpgradeOpen = true;
                    if (TutorialController.instance.isTutorialLevel4)
                    {
                        TutorialController.instance.CheckTutorialLevel4();
                    }
                }
                else if (Constants.GetNamePlaneUpgrade() != string.Empty && Constants.GetNamePlaneUpgrade() != txtNamePlane.text)
                {
                    DialogSocial.instance.ShowDialog("请稍后 '" + Constants.GetNamePlaneUpgrade() + "' 升级!");
                }
            }
        }

    }

    /// <summary>
    /// Writes the name-and-level label, the rank badge and the card progress for the current plane.
    /// A locked plane compares its cards with the requirement of its current rank, an unlocked one
    /// with the next rank, and at rank 4 or above the card panel is hidden. Counts short of the
    /// requirement get a red rich-text tag, e.g. 30 of 50 renders
    /// &lt;color=red&gt;30&lt;/color&gt;/50.
    /// </summary>
    public void CheckItemContent()
    {
        Constants.isShowAnim = true;
        txtNamePlane.text = String.Format("{0} 等级.{1}", LoadJsonUpgrade.instance.namePlane[Constants.currentPlane.Value - 1], Constants.GetLevelPlane(Constants.currentPlane - 1));
        DisableListRank();
        if (Constants.GetLockPlane(Constants.currentPlane - 1) == 0)
        {
            txtTier.text = "锁定";
            if (Constants.GetCardCollectPlane(Constants.currentPlane - 1) >= LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1)))
            {
                txtCardRequire.text = String.Format("{0}/{1}", Constants.GetCardCollectPlane(Constants.currentPlane - 1), LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1)));
            }
            else
            {
                txtCardRequire.text = String.Format("<color=red>{0}</color>/{1}", Constants.GetCardCollectPlane(Constants.currentPlane - 1), LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1)));
            }
        }
        else
        {
            // listRank is indexed by the stored rank, so it needs an entry for every rank value a
            // plane can have.
            listRank[Constants.GetLevelRankPlane(Constants.currentPlane - 1)].SetActive(true);
            if (Constants.GetLevelRankPlane(Constants.currentPlane - 1) < 4)
            {
                txtTier.text = "下一等级";
                if (Constants.GetCardCollectPlane(Constants.currentPlane - 1) >= LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1) + 1))
                {
                    txtCardRequire.text = String.Format("{0}/{1}", Constants.GetCardCollectPlane(Constants.currentPlane - 1), LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1) + 1));
                }
                else
                {
                    txtCardRequire.text = String.Format("<color=red>{0}</color>/{1}", Constants.GetCardCollectPlane(Constants.currentPlane - 1), LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLevelRankPlane(Constants.currentPlane - 1) + 1));
                }
            }
            else
            {
                cardRequire.SetActive(false);
            }
        }

        // listSpriteCard needs one sprite per plane, read at the 0-based plane index.
        imgCard.sprite = listSpriteCard[Constants.currentPlane - 1];
    }

    void DisableListRank()
    {
        for (int i = 0; i < listRank.Count; i++)
        {
            if (listRank[i].activeInHierarchy)
            {
                listRank[i].SetActive(false);
            }
        }
    }


    void Update()
    {
        // The second back press counts only within 5 seconds of the first.
        if (!_isFirstExit && (_intervalExitTime += Time.deltaTime) > 5f)
        {
            _isFirstExit = true;
            _intervalExitTime = 0f;
        }
    }

    /// <summary>
    /// Shows gold, crystal and energy read from storage. At 100 energy or more the refill countdown
    /// is hidden; showing it again is left to UpdateTxtCounter.
    /// </summary>
    public void UpdateText()
    {
        txtCoin.text = Constants.GetGold().ToString();
        txtCrystal.text = Constants.GetCrystal().ToString();
        txtEnergy.text = Constants.GetEnergy().ToString();
        if (Constants.GetEnergy() >= 100)
        {
            txtCounter.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// countSpin 0 hides the spin badge; -1 still shows the badge with 1; any other value is shown
    /// as it is.
    /// </summary>
    public void UpdateTextSpin()
    {
        if (Constants.countSpin == 0)
        {
            iconTimeSpin.SetActive(false);
        }
        else
        {
            iconTimeSpin.SetActive(true);
            if (Constants.countSpin == -1)
            {
                txtIndexSpin.text = "1";
            }
            else
            {
                txtIndexSpin.text = Constants.countSpin.ToString();
            }
        }
    }

    /// <summary>
    /// time is the remaining refill time in seconds, shown as mm:ss while cached energy is below
    /// 100: 125 gives 2 minutes and 5 seconds, 02:05. Minutes are not capped, so 6000 seconds shows
    /// 100:00. At 100 or more the counter is hidden and time is ignored.
    /// </summary>
    public void UpdateTxtCounter(int time)
    {
        if (Constants.energyToPlay.Value < 100)
        {
            txtCounter.gameObject.SetActive(true);
            minute = time / 60;
            second = time - minute * 60;

            txtCounter.text = String.Format("{0:00}:{1:00}", minute, second);
        }
        else if (Constants.energyToPlay.Value >= 100)
        {
            txtCounter.gameObject.SetActive(false);
        }
    }

    public void ClosePopupUnlock()
    {
        popupUnlockPlane.SetActive(false);
    }

    public void YesClick()
    {

        // The x2-coin timer and the current time in ticks are both written before
        // Application.Quit.
        Constants.SetTimeX2Coin(Constants.currentTimeX2Coin);
        PlayerPrefs.SetString("TimeSaveX2Coin", DateTime.Now.Ticks.ToString());
        quitPanel.SetActive(false);
        Application.Quit();
    }

    public void NoClick()
    {
        quitPanel.SetActive(false);
    }

    public void ongiftcodeclick()
    {
        panelGiftCode.gameObject.SetActive(true);
    }

    public void RestorePurchase()
    {
    }

    /// <summary>
    /// Shows the loading panel before asking DataManager to load, so the player sees progress while
    /// the data arrives.
    /// </summary>
    private void LoadSaved()
    {
        popupLoadSaved.SetActive(false);
        SocialController.instance.OpenPanelLoading();
        Singleton<DataManager>.Instance.LoadData();
    }

    private void CancelLoad()
    {
        popupLoadSaved.SetActive(false);
    }

    /// <summary>
    /// Shows the load popup only on success with at least one saved game; success with none does
    /// nothing, and any failure only logs.
    /// </summary>
    public void GetAllSaveGameCallback(SavedGameRequestStatus status, List<ISavedGameMetadata> listSaved)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            if (listSaved != null && listSaved.Count != 0)
            {
                popupLoadSaved.SetActive(true);
                //Show popup load saved game
            }
        }
        else
        {
            Debug.Log("No one data saved");
        }
    }

    /// <summary>
    /// Opens the Play Games saved-game picker listing at most 5 saves, with no create button and
    /// deletion allowed; the choice arrives in OnSavedGameSelected.
    /// </summary>
    public void ShowSaveGame()
    {
        uint maxNumSavedGamesToShow = 5;
        bool allowAddBtn = false;
        bool allowDelete = true;

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ShowSelectSavedGameUI("Select saved game",
            maxNumSavedGamesToShow,
            allowAddBtn,
            allowDelete,
            OnSavedGameSelected);
    }

    /// <summary>
    /// Only an actual selection starts a load; the selected metadata in game is not used here.
    /// </summary>
    public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
        if (status == SelectUIStatus.SavedGameSelected)
        {
            Singleton<PlayGameServiceManager>.Instance.LoadGame(LoadGameCallback);
        }
    }

    /// <summary>
    /// After a successful load storage holds new values, so the cached counters are reseeded from
    /// it before the text and plane views redraw; SetData runs the same steps.
    /// </summary>
    private void LoadGameCallback(SavedGameRequestStatus status)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            SocialController.instance.ClosePanelLoading();
            UIListItem.instance.popupSuccess.SetActive(true);
            UIListItem.instance.txtSuccessContent.text = "LOAD DATA GAME SUCCESSFUL !";
            Constants.totalRocketClick.Value = Constants.GetRocket();
            Constants.totalSupportClick.Value = Constants.GetSupport();
            Constants.totalShieldClick.Value = Constants.GetShield();
            Constants.lastCoin.Value = Constants.GetGold();
            Constants.lastCrystal.Value = Constants.GetCrystal();
            Constants.energyToPlay.Value = Constants.GetEnergy();
            UpdateText();
            UpdateTxtCounter(0);
            CheckActive();
        }
    }


    /// <summary>
    /// Hides the upgrade explosion 3 seconds after a caller starts this coroutine.
    /// </summary>
    public IEnumerator WaitHideEff()
    {
        yield return new WaitForSeconds(3.0f);
        upgradeExplosion.SetActive(false);
    }


    public void ClickUpRank()
    {
        panelUpgradeRank.SetActive(true);
    }

    /// <summary>
    /// Opens the gold list unless the wheel is shown. The rewarded-ad button is disabled first when
    /// FIRhelper's gift count is used up or no gift_gold video is ready, and this check runs even
    /// while the wheel blocks the list. If a list is already out, the crystal list is sent back to
    /// idle so only one shows.
    /// </summary>
    void GoldClick()
    {
        if (FIRhelper.Instance.checkCountShowGiftRcvCrystal() <= 0 || !YunBuAdManager.Instance.HaveVideo("gift_gold"))
        {
            goldAdBtn.interactable = false;
            goldBlackIma.SetActive(true);
        }
        if (!isShowSpin)
        {
            animListGold.Play("ListItemShopMove");

            if (isShowPopupItem)
            {
                animListCrystal.Play("ListItemShopIdie");
            }
            Constants.TypeTabTop = RewardedAdsType.GOLD;
            isShowPopupItem = true;
            bgShop.SetActive(true);
            UIListItem.instance.CheckEnableButton();
        }
    }

    /// <summary>
    /// Opens the crystal list like CrystalClick but without touching the rewarded-ad button.
    /// </summary>
    public void showInappCrytal()
    {
        if (!isShowSpin)
        {
            animListCrystal.Play("ListItemShopMove");

            if (isShowPopupItem)
            {
                animListGold.Play("ListItemShopIdie");
            }
            Constants.TypeTabTop = RewardedAdsType.CRYSTAL;
            isShowPopupItem = true;
            bgShop.SetActive(true);
            UIListItem.instance.CheckEnableButton();
        }
    }

   
  
    /// <summary>
    /// Mirror of GoldClick for the crystal list, checking the gift_crystal video before opening.
    /// </summary>
    void CrystalClick()
    {
        if (FIRhelper.Instance.checkCountShowGiftRcvCrystal() <= 0 || !YunBuAdManager.Instance.HaveVideo("gift_crystal")) {
            crystalAdBtn.interactable = false;
            crystalBlackIma.SetActive(true);
        }
        if (!isShowSpin)
        {
            animListCrystal.Play("ListItemShopMove");
            if (isShowPopupItem)
            {
                animListGold.Play("ListItemShopIdie");
            }
            Constants.TypeTabTop = RewardedAdsType.CRYSTAL;
            isShowPopupItem = true;
            bgShop.SetActive(true);
            UIListItem.instance.CheckEnableButton();
        }
    }

    /// <summary>
    /// During the level 4 tutorial a close only advances the tutorial and leaves the list open.
    /// </summary>
    void CloseGoldClick()
    {
        if (TutorialController.instance.isTutorialLevel4)
        {
            TutorialController.instance.CheckTutorialLevel4();
            return;
        }
        bgShop.SetActive(false);
        animListGold.Play("ListItemShopIdie");
        isShowPopupItem = false;
    }

    /// <summary>
    /// Same tutorial guard as CloseGoldClick, for the crystal list.
    /// </summary>
    void ColseCrystalClick()
    {
        if (TutorialController.instance.isTutorialLevel4)
        {
            TutorialController.instance.CheckTutorialLevel4();
            return;
        }
        bgShop.SetActive(false);
        animListCrystal.Play("ListItemShopIdie");
        isShowPopupItem = false;
    }

    /// <summary>
    /// Entry to online play for an unlocked plane while the level offer is closed. A player counts
    /// as logged in when the SDK player has a user id; otherwise a stored fb_id longer than 5
    /// characters is adopted as the user id, with fb_name and typeuser 1, and saved. Logged-in
    /// players go through logintoplay; others choose a login type in a dialog that leads to
    /// logintogetuser.
    /// </summary>
    void onClickOnline()
    {
        if (Constants.GetLockPlane(Constants.currentPlane - 1) == 1)
        {
            if (!SocialController.instance.uiLevelOffer.panelLeveOffer.activeInHierarchy)
            {
                bool islogin = false;
                if (ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.userid.Length > 0)
                {
                    islogin = true;
                }
                else
                {
                    string fid = PlayerPrefs.GetString("fb_id", string.Empty);
                    if (fid.Length > 5)
                    {
                        islogin = true;
                        ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.userid = fid;
                        ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.disname = PlayerPrefs.GetString("fb_name", string.Empty);
                        ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.typeuser = 1;
                        ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.savedata();
                    }
                }

                if (islogin)
                {
                    StartCoroutine(logintoplay());
                }
                else
                {
                    DialogNoticeControl.showChooseLogin(delegate (int type) {
                        logintogetuser(type);
                    });
                }
            }

        }
        else
        {
            DialogSocial.instance.ShowDialog("解锁飞机进行游戏！");
        }
    }

    /// <summary>
    /// Contains no yield, so it is an ordinary method returning the coroutine to run: loginmys when
    /// the player's islogin is 0, logingg otherwise; StartCoroutine then drives the returned one.
    /// </summary>
    IEnumerator logintoplay()
    {
        if (ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.islogin == 0)
        {
            return loginmys();
        }
        else
        {
            return logingg();
        }
    }

    /// <summary>
    /// Logs into the game server with a GET request. typeuser 1 maps to typelogin 0 and every other
    /// type to 1, and the display name is URL-escaped before it goes into the query. On success the
    /// reply JSON fills the SDK player, sets islogin to 1 and saves it.
    /// </summary>
    IEnumerator loginmys()
    {
        int typelogin;
        if (ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.typeuser == 1)
        {
            typelogin = 0;
        }
        else
        {
            typelogin = 1;
        }
        string uid = ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.userid;
        string dis = ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.disname;
        dis = UnityEngine.WWW.EscapeURL(dis);
        string url = string.Format("http://game-server.example:7982/galaxy/login?username={0}&displayname={1}&password=&typelogin={2}", uid, dis, typelogin);
        using (UnityEngine.WWW www = new UnityEngine.WWW(url))
        {
            yield return www;
            if (www.error == null)
            {
                string reply = www.text;

                LoginReModel login = JsonConvert.DeserializeObject<LoginReModel>(reply);
                ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.userid = login.username;
                ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.disname = login.displayname;
                ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.money = login.money;
                ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.win = login.win;
                ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.lose = login.lose;
                ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.level = login.lelvel;
                ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.islogin = 1;
                ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.savedata();
                // Server crystal and coin are added only when the local amount is exactly 0, so an
                // existing local balance is never raised by a login.
                if (Constants.GetCrystal() == 0)
                {
                    Constants.AddCrystal(login.crystal);
                    Constants.SaveCrystal();
                }
                if(Constants.GetGold() == 0) { 
                    Constants.AddCoin(login.coin);
                    Constants.SaveCoin();
                }
                StartCoroutine(OnlineManager.getInstance().updatePlayer());
                SceneManager.LoadScene("Online");
            }
            else
            {
                // Any request error shows the login-failed dialog and stays in the menu.
                DialogSocial.instance.ShowDialog("登录失败");
            }

        }
    }

    /// <summary>
    /// Requests a fixed address only to test connectivity; a response without an error moves on to
    /// the Online scene.
    /// </summary>
    IEnumerator logingg()
    {
        string url = "https://www.google.com";
        using (UnityEngine.WWW www = new UnityEngine.WWW(url))
        {
            yield return www;
            if (www.error == null)
            {
                StartCoroutine(OnlineManager.getInstance().updatePlayer());
                SceneManager.LoadScene("Online");
            }
            else
            {
                DialogSocial.instance.ShowDialog("登录失败");
            }

        }
    }
    /// <summary>
    /// type 0 logs in through SocialController.logingame and any other value through login4online;
    /// the callback passes the same type on as the player's typeuser.
    /// </summary>
    void logintogetuser(int type)
    {
        if (type == 0)
        {
            SocialController.instance.logingame(delegate (int status, string uid, string uname) {
                onlogintogetu(0, status, uid, uname);     
            });
        }
        else
        {
            SocialController.instance.login4online(delegate (int status, string uid, string uname) {
                onlogintogetu(1, status, uid, uname);
            });
        }

    }

    /// <summary>
    /// status 1 means success: the returned id and name are stored with typeuser set to type and
    /// saved, then logintoplay runs. Because loginmys maps typeuser 1 to typelogin 0, choosing type
    /// 1 here logs in with typelogin 0.
    /// </summary>
    void onlogintogetu(int type, int status, string uid, string uname)
    {
        if (status == 1)
        {
            ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.userid = uid;
            ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.disname = uname;
            ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.typeuser = type;
            ALLATRO.Sdk.Services.PlayerData.PlayerDataManager.Instance.mPlayer.savedata();
            StartCoroutine(logintoplay());
        }
        else
        {
            DialogSocial.instance.ShowDialog("登录失败");
        }
    }
    /// <summary>
    /// Hides the shop background and clears isShowPopupItem without playing the idle animations.
    /// </summary>
    void ColsevnClick()
    {
        bgShop.SetActive(false);
        isShowPopupItem = false;
    }

    /// <summary>
    /// Sends both lists back to idle together, so no list stays out when the background is hidden.
    /// </summary>
    private void SetDefaultPanelGoldAndCrytal()
    {
        animListGold.Play("ListItemShopIdie");
        animListCrystal.Play("ListItemShopIdie");
        isShowPopupItem = false;
        bgShop.SetActive(false);
    }

    public void ShowDailyBonus()
    {
        dailyRewardPanel.SetActive(true);
    }

    /// <summary>
    /// Buys 100 energy at the tiered crystal price; a purchase count of 3 falls in the 2 to 5 tier
    /// and costs 20.
    /// </summary>
    public void BuyEnergy()
    {
        int numberEnergy = PlayerPrefs.GetInt("NumberBuyEnergy");
        if (numberEnergy < 2)
        {
            CheckBuyEnergy(10);
        }
        else if (numberEnergy < 6)
        {
            CheckBuyEnergy(20);
        }
        else if (numberEnergy < 10)
        {
            CheckBuyEnergy(40);
        }
        else
        {
            CheckBuyEnergy(60);
        }
    }

    /// <summary>
    /// Compares with the cached crystal value rather than storage. On success the cached value is
    /// reduced before SaveCrystal, energy grows by 100 and the purchase count goes up by one, which
    /// can move the next price up a tier: the second purchase (count 1 to 2) raises the next price
    /// from 10 to 20. The popup text and button sprite are then redrawn for the new price. Too few
    /// crystals opens popupNotEnough and changes nothing.
    /// </summary>
    private void CheckBuyEnergy(int price)
    {
        if (Constants.lastCrystal.Value >= price)
        {
            Constants.lastCrystal.Value -= price;
            Constants.SaveCrystal();
            Constants.AddEnergy(100);
            Constants.SaveEnergy();
            DialogSocial.instance.ShowDialog("100能量接收成功！");
            int numberEnergy = PlayerPrefs.GetInt("NumberBuyEnergy");
            numberEnergy += 1;
            PlayerPrefs.SetInt("NumberBuyEnergy", numberEnergy);
            UpdateText();
            ShowRecommend(RewardedAdsType.ENERGY);
            CheckStageImageButton();
        }
        else
        {
            popupNotEnough.SetActive(true);
        }
    }

    /// <summary>
    /// Data callback registered in Start. Status 0, or any status that still carries data,
    /// deserializes PlayerData, writes it to storage and redraws the menu. When nothing was
    /// deserialized only the LoadSaveGame preference is set; ReadData sets it as well on the data
    /// path.
    /// </summary>
    private void OnLoad(int statusCode, object data)
    {
        PlayerData playerData = null;
        if (statusCode == 0)
        {
            playerData = JsonConvert.DeserializeObject<PlayerData>(data.ToString());
            ReadData(playerData);
            SetData();
        }
        else
        {
            if (data != null)
            {
                playerData = JsonConvert.DeserializeObject<PlayerData>(data.ToString());
                ReadData(playerData);
                SetData();
            }
        }

        if (playerData != null)
        {
            Debug.Log("OnLoad: playerData=" + JsonConvert.SerializeObject(playerData));
        }
        else
        {
            PlayerPrefs.SetInt("LoadSaveGame", 1);
        }

    }

    private void OnSave(int statusCode)
    {
        Debug.Log("OnSave: Status Code=" + statusCode);
    }

    /// <summary>
    /// Shows the conflict popup and logs both versions deserialized as PlayerDataTest; the player's
    /// choice arrives through ResolveConflictDataLocal or ResolveConflictDataRemote.
    /// </summary>
    private void OnDataConflict(object localData, object remoteData)
    {
        Debug.Log("Data conflict");
        popUpConflict.SetActive(true);

        PlayerDataTest localMergedData = JsonConvert.DeserializeObject<PlayerDataTest>(localData.ToString());
        Debug.Log("Local: " + JsonConvert.SerializeObject(localMergedData));

        PlayerDataTest remoteMergedData = JsonConvert.DeserializeObject<PlayerDataTest>(remoteData.ToString());
        Debug.Log("Remote: " + JsonConvert.SerializeObject(remoteMergedData));
    }


    /// <summary>
    /// Copies a loaded save into storage. The LoadSaveGame preference is set before the null check,
    /// so even a null save marks loading as done. Currency goes through the cached Value fields and
    /// is then saved.
    /// </summary>
    private void ReadData(PlayerData saveData)
    {
        PlayerPrefs.SetInt("LoadSaveGame", 1);
        if (saveData == null)
        {
            return;
        }

        Constants.SetRocket(saveData.rocket);
        Constants.SetShield(saveData.shield);
        Constants.SetSupport(saveData.support);

        Constants.lastCoin.Value = saveData.gold;
        Constants.lastCrystal.Value = saveData.crystal;
        Constants.energyToPlay.Value = saveData.energy;

        Constants.SaveCoin();
        Constants.SaveCrystal();
        Constants.SaveEnergy();
        

        Constants.SetTotalHighScore(saveData.highScore);
        Constants.SetLevelCompleted(saveData.levelCompleted);

        Constants.SetLevelMissile(saveData.levelMissile);
        Constants.SetLevelSupport(saveData.levelSupport);
        Constants.SetLevelShield(saveData.levelShield);

        // The loop runs over lockPlane's length and reads levelPlane at the same index, so
        // levelPlane must be at least as long. Only non-zero lock flags are written, so a save
        // never locks a plane that is unlocked locally.
        for (int i = 0; i < saveData.lockPlane.Length; i++)
        {
            Constants.SetLevelPlane(i, saveData.levelPlane[i]);

            if (saveData.lockPlane[i] != 0)
            {
                Constants.SetLockPlane(i, saveData.lockPlane[i]);
            }
        }

        // Exactly 60 level scores and star counts are copied, so both arrays need at least 60
        // entries.
        for (int i = 0; i < 60; i++)
        {
            Constants.SetHighScore(i, saveData.levelScore[i]);
            Constants.SetLevelStar(i, saveData.starLevel[i]);
        }


    }

    /// <summary>
    /// Closes the loading panel, shows the success popup, reseeds the cached counters from storage
    /// and redraws, the same steps as LoadGameCallback.
    /// </summary>
    private void SetData()
    {
        SocialController.instance.ClosePanelLoading();
        UIListItem.instance.popupSuccess.SetActive(true);
        UIListItem.instance.txtSuccessContent.text = "LOAD DATA GAME SUCCESSFUL !";
        Constants.totalRocketClick.Value = Constants.GetRocket();
        Constants.totalSupportClick.Value = Constants.GetSupport();
        Constants.totalShieldClick.Value = Constants.GetShield();
        Constants.lastCoin.Value = Constants.GetGold();
        Constants.lastCrystal.Value = Constants.GetCrystal();
        Constants.energyToPlay.Value = Constants.GetEnergy();
        UpdateText();
        UpdateTxtCounter(0);
        CheckActive();
    }

    #region More Games Delegates

    private void OnMoreGamePanelClosed()
    {
        
    }

    private void OnMoreGamePanelOpening()
    {
        
    }

    /// <summary>
    /// Adds the reward to gold and redraws before saving.
    /// </summary>
    private void OnAdReward(int rewards)
    {
        Constants.AddCoin(rewards);
        UpdateText();
        Constants.SaveCoin();
    }

    #endregion

    
    /// <summary>
    /// Picks the same price tier as BuyEnergy for the current purchase count.
    /// </summary>
    private void CheckStageImageButton()
    {
        int numberEnergy = PlayerPrefs.GetInt("NumberBuyEnergy");
        if (numberEnergy < 2)
        {
            CheckStageEnergy(10);
        }
        else if (numberEnergy < 6)
        {
            CheckStageEnergy(20);
        }
        else if (numberEnergy < 10)
        {
            CheckStageEnergy(40);
        }
        else
        {
            CheckStageEnergy(60);
        }
    }

    /// <summary>
    /// Shows the enabled sprite when the cached crystals cover the price; e.g. 35 crystals against
    /// a price of 40 shows the disabled sprite.
    /// </summary>
    private void CheckStageEnergy(int price)
    {
        if (Constants.lastCrystal.Value >= price)
        {
            btnEnegry.sprite = enableBtnEnegry;
        }
        else
        {
            btnEnegry.sprite = disableBtnEnegry;
        }
    }

    /// <summary>
    /// Resolves in favour of local data, shows loading and hides the conflict popup; OpenLoadGame
    /// then offers the load popup after 3 seconds.
    /// </summary>
    public void ResolveConflictDataLocal()
    {
        SdkManager.Instance.PlayerDataManager.
                      ResolveConflict(DataId.LOCAL);
        SocialController.instance.OpenPanelLoading();
        popUpConflict.SetActive(false);
        StartCoroutine(OpenLoadGame());
    }

    /// <summary>
    /// Same flow as ResolveConflictDataLocal, keeping the remote data instead.
    /// </summary>
    public void ResolveConflictDataRemote()
    {
        SdkManager.Instance.PlayerDataManager.
                      ResolveConflict(DataId.REMOTE);

        SocialController.instance.OpenPanelLoading();
        popUpConflict.SetActive(false);
        StartCoroutine(OpenLoadGame());
    }

    /// <summary>
    /// Waits 3 seconds after a conflict is resolved before showing the load popup.
    /// </summary>
    private IEnumerator OpenLoadGame()
    {
        yield return new WaitForSeconds(3.0f);
        popupLoadSaved.SetActive(true);
    }

    public void rateApp(){
    
        // The Rated flag is stored before the store page opens.
        PlayerPrefs.SetInt("Rated",1);
    
        Application.OpenURL("market://details?id=com.example.spacegame");
}

    /// <summary>
    /// Opens the page through its app link when checkPackageAppIsPresent finds the app's package,
    /// otherwise in the browser.
    /// </summary>
    public void opendFanpage(){
		if(checkPackageAppIsPresent("com.facebook.katana")){
			Application.OpenURL("fb://page/100000000000001");
		}else{
			Application.OpenURL("https://www.facebook.com/ExampleGamePage");
		}
	}
	/// <summary>
	/// Asks Android's PackageManager for the installed package list through the Java bridge and
	/// compares each package name exactly with the argument, returning true on the first match and
	/// false when none match; the bridge classes exist only on Android players.
	/// </summary>
	public bool checkPackageAppIsPresent(string package) 
	{
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject apps = pm.Call<AndroidJavaObject>("getInstalledPackages", 0);
		int size = apps.Call<int>("size");
		for (int i = 0; i < size; i++) 
		{
			AndroidJavaObject app = apps.Call<AndroidJavaObject>("get", i);
			string pckg = app.Get<string>("packageName");
			if(pckg.CompareTo(package)==0)
			{
				return true;
			}
		}
		return false;
	}
}
