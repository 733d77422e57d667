/*
 * Checks the placement rules of plot commands on an 8 by 6 map built from a small mod of five
 * terrains, four features, one natural wonder, two resources and two improvements. Most tests run
 * a command through DoUndoRedo or PaintUndoRedo from CommandsTests, passing a check and the
 * command's expected text. AssertUnchangedBy checks that a refused command leaves every byte of
 * the map as it was. Setup writes native plot fields directly, which bypasses the rules, so a test
 * can build states such as hills beside a river before the command under test runs.
 */
using System.Linq;
using WorldBuilderEngine;
using WorldBuilderEngine.Commands;
using Xunit;
using static CommandsTests;
using PlotFlags = CvWorldBuilderMap.PlotMapData.PlotFlags;
using PlotHeight = CvWorldBuilderMap.PlotMapData.PlotHeight;

/// <summary>
/// The plot commands that follow the mod's placement rules: terrain with its coast and river
/// fixes, features, natural wonders, resources and improvements, allowed, refused, and forced.
/// </summary>
public unsafe class PlacementTests
{
	/// <summary>
	/// IDs follow the order NewMod adds each catalogue, starting at 0 in each one.
	/// </summary>
	const uint Grass = 0, Plains = 1, Coast = 2, Ocean = 3, Tundra = 4;
	const uint Forest = 0, FloodPlains = 1, Ice = 2, Oasis = 3;
	const uint Wheat = 0, Fish = 1;
	const uint Farm = 0, FishingBoats = 1;
	/// <summary>
	/// 0xFF marks an empty feature, wonder or resource slot, as the checks after removals read it.
	/// </summary>
	const byte None = 0xFF;

	static bool[] Allow(params uint[] auiTypes)
	{
		// Eight slots indexed by type ID; every ID passed must be below 8, and unlisted types stay
		// false.
		bool[] ab = new bool[8];
		foreach (uint ui in auiTypes)
			ab[ui] = true;
		return ab;
	}

	static Mod NewMod()
	{
		Mod mod = new Mod();
		mod.AddTerrainType(new TerrainCreationInfo { Type = "TERRAIN_GRASS" });
		mod.AddTerrainType(new TerrainCreationInfo { Type = "TERRAIN_PLAINS" });
		mod.AddTerrainType(new TerrainCreationInfo { Type = "TERRAIN_COAST", Water = true });
		mod.AddTerrainType(new TerrainCreationInfo { Type = "TERRAIN_OCEAN", Water = true });
		mod.AddTerrainType(new TerrainCreationInfo { Type = "TERRAIN_TUNDRA" });
		// Coast is the terrain the commands give water that lies beside land.
		mod.Coast = Coast;

		mod.AddFeatureType(new FeatureCreationInfo { Type = "FEATURE_FOREST", TerrainBooleans = Allow(Grass, Plains) });
		// Flood plains need grass, flat land and a river.
		mod.AddFeatureType(new FeatureCreationInfo { Type = "FEATURE_FLOOD_PLAINS", TerrainBooleans = Allow(Grass), bRequiresFlatLand = true, bRequiresRiver = true });
		mod.AddFeatureType(new FeatureCreationInfo { Type = "FEATURE_ICE", TerrainBooleans = Allow(Coast, Ocean) });
		// An oasis needs plains with no coast, no river and no oasis beside it.
		mod.AddFeatureType(new FeatureCreationInfo { Type = "FEATURE_OASIS", TerrainBooleans = Allow(Plains), bNoCoast = true, bNoAdjacent = true, bNoRiver = true });
		mod.AddNaturalWonderType(new FeatureCreationInfo { Type = "FEATURE_EVEREST", TerrainBooleans = Allow(Grass), bNoAdjacent = true });

		// Wheat goes on bare plains, or on grass under flood plains.
		mod.AddResourceType(new ResourceCreationInfo { Type = "RESOURCE_WHEAT", TerrainBooleans = Allow(Plains), FeatureBooleans = Allow(FloodPlains), FeatureTerrainBooleans = Allow(Grass) });
		mod.AddResourceType(new ResourceCreationInfo { Type = "RESOURCE_FISH", TerrainBooleans = Allow(Coast, Ocean) });

		mod.AddImprovementType(new ImprovementCreationInfo { Type = "IMPROVEMENT_FARM", TerrainBooleans = Allow(Grass, Plains) });
		// Fishing boats need water and fish.
		mod.AddImprovementType(new ImprovementCreationInfo { Type = "IMPROVEMENT_FISHING_BOATS", WaterImprovement = true, ResourceBooleans = Allow(Fish) });
		return mod;
	}

