using System.Collections.Generic;

/// <summary>
/// The guide points of the loaded screens, by their object's name.
/// </summary>
public class GuideManager : Singleton<GuideManager>
{
    public readonly Dictionary<string, GuideFxPoint> points = new Dictionary<string, GuideFxPoint>();

    public void AddPointTodDic(GuideFxPoint point)
    {
        points[point.gameObject.name] = point;
    }

    public void RemoveGuidePoint(GuideFxPoint point)
    {
        GuideFxPoint current;
        if (points.TryGetValue(point.gameObject.name, out current) && current == point)
        {
            points.Remove(point.gameObject.name);
        }
    }
}
