/*
 * Hides the level-offer panel when CloseOffer is called.
 */
using UnityEngine;

public class UILevelOffer : MonoBehaviour
{
    public GameObject panelLeveOffer;

    public void CloseOffer()
    {
        panelLeveOffer.SetActive(false);
    }
}
