/*
 * Runs city, unit, route, plot and culture commands through the map's command manager on small
 * maps and checks the outcome through CommandsTests' DoUndoRedo and PaintUndoRedo. Raw fields of
 * the CvWorldBuilderMap returned by MapTests.Native are read where the wrappers show nothing. Edge
 * cases covered are out-of-range bits, unit indices past the count, off-map plots and double
 * disposal.
 */
using System.Linq;
using WorldBuilderEngine;
using WorldBuilderEngine.Commands;
using Xunit;
using static CommandsTests;

public unsafe class CityUnitCommandsTests
{
	static readonly MapLocation Plot = new MapLocation(1, 2);

	/// <summary>
	/// Runs commands in order with no checks, to set up the state a test needs.
	/// </summary>
	static void Do(Map map, params Command[] aCommands)
	{
		foreach (Command command in aCommands)
			map.CommandManager.Do(command);
	}

	[Fact]
	public void AddCityFoundsACityAndDisplacesTheOneThere()
	{
		Map map = MapTests.Sized(4, 3);
		CvWorldBuilderMap.PlotScenarioData* pkData = MapTests.Native(map)->GetPlotScenarioData(1, 2);
		// Owner 0x21 is read back as Owner 1 with CityState set, while the plot's culture owner
		// keeps the raw byte 0x21.
		DoUndoRedo(map, new AddCity(Plot, "Rome", 0x21), () => Assert.Equal(("Rome", 1u, true, 1u, 1f, (byte)0x21), (map.GetCity(Plot).Name, map.GetCity(Plot).Owner, map.GetCity(Plot).CityState, map.GetCity(Plot).Population, map.GetCity(Plot).Health, pkData->m_ucCultureOwner)), "Add Rome at (1, 2)");
		// A second city on the same plot replaces the first: the city count stays 1 and the
		// culture owner becomes 2.
		DoUndoRedo(map, new AddCity(Plot, "Oslo", 2), () => Assert.Equal(("Oslo", 1u, (byte)2), (map.GetCity(Plot).Name, MapTests.Native(map)->m_uiNumCities, pkData->m_ucCultureOwner)), "Add Oslo at (1, 2)");
	}

	[Fact]
	public void CityCommandsEditRemoveAndBuildInTheCityOnAPlot()
	{
		Map map = MapTests.Sized(4, 3);
		// A city after it, so that undoing the removal has a place in the list to keep.
		Do(map, new AddCity(Plot, "Rome", 0), new AddCity(new MapLocation(0, 0), "Oslo", 0));
		// The data starts as a copy of the city, so fields not set here, such as Occupied, keep
		// their values.
		EditCity.Data kData = new EditCity.Data(map.GetCity(Plot)) { Name = "Roma", Population = 7, Health = 0.5f, PuppetState = true };
		DoUndoRedo(map, new EditCity(Plot, kData), () => Assert.Equal(("Roma", 7u, 0.5f, true, false), (map.GetCity(Plot).Name, map.GetCity(Plot).Population, map.GetCity(Plot).Health, map.GetCity(Plot).PuppetState, map.GetCity(Plot).Occupied)), "Edit City");
		DoUndoRedo(map, new SetCityBuilding(Plot, 511, true), () => Assert.True(map.GetCity(Plot).HasBuilding(511)), "Add City Building");
		DoUndoRedo(map, new RemoveCity(Plot), () => Assert.False(map.GetCity(Plot).Valid), "Remove city at (1, 2)");

		// Buildings past the city's 512 bits are left alone.
		map.CommandManager.Undo();
		Do(map, new SetCityBuilding(Plot, 512, true));
		// Bit 0 is checked because an index of 512 taken modulo 512 would land on it.
		Assert.False(map.GetCity(Plot).HasBuilding(0));
	}

