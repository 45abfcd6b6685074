// Stand-in for the ad service: it prints which ad would show; no network.
using System;

public class AdManager
{
    public static AdManager Instance { get; } = new AdManager();

    public void ShowBanner()
    {
        Console.WriteLine("[ad] banner");
    }

    public void ShowInterstitial()
    {
        Console.WriteLine("[ad] interstitial");
    }
}
