/*
 * On each enable, hides reduce10Percent and refreshes menu and index state through whichever of
 * the three singletons currently exist.
 */
using UnityEngine;

public class ShowCanvas : MonoBehaviour
{
    private void OnEnable()
    {
        // Each singleton is null-checked separately, so any missing one is skipped without
        // stopping the others.
        if (UIListItem.instance != null)
        {
            UIListItem.instance.reduce10Percent.SetActive(false);
        }

        if (MenuEventListener.instance != null)
        {
            MenuEventListener.instance.CheckItemContent();
        }

        if (IndexPlane.instance != null)
        {
            IndexPlane.instance.SetInfoIndex();
        }
    }
}
