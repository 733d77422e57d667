/*
 * Besides the map's round trip through a file, it puts the engine's undoable commands to work:
 * adding a player, a city and a unit, and then a paint stroke that is undone. It also runs a
 * background import of a file in the older text format, with Main blocking on an event until the
 * loader reports back. The optional window connects a selection style's paint events to one
 * continuous command per stroke.
 */
using System;
using System.Drawing;
using WorldBuilderEngine;
using WorldBuilderEngine.Commands;

/// <summary>
/// Builds a mod and a map sized through MapResizer, saves the map to the path given on the command
/// line, loads it into a second map and prints both.
/// </summary>
static class Program
{
	static void Print(string sTitle, Map map)
	{
		Console.WriteLine("{0}: {1} x {2} plots, world type '{3}', {4} players, file '{5}'", sTitle, map.MapWidth, map.MapHeight, map.WorldType, map.PlayerCount, map.FileName);
	}

	static int Main(string[] args)
	{
		// With no path there is nothing to save to, so the program prints its usage and exits with
		// 1.
		if (args.Length < 1)
		{
			Console.WriteLine("usage: EngineExample <map file> [--view]");
			return 1;
		}

		Mod mod = new Mod();
		foreach (string sType in new[] { "GRASS", "COAST" })
		{
			// Water is set only for COAST, and LandUnit below only for GRASS; each pass adds one
			// entry of every kind under a TERRAIN_, FEATURE_ or similar prefix.
			mod.AddTerrainType(new TerrainCreationInfo { Type = "TERRAIN_" + sType, Water = sType == "COAST" });
			mod.AddFeatureType(new FeatureCreationInfo { Type = "FEATURE_" + sType, TerrainBooleans = new[] { true, false } });
			mod.AddNaturalWonderType(new FeatureCreationInfo { Type = "WONDER_" + sType, TerrainBooleans = new[] { true, false } });
			mod.AddResourceType(new ResourceCreationInfo { Type = "RESOURCE_" + sType, TerrainBooleans = new[] { true, true } });
			mod.AddImprovementType(new ImprovementCreationInfo { Type = "IMPROVEMENT_" + sType, ResourceBooleans = new[] { true, true } });
			mod.AddUnitType(new UnitTypeCreationInfo { Type = "UNIT_" + sType, LandUnit = sType == "GRASS" });
			mod.AddContinentType("CONTINENT_" + sType, Color.Green);
		}
		Console.WriteLine("mod: {0} terrains, {1} features, {2} wonders, {3} resources, {4} improvements, {5} units, {6} continents", mod.TerrainTypes.Length, mod.FeatureTypes.Length,
			mod.NaturalWonderTypes.Length, mod.ResourceTypes.Length, mod.ImprovementTypes.Length, mod.UnitTypes.Length, mod.ContinentTypes.Length);

		Map map = new Map(mod);
		// The resizer itself is not kept; map is read afterward through Print.
		new MapResizer { SourceMap = new Map(mod), DestinationMap = map, Options = new MapResizer.ResizeOptions { RightExpansion = 40, BottomExpansion = 24 } };
		map.WorldType = "WORLDSIZE_SMALL";
		Print("built", map);
		// The commands run in this order, so player 0 exists before the city and the unit name it.
		foreach (Command command in new Command[] { new AddPlayer(new PlayerCreationInfo { LeaderName = "Ada", CivName = "Northland" }, false), new AddCity(new MapLocation(3, 4), "Harbour", 0), new AddUnit(new MapLocation(3, 4), 0, 0) })
			map.CommandManager.Do(command);
		// The city is looked up at the same location (3, 4) that AddCity was given.
		Console.WriteLine("player {0} of {1}, city {2}, unit of player {3} at health {4}", map.GetPlayer(0).LeaderName, map.GetPlayer(0).CivName, map.GetCity(new MapLocation(3, 4)).Name, map.GetUnit(0).Owner, map.GetUnit(0).Health);

		// A paint stroke of coast along a row, then undone: the row is grass again.
		PaintTerrain paint = new PaintTerrain(1);
		PlotSet row = new PlotSet(3);
		row.Add(5, 5); row.Add(6, 5); row.Add(7, 5);
		// Begin, Paint and End wrap the whole row in one command, so the single Undo that follows
		// reverts all three plots.
		map.CommandManager.BeginContinuousCommand(paint); paint.Paint(row); map.CommandManager.EndContinuousCommand(paint);
		map.CommandManager.Undo();
		Console.WriteLine("'{0}' done and undone: {1} to undo, {2} to redo", paint.Description, map.CommandManager.UndoStackSize, map.CommandManager.RedoStackSize);

		// On a failed save the program exits with 1 and never tries to load.
		if (!map.Save(args[0]))
			return 1;

		Map loaded = new Map(mod);
		if (!loaded.Load(args[0]))
			return 1;
		Print("loaded", loaded);
		Print("scaled", new MapScaler { SourceMap = loaded, DestinationMap = new Map(mod), DestinationWidth = 80, DestinationHeight = 48 }.DestinationMap);

		// A small file of the older text format, imported on the converter's thread.
		System.IO.File.WriteAllText(args[0] + ".wbs", "BeginMap\n\tgrid width=6\n\tgrid height=4\nEndMap\nBeginPlot\n\tx=1,y=2\n\tPlotType=1\nEndPlot\n");
		// The event starts unset, so WaitOne blocks until the loader's callback sets it.
		System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false);
		// Set runs after both branches, so the wait below ends whether the import succeeded or
		// failed.
		CivIVWorldBuilderMapLoader loader = new CivIVWorldBuilderMapLoader { LoadComplete = (sender, e) => { if (e.Success) Print("imported", e.Map); else Console.WriteLine(e.Error); done.Set(); } };
		loader.Load(args[0] + ".wbs", mod);
		done.WaitOne();

		// With --view, the loaded map in a window, where the strokes of a hex brush paint coast.
		if (Array.IndexOf(args, "--view") > 0)
		{
			Engine.Startup();
			MapView view = new MapView { Dock = System.Windows.Forms.DockStyle.Fill, Map = loaded };
			PaintSelectionStyle style = new PaintSelectionStyle { MapBrush = new HexBrush { Size = 2 } };
			// The stroke stays null until the first BeginPaint; each stroke then gets its own
			// command, and Paint and EndPaint act on that same object.
			PaintTerrain stroke = null;
			style.BeginPaint += (sender, e) => loaded.CommandManager.BeginContinuousCommand(stroke = new PaintTerrain(1));
			style.Paint += (sender, e) => stroke.Paint(view.Selection);
			style.EndPaint += (sender, e) => loaded.CommandManager.EndContinuousCommand(stroke);
			view.SelectionStyle = style;
			System.Windows.Forms.Form form = new System.Windows.Forms.Form { Text = loaded.FileName, ClientSize = new Size(800, 600) };
			form.Controls.Add(view);
			// Run blocks until the form closes, and Main then returns 0.
			System.Windows.Forms.Application.Run(form);
		}
		return 0;
	}
}
