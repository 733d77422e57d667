/*
 * Drives a map view inside a shown form and checks what reaches the native renderer. The View
 * subclass calls the protected mouse handlers directly, so clicks, moves, presses and releases
 * arrive without real input. Show loads a resized map at zoom 1 with the world origin at the
 * view's centre, and At turns plot coordinates into view points on that layout. Vis reads the
 * renderer's private pointer so tests can compare its fields with the view's properties. xUnit
 * builds a new instance for each test, so every test gets its own started engine and form, and
 * Dispose closes them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using WorldBuilderEngine;
using WorldBuilderEngine.Commands;
using Xunit;

public unsafe class MapViewTests : IDisposable
{
	class View : MapView
	{
		/// <summary>
		/// Every synthetic event is one left-button click at the given point, with no wheel
		/// movement.
		/// </summary>
		static MouseEventArgs LeftButton(Point k) { return new MouseEventArgs(MouseButtons.Left, 1, k.X, k.Y, 0); }
		public void ClickAt(Point k) { OnMouseClick(LeftButton(k)); }
		public void MoveTo(Point k) { OnMouseMove(LeftButton(k)); }
		public void Press(Point k) { OnMouseDown(LeftButton(k)); }
		public void Release(Point k) { OnMouseUp(LeftButton(k)); }
	}

	/// <summary>
	/// The docked view fills this 400 by 300 client area; half of its display size is the offset At
	/// adds.
	/// </summary>
	Form m_pmForm = new Form { ClientSize = new Size(400, 300) };
	View m_pmView = new View { Dock = DockStyle.Fill };

	public MapViewTests()
	{
		Engine.Startup();
		m_pmForm.Controls.Add(m_pmView);
		// Showing the form creates the window handles and starts the view's redraw timer.
		m_pmForm.Show();
	}

	public void Dispose()
	{
		m_pmForm.Dispose();
	}

	// The view's renderer vis (reflection cannot read a pointer field here, so a reader is emitted).
	CvStrategicViewVis* Vis()
	{
		// The method is owned by MapView and skips visibility checks, so its IL may load that
		// type's private field.
		DynamicMethod pmRead = new DynamicMethod("Vis", typeof(IntPtr), new[] { typeof(MapView) }, typeof(MapView), true);
		ILGenerator pmIL = pmRead.GetILGenerator();
		pmIL.Emit(OpCodes.Ldarg_0);
		pmIL.Emit(OpCodes.Ldfld, typeof(MapView).GetField("m_pkMapVis", BindingFlags.Instance | BindingFlags.NonPublic));
		pmIL.Emit(OpCodes.Ret);
		// The pointer comes back as an IntPtr, which Invoke boxes and the casts turn back into the
		// vis pointer.
		return (CvStrategicViewVis*)(IntPtr)pmRead.Invoke(null, new object[] { m_pmView });
	}

	// Shows the map at zoom 1 with world point (0, 0) at the centre of the view.
	Map Show(int iWidth, int iHeight, Mod mod = null)
	{
		Map map = new Map(mod);
		// Built the same way as MapTests.Sized, but with the given mod on both maps.
		new MapResizer { SourceMap = new Map(mod), DestinationMap = map, Options = new MapResizer.ResizeOptions { RightExpansion = iWidth, BottomExpansion = iHeight } };
		m_pmView.Map = map;
		m_pmView.Zoom = 1.0f;
		// PointF.Empty is world (0, 0). At zoom 1 one world unit is one view pixel, which At
		// relies on.
		m_pmView.CenterCamera(PointF.Empty);
		return map;
	}

	// The point of the view over plot (x, y)'s centre, moved by (dx, dy): plots are 222 across and
	// 192 a row, 256 high, odd rows half a plot right.
	Point At(int x, int y, int dx = 0, int dy = 0)
	{
		// For example, At(2, 3) is (2 * 222 + 111 + 111, 3 * 192 + 128) = (666, 704) from the
		// world origin, then shifted by half the display.
		return new Point(x * 222 + 111 + (y & 1) * 111 + dx + m_pmView.DisplayRectangle.Width / 2, y * 192 + 128 + dy + m_pmView.DisplayRectangle.Height / 2);
	}

	List<(uint, uint)> Selection()
	{
		// Sorting makes the comparisons independent of the order in which the selection stores its
		// plots.
		return Enumerable.Range(0, m_pmView.Selection.Size).Select(i => (m_pmView.Selection[i].X, m_pmView.Selection[i].Y)).OrderBy(p => p).ToList();
	}

	[Fact]
	public void SettingAMapAttachesItToTheRendererAndRaisesMapChanged()
	{
		int iChanged = 0;
		m_pmView.MapChanged += (s, e) => ++iChanged;
		Map map = MapTests.Sized(6, 4);

		m_pmView.Map = map;
		// MapChanged fires once for the assignment, and the vis points at the same native map the
		// Map owns.
		Assert.Equal(1, iChanged);
		Assert.True(Vis()->m_pkMap == MapTests.Native(map));
		Assert.Equal(new MapSize(6, 4), m_pmView.MapSize);

		m_pmView.Map = null;
		Assert.True(Vis()->m_pkMap == null);
	}

	[Fact]
	public void DisposingTheViewStopsItsRedrawTimer()
	{
		// The redraw timer is a private field of the FGXControl base and runs while the view is
		// shown.
		System.Windows.Forms.Timer pmTimer = (System.Windows.Forms.Timer)typeof(FGXWinformsRendering.FGXControl).GetField("m_pmRedrawTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_pmView);
		Assert.True(pmTimer.Enabled);
		// Disposing the form disposes the docked view with it, which must stop the timer.
		m_pmForm.Dispose();
		Assert.False(pmTimer.Enabled);
	}

	[Fact]
	public void ZoomIsClampedBetweenASixteenthAndOne()
	{
		// Values above 1 become 1 and values below a sixteenth become 0.0625; 0.5 is in range and
		// reaches the vis unchanged.
		m_pmView.Zoom = 4.0f;
		Assert.Equal(1.0f, Vis()->m_fZoom);
		m_pmView.Zoom = 0.01f;
		Assert.Equal(0.0625f, m_pmView.Zoom);
		m_pmView.Zoom = 0.5f;
		Assert.Equal(0.5f, Vis()->m_fZoom);
	}

	[Fact]
	public void WorldViewMovesTheCameraOverFramesToFrameTheWholeMap()
	{
		Show(20, 10);
		m_pmView.WorldView = true;
		Stopwatch kTime = Stopwatch.StartNew();
		// Pumps messages for 1.5 seconds so the timer draws frames and the camera moves toward the
		// world view.
		while (kTime.ElapsedMilliseconds < 1500)
		{
			Application.DoEvents();
		}

		// The map with its margins, 20 * 222 + 68 by 10 * 192 + 1024, centred and fitted.
		Rectangle kDisplay = m_pmView.DisplayRectangle;
		Assert.True(m_pmView.FPS > 0.0f);
		// Zoom is the smaller of the two fits, compared to four decimals, and the camera sits at
		// half of 4508 and 2944.
		Assert.Equal(Math.Min(kDisplay.Width / 4508.0f, kDisplay.Height / 2944.0f), Vis()->m_fZoom, 4);
		Assert.Equal((2254.0f, 1472.0f), (Vis()->m_fX, Vis()->m_fY));
	}

	[Fact]
	public void AClickSelectsThePlotUnderTheCursor()
	{
		Show(6, 4);
		ClickSelectionStyle pmStyle = new ClickSelectionStyle();
		m_pmView.SelectionStyle = pmStyle;

		// Without MultiSelect a click replaces the selection with the clicked plot.
		m_pmView.ClickAt(At(2, 3));
		Assert.Equal(new List<(uint, uint)> { (2, 3) }, Selection());
		// Above and right of an odd row's plot lies the even row's plot half a plot across.
		m_pmView.ClickAt(At(2, 3, 100, -100));
		Assert.Equal(new List<(uint, uint)> { (3, 2) }, Selection());

		pmStyle.MultiSelect = true;
		m_pmView.ClickAt(At(0, 0));
		// With MultiSelect the click adds (0, 0) and keeps (3, 2).
		Assert.Equal(new List<(uint, uint)> { (0, 0), (3, 2) }, Selection());

		// Off the map nothing changes; with wrap the column left of the first is the last.
		m_pmView.ClickAt(At(-1, 0));
		Assert.Equal(2, m_pmView.Selection.Size);
		m_pmView.WorldWrap = true;
		// The map is 6 wide, so column -1 wraps to column 5.
		m_pmView.ClickAt(At(-1, 0));
		Assert.Equal(new List<(uint, uint)> { (0, 0), (3, 2), (5, 0) }, Selection());
	}

	[Fact]
	public void ADragPaintsTerrainUnderTheBrushThroughAPaintCommand()
	{
		Mod mod = new Mod();
		mod.AddTerrainType(new TerrainCreationInfo { Type = "TERRAIN_GRASS" });
		mod.AddTerrainType(new TerrainCreationInfo { Type = "TERRAIN_PLAINS" });
		Map map = Show(6, 4, mod);
		// A size 1 brush hovering over (1, 1) selects just that plot, as the first check shows.
		PaintSelectionStyle pmStyle = new PaintSelectionStyle { MapBrush = new HexBrush { Size = 1 } };
		PaintTerrain pmCommand = null;
		// The press starts a continuous command, each paint applies it to the current selection,
		// and the release ends it; PaintTerrain(1) paints plains, the second type.
		pmStyle.BeginPaint += (s, e) => map.CommandManager.BeginContinuousCommand(pmCommand = new PaintTerrain(1));
		pmStyle.Paint += (s, e) => pmCommand.Paint(m_pmView.Selection);
		pmStyle.EndPaint += (s, e) => map.CommandManager.EndContinuousCommand(pmCommand);
		m_pmView.SelectionStyle = pmStyle;

		m_pmView.MoveTo(At(1, 1));
		Assert.Equal(new List<(uint, uint)> { (1, 1) }, Selection());
		m_pmView.Press(At(1, 1));
		m_pmView.MoveTo(At(2, 1));
		m_pmView.Release(At(2, 1));
		// This move comes after the release and paints nothing, so (3, 1) keeps grass, type 0.
		m_pmView.MoveTo(At(3, 1));

		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		Assert.Equal((1, 1, 0), (pkMap->GetPlot(1, 1)->m_ucTerrain, pkMap->GetPlot(2, 1)->m_ucTerrain, pkMap->GetPlot(3, 1)->m_ucTerrain));
		// Ending the continuous command leaves it inactive.
		Assert.False(pmCommand.Active);
	}

	[Fact]
	public void HoveringSelectsTheConnectedPlotsOfTheContinentUnderTheCursor()
	{
		Map map = Show(6, 4);
		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		// (3, 2) touches odd row 1's plot (2, 1); (1, 2) does not.
		pkMap->GetPlot(2, 1)->m_ucContinent = 1;
		pkMap->GetPlot(3, 2)->m_ucContinent = 1;
		pkMap->GetPlot(1, 2)->m_ucContinent = 1;
		m_pmView.SelectionStyle = new ContinentSelectionStyle();

		m_pmView.MoveTo(At(2, 1));
		Assert.Equal(new List<(uint, uint)> { (2, 1), (3, 2) }, Selection());
		m_pmView.MoveTo(At(1, 2));
		Assert.Equal(new List<(uint, uint)> { (1, 2) }, Selection());
		m_pmView.MoveTo(At(0, 0));
		// Every plot except the three set above is on continent 0: 6 * 4 - 3 = 21.
		Assert.Equal(21, m_pmView.Selection.Size);
		m_pmView.MoveTo(At(0, 7));
		// Row 7 is off the 4-row map, so hovering there clears the selection.
		Assert.Equal(0, m_pmView.Selection.Size);
	}

	[Fact]
	public void AClickSelectsTheRiverPointAtAPlotsLowestCorner()
	{
		Show(6, 4);
		int iChanged = 0;
		m_pmView.RiverPointSelectionChanged += (s, e) => ++iChanged;
		m_pmView.SelectionStyle = new RiverPointSelectionStyle();
		// Choosing the river point style turns on bit 0x4000 in the renderer flags, and clearing
		// the style turns it off.
		Assert.NotEqual(0, Vis()->m_lFlags & 0x4000);

		// 120 below the centre of a 256-high plot is just above its bottom corner, which picks
		// that plot's river point.
		m_pmView.ClickAt(At(2, 3, 10, 120));
		Assert.Equal(new MapLocation(2, 3), m_pmView.RiverPointSelection);
		Assert.Equal(1, iChanged);

		m_pmView.SelectionStyle = null;
		Assert.Equal(0, Vis()->m_lFlags & 0x4000);
	}

	[Fact]
	public void RenderOptionsReachTheRendererFlags()
	{
		m_pmView.MapRenderFilter = new MapRenderFilter { RenderGrid = true, RenderRivers = true, RenderCities = true };
		m_pmView.WorldWrap = true;
		m_pmView.RenderContinentType = true;

		// The expected value ORs the bits these settings turn on; showing continent type also sets
		// area mode 1.
		Assert.Equal(0x100000 | 0x4 | 0x800 | 0x1000 | 0x200000 | 0x400000, Vis()->m_lFlags);
		Assert.Equal(1, Vis()->m_lAreaMode);
	}
}
