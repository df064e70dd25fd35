/*
 * Fills three texts with the current plane's attack, defend and energy, taken from the upgrade
 * table at the plane's saved level.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current plane's attack, defend and energy at its level.
/// </summary>
public class IndexPlane : MonoBehaviour
{
    public static IndexPlane instance;
    public Text txtAttack;
    public Text txtDefend;
    public Text txtEnergy;

    protected virtual void Awake()
    {
        instance = this;
    }

    public void SetInfoIndex()
    {
        // currentPlane is 1-based and the level key is 0-based, so plane 1 reads LevelPlane0,
        // which defaults to level 1.
        int level = Constants.GetLevelPlane(Constants.currentPlane.Value - 1);
        txtAttack.text = LoadJsonUpgrade.instance.GetAttackPlaneByLevel(level).ToString();
        txtDefend.text = LoadJsonUpgrade.instance.GetDefendPlaneByLevel(level).ToString();
        txtEnergy.text = LoadJsonUpgrade.instance.GetEnergyPlaneByLevel(level).ToString();
    }
}
