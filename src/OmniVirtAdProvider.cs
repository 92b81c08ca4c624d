/*
 * Wraps a single loaded VR ad. The constructor starts loading it after a two-second wait. ShowAd
 * raises visibility true, plays the ad, polls every frame until it completes, raises visibility
 * false and then loads a fresh ad.
 */
using System.Threading.Tasks;
using OmniVirt;
using UnityEngine;
using UnityEngine.XR;

public class OmniVirtAdProvider : IAdProvider
{
    public event AdVisibilityHandler OnAdVisibilityChanged;

    private int adSpaceId;
    private VRAd ad;

    public OmniVirtAdProvider(int adSpaceId)
    {
        this.adSpaceId = adSpaceId;
        ReloadAd();
    }

    private async void ReloadAd()
    {
        await new WaitForSeconds(2f);
        
        if (ad != null)
        {
            // The previous ad is unloaded before a new one replaces it.
            ad.Unload();
            ad = null;
        }
        
        ad = new VRAd(adSpaceId);
        ad.AdStatusChanged += this.Ad_AdStatusChanged;
        ad.LoadAd();
    }

    private void Ad_AdStatusChanged()
    {
        Debug.Log("Ad State Changed: " + ad.adState);
    }

    public bool IsReady()
    {
        return ad != null && ad.IsReady();
    }


    public async Task ShowAd(string id)
    {
        if (!IsReady())
        {
            Debug.LogWarning("Ad is not ready.");
            // Returns without raising any visibility event.
            return;
        }

        OnAdVisibilityChanged(true);
        ad.Show(XRSettings.enabled);

        while(!ad.IsCompleted())
            await new WaitForEndOfFrame();

        OnAdVisibilityChanged(false);
        ReloadAd();
    }
}
