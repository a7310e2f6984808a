/*
 * Runs the battle scene's menus and dialog flow: the retreat popup and its rewards, the HUD
 * refresh, the debug dropdown toggles, the turn-order timeline and the mission intro and outro
 * dialogs. The debug toggles treat unit slots 0 to 2 as the player's and 3 to 5 as the enemy's.
 * DisplayIntroDialog or DisplayOutroDialog sets DialogIndex, firstDialog, DialogContinueEnable and
 * DialogIntroEnable, then hands off to MissionIntroDisplay. DialogContinue then moves through the
 * lines one at a time. When the intro ends the attack button slides in; when the outro ends, or
 * has no lines, the screen fades and Meta1 loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Blaze;
using DG.Tweening;



public partial class GameWorldScript : MonoBehaviour {

	public void Retreat_Open()
	{
		//Enable
		RetreatMenu.SetActive(true);
		// The menu is activated before PopIn is called, and its texts are filled from Localization
		// after the pop-in has been started.
		RetreatMenu.GetComponent<Animatable>().PopIn(null);

		//Update text with localization
		RetreatMenu.transform.FindChild("retreattitle").GetComponent<Text>().text = Localization.Get("RetreatTitle");
		RetreatMenu.transform.FindChild("retreattext").GetComponent<Text>().text = Localization.Get("RetreatText");
		RetreatMenu.transform.FindChild("Ok/CollectText").GetComponent<Text>().text = Localization.Get("RetreatClose");
}

	/// <summary>
	/// Counts the true flags in wasKilled from index 0, stopping at the first false, so the result
	/// is 0 to 3; for example {true, false, true} gives 1.
	/// </summary>
	public int CountKilled()
	{
		if(!wasKilled[0])
		{
			return 0;
		}
		else if(!wasKilled[1])
		{
			return 1;
		}
		else if(!wasKilled[2])
		{
			return 2;
		}
	return 3;
	}

	public void Retreat()
	{
		if(youRetreatWindowPopup != null)
		{
			// XP is the per-match base plus the modifier times the level gap (opponent minus
			// player), then scaled by the kill count out of three.
			xpGained = ((sConfig.ingameinput.globalparam.XP_BasePerMatch + sConfig.ingameinput.globalparam.XP_ModifierPerLevelDifference * (sConfig.ingameinput.OpponentLevel - sConfig.ingameinput.playerInfoInput.PlayerLevel)) * CountKilled()) / 3; 
			// Integer arithmetic truncates: 2 kills gives 200 / 3 = 66 and 3 kills gives 100.
			softCashGained = ((100) * CountKilled()) / 3;


			youRetreatWindowPopup.InitPopup(CountKilled(), xpGained, softCashGained, 0);
		}
		// EndScript is added only if it is missing, so repeated retreats reuse the same component.
		if(this.GetComponent<EndScript>() == null)
		{
			this.gameObject.AddComponent<EndScript>();
		}
		// The retreated flag is set before EndScript's Init and Execute run.
		retreated = true;
		this.gameObject.GetComponent<EndScript>().Init();
		this.gameObject.GetComponent<EndScript>().Execute();

	}
	
	public void TopHUD_Update(bool animateInstantly = true)
	{
		// The HUD references are looked up once and cached; if none is in the scene, the search is
		// repeated on the next call.
		if(hudTopRight==null)
		{
			hudTopRight = FindObjectOfType<HUDTopRight>();
		}
		if(hudTopRight!=null)
		{
			hudTopRight.UpdateInfos(sConfig.ingameinput.playerInfoInput.SoftCash, sConfig.ingameinput.playerInfoInput.HardCash, sConfig.ingameinput.playerInfoInput.Energy, sConfig.ingameinput.globalparam.Energy_FreeMax, sConfig.ingameinput.playerInfoInput.Crowns, true);
		}
		if(hudTopLeft == null)
		{
			hudTopLeft = FindObjectOfType<HUDTopLeft>();
		}
		if(hudTopLeft!=null)
		{
			// PlayerXP_Level is indexed by level minus one, so level 1 reads entry 0.
			hudTopLeft.UpdateInfos(sConfig.ingameinput.playerInfoInput.PlayerName, sConfig.ingameinput.playerInfoInput.PlayerLevel, sConfig.ingameinput.playerInfoInput.Experience, sConfig.ingameinput.globalparam.PlayerXP_Level[sConfig.ingameinput.playerInfoInput.PlayerLevel-1], animateInstantly);
		}

	}

	public void SetInvincibility()
	{
		for(int i=0; i<3; i++)
		{
			// The caption is compared for each of the three units. Any text other than "On" or
			// "Off" leaves the powers unchanged.
			if(GameObject.Find("InvincibilityDD").GetComponent<Dropdown>().captionText.text == "On")
			{
				// Power[0] and Power[1] are the melee and ranged powers, as the Off branch
				// restores them from playablemelee and playableranged.
				sInstanciatedUnit[i+3].UnitAbilities.Power[0] = 1;
				sInstanciatedUnit[i+3].UnitAbilities.Power[1] = 1;
			}
			else if(GameObject.Find("InvincibilityDD").GetComponent<Dropdown>().captionText.text == "Off")
			{
				// Enemy unit i sits at slot i+3, and its config entry is enemyplayableunits[i].
				sInstanciatedUnit[i+3].UnitAbilities.Power[0] = sConfig.ingameinput.enemyplayableunits[i].playablemelee.power;
				sInstanciatedUnit[i+3].UnitAbilities.Power[1] = sConfig.ingameinput.enemyplayableunits[i].playableranged.power;
			}
		}
	}

	public void SetLanguage()
	{
		// "Default" leaves the current locale in place; any other caption is used directly as the
		// locale name.
		if(GameObject.Find("LanguageDD").GetComponent<Dropdown>().captionText.text != "Default")
		{
			Localization.Locale = GameObject.Find("LanguageDD").GetComponent<Dropdown>().captionText.text;
		}
	}
	
	
	public void SetOneShotKill(){
	
		for(int i=0; i<3; i++)
		{
			if(GameObject.Find("1ShotKillDD").GetComponent<Dropdown>().captionText.text == "On")
			{
				// The player's three units get 10000 power for both attacks while On; Off restores
				// their configured values.
				sInstanciatedUnit[i+0].UnitAbilities.Power[0] = 10000;
				sInstanciatedUnit[i+0].UnitAbilities.Power[1] = 10000;
			}
			else if(GameObject.Find("1ShotKillDD").GetComponent<Dropdown>().captionText.text == "Off")
			{
				sInstanciatedUnit[i+0].UnitAbilities.Power[0] = sConfig.ingameinput.playerplayableunits[i].playablemelee.power;
				sInstanciatedUnit[i+0].UnitAbilities.Power[1] = sConfig.ingameinput.playerplayableunits[i].playableranged.power;
			}
		}
	}
	
	public void Debug_Open()
	{
		DebugMenu.SetActive(true);
	}
	
	public void Debug_Close()
	{
		DebugMenu.SetActive(false);
	}
	

	/*********************************/
	/**** Overtime effect **********/
	/********************************/

	private void UpdateOverTime(bool enemy)
	{
		// Every unit gets the same flag, so each unit decides which of its effects apply on this
		// side's turn.
		for (int i = 0; i < sInstanciatedUnit.Length; i++) 
		{
			sInstanciatedUnit[i].ApplyEffectOverTime(enemy);
		}
	}

	/*********************************/
	/**** Timeline   Management ******/
	/********************************/

	private void UpdateTimeline()
	{
		// Builds a six-slot order in which the side whose turn it is takes the even slots 0, 2 and
		// 4 and the other side takes 1, 3 and 5. Each unit's timeline value then follows from its
		// slot.
		int nbunitalive = 0;
		int[] unitorder = new int[6];
		unitorder[0] = -1;
		unitorder[1] = -1;
		unitorder[2] = -1;
		unitorder[3] = -1;
		unitorder[4] = -1;
		unitorder[5] = -1;

		for (int i = 0; i < sInstanciatedUnit.Length; i++) 
		{
			if(sInstanciatedUnit[i].isDead != true)
			{
				nbunitalive++;
			}
		}

		int index = 0;
		int leftunit = 0;
		int alivecount = 0;
		// On the enemy's turn the enemies start at slot 0; otherwise they start at slot 1.
		if(EnemyTurn == true)
		{
			index = 0;
		}
		else
		{
			index = 1;
		}
		// Play positions wrap through 0, 1 and 2; for example, current position 2 gives second 0
		// and third 1.
		int secondunitpos = currentplaypositionEnemies + 1;
		if(secondunitpos == 3)
		{
			secondunitpos = 0;
		}
		int thirdunitpos = secondunitpos + 1;
		if(thirdunitpos == 3)
		{
			thirdunitpos = 0;
		}

		if(sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].isDead != true)
		{
			unitorder[index] = playorderEnemies[currentplaypositionEnemies];
			// leftunit and alivecount push later units two slots along only when an earlier unit
			// is alive. If the current unit is dead, the next living one moves up into the side's
			// first slot.
			leftunit = 2;
		}

		if(sInstanciatedUnit[playorderEnemies[secondunitpos]].isDead != true)
		{
			unitorder[index + leftunit] = playorderEnemies[secondunitpos];
			alivecount = 2;
		}

		if(sInstanciatedUnit[playorderEnemies[thirdunitpos]].isDead != true)
		{
			unitorder[index + leftunit + alivecount] = playorderEnemies[thirdunitpos];
		}

		//////////////////////////////////////////////////////////////////////////////////////////////////

		if(EnemyTurn == false)
		{
			index = 0;
		}
		else
		{
			index = 1;
		}
		leftunit = 0;
		alivecount = 0;
		int secondunitpos2 = currentplaypositionFriends + 1;
		if(secondunitpos2 == 3)
		{
			secondunitpos2 = 0;
		}
		int thirdunitpos2 = secondunitpos2 + 1;
		if(thirdunitpos2 == 3)
		{
			thirdunitpos2 = 0;
		}

		if(sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].isDead != true)
		{
			unitorder[index] = playorderFriends[currentplaypositionFriends];
			leftunit = 2;
		}

		if(sInstanciatedUnit[playorderFriends[secondunitpos2]].isDead != true)
		{
			unitorder[index + leftunit] = playorderFriends[secondunitpos2];
			alivecount = 2;
		}

		if(sInstanciatedUnit[playorderFriends[thirdunitpos2]].isDead != true)
		{
			unitorder[index + leftunit + alivecount] = playorderFriends[thirdunitpos2];
		}

		if(unitorder[0] != -1)
		{
			// Slot 0 gets 1 and slot 5 gets 0. Slot k gets 1 - k/(alive - 1), so with all six
			// alive the values are 1, 0.8, 0.6, 0.4, 0.2 and 0.
			sInstanciatedUnit[unitorder[0]].timeline = 1;
		}

		if(unitorder[1] != -1)
		{
			sInstanciatedUnit[unitorder[1]].timeline = 1-((1)/((float)nbunitalive-1));
		}

		if(unitorder[2] != -1)
		{
			sInstanciatedUnit[unitorder[2]].timeline = 1-((2)/((float)nbunitalive-1));
		}

		if(unitorder[3] != -1)
		{
			sInstanciatedUnit[unitorder[3]].timeline = 1-((3)/((float)nbunitalive-1));
		}

		if(unitorder[4] != -1)
		{
			sInstanciatedUnit[unitorder[4]].timeline = 1-((4)/((float)nbunitalive-1));
		}

		if(unitorder[5] != -1)
		{
			sInstanciatedUnit[unitorder[5]].timeline = 0;
		}

	}
	
	
	//First display dialog
	
	public void DisplayOutroDialog()
	{
		// Finds the first dialog line whose DialogID matches the level's outro ID. The later lines
		// are reached by DialogContinue stepping through entries that sit next to each other.
		string outrodialog = sLevelsList.level[sConfig.LevelIndex].DialogOutro;
		
		bool found = false;
		for(int i = 0; i < sMissionDialogs.dialogline.Length; i++)
		{
			if(sMissionDialogs.dialogline[i].DialogID == outrodialog)
			{
				DialogIndex = i;
				found = true;
				break;
			}
		}
		
		if (found)
		{
			DialogContinueEnable = false;
			DialogIntroEnable = false;

			// With DialogIntroEnable false and firstDialog true, MissionIntroDisplay fills the box
			// at once, and DialogContinue treats the sequence as the outro.
			firstDialog = true;
			MissionIntroDisplay();
		}else
		{
			// If the level has no outro lines, the scene fades and Meta1 loads after 1.2 seconds.
			StartCoroutine(WaitSceneChange(1.2f));
		}
	}
	
	IEnumerator WaitSceneChange(float waitTime)
	{
		// The screen fades and both top HUD panels move before the wait, so the scene load comes
		// after these animations have started.
		GameObject.Find("FadeToBlackScreen").GetComponent<Animatable>().FadeIn();
		HUD_TopRight.GetComponent<Animatable>().Move(new Vector3(-449,200,0), null);
		HUD_TopLeft.GetComponent<Animatable>().Move(new Vector3(669,200,0), null);
		yield return new WaitForSeconds(waitTime);
		
		Application.LoadLevel("Meta1");
	}

	
	public void DisplayIntroDialog()
	{
		// Makes the Collect button clickable again, since DialogContinue disables it on each
		// press.
		uMissionDialog.transform.FindChild("Collect").GetComponent<CanvasGroup>().interactable = true;
		
		//First display dialog
		string introdialog = sLevelsList.level[sConfig.LevelIndex].DialogIntro;
		
		bool found = false;
		for(int i = 0; i < sMissionDialogs.dialogline.Length; i++)
		{
			if(sMissionDialogs.dialogline[i].DialogID == introdialog)
			{
				DialogIndex = i;
				found = true;
				break;
			}
		}
		
		if (found)
		{
			DialogContinueEnable = false;
			DialogIntroEnable = true;

			firstDialog = true;
			MissionIntroDisplay();
		}else
		{
			// If the level has no intro lines, the attack button comes in straight away.
			MoveInAttackButton();
		}
	}

	public void MissionIntroDisplay()
	{
		bool samecharacter = false;
		// The speaker is treated as unchanged when the name label already shows the localized name
		// of the current line's character.
		if(uMissionDialog.transform.FindChild("Text").GetComponent<Text>().text == Localization.Get(sMissionDialogs.dialogline[DialogIndex].CharacterName))
		{
			samecharacter = true;
		}
		
		uMissionDialog.transform.FindChild("Collect").GetComponent<CanvasGroup>().interactable = true;
		// Only a continued line from the same speaker swaps the text in place. A new speaker or
		// the first line rebuilds the whole box.
		if(samecharacter && DialogContinueEnable)
		{
			//simple text change
			uMissionDialog.transform.FindChild("Text3").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].TextLine);
			uMissionDialog.transform.FindChild("Text3").GetComponent<Animatable>().FadeIn();
		}
		else
		{
			if(!firstDialog)
			{
				// Between speakers, box animation 0 pops out, and WaitDialog refills the box 0.3
				// seconds later.
				uMissionDialog.GetComponents<Animatable>()[0].PopOut(null);
				StartCoroutine(WaitDialog(0.3f));
			}//next
			else
			{
				firstDialog = false;
				// Character sprites are loaded from Resources under SkinSprites/ by the line's
				// CharacterAsset name.
				string dialogchar = "SkinSprites/" + sMissionDialogs.dialogline[DialogIndex].CharacterAsset;
				Sprite character = Resources.Load<Sprite>(dialogchar);
				uMissionDialog.transform.FindChild("Character").GetComponent<Image>().sprite = character;
				uMissionDialog.transform.FindChild("Text3").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].TextLine);
				uMissionDialog.transform.FindChild("Text").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].CharacterName);
				
				//brute force it !
				//ouhh ce haxors !
				uMissionDialog.GetComponents<Animatable>()[1].PopIn();
				
				uMissionDialog.transform.FindChild("Text").GetComponent<Animatable>().FadeIn();
				uMissionDialog.transform.FindChild("Text3").GetComponent<Animatable>().FadeIn();
				uMissionDialog.transform.FindChild("Collect").GetComponent<Animatable>().FadeIn();
				uMissionDialog.transform.FindChild("Collect/CollectText/Check").GetComponent<Animatable>().FadeIn();
				uMissionDialog.transform.FindChild("Collect/CollectText").GetComponent<Animatable>().FadeIn();
			}
		}
		
		// Cleared so that only a press of DialogContinue allows the same-speaker text swap next
		// time.
		DialogContinueEnable = false;
	}
	
	IEnumerator WaitDialog(float waitTime)
	{
		// Mirrors the first-dialog branch of MissionIntroDisplay, but runs after the delay while
		// the old box pops out.
		yield return new WaitForSeconds(waitTime);
		
		string dialogchar = "SkinSprites/" + sMissionDialogs.dialogline[DialogIndex].CharacterAsset;
		Sprite character = Resources.Load<Sprite>(dialogchar); 
		uMissionDialog.transform.FindChild("Character").GetComponent<Image>().sprite = character;
		uMissionDialog.transform.FindChild("Text3").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].TextLine);
		uMissionDialog.transform.FindChild("Text").GetComponent<Text>().text = Localization.Get(sMissionDialogs.dialogline[DialogIndex].CharacterName);
		uMissionDialog.GetComponents<Animatable>()[1].PopIn();
		uMissionDialog.transform.FindChild("Text").GetComponent<Animatable>().FadeIn();
		uMissionDialog.transform.FindChild("Text3").GetComponent<Animatable>().FadeIn();
		uMissionDialog.transform.FindChild("Collect").GetComponent<Animatable>().FadeIn();
		uMissionDialog.transform.FindChild("Collect/CollectText/Check").GetComponent<Animatable>().FadeIn();
		uMissionDialog.transform.FindChild("Collect/CollectText").GetComponent<Animatable>().FadeIn();		
	}
	
	
	public void CancelRetreat()
	{
		RetreatMenu.PopOut();

		// The menu is deactivated 0.3 seconds after PopOut is called, not at once.
		StartCoroutine(WaitPopOut(0.3f, RetreatMenu));
	}

	public void MoveInAttackButton()
	{
		GameObject.Find("AtkButtonR").GetComponent<Animatable>().Move(new Vector3(-85,141,0), null);
		HUD_TopPreview.GetComponent<Animatable>().Move(new Vector3(170,181,0), null);
	}

	IEnumerator WaitPopOut(float waitTime, GameObject window)
	{
		yield return new WaitForSeconds(waitTime);
		
		// Deactivates whichever window it is given; both the retreat menu and the dialog box use
		// it.
		window.SetActive(false);
	}
	
	public void DialogContinue()
	{
		audiomanager.SetupClip(2, AudioTag.button_press, AudioMix.UI_Dry);
		audiomanager.Play(2);

		// Blocks further presses until MissionIntroDisplay makes the button interactable again.
		uMissionDialog.transform.FindChild("Collect").GetComponent<CanvasGroup>().interactable = false;
		
		DialogContinueEnable = true;
		if(DialogIntroEnable)
		{
			// Lines of one dialog must be next to each other in dialogline. The sequence ends at
			// the array's end or at the first entry with a different DialogID.
			DialogIndex++;
			string introdialog = sLevelsList.level[sConfig.LevelIndex].DialogIntro;

			if(DialogIndex < sMissionDialogs.dialogline.Length)
			{
				if(sMissionDialogs.dialogline[DialogIndex].DialogID == introdialog)
				{
					MissionIntroDisplay();
				}else
				{
					// When the intro ends, the box pops out, the attack button slides in, and the
					// box is deactivated after 0.3 seconds.
					uMissionDialog.GetComponents<Animatable>()[0].PopOut();
					MoveInAttackButton();
					StartCoroutine(WaitPopOut(0.3f, uMissionDialog));
				}
			}else
			{
				uMissionDialog.GetComponents<Animatable>()[0].PopOut();
				MoveInAttackButton();
				uMissionDialog.transform.FindChild("Collect").GetComponent<CanvasGroup>().interactable = false;
				StartCoroutine(WaitPopOut(0.3f, uMissionDialog));
			}
		}else //outro
		{
			DialogIndex++;
			string outrodialog = sLevelsList.level[sConfig.LevelIndex].DialogOutro;

			if(DialogIndex < sMissionDialogs.dialogline.Length)
			{
				if(sMissionDialogs.dialogline[DialogIndex].DialogID == outrodialog)
				{
					MissionIntroDisplay();
				}else
				{
					// When the outro ends, the scene changes after 0.4 seconds instead of the 1.2
					// used when no outro exists.
					uMissionDialog.GetComponents<Animatable>()[0].PopOut();
					StartCoroutine(WaitSceneChange(0.4f));
				}
			}else
			{
				uMissionDialog.GetComponents<Animatable>()[0].PopOut();
				uMissionDialog.transform.FindChild("Collect").GetComponent<CanvasGroup>().interactable = false;
				StartCoroutine(WaitSceneChange(0.4f));
			}
		}
	}
}
