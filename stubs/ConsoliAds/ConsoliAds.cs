// Stand-in for the ConsoliAds ad service: prints what it would show once initialized, nothing
// before. No ad network is reached.
using System;

public class ConsoliAds
{
    static ConsoliAds instance;
    bool initialized;

    public static ConsoliAds Instance
    {
        get { return instance ?? (instance = new ConsoliAds()); }
    }

    internal static void Reset()
    {
        instance = null;
    }

    public void initialize(bool userConsent)
    {
        initialized = true;
        Console.WriteLine("ConsoliAds: initialized, user consent " + userConsent);
    }

    public void ShowInterstitial(int sceneIndex)
    {
        if (initialized)
            Console.WriteLine("ConsoliAds: interstitial for scene " + sceneIndex);
    }

    public void ShowBanner(int sceneIndex)
    {
        if (initialized)
            Console.WriteLine("ConsoliAds: banner for scene " + sceneIndex);
    }
}
