/*
 * Reads game tuning values from CSV text into sGlobalParameters and drives three UI panels: the
 * auto-equip warning, the three-slot team screen and the styling of the spirit equip button. Each
 * scalar value is found by reopening the CSV and scanning rows until the first field equals a key.
 * Each array value is filled from consecutive rows whose first field starts with a fixed prefix.
 * AutoEquip_Open stores the element type in Type, which Spirit_EquipeText later reads. Team_Open
 * uses the Text1, Lock1, Lock2 and Details objects that Team_InitializeVariables assigns, so that
 * method must run first.
 */
using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.UI;
using Blaze;
using GalviVia;

public partial class MetaWorldScript : MonoBehaviour {

	#region Defaults

	/// <summary>
	/// Every block below opens a new CsvDocument on the same string, so each search starts again
	/// from the top row. Keys can therefore appear in any order in the file, and each block is
	/// independent of where the previous one stopped. The one exception is Evolve_Cost, whose R1
	/// block must come first because it allocates the array.
	/// </summary>
	private void LoadGlobalParametersFromCSV()
	{
        string file;
        // When either cheat flag is set, the text of the GlobalParametersFile asset is used.
        // Otherwise the sGlobalParametersFile string is used, and everything after this point
        // parses the same text.
        if (Cheats.DisableAccountFeatures || Cheats.UseLocalData)
            file = GlobalParametersFile.text;
        else
            file = sGlobalParametersFile;
		//Calculate E
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value = "fail";
			while(true)
			{
				var val=record.NextField();
				// This is a prefix match: "Evolve_ExtraCards" is 17 characters, so first fields
				// such as "Evolve_ExtraCards3" also match. The length check guards Substring,
				// which throws when the string is shorter than 17. A shorter field leaves value at
				// its earlier non-matching text, so the search keeps going.
				if(val.Length>=17)
					value=val.Substring(0, 17);
				if(value=="Evolve_ExtraCards")
					break;
				else
					record = gpfile.ReadRecord();
			}
			int index = 0;
			// There is room for 8 entries. A ninth consecutive matching row would make the store
			// below throw IndexOutOfRangeException. Slots with no row stay 0.
			this.sGlobalParameters.Evolve_ExtraCards = new int[8];
			while(true)
			{
				// Collection stops at the first row whose key does not match, so only an unbroken
				// run of matching rows is read. Matching rows after a gap are ignored.
				if(value != "Evolve_ExtraCards")
				{ 
					break;
				}
				// The second field of the current row is stored at the next index, in row order,
				// whatever number ends the key. int.Parse uses the current culture and throws on a
				// non-integer field.
				this.sGlobalParameters.Evolve_ExtraCards[index]=int.Parse(record.NextField());
				record = gpfile.ReadRecord();
                // The next row's key is tested before the next pass of the loop. Example: rows
                // "Evolve_ExtraCards1,2", "Evolve_ExtraCards2,3", "Energy_Start,10" give
                // {2,3,0,0,0,0,0,0} and stop on the third row.
                var val = record.NextField();
                if (val.Length >= 17)
                    value = val.Substring(0, 17);
                else
				    value = "fail";
				++index;
			}
		}

