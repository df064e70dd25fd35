// Stands in for the store's in-app billing: a purchase answers unpaid unless a test called SetPaidForTest(true).
using System;

public static class Billing
{
    static bool paid;

    public static void Purchase(string sku, Action<bool> onResult)
    {
        onResult(paid);
    }

    public static void SetPaidForTest(bool paid)
    {
        Billing.paid = paid;
    }
}