	[Fact]
	public void AddUnitAndRemoveUnitKeepUnitIdsInOrder()
	{
		Map map = MapTests.Sized(4, 3);
		Do(map, new AddUnit(Plot, 3, 0), new SetUnitName(0, "Scout"));
		// Owner 0x60 reads back as 96 with Barbarian set, and a new unit starts at full health.
		DoUndoRedo(map, new AddUnit(new MapLocation(0, 0), 4, 0x60), () => Assert.Equal((2u, 96u, true, 1f), (MapTests.Native(map)->m_uiNumUnits, map.GetUnit(1).Owner, map.GetUnit(1).Barbarian, map.GetUnit(1).Health)), "Add unit at (0, 0)");
		// Removing unit 0 shifts the former unit 1, the barbarian, down to index 0.
		DoUndoRedo(map, new RemoveUnit(0), () => Assert.Equal((1u, true), (MapTests.Native(map)->m_uiNumUnits, map.GetUnit(0).Barbarian)), "RemoveUnit unit at (1, 2)");
	}

	[Fact]
	public void UnitCommandsEditRenameOwnAndPromoteAUnit()
	{
		Map map = MapTests.Sized(4, 3);
		// Points at the raw unit-name storage. Its first entry is unit 0's name, so the rename
		// below can be read as a C string.
		sbyte* szName = (sbyte*)MapTests.Native(map)->m_akUnitNames;
		Do(map, new AddUnit(Plot, 3, 0));
		EditUnit.Data kData = new EditUnit.Data(map.GetUnit(0)) { Health = 0.25f, FacingDirection = 4, Experience = 30, Garrisoned = true };
		// Fortified stays false while Garrisoned is set, so setting one does not set the other.
		DoUndoRedo(map, new EditUnit(0, kData), () => Assert.Equal((0.25f, 4u, 30u, true, false), (map.GetUnit(0).Health, map.GetUnit(0).FacingDirection, map.GetUnit(0).Experience, map.GetUnit(0).Garrisoned, map.GetUnit(0).Fortified)), "Edit Unit");
		// Owner 0x25 reads back as Owner 5 with OwnerCityState set.
		DoUndoRedo(map, new EditUnitOwner(0, 0x25), () => Assert.Equal((5u, true), (map.GetUnit(0).Owner, map.GetUnit(0).OwnerCityState)), "Change Unit Owner");
		DoUndoRedo(map, new SetUnitName(0, "Scout"), () => Assert.Equal("Scout", new string(szName)), "Rename Unit");
		DoUndoRedo(map, new SetUnitPromotion(0, 37, true), () => Assert.True(map.GetUnit(0).HasPromotion(37)), "Add Unit Promotion");

		// Promotions past the unit's 512 bits, and units past the count, are left alone.
		Do(map, new SetUnitPromotion(0, 512, true), new EditUnitOwner(1, 2));
		// Unit 1 does not exist, so its raw slot is read directly and its owner must still be 0.
		Assert.Equal((false, (byte)0), (map.GetUnit(0).HasPromotion(0), MapTests.Native(map)->m_akUnits[1].m_ucOwner));
	}

	[Fact]
	public void ClearPlotTakesTheCityUnitsAndPlotDataAndUndoPutsThemBack()
	{
		Map map = MapTests.Sized(4, 3);
		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		// Units 0 and 2 stand on the plot and unit 1, of type 2, stands at (0, 0). The plot also
		// gets a city and a route.
		Do(map, new AddUnit(Plot, 1, 0), new AddUnit(new MapLocation(0, 0), 2, 0), new AddUnit(Plot, 3, 0), new SetUnitName(2, "Guard"), new AddCity(Plot, "Rome", 0), new EditRoute(Plot, 2, 0));
		// Terrain is set directly, without a command, to show that ClearPlot resets terrain as
		// well.
		pkMap->GetPlot(1, 2)->m_ucTerrain = 5;
		// Only unit 1 survives and moves to index 0. Terrain and route drop to 0, and the culture
		// owner becomes 0xFF.
		DoUndoRedo(map, new ClearPlot(Plot), () => Assert.Equal((false, 1u, 2u, 0, 0, 0xFF), (map.GetCity(Plot).Valid, pkMap->m_uiNumUnits, (uint)pkMap->m_akUnits[0].m_usType, (int)pkMap->GetPlot(1, 2)->m_ucTerrain, (int)pkMap->GetPlotScenarioData(1, 2)->m_ucRoute, (int)pkMap->GetPlotScenarioData(1, 2)->m_ucCultureOwner)), "Clear Plot");
	}

