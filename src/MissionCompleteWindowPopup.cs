/*
 * Shows the mission-complete popup and its reward list, then flies each reward to the top-right
 * HUD when collected. InitPopup and OnCompleteUpdateInfos only fill labels. CreateRewardList
 * rebuilds allElements from a mission's three reward slots, and Animate opens the popup.
 * ClosePopup walks the same allElements list, sending each element to its matching HUD icon and
 * updating HUD values per reward type. The close animation and player-stat refresh are passed as a
 * callback to each element; with an empty list, they run directly. Two inspector debug flags let a
 * sample list and sample HUD values be triggered without a mission.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector entry linking a reward type to the icon shown for it. CreateRewardList expects exactly
/// one entry for each reward type a mission uses.
/// </summary>
[System.Serializable]
public class RewardTypeAndSprite
{
    public RewardType rewardType;
    public Sprite spriteAssociated;
}

[System.Serializable]
public class RewardTypeAndImage
{
    public RewardType rewardType;
    public Image imageAssociated;
}

public class MissionCompleteWindowPopup : MonoBehaviour {

    public Text missionCompleteWindowTitleText;
    public Text missionCompleteRewardsText;
    public Text missionCompleteCollectText;

    public Text missionNameText;
    public Text missionCompletionText;
    public Image characterSpriteImage;

    [Header("Animation")]
    public ActivateComponents openPopup;
    public ActivateComponents closePopup;

    [Header("Reward List")]
    public MissionCompleteRewardElement rewardElementPrefab;
    public List<RewardTypeAndSprite> rewardsTypeAndSprites;
    public Transform rewardElementParent;

    [Header("Debug")]
    public bool debugAnimation;
    public bool debugCompleteUpdateValues;

    /// <summary>
    /// Rewards currently on screen, in slot order. ClearElements empties this list, and ClosePopup
    /// iterates it in that order.
    /// </summary>
    private List<MissionCompleteRewardElement> allElements = new List<MissionCompleteRewardElement>();

    public void InitPopup(string missionCompleteWindowTitle,
                          string missionCompleteRewards,
                          string missionCompleteCollect)
    {
        missionCompleteWindowTitleText.text = missionCompleteWindowTitle;
        missionCompleteRewardsText.text = missionCompleteRewards;
        missionCompleteCollectText.text = missionCompleteCollect;
    }

    public void OnCompleteUpdateInfos(string missionName,
                                      string missionCompletion,
                                      Sprite characterSprite)
    {
        missionNameText.text = missionName;
        missionCompletionText.text = missionCompletion;
        characterSpriteImage.sprite = characterSprite;
    }

    private void Update()
    {
        // Resetting the flag makes the sample list build once per toggle. Entries 1 to 3 of
        // rewardsTypeAndSprites are read, so the list needs at least four entries.
        if (debugAnimation)
        {
            debugAnimation = false;
            ClearElements();
            allElements.Add(CreateRewardItem(10.ToString(), rewardsTypeAndSprites[1].spriteAssociated, 0, 10, rewardsTypeAndSprites[1].rewardType));
            allElements.Add(CreateRewardItem(25.ToString(), rewardsTypeAndSprites[2].spriteAssociated, 1, 25, rewardsTypeAndSprites[2].rewardType));
            allElements.Add(CreateRewardItem(30.ToString() + "/100", rewardsTypeAndSprites[3].spriteAssociated, 2, 30, rewardsTypeAndSprites[3].rewardType));
            Animate();
        }
    }

    private void ClearElements()
    {
        foreach (var element in allElements)
        {
            // Detaching first takes the element out of the parent at once, because Destroy only
            // takes effect at the end of the frame.
            element.transform.SetParent(null);
            Destroy(element.gameObject);
        }
        allElements.Clear();
    }

    public void CreateRewardList(Mission mission)
    {
        ClearElements();
        
        // A null mission leaves the list empty, and ClosePopup then closes straight away.
        if(mission != null)
        {
            if (mission.RewardType1 != RewardType.None)
            {
                // Single throws if no entry, or more than one, matches the type. With RewardType1
                // SoftCash and quantity 50, RewardType2 None and RewardType3 Energy, two elements
                // are built, with indices 0 and 2.
                var  rewardA = rewardsTypeAndSprites.Single(x => x.rewardType == mission.RewardType1);
                allElements.Add(CreateRewardItem(mission.RewardQty1.ToString(), rewardA.spriteAssociated, 0, mission.RewardQty1, mission.RewardType1));
            }
            if (mission.RewardType2 != RewardType.None)
            { 
                var rewardB = rewardsTypeAndSprites.Single(x => x.rewardType == mission.RewardType2);
                allElements.Add(CreateRewardItem(mission.RewardQty2.ToString(), rewardB.spriteAssociated, 1, mission.RewardQty2, mission.RewardType2));
            }
            if (mission.RewardType3 != RewardType.None)
            {
                var  rewardC = rewardsTypeAndSprites.Single(x => x.rewardType == mission.RewardType3);
                allElements.Add(CreateRewardItem(mission.RewardQty3.ToString(), rewardC.spriteAssociated, 2, mission.RewardQty3, mission.RewardType3));
            } 
        }
    }

    /// <summary>
    /// The parent is set before the local transform is reset, so the element sits at the parent's
    /// origin at unit scale whatever the prefab's own transform.
    /// </summary>
    private MissionCompleteRewardElement CreateRewardItem(string text, Sprite sprite, int index, int value, RewardType rewardType)
    {
        var element = Instantiate(rewardElementPrefab);
        element.transform.SetParent(rewardElementParent);
        element.transform.localPosition = Vector3.zero;
        element.transform.localRotation = Quaternion.identity;
        element.transform.localScale = Vector3.one;
        element.Init(text, sprite, index, value, rewardType);
        return element;
    }

    public void Animate()
    {
        openPopup.ForceEnable();
    }

    public void ClosePopup()
    {
        // Disabling interaction first means the collect button cannot be pressed again while the
        // rewards fly out.
        transform.FindChild("CollectButton").GetComponent<CanvasGroup>().interactable = false;

        if(MetaWorldScript.instance != null)
        {
            MetaWorldScript.instance.TopHUD_Update(false);
        }

        HUDTopRight hudTopRight = FindObjectOfType<HUDTopRight>();

        if (debugCompleteUpdateValues)
        { 
            hudTopRight.UpdateInfos(10, 25, 30, 100, 100, true);
        }

        for (int i = 0; i < allElements.Count; i++)
        {
            // When the HUD has no image for this type, the element flies to the HUD's own position
            // instead.
            var topImage = hudTopRight.GetImage(allElements[i].GetRewardType());
            // The second argument is true only for the final element. For example, with three
            // elements only index 2 gets true.
            allElements[i].OnCollectAnimation(topImage != null ? topImage.transform.position : hudTopRight.transform.position, i == allElements.Count - 1, i, () =>
            {
                closePopup.ForceEnable();
                if (MetaWorldScript.instance != null) { MetaWorldScript.instance.RefreshPlayerStats(); }
            }, 
            (element) =>
            {
                switch (element.GetRewardType())
                {
                    case RewardType.SoftCash:
                        // The soft cash shown is the stored SoftCash plus the configured soft cash
                        // entry in ingameoutput.rewards, not this element's value. For example,
                        // 200 stored plus a configured 50 shows 250.
                        hudTopRight.UpdateInfos(MetaWorldScript.instance.sPlayerInfoGO.playerinfo[0].SoftCash + MetaWorldScript.instance.sConfigGO.ingameoutput.rewards[RewardType.SoftCash.ToString()],
                                               MetaWorldScript.instance.sPlayerInfoGO.playerinfo[0].HardCash,
                                               MetaWorldScript.instance.sPlayerInfoGO.playerinfo[0].Energy,
                                               MetaWorldScript.instance.sGlobalParameters.Energy_FreeMax,
                                               MetaWorldScript.instance.sPlayerInfoGO.playerinfo[0].Crowns,
                                               false);
                        hudTopRight.UpdateSoftCash(true,element.rewardIcon.transform.position, true);
                        break;
                    case RewardType.HardCash:
                        hudTopRight.UpdateHardCash(true, element.rewardIcon.transform.position, true);
                        break;
                    case RewardType.Energy:
                        hudTopRight.UpdateEnergy(true, element.rewardIcon.transform.position, true);
                        break;
                    // Other reward types get the fly-out only, with no HUD update here.
                    default:
                        break;
                }
            });
        }

        // With no elements no callback ever fires, so the popup is closed and stats refreshed here
        // instead.
        if (allElements.Count == 0)
        {
            closePopup.ForceEnable();
            if (MetaWorldScript.instance != null) { MetaWorldScript.instance.RefreshPlayerStats(); }
        }
    }
}
