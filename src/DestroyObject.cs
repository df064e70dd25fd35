/*
 * Hides, rather than destroys, its GameObject timeDes seconds after it is enabled; on first
 * activation, Start and OnEnable each start a wait.
 */
using UnityEngine;
using System.Collections;

public class DestroyObject : MonoBehaviour
{
    public float timeDes;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(WaitHide());
    }

    private void OnEnable()
    {
        StartCoroutine(WaitHide());
    }

    private IEnumerator WaitHide()
    {
        yield return new WaitForSeconds(timeDes);
        gameObject.SetActive(false);
    }
}