		//Calculate R1
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value = "fail";
			while(true)
			{
				var val=record.NextField();
				if(val.Length>=13)
					value=val.Substring(0, 13);
				if(value=="Evolve_CostR1")
					break;
				else
					record = gpfile.ReadRecord();
			}
			int index = 0;
			// This 8 by 5 array is allocated only in this R1 block. The R2 to R5 blocks write into
			// columns 1 to 4 of it, so this block must run before them. Rows are indexed by their
			// order in the run.
			this.sGlobalParameters.Evolve_Cost = new int[8, 5];
			while(true)
			{
                if (value != "Evolve_CostR1")
                    break;
				// Each R-run fills one column: rank Rn goes to column n-1, and row i of the run
				// goes to Evolve_Cost[i, n-1].
				this.sGlobalParameters.Evolve_Cost[index, 0]=int.Parse(record.NextField());
				record = gpfile.ReadRecord();
                var val = record.NextField();
                if (val.Length >= 13)
                    value = val.Substring(0, 13);
                else
                    value = "fail";
				++index;
			}
		}
		//Calculate R2
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value = "fail";
			while(true)
			{
				var val=record.NextField();
				if(val.Length>=13)
					value=val.Substring(0, 13);
				if(value=="Evolve_CostR2")
					break;
				else
					record = gpfile.ReadRecord();
			}
			int index = 0;
			while(true)
			{
                if (value != "Evolve_CostR2")
                    break;
				// There is no allocation here; this writes column 1 of the array created in the R1
				// block.
				this.sGlobalParameters.Evolve_Cost[index, 1]=int.Parse(record.NextField());
				record = gpfile.ReadRecord();
                var val = record.NextField();
                if (val.Length >= 13)
                    value = val.Substring(0, 13);
                else
                    value = "fail";
				++index;
			}
		}
		//Calculate R3
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value = "fail";
			while(true)
			{
				var val=record.NextField();
				if(val.Length>=13)
					value=val.Substring(0, 13);
				if(value=="Evolve_CostR3")
					break;
				else
					record = gpfile.ReadRecord();
			}
			int index = 0;
			while(true)
			{
				if(value != "Evolve_CostR3")
				{ 
					break;
				}
				// Column 2 holds the R3 run.
				this.sGlobalParameters.Evolve_Cost[index, 2]=int.Parse(record.NextField());
				record = gpfile.ReadRecord();
                var val = record.NextField();
                if (val.Length >= 13)
                    value = val.Substring(0, 13);
                else
                    value = "fail";
                ++index;
			}
		}
		//Calculate R4

		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value = "fail";
			while(true)
			{
				var val=record.NextField();
				if(val.Length>=13)
					value=val.Substring(0, 13);
				if(value=="Evolve_CostR4")
					break;
				else
					record = gpfile.ReadRecord();
			}
			int index = 0;
			while(true)
			{
				if(value != "Evolve_CostR4")
				{ 
					break;
				}
				// Column 3 holds the R4 run.
				this.sGlobalParameters.Evolve_Cost[index, 3]=int.Parse(record.NextField());
				record = gpfile.ReadRecord();
                var val = record.NextField();
                if (val.Length >= 13)
                    value = val.Substring(0, 13);
                else
                    value = "fail";
				++index;
			}
		}
		//Calculate R5
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value = "fail";
			while(true)
			{
				var val=record.NextField();
				if(val.Length>=13)
					value=val.Substring(0, 13);
				if(value=="Evolve_CostR5")
					break;
				else
					record = gpfile.ReadRecord();
			}
			int index = 0;
			while(true)
			{
				if(value != "Evolve_CostR5")
				{ 
					break;
				}
				// Column 4 holds the R5 run. Any column whose run is shorter than 8 rows keeps 0
				// in its remaining entries.
				this.sGlobalParameters.Evolve_Cost[index, 4]=int.Parse(record.NextField());
				record = gpfile.ReadRecord();
                var val = record.NextField();
                if (val.Length >= 13)
                    value = val.Substring(0, 13);
                else
                    value = "fail";
				++index;
			}
		}
		//Miss_Rare_Odds
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			// Scalar keys use an exact, whole-field match rather than the prefix matching used for
			// arrays.
			while((value = record.NextField())!="Miss_Rare_Odds")
				record = gpfile.ReadRecord();
			// Trailing percent signs and spaces are stripped, then the number is parsed with the
			// invariant culture and converted to a fraction. For example, "12.5%" becomes 0.125.
			// Only the end of the string is trimmed.
			this.sGlobalParameters.Miss_Rare_Odds=double.Parse(record.NextField().TrimEnd(new[]{'%', ' '}), CultureInfo.InvariantCulture)/100d;
		}
		//Miss_Rare_Effect
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Miss_Rare_Effect")
				record = gpfile.ReadRecord();
			// Same percent handling as above: "40%" is stored as 0.4.
			this.sGlobalParameters.Miss_Rare_Effect=double.Parse(record.NextField().TrimEnd(new[]{'%', ' '}), CultureInfo.InvariantCulture)/100d;
		}
		//Miss_Likely_Odds
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Miss_Likely_Odds")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Miss_Likely_Odds=double.Parse(record.NextField().TrimEnd(new[]{'%', ' '}), CultureInfo.InvariantCulture)/100d;
		}
		//Miss_Likely_Effect
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Miss_Likely_Effect")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Miss_Likely_Effect=double.Parse(record.NextField().TrimEnd(new[]{'%', ' '}), CultureInfo.InvariantCulture)/100d;
		}
		//Crit_Rare_Odds
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Crit_Rare_Odds")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Crit_Rare_Odds=double.Parse(record.NextField().TrimEnd(new[]{'%', ' '}), CultureInfo.InvariantCulture)/100d;
		}
		//Crit_Rare_Effect
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Crit_Rare_Effect")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Crit_Rare_Effect=double.Parse(record.NextField().TrimEnd(new[]{'%', ' '}), CultureInfo.InvariantCulture)/100d;
		}
		//Crit_Likely_Odds
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Crit_Likely_Odds")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Crit_Likely_Odds=double.Parse(record.NextField().TrimEnd(new[]{'%', ' '}), CultureInfo.InvariantCulture)/100d;
		}
		//Crit_Likely_Effect
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Crit_Likely_Effect")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Crit_Likely_Effect=double.Parse(record.NextField().TrimEnd(new[]{'%', ' '}), CultureInfo.InvariantCulture)/100d;
		}
		//Energy_Start
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Energy_Start")
				record = gpfile.ReadRecord();
			// Integer scalars are parsed with the current culture and throw FormatException on
			// text such as "10%".
			this.sGlobalParameters.Energy_Start=int.Parse(record.NextField());
		}
        //XP_BasePerMatch
        using (CsvDocument gpfile = new CsvDocument (file)) {
			CsvRecord record = gpfile.ReadRecord ();
			string value;
			while ((value = record.NextField ()) != "XP_BasePerMatch") {
				record = gpfile.ReadRecord ();
			}
			sGlobalParameters.XP_BasePerMatch = int.Parse (record.NextField ());
        }
        //XP_ModifierPerLevelDifference
        using (CsvDocument gpfile = new CsvDocument (file)) {
			CsvRecord record = gpfile.ReadRecord ();
			string value;
			while ((value = record.NextField ()) != "XP_ModifierPerLevelDifference") {
				record = gpfile.ReadRecord ();
			}
			sGlobalParameters.XP_ModifierPerLevelDifference = int.Parse (record.NextField ());
        }
        //Energy_FreeMax
        using (CsvDocument gpfile = new CsvDocument (file)) {
			CsvRecord record = gpfile.ReadRecord ();
			string value;
			while ((value = record.NextField ()) != "Energy_FreeMax") {
				record = gpfile.ReadRecord ();
			}
			sGlobalParameters.Energy_FreeMax = int.Parse (record.NextField ());
		}
		//Energy_SecondsPerPoint
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Energy_SecondsPerPoint")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Energy_SecondsPerPoint=int.Parse(record.NextField());
		}

		//Energy_HealthPerPoint
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Energy_HealthPerPoint")
				record = gpfile.ReadRecord();
			// This value is parsed as a double with the invariant culture and stored as written.
			// Unlike the Miss and Crit odds, it is not divided by 100.
			this.sGlobalParameters.Energy_HealthPerPoint=double.Parse(record.NextField(), CultureInfo.InvariantCulture);
		}

		//Player_LevelMax
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Player_LevelMax")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Player_LevelMax=int.Parse(record.NextField());
		}
		//Calculate PlayerXP_Level
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value = "fail";
			while(true)
			{
				var val=record.NextField();
				// "PlayerXP_Level" is 14 characters, so keys such as "PlayerXP_Level12" match.
				// "Player_LevelMax" does not.
				if(val.Length>=14)
					value=val.Substring(0, 14);
				if(value=="PlayerXP_Level")
					break;
				else
					record = gpfile.ReadRecord();
			}
			int index = 0;
			// There is room for 98 entries. A longer run throws IndexOutOfRangeException.
			this.sGlobalParameters.PlayerXP_Level = new int[98];
			while(true)
			{
				if(value != "PlayerXP_Level")
				{ 
					break;
				}
				this.sGlobalParameters.PlayerXP_Level[index]=int.Parse(record.NextField());
				record = gpfile.ReadRecord();
                var val = record.NextField();
                if (val.Length >= 14)
                    value = val.Substring(0, 14);
                else
                    value = "fail";
				++index;
			}
		}
		//Calculate Shaman_Health_Level
		using (CsvDocument gpfile = new CsvDocument(file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value = "fail";
			while (true)
			{
				var val = record.NextField();
				// "Shaman_Health_Level" is 19 characters, and the run is read in row order.
				if (val.Length >= 19)
					value = val.Substring(0, 19);
				if (value == "Shaman_Health_Level")
					break;
				else
					record = gpfile.ReadRecord();
			}
			int index = 0;
			// There is room for 99 entries, one more than PlayerXP_Level.
			this.sGlobalParameters.Shaman_Health_Level = new int[99];
			while (true)
			{
				if (value != "Shaman_Health_Level")
				{
					break;
				}
				this.sGlobalParameters.Shaman_Health_Level[index] = int.Parse(record.NextField());
				record = gpfile.ReadRecord();
				var val = record.NextField();
				if (val.Length >= 19)
					value = val.Substring(0, 19);
				else
					value = "fail";
				++index;
			}
		}
		//Calculate RecaptureDelay
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value = "fail";
			while(true)
			{
				var val=record.NextField();
				if(val.Length>=14)
					value=val.Substring(0, 14);
				if(value=="RecaptureDelay")
					break;
				else
					record = gpfile.ReadRecord();
			}
			int index = 0;
			// There are 9 float entries, parsed with the invariant culture so "1.5" reads the same
			// in every locale.
			this.sGlobalParameters.RecaptureDelay = new float[9];
			while(true)
			{
				if(value != "RecaptureDelay")
				{ 
					break;
				}
				this.sGlobalParameters.RecaptureDelay[index]=float.Parse(record.NextField(), CultureInfo.InvariantCulture);
				record = gpfile.ReadRecord();
                var val = record.NextField();
                if (val.Length >= 14)
                    value = val.Substring(0, 14);
                else
                    value = "fail";
				++index;
			}
		}

		//Calculate Crystal_FillRate_ZonesHeld
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value = "fail";
			while(true)
			{
				var val=record.NextField();
				// "Crystal_FillRate_ZonesHeld" is 26 characters. The run fills up to 9 integer
				// entries.
				if(val.Length>=26)
					value=val.Substring(0, 26);
				if(value=="Crystal_FillRate_ZonesHeld")
					break;
				else
					record = gpfile.ReadRecord();
			}
			int index = 0;
			this.sGlobalParameters.Crystal_FillRate_ZonesHeld = new int[9];
			while(true)
			{
				if(value != "Crystal_FillRate_ZonesHeld")
				{ 
					break;
				}
				this.sGlobalParameters.Crystal_FillRate_ZonesHeld[index]=int.Parse(record.NextField());
				record = gpfile.ReadRecord();
                var val = record.NextField();
                if (val.Length >= 26)
                    value = val.Substring(0, 26);
                else
                    value = "fail";
				++index;
			}
		}
		//Missions_GenericsPerDay
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Missions_GenericsPerDay")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Missions_GenericsPerDay=int.Parse(record.NextField());
		}
		//Crystal_MaxTickets
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Crystal_MaxTickets")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Crystal_MaxTickets=int.Parse(record.NextField());
		}
		//Shaman_DefaultMove
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Shaman_DefaultMove")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Shaman_DefaultMove=int.Parse(record.NextField());
		}
		//Last_Tutorial_Mission
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Last_Tutorial_Mission")
				record = gpfile.ReadRecord();
			// Stored as raw text with no parsing. The same applies to the other string-valued keys
			// below.
			this.sGlobalParameters.Last_Tutorial_Mission=record.NextField();
		}
		//Show_ButtomHUD_Mission
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Show_ButtomHUD_Mission")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Show_ButtomHUD_Mission=record.NextField();
		}
		//Energy_HardCashPerPoint
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Energy_HardCashPerPoint")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Energy_HardCashPerPoint=int.Parse(record.NextField());
		}
		//Starter_Shaman
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Starter_Shaman")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Starter_Shaman=record.NextField();
		}
		//Energy_PointRecoveredPerSun
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="Energy_PointRecoveredPerSun")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Energy_PointRecoveredPerSun=int.Parse(record.NextField());
		}
		//FacebookLogAppEvent
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			while((value = record.NextField())!="FacebookLogAppEvent")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.FacebookLogAppEvent=record.NextField();
		}
		//EnergyCostPerMatch
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value;
			// The key searched for is "Energy_CostPerMatch", which is also the name of the field
			// it sets.
			while((value = record.NextField())!="Energy_CostPerMatch")
				record = gpfile.ReadRecord();
			this.sGlobalParameters.Energy_CostPerMatch=int.Parse(record.NextField());
		}
		//Calculate Ticket_Recaptured_Zone
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value = "fail";
			while(true)
			{
				var val=record.NextField();
				// "Ticket_Recaptured_Zone" is 22 characters.
				if(val.Length>=22)
					value=val.Substring(0, 22);
				if(value=="Ticket_Recaptured_Zone")
					break;
				else
					record = gpfile.ReadRecord();
			}
			int index = 0;
			// There are up to 10 entries. The second field of each row is kept as a raw string, so
			// entries past the run stay null.
			this.sGlobalParameters.Ticket_Recaptured_Zone = new string[10];
			while(true)
			{
				if(value != "Ticket_Recaptured_Zone")
				{ 
					break;
				}
				this.sGlobalParameters.Ticket_Recaptured_Zone[index]=record.NextField();
				record = gpfile.ReadRecord();
                var val = record.NextField();
                if (val.Length >= 22)
                    value = val.Substring(0, 22);
                else
                    value = "fail";
				++index;
			}
		}
		//Calculate TicketDrawProportion_Rarity
		using (CsvDocument gpfile = new CsvDocument (file))
		{
			CsvRecord record = gpfile.ReadRecord();
			string value = "fail";
			while(true)
			{
				var val=record.NextField();
				// "TicketDrawProportion_Rarity" is 27 characters. The run fills up to 5 integer
				// entries.
				if(val.Length>=27)
					value=val.Substring(0, 27);
				if(value=="TicketDrawProportion_Rarity")
					break;
				else
					record = gpfile.ReadRecord();
			}
			int index = 0;
			this.sGlobalParameters.TicketDrawProportion_Rarity = new int[5];
			while(true)
			{
				if(value != "TicketDrawProportion_Rarity")
				{ 
					break;
				}
				this.sGlobalParameters.TicketDrawProportion_Rarity[index]=int.Parse(record.NextField());
				record = gpfile.ReadRecord();
                var val = record.NextField();
                if (val.Length >= 27)
                    value = val.Substring(0, 27);
                else
                    value = "fail";
                ++index;
            }
        }
    }
    #endregion
    #region Spirit
    /// <summary>
    /// Fills in the localized texts of the warning panel, then records the element type for
    /// Spirit_EquipeText. If the first player's AutoEquipOn flag is true, only the warning is
    /// shown. Otherwise the shaman panel is hidden, the spirits panel is shown and Spirit_Open is
    /// called straight away with the same type.
    /// </summary>
    public void AutoEquip_Open(string currentyType){

		uAutoEquipWarning.transform.FindChild ("Title").GetComponent<Text> ().text = Localization.Get ("AutoEquipTitle");
		uAutoEquipWarning.transform.FindChild ("Description").GetComponent<Text> ().text = Localization.Get ("AutoEquipDescription");
		uAutoEquipWarning.transform.FindChild ("Continue/CollectText").GetComponent<Text> ().text = Localization.Get ("AutoEquipContinue");

		// Type is read later by Spirit_EquipeText, so it is set before either branch.
		Type = currentyType;
		if (sPlayerInfoGO.playerinfo [0].AutoEquipOn == true) {
			Toggle (uAutoEquipWarning, 0.33f);
		} else {
			ToggleInvisible (uShamanCenter);
			Toggle (uSpiritsCenter, 0.33f);
			Spirit_Open (currentyType);
		}
	}

    #endregion
	#region Team
	/// <summary>
	/// Stores the chosen unit index in unitIndex for later use.
	/// </summary>
	public void Team_SetUnit(int i){
		unitIndex = i;
	}
	/// <summary>
	/// GameObject.Find only returns active objects, so these references are cached while the team
	/// objects are still active. Team_Open later deactivates Text1, Lock1 and the Details objects,
	/// and could not find them again by name. The localized labels are set once here.
	/// </summary>
	private void Team_InitializeVariables(){

		//slots
		Details1 = GameObject.Find ("TeamDetails1");
		Details2 = GameObject.Find ("TeamDetails2");
		Details3 = GameObject.Find ("TeamDetails3");
		Text1 = GameObject.Find ("TeamText1");
		Text2 = GameObject.Find ("TeamText2");
		Shaman1 = GameObject.Find ("TeamShaman1");
		Shaman2 = GameObject.Find ("TeamShaman2");
		Shaman3 = GameObject.Find ("TeamShaman3");
		Lock1 = GameObject.Find ("TeamLock1");
		Lock2 = GameObject.Find ("TeamLock2");
		Details1.GetComponentInChildren<Text> ().text = Localization.Get ("TeamDetails");
		Details2.GetComponentInChildren<Text> ().text = Localization.Get ("TeamDetails");
		Details3.GetComponentInChildren<Text> ().text = Localization.Get ("TeamDetails");
		Text1.GetComponent<Text> ().text = Localization.Get ("TeamUnlock");
		Text2.GetComponent<Text> ().text = Localization.Get ("TeamUnlock2");
	}

	/// <summary>
	/// Each of the first player's three slots holds a shaman index, and a value above 0 means the
	/// slot is filled. That index selects a shaman, whose SkinIndex selects a skin. The skin's
	/// SkinID builds the "StoryName_" localization key, and its Skin_Sprite names a sprite under
	/// Resources/SkinSprites. A shaman index of 0 is therefore shown as an empty slot.
	/// </summary>
	public void Team_Open (){
		MoveOutHUD ();
		// The panel root is looked up by name on each call. Its children are reached with
		// transform lookups, which also find inactive children, so they can be switched back on.
		GameObject Center = GameObject.Find ("Team_Center");

		//title
		Center.transform.FindChild ("TeamTitle").GetComponent<Text> ().text = Localization.Get ("TeamTitle");
		// Slot 0 has no lock or unlock text. When it is empty, only its sprite is hidden, and its
		// name label keeps whatever text it had.
		if (sPlayerInfoGO.playerinfo [0].slots[0] > 0) {
			
			//ShamanName
			Center.transform.FindChild ("ShamanName1").GetComponent<Text> ().text =  Localization.Get ("StoryName_" + sSkinsList.Skins [sShamanList.Shamans[sPlayerInfoGO.playerinfo [0].slots[0]].SkinIndex].SkinID);
			//ShamanSprite
			Center.transform.FindChild ("TeamShamanWindow1/TeamShaman1").gameObject.SetActive(true);
			Center.transform.FindChild ("TeamShamanWindow1/TeamShaman1").GetComponent<Image> ().sprite = Resources.Load<Sprite>("SkinSprites/"+sSkinsList.Skins [sShamanList.Shamans[sPlayerInfoGO.playerinfo [0].slots[0]].SkinIndex].Skin_Sprite);
		} else {

			Center.transform.FindChild ("TeamShamanWindow1/TeamShaman1").gameObject.SetActive(false);

		}
		// For example, slots {3, 0, 0} show shaman 3 in the first window and a lock with unlock
		// text in the second and third. Each filled slot also hides its lock and re-enables its
		// name and window.
		if (sPlayerInfoGO.playerinfo [0].slots[1] > 0) {
			Text1.SetActive (false);
			Lock1.SetActive (false);
			Center.transform.FindChild ("ShamanName2").gameObject.SetActive(true);
			Center.transform.FindChild ("TeamShamanWindow2/TeamShaman2").gameObject.SetActive(true);
			Center.transform.FindChild ("ShamanName2").GetComponent<Text> ().text =  Localization.Get ("StoryName_" + sSkinsList.Skins [sShamanList.Shamans[sPlayerInfoGO.playerinfo [0].slots[1]].SkinIndex].SkinID);
			Center.transform.FindChild ("TeamShamanWindow2/TeamShaman2").GetComponent<Image> ().sprite = Resources.Load<Sprite>("SkinSprites/"+sSkinsList.Skins [sShamanList.Shamans[sPlayerInfoGO.playerinfo [0].slots[1]].SkinIndex].Skin_Sprite);
			Details2.SetActive(true);
		} else {
			Center.transform.FindChild ("TeamShamanWindow2/TeamShaman2").gameObject.SetActive(false);
			Center.transform.FindChild ("ShamanName2").gameObject.SetActive(false);
			// The unlock text is reassigned on every call, so it always matches the current
			// localization.
			Text1.GetComponent<Text> ().text = Localization.Get ("TeamUnlock");
			Text1.SetActive (true);
			Lock1.SetActive (true);
			Details2.SetActive(false);		
		}
		// Same handling as slot 1, using the second lock, Text2 and Details3.
		if (sPlayerInfoGO.playerinfo [0].slots[2] > 0) {
			Text2.SetActive (false);
			Lock2.SetActive (false);
			Center.transform.FindChild ("ShamanName3").gameObject.SetActive(true);
			Center.transform.FindChild ("TeamShamanWindow3/TeamShaman3").gameObject.SetActive(true);
			Center.transform.FindChild ("ShamanName3").GetComponent<Text> ().text =  Localization.Get ("StoryName_" + sSkinsList.Skins [sShamanList.Shamans[sPlayerInfoGO.playerinfo [0].slots[2]].SkinIndex].SkinID);
			Center.transform.FindChild ("TeamShamanWindow3/TeamShaman3").GetComponent<Image> ().sprite = Resources.Load<Sprite>("SkinSprites/"+sSkinsList.Skins [sShamanList.Shamans[sPlayerInfoGO.playerinfo [0].slots[2]].SkinIndex].Skin_Sprite);
			Details3.SetActive(true);
		} else {
			Center.transform.FindChild ("TeamShamanWindow3/TeamShaman3").gameObject.SetActive(false);
			Center.transform.FindChild ("ShamanName3").gameObject.SetActive(false);
			Text2.GetComponent<Text> ().text = Localization.Get ("TeamUnlock2");
			Text2.SetActive (true);
			Lock2.SetActive (true);
			Details3.SetActive(false);	
		}
	}

	#endregion

	#region Spirit2
	/// <summary>
	/// Styles the equip button from Type: fire gives the ranged icon with a red frame, water gives
	/// melee with blue, and grass gives support with green. Each case sets the icon, text color,
	/// localized label and frame sprite together. Any other Type changes nothing, so the button
	/// keeps its previous look and TypeImage keeps its previous active state.
	/// </summary>
	private void Spirit_EquipeText(){
		if (Type == "Factor_Element_Fire") {
			TypeImage.SetActive (true);
			TypeImage.GetComponent<Image> ().sprite = Resources.Load<Sprite>("AtlasFonts/FullSizedIcons/Icon_Ranged");
			EquipText.color = new Color32(113, 55, 55, 255);
			EquipText.text = Localization.Get ("SetToRanged");
			SetTo_Frame.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("AtlasFonts/ResizableButtons/Button_Red_Normal");
		} else if (Type == "Factor_Element_Water") {
			TypeImage.SetActive (true);
			TypeImage.GetComponent<Image> ().sprite = Resources.Load<Sprite>("AtlasFonts/FullSizedIcons/Icon_Melee");
			EquipText.color = new Color32(46, 103, 105, 255);
			EquipText.text = Localization.Get ("SetToMelee");
			SetTo_Frame.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("AtlasFonts/ResizableButtons/Button_Blue_Normal");
		} else if (Type == "Factor_Element_Grass") {
			TypeImage.SetActive (true);
			TypeImage.GetComponent<Image> ().sprite = Resources.Load<Sprite>("AtlasFonts/FullSizedIcons/Icon_Support");
			EquipText.color = new Color32(32, 68, 44, 255);
			EquipText.text = Localization.Get ("SetToSupport");
			SetTo_Frame.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("AtlasFonts/ResizableButtons/Button_Green_Normal");
		}
	}
    #endregion
}
