using UnityEngine;

/// <summary>
/// A named point of the screen that a tutorial step can show; its object's name is its key in GuideManager.
/// </summary>
public class GuideFxPoint : MonoBehaviour
{
}
