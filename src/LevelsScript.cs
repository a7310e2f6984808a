using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using Blaze;

public class LevelsScript : MonoBehaviour
{
	GameObject          LevelsListGO;
	GameObject          iLevelsListGO;
	LevelsListScript    sLevelsList;

	public TextAsset LevelsFile;
	[HideInInspector]
	public string sLevelsFile;

	int         nLevels;
	
	MissionsScript      mscript;
	
	
	/// <summary>
	/// Needs MissionsScript and MetaWorldScript on this GameObject; the CSV load runs last because
	/// it fills sLevelsList.
	/// </summary>
	public void Init ()
	{
		mscript = GetComponent<MissionsScript>();
		
		nLevels = mscript.GetnLevels();
		
		LevelsListGO = GetComponent<MetaWorldScript>().LevelsListGO;
		sLevelsList = LevelsListGO.GetComponent<LevelsListScript>();
		
		LoadLevelsFromCSV();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void LoadLevelsFromCSV()
	{
		// Field order here must match the order of the NextField calls below, since each record is
		// read positionally.
		string[] headers = {"LevelID","OpponentLevel","OpponentCrowns","OpponentHealthFactor","DialogIntro","DialogOutro",
			"OpponentShaman1","PositionShaman1","OpponentShaman2","PositionShaman2","OpponentShaman3","PositionShaman3",
			"PlayerShaman1","PositionPlayer1","PlayerShaman2","PositionPlayer2","PlayerShaman3","PositionPlayer3"};
		
		string text;
		// Uses sLevelsFile unless local data is forced or account features are off; then the
		// bundled LevelsFile asset is read instead.
		if(!GalviVia.Cheats.UseLocalData && !GalviVia.Cheats.DisableAccountFeatures)
		{
			text = sLevelsFile;
		}
		else
		{
			text = LevelsFile.text;
		}

		using (CsvDocument csv = new CsvDocument (text, headers))
		{
			CsvRecord csvRecord;
			
			List<Opponent> ListOpponent = new List<Opponent>();
			int count = 0;
			while ((csvRecord = csv.ReadRecord()) != null)
			{
				ListOpponent.Add(new Opponent());
				
				ListOpponent[count].LevelID = csvRecord.NextField();

				string tInt = csvRecord.NextField();
				// int.Parse throws on an empty or non-numeric field, which stops the whole load.
				ListOpponent[count].OpponentLevel = int.Parse(tInt);

				tInt = csvRecord.NextField();
				ListOpponent[count].OpponentCrowns = int.Parse(tInt);

				string tFLOAT = csvRecord.NextField();
				// InvariantCulture makes "1.5" parse as 1.5 whatever the device locale.
				ListOpponent[count].OpponentHealthFactor = float.Parse(tFLOAT, CultureInfo.InvariantCulture);

				ListOpponent[count].DialogIntro = csvRecord.NextField();
				ListOpponent[count].DialogOutro = csvRecord.NextField();
				ListOpponent[count].OpponentShaman1 = csvRecord.NextField();
				tInt = csvRecord.NextField();
				ListOpponent[count].PositionShaman1 = int.Parse(tInt);

				ListOpponent[count].OpponentShaman2 = csvRecord.NextField();
				tInt = csvRecord.NextField();
				ListOpponent[count].PositionShaman2 = int.Parse(tInt);

				ListOpponent[count].OpponentShaman3 = csvRecord.NextField();
				tInt = csvRecord.NextField();
				ListOpponent[count].PositionShaman3 = int.Parse(tInt);

				ListOpponent[count].PlayerShaman1 = csvRecord.NextField();
				tInt = csvRecord.NextField();
				ListOpponent[count].PositionPlayer1 = int.Parse(tInt);

				ListOpponent[count].PlayerShaman2 = csvRecord.NextField();
				tInt = csvRecord.NextField();
				ListOpponent[count].PositionPlayer2 = int.Parse(tInt);

				ListOpponent[count].PlayerShaman3 = csvRecord.NextField();
				tInt = csvRecord.NextField();
				ListOpponent[count].PositionPlayer3 = int.Parse(tInt);

				count++;
			}
			
			sLevelsList.level = new Opponent[ListOpponent.Count];
			for(int u = 0; u < ListOpponent.Count; u++)
			{
				sLevelsList.level[u] = new Opponent();
			}
			// One Opponent per record, in file order.
			sLevelsList.level = ListOpponent.ToArray();
		}
	}
}
