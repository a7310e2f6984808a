/*
 * Drives the battle HUD for six units, indexed 0 to 5, and the fixed UI slots that show them.
 * UpdateStatusVariables turns each live unit's move and attack modifiers and its active damage and
 * shield effects into per-unit enable and sign flags, then UpdateStatusIcons shows, pops in and
 * tints the matching icons. InitHealth fills playorder, with friends in slots 0 to 2 and enemies
 * in slots 3 to 5, colours the bars and sets InitHealthDone. ExecuteHealth does nothing until that
 * flag is set; after that it eases each unit's displayed health and boost toward the real values
 * and draws pulsing previews of anticipated damage and boost. The DisplayConfirm and HideConfirm
 * pair toggles the confirm buttons and arrow, and FlushAllAnticipatedBoost clears the anticipated
 * values so the previews shrink on the next ExecuteHealth pass.
 */
using UnityEngine;
using UnityEngine.UI;
using Blaze;
using System.Xml.Serialization;

public partial class GameWorldScript : MonoBehaviour {

	/*****UPDATING STATUS VARIABLES*****/

	private void UpdateStatusVariables() {
		// The loop runs over unit indices, not UI slots. UpdateStatusIcons later maps each index
		// to a slot.
		for(int i = 0; i < 6; i++) {
			// Dead units are skipped entirely, so their flags keep whatever values they had on the
			// last pass while they were alive.
			if(!sInstanciatedUnit[i].isDead) {
				//Move
				if(sInstanciatedUnit[i].ExtraMove < 0) {
					UI_Status_MoveEnable[i] = true;
					UI_Status_MoveSign[i] = -1;
				}
				else if(sInstanciatedUnit[i].ExtraMove == 0){
					UI_Status_MoveEnable[i] = false;
					UI_Status_MoveSign[i] = 0;
				}
				else {
					UI_Status_MoveEnable[i] = true;
					UI_Status_MoveSign[i] = 1;
				}
				//Attack
				if(sInstanciatedUnit[i].ExtraAttack < 0) {
					UI_Status_AttackEnable[i] = true;
					UI_Status_AttackSign[i] = -1;
				}
				else if(sInstanciatedUnit[i].ExtraAttack == 0){
					UI_Status_AttackEnable[i] = false;
				}
				else {
					UI_Status_AttackEnable[i] = true;
					UI_Status_AttackSign[i] = 1;
				}
				//Damage
				float ExtraDamage = 0;
				// Only effects that still have turns left count. Their impactOverTime values are
				// summed, so a +3 and a -3 damage effect cancel to 0 and hide the icon.
				for(int j = 0; j < sInstanciatedUnit[i].effectslist.Count; j++) {
					if(sInstanciatedUnit[i].effectslist[j].numberOfTurns > 0 &&
					   sInstanciatedUnit[i].effectslist[j].type == EffectType.Damage) {
						ExtraDamage += sInstanciatedUnit[i].effectslist[j].impactOverTime;
					}
				} 
				if(ExtraDamage < 0) {
					UI_Status_DamageEnable[i] = true;
					UI_Status_DamageSign[i] = -1;
				}
				else if(ExtraDamage == 0){
					UI_Status_DamageEnable[i] = false;
				}
				else {
					UI_Status_DamageEnable[i] = true;
					UI_Status_DamageSign[i] = 1;
				}
				//Shield
				float ExtraShield = 0;
				for(int j = 0; j < sInstanciatedUnit[i].effectslist.Count; j++) {
					if(sInstanciatedUnit[i].effectslist[j].numberOfTurns > 0 &&
					   sInstanciatedUnit[i].effectslist[j].type == EffectType.Shield) {
						ExtraShield += sInstanciatedUnit[i].effectslist[j].impactOverTime;
					}
				} 
				if(ExtraShield < 0) {
					UI_Status_ShieldEnable[i] = true;
					UI_Status_ShieldSign[i] = -1;
				}
				else if(ExtraShield == 0){
					UI_Status_ShieldEnable[i] = false;
				}
				else {
					UI_Status_ShieldEnable[i] = true;
					UI_Status_ShieldSign[i] = 1;
				}
			}
		}
		// Runs after every unit's flags are set, so the icons reflect the complete pass.
		UpdateStatusIcons();
	}

