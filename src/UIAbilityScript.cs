/*
 * Clicking this object toggles ability mode on every active unit in the game world. Units not yet
 * in ability mode preview and select an ability, and units already in it leave it and have their
 * previews cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAbilityScript : MonoBehaviour {
	GameObject GameWorld;
	GameWorldScript sGameWorld;

	private Material SpiritMaterial;

	public int AbilityID;

	void Start () {
		// Needs an object tagged GameWorld, and must run before any click because OnMouseDown
		// reads sGameWorld.
		GameWorld = GameObject.FindGameObjectWithTag("GameWorld");
		sGameWorld = GameWorld.GetComponent<GameWorldScript>();
	}
	
	// Update is called once per frame
	void Update () {		
	}
	

	void OnMouseDown () {			
		for (int i=0;i<sGameWorld.sInstanciatedUnit.Length;i++) {
			if (sGameWorld.sInstanciatedUnit[i].isActive == true) {
				if (sGameWorld.sInstanciatedUnit[i].AbilityEnable == false){
					// AbilityID is a slot in the unit's Spirit array, not the ability itself: with
					// AbilityID 1, the unit uses whatever index Spirit[1] holds.
					int abilityIndex = sGameWorld.sInstanciatedUnit[i].UnitAbilities.Spirit[AbilityID];
					sGameWorld.sInstanciatedUnit[i].AbilityPreview(abilityIndex);
					sGameWorld.sInstanciatedUnit[i].AbilityEnable = true;
					sGameWorld.sInstanciatedUnit[i].CurrentAbilityIndex = abilityIndex;

				} else {
					// A second click turns the mode off and clears both previews.
					sGameWorld.sInstanciatedUnit[i].AbilityEnable = false;
					sGameWorld.sInstanciatedUnit[i].FlushAbilityPreview();
					sGameWorld.sInstanciatedUnit[i].FlushAOEPreview();
				}

			}
		}
	}
}
