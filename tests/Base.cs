/*
 * Shared setup for the scene tests: reset the engine and static game state, seed PlayerPrefs, then
 * drive scenes by text commands. Tests run one at a time because they all share PlayerPrefs and
 * static fields such as Constants.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Base
{
    protected static MenuEventListener M => MenuEventListener.instance;
    protected static int P(string key) => PlayerPrefs.GetInt(key);
    protected static bool On(GameObject g) => g.activeInHierarchy;
    protected static bool On(Component c) => c.gameObject.activeInHierarchy;
    protected static int Now => (int)(DateTime.Now - new DateTime(2000, 1, 1)).TotalSeconds;

    protected static void Clean(params object[] prefs)
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        Input.mousePressed = false;
        Billing.SetPaidForTest(false);
        Constants.currentPlane = 1;
        Constants.currentLevel = 1;
        Constants.isEnless = 0;
        Constants.isplayonline = 0;
        Constants.isRandomPackDailyOffer = Constants.PlaneFull = Constants.isShowUpgrade = Constants.isShareFromCaptureScreenShot = false;
        Constants.goToMainMenuSceneTime = Constants.countNotifiAchievement = 0;
        // Arguments are key/value pairs applied in order, so a later duplicate key wins; a string
        // value is stored with SetString and any other value must be a boxed int.
        for (int i = 0; i < prefs.Length; i += 2)
        {
            if (prefs[i + 1] is string s) PlayerPrefs.SetString((string)prefs[i], s);
            else PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
        }
    }

    // Past the level-1 and first-start tutorials, the timed free cards already taken today.
    protected static void Prep(params object[] prefs)
    {
        // The defaults go first, so a caller can override any of them, as Prep("ReceiveCard1", 0)
        // does.
        Clean(new object[] { "TutorialLevel1", 1, "lan_dau_tien", -1, "ReceiveCard1", 1, "ReceiveCard2", 1 }.Concat(prefs).ToArray());
    }

    protected static string Menu(params object[] prefs)
    {
        Prep(prefs);
        return R("load Menu");
    }

    protected static string R(string command)
    {
        string output = Scenes.Run(command);
        // A log naming an exception, a target not on screen or a missing button fails the test at
        // once.
        Assert.DoesNotContain("Exception", output);
        Assert.DoesNotContain("not on screen", output);
        Assert.DoesNotContain("no button", output);
        return output;
    }
}
