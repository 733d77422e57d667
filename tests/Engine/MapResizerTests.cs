/*
 * Checks MapResizer, which fills a destination map from a source map grown or cut on each side by
 * ResizeOptions, and the size limit it shares with MapScaler. Setting the properties in an object
 * initializer is enough to run the resize, and no method is called. Plots, visibility, plot mod
 * data, units, cities and start positions shift by the left and top expansion. A unit that falls
 * outside the new grid is dropped.
 */
using System;
using System.Linq;
using WorldBuilderEngine;
using Xunit;

public unsafe class MapResizerTests
{
	[Fact]
	public void EmptySourceGivesABlankMapOfTheExpansionsSize()
	{
		Map map = MapTests.Sized(5, 3);

		// MapTests.Sized builds the map; plot (4, 2) below is its last.
		Assert.Equal((5u, 3u, 15u), (map.MapWidth, map.MapHeight, map.PlotCount));
		CvWorldBuilderMap.PlotMapData* pkPlot = MapTests.Native(map)->GetPlot(4, 2);
		// A blank plot has the first terrain and no feature, resource or owner.
		Assert.Equal((0, 0xFF, 0xFF, 0xFF), (pkPlot->m_ucTerrain, pkPlot->m_ucFeature, pkPlot->m_ucResource, MapTests.Native(map)->GetPlotScenarioData(4, 2)->m_ucCultureOwner));
	}

	[Fact]
	public void ResizeCopiesTheKeptPlotsAndMovesWhatStandsOnThem()
	{
		Map source = MapTests.Sized(4, 3);
		CvWorldBuilderMap* pkSource = MapTests.Native(source);
		for (uint y = 0; y < 3; ++y)
			for (uint x = 0; x < 4; ++x)
				pkSource->GetPlot(x, y)->m_ucTerrain = (byte)(10 * y + x + 1);
		pkSource->setVisibility(1, 1, 2, true);
		pkSource->m_akUnits[0].m_usX = 1;
		pkSource->m_akUnits[0].m_usY = 2;
		pkSource->m_akUnits[1].m_usX = 3;
		// Unit 1 stands in column 3, which the cut removes.
		pkSource->m_akUnits[1].m_iHealth = 7;
		pkSource->m_uiNumUnits = 2;
		pkSource->m_akCities[0].m_usY = 2;
		pkSource->m_uiNumCities = 1;
		pkSource->m_uiNumPlayers = 2;
		pkSource->GetPlayer(0)->m_iStartPosX = 1;
		pkSource->GetPlayer(0)->m_iStartPosY = 1;
		CustomType format = new CustomType(source.Mod.ModuleBuilder);
		format.AddField(new CustomField(typeof(float), "Depth", 0f));
		source.PlotModDataFormat = format;
		// The mod data at (1, 1) should follow its plot to the plot's new place.
		MapTests.Set(source.GetModDataForPlot(new MapLocation(1, 1)), "Depth", 2f);
		Map map = new Map(null);

		// One column added on the left, two cut on the right, the top row cut, two rows added below.
		new MapResizer { SourceMap = source, DestinationMap = map, Options = new MapResizer.ResizeOptions { LeftExpansion = 1, RightExpansion = -2, TopExpansion = -1, BottomExpansion = 2 } };

		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		Assert.Equal((3u, 4u), (map.MapWidth, map.MapHeight));
		// (1, 0) is source (0, 1) = 11 and (2, 1) is source (1, 2) = 22; column 0 and rows 2 and 3
		// are new and hold terrain 0.
		Assert.Equal(new byte[] { 0, 11, 12, 0, 21, 22, 0, 0 }, new[] { pkMap->GetPlot(0, 0)->m_ucTerrain, pkMap->GetPlot(1, 0)->m_ucTerrain, pkMap->GetPlot(2, 0)->m_ucTerrain,
			pkMap->GetPlot(0, 1)->m_ucTerrain, pkMap->GetPlot(1, 1)->m_ucTerrain, pkMap->GetPlot(2, 1)->m_ucTerrain, pkMap->GetPlot(1, 2)->m_ucTerrain, pkMap->GetPlot(2, 3)->m_ucTerrain });
		// The visibility set at source (1, 1) has moved to (2, 0).
		Assert.True(pkMap->getVisibility(2, 0, 2));
		Assert.Equal(2f, MapTests.Get(map.GetModDataForPlot(new MapLocation(2, 0)), "Depth"));
		Assert.Equal((1u, 2, 1), (pkMap->m_uiNumUnits, (int)pkMap->m_akUnits[0].m_usX, (int)pkMap->m_akUnits[0].m_usY));
		Assert.Equal((1u, 1, 1), (pkMap->m_uiNumCities, (int)pkMap->m_akCities[0].m_usX, (int)pkMap->m_akCities[0].m_usY));
		// Player 0's start (1, 1) moves to (2, 0); player 1's start was never set and reads
		// uint.MaxValue in both coordinates.
		Assert.Equal(new MapLocation(2, 0), map.GetPlayer(0).StartPosition);
		Assert.Equal(new MapLocation(uint.MaxValue, uint.MaxValue), map.GetPlayer(1).StartPosition);
	}

	[Fact]
	public void ADestinationOfMorePlotsThanAMapHoldsIsRefused()
	{
		Map source = MapTests.Sized(6, 5);
		Map map = MapTests.Sized(6, 5);
		byte[] abyBefore = CommandsTests.Bytes(map);

		// 200 x 200 plots, by growing and by scaling.
		new MapResizer { Options = new MapResizer.ResizeOptions { RightExpansion = 194, BottomExpansion = 195 }, SourceMap = source, DestinationMap = map };
		new MapScaler { DestinationWidth = 200, DestinationHeight = 200, SourceMap = source, DestinationMap = map };

		Assert.True(abyBefore.SequenceEqual(CommandsTests.Bytes(map)), "The destination changed");
	}
}