	private void UpdateStatusIcons() {
		for(int i = 0; i < 6; i++) {
			// The flags are indexed by unit, but UI_Status is indexed by the slot that
			// ReturnPlayPosition returns for that unit.
			int pp = ReturnPlayPosition(i);
			if(!UI_Status_AttackEnable[i]) {
				UI_Status[pp].transform.FindChild("StatusRoot/StatusAttack").gameObject.SetActive(false);
			}
			else {
				// PopIn only fires when the icon goes from hidden to shown. An icon that stays
				// enabled across calls is just recoloured and does not replay its pop.
				if(!UI_Status[pp].transform.FindChild("StatusRoot/StatusAttack").gameObject.activeInHierarchy) {
					UI_Status[pp].transform.FindChild("StatusRoot/StatusAttack").gameObject.SetActive(true);
					UI_Status[pp].transform.FindChild("StatusRoot/StatusAttack").GetComponent<Animatable>().PopIn();
				}
				// A positive attack modifier gets the green tint and a negative one gets the
				// yellow tint. A sign of 0 leaves the current colour unchanged.
				if(UI_Status_AttackSign[i] == 1) {
					UI_Status[pp].transform.FindChild("StatusRoot/StatusAttack").GetComponent<RawImage>().color = new Color32(100,250,0,255);
				}
				else if(UI_Status_AttackSign[i] == -1) {
					UI_Status[pp].transform.FindChild("StatusRoot/StatusAttack").GetComponent<RawImage>().color = new Color32(230,205,55,255);
				}
			}
			if(!UI_Status_ShieldEnable[i]) {
				UI_Status[pp].transform.FindChild("StatusRoot/StatusShield").gameObject.SetActive(false);
			}
			else {
				if(!UI_Status[pp].transform.FindChild("StatusRoot/StatusShield").gameObject.activeInHierarchy) {
					UI_Status[pp].transform.FindChild("StatusRoot/StatusShield").gameObject.SetActive(true);
					UI_Status[pp].transform.FindChild("StatusRoot/StatusShield").GetComponent<Animatable>().PopIn();
				}
				if(UI_Status_ShieldSign[i] == 1) {
					UI_Status[pp].transform.FindChild("StatusRoot/StatusShield").GetComponent<RawImage>().color = new Color32(100,250,0,255);
				}
				else if(UI_Status_ShieldSign[i] == -1) {
					UI_Status[pp].transform.FindChild("StatusRoot/StatusShield").GetComponent<RawImage>().color = new Color32(230,205,55,255);
				}
			}

			if(!UI_Status_DamageEnable[i]) {
				UI_Status[pp].transform.FindChild("StatusRoot/StatusDamage").gameObject.SetActive(false);
			}
			else {
				if(!UI_Status[pp].transform.FindChild("StatusRoot/StatusDamage").gameObject.activeInHierarchy) {
					UI_Status[pp].transform.FindChild("StatusRoot/StatusDamage").gameObject.SetActive(true);
					UI_Status[pp].transform.FindChild("StatusRoot/StatusDamage").GetComponent<Animatable>().PopIn();
				}
				// The damage colours are the reverse of the other stats. A negative summed
				// damage-over-time is shown green and a positive one is shown yellow.
				if(UI_Status_DamageSign[i] == -1) {
					UI_Status[pp].transform.FindChild("StatusRoot/StatusDamage").GetComponent<RawImage>().color = new Color32(100,250,0,255);
				}
				else if(UI_Status_DamageSign[i] == 1) {
					UI_Status[pp].transform.FindChild("StatusRoot/StatusDamage").GetComponent<RawImage>().color = new Color32(230,205,55,255);
				}
			}
			if(!UI_Status_MoveEnable[i]) {
				UI_Status[pp].transform.FindChild("StatusRoot/StatusMove").gameObject.SetActive(false);
			}
			else {
				if(!UI_Status[pp].transform.FindChild("StatusRoot/StatusMove").gameObject.activeInHierarchy) {
					UI_Status[pp].transform.FindChild("StatusRoot/StatusMove").gameObject.SetActive(true);
					UI_Status[pp].transform.FindChild("StatusRoot/StatusMove").GetComponent<Animatable>().PopIn();
				}
				if(UI_Status_MoveSign[i] == 1) {
					UI_Status[pp].transform.FindChild("StatusRoot/StatusMove").GetComponent<RawImage>().color = new Color32(100,250,0,255);
				}
				else if(UI_Status_MoveSign[i] == -1) {
					UI_Status[pp].transform.FindChild("StatusRoot/StatusMove").GetComponent<RawImage>().color = new Color32(230,205,55,255);
				}
			}
		}
	}

