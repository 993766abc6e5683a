/*
 * Relays rewarded-video rewards. Awake publishes the instance, OnEnable and OnDisable attach and
 * detach the IronSource reward handler, and ShowVideo plays a video only when one is available.
 */
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager Instance;

    public static event Action onVideoForSpeedUpQuestShown;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        IronSource.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
    }

    void OnDisable()
    {
        IronSource.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
    }

    public void ShowVideo(string placement)
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo(placement);
        }
    }

    void RewardedVideoAdRewardedEvent(string placement)
    {
        // Rewards for other placements are ignored, and the null check skips raising the event
        // when nothing has subscribed.
        if (placement == "SpeedUpQuest" && onVideoForSpeedUpQuestShown != null)
        {
            onVideoForSpeedUpQuestShown();
        }
    }
}
