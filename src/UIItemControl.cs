/*
 * Hides the combo list or the item list on request, through a static instance that Awake sets;
 * neither method shows them again.
 */
using UnityEngine;

public class UIItemControl : MonoBehaviour
{
    public static UIItemControl instance;
    public GameObject listCombo;
    public GameObject listItem;

    private void Awake()
    {
        instance = this;
    }

    public void CloseCombo()
    {
        listCombo.SetActive(false);
    }

    public void CloseItem()
    {
        listItem.SetActive(false);
    }
}
