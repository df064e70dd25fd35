/*
 * Keeps the last awoken mission panel as instance; closing hides its reward object, then the
 * panel.
 */
using UnityEngine;

public class DailyMission : MonoBehaviour
{
    public static DailyMission instance;
    public GameObject missionReward;

    private void Awake()
    {
        instance = this;
    }

    public void ClosePanelAfterReceived()
    {
        missionReward.SetActive(false);
        gameObject.SetActive(false);
    }
}
