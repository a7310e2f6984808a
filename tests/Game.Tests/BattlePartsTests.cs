using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

// The battle's parts built as the scenes would build them: the arrow, the health bars and the result window's music.
public class BattlePartsTests : IDisposable
{
	readonly string data = Path.Combine(Path.GetTempPath(), "gv-parts-" + Guid.NewGuid().ToString("N"));

	// The data folder of the scenes started is removed at the test's end.
	public void Dispose() { if (Directory.Exists(data)) Directory.Delete(data, true); }

	// A fresh engine with the health bar prefabs that HealthBarScript loads from GUI/.
	static void HealthBarPrefabs()
	{
		Engine.Reset();
		foreach (string name in new[] { "HealthBarBGPrefab", "HealthBarPrefab", "EHealthBarPrefab", "PreviewDamagePrefab", "BoostBarPrefab", "NextDialPrefab", "PreviewBoostPrefab" })
		{
			GameObject prefab = Kit.Prefab(name);
			prefab.AddComponent<MeshRenderer>();
			Resources.Register("GUI/" + name, prefab);
		}
	}

	static HealthBarScript HealthBar(bool horizontal, float width, float height)
	{
		HealthBarScript bar = new GameObject("Unit").AddComponent<HealthBarScript>();
		bar.direction = horizontal;
		bar.width = width;
		bar.height = height;
		bar.maxhealthvalue = bar.targethealthvalue = 100;
		bar.Init();
		return bar;
	}

	static Transform Clone(string prefab) { return GameObject.Find(prefab + "(Clone)").transform; }

	[Fact]
	public void ArrowDrawsItsLineWithTwoOrThreeControlPoints()
	{
		Engine.Reset();
		foreach (int n in new[] { 2, 3 })
		{
			ArrowScript arrow = new GameObject("Arrow" + n).AddComponent<ArrowScript>();
			arrow.controlPoints = Enumerable.Range(0, n).Select(i => new GameObject("Point" + i)).ToArray();
			Game.Frames(0.1f);
			LineRenderer line = arrow.GetComponent<LineRenderer>();
			Assert.Equal(arrow.numberOfPoints * (n - 1), line.positionCount);
			Assert.Equal(arrow.width, line.startWidth);
		}
	}

	[Fact]
	public void HealthBarsFillTheirBackgroundAndTheBoostBarFollowsTheUnit()
	{
		foreach (bool horizontal in new[] { false, true })
		{
			HealthBarPrefabs();
			HealthBarScript bar = HealthBar(horizontal, horizontal ? 2 : 0.5f, horizontal ? 0.5f : 2);
			bar.Execute();
			Assert.Equal(Clone("HealthBarBGPrefab").localScale.x, Clone("HealthBarPrefab").localScale.x, 3);
			bar.anticipatedhealthimpact = -50;
			bar.Execute();
			Assert.Equal(-1, Clone("PreviewDamagePrefab").localScale.x, 3);
		}

		HealthBarPrefabs();
		HealthBarScript unit = HealthBar(true, 1, 1);
		unit.targetboostvalue = 50;
		unit.Execute();
		Vector3 from = Clone("BoostBarPrefab").position;
		unit.transform.position = new Vector3(5, 0, 0);
		unit.Execute();
		Assert.Equal(from.x + 5, Clone("BoostBarPrefab").position.x, 3);
		Assert.Equal(Clone("HealthBarPrefab").position.x - 0.25f, Clone("BoostBarPrefab").position.x, 3);
	}

	[Fact]
	public void TheResultWindowWithoutCrownsBringsBackTheAmbientMusic()
	{
		Game.Start("Gym1", data);
		Game.Frames(1);
		GameWorldScript world = GameObject.FindGameObjectWithTag("GameWorld").GetComponent<GameWorldScript>();
		world.YouWin.SetActive(true);
		world.youWinVictoryWindowPopup.InitPopup(3, 0, 100, 10);
		world.youWinVictoryWindowPopup.ShowCrowns(false, 0);
		world.youWinVictoryWindowPopup.Animate();
		Game.Frames(5);
		AudioSource voice = GameObject.FindGameObjectWithTag("Init").GetComponents<AudioSource>()[0];
		Assert.Equal("Audio/InGame_Ambience", voice.clip?.name);
		Assert.True(voice.isPlaying);
		Assert.True(voice.loop);
	}
}
