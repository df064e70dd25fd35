// Stands in for the platform sign-in: signs in as SIGNIN_ACCOUNT ("userid" or "userid:displayname"), fails without it.
using System;

public static class SignIn
{
    public static void Login(Action<int, string, string> callback)
    {
        string account = Environment.GetEnvironmentVariable("SIGNIN_ACCOUNT");
        if (string.IsNullOrEmpty(account))
        {
            callback(0, "", "");
            return;
        }
        string[] parts = account.Split(':', 2);
        callback(1, parts[0], parts.Length > 1 ? parts[1] : parts[0]);
    }
}