	[Fact]
	public void ClearUnitsAndEditRouteChangeAPlot()
	{
		Map map = MapTests.Sized(4, 3);
		CvWorldBuilderMap.PlotScenarioData* pkData = MapTests.Native(map)->GetPlotScenarioData(1, 2);
		Do(map, new AddUnit(Plot, 1, 0), new AddUnit(new MapLocation(0, 0), 2, 0));
		// Only the unit on the cleared plot goes; the type-2 unit at (0, 0) is left at index 0.
		DoUndoRedo(map, new ClearUnits(Plot), () => Assert.Equal((1u, 2u), (MapTests.Native(map)->m_uiNumUnits, (uint)MapTests.Native(map)->m_akUnits[0].m_usType)), "Clear Units");
		DoUndoRedo(map, new EditRoute(Plot, 3, 0x22), () => Assert.Equal(((byte)3, (byte)0x22), (pkData->m_ucRoute, pkData->m_ucRouteOwner)), "Edit Route at (1, 2)");
	}

	[Fact]
	public void DisposingTwiceReleasesOnce()
	{
		Map map = MapTests.Sized(4, 3);
		RemoveCity removeCity = new RemoveCity(Plot);
		ClearUnits clearUnits = new ClearUnits(Plot);
		// Both commands run first, so each holds what it removed before it is disposed. A second
		// Dispose must not release anything again.
		Do(map, new AddCity(Plot, "Rome", 0), new AddUnit(Plot, 1, 0), removeCity, clearUnits);
		foreach (System.IDisposable owner in new System.IDisposable[] { removeCity, clearUnits, map })
		{
			owner.Dispose();
			owner.Dispose();
		}
	}

	[Fact]
	public void PlotCommandsOffTheMapChangeNothing()
	{
		Map map = MapTests.Sized(8, 6);
		// A byte snapshot of the map to compare against after every off-map command.
		byte[] abyBefore = Bytes(map);
		// (8, 0) would be plot (0, 1); (0, 4096) would be past the plots, in team 0's name.
		MapLocation kFar = new MapLocation(0, 4096);
		Do(map, new EditRoute(new MapLocation(8, 0), 1, 0), new EditRoute(kFar, 1, 0), new ClearPlot(kFar), new AddCity(kFar, "Rome", 0), new ChangeStartPositionStatus(kFar, true, 0));
		PaintUndoRedo(map, new PaintCulture(0, false), new[] { kFar }, () => Assert.True(abyBefore.SequenceEqual(Bytes(map)), "An off-map plot changed the map"), "Paint Culture Borders");
		// Six steps are undone: the five commands run by Do and the paint.
		map.CommandManager.Undo(6);
		Assert.True(abyBefore.SequenceEqual(Bytes(map)), "Undo changed the map");
	}

	[Fact]
	public void PaintCultureGivesThePaintedPlotsToItsOwner()
	{
		Map map = MapTests.Sized(4, 3);
		// Owner 34 is 0x22, the same form as AddCity's 0x21 for city state 1.
		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		// City state 2 is owner 34.
		PaintUndoRedo(map, new PaintCulture(2, true), new[] { Plot, new MapLocation(0, 0) }, () => Assert.Equal(((byte)34, (byte)34), (pkMap->GetPlotScenarioData(1, 2)->m_ucCultureOwner, pkMap->GetPlotScenarioData(0, 0)->m_ucCultureOwner)), "Paint Culture Borders");
	}
}