	/*****INIT HUD TOP PREVIEW*****/

	public void Init_HUDTopPreview() {
		// The XP reward is the base per match plus the modifier times the level gap. For example,
		// a base of 50, a modifier of 10, an opponent at level 5 and a player at level 3 give 50 +
		// 10 × 2 = 70. The gap goes negative when the opponent is lower.
		HUD_TopPreview.transform.FindChild(
			"XPGroup/XP_Value").GetComponent<Text>().text = (sConfig.ingameinput.globalparam.XP_BasePerMatch +
			sConfig.ingameinput.globalparam.XP_ModifierPerLevelDifference*
			(sConfig.ingameinput.OpponentLevel - sConfig.ingameinput.playerInfoInput.PlayerLevel)).ToString();
		HUD_TopPreview.transform.FindChild(
			"Level").GetComponent<Text>().text = sConfig.ingameinput.OpponentLevel.ToString();
		HUD_TopPreview.transform.FindChild(
			"SoftCashGroup/SoftCash_Value").GetComponent<Text>().text = "100";//fake number of soft cash.
		// With zero crowns the whole crown group is hidden, so its value text is never written in
		// that case.
		if(sConfig.ingameinput.Crowns == 0) {
			HUD_TopPreview.transform.FindChild(
				"CrownGroup").gameObject.SetActive(false);
		}
		else {
			HUD_TopPreview.transform.FindChild(
				"CrownGroup/Crown_Value").GetComponent<Text>().text = sConfig.ingameinput.Crowns.ToString();
		}

	}

	/*****CONFIRM BUTTONS*****/
	
	public void DisplayConfirm(int index, int severity) {
		// The arrow is stopped and hidden first, so a repeated call with a different severity
		// never leaves an arrow from an earlier call.
		ConfirmArrow.transform.parent.GetComponent<OscillateScript>().StopOscillate();
		ConfirmArrow.SetActive(false);
		// Index 0 pairs the melee button with support, and index 1 pairs the range button with
		// support. Any other index shows support alone, relabelled with the plain "Confirm"
		// string.
		if(index == 0) {
			ConfirmButtonSupport.transform.FindChild("Text").GetComponent<Text>().text = Localization.Get("ConfirmSupport");
			ConfirmButtonMelee.SetActive(true);
			ConfirmButtonRange.SetActive(false);
			ConfirmButtonSupport.SetActive(true);
		}
		else if(index == 1) {
			ConfirmButtonSupport.transform.FindChild("Text").GetComponent<Text>().text = Localization.Get("ConfirmSupport");
			ConfirmButtonMelee.SetActive(false);
			ConfirmButtonRange.SetActive(true);
			ConfirmButtonSupport.SetActive(true);
		}
		else {
			ConfirmButtonSupport.transform.FindChild("Text").GetComponent<Text>().text = Localization.Get("Confirm");
			ConfirmButtonMelee.SetActive(false);
			ConfirmButtonRange.SetActive(false);
			ConfirmButtonSupport.SetActive(true);
		}
		// Index 2 forces severity to 0, so that choice never shows the arrow.
		if(index == 2) {
			severity = 0;
		}
		// Severity 1 flips the arrow 180 degrees about X and severity -1 leaves it unrotated. Both
		// start the parent oscillation. Any other severity leaves the arrow hidden from the reset
		// above.
		if(severity == 1) {
			ConfirmArrow.SetActive(true);
			ConfirmArrow.GetComponent<RectTransform>().localEulerAngles = new Vector3(180,0,0);
			ConfirmArrow.transform.parent.GetComponent<OscillateScript>().StartOscillate();
		}
		else if(severity == -1) {
			ConfirmArrow.SetActive(true);
			ConfirmArrow.GetComponent<RectTransform>().localEulerAngles = new Vector3(0,0,0);
			ConfirmArrow.transform.parent.GetComponent<OscillateScript>().StartOscillate();
		}
	}

