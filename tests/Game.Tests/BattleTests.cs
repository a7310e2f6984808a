/*
 * Drives the Gym1 battle (and, in the first test, the Meta1 map) through Player.Game's text
 * commands such as click, wait, choose and show, then checks scene objects, config input and
 * output, and the printed console. The constructor points Console.Out at a StringWriter, so each
 * test can search what the game printed; Dispose points it back and deletes the test's data
 * folder. Fight seeds Unity's random generator, starts Gym1 on that folder, presses the attack
 * button and polls until a player unit may act. PlayTurn and PlayToTheEnd then play whole turns,
 * while the rule tests mostly call GridScript, GameWorldScript and UnitScript members directly on
 * the running battle.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The battle (scene Gym1) through the player: one test for each thing a user does in it, then the rules.
public class BattleTests : IDisposable
{
	/// <summary>
	/// The real console, kept so Dispose can put it back after the constructor replaced it.
	/// </summary>
	readonly TextWriter console = Console.Out;
	/// <summary>
	/// Holds every line written to Console during one test. Helpers note its length before a
	/// command and cut from there, so they see only that command's output.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	/// <summary>
	/// A new folder name under the temp path for each test instance. It is passed to Game.Start as
	/// the data folder, so one test's saves never reach another.
	/// </summary>
	readonly string data = Path.Combine(Path.GetTempPath(), "gv-battle-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// Redirected before any scene starts, so every line the game prints lands in output.
	/// </summary>
	public BattleTests() { Console.SetOut(output); }

	// The test's data folder is removed at its end.
	public void Dispose()
	{
		// Restored before the folder is deleted, so a throwing delete still leaves the console as
		// it was.
		Console.SetOut(console);
		// Removes the folder and everything in it, and only when it exists, so a test that wrote
		// nothing there does not throw.
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}

	/// <summary>
	/// Lines run in order through Game.Run. A "wait" line therefore lets game time pass before the
	/// next click.
	/// </summary>
	static void Run(params string[] lines) { foreach (string line in lines) Game.Run(line); }
	/// <summary>
	/// Looked up by tag on every access rather than cached, so the property follows whichever scene
	/// Game.Start loaded last.
	/// </summary>
	static GameWorldScript World { get { return GameObject.FindGameObjectWithTag("GameWorld").GetComponent<GameWorldScript>(); } }
	/// <summary>
	/// Indexes the world's instantiated units. The tests treat 0 to 2 as the player's camp, as
	/// Take(3) shows, and 3 to 5 as the enemy's, whose cells are matched to the config's enemy
	/// positions.
	/// </summary>
	static UnitScript U(int i) { return World.sInstanciatedUnit[i]; }
	static GridScript Grid { get { return GameObject.FindGameObjectWithTag("Grid").GetComponent<GridScript>(); } }
	static ConfigScript Config { get { return GameObject.FindGameObjectWithTag("Config").GetComponent<ConfigScript>(); } }
	/// <summary>
	/// The player's unit whose turn it is: active, not an enemy, move preview shown and not yet
	/// done. It is null between turns, which is what WaitPlayerTurn polls on.
	/// </summary>
	static UnitScript Playing { get { return World.sInstanciatedUnit.FirstOrDefault(u => u.isActive && !u.isEnemy && u.isMovePreviewDone && !u.isDone); } }
	/// <summary>
	/// The battle counts as over once an EndScript component sits on the GameWorld object.
	/// </summary>
	static bool Over { get { return World.GetComponent<EndScript>() != null; } }

	// A direct start of Gym1, the fight started, up to the first player unit's turn.
	void Fight(int seed = 1)
	{
		// Seeded before the scene starts, so a given seed gives the same random draws on every
		// run.
		UnityEngine.Random.InitState(seed);
		Game.Start("Gym1", data);
		// One second lets the start screen settle before AtkButtonR begins the fight.
		Run("wait 1", "click AtkButtonR");
		WaitPlayerTurn();
	}

	static void WaitPlayerTurn()
	{
		// Polls in half-second steps, at most 60 of them (30 seconds of game time), and stops
		// early once a player unit may act or the battle is over. After the limit it simply
		// returns, and the caller's assertions decide.
		for (int i = 0; i < 60 && !Over && Playing == null; i++) Game.Frames(0.5f);
	}

	// The player's turn as a user plays it: an enemy in sight with the confirm that comes, else the support spirit.
	static void PlayTurn()
	{
		// Taken before any click, since the clicks below can change what Playing returns.
		UnitScript me = Playing;
		// Tries the living enemies in list order. The first enemy whose click brings up a melee or
		// ranged confirm button gets that button clicked, and the turn ends there.
		foreach (UnitScript enemy in World.sInstanciatedUnit.Where(u => u.isEnemy && !u.isDead))
		{
			Run("click " + enemy.name);
			// Melee is looked for before ranged, so a target in reach of both gets the melee
			// confirm.
			foreach (string confirm in new[] { "ConfirmButtonMelee", "ConfirmButtonRange" })
				if (GameObject.Find(confirm) != null) { Run("click " + confirm); return; }
		}
		// Reached only when no enemy click showed a confirm. Clicking the unit itself and the
		// support confirm casts its support spirit instead.
		Run("click " + me.name, "click ConfirmButtonSupport");
	}

	static void PlayToTheEnd()
	{
		// Plays at most 40 player turns. After each turn one second passes, and then the enemy
		// turns are waited out, until EndScript appears.
		for (int turn = 0; turn < 40 && !Over; turn++) { PlayTurn(); Game.Frames(1); WaitPlayerTurn(); }
		// Four more seconds pass, so the end screen is up before the caller checks it.
		Game.Frames(4);
	}

	// The digits that the damage number of the last hit shows.
	static string Digits()
	{
		// The damage indicator is a clone under UIRoot with four digit slots, Char1 to Char4.
		Transform number = GameObject.Find("UIRoot/DamageIndicator(Clone)").transform;
		// Reads the slots in order and skips inactive ones, then joins the texture names of their
		// RawImages. A hit of 105 leaves three slots active, and their textures spell "105", as
		// the damage-number test asserts.
		return string.Concat(new[] { 1, 2, 3, 4 }.Select(i => number.Find("Char" + i)).Where(c => c.gameObject.activeSelf).Select(c => c.GetComponent<RawImage>().texture.name));
	}

	/// <summary>
	/// The first PlayerInfo record, looked up again on each read, so it follows a scene change.
	/// </summary>
	static PlayerInfo Info { get { return GameObject.FindGameObjectWithTag("PlayerInfo").GetComponent<PlayerInfoListScript>().playerinfo[0]; } }

	// ---- what a user does ----

	// One game as a user plays it: the start, the tutorial won, a match from a map zone, a retreat, then a second match from the zone.
	[Fact]
	public void TheTutorialAMapMatchAndARetreat()
	{
		// Starts from an empty data folder, so the game begins at its touch-to-start screen and
		// the tutorial mission.
		Game.Start("Meta1", data);
		Run("wait 3");
		Assert.Contains("Touch to start", Show("StartScreen"));
		Run("click Canvas/StartScreen", "wait 5");
		Assert.Contains("MissionDialog", Show("UI/MissionDialog"));
		while (GameObject.Find("UI/MissionDialog") != null) Run("click UI/MissionDialog/Collect", "wait 1");
		// The mission dialog is collected until it closes, however many pages it has. The tutorial
		// fight then has AtkButtonR at this anchored position and unit 5 inactive.
		Assert.Equal(new Vector2(-85, 141), GameObject.Find("AtkButtonR").GetComponent<RectTransform>().anchoredPosition);
		Assert.False(U(5).gameObject.activeSelf);
		Assert.Equal(Config.ingameinput.playerplayableunits[0].maxhitpoints, U(0).maxhitpoints);
		Run("click AtkButtonR");
		WaitPlayerTurn();
		// One-shot kill from the debug menu lets PlayToTheEnd win the tutorial in few turns.
		Run("click UI/HUD_DuringGame/DebugButton", "choose UI/Debug_Menu/1ShotKillDD 1", "click UI/Debug_Menu/Close");
		PlayToTheEnd();
		Assert.True(Config.ingameoutput.PlayerWin);
		Run("click UI/YouWinR/ContentGroup/ContinueButton", "wait 2", "click UI/MissionDialog/Collect", "wait 4");
		Assert.Equal("Meta1", Application.loadedLevelName);
		Assert.Contains("MatchComplete(Level_Tutorial", output.ToString());
		// After the tutorial match the record shows 100 soft cash and 10 crowns.
		Assert.Equal(100, Info.SoftCash);
		Assert.Equal(10, Info.Crowns);
		// Clicks through the reward, level-up and mission dialogs in the order the map shows them
		// after the tutorial.
		Run("click MissionDialog_Center/Collect", "wait 3", "click CollectButton", "wait 5", "click LevelUpR/OkButton", "wait 2");
		Run("click Mission0", "wait 2", "click MissionDialog_Center/Collect", "wait 2", "click MissionDialog_Center/Collect", "wait 2", "click Mission_Center/Cancel", "wait 2");

		// Zone1's level opportunity opens the fight window, and GoToInGame loads Gym1 with that
		// zone's opponent.
		Run("click Zone1/LevelOpportunity", "wait 1", "click GoToInGame", "wait 3");
		Assert.Equal("Gym1", Application.loadedLevelName);
		Assert.Equal("Level_Forest_Ambush", Config.ingameinput.OpponentName);
		Assert.NotNull(GameObject.Find("Terrain1(Clone)"));
		// The config's enemy positions match the cells of units 3, 4 and 5, in that order.
		Assert.Equal(Config.ingameinput.enemyplayableunits.Select(u => u.position), new[] { U(3).CurrentGridID, U(4).CurrentGridID, U(5).CurrentGridID });
		Assert.Equal(Config.ingameinput.enemyplayableunits[0].maxhitpoints, U(3).hitpoints);
		Assert.NotNull(GameObject.Find("Unit3(Clone)/" + Config.ingameinput.enemyplayableunits[0].playermodel));
		Assert.Equal(Config.ingameinput.playerplayableunits[0].playablemelee.index, U(0).UnitAbilities.Spirit[0]);
		Assert.Equal(Config.ingameinput.OpponentLevel.ToString(), GameObject.Find("UI/HUD_TopPreview/Level").GetComponent<Text>().text);

		// Experience is read before the match, so the retreat can be shown to add none.
		int xp = Info.Experience;
		// The first retreat is cancelled; its menu must close and the fight must go on.
		Run("click AtkButtonR", "click UI/HUD_DuringGame/RetreatButton", "click UI/Retreat_Menu/Cancel", "wait 1");
		Assert.Null(GameObject.Find("UI/Retreat_Menu"));
		WaitPlayerTurn();
		// On the next player turn a support cast is made, and then the retreat is confirmed.
		Run("click " + Playing.name, "click ConfirmButtonSupport", "click UI/HUD_DuringGame/RetreatButton", "click UI/Retreat_Menu/Ok");
		// Marks where the output after the retreat begins.
		int end = output.ToString().Length;
		Run("wait 10");
		// For ten seconds after the retreat no unit moves, casts or takes damage.
		Assert.DoesNotMatch("Unit [0-9] (moves|casts|takes)", output.ToString().Substring(end));
		Assert.NotNull(GameObject.Find("UI/YouRetreatR"));
		Assert.False(Config.ingameoutput.PlayerWin);
		// A retreat leaves OpponentZone at -1000, as a loss does in
		// TheEnemyCampWinsWhenThePlayersUnitsAreDead.
		Assert.Equal(-1000, Config.ingameoutput.OpponentZone);
		Run("click UI/YouRetreatR/ContentGroup/ContinueButton", "wait 4");
		Assert.Equal("Meta1", Application.loadedLevelName);
		Assert.Equal(xp, Info.Experience);

		// A second match from the same zone must load Gym1 again, and no exception may have been
		// printed in the whole run.
		Run("click Zone1/LevelOpportunity", "wait 1", "click GoToInGame", "wait 3");
		Assert.Equal("Gym1", Application.loadedLevelName);
		Assert.DoesNotContain("Exception", output.ToString());
	}

	string Show(string path)
	{
		// Output length before the command, so only what "show" printed is returned.
		int from = output.ToString().Length;
		Run("show " + path);
		return output.ToString().Substring(from);
	}

	[Fact]
	public void HoldingAnOpponentCardShowsItsStatsCard()
	{
		Game.Start("Gym1", data);
		Game.Frames(1);
		// The first opponent card of the start screen.
		GameObject card = GameObject.Find("StartCards/card_01/card");
		// Presses the mouse at the card's screen position and holds it down.
		Input.SetMouse(true, Camera.main.WorldToScreenPoint(card.transform.position));
		// Waits in 0.03-second steps, at most 30, until the stats card appears under the card's
		// holder.
		for (int i = 0; i < 30 && GameObject.Find("StartCards/card_01/statcardholder/statcardR") == null; i++) Game.Frames(0.03f);
		// The shared material is kept, so its alpha can be read as the card fades in: under half
		// just after it appears, over half 0.5 seconds later.
		Material fade = GameObject.Find("StartCards/card_01/statcardholder/statcardR").GetComponent<MeshRenderer>().sharedMaterial;
		Assert.True(fade.color.a < 0.5f);
		Game.Frames(0.5f);
		Assert.True(fade.color.a > 0.5f);
		GameObject stats = GameObject.Find("StartCards/card_01/statcardholder/statcardR");
		Assert.NotEqual("", stats.transform.Find("SpiritName").GetComponent<TextMesh>().text);
		// Releasing the mouse removes the stats card within 0.2 seconds.
		Input.SetMouse(false, Vector3.zero);
		Game.Frames(0.2f);
		Assert.Null(GameObject.Find("StartCards/card_01/statcardholder/statcardR"));
	}

	[Fact]
	public void AttackStartsTheTurnsAndTheEnemyMovesAndCasts()
	{
		Fight();
		Assert.NotNull(Playing);
		// Once the fight has started, the attack button is either gone or no longer interactable.
		Assert.False(GameObject.Find("AtkButtonR") != null && GameObject.Find("AtkButtonR").GetComponent<Button>().interactable);
		// Sum of hit points plus shield points of the player's three units before the enemy plays.
		float before = Enumerable.Range(0, 3).Sum(i => U(i).hitpoints + U(i).extrahitpoints);
		PlayTurn();
		WaitPlayerTurn();
		Assert.Contains("Enemy unit", output.ToString());
		// After the enemy turn that sum is lower, unless the enemy boosted instead, which prints
		// "boosted".
		Assert.True(Enumerable.Range(0, 3).Sum(i => U(i).hitpoints + U(i).extrahitpoints) < before || output.ToString().Contains("boosted"));
	}

	[Fact]
	public void ThePlayerMovesPicksASpiritTargetsAndCasts()
	{
		Fight();
		UnitScript me = Playing;
		// A reachable cell other than the unit's own that no unit stands on.
		int cell = Grid.MovePreviewPoints.First(c => c != me.CurrentGridID && !Grid.GridData[c].UnitOnSquare);
		Run("click Grid/Tile" + cell, "wait 1");
		Assert.Equal(cell, me.CurrentGridID);
		// The unit's x position matches the cell's position to two decimal places.
		Assert.Equal(Grid.GetPosFromSquareUnit(cell).x, me.transform.position.x, 2);
		// The second start card picks the unit's second spirit, Spirit[1].
		Run("click StartCards/card_02/card");
		Assert.True(me.AbilityEnable);
		Assert.Equal(me.UnitAbilities.Spirit[1], me.CurrentAbilityIndex);
		// The first enemy whose cell lies in the spirit's valid shape.
		UnitScript target = World.sInstanciatedUnit.First(u => u.isEnemy && Grid.CheckIfvalidShape(u.CurrentGridID));
		Run("click " + target.name);
		Assert.True(target.anticipateddamage > 0);
		// The bar's path repeats the target's play position in the holder, background and bar
		// names.
		RectTransform bar = GameObject.Find("UI/UIRoot/HB" + World.ReturnPlayPosition(target.UnitID) + "Holder/HealthBarBG" + World.ReturnPlayPosition(target.UnitID) + "/HealthBar" + World.ReturnPlayPosition(target.UnitID)).GetComponent<RectTransform>();
		float width = bar.sizeDelta.x;
		Run("click ConfirmButtonRange", "wait 0.5");
		// Half a second after the cast, the damage number shows the hit points the target lost,
		// maxhitpoints minus hitpoints cut to an int.
		Assert.Equal(((int)(target.maxhitpoints - target.hitpoints)).ToString(), Digits());
		Run("wait 1.5");
		Assert.True(target.hitpoints < target.maxhitpoints);
		// After 1.5 more seconds the health bar is narrower than before.
		Assert.True(bar.sizeDelta.x < width);
		Assert.Contains("Enemy unit", output.ToString());
	}

	[Fact]
	public void ACampsDeathEndsTheMatchWithTheResultAndTheOutput()
	{
		Fight();
		// Enemies at 1 hit point die from any hit, so the player's camp wins.
		foreach (int i in new[] { 3, 4, 5 }) U(i).hitpoints = 1;
		PlayToTheEnd();
		Assert.NotNull(GameObject.Find("UI/YouWinR"));
		Assert.True(Config.ingameoutput.PlayerWin);
		// Suns counts the player's units still alive.
		Assert.Equal(World.sInstanciatedUnit.Take(3).Count(u => !u.isDead), Config.ingameoutput.Suns);
		// playerdamage[0] is the hit points unit 0 lost during the match.
		Assert.Equal(U(0).maxhitpoints - U(0).hitpoints, Config.ingameoutput.playerunitsdamage.playerdamage[0]);
		Assert.Equal("100", GameObject.Find("UI/YouWinR/ContentGroup/softCash/Value").GetComponent<Text>().text);
	}

	[Fact]
	public void TheDebugMenuSetsInvincibilityOneShotKillAndLanguage()
	{
		Fight();
		// Invincibility drops the enemy's melee power to 1, and one-shot kill raises the player's
		// second power to 10000.
		Run("click UI/HUD_DuringGame/DebugButton", "choose UI/Debug_Menu/InvincibilityDD 1", "choose UI/Debug_Menu/1ShotKillDD 1");
		Assert.Equal(1, U(3).UnitAbilities.Power[0]);
		Assert.Equal(10000, U(0).UnitAbilities.Power[1]);
		// Switching invincibility off puts back the power of enemy 0's melee spirit from the
		// config.
		Run("choose UI/Debug_Menu/InvincibilityDD 0");
		Assert.Equal(Config.ingameinput.enemyplayableunits[0].playablemelee.power, U(3).UnitAbilities.Power[0]);
		Run("choose UI/Debug_Menu/LanguageDD 2", "click UI/Debug_Menu/Close");
		Assert.Null(GameObject.Find("UI/Debug_Menu"));
	}

	[Fact]
	public void TheCameraZoomsTowardsACastAndBack()
	{
		Fight();
		// A support cast zooms the camera in: 0.3 seconds later the orthographic size is below 2,
		// and a second after that it is back at 2.
		Run("click " + Playing.name, "click ConfirmButtonSupport", "wait 0.3");
		Assert.True(Camera.main.orthographicSize < 2);
		Run("wait 1");
		Assert.Equal(2, Camera.main.orthographicSize);
	}

	// ---- rules ----

	[Fact]
	public void ReachableCellsArePathsOfTheUnitsMovementAroundUnitsAndObstacles()
	{
		Fight();
		// The old preview is cleared before a new one is made from cell 101.
		Grid.FlushMovePreview();
		Grid.GenerateMovePreview(2, 101);
		// Cell 103 must be reachable from 101, while 119 and 104 must not be, in Gym1's layout. No
		// previewed cell other than the start may hold a unit.
		Assert.Contains(103, Grid.MovePreviewPoints);
		Assert.DoesNotContain(119, Grid.MovePreviewPoints);
		Assert.DoesNotContain(104, Grid.MovePreviewPoints);
		Assert.All(Grid.MovePreviewPoints, c => Assert.False(Grid.GridData[c].UnitOnSquare && c != 101));
		// Cleared first because FindPath adds its cells to Int_Points. The path from 101 to 133
		// lists 117 and 133, without the start cell.
		Grid.Int_Points.Clear();
		Grid.FindPath(2, 101, 133);
		Assert.Equal(new[] { 117, 133 }, Grid.Int_Points);
	}

	[Fact]
	public void DamageFollowsTheTargetAffinityAndTheShieldTakesItFirst()
	{
		Fight();
		UnitScript target = U(3);
		// With 1 as the first argument, TestElements gives the target's affinity for fire, which
		// must equal the config's firetargetaffinity.
		float power = 40, affinity = World.TestElements(1, ElementalState.FireNormal, target.UnitPrimaryElement, 3);
		Assert.Equal(Config.ingameinput.enemyplayableunits[0].firetargetaffinity, affinity);
		// 10 shield points absorb the start of the hit.
		target.extrahitpoints = 10;
		float hp = target.hitpoints;
		World.DamageUnit(target.CurrentGridID, power, ElementalState.FireNormal, 0, 0, true);
		Assert.Equal(0, target.extrahitpoints);
		// The shield is used up and the rest comes off hit points. With affinity 1.5, the hit is
		// 40 × 1.5 = 60; the shield takes 10, so hit points fall by 50.
		Assert.Equal(hp - (power * affinity - 10), target.hitpoints, 3);
	}

	[Fact]
	public void BoostsRaiseAttackAndShieldWithoutStacking()
	{
		Fight();
		AbilityScript abilities = GameObject.FindGameObjectWithTag("AbilityManager").GetComponent<AbilityScript>();
		// The first ability of each boost type in the ability list.
		int attack = Array.FindIndex(abilities.AbilityList, a => a.EffectType.Type == EffectList.BoostAtk);
		int shield = Array.FindIndex(abilities.AbilityList, a => a.EffectType.Type == EffectList.BoostDef);
		// Two attack boosts of 12 and then 8 leave ExtraAttack at 12, so the second neither adds
		// nor replaces. A shield boost of 20 gives 20 shield points and a Shield effect.
		World.BoostUnit(U(0).CurrentGridID, 12, attack);
		World.BoostUnit(U(0).CurrentGridID, 8, attack);
		World.BoostUnit(U(0).CurrentGridID, 20, shield);
		Assert.Equal(12, U(0).ExtraAttack);
		Assert.Equal(20, U(0).extrahitpoints);
		Assert.Contains(U(0).effectslist, e => e.type == EffectType.Shield);
	}

	[Fact]
	public void EffectsOverTimeHitOnTheirCampsTurnsAndShieldsWearOff()
	{
		Fight();
		AbilityScript abilities = GameObject.FindGameObjectWithTag("AbilityManager").GetComponent<AbilityScript>();
		// A damage-only ability lasting three turns.
		int dot = Array.FindIndex(abilities.AbilityList, a => a.EffectType.Type == EffectList.DamageOnly && a.EffectType.OverTime == Duration.Factor_Duration_Turns3);
		UnitScript target = U(3);
		float hp = target.hitpoints;
		// The hit deals the first tick at once and leaves the effect with 2 turns.
		World.DamageUnit(target.CurrentGridID, 30, ElementalState.WaterNormal, 0, dot, true);
		float tick = (hp - target.hitpoints);
		Assert.Equal(2, target.effectslist.Single().numberOfTurns);
		// A call with false leaves hit points alone; each call with true deals one tick. With a
		// tick of 10: hp - 10 after the hit, still hp - 10 after the false call, hp - 30 after the
		// two true calls, and the effect is then gone.
		target.ApplyEffectOverTime(false);
		Assert.Equal(hp - tick, target.hitpoints, 3);
		target.ApplyEffectOverTime(true);
		target.ApplyEffectOverTime(true);
		Assert.Equal(hp - 3 * tick, target.hitpoints, 3);
		Assert.Empty(target.effectslist);
		// A one-turn shield of 5 is used up after a single call, here with false, and its shield
		// points drop to 0.
		target.effectslist.Add(new EffectOverTime { type = EffectType.Shield, impactOverTime = 5, numberOfTurns = 1 });
		target.extrahitpoints = 5;
		target.ApplyEffectOverTime(false);
		Assert.Equal(0, target.extrahitpoints);
	}

	[Fact]
	public void DamageNumbersShowTheDamagesDigitsWithoutLeadingZeros()
	{
		Fight();
		// 7 and 105 cover one-digit and three-digit numbers. The 1.5 seconds let the first number
		// go before the second hit.
		foreach (int damage in new[] { 7, 105 })
		{
			U(3).Hit(damage, ElementalState.FireNormal);
			Game.Frames(0.1f);
			Assert.Equal(damage.ToString(), Digits());
			Game.Frames(1.5f);
		}
	}

	[Fact]
	public void TheAIGoesForTheKill()
	{
		Fight();
		UnitScript ai = U(3);
		// The first decision fills Grid.AttackOptionsList with the enemy's options.
		ai.AIDecisionIntro();
		// An available option not aimed at the cell it is cast from, which hurts at least one of
		// the player's units 0 to 2.
		AttackOption hit = Grid.AttackOptionsList.First(o => o.Available && o.TargetGridID != o.FromGridID && o.ImpactOnUnit.Take(3).Any(d => d > 0));
		UnitScript weak = World.sInstanciatedUnit.Take(3).First(u => hit.ImpactOnUnit[u.UnitID] > 0);
		// That unit is left at 1 hit point, so the second decision must aim at its cell.
		weak.hitpoints = 1;
		ai.AIDecisionIntro();
		Assert.Equal(weak.CurrentGridID, ai.PositionToTarget);
	}

	[Fact]
	public void TheEnemyCampWinsWhenThePlayersUnitsAreDead()
	{
		Fight();
		// Each player unit is hit for its hit points plus shield, so all three die at once. Three
		// seconds later YouLost is up.
		foreach (int i in new[] { 0, 1, 2 }) U(i).Hit(U(i).hitpoints + U(i).extrahitpoints, ElementalState.FireNormal);
		Game.Frames(3);
		Assert.NotNull(GameObject.Find("UI/YouLost"));
		Assert.False(Config.ingameoutput.PlayerWin);
		Assert.Equal(-1000, Config.ingameoutput.OpponentZone);
	}

	// ---- grid and pathfinder ----

	// A grid of 5 columns and 3 rows (cell = row * width + column), built as the scene builds the battle's grid, far above it.
	[Fact]
	public void ANonSquareGridsPreviewsAndPathsKeepToItsRowsAndColumns()
	{
		Game.Start("Gym1", data);
		Game.Frames(1);
		// Kept inactive while components and tiles are added, so the grid's start-up code only
		// runs once width, height, pathfinder, preview child and all 15 tiles exist.
		GameObject go = new GameObject("Grid5x3");
		go.SetActive(false);
		GridScript grid = go.AddComponent<GridScript>();
		grid.GRID_WIDTH = 5;
		grid.GRID_HEIGHT = 3;
		go.AddComponent<PathFinderScript>();
		new GameObject("AOEPreview").AddComponent<MediumRangeOutlineScript>().transform.SetParent(go.transform);
		for (int id = 0; id < 15; id++)
		{
			GameObject tile = new GameObject("Tile" + id);
			tile.tag = "UnitTile";
			tile.transform.SetParent(go.transform);
			// Column on x and row on z, at a height of 50. Tile 9, for example, sits at (4, 50,
			// 1).
			tile.transform.position = new Vector3(id % 5, 50, id / 5);
			tile.AddComponent<GridDisplayScript>().GridID = id;
		}
		go.SetActive(true);
		Game.Frames(0.1f);
		// From 9 (column 4, row 1) one step reaches 4 above, 14 below and 8 to the left. Cell 10
		// is column 0 of row 2, so it is not reached across the row's end.
		grid.GenerateMovePreview(1, 9);
		Assert.Equal(new[] { 4, 8, 9, 14 }, grid.MovePreviewPoints.OrderBy(c => c));
		// With 4 the path runs along row 1 through 8, 7 and 6 to 5. With 1 the start is four steps
		// away, so Int_Points stays empty.
		grid.FindPath(4, 9, 5);
		Assert.Equal(new[] { 8, 7, 6, 5 }, grid.Int_Points);
		grid.Int_Points.Clear();
		grid.FindPath(1, 9, 5);
		Assert.Empty(grid.Int_Points);
		grid.GenerateMediumRangePreview(1, 9);
		Assert.Equal(new[] { 4, 8, 9, 14 }, grid.MediumRangePreviewPoints.OrderBy(c => c));
		// Shape 0 from cell 9 covers all 15 cells.
		grid.GenerateShapePreview(0, 9, true);
		Assert.Equal(Enumerable.Range(0, 15), grid.ShapePreviewPoints.OrderBy(c => c));
	}

	// Unit 0 moves next to unit 1: the enemy's area spirit aimed at either of them reaches both.
	[Fact]
	public void TheAIsForecastOfAnAreaSpiritGivesEachTargetItsOwnAffinity()
	{
		Fight();
		Assert.Equal(U(0), Playing);
		// Clicking Tile100 moves unit 0 there.
		Run("click Grid/Tile100", "wait 1");
		AbilityScript abilities = GameObject.FindGameObjectWithTag("AbilityManager").GetComponent<AbilityScript>();
		UnitScript caster = U(5);
		Ability spirit = abilities.AbilityList[caster.UnitAbilities.Spirit[1]];
		// Cleared so only the options from unit 5's cell are counted.
		Grid.AttackOptionsList.Clear();
		Grid.FillAttackOptionsFromPosition(5, caster.CurrentGridID);
		// Options farther than one cell that hurt more than one unit. There must be exactly two,
		// one aimed at each unit of the pair.
		AttackOption[] areas = Grid.AttackOptionsList.Where(o => o.Available && o.distance > 1 && o.ImpactOnUnit.Count(d => d != 0) > 1).ToArray();
		Assert.Equal(2, areas.Length);
		// Caster side: Power[1] times the caster's own affinity (TestElements with 0), plus
		// ExtraAttack. Each unit hit must get that times its own target affinity (TestElements
		// with 1), to three decimals.
		float power = caster.UnitAbilities.Power[1] * World.TestElements(0, spirit.EffectType.ES, caster.UnitPrimaryElement, 5) + caster.ExtraAttack;
		foreach (AttackOption area in areas)
			for (int i = 0; i < 6; i++)
				if (area.ImpactOnUnit[i] != 0) Assert.Equal(power * World.TestElements(1, spirit.EffectType.ES, U(i).UnitPrimaryElement, i), area.ImpactOnUnit[i], 3);
	}

	// The active unit's circle moved before there is one; an area preview flushed while it still fades in.
	[Fact]
	public void TheCircleAndTheAreaPreviewCopeWithNoCircleAndAnEarlyFlush()
	{
		Game.Start("Gym1", data);
		Game.Frames(1);
		// Called before the fight starts, while there is no active unit circle yet.
		Grid.MoveActiveUnitCircleExact(Vector3.zero, true, true);
		Run("wait 1", "click AtkButtonR");
		WaitPlayerTurn();
		int ability = U(0).UnitAbilities.Spirit[1], cell = U(3).CurrentGridID;
		SpiritsAssetsAndTimings assets = GameObject.FindGameObjectWithTag("AbilityManager").GetComponent<AbilityScript>().AbilityList[ability].AssetsAndTimings;
		// The spirit's assets are given an area preview, so GenerateAOEPreview creates one at the
		// enemy's cell.
		assets.AOEEnable = true;
		assets.AOEPreview = Kit.Prefab("AOEPreviewArt");
		assets.AOELocalScale = Vector3.one;
		Grid.GenerateAOEPreview(ability, cell);
		Game.Frames(0.1f);
		GameObject preview = Grid.InstanceAOEPreview[cell];
		Assert.True(preview != null);
		// Flushed with no duration while it still fades in. After half a second the preview object
		// is destroyed, which Unity's == null check reports.
		Grid.FlushAOEPreview(0f);
		Game.Frames(0.5f);
		Assert.True(preview == null);
	}
}
