/*
 * Registers the listed guide points with GuideManager's singleton on Awake and removes them on
 * OnDestroy, so the points it holds follow this object's lifetime.
 */
using System.Collections.Generic;
using UnityEngine;

public class FindAllPoint : MonoBehaviour {

    public List<GuideFxPoint> allPointLst = new List<GuideFxPoint>();
    // Use this for initialization
    void Awake () {
		for (int i = 0; i < allPointLst.Count; i++)
        {
            GuideManager.Instance.AddPointTodDic(allPointLst[i]);
        }
	}
    void OnDestroy()
    {
        for (int i = 0; i < allPointLst.Count; i++)
        {
            GuideManager.Instance.RemoveGuidePoint(allPointLst[i]);
        }
    }
}
