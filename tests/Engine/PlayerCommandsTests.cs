/*
 * Checks the map's player, city state and team commands. Each test builds a small map with
 * MapTests and WithPlayers, runs commands through map.CommandManager, and reads the result back
 * from the Map getters or from the native map struct that MapTests.Native exposes. Most checks go
 * through DoUndoRedo from CommandsTests, together with the description each command is expected to
 * carry. The other checks call Do or Undo directly to test limits and out-of-range indices.
 */
using System;
using System.Linq;
using WorldBuilderEngine;
using WorldBuilderEngine.Commands;
using Xunit;
using static CommandsTests;

public unsafe class PlayerCommandsTests
{
	/// <summary>
	/// Makes a 4 by 3 map with one player per leader name, in order, and then a single city state
	/// named "Port". Each add puts its entry on a new team. So WithPlayers("Ada") gives Ada on team
	/// 0 and Port on team 1, and a later player starts on team 2.
	/// </summary>
	internal static Map WithPlayers(params string[] asLeaders)
	{
		Map map = MapTests.Sized(4, 3);
		foreach (string sLeader in asLeaders)
			map.CommandManager.Do(new AddPlayer(new PlayerCreationInfo { LeaderName = sLeader }, false));
		map.CommandManager.Do(new AddPlayer(new PlayerCreationInfo { CivName = "Port" }, true));
		return map;
	}

	[Fact]
	public void AddPlayerAddsAPlayerOrCityStateOnANewTeam()
	{
		Map map = WithPlayers("Ada");
		PlayerCreationInfo kInfo = new PlayerCreationInfo { LeaderName = "Bo", CivType = "CIV_B", Gold = 50, StartLocation = new MapLocation(1, 2), Playable = true };
		// Ada and Port already hold teams 0 and 1, so Bo becomes player 1 on the new team 2 and
		// the team count goes to 3.
		DoUndoRedo(map, new AddPlayer(kInfo, false), () => Assert.Equal((2u, 3u, "Bo", "CIV_B", 50u, new MapLocation(1, 2), true, 2u), (map.PlayerCount, map.TeamCount, map.GetPlayer(1).LeaderName, map.GetPlayer(1).CivType, map.GetPlayer(1).Gold, map.GetPlayer(1).StartPosition, map.GetPlayer(1).Playable, map.GetPlayer(1).Team)), "Add Player");
		// Port is city state 0 and the three players' teams are 0 to 2, so Isle becomes city state
		// 1 on team 3.
		DoUndoRedo(map, new AddPlayer(new PlayerCreationInfo { CivName = "Isle" }, true), () => Assert.Equal((2u, "Isle", 3u), (map.CityStateCount, map.GetCityState(1).CivName, map.GetCityState(1).Team)), "Add City State");
	}

	[Fact]
	public void AddPlayerStopsBelowThePlayerCityStateAndTeamLimits()
	{
		Map map = MapTests.Sized(2, 2);
		// Only 31 of the 40 players and 63 of the 70 city states are added, with one team each,
		// which makes 94 teams.
		for (int i = 0; i < 40; ++i)
			map.CommandManager.Do(new AddPlayer(new PlayerCreationInfo(), false));
		for (int i = 0; i < 70; ++i)
			map.CommandManager.Do(new AddPlayer(new PlayerCreationInfo(), true));
		Assert.Equal((31u, 63u, 94u), (map.PlayerCount, map.CityStateCount, map.TeamCount));

		map = MapTests.Sized(2, 2);
		// Writes the team count straight into the native struct, so the next add finds 95 teams
		// and adds neither a player nor a team.
		MapTests.Native(map)->m_uiNumTeams = 95;
		map.CommandManager.Do(new AddPlayer(new PlayerCreationInfo(), false));
		Assert.Equal((0u, 95u), (map.PlayerCount, map.TeamCount));
	}

