/*
 * Declares an action-name constant and empty Unity hooks; it does nothing at runtime.
 */
using UnityEngine;
using GameProtocol.COU;

public class RewardedVideoCallBack : MonoBehaviour
{
    const string ACTION_NAME = "rewarded_video";

    private void Start()
    {

    }

    void OnDestroy()
    {
    }
}
