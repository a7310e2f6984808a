/*
 * Fills four input fields with the first player record's soft cash, energy, experience and hard
 * cash each time UpdateUI is called; nothing here reads the fields back.
 */
using UnityEngine;
using UnityEngine.UI;

public class Debug_Menu : MonoBehaviour {

	public InputField SoftCashField;
	public InputField EnergyField;
	public InputField XPField;
	public InputField HCField;

	// Shows the player's current values in the fields
	public void UpdateUI() {
		PlayerInfo playerinfo = MetaWorldScript.instance.sPlayerInfoGO.playerinfo[0];
		SoftCashField.text = playerinfo.SoftCash.ToString();
		EnergyField.text = playerinfo.Energy.ToString();
		XPField.text = playerinfo.Experience.ToString();
		HCField.text = playerinfo.HardCash.ToString();
	}
}
