/*
 * Checks how the player fetches and keeps its design data when started online. Each test builds a
 * temp source folder holding TitleData.csv and copies of the player's embedded CSVs. It points the
 * static TitleDataServer.Source at that folder and starts the game against a fresh temp data
 * folder, capturing everything printed to the console. Tests then change the version, tamper with
 * or hide files, and assert on the printed messages, on the count of "HTTP GET Successful" lines,
 * on the saved files and on the CSV_VERSION player preference.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using GalviVia;
using UnityEngine;
using Xunit;

// The online start through the player: the design data from a temp source folder (TitleData.csv and CSV/),
// downloaded into a temp data folder, kept by CSV_VERSION and checked by CRC32 against MetaData.
public class OnlineTests : IDisposable
{
	/// <summary>
	/// Eleven names, each stored with the "Tactical - Design Configuration - " prefix; with
	/// MetaData that makes the twelve files whose downloads the tests expect per full fetch.
	/// </summary>
	static readonly string[] Files = { "GlobalParameters", "Shamans", "SkinsInstance", "Tickets", "Spirits", "Opponents",
		"Missions", "DialogsInstance", "Store", "Store_Tickets", "Localization" };
	/// <summary>
	/// A new GUID per test instance gives every test its own source and data folders.
	/// </summary>
	readonly string source = Path.Combine(Path.GetTempPath(), "gv-source-" + Guid.NewGuid().ToString("N"));
	readonly string data = Path.Combine(Path.GetTempPath(), "gv-online-" + Guid.NewGuid().ToString("N"));

	public OnlineTests()
	{
		Directory.CreateDirectory(Path.Combine(source, "CSV"));
		foreach (string name in Files) Copy(name, "Tactical - Design Configuration - " + name);
		Copy("MetaData", "MetaData");
		TitleData("1");
	}

	public void Dispose()
	{
		TitleDataServer.Source = null;
		// Both deletes are recursive and expect the folders to exist; data is created by the game
		// during Start, which every test calls.
		Directory.Delete(source, true);
		Directory.Delete(data, true);
	}

	// The shipped file (embedded in the player) under its online name.
	void Copy(string name, string online)
	{
		// The resource is looked up as name + ".csv" in the assembly that holds Player.Game.
		using (Stream s = typeof(Player.Game).Assembly.GetManifestResourceStream(name + ".csv"))
		using (FileStream f = File.Create(Path.Combine(source, "CSV", online + ".csv"))) s.CopyTo(f);
	}

	void TitleData(string version)
	{
		// remotedirectory is relative to the source folder, so the design files are served from
		// source/CSV/.
		File.WriteAllText(Path.Combine(source, "TitleData.csv"), "Key,Value\nremoteversion," + version + "\nremotedirectory,CSV/\n");
	}

	// One start with the online setting, up to the start screen; what it printed.
	string Start(params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// Output is captured from here and restored in finally, so a throwing command cannot leave
		// the console redirected.
		Console.SetOut(output);
		try
		{
			TitleDataServer.Source = source;
			Player.Game.Start("Meta1", data);
			// Two frames pass before any command runs, giving the start sequence time to fetch.
			Player.Game.Frames(2);
			foreach (string command in commands) Player.Game.Run(command);
			Player.Game.Run("show StartScreen");
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static int Downloads(string output)
	{
		return Regex.Matches(output, "HTTP GET Successful").Count;
	}

	[Fact]
	public void FirstStartDownloadsEveryFileSavesThemAndKeepsTheVersion()
	{
		string output = Start();
		Assert.Contains("First time running", output);
		Assert.Equal(12, Downloads(output));
		Assert.Contains("CRC Match", output);
		Assert.Contains("Touch to start", output);
		Assert.True(File.Exists(Path.Combine(data, "CSV", "Tactical - Design Configuration - Spirits.csv")));
		Assert.Equal("1", PlayerPrefs.GetString("CSV_VERSION"));
	}

	[Fact]
	public void SameVersionLoadsFromDiskAndANewerOneDownloadsAgain()
	{
		// The first start saves the files and version 1, so the second finds them current.
		Start();
		string output = Start();
		Assert.Contains("up to date", output);
		Assert.Equal(0, Downloads(output));
		Assert.Contains("Touch to start", output);

		TitleData("2");
		output = Start();
		Assert.Contains("A newer version", output);
		Assert.Equal(12, Downloads(output));
		Assert.Equal("2", PlayerPrefs.GetString("CSV_VERSION"));
	}

	[Fact]
	public void CrcMismatchForcesADownload()
	{
		Start();
		string spirits = Path.Combine(data, "CSV", "Tactical - Design Configuration - Spirits.csv");
		// Appending to the saved copy changes its CRC, so the next start must replace it with the
		// served file.
		File.AppendAllText(spirits, "tampered\n");
		string output = Start();
		Assert.Contains("CRC Mismatch", output);
		Assert.Equal(12, Downloads(output));
		Assert.Contains("CRC Match", output);
		Assert.Contains("Touch to start", output);
		Assert.DoesNotContain("tampered", File.ReadAllText(spirits));
	}

	[Fact]
	public void ServerOfflinePopupRetriesTheTitleData()
	{
		// Without TitleData.csv the title data cannot be read, so no design file is fetched.
		File.Move(Path.Combine(source, "TitleData.csv"), Path.Combine(source, "Offline.csv"));
		string output = Start("show SystemPopup");
		Assert.Contains("Title: \"Server offline\"", output);
		Assert.Contains("Text: \"Retry\"", output);
		Assert.Equal(0, Downloads(output));

		File.Move(Path.Combine(source, "Offline.csv"), Path.Combine(source, "TitleData.csv"));
		StringWriter retried = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(retried);
		try
		{
			// The popup's StartButton retries, now that TitleData.csv is back in place.
			Player.Game.Run("click SystemPopup/StartButton");
			Player.Game.Frames(2);
			Player.Game.Run("show StartScreen");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Equal(12, Downloads(retried.ToString()));
		Assert.Contains("Touch to start", retried.ToString());
	}

	[Fact]
	public void FailedDownloadIsNotSavedAndItsPopupDownloadsAgain()
	{
		string spirits = Path.Combine(source, "CSV", "Tactical - Design Configuration - Spirits.csv");
		// Hiding one served file makes a single download fail partway through the set.
		File.Move(spirits, spirits + ".away");
		string output = Start("show SystemPopup");
		Assert.Contains("Text: \"Retry\"", output);
		Assert.DoesNotContain("Touch to start", output);
		// After a partial failure, neither the version nor the files that did download are kept.
		Assert.False(PlayerPrefs.HasKey("CSV_VERSION"));
		Assert.False(File.Exists(Path.Combine(data, "CSV", "Tactical - Design Configuration - Spirits.csv")));

		File.Move(spirits + ".away", spirits);
		string retried = Printed(() => Player.Game.Run("click SystemPopup/StartButton"));
		Assert.Equal(12, Downloads(retried));
		Assert.Contains("CRC Match", retried);
		Assert.Contains("Touch to start", retried);
	}

	[Fact]
	public void MetaDataThatMismatchesTheServedFileAsksForRetryAfterOneMoreDownload()
	{
		// The served file no longer matches its MetaData CRC. A download therefore never fixes it,
		// and the player gives up after a second full round: 2 × 12 = 24 GETs and 2 mismatches.
		File.AppendAllText(Path.Combine(source, "CSV", "Tactical - Design Configuration - Spirits.csv"), "\n");
		string output = Start("show SystemPopup");
		Assert.Equal(2, Regex.Matches(output, "CRC Mismatch").Count);
		Assert.Equal(24, Downloads(output));
		Assert.Contains("System popup: Data mismatch", output);
		Assert.DoesNotContain("Touch to start", output);
	}

	[Fact]
	public void VersionsCompareTheSameUnderACommaLocale()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so "1.5" must still parse as one and a half for 2 to
		// count as newer.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			TitleData("1.5");
			Start();
			TitleData("2");
			string output = Start();
			Assert.Contains("A newer version", output);
			Assert.Equal(12, Downloads(output));
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ASceneReloadKeepsTheFirstInitManager()
	{
		Start();
		// Reloading the start scene must not add a second InitManager or fetch the title data
		// again.
		string reloaded = Printed(() => Application.LoadLevel("Meta1"));
		Assert.Single(UnityEngine.Object.FindObjectsOfType<InitManager>());
		Assert.DoesNotContain("Title data", reloaded);
	}

	// What the running game printed while doing this and the next 2 s, up to the start screen.
	static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
			Player.Game.Frames(2);
			Player.Game.Run("show StartScreen");
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
