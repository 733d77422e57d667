/*
 * Runs each map command through the map's CommandManager and checks its effect on the native
 * CvWorldBuilderMap byte by byte. NewMap builds an 8 x 6 map with empty plots. Bytes takes a
 * snapshot of the fixed block and of the city, unit and unit-name arrays, so DoUndoRedo and
 * PaintUndoRedo can compare whole-map images before Do, after Do, after Undo and after Redo. A
 * paint command is opened with BeginContinuousCommand and closed with EndContinuousCommand around
 * Paint. The last tests check the manager itself: stack sizes and descriptions, dropping of redo,
 * strokes ended by another command or by Save, and Clean measured against the saved point.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using WorldBuilderEngine;
using WorldBuilderEngine.Commands;
using Xunit;
using PlotFlags = CvWorldBuilderMap.PlotMapData.PlotFlags;

/// <summary>
/// The commands of the map settings, plots and paint strokes, run through the map's command
/// manager: Do changes the map as the command says, Undo gives back every byte of the native
/// map, Redo does it again, and the description names it.
/// </summary>
public unsafe class CommandsTests
{
	/// <summary>
	/// Byte value the tests use for an empty feature, resource, natural wonder or improvement slot,
	/// and compare against after a clear.
	/// </summary>
	const byte None = 0xFF;

	/// <summary>
	/// A map of 8 x 6 plots of terrain 0 and nothing else on them.
	/// </summary>
	internal static Map NewMap(Mod mod)
	{
		Map map = new Map(mod);
		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		// The grid size is written straight into the native struct rather than through a command.
		pkMap->m_iGridW = 8;
		pkMap->m_iGridH = 6;
		// Every item slot of all 48 plots is set to the empty value, so later checks can tell
		// placed items from leftovers; the terrain is left as the new map has it.
		for (uint y = 0; y < 6; ++y)
		{
			for (uint x = 0; x < 8; ++x)
			{
				CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
				pkPlot->m_ucFeature = None;
				pkPlot->m_ucResource = None;
				pkPlot->m_ucNaturalWonder = None;
				// The improvement is in the plot's scenario data, a record separate from the plot
				// data.
				pkMap->GetPlotScenarioData(x, y)->m_ucImprovement = None;
			}
		}
		return map;
	}

	internal static CvWorldBuilderMap.PlotMapData* Plot(Map map, uint x, uint y)
	{
		return MapTests.Native(map)->GetPlot(x, y);
	}

	/// <summary>
	/// The native map's block of 1097972 bytes, then its cities, units and unit names.
	/// </summary>
	internal static byte[] Bytes(Map map)
	{
		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		// The fixed block comes first, then each array sized by its live count, so a command that
		// adds or drops a city or unit changes both the length and the content of the snapshot;
		// the unit names are sized by the unit count.
		return Copy(pkMap, 1097972).Concat(Copy(pkMap->m_akCities, (int)pkMap->m_uiNumCities * sizeof(CvWorldBuilderMap.City)))
			.Concat(Copy(pkMap->m_akUnits, (int)pkMap->m_uiNumUnits * sizeof(CvWorldBuilderMap.Unit)))
			.Concat(Copy(pkMap->m_akUnitNames, (int)pkMap->m_uiNumUnits * sizeof(CvWorldBuilderMap.UnitName))).ToArray();
	}

	static byte[] Copy(void* pData, int iSize)
	{
		// A count of zero asks for zero bytes, so an empty list adds nothing to the snapshot.
		byte[] aby = new byte[iSize];
		Marshal.Copy((IntPtr)pData, aby, 0, iSize);
		return aby;
	}

	/// <summary>
	/// Does the command, checks it, undoes it (every byte as before), redoes it (every byte as
	/// after Do) and reads its description.
	/// </summary>
	internal static void DoUndoRedo(Map map, Command command, Action check, string sDescription)
	{
		// The image from before Do is kept so that Undo can be checked against it byte for byte.
		byte[] abyBefore = Bytes(map);
		map.CommandManager.Do(command);
		check();
		byte[] abyAfter = Bytes(map);
		// A command that changes no byte fails here, so every command passed in must have a
		// visible effect on the current state.
		Assert.False(abyBefore.SequenceEqual(abyAfter), "Do changed nothing");
		Assert.Equal(sDescription, command.Description);

		// Undo must restore the image from before Do and Redo the image from after it; check then
		// runs again so the properties are confirmed as well as the bytes.
		map.CommandManager.Undo();
		Assert.True(abyBefore.SequenceEqual(Bytes(map)), "Undo left a change");
		map.CommandManager.Redo();
		Assert.True(abyAfter.SequenceEqual(Bytes(map)), "Redo differs from Do");
		check();
	}

	/// <summary>
	/// Begins a paint command, paints the plots, ends it, then as DoUndoRedo.
	/// </summary>
	internal static void PaintUndoRedo(Map map, PaintCommand command, MapLocation[] akPlots, Action check, string sDescription)
	{
		byte[] abyBefore = Bytes(map);
		PlotSet plots = new PlotSet(64);
		// Each location is added to the PlotSet as given, repeats included, before the stroke
		// starts.
		foreach (MapLocation kPlot in akPlots)
			plots.Add(kPlot);

		// Begin makes the command Active and End clears it; Paint changes the map only in between,
		// as CommandManagerKeepsItsStacks shows.
		map.CommandManager.BeginContinuousCommand(command);
		Assert.True(command.Active);
		command.Paint(plots);
		map.CommandManager.EndContinuousCommand(command);
		Assert.False(command.Active);
		check();
		byte[] abyAfter = Bytes(map);
		// Unlike DoUndoRedo, nothing here asserts that the stroke changed any bytes, and check is
		// not run again after Redo.
		Assert.Equal(sDescription, command.Description);

		map.CommandManager.Undo();
		Assert.True(abyBefore.SequenceEqual(Bytes(map)), "Undo left a change");
		map.CommandManager.Redo();
		Assert.True(abyAfter.SequenceEqual(Bytes(map)), "Redo differs from the stroke");
	}

	static MapLocation At(uint x, uint y)
	{
		return new MapLocation(x, y);
	}

	[Fact]
	public void MapSettingsChangeUndoAndRedo()
	{
		Mod mod = new Mod();
		// Each list has two entries, so the second one of each is bit 1 of its native bit field.
		mod.GameOptions = new[] { new GameOption { Type = "GAMEOPTION_A", Name = "Option A" }, new GameOption { Type = "GAMEOPTION_B", Name = "Option B" } };
		mod.VictoryTypes = new[] { new VictoryType { Type = "VICTORY_TIME", Name = "Time" }, new VictoryType { Type = "VICTORY_SPACE", Name = "Space" } };
		using (Map map = NewMap(mod))
		{
			DoUndoRedo(map, new ChangeMapName("Pangaea"), () => Assert.Equal("Pangaea", map.MapName), "Change Map Name");
			DoUndoRedo(map, new ChangeMapDescription("One land"), () => Assert.Equal("One land", map.Description), "Change Map Description");
			DoUndoRedo(map, new SetMaxTurns(330), () => Assert.Equal(330u, map.MaxTurns), "Set max turns");
			DoUndoRedo(map, new SetStartYear(-4000), () => Assert.Equal(-4000, map.StartYear), "Set start year");
			DoUndoRedo(map, new SetWorldWrap(true), () => Assert.True(map.WorldWrap), "World Wrap On");
			DoUndoRedo(map, new SetRandomResources(true), () => Assert.True(map.RandomResources), "Random Resources On");
			DoUndoRedo(map, new SetRandomGoodies(true), () => Assert.True(map.RandomGoodies), "Random Goodies On");
			DoUndoRedo(map, new SetWorldType("WORLDSIZE_SMALL"), () => Assert.Equal("WORLDSIZE_SMALL", map.WorldType), "Set World Type to WORLDSIZE_SMALL");
			DoUndoRedo(map, new SetDefaultGameSpeed("GAMESPEED_QUICK"), () => Assert.Equal("GAMESPEED_QUICK", map.DefaultGameSpeed), "Change Game Speed");

			// Options and victory types are bits of the native map, in the order of the mod's lists.
			uint* puiOptions = (uint*)&MapTests.Native(map)->m_bitGameOptions;
			// Option B is second in the mod's list, bit 1, so the first word reads 1 << 1 = 2.
			DoUndoRedo(map, new SetGameOption("GAMEOPTION_B", true), () => Assert.Equal(2u, puiOptions[0]), "Option B");
			uint* puiVictories = (uint*)&MapTests.Native(map)->m_bitVictoryTypes;
			// Space is the second victory type, so its word also reads 2.
			DoUndoRedo(map, new SetVictoryType("VICTORY_SPACE", true), () => Assert.Equal(2u, puiVictories[0]), "Enabled Space Victory");

			// An option the mod does not have changes nothing.
			map.CommandManager.Do(new SetGameOption("GAMEOPTION_NONE", true));
			// The word still holds the 2 from Option B.
			Assert.Equal(2u, puiOptions[0]);

			// The options are saved with the map.
			string sFile = Path.GetTempFileName();
			try
			{
				// The loaded map uses the same mod, so its option list lines up with the saved
				// bits.
				Assert.True(map.Save(sFile));
				using (Map loaded = new Map(mod))
				{
					Assert.True(loaded.Load(sFile));
					Assert.Equal(2u, ((uint*)&MapTests.Native(loaded)->m_bitGameOptions)[0]);
				}
			}
			finally
			{
				// The temp file is removed even when an assert fails.
				File.Delete(sFile);
			}
		}
	}

	[Fact]
	public void LongNamesAreCutToTheirBuffer()
	{
		using (Map map = NewMap(new Mod()))
		{
			map.CommandManager.Do(new ChangeMapName(new string('n', 100)));
			Assert.Equal(new string('n', 63), map.MapName);
		}
	}

	[Fact]
	public void PlotCommandsWithoutPlacementRules()
	{
		using (Map map = NewMap(new Mod()))
		{
			DoUndoRedo(map, new ChangeResourceAmount(At(2, 3), 6), () => Assert.Equal(6, Plot(map, 2, 3)->m_ucResourceAmount), "Change resource amount at (2, 3)");
			// Height value 1 gives Hills; PaintPlotHeight(2) below gives Mountains.
			DoUndoRedo(map, new ChangePlotHeight(At(2, 3), 1), () => Assert.Equal(CvWorldBuilderMap.PlotMapData.PlotHeight.Hills, Plot(map, 2, 3)->m_eHeight), "Hills at (2, 3)");
			PlotSet plots = new PlotSet(1);
			plots.Add(4, 1);
			// ChangeContinentType takes a PlotSet, so one command can change many plots; here it
			// changes only (4, 1).
			DoUndoRedo(map, new ChangeContinentType(plots, 3), () => Assert.Equal(3, Plot(map, 4, 1)->m_ucContinent), "Change continent type to 3");

			// Rivers: bits 1, 2, 4 of the plot flags; an edge at the map's border takes none.
			DoUndoRedo(map, new AddRiver(At(3, 3), 1 | 2), () => Assert.Equal(PlotFlags.RiverEast | PlotFlags.RiverSouthEast, Plot(map, 3, 3)->m_eFlags), "Add river at (3, 3)");
			// The mask 1 | 2 set RiverEast and RiverSouthEast; removing 2 leaves RiverEast.
			DoUndoRedo(map, new RemoveRiver(At(3, 3), 2), () => Assert.Equal(PlotFlags.RiverEast, Plot(map, 3, 3)->m_eFlags), "Remove river at (3, 3)");
			// (7, 0) is in the last column of the 8-wide map, which has no world wrap set; the
			// assert expects none of the three bits to be set there.
			map.CommandManager.Do(new AddRiver(At(7, 0), 1 | 2 | 4));
			Assert.Equal(PlotFlags.None, Plot(map, 7, 0)->m_eFlags);
		}
	}

	[Fact]
	public void ResourcesAreClearedAndReplaced()
	{
		using (Map map = NewMap(new Mod()))
		{
			// Resources are placed directly, without commands; (5, 4) gets resource 0 to show that
			// index 0 counts as a resource and is cleared too.
			Plot(map, 1, 1)->m_ucResource = 2;
			Plot(map, 1, 1)->m_ucResourceAmount = 4;
			Plot(map, 5, 4)->m_ucResource = 0;

			DoUndoRedo(map, new ClearResources(), () =>
			{
				Assert.Equal(None, Plot(map, 1, 1)->m_ucResource);
				Assert.Equal(0, Plot(map, 1, 1)->m_ucResourceAmount);
				Assert.Equal(None, Plot(map, 5, 4)->m_ucResource);
			}, "Clear Resources");
			// DoUndoRedo ends with the clear redone; this Undo puts the resources back, so
			// ReplaceResources has existing ones to remove.
			map.CommandManager.Undo();

			// Locations, resources and amounts are parallel arrays. (9, 9) lies outside the 8 x 6
			// map, and the checks cover only (0, 0) and the earlier resource at (1, 1), which ends
			// up empty.
			DoUndoRedo(map, new ReplaceResources(new[] { At(0, 0), At(9, 9) }, new uint[] { 3, 3 }, new uint[] { 5, 5 }), () =>
			{
				Assert.Equal(3, Plot(map, 0, 0)->m_ucResource);
				Assert.Equal(5, Plot(map, 0, 0)->m_ucResourceAmount);
				Assert.Equal(None, Plot(map, 1, 1)->m_ucResource);
			}, "Scatter Resources");
		}
	}

	[Fact]
	public void PaintStrokesOfHeightContinentAndVisibility()
	{
		using (Map map = NewMap(new Mod()))
		{
			// (1, 1) appears twice in one stroke, and Undo must still restore the image from
			// before it.
			MapLocation[] akPlots = { At(1, 1), At(2, 1), At(1, 1) };
			PaintUndoRedo(map, new PaintPlotHeight(2), akPlots, () => Assert.Equal(CvWorldBuilderMap.PlotMapData.PlotHeight.Mountains, Plot(map, 2, 1)->m_eHeight), "Paint mountains");
			PaintUndoRedo(map, new PaintContinentType(2), akPlots, () => Assert.Equal(2, Plot(map, 1, 1)->m_ucContinent), "Paint continent type 2");
			// Team index 3 is shown as team 4 in the description.
			PaintUndoRedo(map, new PaintVisibility(3, true), akPlots, () => Assert.True(MapTests.Native(map)->getVisibility(2, 1, 3)), "Paint visibility for team 4");
		}
	}

	[Fact]
	public void CommandManagerKeepsItsStacks()
	{
		using (Map map = NewMap(new Mod()))
		{
			CommandManager manager = map.CommandManager;
			int iRuns = 0;
			// Besides the four Do calls, the single Undo(2) and Redo(1) calls bring the count to 6
			// at the check below.
			manager.CommandRun += sender => ++iRuns;

			manager.Do(new SetMaxTurns(100));
			manager.Do(new SetMaxTurns(200));
			manager.Do(new SetStartYear(10));
			Assert.Equal(3, manager.UndoStackSize);
			// DescribeUndoStack lists the newest command first.
			Assert.Equal(new[] { "Set start year", "Set max turns", "Set max turns" }, manager.DescribeUndoStack());

			// Undo(2) takes back the start year and the second max turns, which leaves 100; the
			// redo stack then lists first the command that would be redone next.
			manager.Undo(2);
			Assert.Equal(100u, map.MaxTurns);
			Assert.Equal(1, manager.UndoStackSize);
			Assert.Equal(2, manager.RedoStackSize);
			Assert.Equal(new[] { "Set max turns", "Set start year" }, manager.DescribeRedoStack());

			// Redo(1) reapplies only SetMaxTurns(200).
			manager.Redo(1);
			Assert.Equal(200u, map.MaxTurns);
			Assert.Equal(1, manager.RedoStackSize);

			// A new command drops what could be redone.
			manager.Do(new SetWorldWrap(true));
			Assert.Equal(0, manager.RedoStackSize);
			// One command left after Undo, one redone and one new give 3.
			Assert.Equal(3, manager.UndoStackSize);
			Assert.Equal(6, iRuns);

			// An open stroke is on the undo stack, and the next command ends it.
			PaintPlotHeight stroke = new PaintPlotHeight(1);
			manager.BeginContinuousCommand(stroke);
			// BeginContinuousCommand pushes the stroke at once, before any plot is painted.
			Assert.Equal(4, manager.UndoStackSize);
			Assert.True(stroke.Active);
			manager.Do(new SetMaxTurns(300));
			Assert.False(stroke.Active);
			PlotSet plots = new PlotSet(4);
			plots.Add(0, 0);
			// Paint on a stroke that is no longer active leaves the plot at its Flat height.
			stroke.Paint(plots);
			Assert.Equal(CvWorldBuilderMap.PlotMapData.PlotHeight.Flat, Plot(map, 0, 0)->m_eHeight);
		}
	}

	[Fact]
	public void CleanFollowsSaveAndUndo()
	{
		using (Map map = NewMap(new Mod()))
		{
			CommandManager manager = map.CommandManager;
			Assert.False(manager.Clean);

			string sFile = Path.GetTempFileName();
			try
			{
				// Clean holds only while the undo position is at the last Save: a new command or
				// an Undo past that point clears it, and an Undo or Redo back to that point sets
				// it again.
				manager.Do(new SetMaxTurns(100));
				Assert.True(map.Save(sFile));
				Assert.True(manager.Clean);

				manager.Do(new SetMaxTurns(200));
				Assert.False(manager.Clean);
				manager.Undo();
				Assert.True(manager.Clean);
				manager.Undo();
				Assert.False(manager.Clean);
				manager.Redo();
				Assert.True(manager.Clean);

				// Saving ends an open stroke.
				PaintPlotHeight stroke = new PaintPlotHeight(1);
				manager.BeginContinuousCommand(stroke);
				Assert.True(map.Save(sFile));
				Assert.False(stroke.Active);
				// The open stroke painted nothing, so closing it at Save leaves the map Clean.
				Assert.True(manager.Clean);
			}
			finally
			{
				File.Delete(sFile);
			}
		}
	}
}
