/*
 * Publishes the scene's rate-app popup through a static instance assigned in Awake.
 */
using UnityEngine;

public class RateAppControl : MonoBehaviour
{
    public static RateAppControl instance;
    public GameObject popup;

    private void Awake()
    {
        instance = this;
    }
}
