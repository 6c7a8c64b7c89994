// Stand-in for the app store's billing service: every purchase answers "not paid". Only a test's
// own call (Billing.PaysForTests, visible to the test assembly alone) makes it answer "paid".
using System;
using UnityEngine;

public static class Billing
{
    internal static bool PaysForTests;

    public static void Purchase(string productId, Action<string> paid, Action<string, string> notPaid)
    {
        Debug.Log("Billing: purchase of " + productId + (PaysForTests ? " paid" : " not paid"));
        if (PaysForTests) paid(productId);
        else notPaid(productId, "not paid");
    }
}
