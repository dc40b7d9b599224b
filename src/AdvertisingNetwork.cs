using UnityEngine;

/// <summary>
/// One ad network among those GameManager uses; networkIndex tells which one showed a video.
/// </summary>
public abstract class AdvertisingNetwork : MonoBehaviour {

	public int networkIndex;

	public abstract void initialize();

	public abstract bool available();

	public abstract void cacheInterstitial();

	public abstract bool hasInterstitial();

	public abstract void showInterstitial();

	public abstract void cacheVideo();

	public abstract bool hasVideo();

	public abstract int showVideo();
}
