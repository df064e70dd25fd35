/*
 * Picks and shows one map environment for the level, then starts the matching wave and path setup.
 * Awake runs first: it stores the singleton, reads the current level and activates the scenery,
 * using a random level number in endless or online play so the look varies. Start then loads enemy
 * data and turns on either the older or the newer wave manager and path list, and loads level data
 * from the source that fits the mode. The scenery follows the random number, while wave and path
 * setup follows the stored level or the online map settings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MapControll: MonoBehaviour {
	public static MapControll instance;

	public GameObject machine;
	public GameObject darkSky;
	public GameObject jungle;
	public GameObject volcano;
	public GameObject meadow;
	public GameObject meadowSup1;
	public GameObject meadowSup2;
	public GameObject desert;
	public GameObject galaxy;
	public GameObject sea;
	public GameObject rainEffect;
	public GameObject rainEffect2;
	public GameObject waveManager;
	public GameObject waveManagerNew;
	public GameObject pathList;
	public GameObject pathListNew;

	public int level = 0;
	private void Awake()
    {
		instance = this;
		level = Constants.currentLevel;

		int levelTemp = level;

		if(Constants.isEnless.Value == 1 || Constants.isplayonline.Value ==1)
		{
			System.Random random = new System.Random(); 
			// Next() is never negative, so modulo 49 plus 9 gives 9 to 57: endless and online maps
			// never show meadow, and show sea only for 54 to 57. For example, Next() = 100 gives
			// 100 % 49 = 2, plus 9 is 11, which is volcano.
			levelTemp = random.Next()% 49 +  9;	
		
			
		}

        // The ranges don't overlap, so at most one environment turns on; a value of 0 or above 60
        // turns on none.
        if (levelTemp == 1)
        {
            meadow.SetActive(true);
            meadowSup1.SetActive(false);
            meadowSup2.SetActive(false);
        }
        if (levelTemp >= 2 && levelTemp <= 8)
        {
            meadow.SetActive(true);
            // Range with int bounds excludes the maximum, so this is 0 or 1, a 50% chance of rain.
            int randRain = UnityEngine.Random.Range(0, 2);
            if (randRain == 1)
            {
                rainEffect.SetActive(true);
            }
        }
        if (levelTemp >= 9 && levelTemp <= 16)
        {
            volcano.SetActive(true);
            int randRain = UnityEngine.Random.Range(0, 2);
            if (randRain == 1)
            {
                rainEffect2.SetActive(true);
            }
        }
        if (levelTemp >= 17 && levelTemp <= 23)
        {
            jungle.SetActive(true);
            int randRain = UnityEngine.Random.Range(0, 2);
            if (randRain == 1)
            {
                rainEffect.SetActive(true);
            }
        }

		if(levelTemp>=24 && levelTemp <=30)
		{
			darkSky.SetActive(true);
		}
		if(levelTemp>= 31 && levelTemp<=38)
		{
			machine.SetActive(true);
		}
		if(levelTemp>=39 && levelTemp <=45)
		{
			desert.SetActive(true);
		}
		if(levelTemp >=46 && levelTemp<=53)
		{
			galaxy.SetActive(true);
		}
		if(levelTemp>=54 && levelTemp <=60)
		{
			sea.SetActive(true);
            int randRain = UnityEngine.Random.Range(0, 2);
            if (randRain == 1)
            {
                rainEffect.SetActive(true);
            }
        }
	}

	// Start is called before the first frame update
	private void Start()
    {
        Constants.isFire = false;
		LoadJson.instance.LoadJsonDataEnemy();
		if(Constants.isEnless == 1 || Constants.isplayonline == 1)
		{
		   // Online is checked inside the endless branch, so online play wins when both flags are
		   // set.
		   if(Constants.isplayonline == 0)
		   {
			waveManager.SetActive(true);
			pathList.SetActive(true);
			LoadJson.instance.LoadJsonDataLevel("endless");
		   }
		   else
		   {
				// maptype 1 uses the new wave manager and path list; any other value falls back to
				// the older ones.
				if(OnlineManager.getInstance().maptype == 1)
				{
					waveManagerNew.SetActive(true);
					pathListNew.SetActive(true);
				}
				else{
					waveManager.SetActive(true);
					pathList.SetActive(true);
				}
			Debug.Log("m = " +  OnlineManager.getInstance().mapId + " :type = " + OnlineManager.getInstance().maptype);
			LoadJson.instance.LoadJsonDataLevelOnline(OnlineManager.getInstance().maptype,OnlineManager.getInstance().mapId);
		   }

		}

		else if(level > 17)
        {
            waveManager.SetActive(true);
			pathList.SetActive(true);
           LoadJson.instance.LoadJsonDataLevel("LevelData" + level.ToString());

        }else if(level <= 17)
        {
			waveManagerNew.SetActive(true);
			pathListNew.SetActive(true);
			LoadJson.instance.LoadJsonDataLevelNew(level);

        }
	}
}
