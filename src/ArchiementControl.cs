/*
 * Fills the achievement popup each time it is enabled, one row per entry of the list loaded by
 * LoadJsonAchievement, comparing Constants' stored progress with each requirement and reading a
 * per-achievement claim state from PlayerPrefs. ClickClaim takes a 1-based id, stores claim state
 * 2, adds the crystal reward and updates the daily-mission counters, using the list that OnEnable
 * cached.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class ArchiementControl : MonoBehaviour
{
    public static ArchiementControl instance;
    /// <summary>
    /// Parallel row arrays indexed by achievement position; each needs at least as many entries as
    /// the loaded list.
    /// </summary>
    public GameObject[] complete;
    public Text[] txtContent;
    public Text[] txtProgress;
    public Text[] txtReward;
    public GameObject[] claim;
    private ArchievementList data;
    public Button btnClose;
    public Text txtCrystal;
    public GameObject fxGold;
    public GameObject fxCrystal;
    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        btnClose.onClick.AddListener(() =>
        {
            ClosePopup();
        });
        
    }

    private void OnEnable()
    {
        // Cached here so that ClickClaim can read rewards, which means ClickClaim needs a prior
        // enable.
        data = LoadJsonAchievement.instance.archiement;
        if (data.archiement.Count != 0)
        {
      
            for(int i =0; i < data.archiement.Count; i++)
            {
                txtContent[i].text = data.archiement[i].name;
                txtReward[i].text = "Reward: " + data.archiement[i].reward.ToString();
                if(Constants.GetAchievementProcess(i) < data.archiement[i].require)
                {
                    txtProgress[i].text = Constants.GetAchievementProcess(i) + "/" + data.archiement[i].require.ToString();
                }
                else
                {
                    txtProgress[i].text = data.archiement[i].require.ToString() + "/" + data.archiement[i].require.ToString();
                    // Claim keys are 1-based, so entry 0 uses "claim1". State 1 shows the claim
                    // button and state 2 shows the completed mark; any other value changes no
                    // button.
                    if (PlayerPrefs.GetInt("claim" + (i + 1).ToString(), 0) == 1)
                    {
                        claim[i].SetActive(true);               
                    }else if (PlayerPrefs.GetInt("claim" + (i + 1).ToString(), 0) == 2)
                    {
                        txtProgress[i].gameObject.SetActive(false);
                        claim[i].SetActive(false);
                        complete[i].SetActive(true);
                    }
                }
            }
        }
    }

    private void ClosePopup()
    {
        gameObject.SetActive(false);
    }

    public void ClickClaim(int id)
    {
        Constants.achievementRewardGetToday += 1;
        // Cập nhật tiến trình nhiệm vụ hàng ngày khi nhận phần thưởng thành tựu
        if (DailyMissionController.instance != null)
        {
            DailyMissionController.instance.UpdateMissionProgress();
            DailyMissionController.instance.UpdateNotification();
        }
        fxCrystal.SetActive(true);
        // id is 1-based to match the key, while the arrays use id - 1, so id 3 writes "claim3" and
        // updates row 2.
        PlayerPrefs.SetInt("claim" + (id).ToString(), 2);
        complete[id - 1].SetActive(true);
        claim[id - 1].SetActive(false);
        txtProgress[id - 1].gameObject.SetActive(false);
        Constants.lastCrystal.Value += data.archiement[id - 1].reward;
        Constants.SaveCrystal();
        if (txtCrystal != null)
        {
            txtCrystal.text = Constants.lastCrystal.Value.ToString();
        }
        
        Constants.countNotifiAchievement--;
    }
}
