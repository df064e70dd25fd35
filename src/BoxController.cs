/*
 * Runs the box screen: boxes 0 and 1 can each be opened free once per cooldown and otherwise cost
 * crystals, and a choice panel grants a large fixed count of one picked card type. Opening a box
 * draws a card type by weight from that box's reward list and adds a random count to the saved
 * collection. Each box's free flag in Constants is 0 when free and 1 while cooling. A one-second
 * coroutine counts down, and on disable the remaining seconds and a timestamp go to PlayerPrefs,
 * so the next OnEnable can subtract the time spent closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class BoxController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awoken instance.
    /// </summary>
    public static BoxController instance;
    /// <summary>
    /// Shown in place of the cost label while box 0 can be opened for free; txtOpenRare does the
    /// same for box 1.
    /// </summary>
    public GameObject txtOpenCommon;
    public GameObject txtOpenRare;
    /// <summary>
    /// Indexed by box position in the loaded list. txtName and txtDescription need an entry for
    /// every box, while txtCost and txtTime are only used at 0 and 1.
    /// </summary>
    public List<Text> txtName;
    public List<Text> txtCost;
    public List<Text> txtDescription;
    public List<Text> txtTime;
    public Button btnGetCommon;
    public Button btnGetRare;
    public Button btnClose;
    public Button btnAccept;

    public Text txtNumberCard;
    public Text txtNameCard;
    public Image imgCard;
    /// <summary>
    /// Indexed by card type, the same index that ShowBoxReward draws and uses for names and saved
    /// counts.
    /// </summary>
    public List<Sprite> listSpriteCard;

    /// <summary>
    /// Highlight objects for the choice panel; ChooseItemMythical turns on only the chosen one.
    /// </summary>
    public List<GameObject> listMythical;

    public GameObject panelReward;
    public GameObject panelRewardSingle;
    public GameObject panelRewardList;

    public Text txtTitleReward;
    /// <summary>
    /// Crystal prices of boxes 0 and 1, read once in Awake from the loaded list.
    /// </summary>
    private int costCommon;
    private int costRare;
    /// <summary>
    /// Box definitions read from LoadJson in Awake; entries 0 and 1 supply the two timed boxes'
    /// costs and reload times.
    /// </summary>
    private List<BoxDetail> listBox;

    private float costMythical = 2.99f;
    /// <summary>
    /// Rebuilt on every draw: the card types with a nonzero weight and, at the same positions, the
    /// running weight totals.
    /// </summary>
    private List<int> listTypeCard;
    private List<int> listRateCard;

    /// <summary>
    /// Chosen card type for the choice panel; -1 means none, and ClickAccept refuses to close the
    /// list panel while it is -1.
    /// </summary>
    private int indexSelectMythical = -1;

    /// <summary>
    /// Cards added for the chosen type, so a saved count of 20 becomes 1020.
    /// </summary>
    private const int cardNumberMythical = 1000;

    /// <summary>
    /// Scratch hours, minutes and seconds shared by both countdowns; each coroutine fills and
    /// formats them with no yield in between, so the two countdowns do not mix their values.
    /// </summary>
    private int h, m, s;
    /// <summary>
    /// Remaining cooldown seconds for each box, decremented once per coroutine step and saved as an
    /// int on disable.
    /// </summary>
    private float timeCounterCommon, timeCounterRare;
    /// <summary>
    /// One cached one-second wait, reused by every countdown step.
    /// </summary>
    private WaitForSeconds timeWait;

    private void Awake()
    {
        instance = this;

        btnGetCommon.onClick.AddListener(() =>
        {
            ClickGetCommon();
        });

        btnGetRare.onClick.AddListener(() =>
        {
            ClickGetRare();
        });

        btnClose.onClick.AddListener(() =>
        {
            ClickClose();
        });

        btnAccept.onClick.AddListener(() =>
        {
            ClickAccept();
        });

        timeWait = new WaitForSeconds(1);
        // LoadJson must have loaded before this Awake, and the list needs at least two boxes for
        // the next two lines.
        listBox = LoadJson.instance.boxData.boxList;
        costCommon = listBox[0].cost;
        costRare = listBox[1].cost;

        for (int i = 0; i < listBox.Count; i++)
        {
            // Only the first two boxes have a cost label; every box gets a name and a description.
            if (i < 2)
            {
                txtCost[i].text = listBox[i].cost.ToString();
            }
            txtName[i].text = listBox[i].name;
            txtDescription[i].text = listBox[i].description;
        }
    }

    private void OnEnable()
    {
        // The menu's box button stays hidden while this screen is open and comes back in
        // OnDisable.
        MenuEventListener.instance.btnBox.SetActive(false);
        CheckActiveBuy();
        // Resumes any cooldown saved at the last close; a box that is still cooling restarts its
        // countdown from the time left.
        CheckActiveFree(0);
        CheckActiveFree(1);
    }

    private void OnDisable()
    {
        MenuEventListener.instance.btnBox.SetActive(true);
        // Saves the remaining cooldown and the time on close, so the countdown can continue
        // on the next open.
        SetTimeWhenCloseBox(0);
        SetTimeWhenCloseBox(1);
    }

    private void ClickClose()
    {
        // During the box tutorial, each button press also reports to the tutorial controller
        // before doing its own action.
        if (TutorialController.instance.isTutorialBox)
        {
            TutorialController.instance.CheckTutorialOpenBox();
        }
        // Refreshes the menu's item content before the screen is hidden; hiding it runs OnDisable,
        // which saves the cooldowns.
        MenuEventListener.instance.CheckItemContent();
        gameObject.SetActive(false);
    }

    public void ClickAccept()
    {
        // With the choice list open and nothing chosen, a dialog is shown and every panel stays
        // open.
        if (indexSelectMythical == -1 && panelRewardList.activeInHierarchy)
        {
            DialogSocial.instance.ShowDialog("请选择航天器卡！");
            return;
        }

        if (TutorialController.instance.isTutorialBox)
        {
            TutorialController.instance.CheckTutorialOpenBox();
        }

        // Every choice highlight is cleared whenever a reward is accepted.
        for (int i = 0; i < listMythical.Count; i++)
        {
            listMythical[i].SetActive(false);
        }

        if (panelRewardSingle.activeInHierarchy)
        {
            panelRewardSingle.SetActive(false);
        }

        // The grant happens only when the choice list was open, so accepting a normal box reward
        // just closes its panels.
        if (panelRewardList.activeInHierarchy)
        {
            int value = Constants.GetCardCollectPlane(indexSelectMythical) + cardNumberMythical;
            Constants.SetCardCollectPlane(indexSelectMythical, value);
            DialogSocial.instance.ShowDialog("接收航天器卡成功！");
            panelRewardList.SetActive(false);
            // Reset so that the next time the list opens, a choice is needed again.
            indexSelectMythical = -1;
        }

        panelReward.SetActive(false);
    }

    private void ClickGetCommon()
    {
        if (TutorialController.instance.isTutorialBox)
        {
            TutorialController.instance.CheckTutorialOpenBox();
        }

        // Free path. SetTime must run while the flag is still 0, so it loads the full reload time
        // and then sets the flag to 1; CheckActiveBuy then sees 1 and switches the label to the
        // cost.
        if (Constants.GetOpenCommonFree() == 0)
        {
            ShowBoxReward(0);
            SetTime(0);
            CheckActiveBuy();
        }
        else
        {
            // Paid path: no cooldown starts, and with too few crystals a dialog is shown and
            // nothing is drawn.
            if (Constants.GetCrystal() >= costCommon)
            {
                // Deducts the cost, saves the balance and refreshes the menu's text before
                // drawing.
                Constants.AddCrystal(-costCommon);
                Constants.SaveCrystal();
                MenuEventListener.instance.UpdateText();
                ShowBoxReward(0);
            }
            else
            {
                DialogSocial.instance.ShowDialog("水晶不够打开盒子！");
            }
        }
    }

    private void ClickGetRare()
    {
        if (TutorialController.instance.isTutorialBox)
        {
            TutorialController.instance.CheckTutorialOpenBox();
        }

        // Same flow as ClickGetCommon for box 1, using the rare flag, cost and countdown.
        if (Constants.GetOpenRareFree() == 0)
        {
            ShowBoxReward(1);
            SetTime(1);
            CheckActiveBuy();
        }
        else
        {
            if (Constants.GetCrystal() >= costRare)
            {
                Constants.AddCrystal(-costRare);
                Constants.SaveCrystal();
                MenuEventListener.instance.UpdateText();
                ShowBoxReward(1);
            }
            else
            {
                DialogSocial.instance.ShowDialog("水晶不够打开盒子！");
            }
        }
    }

    private void ClickGetMythical()
    {
        // Opens the choice list; ClickAccept then needs a card type picked through
        // ChooseItemMythical.
        panelReward.SetActive(true);
        panelRewardList.SetActive(true);
    }

    public void ChooseItemMythical(int index)
    {
        // index is a card type as used by Constants' collection counts, and also a position in
        // listMythical.
        indexSelectMythical = index;

        for (int i = 0; i < listMythical.Count; i++)
        {
            if (i == index)
            {
                listMythical[i].SetActive(true);
            }
            else if (listMythical[i].activeInHierarchy)
            {
                listMythical[i].SetActive(false);
            }
        }
    }

    private void ShowBoxReward(int typeBox)
    {
        // Draws a card for one box; rewardList needs at least 12 weights. Weights 50, 0, 30, 20
        // followed by zeros give types 0, 2 and 3 with totals 50, 80 and 100.
        listTypeCard = new List<int>();
        listRateCard = new List<int>();

        int rate = 0;

        // The loop bound limits card types to 0 through 11, matching the twelve switch cases.
        for (int i = 0; i < 12; i++)
        {
            // Zero-weight types are skipped, so they can never be drawn.
            if (LoadJson.instance.boxData.boxList[typeBox].rewardList[i] != 0)
            {
                listTypeCard.Add(i);
                rate += LoadJson.instance.boxData.boxList[typeBox].rewardList[i];
                listRateCard.Add(rate);
            }
        }

        int typeReward = 0;

        // The roll is an integer from 1 to 100 inclusive, and each bucket includes its upper
        // bound. With totals 50, 80 and 100, a roll of 1–50 picks the first type, 51–80 the second
        // and 81–100 the third, so each bucket covers as many values as its weight.
        // Any roll above the second-to-last total falls to the last type, so weights that add up
        // to less than 100 leave the excess to it.
        int rateRandom = Random.Range(1, 101);

        // There is one case per number of weighted types, and each checks the buckets in order.
        // With one type the roll is ignored, and with none the default case leaves type 0.
        switch (listTypeCard.Count)
        {
            case 1:
                typeReward = listTypeCard[0];
                break;
            case 2:
                // The >= 0 test always holds because the roll starts at 1, so only the upper bound
                // decides.
                if (rateRandom >= 0 && rateRandom <= listRateCard[0])
                {
                    typeReward = listTypeCard[0];
                }
                else
                {
                    typeReward = listTypeCard[1];
                }
                break;
            case 3:
                // With totals 50, 80 and 100, a roll of 80 fails the first test and passes the
                // second, giving listTypeCard[1], which is type 2 in the example above.
                if (rateRandom >= 0 && rateRandom <= listRateCard[0])
                {
                    typeReward = listTypeCard[0];
                }
                else if (rateRandom > listRateCard[0] && rateRandom <= listRateCard[1])
                {
                    typeReward = listTypeCard[1];
                }
                else
                {
                    typeReward = listTypeCard[2];
                }
                break;
            case 4:
                if (rateRandom >= 0 && rateRandom <= listRateCard[0])
                {
                    typeReward = listTypeCard[0];
                }
                else if (rateRandom > listRateCard[0] && rateRandom <= listRateCard[1])
                {
                    typeReward = listTypeCard[1];
                }
                else if (rateRandom > listRateCard[1] && rateRandom <= listRateCard[2])
                {
                    typeReward = listTypeCard[2];

                }
                else
                {
                    typeReward = listTypeCard[3];
                }
                break;
            case 5:
                if (rateRandom >= 0 && rateRandom <= listRateCard[0])
                {
                    typeReward = listTypeCard[0];
                }
                else if (rateRandom > listRateCard[0] && rateRandom <= listRateCard[1])
                {
                    typeReward = listTypeCard[1];
                }
                else if (rateRandom > listRateCard[1] && rateRandom <= listRateCard[2])
                {
                    typeReward = listTypeCard[2];
                }
                else if (rateRandom > listRateCard[2] && rateRandom <= listRateCard[3])
                {
                    typeReward = listTypeCard[3];
                }
                else
                {
                    typeReward = listTypeCard[4];
                }
                break;
            case 6:
                if (rateRandom >= 0 && rateRandom <= listRateCard[0])
                {
                    typeReward = listTypeCard[0];
                }
                else if (rateRandom > listRateCard[0] && rateRandom <= listRateCard[1])
                {
                    typeReward = listTypeCard[1];
                }
                else if (rateRandom > listRateCard[1] && rateRandom <= listRateCard[2])
                {
                    typeReward = listTypeCard[2];
                }
                else if (rateRandom > listRateCard[2] && rateRandom <= listRateCard[3])
                {
                    typeReward = listTypeCard[3];
                }
                else if (rateRandom > listRateCard[3] && rateRandom <= listRateCard[4])
                {
                    typeReward = listTypeCard[4];
                }
                else
                {
                    typeReward = listTypeCard[5];
                }
                break;
            case 7:
                if (rateRandom >= 0 && rateRandom <= listRateCard[0])
                {
                    typeReward = listTypeCard[0];
                }
                else if (rateRandom > listRateCard[0] && rateRandom <= listRateCard[1])
                {
                    typeReward = listTypeCard[1];
                }
                else if (rateRandom > listRateCard[1] && rateRandom <= listRateCard[2])
                {
                    typeReward = listTypeCard[2];
                }
                else if (rateRandom > listRateCard[2] && rateRandom <= listRateCard[3])
                {
                    typeReward = listTypeCard[3];
                }
                else if (rateRandom > listRateCard[3] && rateRandom <= listRateCard[4])
                {
                    typeReward = listTypeCard[4];
                }
                else if (rateRandom > listRateCard[4] && rateRandom <= listRateCard[5])
                {
                    typeReward = listTypeCard[5];
                }
                else
                {
                    typeReward = listTypeCard[6];
                }
                break;
            case 8:
                if (rateRandom >= 0 && rateRandom <= listRateCard[0])
                {
                    typeReward = listTypeCard[0];
                }
                else if (rateRandom > listRateCard[0] && rateRandom <= listRateCard[1])
                {
                    typeReward = listTypeCard[1];
                }
                else if (rateRandom > listRateCard[1] && rateRandom <= listRateCard[2])
                {
                    typeReward = listTypeCard[2];
                }
                else if (rateRandom > listRateCard[2] && rateRandom <= listRateCard[3])
                {
                    typeReward = listTypeCard[3];
                }
                else if (rateRandom > listRateCard[3] && rateRandom <= listRateCard[4])
                {
                    typeReward = listTypeCard[4];
                }
                else if (rateRandom > listRateCard[4] && rateRandom <= listRateCard[5])
                {
                    typeReward = listTypeCard[5];
                }
                else if (rateRandom > listRateCard[5] && rateRandom <= listRateCard[6])
                {
                    typeReward = listTypeCard[6];
                }
                else
                {
                    typeReward = listTypeCard[7];
                }
                break;
            case 9:
                if (rateRandom >= 0 && rateRandom <= listRateCard[0])
                {
                    typeReward = listTypeCard[0];
                }
                else if (rateRandom > listRateCard[0] && rateRandom <= listRateCard[1])
                {
                    typeReward = listTypeCard[1];
                }
                else if (rateRandom > listRateCard[1] && rateRandom <= listRateCard[2])
                {
                    typeReward = listTypeCard[2];
                }
                else if (rateRandom > listRateCard[2] && rateRandom <= listRateCard[3])
                {
                    typeReward = listTypeCard[3];
                }
                else if (rateRandom > listRateCard[3] && rateRandom <= listRateCard[4])
                {
                    typeReward = listTypeCard[4];
                }
                else if (rateRandom > listRateCard[4] && rateRandom <= listRateCard[5])
                {
                    typeReward = listTypeCard[5];
                }
                else if (rateRandom > listRateCard[5] && rateRandom <= listRateCard[6])
                {
                    typeReward = listTypeCard[6];
                }
                else if (rateRandom > listRateCard[6] && rateRandom <= listRateCard[7])
                {
                    typeReward = listTypeCard[7];
                }
                else
                {
                    typeReward = listTypeCard[8];
                }
                break;
            case 10:
                if (rateRandom >= 0 && rateRandom <= listRateCard[0])
                {
                    typeReward = listTypeCard[0];
                }
                else if (rateRandom > listRateCard[0] && rateRandom <= listRateCard[1])
                {
                    typeReward = listTypeCard[1];
                }
                else if (rateRandom > listRateCard[1] && rateRandom <= listRateCard[2])
                {
                    typeReward = listTypeCard[2];
                }
                else if (rateRandom > listRateCard[2] && rateRandom <= listRateCard[3])
                {
                    typeReward = listTypeCard[3];

                }
                else if (rateRandom > listRateCard[3] && rateRandom <= listRateCard[4])
                {
                    typeReward = listTypeCard[4];
                }
                else if (rateRandom > listRateCard[4] && rateRandom <= listRateCard[5])
                {
                    typeReward = listTypeCard[5];
                }
                else if (rateRandom > listRateCard[5] && rateRandom <= listRateCard[6])
                {
                    typeReward = listTypeCard[6];
                }
                else if (rateRandom > listRateCard[6] && rateRandom <= listRateCard[7])
                {
                    typeReward = listTypeCard[7];
                }
                else if (rateRandom > listRateCard[7] && rateRandom <= listRateCard[8])
                {
                    typeReward = listTypeCard[8];
                }
                else
                {
                    typeReward = listTypeCard[9];
                }
                break;
            case 11:
                if (rateRandom >= 0 && rateRandom <= listRateCard[0])
                {
                    typeReward = listTypeCard[0];
                }
                else if (rateRandom > listRateCard[0] && rateRandom <= listRateCard[1])
                {
                    typeReward = listTypeCard[1];
                }
                else if (rateRandom > listRateCard[1] && rateRandom <= listRateCard[2])
                {
                    typeReward = listTypeCard[2];
                }
                else if (rateRandom > listRateCard[2] && rateRandom <= listRateCard[3])
                {
                    typeReward = listTypeCard[3];
                }
                else if (rateRandom > listRateCard[3] && rateRandom <= listRateCard[4])
                {
                    typeReward = listTypeCard[4];

                }
                else if (rateRandom > listRateCard[4] && rateRandom <= listRateCard[5])
                {
                    typeReward = listTypeCard[5];
                }
                else if (rateRandom > listRateCard[5] && rateRandom <= listRateCard[6])
                {
                    typeReward = listTypeCard[6];
                }
                else if (rateRandom > listRateCard[6] && rateRandom <= listRateCard[7])
                {
                    typeReward = listTypeCard[7];
                }
                else if (rateRandom > listRateCard[7] && rateRandom <= listRateCard[8])
                {
                    typeReward = listTypeCard[8];
                }
                else if (rateRandom > listRateCard[8] && rateRandom <= listRateCard[9])
                {
                    typeReward = listTypeCard[9];
                }
                else
                {
                    typeReward = listTypeCard[10];
                }
                break;
            case 12:
                if (rateRandom >= 0 && rateRandom <= listRateCard[0])
                {
                    typeReward = listTypeCard[0];
                }
                else if (rateRandom > listRateCard[0] && rateRandom <= listRateCard[1])
                {
                    typeReward = listTypeCard[1];
                }
                else if (rateRandom > listRateCard[1] && rateRandom <= listRateCard[2])
                {
                    typeReward = listTypeCard[2];
                }
                else if (rateRandom > listRateCard[2] && rateRandom <= listRateCard[3])
                {
                    typeReward = listTypeCard[3];
                }
                else if (rateRandom > listRateCard[3] && rateRandom <= listRateCard[4])
                {
                    typeReward = listTypeCard[4];

                }
                else if (rateRandom > listRateCard[4] && rateRandom <= listRateCard[5])
                {
                    typeReward = listTypeCard[5];
                }
                else if (rateRandom > listRateCard[5] && rateRandom <= listRateCard[6])
                {
                    typeReward = listTypeCard[6];
                }
                else if (rateRandom > listRateCard[6] && rateRandom <= listRateCard[7])
                {
                    typeReward = listTypeCard[7];
                }
                else if (rateRandom > listRateCard[7] && rateRandom <= listRateCard[8])
                {
                    typeReward = listTypeCard[8];
                }
                else if (rateRandom > listRateCard[8] && rateRandom <= listRateCard[9])
                {
                    typeReward = listTypeCard[9];
                }
                else if (rateRandom > listRateCard[9] && rateRandom <= listRateCard[10])
                {
                    typeReward = listTypeCard[10];
                }
                else
                {
                    typeReward = listTypeCard[11];
                }
                break;
            default:
                break;
        }
        // Shows the single-reward panel, which ClickAccept hides.
        txtTitleReward.text = "奖励";
        panelReward.SetActive(true);
        panelRewardSingle.SetActive(true);
        // The name list comes from LoadJsonUpgrade and is indexed by the drawn card type.
        txtNameCard.text = LoadJsonUpgrade.instance.namePlane[typeReward];
        // The integer Random.Range excludes its upper bound, hence the + 1: numberMin 5 and
        // numberMax 10 give 5 to 10 cards.
        int value = Random.Range(LoadJson.instance.boxData.boxList[typeBox].numberMin, LoadJson.instance.boxData.boxList[typeBox].numberMax + 1);
        // The label shows the cards just gained, and the saved count then grows by the same
        // amount.
        txtNumberCard.text = value.ToString();
        value += Constants.GetCardCollectPlane(typeReward);
        Constants.SetCardCollectPlane(typeReward, value);
        // listSpriteCard needs an entry for every card type that can be drawn.
        imgCard.sprite = listSpriteCard[typeReward];
        imgCard.gameObject.SetActive(true);
    }

    private void SetTime(int typeBox)
    {
        // Only boxes 0 and 1 have countdowns; any other box index does nothing.
        switch (typeBox)
        {
            case 0:
                // A fresh cooldown uses the full reload seconds from the box data and sets the
                // flag to 1, so later opens cost crystals.
                if (Constants.GetOpenCommonFree() == 0)
                {
                    timeCounterCommon = listBox[typeBox].timeReload;
                    txtTime[typeBox].gameObject.SetActive(true);
                    Constants.SetOpenCommonFree(1);
                }
                else
                {
                    // Resuming uses the saved remaining seconds, which CheckActiveFree has already
                    // reduced by the time spent closed.
                    timeCounterCommon = GetTimeCommonActiving();
                }
                StartCoroutine(WaitTimeCommon());
                break;
            case 1:
                if (Constants.GetOpenRareFree() == 0)
                {
                    timeCounterRare = listBox[typeBox].timeReload;
                    txtTime[typeBox].gameObject.SetActive(true);
                    Constants.SetOpenRareFree(1);
                }
                else
                {
                    timeCounterRare = GetTimeRareActiving();
                }
                StartCoroutine(WaitTimeRare());
                break;
            default:
                break;
        }
    }

    private IEnumerator WaitTimeCommon()
    {
        // Decrements before drawing, so the first label shows one second less than the start: 3725
        // becomes 3724, shown as 01h 02m 04s.
        timeCounterCommon--;
        // Whole hours come first, then minutes from what is left after the hours, then the
        // remaining seconds.
        h = (int)(timeCounterCommon / 3600);
        m = (int)((timeCounterCommon - h * 3600) / 60);
        s = (int)(timeCounterCommon - h * 3600 - m * 60);

        txtTime[0].text = string.Format("{0:00}h {1:00}m {2:00}s", h, m, s);
        yield return timeWait;
        // Each step starts a fresh coroutine instead of looping. When the count reaches 0 or
        // below, CheckActiveFree(0) uses the saved values to decide whether the box turns free.
        if (timeCounterCommon > 0)
        {
            StartCoroutine(WaitTimeCommon());
        }
        else
        {
            CheckActiveFree(0);
        }
    }

    private IEnumerator WaitTimeRare()
    {
        // Same countdown for box 1, writing the second time label.
        timeCounterRare--;
        h = (int)(timeCounterRare / 3600);
        m = (int)((timeCounterRare - h * 3600) / 60);
        s = (int)(timeCounterRare - h * 3600 - m * 60);

        txtTime[1].text = string.Format("{0:00}h {1:00}m {2:00}s", h, m, s);
        yield return timeWait;
        if (timeCounterRare > 0)
        {
            StartCoroutine(WaitTimeRare());
        }
        else
        {
            CheckActiveFree(1);
        }
    }

    private void CheckActiveBuy()
    {
        // Flag 1 means the box is cooling, so the cost shows, and flag 0 shows the free label;
        // only the flags are read, not the timers.
        if (Constants.GetOpenCommonFree() == 1)
        {
            txtOpenCommon.SetActive(false);
            txtCost[0].gameObject.SetActive(true);
        }
        else
        {
            txtOpenCommon.SetActive(true);
            txtCost[0].gameObject.SetActive(false);
        }

        if (Constants.GetOpenRareFree() == 1)
        {
            txtOpenRare.SetActive(false);
            txtCost[1].gameObject.SetActive(true);
        }
        else
        {
            txtOpenRare.SetActive(true);
            txtCost[1].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called on enable for each box and when a countdown ends; it reads PlayerPrefs and the flags,
    /// not the running counters.
    /// </summary>
    private void CheckActiveFree(int typeBox)
    {
        // Seconds since 2000-01-01, so the stored times keep their date and the gap stays right
        // across midnight.
        TimeSpan timeSpan = DateTime.Now - new DateTime(2000, 1, 1);

        // Truncated to int below, and the saved timestamps are ints of this same count.
        double totalSeconds = timeSpan.TotalSeconds;

        switch (typeBox)
        {
            case 0:
                // Only a box on cooldown is checked; a free box keeps whatever labels it has.
                if (Constants.GetOpenCommonFree() == 1)
                {
                    // Seconds since the last close. With 600 seconds left at close and 250 passed,
                    // 350 are written back and SetTime resumes from them; with 700 passed, the
                    // flag returns to 0 and the box is free.
                    int valueDiff = (int)totalSeconds - GetTimeCommonCurrent();

                    if (valueDiff >= GetTimeCommonActiving())
                    {
                        txtOpenCommon.SetActive(true);
                        txtCost[0].gameObject.SetActive(false);
                        txtTime[0].gameObject.SetActive(false);
                        // Setting the flag back to 0 makes the next press of this box's button
                        // free.
                        Constants.SetOpenCommonFree(0);
                    }
                    else
                    {
                        int value = GetTimeCommonActiving() - valueDiff;
                        // Written before SetTime(0), which reads this saved value because the flag
                        // is still 1.
                        SetTimeCommonActiving(value);
                        txtOpenCommon.SetActive(false);
                        txtTime[0].gameObject.SetActive(true);
                        txtCost[0].gameObject.SetActive(true);
                        SetTime(0);
                    }
                }
                break;
            case 1:
                if (Constants.GetOpenRareFree() == 1)
                {
                    // Same elapsed-time check for box 1, using the rare keys.
                    int valueDiff = (int)totalSeconds - GetTimeRareCurrent();

                    Debug.Log(valueDiff);
                    if (valueDiff >= GetTimeRareActiving())
                    {
                        txtOpenRare.SetActive(true);
                        txtCost[1].gameObject.SetActive(false);
                        txtTime[1].gameObject.SetActive(false);
                        Constants.SetOpenRareFree(0);
                    }
                    else
                    {
                        int value = GetTimeRareActiving() - valueDiff;
                        SetTimeRareActiving(value);
                        txtOpenRare.SetActive(false);
                        txtCost[1].gameObject.SetActive(true);
                        txtTime[1].gameObject.SetActive(true);
                        SetTime(1);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only boxes on cooldown save the remaining seconds and the current time in seconds.
    /// </summary>
    private void SetTimeWhenCloseBox(int typeBox)
    {
        TimeSpan timeSpan = DateTime.Now - new DateTime(2000, 1, 1);

        double totalSeconds = timeSpan.TotalSeconds;

        // Box indexes other than 0 and 1 save nothing.
        switch (typeBox)
        {
            case 0:
                if (Constants.GetOpenCommonFree() == 1)
                {
                    // The int cast drops any fraction of the counter; both values are taken
                    // together, so CheckActiveFree measures the elapsed time from this moment.
                    SetTimeCommonActiving((int)timeCounterCommon);
                    SetTimeCommonCurrent((int)totalSeconds);
                }
                break;
            case 1:
                if (Constants.GetOpenRareFree() == 1)
                {
                    SetTimeRareActiving((int)timeCounterRare);
                    SetTimeRareCurrent((int)totalSeconds);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a key that was never saved, so with no timestamp
    /// CheckActiveFree sees a very large gap and frees the box.
    /// </summary>
    public int GetTimeCommonCurrent()
    {
        return PlayerPrefs.GetInt("TimeCommonCurrent");
    }

    public void SetTimeCommonCurrent(int value)
    {
        PlayerPrefs.SetInt("TimeCommonCurrent", value);
    }

    /// <summary>
    /// Remaining cooldown seconds at the last close; CheckActiveFree overwrites it with the amount
    /// still left.
    /// </summary>
    public int GetTimeCommonActiving()
    {
        return PlayerPrefs.GetInt("TimeCommonActiving");
    }

    public void SetTimeCommonActiving(int value)
    {
        PlayerPrefs.SetInt("TimeCommonActiving", value);
    }
    /// <summary>
    /// Rare counterparts of the common timestamp and remaining-time keys, with the same default of
    /// 0.
    /// </summary>
    public int GetTimeRareCurrent()
    {
        return PlayerPrefs.GetInt("TimeRareCurrent");
    }

    public void SetTimeRareCurrent(int value)
    {
        PlayerPrefs.SetInt("TimeRareCurrent", value);
    }

    public int GetTimeRareActiving()
    {
        return PlayerPrefs.GetInt("TimeRareActiving");
    }

    public void SetTimeRareActiving(int value)
    {
        PlayerPrefs.SetInt("TimeRareActiving", value);
    }

}
