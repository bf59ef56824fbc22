/*
 * Keeps one ad back end behind a static instance set in Awake. Initialize creates an AndroidAd,
 * and each public call is forwarded to it; before Initialize, every call does nothing or returns
 * false.
 */
using UnityEngine;

public class AdManager : Manager 
{
	private static AdManager s_instance = null;

	public static AdManager Instance
	{
		get
		{
			return s_instance;
		}
	}

	private void Awake()
	{
		s_instance = this;
	}

    private AdBase m_ad;

	public AdManager()
	{

	}

    public override void Initialize()
    {
        // The AndroidAd constructor already calls its own Initialize, so no further set-up call is
        // made here.
        m_ad = new AndroidAd();
    }

    public override bool HasInitialized()
    {
        return true;
    }

    public override void UpdateManager(float dt)
    {
        if (m_ad == null)
            return;

        // Called on every manager update; AndroidAd does not override Request, so this reaches the
        // empty base method.
        m_ad.Request();
    }

    public void GenerateAd()
    {
        if (m_ad == null)
            return;

        m_ad.Generate();
    }

    public void HideAd()
    {
        if (m_ad == null)
            return;

        m_ad.Hide();
    }
    
    public bool IsAdVisible()
    {
        if (m_ad == null)
            return false;

        return m_ad.IsVisible();
    }
}
