/*
 * Drives Meta1 through Player.Game commands on copies of one shared save, then checks UI texts,
 * the PlayerInfo record, the save files and printed lines. The AfterTutorial fixture makes that
 * save once for the class: it starts the game, marks the tutorial mission completed in
 * PlayerSave.xml, restarts and clicks through the reward. Save copies the fixture's files into a
 * new folder and applies an XElement edit; Start loads Meta1 on a folder and taps past the start
 * screen. Completed, AfterFirstSteps and NewAllyChoice chain these steps to reach later missions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Player;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The meta world (scene Meta1) through the player: one test for each thing a user does, then the rules they rest on.
// Each test starts from a save in which the tutorial mission is won and collected, edited as a test needs.
public class MetaTests : IClassFixture<MetaTests.AfterTutorial>, IDisposable
{
	/// <summary>
	/// The real console, put back by Dispose.
	/// </summary>
	readonly TextWriter console = Console.Out;
	/// <summary>
	/// Everything printed during one test. Show and the assertions search it.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// Static, so the static Save can register folders. Dispose deletes every listed folder and
	/// empties the list after each test, since xUnit runs the tests of one class one at a time.
	/// </summary>
	static readonly List<string> dirs = new List<string>();
	/// <summary>
	/// Set from the fixture in each constructor, so the static Save knows which folder to copy.
	/// </summary>
	static string afterTutorial;

	/// <summary>
	/// xUnit builds one AfterTutorial for the class and passes that same instance to every test's
	/// constructor.
	/// </summary>
	public MetaTests(AfterTutorial save) { afterTutorial = save.Dir; Console.SetOut(output); }

	// The data folders of the test are removed at its end.
	public void Dispose()
	{
		Console.SetOut(console);
		// Removes each folder made by Save or by the locale test, with all its files.
		foreach (string dir in dirs) Directory.Delete(dir, true);
		dirs.Clear();
	}

	// ---- the save ----

	// The save after the tutorial, made once for the tests and removed after them.
	public class AfterTutorial : IDisposable
	{
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "gv-meta-" + Guid.NewGuid().ToString("N"));

		public AfterTutorial()
		{
			// The first start writes a new save into the fixture folder.
			Game.Start("Meta1", Dir);
			Game.Frames(0.3f);
			// The tutorial mission is marked completed in the save, and the restart makes the game
			// read that and offer its reward.
			Edit(Dir, s => Set(s, "missioninstance/MissionInstance[0]/MissionCompleted", "true"));
			Game.Start("Meta1", Dir);
			// Taps past the start screen, then collects the mission reward and the card reward.
			foreach (string line in new[] { "wait 0.2", "click StartScreen", "wait 2", "click MissionDialog_Center/Collect", "wait 1", "click CollectButton", "wait 3" })
				Game.Run(line);
		}

		public void Dispose() { Directory.Delete(Dir, true); }
	}

	// A copy of the save after the tutorial, edited.
	static string Save(Action<XElement> edit = null)
	{
		string dir = Path.Combine(Path.GetTempPath(), "gv-meta-" + Guid.NewGuid().ToString("N"));
		dirs.Add(dir);
		Directory.CreateDirectory(dir);
		// Copies only the top-level files, PlayerSave.xml among them.
		foreach (string file in Directory.GetFiles(afterTutorial)) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
		if (edit != null) Edit(dir, edit);
		return dir;
	}

	static void Edit(string dir, Action<XElement> edit)
	{
		// Every edit goes to PlayerSave.xml, which is loaded whole, edited through its root and
		// written back.
		string path = Path.Combine(dir, "PlayerSave.xml");
		XDocument doc = XDocument.Load(path);
		edit(doc.Root);
		doc.Save(path);
	}

	// PATH of element names, each optionally NAME[i] for the i-th of that name.
	static XElement At(XElement e, string path)
	{
		// Walks one name per slash. For example,
		// "missioninstance/MissionInstance[0]/MissionCompleted" takes the missioninstance child,
		// then its first MissionInstance child (the index counts from 0), then MissionCompleted.
		foreach (string part in path.Split('/'))
		{
			int b = part.IndexOf('[');
			// A name with no match gives null, and the next step then throws.
			e = b < 0 ? e.Element(part) : e.Elements(part.Substring(0, b)).ElementAt(int.Parse(part.Substring(b + 1).TrimEnd(']')));
		}
		return e;
	}

	static void Set(XElement save, string path, string value)
	{
		XElement e = At(save, path);
		// The element's attributes are dropped, so it carries only the new text.
		e.RemoveAttributes();
		e.Value = value;
	}

	static void Cards(XElement save, int spirit, int cards, int level = 1)
	{
		// SpiritInstance entries are indexed by spirit number, so Cards(s, 2, 2, 2) gives spirit 2
		// two cards at level 2.
		Set(save, "spiritinstance/SpiritInstance[" + spirit + "]/NumberOfCards", cards.ToString());
		Set(save, "spiritinstance/SpiritInstance[" + spirit + "]/Level", level.ToString());
	}

	// Every fire spirit owned (Ember 3 cards, Cinder level 2), and a few others.
	static void Collection(XElement s)
	{
		// Ember 3 cards, Cinder 2 cards at level 2, and 1000 soft cash.
		Cards(s, 0, 3); Cards(s, 1, 1); Cards(s, 2, 2, 2); Cards(s, 3, 1); Cards(s, 4, 1); Cards(s, 5, 1); Cards(s, 6, 1);
		Cards(s, 7, 4); Cards(s, 8, 1); Cards(s, 15, 2);
		Set(s, "playerinfo/SoftCash", "1000");
	}

	/// <summary>
	/// Local time, the given number of minutes ago, in the sortable "s" format. Ago(20) is twenty
	/// minutes before now.
	/// </summary>
	static string Ago(double minutes) { return DateTime.Now.AddMinutes(-minutes).ToString("s"); }

	// ---- the player ----

	static void Start(string dir, params string[] lines) { Game.Start("Meta1", dir); Run("wait 0.2", "click StartScreen", "wait 1"); Run(lines); }
	/// <summary>
	/// The lines run in order through Game.Run.
	/// </summary>
	static void Run(params string[] lines) { foreach (string line in lines) Game.Run(line); }

	string Show(string path)
	{
		// Cut at the output's length before the command, so only what "show" printed is returned.
		int from = output.ToString().Length;
		Run("show " + path);
		return output.ToString().Substring(from);
	}

	static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
	/// <summary>
	/// The first player record held by the meta world's instance.
	/// </summary>
	static PlayerInfo Info { get { return MetaWorldScript.instance.sPlayerInfoGO.playerinfo[0]; } }
	static SpiritTemplateScript Spirits { get { return GameObject.FindGameObjectWithTag("SpiritTemplate").GetComponent<SpiritTemplateScript>(); } }
	/// <summary>
	/// The spirit's name, translated with the current language.
	/// </summary>
	static string Name(int spirit) { return Blaze.Localization.Get(Spirits.SpiritCardsList[spirit].SpiritName); }

	// Team, the first shaman's details, auto-equip turned off.
	static void ShamanWithAutoEquipOff() { Run("click TeamButton", "wait 1", "click TeamDetails1", "wait 1", "slide Shaman_Center/AutoEquip 0", "wait 1", "click AutoEquip_Center/Continue", "wait 1"); }

	// ---- what a user does ----

	[Fact]
	public void TheAmbientFollowsTheMusicSwitchAndPlayerPrefs()
	{
		// The audio lines are read from what "show Init" prints.
		string dir = Save();
		Start(dir, "click HUD_TopRight/Settings", "wait 1");
		Assert.Contains("audio Audio/InGame_Ambience playing", Show("Init"));
		// Switching the music off stops the ambience and stores "False" under MusicEnable in
		// PlayerPrefs. After a restart the ambience stays stopped.
		Run("click MusicSwitch", "wait 0.2");
		Assert.Contains("audio Audio/InGame_Ambience stopped", Show("Init"));
		Assert.Equal("False", PlayerPrefs.GetString("MusicEnable"));
		Run("click Settings_Center/Close", "wait 1", "click TeamButton");
		// Button sounds still play with the music off.
		Assert.Contains("audio Sounds/Snd_ButtonPress playing", Show("Init"));
		Game.Start("Meta1", dir);
		Game.Frames(0.2f);
		Assert.Contains("audio Audio/InGame_Ambience stopped", Show("Init"));
	}

	[Fact]
	public void SpiritScreenPagesFiltersSortsAndSelects()
	{
		Start(Save(Collection));
		ShamanWithAutoEquipOff();
		// Auto-equip is switched on and then off again and confirmed, so the slots hold
		// auto-equipped spirits but can be changed by hand.
		Run("slide Shaman_Center/AutoEquip 1", "wait 0.5", "slide Shaman_Center/AutoEquip 0", "wait 1", "click AutoEquip_Center/Continue", "wait 1");
		Run("click Ranged", "wait 1");
		// auto-equip chose the strongest fire spirit, the seventh: its page opens with it selected
		Assert.Equal("Page 2 of 2", Text("PageNumber"));
		Assert.Equal("Sunwyrm", Text("SpiritStats/SpiritName"));
		Assert.True(GameObject.Find("Selected0") != null);
		Run("click NextCards");
		Assert.Equal("Page 2 of 2", Text("PageNumber"));
		Run("click PreviousCards");
		Assert.Equal("Page 1 of 2", Text("PageNumber"));
		Assert.Equal("Ember", Text("Frame0/SpiritName"));
		// Ember has 3 cards in the Collection save.
		Assert.Equal("3/2", Text("Frame0/SpiritEvolve"));
		Run("click PlaceHolder2");
		Assert.Equal("Cinder", Text("SpiritStats/SpiritName"));
		Assert.Equal("Element:      Fire", Text("SpiritStats/Element"));
		Assert.Equal("Power: 31", Text("SpiritStats/Power"));
		Assert.Equal("Area: Line", Text("SpiritStats/Area"));
		Assert.Equal("2", Text("SpiritLevel"));
		// Cinder at level 2 with 2 cards needs 4 to evolve.
		Assert.Equal("2 of 4 cards to evolve", Text("EvolveInfo"));
		Assert.Equal("Set to ranged", Text("Equip/Text"));
		// Sorting option 1 puts Sunwyrm first. Filter option 2 keeps three spirits, hides the
		// frames after them, and removes the page number.
		Run("choose \"Spirit_Center/Dropdown Sorting\" 1");
		Assert.Equal(new[] { "Sunwyrm", "Phoenix", "Salamander", "Cinder", "Blaze", "Spark" }, Enumerable.Range(0, 6).Select(i => Text("Frame" + i + "/SpiritName")));
		Run("choose \"Spirit_Center/Dropdown Filter\" 2");
		Assert.Equal(new[] { "Sunwyrm", "Phoenix", "Salamander" }, Enumerable.Range(0, 3).Select(i => Text("Frame" + i + "/SpiritName")));
		Assert.Null(GameObject.Find("Frame3"));
		Assert.Null(GameObject.Find("PageNumber"));
	}

	[Fact]
	public void EquipASpiritThenTradeOneWithTheAlly()
	{
		Start(Save(s =>
		{
			Collection(s);
			// Slot 1 holds shaman 2, with spirits 8, 1 and 15 equipped and owned by that slot.
			Set(s, "playerinfo/slots/int[1]", "2");
			foreach (var p in new[] { "0:8", "1:1", "2:15" }) Set(s, "playerinfo/slot1equipedspirits/int[" + p.Split(':')[0] + "]", p.Split(':')[1]);
			foreach (int i in new[] { 1, 8, 15 })
			{
				Set(s, "spiritinstance/SpiritInstance[" + i + "]/Equipped", "true");
				Set(s, "spiritinstance/SpiritInstance[" + i + "]/OwnerIfEquipped", "1");
			}
		}));
		ShamanWithAutoEquipOff();
		Run("click Ranged", "wait 1", "click PlaceHolder0");
		// Spirit 1 is held by this shaman already, so the Equip button is shown but not
		// interactable.
		Assert.Equal("Already equipped", Text("Equip/Text"));
		Run("click Equip");
		Assert.Contains("'Equip' is not interactable", output.ToString());
		// Cinder, which no shaman holds, goes straight into the ranged slot.
		Run("click PlaceHolder2", "click Equip", "wait 1");
		Assert.Equal("Cinder", Text("Shaman_Center/RangedFrame/SpiritName"));
		Run("click Ranged", "wait 1", "click PlaceHolder1");
		// Spark belongs to the ally, so equipping it trades: Spark comes here and Cinder goes to
		// the ally in slot 2.
		Assert.Equal("Trade with ally", Text("Equip/Text"));
		Run("click Equip", "wait 1");
		Assert.Equal("Spark", Text("Shaman_Center/RangedFrame/SpiritName"));
		Run("click Shaman_Center/Close", "wait 1", "click TeamDetails2", "wait 1");
		Assert.Equal("Cinder", Text("Shaman_Center/RangedFrame/SpiritName"));
		Assert.Equal("SkinSprites/Skin_Tidecaller", GameObject.Find("ShamanImage").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void AutoEquipOnOffContinueAndCancel()
	{
		Start(Save(Collection), "click TeamButton", "wait 1", "click TeamDetails1", "wait 1");
		Assert.Equal("On", Text("Handle/Text"));
		Run("click Ranged", "wait 1");
		// With auto-equip on, opening a slot asks first, and cancelling leaves the spirit screen
		// closed.
		Assert.NotNull(GameObject.Find("AutoEquip_Center"));
		Run("click AutoEquip_Center/Cancel", "wait 1");
		Assert.Null(GameObject.Find("Spirit_Center"));
		Run("slide Shaman_Center/AutoEquip 0", "wait 1");
		Assert.Equal("Off", Text("Handle/Text"));
		// Cancelling the prompt after the slider was moved off puts auto-equip back on; Continue
		// makes the change stick.
		Run("click AutoEquip_Center/Cancel", "wait 1");
		Assert.Equal("On", Text("Handle/Text"));
		Assert.True(Info.AutoEquipOn);
		Run("slide Shaman_Center/AutoEquip 0", "wait 1", "click AutoEquip_Center/Continue", "wait 1");
		Assert.False(Info.AutoEquipOn);
		// Switching it back on equips all three slots at once: Sunwyrm, Droplet and Sprout.
		Run("slide Shaman_Center/AutoEquip 1", "wait 0.5");
		Assert.True(Info.AutoEquipOn);
		Assert.Equal("Sunwyrm", Text("RangedFrame/SpiritName"));
		Assert.Equal("Droplet", Text("MeleeFrame/SpiritName"));
		Assert.Equal("Sprout", Text("SupportFrame/SpiritName"));
	}

	[Fact]
	public void TheTeamShowsTheShamanAndTheLockedSlots()
	{
		Start(Save(), "click TeamButton", "wait 1");
		Assert.Equal("Your team", Text("TeamTitle"));
		Assert.Equal("Corsair", Text("ShamanName1"));
		Assert.Equal("SkinSprites/Skin_Corsair", GameObject.Find("TeamShaman1").GetComponent<Image>().sprite.name);
		// Slot 2 is locked and has no details button.
		Assert.Equal("Complete missions to unlock", Text("TeamText1"));
		Assert.NotNull(GameObject.Find("TeamLock2"));
		Assert.Null(GameObject.Find("TeamDetails2"));
	}

	[Fact]
	public void EvolveWithAndWithoutEnoughCardsAndSoftCash()
	{
		Start(Save(Collection));
		ShamanWithAutoEquipOff();
		// Spark has only 1 card, so evolving shows the warning.
		Run("click Ranged", "wait 1", "click PlaceHolder1", "click SpiritEvolveButton", "wait 0.5");
		Assert.Equal("You need more cards of this spirit to evolve it.", Text("Evolve_Warning/Text2"));
		// Ember evolves: soft cash goes from 1000 to 995, the level rises to 2, power to 22, and
		// of its 3 cards 1 is left toward the 4 the next level needs.
		Run("click Evolve_Warning/Ok", "wait 1", "click PlaceHolder0", "click SpiritEvolveButton", "wait 2");
		Assert.Equal(995, Info.SoftCash);
		Assert.Equal("2", Text("Evolve_Result/NextLevel"));
		Assert.Equal("22", Text("Evolve_Result/NextPower"));
		Assert.Equal("1 of 4 cards to evolve", Text("EvolveInfo"));
		Assert.Contains("SaveGame from: MetaWorldScript SpiritEvolveDisplayAndConfirm", output.ToString());
		Run("click Evolve_Result/OkButton", "wait 1", "click Spirit_Center/Close", "wait 1", "click Shaman_Center/Close", "wait 1", "click Team_Center/Close", "wait 1");
		// The debug field sets soft cash to 3, which is too little to evolve Droplet; the warning
		// shows and the 3 stay.
		Run("click DebugButton", "wait 1", "type SoftCashField 3", "click Debug_Menu/Close", "wait 1");
		Run("click EvolveButton", "wait 1");
		Assert.Equal("Droplet", Text("Frame0/SpiritName"));
		Run("click SpiritEvolveButton", "wait 0.5");
		Assert.Equal("You don't have enough elixir to evolve this spirit.", Text("Evolve_Warning/Text2"));
		Assert.Equal(3, Info.SoftCash);
	}

	[Fact]
	public void TheMissionIntroWindowAndAcceptPutItsLevelOnTheMap()
	{
		Start(Save(), "click Mission0", "wait 1");
		Assert.Equal("Ashwalkers were seen in the forest.", Text("MissionDialog_Center/Text3"));
		// Two collects go through the mission's intro dialogs.
		Run("click MissionDialog_Center/Collect", "wait 1", "click MissionDialog_Center/Collect", "wait 1");
		Assert.Equal("Forest ambush", Text("Mission_Center/Text2"));
		Assert.Equal("0/1", Text("M1Tag"));
		Assert.Equal("300", Text("Mission_SoftCash/Text"));
		Assert.Null(GameObject.Find("Mission_HardCash"));
		Run("click Mission_Center/Cancel", "wait 1");
		// Cancelling the mission window leaves the mission's level on Zone1, while Zone2 stays
		// locked.
		Assert.NotNull(GameObject.Find("Zone1/LevelOpportunity"));
		Assert.NotNull(GameObject.Find("Zone2/Lock"));
		Run("click Mission0", "wait 1");
		Assert.Equal("Forest ambush", Text("Mission_Center/Text2"));
		Assert.DoesNotContain("Exception", output.ToString());
	}

	// A mission's objective completed (debug), then the next start shows its outro and its reward.
	static string Completed(string dir, string mission, int dialogs)
	{
		// Opens the mission, clicks through the given number of dialogs, cancels, reopens it and
		// clicks Objective1, which completes the objective. The next Start then shows the outro.
		// The folder is returned so calls can be chained.
		Start(dir, "click " + mission, "wait 1");
		for (int i = 0; i < dialogs; i++) Run("click MissionDialog_Center/Collect", "wait 1");
		Run("click Mission_Center/Cancel", "wait 1", "click " + mission, "wait 1", "click Objective1", "wait 1");
		return dir;
	}

	[Fact]
	public void MissionRewardsXPSoftCashZoneShamanAndTicketChoice()
	{
		string dir = Completed(Save(), "Mission0", 2);
		Start(dir, "wait 1", "click MissionDialog_Center/Collect", "wait 1");
		Assert.Equal("Forest ambush", Text("MissionComplete_Center/MissionName"));
		Run("click CollectButton", "wait 3");
		// Collecting the first steps mission raises soft cash to 500 and the player to level 2,
		// and unlocks zone 2.
		Assert.Equal(500, Info.SoftCash);
		Assert.Equal(2, Info.PlayerLevel);
		Assert.True(MetaWorldScript.instance.sMap.ZoneEnable[2]);
		Assert.Contains("SaveGame from: MissionsScript CollectMissionReward_P2", output.ToString());
		Run("click LevelUpR/OkButton", "wait 1");

		// A second completion of Mission0 takes three dialogs and ends in a choice of two shamans.
		Completed(dir, "Mission0", 3);
		Start(dir, "wait 1", "click MissionDialog_Center/Collect", "wait 1", "click CollectButton", "wait 3");
		Assert.Equal("Tidecaller", Text("RewardName1"));
		Assert.Equal("Grove Druid", Text("RewardName2"));
		Run("click Choose2", "wait 2", "click TeamButton", "wait 1");
		Assert.Equal("Druid", Text("ShamanName2"));
		Run("click Team_Center/Close", "wait 1");

		Completed(dir, "Mission1", 2);
		Start(dir, "click Mission1", "wait 1", "click CollectButton", "wait 3");
		// Mission1 gives 280 hard cash and a ticket choice. Opening the water pack adds card 7 and
		// the map's crystal to collect, and closes the ticket window.
		Assert.Equal(280, Info.HardCash);
		Assert.Equal("280", Text("HUD_TopRight/Crystal/Text"));
		Assert.Equal("Water pack", Text("Ticket_Frame2/SpiritName"));
		Run("click Details2", "wait 2");
		Assert.Equal(new[] { 7 }, MetaWorldScript.instance.collectedCards);
		Assert.NotNull(GameObject.Find("CrystalCenter/SpiritsCollect"));
		Assert.Null(GameObject.Find("Ticket_Reward_Center"));
		Assert.Equal("Character_Ashwalker_Icon", GameObject.Find("Mission0/MissionIcon").GetComponent<Image>().sprite.name.Split('/')[1]);

		Completed(dir, "Mission1", 1);
		Start(dir, "click Mission1", "wait 1", "click CollectButton", "wait 3");
		// The last reward brings energy to 40, above the maximum of 30.
		Assert.Equal(40, Info.Energy);
		Assert.Equal("40/30", Text("HUD_TopRight/Energy/Text"));
	}

	[Fact]
	public void CrystalsOpenOneCardEachThenTheMapComesBack()
	{
		// Cards 7, 5 and 16 are waiting to be opened.
		Start(Save(s => { foreach (int c in new[] { 7, 5, 16 }) At(s, "collectedcards").Add(new XElement("int", c)); }));
		Run("click SpiritsCollect", "wait 3");
		Assert.Equal("Droplet", GameObject.Find("CardName").GetComponent<TextMesh>().text);
		// Droplet, card 7, is already owned, so the counter shows 2. Phoenix is new. Each card
		// adds one to its count.
		Assert.Equal("2", GameObject.Find("CardsCounter").GetComponent<TextMesh>().text);
		Run("click CrystalReward(Clone)", "wait 3");
		Assert.Equal("Phoenix", GameObject.Find("CardName").GetComponent<TextMesh>().text);
		Assert.Equal("New!", GameObject.Find("CardsCounter").GetComponent<TextMesh>().text);
		Run("click CrystalReward(Clone)", "wait 3", "click CrystalReward(Clone)", "wait 5");
		// After the last card the crystal, its collect button and the reward clone are gone, and
		// the HUD is back.
		Assert.Null(GameObject.Find("CrystalReward(Clone)"));
		Assert.Null(GameObject.Find("CrystalCenter/SpiritsCollect"));
		Assert.NotNull(GameObject.Find("HUD_TopRight"));
		Assert.Equal(new[] { 2, 1, 1 }, new[] { 7, 5, 16 }.Select(i => Spirits.SpiritCardsInstance[i].NumberOfCards));
	}

	[Fact]
	public void LevelUpShowsTheHealthInUseAndCarriesTheXPOver()
	{
		// 130 XP reaches level 2, health goes from 300 to 320, and 30 XP carry over toward the 150
		// of the next level.
		Start(Save(), "click DebugButton", "wait 1", "type XPField 130", "click Debug_Menu/Close", "wait 2");
		Assert.Equal("1", Text("LevelUpR/PreviousLevel"));
		Assert.Equal("2", Text("LevelUpR/NextLevel"));
		Assert.Equal("300", Text("LevelUpR/PreviousHealth"));
		Assert.Equal("320", Text("LevelUpR/NextHealth"));
		Run("click LevelUpR/OkButton", "wait 2");
		Assert.Equal("30/150", Text("HUD_TopLeft/XP"));
	}

	[Fact]
	public void EnergyRefillsWithItsTimerUpToTheMaximum()
	{
		Start(Save(s => { Set(s, "playerinfo/Energy", "10"); Set(s, "lastenergyrefilltime", Ago(20)); }), "wait 1");
		// The numbers fit one energy every 6 minutes: 20 minutes give 3 energy, using 18 of them,
		// and the 2 minutes left put the next one about 4 minutes away.
		Assert.Contains("Energy Refill: adding 3 energy for new total of 13", output.ToString());
		Assert.Equal("13/30", Text("HUD_TopRight/Energy/Text"));
		Assert.Matches("^Next in (4m0s|3m5[0-9]s)$", Text("HUD_TopRight_EnergyTimer"));
		// 28 energy after an hour stops at the maximum of 30, and the timer text is empty.
		Start(Save(s => { Set(s, "playerinfo/Energy", "28"); Set(s, "lastenergyrefilltime", Ago(60)); }), "wait 1");
		Assert.Equal("30/30", Text("HUD_TopRight/Energy/Text"));
		Assert.Equal("", Text("HUD_TopRight_EnergyTimer"));
	}

	[Fact]
	public void HeldZonesFarmCrystalsAndOpponentsComeBack()
	{
		Start(Save(s =>
		{
			// Both tutorial flags are set, zones 1 and 2 are enabled, and the last reward and
			// opponent times are three hours back.
			Set(s, "tutorialdone", "true");
			Set(s, "firsttimetutorialdone", "true");
			foreach (int zone in new[] { 1, 2 }) Set(s, "mapstruct/ZoneEnable/boolean[" + zone + "]", "true");
			Set(s, "mapstruct/lastRewardTime", Ago(180));
			Set(s, "mapstruct/lastOpponentTime", Ago(180));
		}));
		// Three farmed cards wait in the crystal. One zone is occupied, and exactly one of the two
		// zones shows an opponent.
		Assert.Equal(3, MetaWorldScript.instance.collectedCards.Count);
		Assert.Contains("OpenTicket(Ticket_Farmed_Zone2", output.ToString());
		Assert.Equal(1, MetaWorldScript.instance.sMap.ZoneOccupied.Count(o => o));
		Assert.Equal(1, new[] { "Zone1/Opponent", "Zone2/Opponent" }.Count(p => GameObject.Find(p) != null));
		Assert.NotNull(GameObject.Find("CrystalCenter/SpiritsCollect"));
	}

	[Fact]
	public void NotificationsAreScheduledOnPauseAndCancelledOnResume()
	{
		// With energy at 12, pausing schedules three notifications; the third is the full-energy
		// one.
		Start(Save(), "click DebugButton", "wait 1", "type EnergyField 12", "pause");
		string[] scheduled = output.ToString().Split('\n').Where(l => l.StartsWith("[Notification] scheduled")).ToArray();
		Assert.Equal(3, scheduled.Length);
		Assert.Contains("Energy refilled - Your energy is full again.", scheduled[2]);
		// The 19 characters after " for " are the scheduled time.
		DateTime refill = DateTime.Parse(scheduled[2].Substring(scheduled[2].IndexOf(" for ") + 5, 19));
		// 18 energy short of 30 at 6 minutes each makes the refill due in about 108 minutes.
		Assert.InRange((refill - DateTime.Now).TotalMinutes, 18 * 6 - 1, 18 * 6 + 1);
		Run("resume");
		// Resuming cancels all three.
		Assert.Equal(3, output.ToString().Split('\n').Count(l => l.StartsWith("[Notification] cancelled")));
	}

	[Fact]
	public void ASecondStartContinuesWithTheSavedGame()
	{
		string dir = Save(Collection);
		Start(dir);
		ShamanWithAutoEquipOff();
		Run("click Ranged", "wait 1", "click PlaceHolder0", "click SpiritEvolveButton", "wait 2");
		Run("click Evolve_Result/OkButton", "wait 1", "click Spirit_Center/Close", "wait 1", "click Shaman_Center/Close", "wait 1", "click Team_Center/Close", "wait 1");
		Run("click HUD_TopRight/Settings", "wait 1", "click SoundSwitch", "click Settings_Center/Close", "wait 1");
		// Quits and starts again on the same folder, so the evolve, auto-equip off and sound off
		// must come back from the save.
		Game.Quit();
		Start(dir, "wait 1");
		Assert.Equal("995", Text("HUD_TopRight/Elixir/Text"));
		Assert.Equal(2, Spirits.SpiritCardsInstance[0].Level);
		Assert.False(Info.AutoEquipOn);
		Assert.False(MetaWorldScript.instance.GetComponent<SettingsScript>().settings.isSoundOn);
		Run("click HUD_TopRight/Settings", "wait 1");
		Assert.Contains("SoundSwitch: off", Show("Settings_Center"));
	}

	[Fact]
	public void SettingsSwitchesShowTheirLabelsAndChangeTheSettings()
	{
		Start(Save(), "click HUD_TopRight/Settings", "wait 1");
		Assert.Equal("Notifications", Text("NotificationsSwitch/Label"));
		Assert.Equal("Google Play", Text("GPSwitch/Label"));
		Assert.Contains("FacebookSwitch: off", Show("Settings_Center"));
		// The two account switches go from off to on, and the notification and music switches from
		// on to off.
		Run("click FacebookSwitch", "click GPSwitch", "click NotificationsSwitch", "click MusicSwitch");
		Settings settings = MetaWorldScript.instance.GetComponent<SettingsScript>().settings;
		Assert.True(settings.isFacebookOn && settings.isGPOn);
		Assert.False(settings.isNotificationsOn || settings.isMusicOn);
		Run("click Settings_Center/Close");
		Assert.Contains("SaveGame from: Settings", output.ToString());
	}

	[Fact]
	public void DebugFieldsLanguageTestCompleteAndAddCard()
	{
		// Soft cash and hard cash take the typed numbers, while "abc" is refused and the energy
		// field shows 30 again.
		Start(Save(), "click DebugButton", "wait 1", "type SoftCashField 1234", "type HCField 99", "type EnergyField abc", "wait 1.5");
		Assert.Equal("1234", Text("HUD_TopRight/Elixir/Text"));
		Assert.Equal("99", Text("HUD_TopRight/Crystal/Text"));
		Assert.Equal("30", GameObject.Find("EnergyField").GetComponent<InputField>().text);
		// Typing nothing into the field leaves soft cash at 1234.
		Run("type SoftCashField", "wait 1");
		Assert.Equal(1234, Info.SoftCash);
		// Language 2 turns the UI texts to French.
		Run("choose LanguageDD 2", "click Debug_Menu/Close", "wait 1", "click TeamButton", "wait 1");
		Assert.Equal("Votre équipe", Text("TeamTitle"));
		Run("click TeamDetails1", "wait 1", "click Ranged", "wait 1", "click AutoEquip_Center/Continue", "wait 1.5", "click DebugButton", "wait 1", "click AddCard", "click AddCard");
		Assert.Equal(2, Spirits.SpiritCardsInstance[0].NumberOfCards);
		Assert.Equal("2 sur 2 cartes pour évoluer", Text("EvolveInfo"));
		// A key with no translation comes back as itself.
		Assert.Equal("NoSuchKey", Blaze.Localization.Get("NoSuchKey"));
		Run("click Debug_Menu/Close", "wait 1", "click Spirit_Center/Close", "wait 1", "click Shaman_Center/Close", "wait 1", "click Team_Center/Close", "wait 1");
		// Completing the mission's objective through debug saves the game and shows the French
		// outro text.
		Run("click Mission0", "wait 1", "click MissionDialog_Center/Collect", "wait 1", "click MissionDialog_Center/Collect", "wait 1", "click Objective1", "wait 1");
		Assert.Contains("SaveGame from: MissionScript TestComplete", output.ToString());
		Assert.Equal("La route de la rivière est ouverte.", Text("MissionDialog_Center/Text3"));
	}

	[Fact]
	public void StoreListsItemsBuysWithHardCashAndBillingAnswersUnpaid()
	{
		// The save starts with 50 hard cash.
		string dir = Save(s => Set(s, "playerinfo/HardCash", "50"));
		Start(dir, "click HUD_TopRight/Crystal", "wait 1");
		Assert.Equal(11, GameObject.Find("Store_Center/Items").transform.childCount);
		Transform items = GameObject.Find("Store_Center/Items").transform;
		Assert.Equal("$0.99", items.GetChild(0).Find("Price").GetComponent<Text>().text);
		Assert.Equal("Bag of elixir", items.GetChild(4).Find("Title").GetComponent<Text>().text);
		// Items 1 and 9 are paid with real money. Billing answers unpaid, so hard cash and energy
		// stay as they were.
		Run("click StoreItem(Clone)#1", "click StoreItem(Clone)#9", "wait 1");
		Assert.Contains("[Billing] purchase com.galvivia.hardcash.pouch: unpaid", output.ToString());
		Assert.Equal(50, Info.HardCash);
		Assert.Equal(30, Info.Energy);
		// Item 5 costs 20 hard cash (50 to 30), brings soft cash to 700 and closes the store.
		Run("click StoreItem(Clone)#5", "wait 2");
		Assert.Equal(30, Info.HardCash);
		Assert.Equal(700, Info.SoftCash);
		Assert.Null(GameObject.Find("Store_Center"));
		// The single ticket costs the remaining 30 hard cash and adds one card. Buying it again
		// with 0 fails, adds nothing, and logs False.
		Run("click SpiritsShopButton", "wait 1", "click StoreItem(Clone)#10", "wait 2");
		Assert.Equal(0, Info.HardCash);
		Assert.Single(MetaWorldScript.instance.collectedCards);
		Assert.Null(GameObject.Find("TicketsStore_Center"));
		Run("click SpiritsShopButton", "wait 1", "click StoreItem(Clone)#10", "wait 1", "click LogButton");
		Assert.Empty(MetaWorldScript.instance.collectedCards.Skip(1));
		Assert.EndsWith("Purchase result for Store_Ticket_Single: False\n", Text("DevLog/Text"));
		// The purchases are already written to the save and store files.
		Assert.Contains("<HardCash>0</HardCash>", File.ReadAllText(Path.Combine(dir, "PlayerSave.xml")));
		Assert.Contains("<NumberOfPurchases>1</NumberOfPurchases>", File.ReadAllText(Path.Combine(dir, "StoreState.xml")));

		// a subscription bought earlier collects its share once its time has come
		string state = File.ReadAllText(Path.Combine(dir, "StoreState.xml"));
		// In StoreState.xml the energy subscription is marked bought once with 5 collects left.
		int at = state.IndexOf("<ID>Store_Subscription_Energy</ID>");
		string item = state.Substring(at, state.IndexOf("</StoreItemState>", at) - at);
		File.WriteAllText(Path.Combine(dir, "StoreState.xml"), state.Replace(item, item
			.Replace("<NumberOfPurchases>0<", "<NumberOfPurchases>1<").Replace("<CollectsRemaining>0<", "<CollectsRemaining>5<")));
		// On the next start the subscription adds 30 energy (30 to 60) and leaves 4 collects.
		Start(dir, "wait 1");
		Assert.Equal(60, Info.Energy);
		Assert.Contains("<CollectsRemaining>4</CollectsRemaining>", File.ReadAllText(Path.Combine(dir, "StoreState.xml")));

		// a real-money item that billing answers paid (the test's own call) is delivered
		Billing.AnswerPaid = true;
		// AnswerPaid is set back in finally, so the other tests still get unpaid answers.
		try
		{
			Run("click HUD_TopRight/Crystal", "wait 1", "click StoreItem(Clone)#1", "wait 1");
			// The paid item adds 100 hard cash to the 0 left.
			Assert.Equal(100, Info.HardCash);
		}
		finally
		{
			Billing.AnswerPaid = false;
		}
	}

	[Fact]
	public void TheTransactionPopupPaysBuysOrCancels()
	{
		Start(Save());
		// 200 soft cash covers 150, leaving 50, and no popup opens.
		TransactionManager.TryTransaction(ResourceType.SoftCash, 150, "Evolve", "Not enough elixir", null);
		Assert.Equal(50, Info.SoftCash);
		Assert.Null(GameObject.Find("TransactionPopup"));

		// 500 hard cash is more than the player has, so the popup opens with a buy offer.
		TransactionManager.TryTransaction(ResourceType.HardCash, 500, "Gems", "You need more gems.", null);
		Run("wait 1");
		Assert.Equal("You need more gems.", Text("TransactionPopup/Body"));
		// The icon placeholder is removed before the text is compared.
		Assert.Equal("Buy 550 & 550 for $4.99", Text("BuyButton/Text").Replace(UI.Sources.TextWithIcon.Placeholder, ""));
		Run("click BuyButton", "click FacebookButton");
		Assert.Contains("[Billing] purchase com.galvivia.hardcash.chest: unpaid", output.ToString());
		Assert.Contains("[Account] Facebook sign-in: not connected", output.ToString());
		// The unpaid purchase and the failed sign-in leave hard cash at 260.
		Assert.Equal(260, Info.HardCash);
		Run("click CancelButton", "wait 1");
		Assert.Null(GameObject.Find("TransactionPopup"));

		// 40 energy is wanted with 30 on hand. The trade buys 10 energy for 20 hard cash and then
		// spends the 40, so energy ends at 0 and hard cash at 240.
		TransactionManager.TryTransaction(ResourceType.Energy, 40, "Energy", "Not enough energy", null);
		Run("wait 1");
		Assert.Equal("Trade 20 for 10", Text("BuyButton/Text").Replace(UI.Sources.TextWithIcon.Placeholder, ""));
		Run("click BuyButton", "wait 1");
		Assert.Equal(0, Info.Energy);
		Assert.Equal(240, Info.HardCash);
		Assert.Null(GameObject.Find("TransactionPopup"));
	}

	[Fact]
	public void TheSharePopupGivesItsReward()
	{
		Start(Save());
		SharePopup share = GameObject.Find("Canvas").transform.Find("SharePopup").GetComponent<SharePopup>();
		// Collecting adds 300 energy (30 to 330) and 30 hard cash (260 to 290). Collecting through
		// the share button adds another 300.
		share.Show("galvivia");
		Run("wait 1");
		Assert.Equal("SHARE", Text("SharePopup/Title"));
		Run("click SharePopup/CollectButton", "wait 1");
		Assert.Equal(330, Info.Energy);
		Assert.Equal(290, Info.HardCash);
		Assert.Null(GameObject.Find("SharePopup"));
		share.Show("galvivia");
		Run("wait 1", "click CollectAndShareButton", "wait 1");
		Assert.Equal(630, Info.Energy);
	}

	// ---- rules ----

	[Fact]
	public void TicketDrawsKeepToTheTicketsElementsAndZone()
	{
		Start(Save());
		MetaWorldScript meta = MetaWorldScript.instance;
		TicketScript tickets = meta.GetComponent<TicketScript>();
		int fire = Array.FindIndex(tickets.Tickets, t => t.TicketID == "Ticket_Pack_Fire");
		// Seed 5 makes the 40 draws repeatable. Every card from the fire pack in zone 2 is a fire
		// spirit that zone 2 allows, and there is more than one kind.
		UnityEngine.Random.InitState(5);
		for (int i = 0; i < 40; i++) meta.Pick_Ticket(fire, 2);
		Assert.All(meta.collectedCards, c =>
		{
			Assert.Equal("Factor_Element_Fire", Spirits.SpiritCardsList[c].SpiritElement);
			Assert.True(Spirits.SpiritCardsList[c].MinimumZone <= 2);
		});
		Assert.True(meta.collectedCards.Distinct().Count() > 1);
		meta.collectedCards.Clear();
		// The water pack without a zone gives card 7 only, and zone 0 stays enabled.
		meta.Pick_Ticket(Array.FindIndex(tickets.Tickets, t => t.TicketID == "Ticket_Pack_Water"));
		Assert.Equal(new[] { 7 }, meta.collectedCards);
		Assert.True(meta.sMap.ZoneEnable[0]);
	}

	// ---- map and missions: the fight window, the zone icons, the mission rewards and objectives ----

	// The save after the first steps mission, collected: a new ally and the daily hunt are the active missions.
	static string AfterFirstSteps(Action<XElement> edit = null)
	{
		// Completes and collects the first steps mission and closes the level-up, then applies the
		// edit to the save.
		string dir = Completed(Save(), "Mission0", 2);
		Start(dir, "wait 1", "click MissionDialog_Center/Collect", "wait 1", "click CollectButton", "wait 3", "click LevelUpR/OkButton", "wait 1");
		if (edit != null) Edit(dir, edit);
		return dir;
	}

	/// <summary>
	/// The mission instance at that index in the tagged mission list.
	/// </summary>
	static MissionInstance Instance(int mission) { return GameObject.FindGameObjectWithTag("InstanceMissionsList").GetComponent<InstanceMissionsListScript>().missioninstance[mission]; }

	[Fact]
	public void TheFightWindowShowsTheShamanWhoFillsASlotShownEmptyBeforeAMatch()
	{
		// the quick match opens the window itself, or the zone an opponent holds
		foreach (bool held in new[] { false, true })
		{
			// In the held variant, zone 1 is occupied at level 1 before the start.
			Start(AfterFirstSteps(s => { if (held) { Set(s, "mapstruct/ZoneOccupied/boolean[1]", "true"); Set(s, "mapstruct/ZoneLevel/int[1]", "1"); } }));
			Run("click Mission0", "wait 1", "click MissionDialog_Center/Collect", "wait 1", "click MissionDialog_Center/Collect", "wait 1", "click Mission_Center/Cancel", "wait 1");
			Run("click Zone2/LevelOpportunity", "wait 1");
			// Before the new ally mission is collected, the fight window has no second shaman.
			Assert.Null(GameObject.Find("PrepareToFight/PTFShaman2"));
			// A retreat from a match counts toward the new ally mission's objective, which is then
			// collected by choosing shaman 2.
			Run("click GoToInGame", "wait 3", "click AtkButtonR", "click UI/HUD_DuringGame/RetreatButton", "click UI/Retreat_Menu/Ok", "wait 10", "click UI/YouRetreatR/ContentGroup/ContinueButton", "wait 4");
			Run("click Mission0", "wait 1", "click Objective1", "wait 1", "click MissionDialog_Center/Collect", "wait 1", "click CollectButton", "wait 3", "click Choose2", "wait 2", "click LevelUpR/OkButton", "wait 1");
			Run("click SingleAttackButton", "wait 1");
			// The quick match's window now shows the Druid in slot 2.
			Assert.Equal("SkinSprites/Skin_Druid", GameObject.Find("PrepareToFight/PTFShaman2").GetComponent<Image>().sprite.name);
			Assert.Equal("Druid", Text("PrepareToFight/PTFShamanName2"));
		}
	}

	[Fact]
	public void AZonesIconAnimationStops()
	{
		Start(Save(), "click Mission0", "wait 1", "click MissionDialog_Center/Collect", "wait 1", "click MissionDialog_Center/Collect", "wait 1", "click Mission_Center/Cancel", "wait 1");
		// Stopping zone 1's icon animation leaves its icon fully transparent a second later.
		MapScript.m_instance.StopIconAnimation(1);
		Run("wait 1");
		Assert.Equal(0, GameObject.Find("Zone1/LevelOpportunity/Icon").GetComponent<Image>().color.a);
	}

	[Fact]
	public void AMissionWithoutRewardsIsCollected()
	{
		string dir = Completed(Save(), "Mission0", 2);
		Game.Start("Meta1", dir);
		MissionsScript missions = GameObject.FindGameObjectWithTag("Meta").GetComponent<MissionsScript>();
		// The mission file's reward row of XP 100, soft cash 300 and zone 2 becomes three None
		// rewards. The file is replaced before the start screen is passed.
		missions.MissionsFile = new TextAsset(missions.MissionsFile.text.Replace("XP,100,SoftCash,300,UnlockZone,2", "None,0,None,0,None,0"));
		Run("wait 0.2", "click StartScreen", "wait 2", "click MissionDialog_Center/Collect", "wait 1");
		Assert.Equal(0, GameObject.Find("MissionComplete_Center/RewardList").transform.childCount);
		Run("click CollectButton", "wait 3");
		Assert.Null(GameObject.Find("MissionComplete_Center"));
		// With no rewards listed, collecting still closes the window, deactivates mission 1 and
		// saves.
		Assert.False(Instance(1).MissionActive);
		Assert.Contains("SaveGame from: MissionsScript CollectMissionReward_P2", output.ToString());
	}

	[Fact]
	public void AWonMatchCompletesTheMissionThatReachedItsObjectiveNotTheSelectedOne()
	{
		// a won match counted for both: the new ally reached its one win, the daily hunt has one of three
		Start(AfterFirstSteps(s => { Set(s, "missioninstance/MissionInstance[2]/Objective1Count", "1"); Set(s, "missioninstance/MissionInstance[5]/Objective1Count", "1"); }));
		Run("click Mission1", "wait 1", "click Mission_Center/Cancel", "wait 1");
		Assert.Equal("Character_Ashwalker_Icon", GameObject.Find("Mission1/MissionIcon").GetComponent<Image>().sprite.name.Split('/')[1]);
		// Of the two missions at one win, only mission 2 reaches its objective and completes. The
		// daily hunt, mission 5, needs three wins.
		MetaWorldScript.instance.GetComponent<MissionsScript>().TestCompleteReal();
		Assert.True(Instance(2).MissionCompleted);
		Assert.False(Instance(5).Objective1Completed || Instance(5).MissionCompleted);
	}

	// ---- team, spirits, tickets and design data ----

	// Corsair, Tidecaller and Ashwalker in the slots, with two spirits of water and two of grass for three shamans.
	static void ThreeShamans(XElement s)
	{
		// Spirits 8 and 15 have 2 cards each; shamans 2 and 4 fill slots 1 and 2, and auto-equip
		// is off.
		Cards(s, 0, 1); Cards(s, 1, 1); Cards(s, 3, 1); Cards(s, 7, 1); Cards(s, 8, 2); Cards(s, 14, 1); Cards(s, 15, 2);
		Set(s, "playerinfo/slots/int[1]", "2");
		Set(s, "playerinfo/slots/int[2]", "4");
		Set(s, "playerinfo/AutoEquipOn", "false");
		// Each entry is slot:position:spirit. Slot 1 holds 8, 1 and 15; slot 2 holds 8, 3 and 15.
		foreach (var p in new[] { "1:0:8", "1:1:1", "1:2:15", "2:0:8", "2:1:3", "2:2:15" })
			Set(s, "playerinfo/slot" + p.Split(':')[0] + "equipedspirits/int[" + p.Split(':')[1] + "]", p.Split(':')[2]);
	}

	// The first two missions completed and collected up to the new ally's choice; FIRST runs before it.
	static void NewAllyChoice(string dir, params string[] first)
	{
		Completed(dir, "Mission0", 2);
		Start(dir, "wait 1", "click MissionDialog_Center/Collect", "wait 1", "click CollectButton", "wait 3", "click LevelUpR/OkButton", "wait 1");
		Completed(dir, "Mission0", 3);
		// The steps in FIRST run on the start that shows the new ally mission's outro.
		Start(dir, first);
		Run("wait 1", "click MissionDialog_Center/Collect", "wait 1", "click CollectButton", "wait 3");
	}

	[Fact]
	public void TheTeamShowsAShamanChosenAfterItWasOpenedWithTheSlotEmpty()
	{
		string dir = Save();
		// The team window is opened and closed while slot 2 is still empty, before the choice.
		NewAllyChoice(dir, "click TeamButton", "wait 1", "click Team_Center/Close", "wait 1");
		Run("click Choose2", "wait 2", "click TeamButton", "wait 1");
		Assert.Equal("Druid", Text("ShamanName2"));
		Assert.Equal("SkinSprites/Skin_Druid", GameObject.Find("TeamShaman2").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void ANewAllyChosenWithEverySlotTakenLeavesTheTeamAndCollectsTheReward()
	{
		// With every slot taken, the chosen ally does not join. The mission still completes, and
		// the slots stay 1, 2 and 4.
		NewAllyChoice(Save(ThreeShamans));
		Run("click Choose2", "wait 2");
		Assert.DoesNotContain("Exception", output.ToString());
		Assert.Contains("MissionComplete(Mission_NewAlly)", output.ToString());
		Assert.Equal(new[] { 1, 2, 4 }, Info.slots);
	}

	[Fact]
	public void AutoEquipWithoutAFreeSpiritLeavesTheCardsOfTheOtherShamans()
	{
		// Auto-equip for slot 1 picks Ripple for melee. It leaves spirit 15 with slot 2 and gives
		// up spirit 8 (owner 0).
		Start(Save(ThreeShamans), "click TeamButton", "wait 1", "click TeamDetails1", "wait 1", "slide Shaman_Center/AutoEquip 1", "wait 1");
		Assert.Equal("Ripple", Text("Shaman_Center/MeleeFrame/SpiritName"));
		Assert.Equal(0, Spirits.SpiritCardsInstance[8].OwnerIfEquipped);
		Assert.Equal(2, Spirits.SpiritCardsInstance[15].OwnerIfEquipped);
	}

	[Fact]
	public void TheAvailableFilterListsTheSpiritsThatNoShamanHolds()
	{
		Start(Save(Collection));
		ShamanWithAutoEquipOff();
		// Filter option 3 lists the six fire spirits of the Collection save, none of which a
		// shaman holds.
		Run("click Ranged", "wait 1", "choose \"Spirit_Center/Dropdown Filter\" 3");
		Assert.Equal(new[] { "Spark", "Cinder", "Blaze", "Salamander", "Phoenix", "Sunwyrm" }, Enumerable.Range(0, 6).Select(i => Text("Frame" + i + "/SpiritName")));
	}

	[Fact]
	public void TicketDrawsKeepToTheTicketsRaritiesAndExcludeTags()
	{
		Start(Save());
		MetaWorldScript meta = MetaWorldScript.instance;
		TicketScript tickets = meta.GetComponent<TicketScript>();
		UnityEngine.Random.InitState(5);
		// Forty draws of the common ticket with zone 9 give only one-star and two-star spirits.
		for (int i = 0; i < 40; i++) meta.Pick_Ticket(Array.FindIndex(tickets.Tickets, t => t.TicketID == "Ticket_Common"), 9);
		Assert.All(meta.collectedCards, c => Assert.Contains(Spirits.SpiritCardsList[c].Rarities, new[] { "Factor_Rarity_1star", "Factor_Rarity_2star" }));
		meta.collectedCards.Clear();
		// With Tag1 of card 7 cleared, the water pack still gives card 7.
		Spirits.SpiritCardsList[7].Tag1 = "";
		meta.Pick_Ticket(Array.FindIndex(tickets.Tickets, t => t.TicketID == "Ticket_Pack_Water"));
		Assert.Equal(new[] { 7 }, meta.collectedCards);
	}

	[Fact]
	public void TheDesignDataReadsTheSameUnderACommaDecimalLocale()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// fr-FR uses a comma as the decimal sign. The culture is restored in finally.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
		try
		{
			// A new empty folder, so the game reads its design data fresh. It is added to dirs for
			// Dispose.
			string dir = Path.Combine(Path.GetTempPath(), "gv-meta-" + Guid.NewGuid().ToString("N"));
			dirs.Add(dir);
			Game.Start("Meta1", dir);
			Game.Frames(0.3f);
			MetaWorldScript meta = MetaWorldScript.instance;
			// The values match what the data gives under an invariant culture: 1.2, 0.75 and 0.5,
			// 0.8, 1.
			Assert.Equal(1.2f, meta.sSkinsList.Skins[0].FireCasterAffinity);
			Assert.Equal(0.75f, meta.sSkinsList.Skins[0].GrassTargetAffinity);
			Assert.Equal(new[] { 0.5f, 0.8f, 1f }, UnityEngine.Object.FindObjectOfType<LevelsListScript>().level.Take(3).Select(l => l.OpponentHealthFactor));
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}
}
