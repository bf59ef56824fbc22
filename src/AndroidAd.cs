/*
 * Unity Ads back end. The constructor initialises the service when the platform supports it,
 * Generate shows an ad only once the service is initialised and an ad is ready, and IsVisible
 * reports whether one is showing.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AndroidAd : AdBase
{
	private const bool IS_TESTING = false;

    private const string AD_ID = "YOUR_GAME_ID";

    public AndroidAd()
    {
        Initialize();
    }

    public override void Initialize()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(AD_ID, IS_TESTING);
            Advertisement.allowPrecache = true;
        }
    }

    public override void Generate()
    {
        if (Advertisement.isInitialized && Advertisement.isReady())
        {
            Advertisement.Show();
        }
    }

    public override bool IsVisible()
    {
        if (Advertisement.isInitialized)
        {
            return Advertisement.isShowing;
        }

        return false;
    }
}
