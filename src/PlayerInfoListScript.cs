/*
 * Holds an array of serializable player records (level, experience, currencies, name, energy,
 * slots, damage and equipped spirits) in a component kept across scene loads.
 */
using UnityEngine;

[System.Serializable]
public class PlayerInfo{
	
	public int PlayerLevel;
	public int Experience;
	public bool WaitingToLevelUp;
	public int SoftCash;
	public int HardCash;
	public string PlayerName;
	public int Energy;
	public int Crowns;
	public int[] slots;
	public float[] damage;

	public bool AutoEquipOn;
	public int[] slot0equipedspirits;
	public int[] slot1equipedspirits;
	public int[] slot2equipedspirits;
}

public class PlayerInfoListScript : MonoBehaviour {
	public PlayerInfo[] playerinfo;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

}
