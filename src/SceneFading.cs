/*
 * Loads scenes on request through the static Instance. OnDestroy clears Instance only if it still
 * points here, so a newer instance's registration survives the destruction of an older one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneFading : MonoBehaviour
{
    public static SceneFading Instance;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void LoadLevel(string name)
    {
        SceneManager.LoadScene(name);
    }
}
