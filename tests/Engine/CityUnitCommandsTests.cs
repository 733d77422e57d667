using WorldBuilderEngine;
using WorldBuilderEngine.Commands;
using Xunit;

public unsafe class CityUnitCommandsTests
{
	static readonly MapLocation Plot = new MapLocation(1, 2);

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
		PlayerCommandsTests.DoUndoRedo(map, new AddCity(Plot, "Rome", 0x21), "Add Rome at (1, 2)",
			() => Assert.Equal(("Rome", 1u, true, 1u, 1f, (byte)0x21), (map.GetCity(Plot).Name, map.GetCity(Plot).Owner, map.GetCity(Plot).CityState, map.GetCity(Plot).Population, map.GetCity(Plot).Health, pkData->m_ucCultureOwner)),
			() => Assert.Equal((false, (byte)0xFF), (map.GetCity(Plot).Valid, pkData->m_ucCultureOwner)));
		PlayerCommandsTests.DoUndoRedo(map, new AddCity(Plot, "Oslo", 2), "Add Oslo at (1, 2)",
			() => Assert.Equal(("Oslo", 1u, (byte)2), (map.GetCity(Plot).Name, MapTests.Native(map)->m_uiNumCities, pkData->m_ucCultureOwner)),
			() => Assert.Equal(("Rome", 1u, (byte)0x21), (map.GetCity(Plot).Name, MapTests.Native(map)->m_uiNumCities, pkData->m_ucCultureOwner)));
	}

	[Fact]
	public void CityCommandsEditRemoveAndBuildInTheCityOnAPlot()
	{
		Map map = MapTests.Sized(4, 3);
		Do(map, new AddCity(Plot, "Rome", 0));
		EditCity.Data kData = new EditCity.Data(map.GetCity(Plot)) { Name = "Roma", Population = 7, Health = 0.5f, PuppetState = true };
		PlayerCommandsTests.DoUndoRedo(map, new EditCity(Plot, kData), "Edit City",
			() => Assert.Equal(("Roma", 7u, 0.5f, true, false), (map.GetCity(Plot).Name, map.GetCity(Plot).Population, map.GetCity(Plot).Health, map.GetCity(Plot).PuppetState, map.GetCity(Plot).Occupied)),
			() => Assert.Equal(("Rome", 1u, 1f, false), (map.GetCity(Plot).Name, map.GetCity(Plot).Population, map.GetCity(Plot).Health, map.GetCity(Plot).PuppetState)));
		PlayerCommandsTests.DoUndoRedo(map, new SetCityBuilding(Plot, 511, true), "Add City Building",
			() => Assert.True(map.GetCity(Plot).HasBuilding(511)), () => Assert.False(map.GetCity(Plot).HasBuilding(511)));
		PlayerCommandsTests.DoUndoRedo(map, new RemoveCity(Plot), "Remove city at (1, 2)",
			() => Assert.False(map.GetCity(Plot).Valid), () => Assert.Equal(("Roma", true), (map.GetCity(Plot).Name, map.GetCity(Plot).HasBuilding(511))));

		// Buildings past the city's 512 bits are left alone.
		map.CommandManager.Undo();
		Do(map, new SetCityBuilding(Plot, 512, true));
		Assert.False(map.GetCity(Plot).HasBuilding(0));
	}

	[Fact]
	public void AddUnitAndRemoveUnitKeepUnitIdsInOrder()
	{
		Map map = MapTests.Sized(4, 3);
		Do(map, new AddUnit(Plot, 3, 0), new SetUnitName(0, "Scout"));
		PlayerCommandsTests.DoUndoRedo(map, new AddUnit(new MapLocation(0, 0), 4, 0x60), "Add unit at (0, 0)",
			() => Assert.Equal((2u, 96u, true, 1f), (MapTests.Native(map)->m_uiNumUnits, map.GetUnit(1).Owner, map.GetUnit(1).Barbarian, map.GetUnit(1).Health)),
			() => Assert.Equal(1u, MapTests.Native(map)->m_uiNumUnits));
		PlayerCommandsTests.DoUndoRedo(map, new RemoveUnit(0), "RemoveUnit unit at (1, 2)",
			() => Assert.Equal((1u, true), (MapTests.Native(map)->m_uiNumUnits, map.GetUnit(0).Barbarian)),
			() => Assert.Equal((2u, false, "Scout"), (MapTests.Native(map)->m_uiNumUnits, map.GetUnit(0).Barbarian, new string((sbyte*)MapTests.Native(map)->m_akUnitNames))));
	}

	[Fact]
	public void UnitCommandsEditRenameOwnAndPromoteAUnit()
	{
		Map map = MapTests.Sized(4, 3);
		sbyte* szName = (sbyte*)MapTests.Native(map)->m_akUnitNames;
		Do(map, new AddUnit(Plot, 3, 0));
		EditUnit.Data kData = new EditUnit.Data(map.GetUnit(0)) { Health = 0.25f, FacingDirection = 4, Experience = 30, Garrisoned = true };
		PlayerCommandsTests.DoUndoRedo(map, new EditUnit(0, kData), "Edit Unit",
			() => Assert.Equal((0.25f, 4u, 30u, true, false), (map.GetUnit(0).Health, map.GetUnit(0).FacingDirection, map.GetUnit(0).Experience, map.GetUnit(0).Garrisoned, map.GetUnit(0).Fortified)),
			() => Assert.Equal((1f, 0u, false), (map.GetUnit(0).Health, map.GetUnit(0).Experience, map.GetUnit(0).Garrisoned)));
		PlayerCommandsTests.DoUndoRedo(map, new EditUnitOwner(0, 0x25), "Change Unit Owner",
			() => Assert.Equal((5u, true), (map.GetUnit(0).Owner, map.GetUnit(0).OwnerCityState)), () => Assert.Equal((0u, false), (map.GetUnit(0).Owner, map.GetUnit(0).OwnerCityState)));
		PlayerCommandsTests.DoUndoRedo(map, new SetUnitName(0, "Scout"), "Rename Unit",
			() => Assert.Equal("Scout", new string(szName)), () => Assert.Equal("", new string(szName)));
		PlayerCommandsTests.DoUndoRedo(map, new SetUnitPromotion(0, 37, true), "Add Unit Promotion",
			() => Assert.True(map.GetUnit(0).HasPromotion(37)), () => Assert.False(map.GetUnit(0).HasPromotion(37)));

		// Promotions past the unit's 512 bits, and units past the count, are left alone.
		Do(map, new SetUnitPromotion(0, 512, true), new EditUnitOwner(1, 2));
		Assert.Equal((false, (byte)0), (map.GetUnit(0).HasPromotion(0), MapTests.Native(map)->m_akUnits[1].m_ucOwner));
	}

	[Fact]
	public void ClearPlotTakesTheCityUnitsAndPlotDataAndUndoPutsThemBack()
	{
		Map map = MapTests.Sized(4, 3);
		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		Do(map, new AddUnit(Plot, 1, 0), new AddUnit(new MapLocation(0, 0), 2, 0), new AddUnit(Plot, 3, 0), new SetUnitName(2, "Guard"), new AddCity(Plot, "Rome", 0), new EditRoute(Plot, 2, 0));
		pkMap->GetPlot(1, 2)->m_ucTerrain = 5;
		PlayerCommandsTests.DoUndoRedo(map, new ClearPlot(Plot), "Clear Plot",
			() =>
			{
				Assert.Equal((false, 1u, 2u, 0, 0, 0xFF), (map.GetCity(Plot).Valid, pkMap->m_uiNumUnits, (uint)pkMap->m_akUnits[0].m_usType, (int)pkMap->GetPlot(1, 2)->m_ucTerrain, (int)pkMap->GetPlotScenarioData(1, 2)->m_ucRoute, (int)pkMap->GetPlotScenarioData(1, 2)->m_ucCultureOwner));
			},
			() =>
			{
				Assert.Equal((true, 3u, 1u, 2u, 3u, "Guard"), (map.GetCity(Plot).Valid, pkMap->m_uiNumUnits, (uint)pkMap->m_akUnits[0].m_usType, (uint)pkMap->m_akUnits[1].m_usType, (uint)pkMap->m_akUnits[2].m_usType, new string((sbyte*)(pkMap->m_akUnitNames + 2))));
				Assert.Equal((5, 2, 0), ((int)pkMap->GetPlot(1, 2)->m_ucTerrain, (int)pkMap->GetPlotScenarioData(1, 2)->m_ucRoute, (int)pkMap->GetPlotScenarioData(1, 2)->m_ucCultureOwner));
			});
	}

	[Fact]
	public void ClearUnitsAndEditRouteChangeAPlot()
	{
		Map map = MapTests.Sized(4, 3);
		CvWorldBuilderMap.PlotScenarioData* pkData = MapTests.Native(map)->GetPlotScenarioData(1, 2);
		Do(map, new AddUnit(Plot, 1, 0), new AddUnit(new MapLocation(0, 0), 2, 0));
		PlayerCommandsTests.DoUndoRedo(map, new ClearUnits(Plot), "Clear Units",
			() => Assert.Equal((1u, 2u), (MapTests.Native(map)->m_uiNumUnits, (uint)MapTests.Native(map)->m_akUnits[0].m_usType)),
			() => Assert.Equal((2u, 1u), (MapTests.Native(map)->m_uiNumUnits, (uint)MapTests.Native(map)->m_akUnits[0].m_usType)));
		PlayerCommandsTests.DoUndoRedo(map, new EditRoute(Plot, 3, 0x22), "Edit Route at (1, 2)",
			() => Assert.Equal(((byte)3, (byte)0x22), (pkData->m_ucRoute, pkData->m_ucRouteOwner)), () => Assert.Equal(((byte)0, (byte)0xFF), (pkData->m_ucRoute, pkData->m_ucRouteOwner)));
	}

	[Fact]
	public void PaintCultureGivesThePaintedPlotsToItsOwner()
	{
		Map map = MapTests.Sized(4, 3);
		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		PlotSet plots = new PlotSet(2);
		plots.Add(Plot);
		plots.Add(0, 0);
		PaintCulture paint = new PaintCulture(2, true);
		map.CommandManager.BeginContinuousCommand(paint);
		paint.Paint(plots);
		map.CommandManager.EndContinuousCommand(paint);
		Assert.Equal(("Paint Culture Borders", (byte)34, (byte)34), (map.CommandManager.DescribeUndoStack()[0], pkMap->GetPlotScenarioData(1, 2)->m_ucCultureOwner, pkMap->GetPlotScenarioData(0, 0)->m_ucCultureOwner));
		map.CommandManager.Undo();
		Assert.Equal(((byte)0xFF, (byte)0xFF), (pkMap->GetPlotScenarioData(1, 2)->m_ucCultureOwner, pkMap->GetPlotScenarioData(0, 0)->m_ucCultureOwner));
		map.CommandManager.Redo();
		Assert.Equal(((byte)34, (byte)34), (pkMap->GetPlotScenarioData(1, 2)->m_ucCultureOwner, pkMap->GetPlotScenarioData(0, 0)->m_ucCultureOwner));
	}
}
