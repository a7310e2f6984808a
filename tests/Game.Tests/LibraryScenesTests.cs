/*
 * Runs the library's test scenes through Player.Game on a temp data folder per test, then checks
 * transforms, UI colours and the printed output. Play swaps Console.Out for a StringWriter only
 * while its commands run and returns what they printed. A null scene runs the commands in the
 * scene already loaded, which lets a test work on objects between two Play calls.
 */
using System;
using System.IO;
using Blaze;
using GalviVia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The test scenes of the scripts (animations, popups, splash screen, gizmo drawers, skills demo), run through the player's commands.
public class LibraryScenesTests : IDisposable
{
	/// <summary>
	/// A new folder name for each test instance, used as the data folder by every Play that starts
	/// a scene.
	/// </summary>
	readonly string data = Path.Combine(Path.GetTempPath(), "gv-scenes-" + Guid.NewGuid().ToString("N"));

	// The test's data folder is removed at its end.
	public void Dispose()
	{
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}

	// Starts the scene, runs the commands and returns what they printed.
	string Play(string scene, params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// The console is replaced only for these commands and is restored in finally, even when a
		// command throws.
		Console.SetOut(output);
		try
		{
			// A null scene skips the start, so the commands act on the scene already running.
			if (scene != null) Player.Game.Start(scene, data);
			foreach (string c in commands) Player.Game.Run(c);
		}
		finally { Console.SetOut(console); }
		return output.ToString();
	}

	static Transform Find(string path) { return GameObject.Find(path).transform; }

	[Fact]
	public void TestAnimatableButtonsPopOutMoveAndCountWithTheDefaultCurves()
	{
		// After 0.6 seconds all three animations have run: the box popped out to zero scale and
		// zero alpha, moved to (-300, -50, 0), and the number counted into the 400 to 800 range.
		Play("TestAnimatable", "click Pop", "click Move", "click NumberIncrement", "wait 0.6");
		Assert.Equal(Vector3.zero, Find("Box").localScale);
		Assert.Equal(0f, Find("Box").GetComponent<Image>().color.a);
		Assert.Equal(new Vector3(-300, -50, 0), Find("Box").localPosition);
		Assert.InRange(int.Parse(Find("Number").GetComponent<Text>().text), 400, 800);
	}

	[Fact]
	public void ErrorPopupGoesBeforeTheGenericOneWhichComesBackAfterIt()
	{
		string output = Play("TestPopups", "click Generic", "click Error", "show Popups", "click GenericPopup(Clone)/Button1",
			"show Popups", "click GenericPopup(Clone)/Button2", "click Custom2", "show Popups", "click MyCustomPopup2/Close", "show Popups");
		// Splitting on the echoed "> show Popups" puts the text before the first show at index 0,
		// and each show's printout at indexes 1 to 4.
		string[] shows = output.Split(new[] { "> show Popups" }, StringSplitOptions.None);
		// The error popup shows first, without a second button. Once it is dismissed, the generic
		// popup comes back, and its Button2 cancels it.
		Assert.Contains("\"MEGA ERREUR DE LA MORT\"", shows[1]);
		Assert.Contains("Icon: sprite Goat", shows[1]);
		Assert.DoesNotContain("Button2", shows[1]);
		Assert.Contains("\"Generic Popup\"", shows[2]);
		Assert.Contains("Icon: sprite Rabbit", shows[2]);
		Assert.Contains("Generic Popup Cancelled", shows[2]);
		Assert.Contains("NumberLabel: \"567\"", shows[3]);
		Assert.Contains("MyCustomPopup2 was dismissed", shows[3]);
		// After the custom popup is closed, only the Popups root is left.
		Assert.Equal("Popups", shows[4].Trim());
	}

	[Fact]
	public void SplashScreenTouchFadesToBlackAndTheManagerFadesBack()
	{
		Play("Splash");
		// The screen is shown and kept before the touch, so its WaitForUser can be checked
		// afterwards.
		SplashScreen screen = ScreenManager.Instance.ShowScreen<SplashScreen>();
		Play(null, "click SplashScreen", "wait 0.6");
		Image shade = ScreenManager.Instance.TransitionShade;
		Assert.True(shade.enabled);
		Assert.Equal(1f, shade.color.a);
		// The touch ended the screen's wait for the user.
		Assert.False(screen.WaitForUser.MoveNext());
		bool back = false;
		// Fading back runs the callback and leaves the shade fully clear and disabled after 0.6
		// seconds.
		ScreenManager.Instance.FadeToLight(() => back = true);
		Player.Game.Frames(0.6f);
		Assert.True(back);
		Assert.Equal(0f, shade.color.a);
		Assert.False(shade.enabled);
	}

	[Fact]
	public void GizmoDrawersEachDrawTheirShape()
	{
		string output = Play("GizmoDrawers", "gizmos");
		// Each expected Gizmos call is matched as text inside the printed output. Most of them are
		// only prefixes.
		foreach (string call in new[] { "DrawCube((0.0, 0.0, 0.0), (1.0, 2.0, 1.0)) color RGBA(1.000, 0.000, 0.000, 1.000) matrix TRS(1.0, 0.0, 0.0)",
			"DrawWireCube(", "DrawSphere((0.0, 1.0, 0.0), 0.2)", "DrawWireSphere(", "DrawLine(", "DrawRay(", "DrawFrustum((0.0, 0.0, 0.0), 60, 10, 0.3, 1.77", "DrawIcon((8.0, 1.0, 0.0), SpawnPoint, False)" })
			Assert.Contains("Gizmos." + call, output);
	}

	[Fact]
	public void SkillsDemoClicksRunTheSkillsInTurn()
	{
		string output = Play("InitScript", "wait 0.1", "show PlayerTurnText", "click Board", "wait 5", "show", "click Board", "show PlayerTurnText");
		Assert.Contains("PlayerTurnText: \"RED PLAYER 1 TURN\"", output);
		Assert.Equal(new Vector3(2, 0, 0), Find("Step1_UnitToMove").position);
		Assert.Equal(new Vector3(5, 0, 0), Find("Step1_KickBackUnit1").position);
		Assert.Equal(new Vector3(6, 0, 1), Find("Step1_KickBackUnit2").position);
		// Four ShapeImpact clones are listed after the first skill, and no Casting clone.
		Assert.Equal(4, output.Split("ShapeImpact(Clone)").Length - 1);
		Assert.DoesNotContain("Casting(Clone)", output);
		Assert.Contains("PlayerTurnText: \"BLUE PLAYER 1 TURN\"", output);
	}

	[Fact]
	public void CastingGrowsItsVisualAndReloadRestartsTheDemo()
	{
		Play("InitScript", "click Board", "wait 2.1");
		// 2.1 seconds into the cast, the visual's scale is between 0.5 and 1. It grows by at least
		// 0.3 over the next 0.2 seconds.
		float size = Find("Casting(Clone)/Visual").localScale.x;
		Player.Game.Frames(0.2f);
		Assert.InRange(size, 0.5f, 1f);
		Assert.InRange(Find("Casting(Clone)/Visual").localScale.x, size + 0.3f, 1.5f);
		// Reload puts the demo back at its start: red player's turn, no clones, and the unit at
		// the origin.
		string output = Play(null, "click Reload", "show");
		Assert.Contains("PlayerTurnText: \"RED PLAYER 1 TURN\"", output);
		Assert.DoesNotContain("(Clone)", output);
		Assert.Equal(Vector3.zero, Find("Step1_UnitToMove").position);
	}
}
