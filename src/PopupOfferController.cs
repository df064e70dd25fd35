/*
 * Shows the offer popup through a static instance set in Awake; ShowOffer only activates it, and
 * nothing here hides it again.
 */
using UnityEngine;

public class PopupOfferController : MonoBehaviour
{
    public static PopupOfferController instance;
    public GameObject popup;

    private void Awake()
    {
        instance = this;
    }

    public void ShowOffer()
    {
        popup.SetActive(true);
    }
}
