using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rank panel: the current plane's rank and its cards against the cards it needs next.
/// </summary>
public class UpgradeRankController : MonoBehaviour
{
    public static UpgradeRankController instance;
    public Text txtRank;
    public Text txtCard;

    private void Awake()
    {
        instance = this;
    }

    public void SetInfo()
    {
        int plane = Constants.currentPlane.Value - 1;
        int rank = Constants.GetLevelRankPlane(plane);
        int need = LoadJsonUpgrade.instance.GetCardRequireByPlane(Constants.GetLockPlane(plane) == 0 ? rank : Math.Min(rank + 1, 4));
        txtRank.text = rank.ToString();
        txtCard.text = Constants.GetCardCollectPlane(plane) + "/" + need;
    }
}
