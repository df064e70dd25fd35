using System;

public static class DialogNoticeControl
{
    // No choose-login dialog exists here: it always picks the game account (type 0).
    public static void showChooseLogin(Action<int> callback)
    {
        callback(0);
    }
}
