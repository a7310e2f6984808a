/*
 * Runs the spirit card list screen and the shaman loadout screen for this MonoBehaviour.
 * SortedFilteredSpiritList holds indices into the parallel sSpiritTemplate.SpiritCardsList (static
 * card data) and SpiritCardsInstance (per-player level, cards, equip state). Selecting a card sets
 * selectedSpiritIndex and State_EquipButton, and Spirit_Equip reads both, plus the Type string set
 * by Shaman_ChangeType, to equip or trade into the current unit's shaman. Spirit_Evolve charges
 * soft cash and starts the evolve timer, while SpiritEvolveDisplayAndConfirm applies the level-up
 * and saves. The auto-equip slider handlers keep playerinfo[0].AutoEquipOn, the slider and the
 * warning popup in step.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Blaze;

public partial class MetaWorldScript : MonoBehaviour
{
	/// <summary>
	/// Re-sorts the list from the dropdown, returns to page 1 and selects the first entry. Dropdown
	/// values 0 to 3 map to recent, power, level and name; any other value keeps the order but
	/// still resets the page.
	/// </summary>
	public void Spirit_SortingDropDown()
	{
		switch (DropDownSorting.GetComponent<Dropdown>().value) 
		{
			case 0:
				Spirit_SortRecent();
				break;
			case 1:
				Spirit_SortPower();
				break;
			case 2:
				Spirit_SortLevel();
				break;
			case 3:
				Spirit_SortName();
				break;
			default:
				break; 
		}
        
		// The page is reset before the page count and splash arts are rebuilt, so the redraw
		// starts at the top of the new order.
		spiritPage = 1;
		Spirit_NumberOfPages();
		Spirit_InitializeSplashArts();
		// With an empty list, selectedSpiritIndex keeps its old value and the stats and evolve
		// panels are not refreshed.
		if (SortedFilteredSpiritList.Count>0)
		{
			selectedSpiritIndex  = SortedFilteredSpiritList[0];
			Spirit_UpdateEvolveInfo();
			Spirit_UpdateStats();
		}	
	}


	/// <summary>
	/// Empty body, so choosing "recent" leaves SortedFilteredSpiritList in its current order.
	/// </summary>
	private void Spirit_SortRecent()
	{
	}

	/// <summary>
	/// In-place insertion sort, highest power first, using the power at each spirit's current
	/// level. Example: powers [10,30,20] become [30,10,20] after i=1 and [30,20,10] after i=2. The
	/// strict &gt; keeps spirits with equal power in their previous relative order.
	/// </summary>
	private void Spirit_SortPower()
	{
		int j;
		int temp;
		
		for (int i = 1; i < SortedFilteredSpiritList.Count; i++)
		{
			// Power is indexed by Level-1, so level 1 reads Power[0]; Level must be at least 1 and
			// within Power's length or this throws.
			for (j = i; j > 0 && sSpiritTemplate.SpiritCardsList[SortedFilteredSpiritList[j]].Power[sSpiritTemplate.SpiritCardsInstance[SortedFilteredSpiritList[j]].Level-1] > sSpiritTemplate.SpiritCardsList[SortedFilteredSpiritList[j-1]].Power[sSpiritTemplate.SpiritCardsInstance[SortedFilteredSpiritList[j-1]].Level-1]; j--)
			{
				temp = SortedFilteredSpiritList[j]; 
				SortedFilteredSpiritList[j] = SortedFilteredSpiritList[j-1];
				SortedFilteredSpiritList[j-1] = temp;
			}
		}
	}

	/// <summary>
	/// Same stable insertion sort, ordered by instance Level with the highest first.
	/// </summary>
	private void Spirit_SortLevel()
	{
		int j;
		int temp;

		for (int i = 1; i < SortedFilteredSpiritList.Count; i++) {
			for (j = i; j > 0 && sSpiritTemplate.SpiritCardsInstance [SortedFilteredSpiritList [j]].Level > sSpiritTemplate.SpiritCardsInstance [SortedFilteredSpiritList [j - 1]].Level; j--) {
				temp = SortedFilteredSpiritList [j];
				SortedFilteredSpiritList [j] = SortedFilteredSpiritList [j - 1];
				SortedFilteredSpiritList [j - 1] = temp;
			}
		}
	}

	/// <summary>
	/// Sorts ascending by the SpiritName key through string.Compare. The screen shows
	/// Localization.Get of that key, so the order follows the key, not the translated text.
	/// </summary>
	private void Spirit_SortName()
	{
		int j;
		int temp;
		
		for (int i = 1; i < SortedFilteredSpiritList.Count; i++)
		{
			for (j = i; j > 0 && string.Compare(sSpiritTemplate.SpiritCardsList[SortedFilteredSpiritList[j]].SpiritName, sSpiritTemplate.SpiritCardsList[SortedFilteredSpiritList[j-1]].SpiritName) < 0; j--)
			{
				temp = SortedFilteredSpiritList[j]; 
				SortedFilteredSpiritList[j] = SortedFilteredSpiritList[j-1];
				SortedFilteredSpiritList[j-1] = temp;
			}
		}
	}

	/// <summary>
	/// State_EquipButton 0 equips a free spirit and 2 trades with another unit; 1 (already on this
	/// unit) does nothing. Type picks the shaman slot: Fire is Range (1), Water is Melee (2), Grass
	/// is Boost (3). The shaman is found through playerinfo[0].slots[unitIndex].
	/// </summary>
	public void Spirit_Equip()
	{
		int slot = 0;
		if (State_EquipButton==0)
		{
			// In equip mode a spirit that is already equipped is ignored.
			if (!sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].Equipped)
			{
				// The old spirit's Equipped flag is cleared before its index is overwritten,
				// because the shaman record is the only place that index is kept.
				if(Type == "Factor_Element_Fire"){
					// Get rid of old spirit
					sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].RangeSpiritIndex].Equipped = false;

					// Equip new spirit
					sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].RangeSpiritIndex = selectedSpiritIndex;

					slot = 1;
				}
				else if(Type == "Factor_Element_Water"){
					sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].MeleeSpiritIndex].Equipped = false;
					sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].MeleeSpiritIndex = selectedSpiritIndex;

					slot = 2;
				}
				else if(Type == "Factor_Element_Grass"){
					sSpiritTemplate.SpiritCardsInstance[sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].BoostSpiritIndex].Equipped = false;
					sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].BoostSpiritIndex = selectedSpiritIndex;

					// If Type matches no element, slot stays 0 and no shaman slot changes.
					slot = 3;
				}

				// Mark the new spirit as equipped
				sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].Equipped = true;
				// OwnerIfEquipped stores unitIndex, the slot position, which is why the trade
				// branch reaches the owner through slots[otherUnitIndex].
				sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].OwnerIfEquipped = unitIndex;

				// Animation
				ToggleInvisible(uSpiritsCenter); // Switch to Shaman
				// Shaman_Open(slot) opens the shaman view and pops in the card that just changed.
				Shaman_Open(slot);
			}
		}
		else if (State_EquipButton==2) // Trade
		{
			// A trade swaps the two units' spirits in the same slot. Example: unit 0 has spirit 4
			// in Range and unit 1 has spirit 7; selecting 7 from unit 0 gives unit 0 spirit 7,
			// unit 1 spirit 4, and sets their owners to 0 and 1.
			int otherUnitIndex = sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].OwnerIfEquipped;
			int previouslyEquippedSpiritIndex = 0;

			if(Type == "Factor_Element_Fire"){

				previouslyEquippedSpiritIndex = sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].RangeSpiritIndex;

				// Updating the shaman. Here, we are not removing anything but rather updating a new bit of spiritTemplate
				sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].RangeSpiritIndex = selectedSpiritIndex;
				// Equipped flags are left alone because both spirits are still equipped after the
				// swap.
				sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[otherUnitIndex])].RangeSpiritIndex = previouslyEquippedSpiritIndex;
				slot = 1;

			}
			else if(Type == "Factor_Element_Water"){

				previouslyEquippedSpiritIndex = sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].MeleeSpiritIndex;

				sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].MeleeSpiritIndex = selectedSpiritIndex;
				sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[otherUnitIndex])].MeleeSpiritIndex = previouslyEquippedSpiritIndex;
				slot = 2;
			}
			else if(Type == "Factor_Element_Grass"){

				previouslyEquippedSpiritIndex = sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].BoostSpiritIndex;
				sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].BoostSpiritIndex = selectedSpiritIndex;
				sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[otherUnitIndex])].BoostSpiritIndex = previouslyEquippedSpiritIndex;
				slot = 3;
			}

			// Update the SpiritTemplate
			sSpiritTemplate.SpiritCardsInstance[ selectedSpiritIndex ].OwnerIfEquipped = unitIndex;
			// Both owner fields are rewritten so that later selections show the right equip or
			// trade state.
			sSpiritTemplate.SpiritCardsInstance[ previouslyEquippedSpiritIndex ].OwnerIfEquipped = otherUnitIndex;

			// Animation
			ToggleInvisible(uSpiritsCenter); // Switch to Shaman
			Shaman_Open(slot);
		}
	}

	/// <summary>
	/// Walks Frame's direct children and shows only the rarity child whose name contains the rarity
	/// number. Named children are then switched back on and filled from the instance. The rarity
	/// pass runs first and may hide those named children, so the checks after it must re-activate
	/// them.
	/// </summary>
	public void Spirit_Frame(GameObject Frame, int spiritIndex)
	{
		GameObject[] FrameObjects = new GameObject[Frame.transform.childCount]; 
		for(int i = 0; i < Frame.transform.childCount; i++)
		{
			FrameObjects[i] = Frame.transform.GetChild(i).gameObject;
			// TrimStart and TrimEnd strip any leading or trailing characters from those sets, not
			// whole prefixes. For example, "Factor_Rarity_3star" becomes "3star" and then "3".
			if(FrameObjects[i].name.Contains(sSpiritTemplate.SpiritCardsList[spiritIndex].Rarities.TrimStart("Factor_Rarity_".ToCharArray()).TrimEnd("star".ToCharArray())))
			{
				FrameObjects[i].SetActive(true);
			}
			else
			{
				FrameObjects[i].SetActive(false);	
			}

			if (FrameObjects[i].name=="Image")
			{
				FrameObjects[i].SetActive(true);
				FrameObjects[i].GetComponentInChildren<Text>().text = sSpiritTemplate.SpiritCardsInstance[ spiritIndex ].Level.ToString();
			}

			if (FrameObjects[i].name=="SpiritEvolve")
			{
				FrameObjects[i].SetActive(true);
				// Shows cards owned over cards needed for the current level. Example: level 2 with
				// 5 cards and Evolve_ExtraCards[1]=10 shows "5/10".
				FrameObjects[i].GetComponent<Text>().text = sSpiritTemplate.SpiritCardsInstance[ spiritIndex ].NumberOfCards + "/" + sGlobalParameters.Evolve_ExtraCards[ sSpiritTemplate.SpiritCardsInstance[ spiritIndex ].Level - 1];
			}

			if (FrameObjects[i].name=="SpiritName")
			{
				FrameObjects[i].SetActive(true);
				FrameObjects[i].GetComponent<Text>().text = Localization.Get(sSpiritTemplate.SpiritCardsList[ spiritIndex ].SpiritName);
			}

			// The team logo is visible only while the spirit is equipped, overriding whatever the
			// rarity pass set.
			if(FrameObjects[i].name == "SpiritCardTeamLogo")
			{
				if(sSpiritTemplate.SpiritCardsInstance[ spiritIndex ].Equipped)
				{
					FrameObjects[i].SetActive(true);	
				}
				else
				{
					FrameObjects[i].SetActive(false);	
				}
			}
		}
	}

	/// <summary>
	/// Works like Spirit_Frame for a TextMesh-based frame, taking rarity and name from the passed
	/// template. Count and level come from the MySpiritInstance field, so that field must be set to
	/// the matching instance before this call.
	/// </summary>
	public void Spirit_Frame_temp(GameObject Frame, SpiritTemplate MySpirit)
	{
		GameObject[] FrameObjects = new GameObject[Frame.transform.childCount]; 
		for(int i = 0; i < Frame.transform.childCount; i++)
		{
			FrameObjects[i] = Frame.transform.GetChild(i).gameObject;
			if(FrameObjects[i].name.Contains(MySpirit.Rarities.TrimStart("Factor_Rarity_".ToCharArray()).TrimEnd("star".ToCharArray())))
			{
				FrameObjects[i].SetActive(true);
			}
			else
			{
				FrameObjects[i].SetActive(false);	
			}

			if (FrameObjects[i].name=="CardsCounter")
			{
				FrameObjects[i].SetActive(true);

				// A count of exactly 1 shows the localized "new" label instead of the number.
				if (MySpiritInstance.NumberOfCards == 1)
				{
					FrameObjects[i].GetComponent<TextMesh>().text = Localization.Get("Crystal_New");
				}
				else
				{
					FrameObjects[i].GetComponent<TextMesh>().text = MySpiritInstance.NumberOfCards.ToString();
				}
			}

			if (FrameObjects[i].name=="CardLevel")
			{
				FrameObjects[i].SetActive(true);
				FrameObjects[i].GetComponent<TextMesh>().text = MySpiritInstance.Level.ToString();
			}

			if (FrameObjects[i].name=="CardName")
			{
				FrameObjects[i].SetActive(true);
				FrameObjects[i].GetComponent<TextMesh>().text = Localization.Get(MySpirit.SpiritName);
			}
		}
	}

	/// <summary>
	/// The cost comes from the 2D table Evolve_Cost[level-1, rarity-1]. Example: a level-2 spirit
	/// of rarity "…3star" reads Evolve_Cost[1,2]. int.Parse throws if the trimmed rarity is not
	/// numeric, and this happens before canEvolve is checked.
	/// </summary>
	public void Spirit_Evolve()
	{
		SpiritTemplate MySpirit   = sSpiritTemplate.SpiritCardsList[selectedSpiritIndex];
		SpiritInstance MySpiritInstance = sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex];
		int softCashCost = sGlobalParameters.Evolve_Cost[ MySpiritInstance.Level-1, int.Parse(MySpirit.Rarities.TrimStart("Factor_Rarity_".ToCharArray()).TrimEnd("star".ToCharArray()))-1 ];

		// When canEvolve is false the generic warning text is shown; when cash is short, the
		// no-soft-cash text is shown instead.
		if (canEvolve)
		{
			// This branch only charges the cost and starts the timer fields. The level and card
			// changes are made by SpiritEvolveDisplayAndConfirm, not here.
			if (sPlayerInfoGO.playerinfo[0].SoftCash >= softCashCost)
			{
				// Play sound
				AudioManagerScript AM = GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>();
				AM.SetupClip(2, AudioTag.resource_spend, 2);
				AM.Play(2);
				
				// Animation
				spiritEvolveTimeEnable = true;
				// The timer fields record the start time and a 1.33-second length for the evolve
				// animation.
				spiritEvolveTimeStart = Time.time;
				spiritEvolveTimeDelta = 1.33f;
				// Cash is deducted before the HUD update so the HUD shows the new balance; nothing
				// is saved at this point.
				sPlayerInfoGO.playerinfo[0].SoftCash -= softCashCost;
				
				Vector3 HUDPos = GameObject.Find("HUD_TopRight/Elixir").transform.position;
				GameObject.Find("HUD_TopRight").GetComponent<HUDTopRight>().UpdateInfos(sPlayerInfoGO.playerinfo[0].SoftCash, sPlayerInfoGO.playerinfo[0].HardCash, sPlayerInfoGO.playerinfo[0].Energy, sGlobalParameters.Energy_FreeMax, sPlayerInfoGO.playerinfo[0].Crowns);
				// The soft-cash effect is anchored one unit below the Elixir HUD element.
				GameObject.Find("HUD_TopRight").GetComponent<HUDTopRight>().UpdateSoftCash(true, HUDPos+new Vector3(0,-1,0), false);
			}
			else
			{
				// Play sound
				AudioManagerScript AM = GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>();
				AM.SetupClip(2, AudioTag.button_press, 2);
				AM.Play(2);
				
				// popup error
				uEvolveWarning.SetActive(true);
				uEvolveWarning.GetComponent<CanvasGroup>().interactable = true;
				uEvolveWarning.GetComponent<Blaze.Animatable>().PopIn();
				uEvolveWarning.transform.FindChild("Text").GetComponent<Text>().text = Localization.Get("EvolveWarning_Title");
				uEvolveWarning.transform.FindChild("Text2").GetComponent<Text>().text = Localization.Get("EvolveWarning_NoSoftCash");
				uEvolveWarning.transform.FindChild("Ok/CollectText").GetComponent<Text>().text = Localization.Get("EvolveWarning_Ok");
			}
		}
		else
		{
			// Play sound
			AudioManagerScript AM = GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>();
			AM.SetupClip(2, AudioTag.button_press, 2);
			AM.Play(2);
			
			// popup error
			uEvolveWarning.SetActive(true);
			uEvolveWarning.GetComponent<CanvasGroup>().interactable = true;
			uEvolveWarning.GetComponent<Blaze.Animatable>().PopIn();
			uEvolveWarning.transform.FindChild("Text").GetComponent<Text>().text = Localization.Get("EvolveWarning_Title");
			uEvolveWarning.transform.FindChild("Text2").GetComponent<Text>().text = Localization.Get("EvolveWarning_Text");
			uEvolveWarning.transform.FindChild("Ok/CollectText").GetComponent<Text>().text = Localization.Get("EvolveWarning_Ok");
		}
	}

	/// <summary>
	/// Shows the result popup, applies the level-up, redraws and saves. Power is read at Level-1
	/// and Level before the increment, so Power needs an entry for the next level.
	/// </summary>
	void SpiritEvolveDisplayAndConfirm()
	{
		SpiritTemplate MySpirit   = sSpiritTemplate.SpiritCardsList[selectedSpiritIndex];
		SpiritInstance MySpiritInstance = sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex];
		int softCashCost = sGlobalParameters.Evolve_Cost[ MySpiritInstance.Level-1, int.Parse(MySpirit.Rarities.TrimStart("Factor_Rarity_".ToCharArray()).TrimEnd("star".ToCharArray()))-1 ];

		uEvolveResult.SetActive(true);
		uEvolveResult.GetComponent<CanvasGroup>().interactable = true;
		uEvolveResult.GetComponent<Blaze.Animatable>().PopIn();
		
		AudioManagerScript AM = GameObject.FindGameObjectWithTag("Init").GetComponent<AudioManagerScript>();
		AM.SetupClip(2, AudioTag.celebrate, 2);
		AM.Play(2);

		uEvolveResult.GetComponent<EvolveScript>().Init(
			Localization.Get("EvolveTitle"),
			Localization.Get("EvolveLevel"), MySpiritInstance.Level, 	(MySpiritInstance.Level+1),
			Localization.Get("EvolvePower"), 	(int)(MySpirit.Power [ MySpiritInstance.Level-1 ]), (int)(MySpirit.Power [ MySpiritInstance.Level ]),
			Localization.Get("EvolveOK"));

		// Load left image
		string SpriteBig = "SpiritSprites/" + MySpirit.Card_Asset_2D;
		Image EvolveSpirit = GameObject.Find("SpiritImageLeft").GetComponent<Image>();
		EvolveSpirit.sprite = Resources.Load<Sprite>(SpriteBig);

		// Update info
		MySpiritInstance.Level++;
		MySpiritInstance.NumberOfCards = MySpiritInstance.NumberOfCards - sGlobalParameters.Evolve_ExtraCards[ sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].Level-2];

		// The panels and both frames are redrawn after the data change so they show the new level
		// and the remaining cards.
		Spirit_UpdateStats();
		Spirit_UpdateEvolveInfo();
		Spirit_InitializeSplashArts();

		Spirit_Frame(GameObject.Find("EvolveSpiritFrame"), selectedSpiritIndex);
		Spirit_Frame(GameObject.Find("FrameLeft"), selectedSpiritIndex);

		AM_UpdateSuperParameters();

		// Analytics gets the new level, and the save then persists the level, cards and the cash
		// deducted earlier.
		AnalyticsManager.Instance.TrackEvolveSpirit(MySpirit.SpiritID, MySpiritInstance.Level);
		SavePlayerInfo("MetaWorldScript SpiritEvolveDisplayAndConfirm");

	}

	/// <summary>
	/// Raises the level and resets the card count to 1, with no cost, no popup and no save.
	/// </summary>
	public void Spirit_EvolveConfirm()
	{
		SpiritTemplate MySpirit   = sSpiritTemplate.SpiritCardsList[selectedSpiritIndex];
		SpiritInstance MySpiritInstance = sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex];
		
		MySpiritInstance.Level++;
		MySpiritInstance.NumberOfCards = 1;

		Spirit_UpdateStats();
		Spirit_UpdateEvolveInfo();
	}

	/// <summary>
	/// Adds one card only while the count is below the current level's requirement, so the count
	/// stops at Evolve_ExtraCards[Level-1]. The evolve info is refreshed either way.
	/// </summary>
	public void Spirit_AddCard()
	{
		if (sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].NumberOfCards<sGlobalParameters.Evolve_ExtraCards[ sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].Level-1])
		{
			sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].NumberOfCards++;
			Spirit_UpdateStats();
		}	
		Spirit_UpdateEvolveInfo();
	}

	/// <summary>
	/// i is the position on the current page of six. Example: page 3, position 2 maps to list index
	/// 14. previousSelected of -1 means nothing is highlighted yet.
	/// </summary>
	public void Spirit_SelectCard(int i)
	{
		Selected[i].SetActive(true);
		if ((previousSelected!=-1) && (previousSelected!=i))
			Selected[previousSelected].SetActive(false);
		previousSelected = i;
		
		selectedSpiritIndex = SortedFilteredSpiritList[ i + 6*(spiritPage-1) ];
		Spirit_EquipeText();
		
		// Defaults to equip mode. The branches below switch to 1 (this unit already owns the
		// spirit, so the button is disabled) or 2 (another unit owns it, so a trade is offered).
		State_EquipButton = 0;
		
		TypeImage.SetActive(true);
		SetTo_Frame.GetComponent<Button>().interactable = true;
		
		if (sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].Equipped) 
		{
			if (sSpiritTemplate.SpiritCardsInstance[selectedSpiritIndex].OwnerIfEquipped == unitIndex)
			{
				EquipText.text = Localization.Get("AlreadyEquipped");
				State_EquipButton = 1;
				
				TypeImage.SetActive(false);
				SetTo_Frame.GetComponent<Button>().interactable = false;
			}   
			else
			{
				EquipText.text = Localization.Get("TradeWithAlly");
				State_EquipButton = 2;
			}
		}
		
		// Update Splash art and Stats
		Spirit_Frame(GameObject.Find("FrameLeft"), selectedSpiritIndex);
		Spirit_UpdateStats();
		Spirit_UpdateEvolveInfo();
	}




	/// <summary>
	/// Stores the element string that Spirit_Equip compares to choose the slot.
	/// </summary>
	public void Shaman_ChangeType(string TypeParam)
	{
		Type = TypeParam;
	}


	/// <summary>
	/// Loads each of the shaman's three spirit sprites from Resources under "SpiritSprites/" and
	/// draws their frames, then loads the skin sprite. RangedCard, MeleeCard, SupportCard and
	/// ShamanImage must already be set by Shaman_InitializeVariables.
	/// </summary>
	void Shaman_SplashArts()
	{		
		// Ranged Card
		int RangedCardIndex = sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].RangeSpiritIndex;
		SpiritTemplate MyRangedCard   = sSpiritTemplate.SpiritCardsList[RangedCardIndex];
		string SpriteRanged = "SpiritSprites/" + MyRangedCard.Card_Asset_2D;
		Sprite RangedCardSprite = Resources.Load<Sprite>(SpriteRanged);
		RangedCard.GetComponent<Image>().sprite = RangedCardSprite;
		Spirit_Frame(GameObject.Find("RangedFrame"), RangedCardIndex);
		
		// Melee Card
		int MeleeCardIndex = sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].MeleeSpiritIndex;
		SpiritTemplate MyMeleeCard   = sSpiritTemplate.SpiritCardsList[MeleeCardIndex];
		string SpriteMelee = "SpiritSprites/" + MyMeleeCard.Card_Asset_2D;
		Sprite MeleeCardSprite = Resources.Load<Sprite>(SpriteMelee);
		MeleeCard.GetComponent<Image>().sprite = MeleeCardSprite;
		Spirit_Frame(GameObject.Find("MeleeFrame"), MeleeCardIndex);
		
		// Support Card
		int SupportCardIndex = sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].BoostSpiritIndex;
		SpiritTemplate MySupportCard   = sSpiritTemplate.SpiritCardsList[SupportCardIndex];
		string SpriteSupport = "SpiritSprites/" + MySupportCard.Card_Asset_2D;
		Sprite SupportCardSprite = Resources.Load<Sprite>(SpriteSupport);
		SupportCard.GetComponent<Image>().sprite = SupportCardSprite;
		Spirit_Frame(GameObject.Find("SupportFrame"), SupportCardIndex);
		
		ShamanImage.GetComponent<Image>().sprite = Resources.Load<Sprite>("SkinSprites/" + sSkinsList.Skins[sShamanList.Shamans[(sPlayerInfoGO.playerinfo[0].slots[unitIndex])].SkinIndex].Skin_Sprite);
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so these look-ups need the shaman view to be
	/// active.
	/// </summary>
	void Shaman_InitializeVariables()
	{
		// Ranged Card
		RangedCard = GameObject.Find("RangedCard");
		// Melee Card
		MeleeCard = GameObject.Find("MeleeCard");
		// Support Card
		SupportCard = GameObject.Find("SupportCard");
		// Auto Equip
		AutoEquip = GameObject.Find("AutoEquip");
		
		ShamanImage = GameObject.Find("ShamanImage");
	}

	/// <summary>
	/// When opened from the evolve button, this skips all setup, clears that flag and moves the HUD
	/// in. Otherwise it localizes, redraws the cards and pops in the card for indexGlowOnStart (1
	/// ranged, 2 melee, 3 support, 0 none). The slider is synced last.
	/// </summary>
	public void Shaman_Open(int indexGlowOnStart = 0)
	{
		if (!State_Spirit_Center_FromEvolveButton)
		{
		Shaman_InitializeVariables();
		
		// Localization
		uShamanCenter.transform.FindChild("Ranged/CollectText").GetComponent<Text>().text = Localization.Get("ShamanRanged");
		uShamanCenter.transform.FindChild("Melee/CollectText").GetComponent<Text>().text = Localization.Get("ShamanMelee");
		uShamanCenter.transform.FindChild("Support/CollectText").GetComponent<Text>().text = Localization.Get("ShamanSupport");

		uShamanCenter.transform.FindChild("Buff/BuffText").GetComponent<Text>().text = Localization.Get("ShamanBuff");
		uShamanCenter.transform.FindChild("Debuff/DebuffText").GetComponent<Text>().text = Localization.Get("ShamanDebuff");
		uShamanCenter.transform.FindChild("Counter/CounterText").GetComponent<Text>().text = Localization.Get("ShamanCounter");

		Shaman_SplashArts();

		// On start Glow
		if (indexGlowOnStart == 1)
			uShamanCenter.transform.FindChild("RangedCard").GetComponent<Blaze.Animatable>().PopIn().Delay(0.33f);
		else if (indexGlowOnStart == 2)
			uShamanCenter.transform.FindChild("MeleeCard").GetComponent<Blaze.Animatable>().PopIn().Delay(0.33f);
		else if (indexGlowOnStart == 3)
			uShamanCenter.transform.FindChild("SupportCard").GetComponent<Blaze.Animatable>().PopIn().Delay(0.33f);
		Shaman_AutoEquipSetup();
		}
		else // From Evolve to Shaman. Loading in spirit center. But wanna see shaman center.
		{
			State_Spirit_Center_FromEvolveButton = false;
			MoveInHUD();
		}
	}


	/// <summary>
	/// Moves the slider to 1 or 0 and sets the matching label to mirror the saved AutoEquipOn.
	/// </summary>
	void Shaman_AutoEquipSetup()
	{
		if (sPlayerInfoGO.playerinfo[0].AutoEquipOn)
		{
			AutoEquip.GetComponent<Slider>().value = 1;
			uShamanCenter.transform.FindChild("AutoEquip/Handle Slide Area/Handle/Text").GetComponent<Text>().text = Localization.Get("ShamanAutoEquipOn");
		}
		else
		{
			AutoEquip.GetComponent<Slider>().value = 0;
			uShamanCenter.transform.FindChild("AutoEquip/Handle Slide Area/Handle/Text").GetComponent<Text>().text = Localization.Get("ShamanAutoEquipOff");
		}
	}

	/// <summary>
	/// Turns auto-equip off and saves right away.
	/// </summary>
	public void DisableAutoEquip()
	{
		sPlayerInfoGO.playerinfo[0].AutoEquipOn = false;
		SavePlayerInfo("MetaWorldScript DisableAutoEquip");
	}

	/// <summary>
	/// Runs when the slider moves. Moving it to 1 while auto-equip is off turns it on and runs
	/// AutoEquipUnits; the cards are redrawn in either case, but nothing is saved here. Moving it
	/// to 0 while it is on only shows the warning. AutoEquipOn stays true until AutoEquipContinue.
	/// </summary>
	public void Shaman_AutoEquip()
	{
		uAutoEquipWarning.transform.FindChild("Title").GetComponent<Text>().text = Localization.Get("AutoEquipTitle");
		uAutoEquipWarning.transform.FindChild("Description").GetComponent<Text>().text = Localization.Get("AutoEquipDescription");
		uAutoEquipWarning.transform.FindChild("Continue/CollectText").GetComponent<Text>().text = Localization.Get("AutoEquipContinue");

		// Let user unlock if user is slide auto equip.
		uAutoEquipWarning.GetComponent<CanvasGroup>().interactable = true;

		if (AutoEquip.GetComponent<Slider>().value == 1)
		{
			if (!sPlayerInfoGO.playerinfo[0].AutoEquipOn)
			{
				sPlayerInfoGO.playerinfo[0].AutoEquipOn = true;
				uShamanCenter.transform.FindChild("AutoEquip/Handle Slide Area/Handle/Text").GetComponent<Text>().text = Localization.Get("ShamanAutoEquipOn");
				AutoEquipUnits();
			}
			Shaman_SplashArts();
		}
		else if (AutoEquip.GetComponent<Slider>().value == 0 && sPlayerInfoGO.playerinfo[0].AutoEquipOn == true) // This is user sliding from 1 to 0
		{
			// Clearing this marks the warning as opened from the slider, which AutoEquipContinue
			// and AutoEquipCancel use to decide what to do next.
			AutoEquipWarningGoToSpiritScreen = false;
			uShamanCenter.transform.FindChild("AutoEquip/Handle Slide Area/Handle/Text").GetComponent<Text>().text = Localization.Get("ShamanAutoEquipOff");
			ToggleWithOverlay(uAutoEquipWarning, new Vector3(0,0,0), 0f);
		}
	}

	/// <summary>
	/// Confirms turning auto-equip off and saves. If the warning came from the spirit screen path,
	/// the slider is forced to 0 and the spirit screen opens for temp_currentType with a delayed
	/// opening.
	/// </summary>
	public void AutoEquipContinue()
	{
		sPlayerInfoGO.playerinfo[0].AutoEquipOn = false;
		uShamanCenter.transform.FindChild("AutoEquip/Handle Slide Area/Handle/Text").GetComponent<Text>().text = Localization.Get("ShamanAutoEquipOff");
		SavePlayerInfo("MetaWorldScript Shaman_AutoEquip");

		if (AutoEquipWarningGoToSpiritScreen)
		{
			if (AutoEquip.GetComponent<Slider>().value == 1)
				AutoEquip.GetComponent<Slider>().value = 0;

			SpiritScreenDelayOpening = true;
			Spirit_Open(temp_currentType);
		}
		else
		{
			
		}
		
	}

	/// <summary>
	/// When the warning came from the slider, this puts the slider back to 1 with the "on" label.
	/// AutoEquipOn was never cleared, so no save is needed.
	/// </summary>
	public void AutoEquipCancel()
	{
		if (AutoEquipWarningGoToSpiritScreen)
		{
		}
		else
		{
			AutoEquip.GetComponent<Slider>().value = 1;
			uShamanCenter.transform.FindChild("AutoEquip/Handle Slide Area/Handle/Text").GetComponent<Text>().text = Localization.Get("ShamanAutoEquipOn");
		}
	}
}
