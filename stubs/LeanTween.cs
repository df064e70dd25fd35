// Stands in for LeanTween (tween library): only init(), scale() and LTDescr.setOnComplete(), driven by a hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject obj;
    internal Vector3 from, to;
    internal float time, passed;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTweenRunner runner;

    public static void init()
    {
        if (runner != null) return;
        tweens.Clear();
        GameObject go = new GameObject("~LeanTween");
        UnityEngine.Object.DontDestroyOnLoad(go);
        runner = go.AddComponent<LeanTweenRunner>();
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        init();
        LTDescr d = new LTDescr { obj = gameObject, from = gameObject.transform.localScale, to = to, time = time };
        tweens.Add(d);
        return d;
    }
}

public class LeanTweenRunner : MonoBehaviour
{
    void Update()
    {
        foreach (LTDescr d in LeanTween.tweens.ToArray())
        {
            if (d.obj == null)
            {
                LeanTween.tweens.Remove(d);
                continue;
            }
            d.passed += Time.deltaTime;
            bool done = d.passed >= d.time;
            d.obj.transform.localScale = done ? d.to : Vector3.Lerp(d.from, d.to, d.passed / d.time);
            if (!done) continue;
            LeanTween.tweens.Remove(d);
            if (d.onComplete != null) d.onComplete();
        }
    }
}
