// Stands in for the Firebase remote-config helper: no remote events, no crystal gifts.
using System.Collections.Generic;

public class FIREventItem
{
    public int type;
}

public class FIRhelper
{
    public static FIRhelper Instance { get; } = new FIRhelper();

    public int stateShowEvent;
    public List<FIREventItem> listEvent = new List<FIREventItem>();

    public int checkCountShowGiftRcvCrystal()
    {
        return 0;
    }
}
