/// <summary>
/// show always answers false, whatever item it receives.
/// </summary>
public static class MyEventControl
{
    public static bool show(FIREventItem item)
    {
        return false;
    }
}