	[Fact]
	public void EditPlayerRewritesThePlayer()
	{
		Map map = WithPlayers("Ada");
		// The true flag picks city state 0, Port, rather than player 0.
		DoUndoRedo(map, new EditPlayer(0, true, new PlayerCreationInfo { CivName = "Cove", Culture = 9 }), () => Assert.Equal(("Cove", 9u), (map.GetCityState(0).CivName, map.GetCityState(0).Culture)), "Edit City State");
	}

	[Fact]
	public void RemovePlayerTakesItsCitiesUnitsCultureAndPlaceAndUndoPutsThemBack()
	{
		// The players Ada, Bo and Cy hold teams 0 to 2, and Port holds team 3. The commands below
		// give Bo a city, a unit, a route and a policy, and give Cy a unit and 30 influence on
		// Port.
		Map map = WithPlayers("Ada", "Bo", "Cy");
		CvWorldBuilderMap* pkMap = MapTests.Native(map);
		map.CommandManager.Do(new AddCity(new MapLocation(1, 1), "Bo City", 1));
		map.CommandManager.Do(new AddUnit(new MapLocation(2, 1), 0, 1));
		map.CommandManager.Do(new AddUnit(new MapLocation(3, 1), 0, 2));
		map.CommandManager.Do(new EditRoute(new MapLocation(0, 2), 1, 1));
		map.CommandManager.Do(new SetInfluence(2, 0, 30));
		map.CommandManager.Do(new SetHasPolicy(1, 4, true));

		DoUndoRedo(map, new RemovePlayer(1, false), () =>
		{
			// Cy moves down to index 1 and keeps the 30 influence. Bo's unit is gone, and the one
			// left is Cy's, now owned by index 1. Bo's team is not the last one, so the count
			// stays at 4.
			Assert.Equal((2u, 4u, "Cy", 30, 1u, 1u), (map.PlayerCount, map.TeamCount, map.GetPlayer(1).LeaderName, map.GetInfluence(1, 0), pkMap->m_uiNumUnits, map.GetUnit(0).Owner));
			// Bo's city is no longer valid, and the culture owner at (1, 1) and the route owner at
			// (0, 2) are both set to 0xFF.
			Assert.Equal((false, (byte)0xFF, (byte)0xFF), (map.GetCity(new MapLocation(1, 1)).Valid, pkMap->GetPlotScenarioData(1, 1)->m_ucCultureOwner, pkMap->GetPlotScenarioData(0, 2)->m_ucRouteOwner));
		}, "Remove Player");

		// The city state's team is the last team and no one else's, so it goes too.
		map.CommandManager.Do(new RemovePlayer(0, true));
		// Removing Port also drops the team count from 4 to 3.
		Assert.Equal((0u, 3u), (map.CityStateCount, map.TeamCount));

		// A player added into the freed place has nothing of the removed one.
		map.CommandManager.Do(new AddPlayer(new PlayerCreationInfo(), false));
		// Two players are left, so the new one becomes player 2.
		Assert.False(map.GetPlayer(2).HasPolicy(4));
	}

