/*
 * Keeps only the selected plane's planeMain entry active and hides the rest, taking
 * Constants.currentPlane.Value as 1-based.
 */
using UnityEngine;

public class UIUpgradeControl : MonoBehaviour
{
    public static UIUpgradeControl instance;
    // One per plane, in plane order.
    public GameObject[] planeMain;

    private void Awake()
    {
        instance = this;
    }

    public void SetAnimationMain()
    {
        for (int i = 0; i < planeMain.Length; i++)
        {
            // With plane 2 selected, only planeMain[1] stays active; a value outside the array
            // leaves all of them hidden.
            planeMain[i].SetActive(i == Constants.currentPlane.Value - 1);
        }
    }
}