	public void HideConfirm() {
		ConfirmButtonMelee.SetActive(false);
		ConfirmButtonRange.SetActive(false);
		ConfirmButtonSupport.SetActive(false);
		ConfirmArrow.transform.parent.GetComponent<OscillateScript>().StopOscillate();
		ConfirmArrow.SetActive(false);		
	}

	/*****INITIALIZE HEALTH*****/
	
	private void InitHealth() {
		// Restarts the pulse cycle that ExecuteHealth measures from, so the preview pulse begins
		// at alpha 0.
		PreviewAnimationTimer = Time.time;
		for(int i = 0; i < 3; i++) {
			// playorder maps a UI slot to a unit index, with slots 0 to 2 taken from
			// playorderFriends. ExecuteHealth relies on this mapping for every bar.
			playorder[i] = playorderFriends[i];
			// The bar colour is chosen from the element of the unit placed in the slot. Fire is
			// red, water is cyan, and every other element falls through to green.
			if(sInstanciatedUnit[playorderFriends[i]].UnitPrimaryElement == ElementalState.FireNormal) {
				UI_HealthBar[i].GetComponent<RawImage>().color = new Color32(244, 1, 0, 255);
				UI_HealthBarT[i].GetComponent<RawImage>().color = new Color32(244, 1, 0, 255);
				UI_BoostBar[i].GetComponent<RawImage>().color = new Color32(244, 1, 0, 255);
			}
			else if(sInstanciatedUnit[playorderFriends[i]].UnitPrimaryElement == ElementalState.WaterNormal) {
				UI_HealthBar[i].GetComponent<RawImage>().color = new Color32(0, 200, 250, 255);
				UI_HealthBarT[i].GetComponent<RawImage>().color = new Color32(0, 200, 250, 255);
				UI_BoostBar[i].GetComponent<RawImage>().color = new Color32(0, 200, 250, 255);
			}
			else {
				UI_HealthBar[i].GetComponent<RawImage>().color = new Color32(100, 250, 0, 255);
				UI_HealthBarT[i].GetComponent<RawImage>().color = new Color32(100, 250, 0, 255);
				UI_BoostBar[i].GetComponent<RawImage>().color = new Color32(100, 250, 0, 255);
			}
			// UnitVisualHealth and UnitVisualBoost are indexed by unit, not by slot. They start at
			// full health and zero boost, so the first ExecuteHealth pass animates any difference
			// from there.
			UnitVisualHealth[i] = sInstanciatedUnit[i].maxhitpoints;
			UnitVisualBoost[i] = 0;
		}
		
		for(int i = 3; i < 6; i++) {
			// Enemy slots 3 to 5 take playorderEnemies entries 0 to 2.
			playorder[i] = playorderEnemies[i-3];
			if(sInstanciatedUnit[playorderEnemies[i-3]].UnitPrimaryElement == ElementalState.FireNormal) {
				UI_HealthBar[i].GetComponent<RawImage>().color = new Color32(244, 1, 0, 255);
				UI_HealthBarT[i].GetComponent<RawImage>().color = new Color32(244, 1, 0, 255);
				UI_BoostBar[i].GetComponent<RawImage>().color = new Color32(244, 1, 0, 255);
			}
			else if(sInstanciatedUnit[playorderEnemies[i-3]].UnitPrimaryElement == ElementalState.WaterNormal) {
				UI_HealthBar[i].GetComponent<RawImage>().color = new Color32(0, 200, 250, 255);
				UI_HealthBarT[i].GetComponent<RawImage>().color = new Color32(0, 200, 250, 255);
				UI_BoostBar[i].GetComponent<RawImage>().color = new Color32(0, 200, 250, 255);
			}
			else {
				UI_HealthBar[i].GetComponent<RawImage>().color = new Color32(100, 250, 0, 255);
				UI_HealthBarT[i].GetComponent<RawImage>().color = new Color32(100, 250, 0, 255);
				UI_BoostBar[i].GetComponent<RawImage>().color = new Color32(100, 250, 0, 255);
			}
			UnitVisualHealth[i] = sInstanciatedUnit[i].maxhitpoints;
			UnitVisualBoost[i] = 0;
		}

		// Set last, so ExecuteHealth never reads playorder or the visual arrays before they are
		// filled.
		InitHealthDone = true;
	}

