using System;
using Facebook.Unity;
using GameProtocol.ACC;
using UnityEngine;
using UnityEngine.Advertisements;


[Serializable]
public class VideoWatchedEvent : UnityEngine.Events.UnityEvent<int>
{

}


/// <summary>
/// Grants a reward through videoWatchedEvent only after a rewarded ad finishes playing.
/// </summary>
public class RewardedVideo : MonoBehaviour
{
    public VideoWatchedEvent videoWatchedEvent;
   

    private string rewardedVideoZone;

    /// <summary>
    /// Button state is set only when the object is enabled, and is not refreshed if an ad becomes
    /// ready while it stays enabled.
    /// </summary>
    private void OnEnable()
    {
        // To interact button rewardVideo

        if (GetRewardedAdsReady())
        {
            // Check SDK to set interactable Button
            gameObject.GetComponent<CoUp.View.UIButton>().interactable = true;
        }
        else
        {
            gameObject.GetComponent<CoUp.View.UIButton>().interactable = false;
        }
    }

    public void ContinuePlay()
    {

    }

    /// <summary>
    /// Shows the rewarded ads.
    /// </summary>
    public void ShowRewardedAds()
    {
        // This check also chooses the zone that Advertisement.Show uses below, so it must run
        // before showing.
        if (GetRewardedAdsReady())
        {

            ShowOptions options = new ShowOptions
            {
                resultCallback = result =>
                {
                    // Skipped or failed ads give no reward.
                    if (result == ShowResult.Finished)
                    {
                        // Release to Get Rewarded Ads
                        CheckRewardedAds();
                    }
                }
            };

            Advertisement.Show(rewardedVideoZone, options);
        }
    }

    /// <summary>
    /// Checks the rewarded ads and release the rewarded ads
    /// </summary>
    void CheckRewardedAds()
    {
        videoWatchedEvent.Invoke(1);

        if (View.GamePlay.DuaCho.RacingDogView.Instance != null)
        {
            View.GamePlay.DuaCho.RacingDogView.Instance.isGetFreeCoin = true;
        }
    }

    /// <summary>
    /// Tries "rewardedVideo" first, then "rewardedVideoZone", and leaves rewardedVideoZone set to
    /// the last id it checked.
    /// </summary>
    public bool GetRewardedAdsReady()
    {
        // Set default zone
        rewardedVideoZone = "rewardedVideo";

        // Check Rewarded Video
        if (Advertisement.IsReady(rewardedVideoZone))
        {
            return true;
        }

        // Set default zone
        rewardedVideoZone = "rewardedVideoZone";

        // Check Rewarded Video
        if (Advertisement.IsReady(rewardedVideoZone))
        {
            return true;
        }

        return false;
    }
}
