// Stands in for the YunBu ad SDK: no ads here; banner and toast only log, exit quits.
using UnityEngine;

public class YunBuAdManager
{
    public static YunBuAdManager Instance { get; } = new YunBuAdManager();

    public bool CanShowSwich(string name)
    {
        return false;
    }

    public bool HaveVideo(string place)
    {
        return false;
    }

    public void ShowBanner(int position, string place)
    {
        Debug.Log("Ad banner " + place + " at " + position);
    }

    public void ShowToast(string text)
    {
        Debug.Log(text);
    }

    public void ShowExit()
    {
        Application.Quit();
    }
}
