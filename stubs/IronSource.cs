// Stand-in for the IronSource ad network: a rewarded video is ready unless the host says none is
// (rewardedVideoReady); showing one reports its reward at once.
using System;

public class IronSource
{
    public static readonly IronSource Agent = new IronSource();

    public static event Action<string> onRewardedVideoAdRewardedEvent;

    public bool rewardedVideoReady = true;

    public bool isRewardedVideoAvailable() { return rewardedVideoReady; }

    public void showRewardedVideo(string placementName)
    {
        if (rewardedVideoReady && onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(placementName);
    }
}
