using UnityEngine;

/// <summary>
/// Holds the tutorial screens: the dark panel and the step objects of each tutorial.
/// </summary>
public class UITutorialController : MonoBehaviour
{
    public static UITutorialController instance;
    public GameObject panelDark;
    public GameObject[] stepTutorialLevel1;
    public GameObject[] stepTutorialFirst;
    public GameObject[] stepTutorialLevel3;
    public GameObject[] stepTutorialLevel4;
    public GameObject[] stepTutorialBox;

    private static readonly string[] pointPrefix = { "Level1_", "First_", "Level3_", "Level4_", "Box_" };

    private void Awake()
    {
        instance = this;
    }

    internal GameObject[] Steps(int tutorial)
    {
        return new[] { stepTutorialLevel1, stepTutorialFirst, stepTutorialLevel3, stepTutorialLevel4, stepTutorialBox }[tutorial];
    }

    /// <summary>
    /// A guide point registered under a step's name, e.g. "Box_1", takes that step's place.
    /// </summary>
    public void GetObjectTutorial()
    {
        for (int t = 0; t < pointPrefix.Length; t++)
        {
            GameObject[] steps = Steps(t);
            for (int i = 0; i < steps.Length; i++)
            {
                GuideFxPoint point;
                if (GuideManager.Instance.points.TryGetValue(pointPrefix[t] + i, out point))
                {
                    steps[i] = point.gameObject;
                }
            }
        }
    }
}
