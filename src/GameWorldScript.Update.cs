/*
 * Runs the per-frame battle loop of GameWorldScript. It places the starting light on a unit and,
 * while the left mouse button is held, shows a stats card for the preview card under the cursor
 * and fades the other preview cards. When ExecuteGame is set it starts the fight and flies the
 * light to the active unit. Each frame it also plays the UI transitions requested by flags, checks
 * whether either camp of three units is wiped out, and watches for a frozen game. After the grid
 * and units are pre-initialised it sets up the units once, then hands turns back and forth between
 * the friend and enemy play orders. Most steps talk to each other through boolean flags and
 * timestamps set in one frame and read in later frames, so the order of the blocks inside Update
 * matters.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public partial class GameWorldScript : MonoBehaviour
{
	
	/// <summary>
	/// Chooses the unit that starts carrying the light, attaches a new light instance to it, and
	/// starts fading in that light's shadow through the StartFadeInShadow block in Update.
	/// </summary>
	private void InitLight()
	{
		int StartLightIndex;
		
		if (StartingLevel == 1)
		{
			StartLightIndex = playorderEnemies[0];
		}
		else if (StartingLevel == 0)
		{
			StartLightIndex = playorderEnemies[2];
		}
		else
		{
			StartLightIndex = playorderEnemies[2];
			// For other levels this loop reads playorderEnemies[2], [1] and then [0] (5 -
			// playIndex for playIndex 3, 4, 5) and keeps the first one whose UnitsPlayableFlex
			// entry is true. If none is playable, the start stays at playorderEnemies[2].
			for (int playIndex = 3; playIndex < 6; playIndex++)
			{
				if (UnitsPlayableFlex[playorderEnemies[5 - playIndex]] == true)
				{
					StartLightIndex = playorderEnemies[5 - playIndex];
					break;
				}
			} 	
		}
		
		ShadowVolumeGO.SetActive(true);
		
		// The light is placed 0.5 above the unit and parented to it, so it follows the unit until
		// Update moves it elsewhere.
		iLightPrefab = Instantiate (LightPrefab);
		
		iLightPrefab.transform.position = InstanciatedUnit[StartLightIndex].transform.position + new Vector3(0, 0.5f, 0);
		iLightPrefab.transform.parent = InstanciatedUnit[StartLightIndex].gameObject.transform;
		sLightPrefab = iLightPrefab.transform.FindChild("Shadow").GetComponent<ShadowVolumeSource>();	
		
		// The shadow starts fully transparent; Update raises its alpha over 0.5 seconds from
		// ShadowFadeInTimer.
		StartFadeInShadow = true;
		ShadowFadeInTimer = Time.time;
		sLightPrefab.ShadowColor = new Color (0f, 0f, 0f, 0f);
		
		sInstanciatedUnit[StartLightIndex].SlowDeactivateShadowVolume();
		
		Vector3 ShadowVector = new Vector3();
		// Nudges the "Light" child a little toward the camera: the normalised camera direction
		// times 0.0625, plus a fixed (0.5, 0.2, 0). With the camera straight along -z, the child
		// moves by (0.5, 0.2, -0.0625).
		ShadowVector = intCamera.transform.position - iLightPrefab.transform.position;
		ShadowVector.Normalize();
		iLightPrefab.transform.FindChild("Light").gameObject.transform.position += ShadowVector * 0.0625F + new Vector3(0.5f, 0.2f, 0);

		sGrid.GenerateShapePreview(0, sInstanciatedUnit[StartLightIndex].CurrentGridID, true);
			
	}
	
	
	
	public void InstantWin()
	{
	}
	
	public void InstantLose()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// LT is fixed to true and is only compared against the camp-dead flags below.
		bool LT = true;
		
		// Reloads the current scene 0.33 seconds after SwitchOpponentTime once
		// SwitchOpponentEnable is set.
		if (SwitchOpponentEnable && ( Time.time > SwitchOpponentTime + 0.33f ) )
		{
			Application.LoadLevel(Application.loadedLevel);
			
		}
		
		
		ExecuteHealth();
		
		// A press arms card holding and a release disarms it. HoldCardActivatedFirstTime lets a
		// hold open a card only once instead of on every frame.
		if (Input.GetMouseButtonDown(0))
		{
			HoldCardActivated = true;
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			HoldCardActivated = false;
			HoldCardActivatedFirstTime = false;
		}
		
		if (HoldCardActivated == true)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit[] hits;
			hits = Physics.RaycastAll(ray, 100.0f);
			
			// Counts the leading hits tagged GenericUnit or Obstacle, so OpacityLayer ends as the
			// index of the first other hit. If every hit is skipped it equals hits.Length, and the
			// check below avoids indexing past the array.
			int OpacityLayer = 0;
			for (int OpacityIterator = 0; OpacityIterator < hits.Length; OpacityIterator++)
			{
				if ((hits[OpacityIterator].collider.gameObject.tag == "GenericUnit") || (hits[OpacityLayer].collider.gameObject.tag == "Obstacle"))
				{
					OpacityLayer++;
				}
				else
				{
					break;
				}
			}
			
			if (hits.Length > 0)
			{
				if (OpacityLayer < hits.Length)
				{
					// A card opens only while the splash screen is hidden and that card slot is
					// enabled.
					if ((hits[OpacityLayer].collider.gameObject.tag == "Card1") && (SplashScreen.activeSelf == false) && (CardEnable[0] == true))
					{
						if (HoldCardActivatedFirstTime == false)
						{
							StatsCard1.SetActive(true);

							// For card 1 the direction passed is the opposite of the card's Left
							// flag; for cards 2 and 3 it equals Left.
							if (CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().Left == true)
							{
								StatsCard1.transform.parent.GetComponent<TranslateScript>().StartTransitionIn(false);
							}
							else
							{
								StatsCard1.transform.parent.GetComponent<TranslateScript>().StartTransitionIn(true);
							}
							
							StatsCard1.transform.parent.GetComponent<ZoomScript>().StartTransitionIn();
							StatsCard1.transform.parent.GetComponent<TransparencyScript>().StartTransitionIn();

							// The preview card's CardInfoScript supplies the spirit, unit and slot
							// indexes; FillStatsCard takes the card number 1 to 3 first.
							int SpiritID = CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().SpiritIndex;
							int UnitID = CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().UnitID;
							int SlotID = CardsPreviewGO.transform.FindChild("card_01/card").GetComponent<CardInfoScript>().SlotIndex;
							FillStatsCard(1,SpiritID, UnitID, SlotID);
							
							StatsCard2.SetActive(false);
							StatsCard3.SetActive(false);

							// Outside targeting, starts a 0.5 second fade-out of the preview
							// cards. Ctransition 1 and 3 both keep the chosen card opaque in the
							// fade-out block.
							if (isTargeting == false)
							{
								if (ExecuteGameNoReset == true)
								{
									Ctransition = 1;
								}
								else
								{
									Ctransition = 3;
								}
								
								StartFadeIn = false;
								StartFadeOut = true;
								FadeTime = 0.5f;
								PressStartTimer = Time.time;
							}

							// DisplayedCard is zero-based (0 to 2), unlike the card number given
							// to FillStatsCard. HoldCardActivatedExit tells the release branch
							// that the cards must be restored.
							DisplayedCard = 0;							
							HoldCardActivatedFirstTime = true;
							HoldCardActivatedExit = true;
						}
					}		
							
					else if ((hits[OpacityLayer].collider.gameObject.tag == "Card2") && (SplashScreen.activeSelf == false) && (CardEnable[1] == true))
					{
						if (HoldCardActivatedFirstTime == false)
						{
							StatsCard2.SetActive(true);

							if (CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().Left == true)
							{
								StatsCard2.transform.parent.GetComponent<TranslateScript>().StartTransitionIn(true);
							}
							else
							{
								StatsCard2.transform.parent.GetComponent<TranslateScript>().StartTransitionIn(false);
							}

							StatsCard2.transform.parent.GetComponent<ZoomScript>().StartTransitionIn();
							StatsCard2.transform.parent.GetComponent<TransparencyScript>().StartTransitionIn();

							int SpiritID = CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().SpiritIndex;
							int UnitID = CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().UnitID;
							int SlotID = CardsPreviewGO.transform.FindChild("card_02/card").GetComponent<CardInfoScript>().SlotIndex;
							FillStatsCard(2,SpiritID, UnitID, SlotID);

							StatsCard1.SetActive(false);
							StatsCard3.SetActive(false);
							
							if (isTargeting == false)
							{
								if (ExecuteGameNoReset == true)
								{
									Ctransition = 1;
								}
								else
								{
									Ctransition = 3;
								}
								
								StartFadeIn = false;
								StartFadeOut = true;
								FadeTime = 0.5f;
								PressStartTimer = Time.time;
							}
							
							DisplayedCard = 1;							
							HoldCardActivatedFirstTime = true;
							HoldCardActivatedExit = true;
						}
					}
					else if ((hits[OpacityLayer].collider.gameObject.tag == "Card3") && (SplashScreen.activeSelf == false) && (CardEnable[2] == true))
					{
						if (HoldCardActivatedFirstTime == false)
						{

							StatsCard3.SetActive(true);

							if (CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().Left == true)
							{
								StatsCard3.transform.parent.GetComponent<TranslateScript>().StartTransitionIn(true);
							}
							else
							{
								StatsCard3.transform.parent.GetComponent<TranslateScript>().StartTransitionIn(false);
							}
							
							StatsCard3.transform.parent.GetComponent<ZoomScript>().StartTransitionIn();

							StatsCard3.transform.parent.GetComponent<TransparencyScript>().StartTransitionIn();

							int SpiritID = CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().SpiritIndex;
							int UnitID = CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().UnitID;
							int SlotID = CardsPreviewGO.transform.FindChild("card_03/card").GetComponent<CardInfoScript>().SlotIndex;
							FillStatsCard(3,SpiritID, UnitID, SlotID);

							StatsCard1.SetActive(false);
							StatsCard2.SetActive(false);
							
							if (isTargeting == false)
							{
								if (ExecuteGameNoReset == true)
								{
									Ctransition = 1;
								}
								else
								{
									Ctransition = 3;
								}
								
								StartFadeIn = false;
								StartFadeOut = true;
								FadeTime = 0.5f;
								PressStartTimer = Time.time;
							}
							
							DisplayedCard = 2;							
							HoldCardActivatedFirstTime = true;
							HoldCardActivatedExit = true;
					
						}
					}
					else
					{
						// The first hit is not an enabled card, so the hold is marked as used.
						// Sliding onto a card later in the same hold then opens nothing until the
						// button is released.
						HoldCardActivatedFirstTime = true;
					}
				}

			}
		}
		else
		{
			// With no hold, all three stats cards are hidden on every frame.
			StatsCard1.SetActive(false);
			StatsCard2.SetActive(false);
			StatsCard3.SetActive(false);

			// Runs once after a card was shown. Outside targeting it fades the other preview cards
			// back in over 0.5 seconds with Ctransition 2.
			if (HoldCardActivatedExit == true)
			{
				HoldCardActivatedFirstTime = false;
				HoldCardActivatedExit = false;
				if (isTargeting == false)
				{
					if (ExecuteGameNoReset == true)
					{
						Ctransition = 2;
					}
					else
					{
						Ctransition = 2;
					}
					if (StartingLevel != 2)
					{
						StartFadeIn = true;		
					}
					else
					{
						StartFadeIn = true;		
					}
					StartFadeOut = false;
					FadeTime = 0.5f;
					PressStartTimer = Time.time;
				}
			}
		}
		
		// ExecuteGame is a one-shot trigger and is cleared at once. UnitPlaying counts the
		// playable units among indexes 0 to 2.
		if (ExecuteGame == true)
		{
			ExecuteGame = false;
			
			int UnitPlaying = 0;
			for (int UnitesInitFriend = 0; UnitesInitFriend < 3; UnitesInitFriend++)
			{
				if (UnitsPlayableFlex[UnitesInitFriend] == true)
				{
					UnitPlaying++;
				}
			}
			
			// Level 1, or level 2 with one playable unit, starts the active unit's timer now;
			// level 0, or level 2 with more than one, starts it 0.75 seconds later. Any other case
			// sets no timer.
			if ((StartingLevel == 1) || ((StartingLevel == 2) && (UnitPlaying == 1)))
			{
				sInstanciatedUnit[ActiveUnit].elapsedtime = Time.time;
			}
			else if ((StartingLevel == 0) || ((StartingLevel == 2) && (UnitPlaying > 1)))
			{
				sInstanciatedUnit[ActiveUnit].elapsedtime = Time.time + 0.75f;
			}


			// PressStart lets the rest of Update run. CardsPreviewFadeOutTimer starts the
			// one-second preview fade further down.
			PressStart = true;
			CardsPreviewFadeOutTimer = Time.time;

			fightstartscript.Execute();
			
			// Sets up a light flight from its current position to the active unit at height 0.5.
			// DoNotAttachLight stops the light being reparented when the flight ends.
			StartLightPosition = iLightPrefab.transform.position;
			UpdateLightDelay = 0;
			EndLightPosition = new Vector3(InstanciatedUnit[ActiveUnit].transform.position.x, 0.5f, InstanciatedUnit[ActiveUnit].transform.position.z);
			UpdateLightTimer = Time.time;
			UpdateLight_UnitID = sInstanciatedUnit[ActiveUnit].UnitID;
			UpdateLight = true;
			DoNotAttachLight = true;
			// The unit that currently parents the light gets its shadow volume back slowly, while
			// the active unit's shadow is switched off. This uses the parent's UnitID directly as
			// an index into sInstanciatedUnit.
			sInstanciatedUnit[iLightPrefab.transform.parent.GetComponent<UnitScript>().UnitID].SlowActivateShadowVolume();
			sInstanciatedUnit[ActiveUnit].DeactivateShadowVolume();


		}
		
		// Slots 0 to 2 and 3 to 5 are the two sides. Level 0 slides in all six, level 1 only slots
		// 0 and 3, and level 2 only slots whose unit is playable. The flag clears as soon as any
		// slot starts, but the loop still finishes the remaining slots in this frame.
		if (EntranceEnable == true)
		{
			for (int EntranceIterator = 0; EntranceIterator < 6; EntranceIterator++)
			{
				if ((StartingLevel == 0) || ((StartingLevel == 1) && ((EntranceIterator == 0) || (EntranceIterator == 3))))
				{		
					UI_HealthBarBG[EntranceIterator].transform.parent.GetComponent<TranslateScript>().StartTransitionIn(false);
					UI_BoostBarBG[EntranceIterator].transform.parent.GetComponent<TranslateScript>().StartTransitionIn(false);
					UI_Status[EntranceIterator].GetComponent<TranslateScript>().StartTransitionIn(false);
					EntranceEnable = false;
				}
				else if (StartingLevel == 2)
				{
					if (EntranceIterator < 3)
					{
						if (UnitsPlayableFlex[playorderFriends[EntranceIterator]] == true)
						{
							UI_HealthBarBG[EntranceIterator].transform.parent.GetComponent<TranslateScript>().StartTransitionIn(false);
							UI_BoostBarBG[EntranceIterator].transform.parent.GetComponent<TranslateScript>().StartTransitionIn(false);
							UI_Status[EntranceIterator].GetComponent<TranslateScript>().StartTransitionIn(false);
							EntranceEnable = false;
						}						
					}
					else
					{
						if (UnitsPlayableFlex[playorderEnemies[EntranceIterator - 3]] == true)
						{
							UI_HealthBarBG[EntranceIterator].transform.parent.GetComponent<TranslateScript>().StartTransitionIn(false);
							UI_BoostBarBG[EntranceIterator].transform.parent.GetComponent<TranslateScript>().StartTransitionIn(false);
							UI_Status[EntranceIterator].GetComponent<TranslateScript>().StartTransitionIn(false);
							EntranceEnable = false;
						}
					}
				}
			}	
		}
		
		// Turn banners are one-shot requests. The IsVisible flags record which banner is showing
		// so that ExitTacticalTurn knows which one to slide out.
		if (PlayerTurnEntranceEnable == true)
		{
			UI_PlayerTurn.transform.parent.GetComponent<TranslateScript>().StartTransitionIn(false);
			PlayerTurnEntranceEnable = false;
			PlayerTurnIsVisible = true;
			EnemyTurnIsVisible = false;
		}

		if (PlayerTurnExitEnable == true)
		{
			UI_PlayerTurn.transform.parent.GetComponent<TranslateScript>().StartTransitionOut();
			PlayerTurnExitEnable = false;
		}
		
		if (EnemyTurnEntranceEnable == true)
		{
			UI_EnemyTurn.transform.parent.GetComponent<TranslateScript>().StartTransitionIn(false);
			EnemyTurnEntranceEnable = false;
			EnemyTurnIsVisible = true;
			PlayerTurnIsVisible = false;
		}
		
		if (EnemyTurnExitEnable == true)
		{
			UI_EnemyTurn.transform.parent.GetComponent<TranslateScript>().StartTransitionOut();
			EnemyTurnExitEnable = false;
		}

		// Alpha falls linearly: with FadeTime 0.5 and 0.2 seconds elapsed it is 1 - 2 × 0.2 = 0.6.
		// It is clamped at 0 and the fade stops once that point is reached.
		if (StartFadeOut == true)
		{
			float CurrentAlpha = 1.0F - (1.0F / FadeTime) * (Time.time - PressStartTimer);
			if (CurrentAlpha < 0)
			{
				StartFadeOut = false;
				CurrentAlpha = 0;
			}

			if (CardEnable[0] == true)
			{				
				CardsPreviewGO.transform.FindChild("card_01").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
			}
			
			if (CardEnable[1] == true)
			{		
				CardsPreviewGO.transform.FindChild("card_02").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
			}
			
			if (CardEnable[2] == true)
			{		
				CardsPreviewGO.transform.FindChild("card_03").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
			}

			// Runs after the shared fade so that the chosen card is set back to opaque in the same
			// frame.
			if (Ctransition == 1 || Ctransition == 3)
			{	
				if (DisplayedCard == 0)
				{
					CardsPreviewGO.transform.FindChild("card_01").GetComponent<SetTransparencyScript>().SetTrans(1f);
				}
				else if (DisplayedCard == 1)
				{
					CardsPreviewGO.transform.FindChild("card_02").GetComponent<SetTransparencyScript>().SetTrans(1f);
				}
				else if (DisplayedCard == 2)
				{
					CardsPreviewGO.transform.FindChild("card_03").GetComponent<SetTransparencyScript>().SetTrans(1f);			
				}	
			}		
		}
		
		
		if (StartFadeIn == true)
		{
			// Alpha rises as elapsed / FadeTime: 0.25 seconds at FadeTime 0.5 gives 0.5. Past 1 it
			// is clamped, the fade stops and Ctransition returns to 0.
			float CurrentAlpha = (1.0F / FadeTime) * (Time.time - PressStartTimer);
			if (CurrentAlpha > 1)
			{
				StartFadeIn = false;
				CurrentAlpha = 1;
				Ctransition = 0;
			}
			 


			// Ctransition 2 fades in the two cards other than DisplayedCard, and 5 fades in all
			// three. Any other value fades in only the displayed card.
			if (Ctransition == 2)
			{
				if (DisplayedCard == 0)
				{
					if (CardEnable[1] == true)
					{	
						CardsPreviewGO.transform.FindChild("card_02").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
					}
					
					if (CardEnable[2] == true)
					{			
						CardsPreviewGO.transform.FindChild("card_03").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
					}		
				}
				
				if (DisplayedCard == 1)
				{
					if (CardEnable[0] == true)
					{			
						CardsPreviewGO.transform.FindChild("card_01").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
					}

					if (CardEnable[2] == true)
					{			
						CardsPreviewGO.transform.FindChild("card_03").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
					}		
				}
				
				if (DisplayedCard == 2)
				{
					if (CardEnable[0] == true)
					{
						CardsPreviewGO.transform.FindChild("card_01").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
					}
					
					if (CardEnable[1] == true)
					{			
						CardsPreviewGO.transform.FindChild("card_02").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
					}	
				}	
			}
			else if (Ctransition == 5)
			{
				CardsPreviewGO.transform.FindChild("card_01").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
				CardsPreviewGO.transform.FindChild("card_02").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
				CardsPreviewGO.transform.FindChild("card_03").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
			}
			else if (DisplayedCard == 0)
			{
				CardsPreviewGO.transform.FindChild("card_01").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
			}
			else if (DisplayedCard == 1)
			{
				CardsPreviewGO.transform.FindChild("card_02").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);
			}
			else if (DisplayedCard == 2)
			{
				CardsPreviewGO.transform.FindChild("card_03").GetComponent<SetTransparencyScript>().SetTrans(CurrentAlpha);			
			}
				

		}
		
		
		// Shadow alpha equals the seconds elapsed (0.25 after 0.25 seconds), then is fixed at 0.5
		// after half a second.
		if (StartFadeInShadow == true)
		{
			sLightPrefab.ShadowColor = new Color (0.007843138f, 0.19607843f, 0.29411766f, 1f * (Time.time - ShadowFadeInTimer));
			if (Time.time > ShadowFadeInTimer + 0.5f)
			{
				sLightPrefab.ShadowColor = new Color (0.007843138f, 0.19607843f, 0.29411766f, 0.5f);
				StartFadeInShadow = false;
			}
		}

		
		// Once the units are initialised but the fight has not started, nothing below runs, so the
		// light flight, the end-game checks and the turn logic wait for PressStart.
		if ((PressStart == false) && (UnitsInitDone == true))
		{
			return;
		}
		
		if ((PressStart == true) && (StopFadeOut == false))
		{
			// After the fight starts, the enabled preview cards fade as 1 - dt over one second.
			// Then the whole preview object is deactivated, and StopFadeOut stops this block from
			// running again.
			float dt = Time.time - CardsPreviewFadeOutTimer;
			if (dt > 1f)
			{
				StopFadeOut = true;
				CardsPreviewGO.SetActive(false);
			}
			else
			{
				if (CardEnable[0] == true)
				{
					CardsPreviewGO.transform.FindChild("card_01").GetComponent<SetTransparencyScript>().SetTrans(1.0F - dt);
				}

				if (CardEnable[1] == true)
				{		
					CardsPreviewGO.transform.FindChild("card_02").GetComponent<SetTransparencyScript>().SetTrans(1.0F - dt);
				}

				if (CardEnable[2] == true)
				{	
					CardsPreviewGO.transform.FindChild("card_03").GetComponent<SetTransparencyScript>().SetTrans(1.0F - dt);
				}
			}
			
		}
		
		if (UpdateLight == true)
		{
			// UpdateLightDelay pushes back the start of the flight after UpdateLightTimer.
			if (Time.time > UpdateLightTimer + UpdateLightDelay)
			{
				Vector3 LightDirectionVector = new Vector3();
				
				// When RTLightTargetUpdate is set, the destination follows EndLightGODestination
				// every frame, 0.5 above it.
				if (RTLightTargetUpdate == true)
				{
					EndLightPosition = EndLightGODestination.transform.position + new Vector3(0, 0.5f, 0);
				}
				
				LightDirectionVector = EndLightPosition - StartLightPosition;
				


				
				// Horizontal progress is eased over 0.33 seconds. The vertical offset uses
				// EaseInQuad times 2 for the first 0.165 seconds, then 2 minus EaseOutQuad for the
				// next 0.165 seconds.
				float GroundTime = EaseInOutQuad(Time.time - UpdateLightDelay - UpdateLightTimer, 0f, 1f, 0.33f);
				float LightFlyBezier;
				
				
				if ((Time.time - UpdateLightDelay - UpdateLightTimer) < 0.165f)
				{
					float LightFlyTime = EaseInQuad(Time.time - UpdateLightDelay - UpdateLightTimer, 0f, 1f, 0.165f);
					LightFlyBezier = LightFlyTime * 2;
				}
				else
				{
					float LightFlyTime = EaseOutQuad(Time.time - UpdateLightDelay - UpdateLightTimer - 0.165f, 0f, 1f, 0.165f);
					LightFlyBezier = 2f - LightFlyTime;
				}
				
				// Moves shorter than 0.5 world units get no vertical arc.
				if (LightDirectionVector.magnitude < 0.5f)
				{
					LightFlyBezier = 0;
				}
					
				iLightPrefab.transform.position = StartLightPosition + (LightDirectionVector * GroundTime) + new Vector3( 0, LightFlyBezier, 0);
				
				
				
								
				// After 0.33 seconds the light is snapped exactly onto EndLightPosition. If
				// allowed, it is reparented to the UpdateLight_UnitID unit, and both flight flags
				// are cleared.
				if (Time.time > UpdateLightTimer + UpdateLightDelay + 0.33f)
				{
					iLightPrefab.transform.position = EndLightPosition;
					
					if (DoNotAttachLight == false)
					{
						iLightPrefab.transform.parent = InstanciatedUnit[UpdateLight_UnitID].gameObject.transform;
					}
					
					UpdateLight = false;
					RTLightTargetUpdate = false;
				}
			}
		}
		
		
		
		// Camp one is units 0 to 2 and camp two is units 3 to 5, so at least six units must exist.
		// The non-short-circuit & reads every flag.
		bool CampOneDead = sInstanciatedUnit[0].isDead & sInstanciatedUnit[1].isDead & sInstanciatedUnit[2].isDead;
		bool CampTwoDead = sInstanciatedUnit[3].isDead & sInstanciatedUnit[4].isDead & sInstanciatedUnit[5].isDead;
		
		if ((CampOneDead == LT) || (CampTwoDead == LT))
		{
			// Starts the end sequence once: it fades out the audio over 2 seconds, starts
			// EndGameTimer, and stops the splash screen from showing.
			if ((EndGameTimerEnable == false) && (StopTestingForEndGame == false))
			{
				EndGameTimerEnable = true;
				audiomanager.StopFade(0, 2F);
				EndGameTimer = Time.time;
				
				sConfig.DontDisplaySplashScreen = true;
				
			}
		}		
		// Looks up the confirm buttons by name on every frame. Any of them existing is taken to
		// mean the game is waiting on the player.
		GameObject ConfirmRange = GameObject.Find("ConfirmButtonRange");
		GameObject ConfirmMelee = GameObject.Find("ConfirmButtonMelee");
		GameObject ConfirmSupport = GameObject.Find("ConfirmButtonSupport");
		
		// While the fight runs and no end is pending, the absence of all three buttons starts a
		// 10-second freeze timer; otherwise the test is disarmed.
		if ((PressStart == true) && (EndGameTimerEnable == false) && (StopTestingForEndGame == false) && (FrozenTestStarted == false))
		{
			if ((ConfirmRange == null) && (ConfirmMelee == null) && (ConfirmSupport == null))
			{
				FrozenEnable = true;
				FrozenTime = Time.time;
				FrozenTestStarted = true;
			}
			else
			{
				FrozenEnable = false;
				FrozenTestStarted = false;
			}
		}
		
		if ((PressStart == false) || (EndGameTimerEnable == true) || (StopTestingForEndGame == true))
		{
			FrozenEnable = false;
			FrozenTestStarted = false;
		}
		
		// A confirm button reappearing cancels a running freeze test.
		if (FrozenTestStarted == true)
		{
			if ((ConfirmRange != null) || (ConfirmMelee != null) || (ConfirmSupport != null))
			{
				FrozenEnable = false;
				FrozenTestStarted = false;
			}
		}
		
		// After 10 seconds with no confirm button, reports a freeze through the analytics manager.
		// FrozenTestStarted stays true, so the report is not re-armed until a button appears or
		// the game stops.
		if ((FrozenTestStarted == true) && (FrozenEnable == true) && (Time.time > (FrozenTime + 10.00f)))
		{
//	Freeze detected - send analytics event
			Blaze.AnalyticsManager.Instance.TrackGameFreeze();
			FrozenEnable = false;
			FrozenTestStarted = true;
		}
		
		// Two seconds after a camp dies, WinningTeam is true if camp one is the dead camp. The
		// EndScript is added only when none exists, so this runs once, with Init before Execute.
		if (EndGameTimerEnable == true)
		{
			float dt = Time.time - EndGameTimer;
			if (dt > 2f)
			{
				bool WinningTeam = false;
				if (CampOneDead == LT)
				{
					WinningTeam = true;
				}
				else
				{
					WinningTeam = false;
				}
				
				if (base.GetComponent<EndScript>() == null)
				{
					
					
					base.gameObject.AddComponent<EndScript>();
					base.gameObject.GetComponent<EndScript>().WinningTeam = WinningTeam;
					base.gameObject.GetComponent<EndScript>().Init();
					base.gameObject.GetComponent<EndScript>().Execute();
				}
			}
		}		
		
		// No turn handling happens once either camp is dead.
		if ((CampOneDead == LT) || (CampTwoDead == LT))
		{
			return;
		}
		
		// LoadLevel 0 waits for every unit's pre-init, LoadLevel 1 only for units in
		// UnitsPlayable, and other values only for units in UnitsPlayableFlex.
		bool UnitsPreInitCheck = true;
		
		if (sConfig.LoadLevel == 0)
		{
			for (int UnitesPreInit = 0; UnitesPreInit < sInstanciatedUnit.Length; UnitesPreInit++)
			{
				if (UnitsPreInitDone[UnitesPreInit] == false)
				{
					UnitsPreInitCheck = false;
				}
			}
		}
		else if (sConfig.LoadLevel == 1)
		{
			for (int UnitesPreInit = 0; UnitesPreInit < sInstanciatedUnit.Length; UnitesPreInit++)
			{
				if ((UnitsPreInitDone[UnitesPreInit] == false) && (UnitsPlayable[UnitesPreInit]))
				{
					UnitsPreInitCheck = false;
				}
			}
		}
		else
		{
			for (int UnitesPreInit = 0; UnitesPreInit < sInstanciatedUnit.Length; UnitesPreInit++)
			{
				if ((UnitsPreInitDone[UnitesPreInit] == false) && (UnitsPlayableFlex[UnitesPreInit]))
				{
					UnitsPreInitCheck = false;
				}
			}
		}

		
		
		// One-time setup once the grid is ready: units first, then status icons, then cards.
		if ((sGrid.InitDone == true) && (UnitsInitDone == false) && (UnitsPreInitCheck == true))
		{
			UnitsInitDone = true;
			InitUnits();
			UpdateStatusIcons();
			InitCards();
			
		}

		if (GameReadyToStart == true)
		{
			// The first ready frame only requests the player-turn banner.
			if (FirstTimeDone == false)
			{
				PlayerTurnActivate();
				FirstTimeDone = true;
			}
			
			if (EnemyTurn == false)
			{
			
				// The friend's turn ends when its unit reports delayed_isDone. Over-time effects
				// run with false for the friend side, and deaths are recomputed. If a camp just
				// died, the handoff is skipped and the end-game check picks it up on the next
				// frame.
				if (sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].delayed_isDone == true)
				{
					FlushAllAnticipatedBoost();
					UpdateOverTime(false);
					
					UpdateStatusVariables();
					
					CampOneDead = sInstanciatedUnit[0].isDead & sInstanciatedUnit[1].isDead & sInstanciatedUnit[2].isDead;
					CampTwoDead = sInstanciatedUnit[3].isDead & sInstanciatedUnit[4].isDead & sInstanciatedUnit[5].isDead;
					
					if ((CampOneDead == false) && (CampTwoDead == false))
					{
						EnemyTurn = true;
						
						// Block flags are cleared on every unit at each turn change.
						for (int UnitIndexToResetBlock = 0; UnitIndexToResetBlock < sInstanciatedUnit.Length; UnitIndexToResetBlock++)
						{
							sInstanciatedUnit[UnitIndexToResetBlock].isBlocked = false;
							sInstanciatedUnit[UnitIndexToResetBlock].isBoostBlocked = false;
						}

						// Resets the finished unit's per-turn state so that it starts clean on its
						// next turn.
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].isActive = false;
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].delayed_isDone = false;
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].isDone = false;
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].isMovePreviewDone = false;
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].PreviewBoost = false;
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].UnitHasMoved = false;
						
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].StopCharacter();
						
						// The friend position advances cyclically (2 wraps to 0) without skipping
						// dead units; dead friends are skipped when play comes back to this side.
						if (currentplaypositionFriends == 2)
						{
							currentplaypositionFriends = 0;
						}
						else
						{
							currentplaypositionFriends++;
						}

						// Steps through enemy positions 0, 1, 2, 0 and so on until it lands on a
						// unit that is not dead.
						while(sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].isDead == true)
						{

							if (currentplaypositionEnemies == 2)
							{
								currentplaypositionEnemies = 0;
							}
							else
							{
								currentplaypositionEnemies++;
							}
						}
						
						// Activates the next enemy, makes it the ActiveUnit and runs its AI intro.
						// It then restarts its timers at the current time and asks for the light
						// to move onto it.
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].ResetCharacter();
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].isActive = true;
						
						ActiveUnit = playorderEnemies[currentplaypositionEnemies];
						sGrid.DestroyHightlightTargets();
						
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].AIDecisionIntro();
						
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].elapsedtime = Time.time;
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].SuggestEnable = true;
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].CallAI = false;
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].CallAIAttack = false;
						
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].TimeBeforeMove = Time.time;
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].PreviewBoost = false;
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].GetLightOnSelf = true;
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].GetLightOnSelfTimer = Time.time;
						
						
						EnemyTurnActivate();
					
						UpdateTimeline();							
						
					}
				}
			}
			else if (EnemyTurn == true)
			{			
				// Mirror of the friend branch. Over-time effects run with true for the enemy side,
				// and control passes to the next live friend.
				if (sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].delayed_isDone == true)
				{
					FlushAllAnticipatedBoost();
					UpdateOverTime(true);
					
					UpdateStatusVariables();
					
					CampOneDead = sInstanciatedUnit[0].isDead & sInstanciatedUnit[1].isDead & sInstanciatedUnit[2].isDead;
					CampTwoDead = sInstanciatedUnit[3].isDead & sInstanciatedUnit[4].isDead & sInstanciatedUnit[5].isDead;
					
					if ((CampOneDead == false) && (CampTwoDead == false))
					{			
						EnemyTurn = false;
						
						for (int UnitIndexToResetBlock = 0; UnitIndexToResetBlock < sInstanciatedUnit.Length; UnitIndexToResetBlock++)
						{
							sInstanciatedUnit[UnitIndexToResetBlock].isBlocked = false;
							sInstanciatedUnit[UnitIndexToResetBlock].isBoostBlocked = false;
						}
							
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].isActive = false;
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].delayed_isDone = false;
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].isDone = false;
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].isMovePreviewDone = false;
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].PreviewBoost = false;
						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].UnitHasMoved = false;

						sInstanciatedUnit[playorderEnemies[currentplaypositionEnemies]].StopCharacter();
						
						if (currentplaypositionEnemies == 2)
						{
							currentplaypositionEnemies = 0;
						}
						else
						{
							currentplaypositionEnemies++;
						}
						
						// Skips dead friends cyclically before the friend's turn starts.
						while(sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].isDead == true)
						{
							if (currentplaypositionFriends == 2)
							{
								currentplaypositionFriends = 0;
							}
							else
							{
								currentplaypositionFriends++;
							}
						}
												
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].ResetCharacter();
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].isActive = true;
						
						ActiveUnit = playorderFriends[currentplaypositionFriends];
						sGrid.DestroyHightlightTargets();
						
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].elapsedtime = Time.time;
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].SuggestEnable = true;
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].CallAI = false;
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].CallAIAttack = false;
						
						
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].TimeBeforeMove = Time.time;
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].PreviewBoost = false;
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].GetLightOnSelf = true;
						sInstanciatedUnit[playorderFriends[currentplaypositionFriends]].GetLightOnSelfTimer = Time.time;
						
						PlayerTurnActivate();
						
						UpdateTimeline();
					}
				}
			}
		}
	}
	
	private void PlayerTurnActivate()
	{
		PlayerTurnEntranceEnable = true;
	}
	
	private void EnemyTurnActivate()
	{
		EnemyTurnEntranceEnable = true;
	}
	
	/// <summary>
	/// Requests a slide-out of whichever turn banner is showing; Update plays it on the next frame.
	/// </summary>
	public void ExitTacticalTurn()
	{
		if (EnemyTurnIsVisible == true)
		{
			EnemyTurnExitEnable = true;
		}
		
		if (PlayerTurnIsVisible == true)
		{
			PlayerTurnExitEnable = true;
		}
	}
	
	
	/// <summary>
	/// Linear search over the six playorder entries that returns the position holding index. For
	/// example, if playorder[4] equals index it returns 4, and it returns -1 when no entry matches.
	/// </summary>
	public int ReturnPlayPosition(int index)
	{
 		for (int playerscan = 0; playerscan < 6; playerscan++)
		{
			if (playorder[playerscan] == index)
			{
				return playerscan;
			}
		}
		return -1;
	}
	
}
