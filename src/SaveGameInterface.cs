/*
 * Holds one set of game state in public fields with no behavior: player, spirit, skin and mission
 * data, the map structure, settings, collected cards and tutorial and HUD flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveGameInterface
{
    public PlayerInfo               playerinfo;
    public SpiritInstance[]         spiritinstance;
    public Skin[]                   skinscript;
    public MissionInstance[]        missioninstance;
    public ActiveMission[]          activemission;
    public MetaWorldScript.mapStruct   mapstruct;
    public Settings                    settings;
    public List<int>                   collectedcards;
    /// <summary>
    /// Nullable, so it can hold no time at all rather than some default date.
    /// </summary>
    public System.DateTime?            lastenergyrefilltime;
    public bool                        tutorialdone;
    public bool                        firsttimetutorialdone;
    public bool                        bottomRightHUDEnable;
}
