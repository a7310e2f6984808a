/*
 * Defines the serializable Mission record, covering objectives, rewards, requirements, the
 * activation window and selections. It also defines a component that holds an inspector-filled
 * array of missions and survives scene loads.
 */
using System;
using GalviVia;
using UnityEngine;

[System.Serializable]
public class Mission
{
    public string MissionID;
    public string MissionIcon;
    public string TitleString;
    public string Character_SkinID;
    public string DescriptionString;
    public string CompletionString;
    public bool IsGeneric ;
    public string DialogIntro;
    public string DialogOutro;
    public int LevelRequirement;
    public string MissionRequirement1;
    public string MissionRequirement2;
    public string MissionRequirement3;
    /// <summary>
    /// Objectives and rewards come as three fixed type and quantity pairs rather than as arrays.
    /// </summary>
    public ObjectiveType ObjectiveType1;
    public int ObjectiveQty1;
    public ObjectiveType ObjectiveType2;
    public int ObjectiveQty2;
    public ObjectiveType ObjectiveType3;
    public int ObjectiveQty3;
    public RewardType RewardType1;
    public int RewardQty1;
    public RewardType RewardType2;
    public int RewardQty2;
    public RewardType RewardType3;
    public int RewardQty3;
    public string PreBuiltLevel;
    /// <summary>
    /// Unity does not serialize DateTime fields, so only the string fields beside them keep a value
    /// set in the inspector.
    /// </summary>
    public System.DateTime ActivationDateTime;
    public string ActivationDateTime_Int;
    public System.DateTime DeactivationDateTime;
    public string DeactivationDateTime_Int;
    public bool DisplayTimer;
    public int RelativeDuration;
    public string SelectionRewardType;
    public string Selection1;
    public string Selection2;
    public string Selection3;
    public int  Zone; 
}


public class MissionsListScript : MonoBehaviour
{
    public Mission[] mission;

    void Awake()
    {
        DontDestroyOnLoad(this);
    } //Awake
}
