// Stand-in for the mobile ad network's SDK, a service that can't be had here: it shows no ad, logs
// the one asked for and reports it watched to the end on the next frame.
using System;
using UnityEngine;

public static class AdService
{
    public static void Show(string placement, Action<bool> finished)
    {
        Debug.Log("Ad shown: " + placement);
        Engine.Later(() =>
        {
            if (finished != null)
            {
                finished(true);
            }
        });
    }
}