	[Fact]
	public void AddPlayerInAFreedPlaceInheritsNoInfluenceOrDiplomacy()
	{
		// Ada is on team 0, Bo on team 1 and Port on team 2. Bo gets 50 influence on Port and
		// three diplomacy states with Ada's team. Bytes then records the whole map so the final
		// undo can be compared against it.
		Map map = WithPlayers("Ada", "Bo");
		DiplomacyType[] aeTypes = { DiplomacyType.DIPLO_AT_WAR, DiplomacyType.DIPLO_IN_CONTACT, DiplomacyType.DIPLO_PERMANENT_WAR_OR_PEACE };
		map.CommandManager.Do(new SetInfluence(1, 0, 50));
		foreach (DiplomacyType eType in aeTypes)
			map.CommandManager.Do(new ChangeDiplomacy(eType, 1, 0, true));
		byte[] abyBefore = Bytes(map);

		map.CommandManager.Do(new RemovePlayer(1, false));
		map.CommandManager.Do(new AddPlayer(new PlayerCreationInfo { LeaderName = "Cy" }, false));
		// Cy takes index 1, but Bo's 50 influence does not carry over to it.
		Assert.Equal(0, map.GetInfluence(1, 0));
		// Undoes the remove and the add, which brings Bo back.
		map.CommandManager.Undo(2);

		// Without the city state, Bo's team is the last one and goes with him; Dee takes it.
		map.CommandManager.Do(new RemovePlayer(0, true));
		map.CommandManager.Do(new RemovePlayer(1, false));
		map.CommandManager.Do(new AddPlayer(new PlayerCreationInfo { LeaderName = "Dee" }, false));
		// Teams 2 and then 1 were dropped, so Dee's new team is index 1 again.
		Assert.Equal(1u, map.GetPlayer(1).Team);
		// None of the three diplomacy states that Bo's team had with team 0 are set for Dee's
		// team.
		Assert.DoesNotContain(aeTypes, eType => map.GetDiplomacy(eType, 0, 1));
		// Undoes the three commands; the map bytes must then match the snapshot exactly.
		map.CommandManager.Undo(3);
		Assert.True(abyBefore.SequenceEqual(Bytes(map)), "Undo left a change");
	}

	[Fact]
	public void SwapPlayersSwapsTheirRecordsUnitsAndInfluence()
	{
		Map map = WithPlayers("Ada", "Bo");
		// Gives Ada a unit of type 0 and 12 influence on Port, so the swap has something to move.
		map.CommandManager.Do(new AddUnit(new MapLocation(0, 0), 0, 0));
		map.CommandManager.Do(new SetInfluence(0, 0, 12));
		// The colours follow the players' team colours, as the swap leaves them.
		map.RefreshTeamColors();
		// After the swap, Ada's unit and influence belong to index 1, where Ada now is.
		DoUndoRedo(map, new SwapPlayers(0, 1), () => Assert.Equal(("Bo", "Ada", 1u, 12), (map.GetPlayer(0).LeaderName, map.GetPlayer(1).LeaderName, map.GetUnit(0).Owner, map.GetInfluence(1, 0))), "Swap Players");
	}

	[Fact]
	public void TeamCommandsChangeAndRenameTeamsAndTheirTechs()
	{
		Map map = WithPlayers("Ada");
		// Moves Ada onto team 1, Port's team, so two entries now share one team.
		DoUndoRedo(map, new ChangeTeam(0, false, 1), () => Assert.Equal(1u, map.GetPlayer(0).Team), "Player 1 moved to Team 2");
		DoUndoRedo(map, new RenameTeam(1, "Blue"), () => Assert.Equal("Blue", map.GetTeam(1).Name), "Rename team: Blue");
		// Index 255 is the highest tech index that is accepted; the next test shows that 256
		// throws.
		DoUndoRedo(map, new SetHasTech(1, 255, true), () => Assert.True(map.GetTeam(1).HasTech(255)), "Set tech");

		// A team past the count is not joined.
		map.CommandManager.Do(new ChangeTeam(0, false, 2));
		Assert.Equal(1u, map.GetPlayer(0).Team);
	}

	[Fact]
	public void SetHasPolicySetsAPolicyAndPolicyOrTechIndicesPast255Throw()
	{
		Map map = WithPlayers("Ada");
		DoUndoRedo(map, new SetHasPolicy(0, 37, true), () => Assert.True(map.GetPlayer(0).HasPolicy(37)), "Set Policy");

		// The index is checked when CommandManager.Do runs, not when the command is built.
		Assert.Throws<ArgumentOutOfRangeException>(() => map.CommandManager.Do(new SetHasPolicy(0, 256, true)));
		Assert.Throws<ArgumentOutOfRangeException>(() => map.CommandManager.Do(new SetHasTech(0, 256, true)));
	}

