/// <summary>
/// The plane stats of the upgrade screen.
/// </summary>
public class IndexPlaneUpdate : IndexPlane
{
    public new static IndexPlaneUpdate instance;

    protected override void Awake()
    {
        instance = this;
    }
}
