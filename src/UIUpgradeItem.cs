/*
 * Holds a click flag on a component registered as the static instance in Awake.
 */
using UnityEngine;

public class UIUpgradeItem : MonoBehaviour
{
    public static UIUpgradeItem instance;
    public bool isClick;

    private void Awake()
    {
        instance = this;
    }
}
