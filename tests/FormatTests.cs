/*
 * Checks the save-format helpers: a write delegate is handed the writer and value it is called
 * with, the brace-text parser splits nested objects and lists into pieces, the boot save survives
 * a save and load without its values showing as plain text on disk, and an empty boot save file
 * loads as the defaults.
 */
using System.Collections.Generic;
using System.IO;
using ValtaVel.Json;
using Xunit;

public class FormatTests
{
	[Fact]
	public void WriteDelegateIsCalledWithTheWriterAndTheValue()
	{
		JsonWriter seenWriter = null;
		int seenValue = 0;
		WriteDelegate<int> write = (writer, value) => { seenWriter = writer; seenValue = value; };
		JsonWriter given = new JsonWriter();

		write(given, 42);

		Assert.Same(given, seenWriter);
		Assert.Equal(42, seenValue);
	}

	[Fact]
	public void BraceTextKeepsNestedValuesWholeAndScalarsRunToTheComma()
	{
		// Fields split only at top-level commas: braces and brackets keep "stats" and "items"
		// whole, and a bare value such as "x y" keeps its inner space.
		Dictionary<string, string> dict = JSONHelper.ConvertStringToDict(
			"{name : Bob, stats : {str : 3, wits : 4}, items : [{id : a}, {id : b}], note : x y}");

		Assert.Equal("Bob", dict["name"]);
		Assert.Equal("{str : 3, wits : 4}", dict["stats"]);
		Assert.Equal("x y", dict["note"]);
		List<string> items = JSONHelper.ConvertStringToList(dict["items"]);
		Assert.Equal(new[] { "{id : a}", "{id : b}" }, items);
		Assert.Equal("4", JSONHelper.ConvertStringToDict(dict["stats"])["wits"]);
	}

	[Fact]
	public void BootSaveRoundTripsThroughTheEncryptedFile()
	{
		TestHome.Fresh();
		string folder = TestHome.SaveFolder(System.Environment.SpecialFolder.ApplicationData);
		BootSaveData save = new BootSaveData();
		save.firstTimeRunning = 1;
		save.dailyChallengeSeed = 1234;
		save.currentMissionIndex = "mission2";
		save.Save();

		// The mission index must be unreadable in the stored text, yet Load must still recover it.
		string onDisk = File.ReadAllText(folder + "/BootSave.sav");
		Assert.DoesNotContain("mission2", onDisk);
		BootSaveData loaded = new BootSaveData();
		loaded.Load();
		Assert.Equal(1, loaded.firstTimeRunning);
		Assert.Equal(1234, loaded.dailyChallengeSeed);
		Assert.Equal("mission2", loaded.currentMissionIndex);
		// lastLocalLogin was never set, so it loads as empty.
		Assert.Equal(string.Empty, loaded.lastLocalLogin);
	}

	[Fact]
	public void BlankBootSaveReadsAsFirstRun()
	{
		TestHome.Fresh();
		string folder = TestHome.SaveFolder(System.Environment.SpecialFolder.ApplicationData);
		// An empty file must not make Load fail; it gives the defaults asserted below.
		File.WriteAllText(folder + "/BootSave.sav", "");

		BootSaveData loaded = new BootSaveData();
		loaded.Load();

		Assert.Equal(2.0f, loaded.version);
		Assert.Equal(0, loaded.firstTimeRunning);
		Assert.Equal(string.Empty, loaded.currentMissionIndex);
	}
}
