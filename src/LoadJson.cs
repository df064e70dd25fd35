/*
 * Defines the shapes of the JSON data files and loads them from Resources with Json.NET. LoadJson
 * keeps itself as instance across scenes, reads box and card-drop data in Awake, and reads enemies
 * and levels only when asked. Each level load overwrites levelData, while the trial level goes to
 * levelTrial.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class BoxDetail
{
    public string name;
    public string description;
    public int cost;
    public int timeReload;
    public int numberMin;
    public int numberMax;
    public int[] rewardList;
}

public class BoxData
{
    public List<BoxDetail> boxList;
}

public class StageDrop
{
    public int[] dropCard;
}

public class DropCardData
{
    public List<StageDrop> stageList;
}

public class EnemyDetail
{
    public string name;
    public int hp;
    public int damage;
    public int score;
}

public class EnemyData
{
    public List<EnemyDetail> enemyList;
}

public class LevelData
{
    public List<object> waves;
}

public class LoadJson : MonoBehaviour
{
    public static LoadJson instance;
    public BoxData boxData;
    public DropCardData dropCard;
    public EnemyData enemyData;
    public LevelData levelData;
    public LevelData levelTrial;

    /// <summary>
    /// A missing asset is logged and gives a new T with default fields instead of throwing, e.g. a
    /// BoxData whose boxList is null.
    /// </summary>
    public static T Read<T>(string file) where T : new()
    {
        TextAsset text = Resources.Load<TextAsset>(file);
        if (text == null)
        {
            Debug.Log("Missing data: " + file);
            return new T();
        }
        return JsonConvert.DeserializeObject<T>(text.text);
    }

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        boxData = Read<BoxData>("BoxData");
        dropCard = Read<DropCardData>("DropCard");
    }

    public void LoadJsonDataEnemy()
    {
        enemyData = Read<EnemyData>("EnemyData");
    }

    public void LoadJsonDataLevel(string name)
    {
        levelData = Read<LevelData>(name);
    }

    public void LoadJsonDataLevelNew(int level)
    {
        // File names are built from the numbers, e.g. level 5 reads LevelNew5 and
        // LoadJsonDataLevelOnline(2, 7) reads LevelOnline2_7.
        levelData = Read<LevelData>("LevelNew" + level);
    }

    public void LoadJsonDataLevelOnline(int type, int id)
    {
        levelData = Read<LevelData>("LevelOnline" + type + "_" + id);
    }

    public void LoadJsonDataLevelNewTrial()
    {
        levelTrial = Read<LevelData>("LevelNewTrial");
    }
}
