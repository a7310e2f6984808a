/*
 * Holds part of the meta-world map script: a serializable map-state record, keys for stored
 * notification IDs, two coroutines that load the Gym1 scene after a delay, and a copy of the
 * player's current stats into the analytics super-parameters. Both coroutines stop the InitManager
 * ping just before calling Application.LoadLevel. The longer coroutine first starts the cloud,
 * map-hide and fade-to-black animations, then waits before loading.
 */
using UnityEngine;
using System.Collections;
using Blaze;
using GalviVia;
using DG.Tweening;
using System;

public partial class MetaWorldScript : MonoBehaviour
{

    /// <summary>
    /// Per-zone flags and levels are parallel arrays indexed by zone. The two timer pairs hold a
    /// remaining time and a last time, one pair for rewards and one for opponents.
    /// </summary>
    [System.Serializable]
    public struct mapStruct
    {
        public bool[] ZoneEnable;
        public bool[] ZoneOccupied;
        public bool[] ZoneNew;
        public int[] ZoneLevel;
        public float timeUntilReward;
        public System.DateTime lastRewardTime;
        public float timeUntilOpponent;
        public System.DateTime lastOpponentTime;
    } //mapStruct

    #region Reward

    private static readonly string PrefKey_Away24hNotificationID = "Away24hNotificationID";
    private static readonly string PrefKey_Away48hNotificationID = "Away48hNotificationID";
    private static readonly string PrefKey_RefillNotificationID = "RefillNotificationID";
    private static readonly string PrefKey_CrystalNotificationID = "CrystalNotificationID";

    private System.Collections.IEnumerator WaitSceneChange2(float waitTime)
    {

        yield return new WaitForSeconds(waitTime);

        Debug.Log("Time: " + Time.time);
        InitManager.Instance.StopPing();
        Application.LoadLevel("Gym1");
    } //WaitSceneChange

    private System.Collections.IEnumerator WaitSceneChange(float waitTime)
    {
        // Removing the handler before adding it keeps it subscribed only once, even if this
        // coroutine is started more than once.
        showCloudsFromTopAnimation.onCompleteAnimationAction -= OnCompleteCloudShowFromTopAnimationCallback;
        showCloudsFromTopAnimation.onCompleteAnimationAction += OnCompleteCloudShowFromTopAnimationCallback;

        showCloudsFromTopAnimation.enabled = true;
        GameObject transitionClouds = GameObject.Find("TransitionCloudsReward");
        if (transitionClouds != null)
        {
            // Every direct child cloud is activated; deeper descendants are left as they are.
            foreach (Transform cloud in transitionClouds.transform) cloud.gameObject.SetActive(true);
        }
        hideMapAnimation.enabled = true;

        // Unlike the cloud lookup above, this result is not null-checked, so an object named
        // FadeToBlackScreenMeta carrying an Animatable must be in the scene.
        GameObject.Find("FadeToBlackScreenMeta").GetComponent<Animatable>().FadeIn(null);

        yield return new WaitForSeconds(waitTime);

        InitManager.Instance.StopPing();
        Application.LoadLevel("Gym1");
    } //WaitSceneChange

    public void AM_UpdateSuperParameters()
    {
        // Every value comes from the first playerinfo entry, so that entry must exist.
        AnalyticsManager.Instance.superparameters.hardCashCurrent = sPlayerInfoGO.playerinfo[0].HardCash;
        AnalyticsManager.Instance.superparameters.softCashCurrent = sPlayerInfoGO.playerinfo[0].SoftCash;
        AnalyticsManager.Instance.superparameters.energyCurrent = sPlayerInfoGO.playerinfo[0].Energy;
        AnalyticsManager.Instance.superparameters.xpCurrent = sPlayerInfoGO.playerinfo[0].Experience;
        AnalyticsManager.Instance.superparameters.crownsCurrent = sPlayerInfoGO.playerinfo[0].Crowns;
        AnalyticsManager.Instance.superparameters.playerLevel = sPlayerInfoGO.playerinfo[0].PlayerLevel;
    }

    #endregion
} //MetaWorldScript
