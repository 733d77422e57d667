/*
 * Checks which plots the hex and square brushes pick on a 10 by 8 map, with and without column
 * wrap, and that PlotSet batches its Updated event. Plots runs a brush at one location into a
 * fresh PlotSet and returns the covered plots sorted, so each test compares against a fixed list
 * whatever order the brush visits them in.
 */
using System.Collections.Generic;
using System.Linq;
using WorldBuilderEngine;
using Xunit;

public class BrushTests
{
	static List<(uint, uint)> Plots(IMapBrush brush, uint x, uint y, bool bWrap)
	{
		PlotSet plots = new PlotSet(256);
		brush.GetPlots(new MapSize(10, 8), new MapLocation(x, y), bWrap, plots);
		// Tuples sort by X first, then Y, which is the order the expected lists are written in.
		return Enumerable.Range(0, plots.Size).Select(i => (plots.GetAt(i).X, plots.GetAt(i).Y)).OrderBy(p => p).ToList();
	}

	[Fact]
	public void HexBrushCoversTheCentreAndItsSixNeighbours()
	{
		HexBrush brush = new HexBrush { Size = 2 };
		// Odd rows sit half a plot to the right: the neighbours above and below are x and x + 1 for
		// an odd row, x - 1 and x for an even one.
		Assert.Equal(new List<(uint, uint)> { (4, 5), (5, 4), (5, 5), (5, 6), (6, 4), (6, 5), (6, 6) }, Plots(brush, 5, 5, false));
		// Row 4 is even, so the neighbours in rows 3 and 5 are columns 3 and 4; (3, 4) and (5, 4)
		// complete the ring.
		Assert.Equal(new List<(uint, uint)> { (3, 3), (3, 4), (3, 5), (4, 3), (4, 4), (4, 5), (5, 4) }, Plots(brush, 4, 4, false));
	}

	[Fact]
	public void HexBrushDropsOrWrapsPlotsPastTheEdge()
	{
		HexBrush brush = new HexBrush { Size = 2 };
		// Row 0 is even, so the neighbours in row 1 are columns -1 and 0. Without wrap, column -1
		// and row -1 are dropped. With wrap, column -1 becomes 9 but row -1 is still dropped.
		Assert.Equal(new List<(uint, uint)> { (0, 0), (0, 1), (1, 0) }, Plots(brush, 0, 0, false));
		Assert.Equal(new List<(uint, uint)> { (0, 0), (0, 1), (1, 0), (9, 0), (9, 1) }, Plots(brush, 0, 0, true));
	}

	[Fact]
	public void SquareBrushClampsAtTheEdgesAndWrapsColumnsOnly()
	{
		SquareBrush brush = new SquareBrush();
		// The default square brush covers 3 by 3 plots around an inner location.
		Assert.Equal(9, Plots(brush, 5, 5, false).Count);
		Assert.Equal(new List<(uint, uint)> { (0, 0), (0, 1), (1, 0), (1, 1) }, Plots(brush, 0, 0, false));
		Assert.Equal(new List<(uint, uint)> { (8, 6), (8, 7), (9, 6), (9, 7) }, Plots(brush, 9, 7, false));
		// At the corner (9, 7) with wrap, column 10 becomes column 0 but row 8 is not added.
		Assert.Equal(new List<(uint, uint)> { (0, 6), (0, 7), (8, 6), (8, 7), (9, 6), (9, 7) }, Plots(brush, 9, 7, true));
		Assert.Equal(new List<(uint, uint)> { (0, 0), (0, 1), (1, 0), (1, 1), (9, 0), (9, 1) }, Plots(brush, 0, 0, true));
	}

	[Fact]
	public void PlotSetRaisesUpdatedOnceForABatch()
	{
		// Only three plots are added, so the capacity of 4 is never exceeded.
		PlotSet plots = new PlotSet(4);
		int iUpdates = 0;
		plots.Updated += (sender, args) => ++iUpdates;

		plots.Add(1, 1);
		Assert.Equal(1, iUpdates);

		// Inside a batch, the adds raise nothing until EndUpdate raises a single Updated.
		plots.BeginUpdate();
		plots.Add(2, 2);
		plots.Add(3, 3);
		Assert.Equal(1, iUpdates);
		plots.EndUpdate();
		Assert.Equal(2, iUpdates);

		// A batch with no changes raises no Updated at all.
		plots.BeginUpdate();
		plots.EndUpdate();
		Assert.Equal(2, iUpdates);
		Assert.Equal(3, plots.Size);
	}
}
