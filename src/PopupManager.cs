/*
 * Exposes the scene's popup object and an upgrade-item visibility flag through a static instance
 * set in Awake.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;
    public GameObject popup;
    public bool isHideUpgradeItem;

    private void Awake()
    {
        instance = this;
    }
}
