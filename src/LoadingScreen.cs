/*
 * Loads the scene named in the static SCENE, which must be set before Start runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScreen : MonoBehaviour
{
    public static string SCENE;

    void Start()
    {
        SceneManager.LoadScene(SCENE);
    }
}
