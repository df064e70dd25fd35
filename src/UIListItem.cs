using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gold and crystal lists of the top bar; only the list of the chosen tab takes taps.
/// </summary>
public class UIListItem : MonoBehaviour
{
    public static UIListItem instance;
    public GameObject reduce10Percent;
    public GameObject popupSuccess;
    public GameObject popupNotEnough;
    public Text txtSuccessContent;
    public Button[] btnGold;
    public Button[] btnCrystal;

    private void Awake()
    {
        instance = this;
    }

    public void CheckEnableButton()
    {
        foreach (Button button in btnGold)
        {
            button.interactable = Constants.TypeTabTop == RewardedAdsType.GOLD;
        }
        foreach (Button button in btnCrystal)
        {
            button.interactable = Constants.TypeTabTop == RewardedAdsType.CRYSTAL;
        }
    }
}
