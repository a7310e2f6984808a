/*
 * Places and colours the rarity stars on one of three card previews under CardsPreviewGO, each
 * expected to hold a "card" child and five children "star_01" to "star_05". The method reads the
 * ability's rarity and star material from sAbilityManager.AbilityList and makes a fresh copy of
 * that material. For rarities up to four stars it stores the copy in starMaterials for that card
 * slot and destroys the copy from the previous call. For one to four stars it moves the right
 * number of stars onto the card, spreads them along the card's right axis, gives all five star
 * renderers the new material and shows only the stars that count. starMaterials and CardsPreviewGO
 * are shared state, so repeated calls for the same card replace what the last call set up.
 */
using UnityEngine;

public partial class GameWorldScript : MonoBehaviour {

	/// <summary>
	/// One slot per preview card, indexed by cardindex minus one, so card 1 uses slot 0 and card 3
	/// uses slot 2. Each slot holds the material copy made by the latest call for that card, so the
	/// next call for the same card can destroy it before storing its own.
	/// </summary>
	Material[] starMaterials = new Material[3];

	/// <summary>
	/// ability indexes sAbilityManager.AbilityList. cardindex 1 and 2 pick card_01 and card_02, and
	/// the switch sends any other value to card_03. For rarities up to four stars, though,
	/// starMaterials[cardindex - 1] is read first, so cardindex must be 1 to 3 or that array access
	/// throws IndexOutOfRangeException.
	/// </summary>
	private void DisplayStarsFromCard(int ability, int cardindex, bool clone =false)
	{
		// Centre factor for the star row: every star offset below is this value plus or minus a
		// multiple of 0.1, so each row is symmetric around half a width unit.
		float offsetX = 0.5f;
		// The width unit is the preview root's local x scale, not the measured size of a card.
		// Every offset is this value times a factor, e.g. a scale of 2 puts a lone star 2 × 0.5 =
		// 1.0 unit to the right of the card's pivot.
		float baseWidthCard = CardsPreviewGO.transform.localScale.x;
		// new Material(source) builds a separate instance with the source's properties, so the
		// stars of this card get their own material object rather than the ability's asset. It is
		// created before the rarity is checked, which is why the default branch has to destroy it
		// again.
		Material material =new Material(sAbilityManager.AbilityList[ability].AssetsAndTimings.StarMaterial);
		// Only rarities comparing at or below FourStars take over the slot; for anything above,
		// the slot keeps its stored copy and the card's stars are not touched by this call.
		if (sAbilityManager.AbilityList[ability].Stars <= Rarity.FourStars)
		{
			// Unity's Destroy is deferred until the end of the frame, and in each of the four rank
			// cases below all five star renderers of this card are re-pointed to the new copy in
			// the same call, so none is left showing the destroyed material.
			Destroy(starMaterials[cardindex - 1]);
			starMaterials[cardindex - 1] = material;
		}

		
		// Every case repeats the same three blocks, one per card, differing only in the card_0N
		// prefix. A change to star layout, material or visibility has to be made in all twelve
		// blocks to keep the cards consistent.
		switch (sAbilityManager.AbilityList[ability].Stars)
		{
		case Rarity.OneStar :
			// Card 1 works on the children of card_01; the lookups are paths relative to
			// CardsPreviewGO, and FindChild returns null for a missing path, which makes the
			// following member access throw NullReferenceException.
			if(cardindex == 1)
			{
				// The star is snapped to the card's world position first because the next line
				// adds to it with +=; without this reset each repeated call would push the star
				// further along the card.
				CardsPreviewGO.transform.FindChild (  "card_01/star_01").transform.position = CardsPreviewGO.transform.FindChild (  "card_01/card").transform.position;
				
				// transform.right is the card's right direction in world space, so the row follows
				// the card's rotation. With one star the factor is just offsetX, e.g. width unit
				// 1.5 gives 0.75 units from the card's pivot.
				CardsPreviewGO.transform.FindChild (  "card_01/star_01").transform.position += CardsPreviewGO.transform.FindChild (  "card_01/card").transform.right*baseWidthCard * offsetX;
				
				// All five renderers get the new copy, including stars about to be hidden, so a
				// star shown by a later call with more stars never carries a material that was
				// destroyed in between.
				CardsPreviewGO.transform.FindChild ( "card_01/star_01").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_01/star_02").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_01/star_03").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_01/star_04").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_01/star_05").GetComponent<Renderer>().sharedMaterial =material;
				
				// One star shown, the other four hidden; the hiding matters because an earlier
				// call may have left more stars active on this card. Hidden stars keep whatever
				// position they last had, since only the shown ones are moved.
				CardsPreviewGO.transform.FindChild (  "card_01/star_01").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_01/star_02").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_01/star_03").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_01/star_04").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_01/star_05").gameObject.SetActive(false);
			}
			
			else if(cardindex == 2)
			{
				// Same steps as card 1, applied to the card_02 children.
				CardsPreviewGO.transform.FindChild (  "card_02/star_01").transform.position = CardsPreviewGO.transform.FindChild (  "card_02/card").transform.position;
				
				CardsPreviewGO.transform.FindChild (  "card_02/star_01").transform.position +=CardsPreviewGO.transform.FindChild (  "card_02/card").transform.right*baseWidthCard * offsetX ;
				
				CardsPreviewGO.transform.FindChild ( "card_02/star_01").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_02/star_02").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_02/star_03").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_02/star_04").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_02/star_05").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild (  "card_02/star_01").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_02/star_02").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_02/star_03").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_02/star_04").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_02/star_05").gameObject.SetActive(false);
			}
			else
			{
				// Reached for any cardindex other than 1 or 2, so it draws on card_03.
				CardsPreviewGO.transform.FindChild (  "card_03/star_01").transform.position = CardsPreviewGO.transform.FindChild (  "card_03/card").transform.position;
				
				CardsPreviewGO.transform.FindChild (  "card_03/star_01").transform.position +=CardsPreviewGO.transform.FindChild (  "card_03/card").transform.right*baseWidthCard * offsetX ;
				
				CardsPreviewGO.transform.FindChild ( "card_03/star_01").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_03/star_02").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_03/star_03").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_03/star_04").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_03/star_05").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild (  "card_03/star_01").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_03/star_02").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_03/star_03").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_03/star_04").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_03/star_05").gameObject.SetActive(false);
			}
			break;

		// Two stars sit at factors 0.4 and 0.6, 0.2 apart and centred on 0.5; with a width unit of
		// 2 that is 0.8 and 1.2 units from the card's pivot.
		case Rarity.TwoStars:
			if(cardindex == 1)
			{
				// Both shown stars are reset onto the card before either offset is added, for the
				// same reason as the one-star case.
				CardsPreviewGO.transform.FindChild (  "card_01/star_01").transform.position = CardsPreviewGO.transform.FindChild (  "card_01/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_01/star_02").transform.position = CardsPreviewGO.transform.FindChild (  "card_01/card").transform.position;
				// Left star: offsetX - 0.1 = 0.4 of the width unit.
				CardsPreviewGO.transform.FindChild (  "card_01/star_01").transform.position += CardsPreviewGO.transform.FindChild (  "card_01/card").transform.right*baseWidthCard * (offsetX-0.1f); 

				// Right star: 0.1 + offsetX = 0.6 of the width unit.
				CardsPreviewGO.transform.FindChild (  "card_01/star_02").transform.position += CardsPreviewGO.transform.FindChild (  "card_01/card").transform.right*baseWidthCard * (0.1f+offsetX);
				
				// As in every case, all five renderers on this card are given the same new copy.
				CardsPreviewGO.transform.FindChild ( "card_01/star_01").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_01/star_02").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_01/star_03").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_01/star_04").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_01/star_05").GetComponent<Renderer>().sharedMaterial =material;
				
				// First two stars shown, the remaining three hidden so stars left over from a
				// higher-rank call disappear.
				CardsPreviewGO.transform.FindChild (  "card_01/star_01").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_01/star_02").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_01/star_03").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_01/star_04").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_01/star_05").gameObject.SetActive(false);
			}
			
			else if(cardindex == 2)
			{
				
				// Card 2 repeats the two-star layout under card_02.
				CardsPreviewGO.transform.FindChild (  "card_02/star_01").transform.position = CardsPreviewGO.transform.FindChild (  "card_02/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_02/star_02").transform.position = CardsPreviewGO.transform.FindChild (  "card_02/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_02/star_01").transform.position += CardsPreviewGO.transform.FindChild (  "card_02/card").transform.right*baseWidthCard * (offsetX-0.1f);
				
				CardsPreviewGO.transform.FindChild (  "card_02/star_02").transform.position += CardsPreviewGO.transform.FindChild (  "card_02/card").transform.right*baseWidthCard * (0.1f+offsetX);
				
				CardsPreviewGO.transform.FindChild ( "card_02/star_01").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_02/star_02").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_02/star_03").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_02/star_04").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_02/star_05").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild (  "card_02/star_01").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_02/star_02").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_02/star_03").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_02/star_04").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_02/star_05").gameObject.SetActive(false);
			}
			else
			{
				
				// Any cardindex other than 1 or 2 gets the two-star layout on card_03.
				CardsPreviewGO.transform.FindChild (  "card_03/star_01").transform.position = CardsPreviewGO.transform.FindChild (  "card_03/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_03/star_02").transform.position = CardsPreviewGO.transform.FindChild (  "card_03/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_03/star_01").transform.position +=CardsPreviewGO.transform.FindChild (  "card_03/card").transform.right*baseWidthCard * (offsetX-0.1f);
				
				CardsPreviewGO.transform.FindChild (  "card_03/star_02").transform.position +=CardsPreviewGO.transform.FindChild (  "card_03/card").transform.right*baseWidthCard * (0.1f+offsetX);
				
				CardsPreviewGO.transform.FindChild ( "card_03/star_01").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_03/star_02").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_03/star_03").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_03/star_04").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_03/star_05").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild (  "card_03/star_01").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_03/star_02").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_03/star_03").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_03/star_04").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_03/star_05").gameObject.SetActive(false);
			}
			break;
		// Three stars sit at factors 0.3, 0.5 and 0.7, keeping the 0.2 spacing and the middle star
		// on the 0.5 centre.
		case Rarity.ThreeStars:
			if(cardindex == 1)
			{
				// All three shown stars are moved back onto the card before their offsets are
				// added.
				CardsPreviewGO.transform.FindChild (  "card_01/star_01").transform.position = CardsPreviewGO.transform.FindChild (  "card_01/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_01/star_02").transform.position = CardsPreviewGO.transform.FindChild (  "card_01/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_01/star_03").transform.position = CardsPreviewGO.transform.FindChild (  "card_01/card").transform.position;
				
				// Worked example with width unit 1.5: star_01 at 0.3 × 1.5 = 0.45 units.
				CardsPreviewGO.transform.FindChild (  "card_01/star_01").transform.position += CardsPreviewGO.transform.FindChild (  "card_01/card").transform.right*baseWidthCard * (offsetX-0.2f);
				// The middle star uses offsetX alone: 0.5 × 1.5 = 0.75 units, the same spot a lone
				// star gets.
				CardsPreviewGO.transform.FindChild (  "card_01/star_02").transform.position += CardsPreviewGO.transform.FindChild (  "card_01/card").transform.right*baseWidthCard * offsetX;
				// Right star: 0.7 × 1.5 = 1.05 units, so the three stars are 0.3 units apart.
				CardsPreviewGO.transform.FindChild (  "card_01/star_03").transform.position += CardsPreviewGO.transform.FindChild (  "card_01/card").transform.right*baseWidthCard * (0.2f+offsetX);
				
				// The two hidden stars also get the copy, so no renderer on this card is left with
				// an older material.
				CardsPreviewGO.transform.FindChild ( "card_01/star_01").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_01/star_02").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_01/star_03").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_01/star_04").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_01/star_05").GetComponent<Renderer>().sharedMaterial =material;
				
				// Three shown, star_04 and star_05 hidden.
				CardsPreviewGO.transform.FindChild (  "card_01/star_01").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_01/star_02").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_01/star_03").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_01/star_04").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_01/star_05").gameObject.SetActive(false);
			}
			
			else if(cardindex == 2)
			{
				
				// Card 2 repeats the three-star layout under card_02.
				CardsPreviewGO.transform.FindChild (  "card_02/star_01").transform.position = CardsPreviewGO.transform.FindChild (  "card_02/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_02/star_02").transform.position = CardsPreviewGO.transform.FindChild (  "card_02/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_02/star_03").transform.position = CardsPreviewGO.transform.FindChild (  "card_02/card").transform.position;
				
				CardsPreviewGO.transform.FindChild (  "card_02/star_01").transform.position += CardsPreviewGO.transform.FindChild (  "card_02/card").transform.right*baseWidthCard * (offsetX-0.2f);
				CardsPreviewGO.transform.FindChild (  "card_02/star_02").transform.position += CardsPreviewGO.transform.FindChild (  "card_02/card").transform.right*baseWidthCard * offsetX;
				CardsPreviewGO.transform.FindChild (  "card_02/star_03").transform.position += CardsPreviewGO.transform.FindChild (  "card_02/card").transform.right*baseWidthCard * (0.2f+offsetX);
				
				CardsPreviewGO.transform.FindChild ( "card_02/star_01").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_02/star_02").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_02/star_03").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_02/star_04").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_02/star_05").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild (  "card_02/star_01").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_02/star_02").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_02/star_03").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_02/star_04").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_02/star_05").gameObject.SetActive(false);
			}
			else
			{
				
				// Any cardindex other than 1 or 2 gets the three-star layout on card_03.
				CardsPreviewGO.transform.FindChild (  "card_03/star_01").transform.position = CardsPreviewGO.transform.FindChild (  "card_03/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_03/star_02").transform.position = CardsPreviewGO.transform.FindChild (  "card_03/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_03/star_03").transform.position = CardsPreviewGO.transform.FindChild (  "card_03/card").transform.position;
				
				CardsPreviewGO.transform.FindChild (  "card_03/star_01").transform.position +=CardsPreviewGO.transform.FindChild (  "card_03/card").transform.right*baseWidthCard * (offsetX-0.2f);
				CardsPreviewGO.transform.FindChild (  "card_03/star_02").transform.position +=CardsPreviewGO.transform.FindChild (  "card_03/card").transform.right*baseWidthCard * offsetX;
				CardsPreviewGO.transform.FindChild (  "card_03/star_03").transform.position +=CardsPreviewGO.transform.FindChild (  "card_03/card").transform.right*baseWidthCard * (0.2f+offsetX);
				
				CardsPreviewGO.transform.FindChild ( "card_03/star_01").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_03/star_02").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_03/star_03").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_03/star_04").GetComponent<Renderer>().sharedMaterial =material;
				CardsPreviewGO.transform.FindChild ( "card_03/star_05").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild (  "card_03/star_01").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_03/star_02").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_03/star_03").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_03/star_04").gameObject.SetActive(false);
				CardsPreviewGO.transform.FindChild (  "card_03/star_05").gameObject.SetActive(false);
			}
			break;
		// Four stars sit at factors 0.2, 0.4, 0.6 and 0.8, i.e. offsetX ± 0.1 and ± 0.3, keeping
		// the same 0.2 spacing as the smaller rows and staying centred on 0.5.
		case Rarity.FourStars:
			if(cardindex == 1)
			{
			
				// All four shown stars are reset onto the card first, since each offset line adds
				// to the current position.
				CardsPreviewGO.transform.FindChild (  "card_01/star_01").transform.position = CardsPreviewGO.transform.FindChild (  "card_01/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_01/star_02").transform.position = CardsPreviewGO.transform.FindChild (  "card_01/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_01/star_03").transform.position = CardsPreviewGO.transform.FindChild (  "card_01/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_01/star_04").transform.position = CardsPreviewGO.transform.FindChild (  "card_01/card").transform.position;
				
				// Outermost left star: offsetX - 0.3 = 0.2 of the width unit, e.g. 0.4 units when
				// the unit is 2.
				CardsPreviewGO.transform.FindChild (  "card_01/star_01").transform.position += CardsPreviewGO.transform.FindChild (  "card_01/card").transform.right*baseWidthCard * (offsetX-0.3f);
				// Inner left star: 0.4 of the width unit.
				CardsPreviewGO.transform.FindChild (  "card_01/star_02").transform.position += CardsPreviewGO.transform.FindChild (  "card_01/card").transform.right*baseWidthCard * (offsetX-0.1f);
				// Inner right star: 0.6 of the width unit.
				CardsPreviewGO.transform.FindChild (  "card_01/star_03").transform.position += CardsPreviewGO.transform.FindChild (  "card_01/card").transform.right*baseWidthCard * (0.1f+offsetX);
				// Outermost right star: 0.8 of the width unit, e.g. 1.6 units when the unit is 2.
				CardsPreviewGO.transform.FindChild (  "card_01/star_04").transform.position += CardsPreviewGO.transform.FindChild (  "card_01/card").transform.right*baseWidthCard * (0.3f+offsetX);
				
				
				// The copy goes to every star renderer, shown or not.
				CardsPreviewGO.transform.FindChild ( "card_01/star_01").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild ( "card_01/star_02").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild ( "card_01/star_03").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild ( "card_01/star_04").GetComponent<Renderer>().sharedMaterial =material;
				
				// star_05 is kept hidden by every case in this method, but it still receives the
				// material so it never keeps a destroyed one.
				CardsPreviewGO.transform.FindChild ( "card_01/star_05").GetComponent<Renderer>().sharedMaterial =material;
				
				// Four stars shown; star_05 is switched off because no rank handled here uses it.
				CardsPreviewGO.transform.FindChild (  "card_01/star_01").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_01/star_02").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_01/star_03").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_01/star_04").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_01/star_05").gameObject.SetActive(false);
			}
			
			else if(cardindex == 2)
			{
				
				// Card 2 repeats the four-star layout under card_02.
				CardsPreviewGO.transform.FindChild (  "card_02/star_01").transform.position = CardsPreviewGO.transform.FindChild (  "card_02/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_02/star_02").transform.position = CardsPreviewGO.transform.FindChild (  "card_02/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_02/star_03").transform.position = CardsPreviewGO.transform.FindChild (  "card_02/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_02/star_04").transform.position = CardsPreviewGO.transform.FindChild (  "card_02/card").transform.position;
				
				CardsPreviewGO.transform.FindChild (  "card_02/star_01").transform.position +=CardsPreviewGO.transform.FindChild (  "card_02/card").transform.right*baseWidthCard * (offsetX-0.3f);
				CardsPreviewGO.transform.FindChild (  "card_02/star_02").transform.position +=CardsPreviewGO.transform.FindChild (  "card_02/card").transform.right*baseWidthCard * (offsetX-0.1f);
				CardsPreviewGO.transform.FindChild (  "card_02/star_03").transform.position +=CardsPreviewGO.transform.FindChild (  "card_02/card").transform.right*baseWidthCard * (0.1f+offsetX);
				CardsPreviewGO.transform.FindChild (  "card_02/star_04").transform.position +=CardsPreviewGO.transform.FindChild (  "card_02/card").transform.right*baseWidthCard * (0.3f+offsetX);
				
				
				// Same material hand-out for the five card_02 stars.
				CardsPreviewGO.transform.FindChild ( "card_02/star_01").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild ( "card_02/star_02").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild ( "card_02/star_03").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild ( "card_02/star_04").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild ( "card_02/star_05").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild (  "card_02/star_01").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_02/star_02").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_02/star_03").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_02/star_04").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_02/star_05").gameObject.SetActive(false);
			}
			else
			{
				
				// Any cardindex other than 1 or 2 gets the four-star layout on card_03.
				CardsPreviewGO.transform.FindChild (  "card_03/star_01").transform.position = CardsPreviewGO.transform.FindChild (  "card_03/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_03/star_02").transform.position = CardsPreviewGO.transform.FindChild (  "card_03/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_03/star_03").transform.position = CardsPreviewGO.transform.FindChild (  "card_03/card").transform.position;
				CardsPreviewGO.transform.FindChild (  "card_03/star_04").transform.position = CardsPreviewGO.transform.FindChild (  "card_03/card").transform.position;
				
				CardsPreviewGO.transform.FindChild (  "card_03/star_01").transform.position +=CardsPreviewGO.transform.FindChild (  "card_03/card").transform.right*baseWidthCard * (offsetX-0.3f);
				CardsPreviewGO.transform.FindChild (  "card_03/star_02").transform.position +=CardsPreviewGO.transform.FindChild (  "card_03/card").transform.right*baseWidthCard * (offsetX-0.1f);
				CardsPreviewGO.transform.FindChild (  "card_03/star_03").transform.position +=CardsPreviewGO.transform.FindChild (  "card_03/card").transform.right*baseWidthCard * (0.1f+offsetX);
				CardsPreviewGO.transform.FindChild (  "card_03/star_04").transform.position +=CardsPreviewGO.transform.FindChild (  "card_03/card").transform.right*baseWidthCard * (0.3f+offsetX);
				
				
				// Same material hand-out for the five card_03 stars.
				CardsPreviewGO.transform.FindChild ( "card_03/star_01").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild ( "card_03/star_02").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild ( "card_03/star_03").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild ( "card_03/star_04").GetComponent<Renderer>().sharedMaterial =material;
				
				CardsPreviewGO.transform.FindChild ( "card_03/star_05").GetComponent<Renderer>().sharedMaterial =material;
				// Visibility for card_03: four shown, star_05 hidden.
				CardsPreviewGO.transform.FindChild (  "card_03/star_01").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_03/star_02").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_03/star_03").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_03/star_04").gameObject.SetActive(true);
				CardsPreviewGO.transform.FindChild (  "card_03/star_05").gameObject.SetActive(false);
			}
			break;
		// Reached for any rarity other than the four handled above. No renderer is given the copy
		// made at the top in this branch, so it is destroyed here instead of being left behind.
		default:
			Destroy(material);
			break;
		}

	
	}
}
