// Stand-in for the app store's in-app billing, which cannot be reached here: every purchase answers unpaid and
// nothing is owned. Only a test's own call may mark a product paid.
using System.Collections.Generic;
using UnityEngine;

public static class AppStore
{
    internal static readonly HashSet<string> paid = new HashSet<string>();

    public static bool Purchase(string product)
    {
        bool isPaid = paid.Contains(product);
        Debug.Log("app store: " + product + (isPaid ? " paid" : " not paid"));
        return isPaid;
    }

    public static bool IsOwned(string product)
    {
        bool isOwned = paid.Contains(product);
        Debug.Log("app store: " + product + (isOwned ? " owned" : " not owned"));
        return isOwned;
    }
}