	private void ExecuteHealth() {
		if(!InitHealthDone) {
			return;
		}
		//***COMPUTE VISUAL VARIABLES FOR ANIMATIONS***//
		float PreviewAnimationVar = 0;
		float PreviewAnimationTimerCurrent = 0;
		
		// The preview pulse runs in a 0.66 s cycle. The eased value rises from 0 to 1 over the
		// first 0.33 s and falls back over the next 0.33 s. After that the timer restarts and the
		// value is 0 for that frame.
		if(Time.time - PreviewAnimationTimer < 0.33f) {
			PreviewAnimationTimerCurrent = EaseInOutQuad(Time.time - PreviewAnimationTimer,0,1,0.33f);
			PreviewAnimationVar = 3.0f * (Time.time - PreviewAnimationTimer);
		}
		else if(Time.time - PreviewAnimationTimer < 0.66f) {
			PreviewAnimationTimerCurrent = EaseInOutQuad(Time.time - PreviewAnimationTimer - 0.33f,0,1,0.33f);
			float PreviewAnimationMirror = 3.0f * (Time.time - PreviewAnimationTimer);
			PreviewAnimationVar = 2.0f - PreviewAnimationMirror;
			PreviewAnimationTimerCurrent = (1.0f - PreviewAnimationTimerCurrent);
		}
		else {
			PreviewAnimationTimerCurrent = 0;
			PreviewAnimationVar = 0;
			PreviewAnimationTimer = Time.time;
		}

		// Only the eased value is used as the alpha for the damage and boost preview pulse.
		PreviewAnimationVar = PreviewAnimationTimerCurrent;
		
		//***COMPUTE VARIABLES***//
		float[] BarPercent = new float[6];
		
		float[] DamageAppliedStart = new float[6];
		float[] DamageAppliedEnd = new float[6];

		float[] BoostApplied = new float[6];
		
		bool[] DamageReachEnd = new bool[6];
		//Compute Variables
		for(int i = 0; i < 6; i++) {
			//Fire animation for Health
			if(UnitVisualHealth[i] != sInstanciatedUnit[i].hitpoints && !UI_TimerHealthActive[i]) {
				UI_TimerHealthActive[i] = true;
				UI_TimerHealth[i] = Time.time;
				// The delta is new minus shown. For example, a displayed 100 against real
				// hitpoints of 60 gives -40.
				UI_DeltaHealth[i] = sInstanciatedUnit[i].hitpoints - UnitVisualHealth[i];
			}
			//Fire animation for Boost
			if(UnitVisualBoost[i] != sInstanciatedUnit[i].extrahitpoints && !UI_TimerBoostActive[i]) {
				UI_TimerBoostActive[i] = true;
				UI_TimerBoost[i] = Time.time;
				UI_DeltaBoost[i] = sInstanciatedUnit[i].extrahitpoints - UnitVisualBoost[i];
			}
			//Update Health Animation
			if(UI_TimerHealthActive[i] && Time.time > UI_TimerHealth[i] + 0.8f) {
				if(Time.time < UI_TimerHealth[i] + 1.13f) {
					float AnimationVarcurrent = EaseOutExp(Time.time - UI_TimerHealth[i] - 0.8f,0,1,0.33f);
					// The displayed value is the real value minus the remaining fraction of the
					// delta. With hitpoints 60 and a delta of -40, progress 0 shows 100, progress
					// 0.5 shows 80 and progress 1 shows 60.
					UnitVisualHealth[i] = sInstanciatedUnit[i].hitpoints - (1.0f - AnimationVarcurrent) * UI_DeltaHealth[i];
				}
				else {
					UI_TimerHealthActive[i] = false;
					// Snaps to the exact value and frees the timer, so the next change can start a
					// new animation.
					UnitVisualHealth[i] = sInstanciatedUnit[i].hitpoints;
				}
			}
			//Update Boost animation
			if(UI_TimerBoostActive[i] && Time.time > UI_TimerBoost[i] + 0.8f) {
				if(Time.time < UI_TimerBoost[i] + 1.13f) {
					float AnimationVarcurrent = EaseOutExp(Time.time - UI_TimerBoost[i] - 0.8f,0,1,0.33f);
					UnitVisualBoost[i] = sInstanciatedUnit[i].extrahitpoints - (1.0f - AnimationVarcurrent) * UI_DeltaBoost[i];
				}
				else {
					UI_TimerBoostActive[i] = false;
					UnitVisualBoost[i] = sInstanciatedUnit[i].extrahitpoints;
				}
			}	


			// Anticipated damage hits boost (extrahitpoints) first. End is the part taken from
			// boost and Start is the part taken from health. With boost 20 and damage 50, End is
			// 20 and Start is 30. With damage 15, End is 15 and Start is 0.
			if(sInstanciatedUnit[i].extrahitpoints > 0 &&
			   sInstanciatedUnit[i].anticipateddamage > 0) {
				if(sInstanciatedUnit[i].anticipateddamage > sInstanciatedUnit[i].extrahitpoints) {
					DamageAppliedEnd[i] = sInstanciatedUnit[i].extrahitpoints;
					DamageAppliedStart[i] = sInstanciatedUnit[i].anticipateddamage - sInstanciatedUnit[i].extrahitpoints;
				}
				else {
					DamageAppliedEnd[i] = sInstanciatedUnit[i].anticipateddamage;
					DamageAppliedStart[i] = 0;
				}
			}
			else {
				// With no boost, or no damage, everything goes to the health portion. With zero
				// damage, both portions are 0.
				DamageAppliedEnd[i] = 0;
				DamageAppliedStart[i] = sInstanciatedUnit[i].anticipateddamage;
			}

			// anticipatedboost is compared with the current boost, so only the amount above it is
			// previewed. Boost 10 with anticipated 30 previews 20, while anticipated 5 previews
			// nothing.
			if(sInstanciatedUnit[i].anticipatedboost > sInstanciatedUnit[i].extrahitpoints) {
				BoostApplied[i] = sInstanciatedUnit[i].anticipatedboost - sInstanciatedUnit[i].extrahitpoints;
			}
			else {
				BoostApplied[i] = 0;
			}

			// The health portion is capped at current hitpoints. DamageReachEnd then marks the
			// preview as spanning the whole remaining bar, which changes its corner pieces below.
			if(DamageAppliedStart[i] > sInstanciatedUnit[i].hitpoints) {
				DamageAppliedStart[i] = sInstanciatedUnit[i].hitpoints;
				DamageReachEnd[i] = true;
			}
		}

		//Set damage/boost preview colors/alpha
		for(int i = 0; i < 6; i++) {
			// i is a UI slot and playorder[i] is its unit. A zero preview keeps its colour, but
			// its width computes to 0 below, so nothing shows.
			if(DamageAppliedStart[playorder[i]] != 0) {
				UI_DamagePreview[i].GetComponent<RawImage>().color = new Color(0,0,0,PreviewAnimationVar);
				UI_DamagePreviewTL[i].GetComponent<RawImage>().color = new Color(0,0,0,PreviewAnimationVar);
				UI_DamagePreviewTR[i].GetComponent<RawImage>().color = new Color(0,0,0,PreviewAnimationVar);
			}
			

			// A boost gain is previewed white, and damage to boost is previewed black, in the same
			// element. A gain takes priority when both apply.
			if(BoostApplied[playorder[i]] != 0) {
				UI_BoostPreview[i].GetComponent<RawImage>().color = new Color(1,1,1,PreviewAnimationVar);
			}
			else if(DamageAppliedEnd[playorder[i]] != 0) {
				UI_BoostPreview[i].GetComponent<RawImage>().color = new Color(0,0,0,PreviewAnimationVar);
			}

		}

		//***UPDATE UI VISUALS FOR HEALTH***//
		// Friends
		for(int i = 0; i < 3; i++) {
			// The fill comes from the animated value, not the real hitpoints, so the bar eases
			// along with UnitVisualHealth.
			BarPercent[playorder[i]] = UnitVisualHealth[playorder[i]] / sInstanciatedUnit[playorder[i]].maxhitpoints;

			float barpoint = UI_HealthBarBG[playorder[i]].GetComponent<RectTransform>().rect.width * BarPercent[playorder[i]];

			// 11 units are kept back from the computed width and the result is clamped at 0. The
			// bar keeps its 2-unit inset and leaves room for the end cap.
			barpoint -= 11;
			if(barpoint < 0) {
				barpoint = 0;
			}
			// Friend bars grow from the left edge, and enemy bars mirror this from the right.
			UI_HealthBar[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 2, barpoint);
			// The 7-unit end cap sits just outside the bar's far edge and is shrunk to zero width
			// once the displayed health reaches 0.
			if(UnitVisualHealth[playorder[i]] != 0) {
				UI_HealthBarT[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, -7, 7);
			}
			else {
				UI_HealthBarT[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, -7, 0);
			}
		}
		// Enemies
		for(int i = 3; i < 6; i++) {
			BarPercent[playorder[i]] = UnitVisualHealth[playorder[i]] / sInstanciatedUnit[playorder[i]].maxhitpoints;

			float barpoint = UI_HealthBarBG[playorder[i]].GetComponent<RectTransform>().rect.width * BarPercent[playorder[i]];

			barpoint -= 11;
			if(barpoint < 0) {
				barpoint = 0;
			}
			UI_HealthBar[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 2, barpoint);
			if(UnitVisualHealth[playorder[i]] != 0) {
				UI_HealthBarT[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, -7, 7);
			}
			else {
				UI_HealthBarT[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, -7, 0);
			}
		}
		//Damage/heal friends
		for(int i = 0; i < 3; i++) {
			// The health-damage preview width is a fraction of max hitpoints, using the health
			// portion that was capped above.
			BarPercent[playorder[i]] = DamageAppliedStart[playorder[i]] / sInstanciatedUnit[playorder[i]].maxhitpoints;

			float barpoint = UI_HealthBarBG[playorder[i]].GetComponent<RectTransform>().rect.width * BarPercent[playorder[i]];

			// 7 units are taken off to leave room for the corner pieces. A preview smaller than
			// that clamps to zero width.
			barpoint -= 7;

			if(barpoint < 0) {
				barpoint = 0;
			}

			float WidthCorner = 7;
			float PosCorner = 7;

			// With no health damage, both corners collapse so nothing is drawn.
			if(BarPercent[playorder[i]] == 0) {
				WidthCorner = 0;
				PosCorner = 0;
			}

			// When the damage reaches the end of health, the friend's left corner is dropped,
			// since the preview spans the whole bar.
			if(DamageReachEnd[playorder[i]]) {
				PosCorner = 0;
			}
			// Friend previews are anchored at the right edge, which is the end of a left-growing
			// bar, so the preview covers the health about to be lost.
			UI_DamagePreview[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, barpoint);
			UI_DamagePreviewTR[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, -7, WidthCorner);
			UI_DamagePreviewTL[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, -7, PosCorner);
		}

		// Enemies
		for(int i = 3; i < 6; i++) {
			BarPercent[playorder[i]] = DamageAppliedStart[playorder[i]] / sInstanciatedUnit[playorder[i]].maxhitpoints;

			float barpoint = UI_HealthBarBG[playorder[i]].GetComponent<RectTransform>().rect.width * BarPercent[playorder[i]];

			barpoint -= 7;

			if(barpoint < 0) {
				barpoint = 0;
			}

			float WidthCorner = 7;
			float PosCorner = 7;

			if(BarPercent[playorder[i]] == 0) {
				WidthCorner = 0;
				PosCorner = 0;
			}

			// Enemies mirror the friend layout. The preview is anchored left and the right corner
			// is the one dropped when damage reaches the end.
			if(DamageReachEnd[playorder[i]]) {
				WidthCorner = 0;
			}

			UI_DamagePreview[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, barpoint);
			UI_DamagePreviewTL[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, -7, PosCorner);
			UI_DamagePreviewTR[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, -7, WidthCorner);
		}

		//***UPDATE UI VISUALS FOR BOOST***//
		// Friends
		for(int i = 0; i < 3; i++) {
			// Boost bars use the same max-hitpoints denominator as health, so boost and health are
			// drawn on one scale.
			BarPercent[playorder[i]] = UnitVisualBoost[playorder[i]] / sInstanciatedUnit[playorder[i]].maxhitpoints;

			float barpoint = UI_BoostBarBG[playorder[i]].GetComponent<RectTransform>().rect.width * BarPercent[playorder[i]];

			// Only 2 units are kept back here, as boost bars have no end caps.
			barpoint -= 2;
			if(barpoint < 0) {
				barpoint = 0;
			}
			UI_BoostBar[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 2, barpoint);
		}
		// Enemies
		for(int i = 3; i < 6; i++) {
			BarPercent[playorder[i]] = UnitVisualBoost[playorder[i]] / sInstanciatedUnit[playorder[i]].maxhitpoints;

			float barpoint = UI_BoostBarBG[playorder[i]].GetComponent<RectTransform>().rect.width * BarPercent[playorder[i]];

			barpoint -= 2;
			if(barpoint < 0) {
				barpoint = 0;
			}
			UI_BoostBar[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 2, barpoint);
		}

		//***UPDATE UI VISUALS FOR BOOST PREVIEW***//
		// Friends
		for(int i = 0; i < 3; i++) {
			// A boost gain is drawn just past the current boost fill, inset by the boost bar's
			// present width, so the preview extends the bar. Otherwise the boost-damage portion is
			// drawn from the bar's far edge inward.
			if(BoostApplied[playorder[i]] > 0) {
				BarPercent[playorder[i]] = BoostApplied[playorder[i]] / sInstanciatedUnit[playorder[i]].maxhitpoints;
				
				float barpoint = UI_BoostBarBG[playorder[i]].GetComponent<RectTransform>().rect.width * BarPercent[playorder[i]];
				
				UI_BoostPreview[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left,
				                                                                               UI_BoostBar[i].GetComponent<RectTransform>().rect.width,
				                                                                               barpoint);
			} 
			else {
				BarPercent[playorder[i]] = DamageAppliedEnd[playorder[i]] / sInstanciatedUnit[playorder[i]].maxhitpoints;
				
				float barpoint = UI_BoostBarBG[playorder[i]].GetComponent<RectTransform>().rect.width * BarPercent[playorder[i]];
				
				UI_BoostPreview[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, barpoint);
			}
		}
		// Enemies
		for(int i = 3; i < 6; i++) {
			// Enemies mirror the friend layout. A gain extends from the right inset, and boost
			// damage is anchored at the left edge.
			if(BoostApplied[playorder[i]] > 0) {
				BarPercent[playorder[i]] = BoostApplied[playorder[i]] / sInstanciatedUnit[playorder[i]].maxhitpoints;
				
				float barpoint = UI_BoostBarBG[playorder[i]].GetComponent<RectTransform>().rect.width * BarPercent[playorder[i]];
				
				UI_BoostPreview[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right,
				                                                                               UI_BoostBar[i].GetComponent<RectTransform>().rect.width,
				                                                                               barpoint);
			} 
			else {
				BarPercent[playorder[i]] = DamageAppliedEnd[playorder[i]] / sInstanciatedUnit[playorder[i]].maxhitpoints;
				
				float barpoint = UI_BoostBarBG[playorder[i]].GetComponent<RectTransform>().rect.width * BarPercent[playorder[i]];
				
				UI_BoostPreview[i].GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, barpoint);
			}

		}
		//***Health Bar Effects***//
		for(int i = 0; i < 6; i++) {
			// The transition flags only flip on a change between "some preview" and "no preview",
			// so each direction is raised once per change, not every frame.
			if(BoostApplied[playorder[i]] > 0 || DamageAppliedEnd[playorder[i]] > 0 ||
			   DamageAppliedStart[playorder[i]] > 0) {
				if(!StartTransitionIn[i]) {
					StartTransitionIn[i] = true;
					StartTransitionOut[i] = false;
				}
			}
			if(BoostApplied[playorder[i]] == 0 && DamageAppliedEnd[playorder[i]] == 0 &&
			   DamageAppliedStart[playorder[i]] == 0) {
				if(StartTransitionIn[i]) {
					StartTransitionOut[i] = true;
					StartTransitionIn[i] = false;
				}
			}
		}
		
	}

	/// <summary>
	/// Clears both anticipated boost and anticipated damage for all six units. On the next
	/// ExecuteHealth pass every preview width drops to 0, and the transition flags switch to out.
	/// </summary>
	public void FlushAllAnticipatedBoost() {
		for(int i = 0; i < 6; i++) {
			sInstanciatedUnit[i].anticipatedboost = 0;
			sInstanciatedUnit[i].anticipateddamage = 0;
		}
	}
}