	/// <summary>
	/// An 8 x 6 map all of one terrain.
	/// </summary>
	static Map NewMap(uint uiTerrain)
	{
		// This class's own NewMap(uint) hides the one imported from CommandsTests, so the
		// mod-taking overload must be named through its class.
		Map map = CommandsTests.NewMap(NewMod());
		for (uint y = 0; y < 6; ++y)
			for (uint x = 0; x < 8; ++x)
				Plot(map, x, y)->m_ucTerrain = (byte)uiTerrain;
		return map;
	}

	static MapLocation At(uint x, uint y)
	{
		return new MapLocation(x, y);
	}

	static void AssertUnchangedBy(Map map, Command command)
	{
		// The command still runs through the command manager; any byte that differs afterwards
		// fails the test.
		byte[] abyBefore = Bytes(map);
		map.CommandManager.Do(command);
		Assert.True(abyBefore.SequenceEqual(Bytes(map)), "A refused command changed the map");
	}

	[Fact]
	public void WaterOnLandBecomesCoastAndTakesTheRiversAndForestAway()
	{
		using (Map map = NewMap(Grass))
		{
			Plot(map, 3, 2)->m_ucFeature = (byte)Forest;
			Plot(map, 3, 2)->m_ucContinent = 1;
			// The river on the east edge of (2, 2) borders (3, 2), which the change below turns to
			// water.
			map.CommandManager.Do(new AddRiver(At(2, 2), (uint)PlotFlags.RiverEast));
			Assert.Equal(PlotFlags.RiverEast, Plot(map, 2, 2)->m_eFlags);

			// Ocean set among land becomes coast, loses its forest and its continent, and the
			// river beside it is cleared.
			DoUndoRedo(map, new ChangeTerrainType(At(3, 2), Ocean), () =>
			{
				Assert.Equal(Coast, Plot(map, 3, 2)->m_ucTerrain);
				Assert.Equal(None, Plot(map, 3, 2)->m_ucFeature);
				Assert.Equal(0, Plot(map, 3, 2)->m_ucContinent);
				Assert.Equal(PlotFlags.None, Plot(map, 2, 2)->m_eFlags);
			}, "Change terrain at (3, 2)");

			// No river goes beside water.
			map.CommandManager.Do(new AddRiver(At(2, 2), (uint)PlotFlags.RiverEast));
			Assert.Equal(PlotFlags.None, Plot(map, 2, 2)->m_eFlags);
		}
	}

	[Fact]
	public void LandInTheOceanMakesCoastAroundIt()
	{
		using (Map map = NewMap(Ocean))
		{
			DoUndoRedo(map, new ChangeTerrainType(At(3, 3), Grass), () =>
			{
				// The new land keeps its terrain, while each of its six water neighbours turns to
				// coast.
				Assert.Equal(Grass, Plot(map, 3, 3)->m_ucTerrain);
				// Odd row: the neighbours above and below are x and x + 1.
				foreach (MapLocation k in new[] { At(2, 3), At(4, 3), At(3, 2), At(4, 2), At(3, 4), At(4, 4) })
					Assert.Equal(Coast, Plot(map, k.X, k.Y)->m_ucTerrain);
				// (2, 2) lies beside (3, 2) but not beside (3, 3), so it stays ocean.
				Assert.Equal(Ocean, Plot(map, 2, 2)->m_ucTerrain);
			}, "Change terrain at (3, 3)");

			// A height on water is refused.
			AssertUnchangedBy(map, new ChangePlotHeight(At(0, 0), 1));
		}
	}

	[Fact]
	public void PaintedLandJoinsTheContinentItTouches()
	{
		using (Map map = NewMap(Ocean))
		{
			Plot(map, 1, 1)->m_ucTerrain = (byte)Grass;
			Plot(map, 1, 1)->m_ucContinent = 4;
			// The stroke returns to (2, 1), so a plot painted twice in one stroke must still undo
			// cleanly.
			MapLocation[] akStroke = { At(2, 1), At(3, 1), At(2, 1) };
			PaintUndoRedo(map, new PaintTerrain(Plains), akStroke, () =>
			{
				Assert.Equal(Plains, Plot(map, 3, 1)->m_ucTerrain);
				// (3, 1) reaches continent 4 through (2, 1), which was painted earlier in the same
				// stroke.
				Assert.Equal(4, Plot(map, 3, 1)->m_ucContinent);
				// (4, 1) is ocean beside the new land, so it becomes coast.
				Assert.Equal(Coast, Plot(map, 4, 1)->m_ucTerrain);
			}, "Paint terrain");
		}

		// A stroke of ocean across land: each painted plot turns to coast once land is beside it,
		// and undo still gives back every byte.
		using (Map map = NewMap(Grass))
		{
			// Every plot in this stroke has grass beside it, so none stays ocean.
			MapLocation[] akStroke = { At(2, 2), At(3, 2), At(4, 2), At(3, 3) };
			PaintUndoRedo(map, new PaintTerrain(Ocean), akStroke, () =>
			{
				Assert.Equal(Coast, Plot(map, 3, 2)->m_ucTerrain);
				Assert.Equal(Coast, Plot(map, 3, 3)->m_ucTerrain);
			}, "Paint terrain");
		}
	}

