using System;
using UnityEngine;

/// <summary>
/// The plane carousel: its next and previous buttons choose plane 1..12.
/// </summary>
public class ScrollSnapRect : MonoBehaviour
{
    public void NextScreen()
    {
        Show(Constants.currentPlane.Value + 1);
    }

    public void PreviousScreen()
    {
        Show(Constants.currentPlane.Value - 1);
    }

    private void Show(int plane)
    {
        Constants.currentPlane.Value = Math.Max(1, Math.Min(12, plane));
        MenuEventListener.instance.CheckActive();
    }
}
