/*
 * Gives component type T a single lazily built instance: the first read of Instance creates a
 * GameObject named after T, adds T to it and keeps it across scene loads.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)new GameObject(typeof(T).Name).AddComponent(typeof(T));
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
