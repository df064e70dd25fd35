using System;
using UnityEngine;

/// <summary>
/// Runs the menu tutorials, one at a time: 0 first level, 1 first start, 2 level 3, 3 level 4, 4 box
/// (the step arrays of UITutorialController in that order). A Check call starts its tutorial when the
/// condition holds, it is not done and no other one runs, or moves a running one a step on; passing the
/// last step stores it as done.
/// </summary>
public class TutorialController : MonoBehaviour
{
    public static TutorialController instance;

    private static readonly string[] doneKeys = { "TutorialLevel1", "TutorialFirst", "TutorialLevel3", "TutorialLevel4", "TutorialBox" };
    // Index of the shown step per tutorial; -1 while it does not run.
    private readonly int[] step = { -1, -1, -1, -1, -1 };

    public bool isTutorialLevel3 { get { return step[2] >= 0; } }
    public bool isTutorialLevel4 { get { return step[3] >= 0; } }
    public bool isTutorialBox { get { return step[4] >= 0; } }

    private void Awake()
    {
        instance = this;
    }

    // The caller checks LevelCompleted <= 1.
    public void CheckTutorial()
    {
        Check(0, true);
    }

    public void CheckTutorialFirst()
    {
        if (Check(1, PlayerPrefs.GetInt("lan_dau_tien") != -1))
        {
            PlayerPrefs.SetInt("lan_dau_tien", -1);
            PlayerPrefs.SetInt("Tutorialfordailyonus", 1);
        }
    }

    public void CheckTutorialLevel3()
    {
        Check(2, Constants.GetLevelCompleted() >= 3);
    }

    public void CheckTutorialLevel4()
    {
        Check(3, Constants.GetLevelCompleted() >= 4);
    }

    public void CheckTutorialOpenBox()
    {
        Check(4, Constants.GetLevelCompleted() >= 2);
    }

    // Returns true when this call finished the tutorial.
    private bool Check(int tutorial, bool condition)
    {
        UITutorialController ui = UITutorialController.instance;
        GameObject[] steps = ui.Steps(tutorial);
        if (step[tutorial] < 0)
        {
            if (!condition || PlayerPrefs.GetInt(doneKeys[tutorial]) == 1 || Array.Exists(step, s => s >= 0))
            {
                return false;
            }
            ui.panelDark.SetActive(true);
        }
        else
        {
            steps[step[tutorial]].SetActive(false);
        }

        step[tutorial]++;
        if (step[tutorial] < steps.Length)
        {
            steps[step[tutorial]].SetActive(true);
            return false;
        }

        step[tutorial] = -1;
        ui.panelDark.SetActive(false);
        PlayerPrefs.SetInt(doneKeys[tutorial], 1);
        return true;
    }
}
