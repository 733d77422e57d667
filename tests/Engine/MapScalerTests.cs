/*
 * Checks MapScaler, which rebuilds a destination map at DestinationWidth by DestinationHeight from
 * a source map, taking each new plot from the source plot it scales from. The scale runs when the
 * properties are set in the initializer, and again when a size or Options changes, while the
 * source stays as it was. With no option set, terrain, continent and resources are carried.
 * ScalingOptions add height, features with natural wonders, or rivers, and a river scaled up is
 * kept on the edge copies rather than on every copy of its plot.
 */
using System;
using WorldBuilderEngine;
using Xunit;
using PlotFlags = CvWorldBuilderMap.PlotMapData.PlotFlags;
using PlotHeight = CvWorldBuilderMap.PlotMapData.PlotHeight;

public unsafe class MapScalerTests
{
	/// <summary>
	/// A 4 x 2 map named Islands: plot (x, y) has terrain 10 * y + x + 1, continent y + 1,
	/// resource x, amount 5.
	/// </summary>
	static Map Source()
	{
		Map source = MapTests.Sized(4, 2);
		CvWorldBuilderMap* pkSource = MapTests.Native(source);
		MapTests.SetText(pkSource->m_szMapName, "Islands");
		for (uint y = 0; y < 2; ++y)
		{
			for (uint x = 0; x < 4; ++x)
			{
				CvWorldBuilderMap.PlotMapData* pkPlot = pkSource->GetPlot(x, y);
				// Terrain 10 * y + x + 1 shows which source plot each value came from: for example
				// (3, 1) holds 14.
				pkPlot->m_ucTerrain = (byte)(10 * y + x + 1);
				pkPlot->m_ucContinent = (byte)(y + 1);
				pkPlot->m_ucResource = (byte)x;
				pkPlot->m_ucResourceAmount = 5;
			}
		}
		return source;
	}

	[Fact]
	public void ScaledMapTakesEachPlotFromTheSourcePlotItScalesFrom()
	{
		Map source = Source();
		Map map = new Map(null);
		MapScaler scaler = new MapScaler { SourceMap = source, DestinationMap = map, DestinationWidth = 8, DestinationHeight = 4 };

		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		Assert.Equal((8u, 4u, 32u, "Islands"), (map.MapWidth, map.MapHeight, map.PlotCount, map.MapName));
		// Doubling maps (x, y) to source (x / 2, y / 2): (0, 0) and (1, 1) both read 1, (2, 0)
		// reads 2, and (7, 3) reads source (3, 1) = 14.
		Assert.Equal(new byte[] { 1, 1, 2, 14 }, new[] { pkMap->GetPlot(0, 0)->m_ucTerrain, pkMap->GetPlot(1, 1)->m_ucTerrain, pkMap->GetPlot(2, 0)->m_ucTerrain, pkMap->GetPlot(7, 3)->m_ucTerrain });
		// (7, 3) has continent 1 + 1 = 2; (5, 0) is source (2, 0), with resource 2 and amount 5.
		Assert.Equal(new byte[] { 2, 2, 5 }, new[] { pkMap->GetPlot(7, 3)->m_ucContinent, pkMap->GetPlot(5, 0)->m_ucResource, pkMap->GetPlot(5, 0)->m_ucResourceAmount });
		// The rest of a plot is blank: no improvement and no owner.
		Assert.Equal((0xFF, 0xFF), (pkMap->GetPlotScenarioData(7, 3)->m_ucImprovement, pkMap->GetPlotScenarioData(7, 3)->m_ucCultureOwner));

		// Setting the size again rescales at once; at 2 x 1, (1, 0) reads source (2, 0) = 3.
		scaler.DestinationWidth = 2;
		scaler.DestinationHeight = 1;
		Assert.Equal((2u, 1u), (map.MapWidth, map.MapHeight));
		Assert.Equal(new byte[] { 1, 3 }, new[] { pkMap->GetPlot(0, 0)->m_ucTerrain, pkMap->GetPlot(1, 0)->m_ucTerrain });
		// The source keeps its 4 x 2 size and its terrain.
		Assert.Equal((4u, 2u, 14), (source.MapWidth, source.MapHeight, (int)MapTests.Native(source)->GetPlot(3, 1)->m_ucTerrain));
	}

	[Fact]
	public void EachOptionCarriesOnlyItsOwnPartOfThePlot()
	{
		Map source = Source();
		CvWorldBuilderMap.PlotMapData* pkPlot = MapTests.Native(source)->GetPlot(1, 0);
		pkPlot->m_eHeight = PlotHeight.Mountains;
		pkPlot->m_ucFeature = 3;
		pkPlot->m_ucNaturalWonder = 4;
		pkPlot->m_eFlags = PlotFlags.Rivers;
		Map map = new Map(null);
		// The size matches the source, so (1, 0) takes exactly source (1, 0).
		MapScaler scaler = new MapScaler { SourceMap = source, DestinationMap = map, DestinationWidth = 4, DestinationHeight = 2 };
		CvWorldBuilderMap.PlotMapData* pkTo = MapTests.Native(map)->GetPlot(1, 0);

		// Each option carries only its own part; the other parts stay Flat, 0xFF or None, and the
		// natural wonder goes with Features.
		scaler.Options = new MapScaler.ScalingOptions { Mountains = true };
		Assert.Equal((PlotHeight.Mountains, (byte)0xFF, (byte)0xFF, PlotFlags.None), (pkTo->m_eHeight, pkTo->m_ucFeature, pkTo->m_ucNaturalWonder, pkTo->m_eFlags));
		scaler.Options = new MapScaler.ScalingOptions { Features = true };
		Assert.Equal((PlotHeight.Flat, (byte)3, (byte)4, PlotFlags.None), (pkTo->m_eHeight, pkTo->m_ucFeature, pkTo->m_ucNaturalWonder, pkTo->m_eFlags));
		scaler.Options = new MapScaler.ScalingOptions { Rivers = true };
		Assert.Equal((PlotHeight.Flat, (byte)0xFF, (byte)0xFF, PlotFlags.Rivers), (pkTo->m_eHeight, pkTo->m_ucFeature, pkTo->m_ucNaturalWonder, pkTo->m_eFlags));
	}

	[Fact]
	public void ScalingUpKeepsARiverOnOneEdgeNotOnEveryCopyOfItsPlot()
	{
		Map source = Source();
		MapTests.Native(source)->GetPlot(1, 1)->m_eFlags = PlotFlags.Rivers;
		Map map = new Map(null);
		new MapScaler { SourceMap = source, DestinationMap = map, Options = new MapScaler.ScalingOptions { Rivers = true }, DestinationWidth = 8, DestinationHeight = 4 };

		// Source (1, 1) becomes plots 2 and 3 of rows 2 and 3: the east edge is on column 3, the southern ones on row 2.
		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		// (3, 2) takes all three edges, while (2, 3) takes none.
		Assert.Equal(new[] { PlotFlags.RiverSouthEast | PlotFlags.RiverSouthWest, PlotFlags.Rivers, PlotFlags.None, PlotFlags.RiverEast },
			new[] { pkMap->GetPlot(2, 2)->m_eFlags, pkMap->GetPlot(3, 2)->m_eFlags, pkMap->GetPlot(2, 3)->m_eFlags, pkMap->GetPlot(3, 3)->m_eFlags });
	}
}