	[Fact]
	public void ChangeDiplomacyKeepsWarApartFromBordersAndPactsAndUndoesBoth()
	{
		// Opens borders and adds a defensive pact between teams 0 and 1, so the war below has
		// links to clear.
		Map map = WithPlayers("Ada", "Bo");
		map.CommandManager.Do(new ChangeDiplomacy(DiplomacyType.DIPLO_OPEN_BORDERS, 0, 1, true));
		map.CommandManager.Do(new ChangeDiplomacy(DiplomacyType.DIPLO_DEFENSIVE_PACT, 1, 0, true));
		Func<DiplomacyType, bool> Get = eType => map.GetDiplomacy(eType, 0, 1);

		// Declaring war clears the open borders and the pact. The undo inside DoUndoRedo must
		// bring both back.
		DoUndoRedo(map, new ChangeDiplomacy(DiplomacyType.DIPLO_AT_WAR, 0, 1, true), () => Assert.Equal((true, false, false), (Get(DiplomacyType.DIPLO_AT_WAR), Get(DiplomacyType.DIPLO_OPEN_BORDERS), Get(DiplomacyType.DIPLO_DEFENSIVE_PACT))), "Teams 1 and 2 at war");
		// Opening borders again ends the war.
		DoUndoRedo(map, new ChangeDiplomacy(DiplomacyType.DIPLO_OPEN_BORDERS, 0, 1, true), () => Assert.Equal((false, true), (Get(DiplomacyType.DIPLO_AT_WAR), Get(DiplomacyType.DIPLO_OPEN_BORDERS))), "Open borders for teams 1 and 2");

		// Teams past the count are left alone.
		map.CommandManager.Do(new ChangeDiplomacy(DiplomacyType.DIPLO_IN_CONTACT, 0, 3, true));
		Assert.False(map.GetDiplomacy(DiplomacyType.DIPLO_IN_CONTACT, 0, 3));
	}

	[Fact]
	public void SetInfluenceSetsAPlayersInfluenceOnACityStateInRange()
	{
		Map map = WithPlayers("Ada");
		// Negative influence is accepted.
		DoUndoRedo(map, new SetInfluence(0, 0, -20), () => Assert.Equal(-20, map.GetInfluence(0, 0)), "Change City State Influence");

		// WithPlayers("Ada") makes only one city state, so index 1 is out of range. The native
		// influence entry at index 1 stays 0.
		map.CommandManager.Do(new SetInfluence(0, 1, 5));
		Assert.Equal(0, MapTests.Native(map)->m_iInfluenceOn[1]);
	}

	[Fact]
	public void ChangeStartPositionStatusMovesAPlayersStartAndMarksThePlot()
	{
		Map map = WithPlayers("Ada");
		// Takes the native plot data once and reads it after each command.
		CvWorldBuilderMap.PlotScenarioData* pkData = MapTests.Native(map)->GetPlotScenarioData(2, 1);
		// Setting the start marks the plot with flag 1 and culture owner 0, which is the player's
		// index.
		DoUndoRedo(map, new ChangeStartPositionStatus(new MapLocation(2, 1), true, 0), () => Assert.Equal((new MapLocation(2, 1), (byte)1, (byte)0), (map.GetPlayer(0).StartPosition, pkData->m_ucFlags, pkData->m_ucCultureOwner)), "Changed start position at (2, 1)");

		map.CommandManager.Do(new ChangeStartPositionStatus(new MapLocation(2, 1), false, 0));
		// Clearing the start sets the player's start to (uint.MaxValue, uint.MaxValue) and clears
		// the plot flag.
		Assert.Equal((new MapLocation(uint.MaxValue, uint.MaxValue), (byte)0), (map.GetPlayer(0).StartPosition, pkData->m_ucFlags));
	}
}
