/*
 * Shows a short message popup that hides itself after two seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DialogSocial : MonoBehaviour
{
    public static DialogSocial instance;
    public GameObject popup;
    public Text txtContent;

    private void Awake()
    {
        instance = this;
    }

    public void ShowDialog(string text)
    {
        Debug.Log(text);
        txtContent.text = text;
        popup.SetActive(true);
        // Restarting the timer gives a new message its full two seconds, even if an earlier one
        // was still showing.
        StopAllCoroutines();
        StartCoroutine(WaitHide());
    }

    private IEnumerator WaitHide()
    {
        yield return new WaitForSeconds(2f);
        popup.SetActive(false);
    }
}
