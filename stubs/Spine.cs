// Stands in for Spine's Unity runtime (skeleton animation renderer): only the SkeletonAnimator component type.
namespace Spine.Unity
{
    public class SkeletonAnimator : UnityEngine.Behaviour
    {
    }
}
