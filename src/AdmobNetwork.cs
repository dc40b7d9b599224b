/*
 * An AdvertisingNetwork whose overrides report the network as available but never holding an
 * interstitial or video, so callers relying on hasInterstitial or hasVideo never show one here;
 * showVideo just returns this network's networkIndex.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdmobNetwork : AdvertisingNetwork
{
    public string interstitialId;

    public override void initialize()
    {

       

    }

    protected void onVideoWatched()
    {

    }

    public override bool available()
    {
        return true;
    }

    public override void cacheInterstitial()
    {
    }

    public override bool hasInterstitial()
    {
        return false;
    }

    public override void showInterstitial()
    {
    }

    public override void cacheVideo()
    {
    }

    public override bool hasVideo()
    {
        return false;
    }

    public override int showVideo()
    {
        return networkIndex;
    }
}
