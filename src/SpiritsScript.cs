/*
 * Builds the spirit catalogue from a CSV table and stores it on the SpiritTemplateScript reached
 * through MetaWorldScript. Init must run first. It looks up the sibling MissionsScript and
 * MetaWorldScript components, then parses the CSV into parallel arrays of templates and default
 * instances. GetSpirit later searches the template array by ID.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Blaze;

public class SpiritsScript : MonoBehaviour {
	
	GameObject SpiritTemplateGO;
	SpiritTemplateScript sSpiritTemplate;
	GameObject SpiritsListGO;
	
	public TextAsset SpiritsFile;
	
	[HideInInspector]
	public string sSpiritsFile;
	
	int nSpirits;
	
	MissionsScript mscript;
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void Init(){
		
		mscript = GetComponent<MissionsScript>();
		
		nSpirits = mscript.GetnSpirits();
		
		SpiritTemplateGO = GetComponent<MetaWorldScript>().SpiritTemplateGO;
		sSpiritTemplate = SpiritTemplateGO.GetComponent<SpiritTemplateScript>();
		
		LoadSpiritsFromCSV();
		
	}

	public SpiritTemplate GetSpirit(string spiritID)
	{
		// First throws InvalidOperationException when no template has the ID. sSpiritTemplate is
		// null until Init runs.
		return sSpiritTemplate.SpiritCardsList.First (x => x.SpiritID == spiritID);
	}
	
	void LoadSpiritsFromCSV(){
		
		
		// These column headers are passed to CsvDocument. The reads below take fields left to
		// right, so they must keep this column order.
		string[] expectedFields =
		{
			"Spirit_ID",
			"Spirit_Name",
			"Card_Asset_2D",
			"Sky_Asset_2D",
			"Prefab_3D",
			"SpiritInGameIndex",
			
			"Zone",
			"Power1",
			"Power2",
			"Power3",
			"Power4",
			"Power5",
			"Power6",
			"Power7",
			"Power8",
			"Power9",
			"Element",
			"Rarities",
			"Slot",
			"Shape",
			"Center",
			"Exclusions",
			"Forced_Movement",
			"Terrain_Modifiers",
			"Boost_Type",
			"Boost_Effect",
			"Crit_Type",
			"Duration",
			"Tag1",
			"Tag2",
			"Tag3"
		};

		string fileContents;

		// Either cheat flag switches the source to the TextAsset assigned in the inspector.
		if (GalviVia.Cheats.UseLocalData || GalviVia.Cheats.DisableAccountFeatures) {
			
			fileContents = SpiritsFile.text; // read local file

		} else {

			fileContents = sSpiritsFile;  // spirits file already read into memory
		}

		using (var doc =new CsvDocument(fileContents,expectedFields)){

			CsvRecord record;
			
			List<SpiritTemplate> spiritcards = new List<SpiritTemplate>();
			List<SpiritInstance> spiritcardsinstance = new List<SpiritInstance>();
			
			
			// j indexes both lists, which grow together by one entry per record.
			int j=0;
			while((record = doc.ReadRecord())!=null){
				
					spiritcards.Add(new SpiritTemplate());
					spiritcardsinstance.Add (new SpiritInstance());
					// New instances start at level 1, unequipped, with no cards. OwnerIfEquipped
					// keeps its default of 0.
					spiritcardsinstance[j].Level = 1;
					spiritcardsinstance[j].Equipped = false;
					spiritcardsinstance[j].NumberOfCards = 0;
					
					spiritcards[j].SpiritID = record.NextField();
					spiritcards[j].SpiritName = record.NextField();
					spiritcards[j].Card_Asset_2D = record.NextField();
					spiritcards[j].SkyAsset2D = record.NextField();
					spiritcards[j].Prefab3D = record.NextField();

					// int.Parse and float.Parse throw on a malformed field, which aborts the whole
					// load.
					spiritcards[j].SpiritInGameIndex = int.Parse(record.NextField());

					spiritcards[j].MinimumZone = int.Parse(record.NextField());

					spiritcards[j].Power = new float[9];
					
					for ( int i = 0 ; i < 9 ; i++ ){
						
						// The invariant culture makes "0.5" parse the same on machines whose
						// locale uses a decimal comma.
						spiritcards[j].Power[i] = float.Parse(record.NextField(), CultureInfo.InvariantCulture);
					}
					
					spiritcards[j].SpiritElement = record.NextField();
					spiritcards[j].Rarities = record.NextField();
					spiritcards[j].Slot = record.NextField();
					spiritcards[j].AOEShape = record.NextField();
					spiritcards[j].Center = record.NextField();
					spiritcards[j].Exclusions = record.NextField();

					spiritcards[j].ForcedMovement = record.NextField();
					spiritcards[j].TerrainModifiers = record.NextField();
					spiritcards[j].BoostType = record.NextField();
					spiritcards[j].BoostEffect = record.NextField();
					spiritcards[j].CritType = record.NextField();
					spiritcards[j].Duration = record.NextField();
					spiritcards[j].Tag1 = record.NextField();
					
					j++;
				
			}
			sSpiritTemplate.SpiritCardsList = new SpiritTemplate[spiritcards.Count];
			sSpiritTemplate.SpiritCardsInstance = new SpiritInstance[spiritcards.Count];
			
			for(int i = 0 ; i < spiritcards.Count ; i++ ){
				sSpiritTemplate.SpiritCardsList[i] = new SpiritTemplate();
				sSpiritTemplate.SpiritCardsInstance[i] = new SpiritInstance();
			}
			
			// Template i and instance i describe the same spirit, because both arrays come from
			// lists filled in step.
			sSpiritTemplate.SpiritCardsList = spiritcards.ToArray();
			
			sSpiritTemplate.SpiritCardsInstance = spiritcardsinstance.ToArray();
		}	
	}	
}
