/*
 * Holds achievement entries (name, reward, require) read from the "Achievement" resource in Awake,
 * on a component kept across scene loads and reached through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArchievementItem
{
    public string name;
    public int reward;
    public int require;
}

public class ArchievementList
{
    public List<ArchievementItem> archiement;
}

public class LoadJsonAchievement : MonoBehaviour
{
    public static LoadJsonAchievement instance;
    public ArchievementList archiement;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        archiement = LoadJson.Read<ArchievementList>("Achievement");
    }
}
