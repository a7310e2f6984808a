using System;
using System.IO;
using Xunit;

// The game's start through the player's scene: the start screen, then the tutorial battle asked for.
public class StartTests
{
	[Fact]
	public void FreshStartShowsTouchToStartAndTheTapAsksForTheTutorialBattle()
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Player.Game.Start("Meta1", Path.Combine(Path.GetTempPath(), "gv-start-" + Guid.NewGuid().ToString("N")));
			Player.Game.Frames(1);
			Player.Game.Run("show StartScreen");
			Assert.Contains("Touch to start", output.ToString());
			Player.Game.Run("click StartScreen");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("MatchStart(Level_Tutorial)", output.ToString());
		Assert.Equal("Gym1", UnityEngine.Application.loadedLevelName);
	}
}
