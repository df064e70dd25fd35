/*
 * Reads the plane tables from the "PlaneData" resource once in Awake and keeps the loader alive
 * across scene loads. Names, details and prices are exposed as public arrays, while attack,
 * defend, energy and card requirements are looked up for the selected plane.
 * Constants.currentPlane.Value is taken as 1-based, so plane 1 reads index 0 of every array.
 */
using Newtonsoft.Json;
using UnityEngine;

public class PlaneData
{
    public string[] namePlane;
    public string[] detail;
    public int[] cost;
    public int[] cost_gems;
    public int[] attack;
    public int[] attackUp;
    public int[] defend;
    public int[] defendUp;
    public int[] energy;
    public int[] energyUp;
    public int[][] cardRequire;
}

public class LoadJsonUpgrade : MonoBehaviour
{
    public static LoadJsonUpgrade instance;
    public string[] namePlane;
    public string[] detail;
    public int[] cost;
    public int[] cost_gems;
    private PlaneData data;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        data = LoadJson.Read<PlaneData>("PlaneData");
        namePlane = data.namePlane;
        detail = data.detail;
        cost = data.cost;
        cost_gems = data.cost_gems;
    }

    private int Plane()
    {
        return Constants.currentPlane.Value - 1;
    }

    public int GetAttackPlaneByLevel(int level)
    {
        // Level 1 gives the base value; attack 10, attackUp 2 and level 3 give 10 + 2 * 2 = 14.
        return data.attack[Plane()] + data.attackUp[Plane()] * (level - 1);
    }

    public int GetDefendPlaneByLevel(int level)
    {
        return data.defend[Plane()] + data.defendUp[Plane()] * (level - 1);
    }

    public int GetEnergyPlaneByLevel(int level)
    {
        return data.energy[Plane()] + data.energyUp[Plane()] * (level - 1);
    }

    public int GetCardRequireByPlane(int rank)
    {
        return data.cardRequire[Plane()][rank];
    }
}