	[Fact]
	public void FeaturesFollowTheirRules()
	{
		using (Map map = NewMap(Grass))
		{
			Plot(map, 0, 0)->m_ucTerrain = (byte)Ocean;
			// Forest on grass is allowed.
			DoUndoRedo(map, new ChangeFeatureType(At(4, 4), Forest, false), () => Assert.Equal(Forest, Plot(map, 4, 4)->m_ucFeature), "Change feature at (4, 4)");

			// Refused: forest on water, flood plains with no river, flood plains on hills.
			AssertUnchangedBy(map, new ChangeFeatureType(At(0, 0), Forest, false));
			// (5, 2) has no river yet, so flood plains are refused.
			AssertUnchangedBy(map, new ChangeFeatureType(At(5, 2), FloodPlains, false));
			map.CommandManager.Do(new AddRiver(At(5, 2), (uint)PlotFlags.RiverEast));
			// The hills are written straight into the plot, skipping the height command, so the
			// river is in place and only the flat-land rule is left to refuse.
			Plot(map, 5, 2)->m_eHeight = PlotHeight.Hills;
			AssertUnchangedBy(map, new ChangeFeatureType(At(5, 2), FloodPlains, false));

			// Forced: the plot is made flat.
			DoUndoRedo(map, new ChangeFeatureType(At(5, 2), FloodPlains, true), () =>
			{
				// Forcing flood plains flattens the hills rather than refusing.
				Assert.Equal(FloodPlains, Plot(map, 5, 2)->m_ucFeature);
				Assert.Equal(PlotHeight.Flat, Plot(map, 5, 2)->m_eHeight);
			}, "Change feature at (5, 2)");

			// Forced onto water: the plot becomes grass.
			DoUndoRedo(map, new ChangeFeatureType(At(0, 0), Forest, true), () =>
			{
				// Forced forest on ocean turns the plot to grass, which forest allows.
				Assert.Equal(Grass, Plot(map, 0, 0)->m_ucTerrain);
				Assert.Equal(Forest, Plot(map, 0, 0)->m_ucFeature);
			}, "Change feature at (0, 0)");

			// An oasis allows none beside it, even when forced.
			for (uint x = 0; x < 8; ++x)
				Plot(map, x, 4)->m_ucTerrain = (byte)Plains;
			// Row 4 is all plains, so the oasis terrain rule holds.
			map.CommandManager.Do(new ChangeFeatureType(At(2, 4), Oasis, false));
			Assert.Equal(Oasis, Plot(map, 2, 4)->m_ucFeature);
			// (3, 4) is beside the oasis at (2, 4), and forcing does not lift the no-adjacent
			// rule.
			AssertUnchangedBy(map, new ChangeFeatureType(At(3, 4), Oasis, true));
			// Setting None removes the feature.
			DoUndoRedo(map, new ChangeFeatureType(At(2, 4), None, false), () => Assert.Equal(None, Plot(map, 2, 4)->m_ucFeature), "Remove feature at (2, 4)");
		}
	}

	[Fact]
	public void PaintedFeaturesGoOnlyWhereAllowed()
	{
		using (Map map = NewMap(Grass))
		{
			Plot(map, 2, 1)->m_ucTerrain = (byte)Ocean;
			PaintUndoRedo(map, new PaintFeatures(Forest), new[] { At(1, 1), At(2, 1), At(3, 1) }, () =>
			{
				Assert.Equal(Forest, Plot(map, 1, 1)->m_ucFeature);
				Assert.Equal(None, Plot(map, 2, 1)->m_ucFeature);
				Assert.Equal(Forest, Plot(map, 3, 1)->m_ucFeature);
			}, "Paint features");
		}
	}

