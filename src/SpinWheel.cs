/*
 * Closes the lucky wheel by hiding its panels on MenuEventListener.instance, restoring the menu
 * canvases and shop, and clearing isShowSpin; that instance must already exist.
 */
using UnityEngine;

public class SpinWheel : MonoBehaviour
{
    public static SpinWheel instance;

    private void Awake()
    {
        instance = this;
    }

    public void SpinCancel()
    {
        MenuEventListener menu = MenuEventListener.instance;
        menu.panelTurn.SetActive(false);
        menu.spinWheelObject.SetActive(false);
        menu.luckyWheel.SetActive(false);
        menu.LastCanvas.SetActive(true);
        menu.showCanvas.SetActive(true);
        menu.itemShop.gameObject.SetActive(true);
        menu.isShowSpin = false;
    }
}
