using System;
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
		if (args.Length != 1)
		{
			Console.WriteLine("usage: EngineExample <map file>");
			return 1;
		}

		Mod mod = new Mod();

		Map map = new Map(mod);
		new MapResizer { SourceMap = new Map(mod), DestinationMap = map, Options = new MapResizer.ResizeOptions { RightExpansion = 40, BottomExpansion = 24 } };
		map.WorldType = "WORLDSIZE_SMALL";
		Print("built", map);
		foreach (Command command in new Command[] { new AddPlayer(new PlayerCreationInfo { LeaderName = "Ada", CivName = "Northland" }, false), new AddCity(new MapLocation(3, 4), "Harbour", 0), new AddUnit(new MapLocation(3, 4), 0, 0) })
			map.CommandManager.Do(command);
		Console.WriteLine("player {0} of {1}, city {2}, unit of player {3} at health {4}", map.GetPlayer(0).LeaderName, map.GetPlayer(0).CivName, map.GetCity(new MapLocation(3, 4)).Name, map.GetUnit(0).Owner, map.GetUnit(0).Health);

		if (!map.Save(args[0]))
			return 1;

		Map loaded = new Map(mod);
		if (!loaded.Load(args[0]))
			return 1;
		Print("loaded", loaded);
		return 0;
	}
}