	[Fact]
	public void NaturalWondersFollowTheirRules()
	{
		using (Map map = NewMap(Grass))
		{
			Plot(map, 6, 3)->m_ucTerrain = (byte)Ocean;
			// Wonder 0 allows grass, so (2, 2) takes it.
			DoUndoRedo(map, new ChangeNaturalWonderType(At(2, 2), 0, false), () => Assert.Equal(0, Plot(map, 2, 2)->m_ucNaturalWonder), "Change natural wonder at (2, 2)");
			// (3, 2) is beside (2, 2), (6, 3) is ocean, and type 7 does not exist, so all three
			// are refused; the last is refused even when forced.
			AssertUnchangedBy(map, new ChangeNaturalWonderType(At(3, 2), 0, false));
			AssertUnchangedBy(map, new ChangeNaturalWonderType(At(6, 3), 0, false));
			AssertUnchangedBy(map, new ChangeNaturalWonderType(At(4, 4), 7, true));

			// Forced beside itself: the neighbour's is taken away.
			DoUndoRedo(map, new ChangeNaturalWonderType(At(3, 2), 0, true), () =>
			{
				// (3, 2) keeps the wonder and (2, 2) loses it.
				Assert.Equal(0, Plot(map, 3, 2)->m_ucNaturalWonder);
				Assert.Equal(None, Plot(map, 2, 2)->m_ucNaturalWonder);
			}, "Change natural wonder at (3, 2)");
		}
	}

	[Fact]
	public void ResourcesFollowTheirRules()
	{
		using (Map map = NewMap(Ocean))
		{
			Plot(map, 4, 2)->m_ucTerrain = (byte)Grass;
			// Fish is allowed on ocean.
			DoUndoRedo(map, new ChangeResourceType(At(1, 1), Fish, false), () => Assert.Equal(Fish, Plot(map, 1, 1)->m_ucResource), "Change resource at (1, 1)");

			// Wheat: on plains, or under flood plains on grass; not on bare grass.
			AssertUnchangedBy(map, new ChangeResourceType(At(4, 2), Wheat, false));
			// Flood plains are written straight in, without the river their own rule needs, so
			// only the resource's rules decide.
			Plot(map, 4, 2)->m_ucFeature = (byte)FloodPlains;
			map.CommandManager.Do(new ChangeResourceType(At(4, 2), Wheat, false));
			Assert.Equal(Wheat, Plot(map, 4, 2)->m_ucResource);

			// Forced onto the ocean: the plot becomes plains, and coast grows around it.
			DoUndoRedo(map, new ChangeResourceType(At(1, 4), Wheat, true), () =>
			{
				// Forced wheat on ocean turns the plot to plains, and the ocean beside it at (0,
				// 4) becomes coast.
				Assert.Equal(Plains, Plot(map, 1, 4)->m_ucTerrain);
				Assert.Equal(Coast, Plot(map, 0, 4)->m_ucTerrain);
			}, "Change resource at (1, 4)");
		}
	}

	[Fact]
	public void ImprovementsFollowTheirRules()
	{
		using (Map map = NewMap(Grass))
		{
			Plot(map, 0, 0)->m_ucTerrain = (byte)Ocean;
			Plot(map, 1, 0)->m_ucTerrain = (byte)Ocean;
			Plot(map, 1, 0)->m_ucResource = (byte)Fish;
			Plot(map, 5, 5)->m_ucTerrain = (byte)Tundra;

			// A farm on grass is allowed.
			DoUndoRedo(map, new ChangeImprovementType(At(3, 3), Farm, false), () => Assert.Equal(Farm, MapTests.Native(map)->GetPlotScenarioData(3, 3)->m_ucImprovement), "Change improvement at (3, 3)");
			// (1, 0) is water with fish, which the fishing boats need.
			DoUndoRedo(map, new ChangeImprovementType(At(1, 0), FishingBoats, false), () => Assert.Equal(FishingBoats, MapTests.Native(map)->GetPlotScenarioData(1, 0)->m_ucImprovement), "Change improvement at (1, 0)");

			// Refused: boats with no fish, a farm on water even when forced, a farm on tundra.
			AssertUnchangedBy(map, new ChangeImprovementType(At(0, 0), FishingBoats, false));
			// The farm's terrain list holds no water, and forcing does not change water into land.
			AssertUnchangedBy(map, new ChangeImprovementType(At(0, 0), Farm, true));
			AssertUnchangedBy(map, new ChangeImprovementType(At(5, 5), Farm, false));

			// Forced onto tundra: the plot becomes grass.
			DoUndoRedo(map, new ChangeImprovementType(At(5, 5), Farm, true), () =>
			{
				// Forcing the farm onto tundra turns the plot to grass, which the farm allows.
				Assert.Equal(Grass, Plot(map, 5, 5)->m_ucTerrain);
				Assert.Equal(Farm, MapTests.Native(map)->GetPlotScenarioData(5, 5)->m_ucImprovement);
			}, "Change improvement at (5, 5)");
		}
	}
}
