/*
 * Feeds small text map files to CivIVWorldBuilderMapLoader and checks the map it builds or the
 * error it reports. Load runs asynchronously and reports through the ProgressMessage,
 * ProgressUpdated and LoadComplete delegates. Import polls until LoadComplete has delivered a
 * result, waits a little longer to catch a second one, then deletes the file. NewMod supplies the
 * types that the files name, and their order gives the indices stored in the native map. The last
 * tests check that Dispose stops a running load without raising events, and that with InvokeTarget
 * set the events arrive on that control's thread.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WorldBuilderEngine;
using Xunit;

public unsafe class MapLoaderTests
{
	const string Header = "Version=11\nBeginMap\n\tgrid width=4\n\tgrid height=3\n\twrap X=1\nEndMap\n";

	static Mod NewMod()
	{
		Mod mod = new Mod();
		// Order gives the index: grass 0 and plains 1, scout 0 and warrior 1; forest and iron are
		// each 0.
		mod.AddTerrainType(new TerrainCreationInfo { Type = "TERRAIN_GRASS" });
		mod.AddTerrainType(new TerrainCreationInfo { Type = "TERRAIN_PLAINS" });
		mod.AddFeatureType(new FeatureCreationInfo { Type = "FEATURE_FOREST" });
		mod.AddResourceType(new ResourceCreationInfo { Type = "BONUS_IRON" });
		mod.AddUnitType(new UnitTypeCreationInfo { Type = "UNIT_SCOUT" });
		mod.AddUnitType(new UnitTypeCreationInfo { Type = "UNIT_WARRIOR" });
		// Rome's team colour comes from the mod, not from the file.
		mod.CivilizationTypes = new[] { new CivilizationInfo { Type = "CIVILIZATION_ROME", TeamColor = "COLOR_RED" } };
		mod.CityStateTypes = new[] { new CivilizationInfo { Type = "MINOR_CIV_PORT" } };
		return mod;
	}

	static string TempFile(string sText)
	{
		string sFile = Path.GetTempFileName();
		File.WriteAllText(sFile, sText);
		return sFile;
	}

	// Loads the text and waits for LoadComplete; a few more ticks must raise nothing.
	static CivIVWorldBuilderMapLoader.LoadCompleteArgs Import(string sFile, List<string> asEvents = null)
	{
		using (CivIVWorldBuilderMapLoader loader = new CivIVWorldBuilderMapLoader())
		{
			CivIVWorldBuilderMapLoader.LoadCompleteArgs result = null;
			int iCompleted = 0;
			// The handlers are assigned, not added, and the null-conditional Add lets a caller
			// pass no event list.
			loader.ProgressMessage = (sender, args) => asEvents?.Add(args.ProgressMessage);
			loader.ProgressUpdated = (sender, args) => asEvents?.Add(args.Progress.ToString());
			loader.LoadComplete = (sender, args) => { result = args; ++iCompleted; };
			loader.Load(sFile, NewMod());
			// Up to 100 waits of 50 ms, 5 seconds in all, stopping as soon as LoadComplete has set
			// result.
			for (int i = 0; i < 100 && result == null; ++i)
				Thread.Sleep(50);
			// The extra 300 ms gives a second LoadComplete time to arrive before iCompleted is
			// checked.
			Thread.Sleep(300);
			Assert.Equal(1, iCompleted);
			// File.Delete does nothing when the file is absent, so the missing-file case also
			// passes through here.
			File.Delete(sFile);
			return result;
		}
	}

	[Fact]
	public void ImportsASmallFile()
	{
		string sText = Header + "BeginPlayer\n\tTeam=0\n\tCivType=CIVILIZATION_ROME\nEndPlayer\n" +
			"BeginPlot\n\tx=1,y=2\n\tisWOfRiver\n\tBonusType=BONUS_IRON\n\tFeatureType=FEATURE_FOREST, FeatureVariety=0\n\tTerrainType=TERRAIN_PLAINS\n\tPlotType=1\n" +
			"\tBeginUnit\n\t\tUnitType=UNIT_WARRIOR, UnitOwner=0\n\t\tDamage=25\n\tEndUnit\nEndPlot\n" +
			"BeginPlot\n\tx=3,y=0\n\tTerrainType=TERRAIN_SNOW\n\tPlotType=0\nEndPlot\n";
		CivIVWorldBuilderMapLoader.LoadCompleteArgs result = Import(TempFile(sText));

		Assert.True(result.Success);
		CvWorldBuilderMap* pkMap = MapTests.Native(result.Map);
		Assert.Equal((4u, 3u, true), (result.Map.MapWidth, result.Map.MapHeight, result.Map.WorldWrap));
		CvWorldBuilderMap.PlotMapData kPlot = *pkMap->GetPlot(1, 2);
		// Plains is terrain 1, forest is feature 0 and iron is resource 0; PlotType=1 gives Hills
		// and isWOfRiver gives RiverEast.
		Assert.Equal((1, 0, 0, CvWorldBuilderMap.PlotMapData.PlotHeight.Hills, CvWorldBuilderMap.PlotMapData.PlotFlags.RiverEast), ((int)kPlot.m_ucTerrain, (int)kPlot.m_ucFeature, (int)kPlot.m_ucResource, kPlot.m_eHeight, kPlot.m_eFlags));
		kPlot = *pkMap->GetPlot(3, 0);
		// TERRAIN_SNOW is not in the mod, and the plot reads terrain 0; the absent feature and
		// resource read 255, and PlotType=0 gives Mountains.
		Assert.Equal((0, 255, 255, CvWorldBuilderMap.PlotMapData.PlotHeight.Mountains), ((int)kPlot.m_ucTerrain, (int)kPlot.m_ucFeature, (int)kPlot.m_ucResource, kPlot.m_eHeight));
		CvWorldBuilderMap.Unit kUnit = pkMap->m_akUnits[0];
		// The warrior is unit type 1, owned by player 0 and placed at (1, 2); Damage=25 is
		// expected to read as health 75000.
		Assert.Equal((1u, 1, 0, 1, 2, 75000), (pkMap->m_uiNumUnits, (int)kUnit.m_usType, (int)kUnit.m_ucOwner, (int)kUnit.m_usX, (int)kUnit.m_usY, kUnit.m_iHealth));
		result.Map.Dispose();
	}

	// Players come in by the mod's civilizations (majors, then city states) and keep shared teams;
	// the units and cities of a player left out are left out too.
	[Fact]
	public void PlayersJoinByTheModsCivilizationsAndOwnTheirUnitsAndCities()
	{
		string sText = Header + "BeginPlayer\n\tTeam=4\n\tCivType=MINOR_CIV_PORT\nEndPlayer\n" +
			"BeginPlayer\n\tTeam=1\n\tCivType=CIVILIZATION_NONE\nEndPlayer\n" +
			"BeginPlayer\n\tTeam=4\n\tLeaderName=Ada\n\tCivType=CIVILIZATION_ROME\n\tStartingX=2, StartingY=1\nEndPlayer\n" +
			"BeginPlot\n\tx=0,y=0\n\tBeginUnit\n\t\tUnitType=UNIT_SCOUT, UnitOwner=1\n\tEndUnit\n\tBeginUnit\n\t\tUnitType=UNIT_SCOUT, UnitOwner=2\n\tEndUnit\n" +
			"\tBeginCity\n\t\tCityOwner=0\n\t\tCityName=Haven\n\tEndCity\nEndPlot\n";
		CivIVWorldBuilderMapLoader.LoadCompleteArgs result = Import(TempFile(sText));

		Map map = result.Map;
		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		// CIVILIZATION_NONE is not in the mod and is dropped; Rome is the one major civilization
		// and the port the one city state, and both were on team 4, so they count as one team.
		Assert.Equal((1u, 1u, 1u), (map.PlayerCount, map.CityStateCount, map.TeamCount));
		CvWorldBuilderMap.Player* pkPlayer = pkMap->GetPlayer(0);
		// Rome's team is stored as 0, the one team that is left.
		Assert.Equal(("Ada", "CIVILIZATION_ROME", "COLOR_RED", 2, 1, 0), (new string((sbyte*)&pkPlayer->m_szLeaderName), new string((sbyte*)&pkPlayer->m_szCivType), new string((sbyte*)&pkPlayer->m_szTeamColor), pkPlayer->m_iStartPosX, pkPlayer->m_iStartPosY, (int)pkPlayer->m_ucTeam));
		// The scout of dropped file player 1 is gone, and the scout of file player 2, Rome, is now
		// owned by player 0.
		Assert.Equal((1u, 0), (pkMap->m_uiNumUnits, (int)pkMap->m_akUnits[0].m_ucOwner));
		// CityOwner=0 named the port in the file; the city keeps owner 0 and is flagged CityState.
		Assert.Equal(("Haven", 0u, true), (map.GetCity(new MapLocation(0, 0)).Name, map.GetCity(new MapLocation(0, 0)).Owner, map.GetCity(new MapLocation(0, 0)).CityState));
		map.Dispose();
	}

	[Fact]
	public void ProgressReachesOneAndLoadCompleteIsRaisedOnce()
	{
		List<string> asEvents = new List<string>();
		StringWriter kText = new StringWriter();
		kText.Write(Header);
		// Twelve plots fill the 4 x 3 grid: i % 4 is the column and i / 4 the row.
		for (int i = 0; i < 12; ++i)
			kText.Write("BeginPlot\n\tx={0},y={1}\n\tTerrainType=TERRAIN_GRASS\nEndPlot\n", i % 4, i / 4);

		Assert.True(Import(TempFile(kText.ToString()), asEvents).Success);
		// The last two events are the summary message and the final progress value of 1.
		Assert.Equal(new[] { "Imported 4 x 3 plots, 0 players, 0 cities, 0 units", "1" }, asEvents.GetRange(asEvents.Count - 2, 2));
	}

	[Theory]
	[InlineData(null, "Could not find file")]
	[InlineData("", "the file holds no map")]
	[InlineData("BeginMap\n\tgrid width=x\n\tgrid height=2\nEndMap\n", "Line 4: grid width is not a number: 'x'")]
	[InlineData(Header + "BeginPlot\n\tx=4,y=0\nEndPlot\n", "Line 9: plot (4, 0) is off the map")]
	[InlineData(Header + "BeginPlot\n\tx=0,y=0\n", "BeginPlot is not ended")]
	[InlineData(Header + "EndPlot\n", "Line 7: EndPlot ends no open block")]
	public void AMalformedFileEndsInAnError(string sText, string sError)
	{
		// With no text, the path names a file that is never written; every other case writes its
		// text to a temp file.
		CivIVWorldBuilderMapLoader.LoadCompleteArgs result = Import(sText == null ? Path.Combine(Path.GetTempPath(), "missing.wbs") : TempFile(sText));

		// A failed load delivers no map.
		Assert.Equal((false, (Map)null), (result.Success, result.Map));
		Assert.Contains(sError, result.Error);
	}

	[Fact]
	public void DisposeDuringALoadEndsIt()
	{
		int iEvents = 0;
		CivIVWorldBuilderMapLoader loader = new CivIVWorldBuilderMapLoader();
		loader.ProgressUpdated = (sender, args) => ++iEvents;
		loader.LoadComplete = (sender, args) => ++iEvents;
		loader.Load(TempFile(Header), NewMod());
		// Dispose runs right after Load and again once more, and the second call must not throw.
		loader.Dispose();
		loader.Dispose();

		// No ProgressUpdated or LoadComplete may follow within 300 ms.
		Thread.Sleep(300);
		Assert.Equal(0, iEvents);
	}

	[Fact]
	public void EventsComeOnTheInvokeTargetsThread()
	{
		using (Control control = new Control())
		using (CivIVWorldBuilderMapLoader loader = new CivIVWorldBuilderMapLoader { InvokeTarget = control })
		{
			// Invoking on a control needs its handle, which is created here on the test thread.
			control.CreateControl();
			int iThread = 0;
			loader.LoadComplete = (sender, args) => iThread = Thread.CurrentThread.ManagedThreadId;
			loader.Load(TempFile(Header), NewMod());
			for (int i = 0; i < 100 && iThread == 0; ++i)
			{
				Thread.Sleep(50);
				// DoEvents pumps this thread's messages, which lets the event sent to the control
				// run here.
				Application.DoEvents();
			}

			Assert.Equal(Thread.CurrentThread.ManagedThreadId, iThread);
		}
	}
}
