/*
 * The quest list stays null until LoadJsonDataQuest reads the named resource, and each call
 * replaces the previous list; the component survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestData
{
    public List<string> quest;
}

public class LoadJsonQuest : MonoBehaviour
{
    public static LoadJsonQuest instance;
    public QuestData questData;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadJsonDataQuest(string name)
    {
        questData = LoadJson.Read<QuestData>(name);
    }
}
