/*
 * Exercises a map's save and load round trip, its Saved and Loaded events, its refusal of bad
 * files, its team colours and its reads past the stored counts. The helpers reach the native map
 * record through a non-public accessor and write its fields directly, so a test can set up state
 * without going through commands. Filled builds one map that touches every kind of data. The tests
 * save it to a temporary file, load it into a fresh map and read it back through the managed
 * properties. Mod data uses types generated at runtime, so it is read and written by property name
 * through reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using WorldBuilderEngine;
using WorldBuilderEngine.Commands;
using Xunit;

public unsafe class MapTests
{
	/// <summary>
	/// Calls the map's non-public GetUnmanaged by reflection and unboxes the returned pointer, so
	/// writes through it change the map's own native data.
	/// </summary>
	internal static CvWorldBuilderMap* Native(Map map)
	{
		return (CvWorldBuilderMap*)Pointer.Unbox(typeof(Map).GetMethod("GetUnmanaged", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(map, null));
	}

	internal static void SetText(void* pDest, string sText)
	{
		// A terminator is appended before encoding so the native side sees a null-terminated UTF-8
		// string. The copy takes the whole array, so the destination must have room for every byte
		// plus that terminator.
		byte[] aBytes = Encoding.UTF8.GetBytes(sText + "\0");
		Marshal.Copy(aBytes, 0, (IntPtr)pDest, aBytes.Length);
	}

	internal static Map Sized(int iWidth, int iHeight)
	{
		Map map = new Map(null);
		// The resizer is built and then dropped, so the grid depends on setting its source,
		// destination and options alone; the load test checks that Sized(6, 4) reads back as 6 by
		// 4.
		new MapResizer { SourceMap = new Map(null), DestinationMap = map, Options = new MapResizer.ResizeOptions { RightExpansion = iWidth, BottomExpansion = iHeight } };
		return map;
	}

	internal static object Get(object instance, string sName)
	{
		// The mod data types exist only at runtime, so properties are found by name; an unknown
		// name makes GetProperty return null and the next call throw.
		return instance.GetType().GetProperty(sName).GetValue(instance, null);
	}

	internal static void Set(object instance, string sName, object value)
	{
		instance.GetType().GetProperty(sName).SetValue(instance, value, null);
	}

	// A map with two players, a city state, two teams at war, influence, a city, a unit, a seen
	// plot and per-plot and global mod data.
	static Map Filled()
	{
		Map map = Sized(6, 4);
		CvWorldBuilderMap* pkMap = Native(map);
		SetText(pkMap->m_szMapName, "Islands");
		pkMap->m_iMaxTurns = 300;
		// After loading, 5 reads back as world wrap and random goodies on, with random resources
		// off.
		pkMap->m_uiFlags = 5;
		pkMap->m_uiNumPlayers = 2;
		pkMap->m_uiNumCityStates = 1;
		pkMap->m_uiNumTeams = 2;
		// Only player slot 1 is filled; slot 0 is the other side in the at-war and influence
		// checks.
		CvWorldBuilderMap.Player* pkPlayer = pkMap->GetPlayer(1);
		SetText(&pkPlayer->m_szLeaderName, "Ada");
		pkPlayer->m_ucTeam = 1;
		pkPlayer->m_iGold = 75;
		pkPlayer->m_iStartPosX = 2;
		pkPlayer->m_iStartPosY = 3;
		// City states follow the MaxPlayers major slots, so this slot reads back as
		// GetCityState(0).
		SetText(&pkMap->GetPlayer(CvWorldBuilderMap.MaxPlayers)->m_szCivName, "Port");
		// After team 1 is named, only the first byte of the at-war table is set; it reads back as
		// players 0 and 1 at war, with no open borders.
		SetText(&pkMap->GetTeam(1)->m_szName, "Blue");
		*(byte*)&pkMap->m_isAtWar = 1;
		// Influence is stored in rows of MaxCityStates entries per player, so 1 * MaxCityStates is
		// player 1 on city state 0, read back by GetInfluence(1, 0) as 40.
		pkMap->m_iInfluenceOn[1 * CvWorldBuilderMap.MaxCityStates] = 40;
		SetText(&pkMap->m_akCities[0].m_szName, "Harbour");
		pkMap->m_akCities[0].m_usX = 4;
		pkMap->m_akCities[0].m_usY = 1;
		pkMap->m_akCities[0].m_sPopulation = 3;
		// Records are written first and made visible by raising the count; records past a count
		// read as nothing.
		pkMap->m_uiNumCities = 1;
		pkMap->m_akUnits[0].m_usX = 5;
		// Health is stored scaled: 50000 reads back as 0.5. Flag value 2 reads back as embarked.
		pkMap->m_akUnits[0].m_iHealth = 50000;
		pkMap->m_akUnits[0].m_ucFlags = 2;
		pkMap->m_uiNumUnits = 1;
		pkMap->GetPlot(3, 2)->m_ucTerrain = 7;
		pkMap->GetPlotScenarioData(3, 2)->m_ucRoute = 1;
		// Only team 1 sees plot (3, 2); the load test checks that team 0 does not.
		pkMap->setVisibility(3, 2, 1, true);

		CustomEnum pmEnum = new CustomEnum(map.Mod.ModuleBuilder);
		pmEnum.Members.AddRange(new[] { "Low", "High" });
		CustomType format = new CustomType(map.Mod.ModuleBuilder);
		format.AddField(new CustomField(typeof(bool), "Flooded", false));
		format.AddField(new CustomField(typeof(float), "Depth", 1.5f));
		format.AddField(new CustomField(typeof(string), "Label", "none"));
		// The default of 1 is the second member, High, which untouched plots report after loading.
		format.AddField(new CustomField(pmEnum.GenerateType(), "Level", 1));
		// The format is assigned before any plot data is fetched, so the fetched object carries
		// the fields set below.
		map.PlotModDataFormat = format;
		object plot = map.GetModDataForPlot(new MapLocation(3, 2));
		Set(plot, "Flooded", true);
		Set(plot, "Depth", 4.25f);
		Set(plot, "Label", "reef");
		// The generated enum type is taken from the value the field already holds, and 0 turns
		// that value to Low.
		Set(plot, "Level", Enum.ToObject(Get(plot, "Level").GetType(), 0));

		CustomType globals = new CustomType(map.Mod.ModuleBuilder);
		globals.AddField(new CustomField(typeof(string), "Author", ""));
		// The globals object is created straight from its generated type and then handed to the
		// map with its format.
		object global = Activator.CreateInstance(globals.GenerateType());
		Set(global, "Author", "me");
		map.ModGlobalsDataFormat = globals;
		map.ModGlobals = global;
		return map;
	}

	[Fact]
	public void SaveThenLoadKeepsEveryKindOfData()
	{
		string sPath = Path.GetTempFileName();
		Assert.True(Filled().Save(sPath));
		// A fresh map with no mod shows that every value checked below came from the file.
		Map map = new Map(null);

		Assert.True(map.Load(sPath));

		CvWorldBuilderMap* pkMap = Native(map);
		Assert.Equal("Islands", map.MapName);
		Assert.Equal(300u, map.MaxTurns);
		Assert.True(map.WorldWrap && map.RandomGoodies && !map.RandomResources);
		Assert.Equal((6u, 4u, 2u, 1u, 2u), (map.MapWidth, map.MapHeight, map.PlayerCount, map.CityStateCount, map.TeamCount));
		Assert.Equal(("Ada", 1u, 75u), (map.GetPlayer(1).LeaderName, map.GetPlayer(1).Team, map.GetPlayer(1).Gold));
		Assert.Equal("Port", map.GetCityState(0).CivName);
		Assert.Equal("Blue", map.GetTeam(1).Name);
		Assert.True(map.GetDiplomacy(DiplomacyType.DIPLO_AT_WAR, 0, 1));
		Assert.False(map.GetDiplomacy(DiplomacyType.DIPLO_OPEN_BORDERS, 0, 1));
		Assert.Equal(40, map.GetInfluence(1, 0));
		Assert.Equal(("Harbour", 3u), (map.GetCity(new MapLocation(4, 1)).Name, map.GetCity(new MapLocation(4, 1)).Population));
		Assert.Equal((0.5f, true), (map.GetUnit(0).Health, map.GetUnit(0).Embarked));
		// Plot fields with no managed accessor are read straight from the native record.
		Assert.Equal(7, pkMap->GetPlot(3, 2)->m_ucTerrain);
		Assert.Equal(1, pkMap->GetPlotScenarioData(3, 2)->m_ucRoute);
		Assert.True(pkMap->getVisibility(3, 2, 1));
		Assert.False(pkMap->getVisibility(3, 2, 0));

		object plot = map.GetModDataForPlot(new MapLocation(3, 2));
		Assert.Equal((true, 4.25f, "reef", "Low"), ((bool)Get(plot, "Flooded"), (float)Get(plot, "Depth"), (string)Get(plot, "Label"), Get(plot, "Level").ToString()));
		// Plot (0, 0) was never written, so it reports the defaults; reading those defaults from
		// the loaded format shows the format itself was saved.
		Assert.Equal((false, 1.5f, "none", "High"), ((bool)Get(map.GetModDataForPlot(new MapLocation(0, 0)), "Flooded"), (float)map.PlotModDataFormat.GetField("Depth").DefaultValue,
			(string)map.PlotModDataFormat.GetField("Label").DefaultValue, Get(map.GetModDataForPlot(new MapLocation(0, 0)), "Level").ToString()));
		Assert.Equal("me", Get(map.ModGlobals, "Author"));
		File.Delete(sPath);
	}

	[Fact]
	public void SavingAndLoadingRaiseTheirEventsAndLoadingResetsTheHistory()
	{
		string sPath = Path.GetTempFileName();
		string sCopy = Path.GetTempFileName();
		Map map = Sized(3, 2);
		int iSaved = 0;
		map.Saved += (s, e) => ++iSaved;

		// Saving with false writes the file but raises no Saved event and leaves FileName empty; a
		// plain Save does both.
		Assert.True(map.Save(sCopy, false));
		Assert.Equal((0, ""), (iSaved, map.FileName));
		Assert.True(map.Save(sPath));
		Assert.Equal((1, sPath), (iSaved, map.FileName));

		Map loaded = new Map(null);
		int iLoaded = 0;
		loaded.Loaded += (s, e) => ++iLoaded;
		// This command leaves one entry on the undo stack, which the load must clear.
		loaded.CommandManager.Do(new SetMaxTurns(5));
		Assert.True(loaded.Load(sCopy));
		Assert.Equal((1, 0, sCopy), (iLoaded, loaded.CommandManager.UndoStackSize, loaded.FileName));
		File.Delete(sPath);
		File.Delete(sCopy);
	}

	[Fact]
	public void LoadRefusesAFileThatIsNotAMapAndKeepsTheMap()
	{
		string sText = Path.GetTempFileName();
		File.WriteAllText(sText, "not a map at all");
		string sCut = Path.GetTempFileName();
		Filled().Save(sCut);
		// A real map file cut to its first 20000 bytes starts like a map but ends early.
		File.WriteAllBytes(sCut, File.ReadAllBytes(sCut).Take(20000).ToArray());
		Map map = Filled();
		int iLoaded = 0;
		map.Loaded += (s, e) => ++iLoaded;

		Assert.False(map.Load(sText));
		Assert.False(map.Load(sCut));

		// Neither failed load raises Loaded or sets a file name, and Filled's data stays in place.
		Assert.Equal(("Islands", 6u, "", 0), (map.MapName, map.MapWidth, map.FileName, iLoaded));
		Assert.Equal("Harbour", map.GetCity(new MapLocation(4, 1)).Name);
		File.Delete(sText);
		File.Delete(sCut);
	}

	/// <summary>
	/// Pointer types cannot be generic type arguments, so an Action over CvWorldBuilderMap* cannot
	/// be written and this delegate is used instead.
	/// </summary>
	delegate void Patch(CvWorldBuilderMap* pkMap);

	[Fact]
	public void LoadRefusesAGridOrCountsPastTheMapsLimits()
	{
		string sPath = Path.GetTempFileName();
		Map map = Filled();
		// Each patch breaks one limit on its own: a 1000 by 1000 grid, or a player, city-state or
		// team count equal to its maximum, which is already refused.
		Patch[] aPatches = { pkMap => pkMap->m_iGridW = pkMap->m_iGridH = 1000, pkMap => pkMap->m_uiNumPlayers = CvWorldBuilderMap.MaxPlayers, pkMap => pkMap->m_uiNumCityStates = CvWorldBuilderMap.MaxCityStates, pkMap => pkMap->m_uiNumTeams = CvWorldBuilderMap.MaxTeams };
		foreach (Patch patch in aPatches)
		{
			// A fresh small source for each patch keeps earlier patches from adding up.
			Map source = Sized(3, 2);
			patch(Native(source));
			Assert.True(source.Save(sPath, false));
			Assert.False(map.Load(sPath));
		}

		// After all four refusals the target still holds Filled's values.
		Assert.Equal(("Islands", 6u, 4u, 2u, 1u, 2u), (map.MapName, map.MapWidth, map.MapHeight, map.PlayerCount, map.CityStateCount, map.TeamCount));
		File.Delete(sPath);
	}

	[Fact]
	public void RefreshTeamColorsTakesEachPlayersColoursFromTheMod()
	{
		Map map = Sized(2, 2);
		// Only COLOR_SEA is defined, and only player 0 names it.
		map.Mod.TeamColors = new[] { new TeamColor { Type = "COLOR_SEA", PrimaryColor = Color.Blue, SecondaryColor = Color.Yellow } };
		SetText(&Native(map)->GetPlayer(0)->m_szTeamColor, "COLOR_SEA");

		map.RefreshTeamColors();

		CvWorldBuilderMap* pkMap = Native(map);
		Assert.Equal((uint)Color.Blue.ToArgb(), pkMap->GetPlayer(0)->m_uiPrimaryColor);
		Assert.Equal((uint)Color.Yellow.ToArgb(), pkMap->GetPlayer(0)->m_uiSecondaryColor);
		// Player 1 names none of the mod's colours, so it gets white.
		Assert.Equal((uint)Color.White.ToArgb(), pkMap->GetPlayer(1)->m_uiPrimaryColor);
	}

	[Fact]
	public void DiplomacyAndInfluenceOutOfRangeReadAsNone()
	{
		Map map = Filled();
		// Influence is written for player 2, past the two-player count, and for city state 1, past
		// the one-city-state count; both must read as 0.
		Native(map)->m_iInfluenceOn[2 * CvWorldBuilderMap.MaxCityStates] = 9;
		Native(map)->m_iInfluenceOn[1 * CvWorldBuilderMap.MaxCityStates + 1] = 9;

		// Type 99 is outside the diplomacy types and reads as false rather than failing.
		Assert.False(map.GetDiplomacy((DiplomacyType)99, 0, 1));
		Assert.Equal(0, map.GetInfluence(2, 0));
		Assert.Equal(0, map.GetInfluence(1, 1));
	}

	[Fact]
	public void PlayersTeamsAndUnitsPastTheCountReadAsNone()
	{
		Map map = Filled();
		CvWorldBuilderMap* pkMap = Native(map);
		// Records past the counts, as a removed player, team or unit leaves them.
		SetText(&pkMap->GetPlayer(2)->m_szLeaderName, "Cy");
		SetText(&pkMap->GetPlayer(CvWorldBuilderMap.MaxPlayers + 1)->m_szCivName, "Isle");
		SetText(&pkMap->GetTeam(2)->m_szName, "Red");
		pkMap->m_akUnits[1].m_iHealth = 100000;

		// Player 2's team reads as 255. The other records read as empty names and zero health,
		// even with data written into them.
		Assert.Equal((255u, "", "", "", 0f), (map.GetPlayer(2).Team, map.GetPlayer(2).LeaderName, map.GetCityState(1).CivName, map.GetTeam(2).Name, map.GetUnit(1).Health));
	}
}
