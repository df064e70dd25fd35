/*
 * Shows a login choice popup and reports the tapped button to the caller. Awake stores the
 * instance that the static showChooseLogin needs. Start wires both buttons, and Choose hides the
 * popup before calling back with 0 or 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogNoticeControl : MonoBehaviour
{
    public static DialogNoticeControl instance;
    public GameObject popup;
    public Button btnGameAccount;
    public Button btnOnlineAccount;
    private Action<int> onChoose;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        btnGameAccount.onClick.AddListener(() =>
        {
            Choose(0);
        });
        btnOnlineAccount.onClick.AddListener(() =>
        {
            Choose(1);
        });
    }

    // Shows the choose-login popup; its buttons answer the game account (type 0) or the online account (type 1).
    public static void showChooseLogin(Action<int> callback)
    {
        instance.onChoose = callback;
        instance.popup.SetActive(true);
    }

    private void Choose(int type)
    {
        // Hiding comes first, so the callback may open the popup again.
        popup.SetActive(false);
        onChoose(type);
    }
}
