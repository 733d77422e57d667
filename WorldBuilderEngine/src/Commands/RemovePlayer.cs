/*
 * Removes a player or city state, together with everything it owns, as an undoable command. Cities
 * and units are removed through nested RemoveCity and RemoveUnit commands, which keep their own
 * copies. Culture and route ownership are cleared plot by plot, and those plots are remembered.
 * The player's record is then swapped to the end of its kind before the count drops. Undo reverses
 * these steps: counts, swaps back, the record, plot ownership, and finally units and cities in the
 * reverse of the order they were removed.
 */
using System.Collections.Generic;

namespace WorldBuilderEngine.Commands
{
    //< Player Command: remove a player
    public sealed class RemovePlayer : Command
    {
        // Input variables.
        Map m_pmMap;
        uint m_uiPlayer;
        uint m_uiOldTeamCount;
        CvWorldBuilderMap.Player m_kPlayer;

        List<RemoveCity> m_pmCities; // DLL owns
        List<RemoveUnit> m_pmUnits; // DLL owns
        List<MapLocation> m_pmOwnedPlots;
        List<MapLocation> m_pmOwnedRoutes;

        /** Stuff for CityStates.  m_bCityState is part of identification */
        /// Are we a city state?
        bool m_bCityState;

        public RemovePlayer(uint uiPlayer, bool bCityState)
        {
            m_uiPlayer = uiPlayer;
            m_bCityState = bCityState;
        }

        /// <summary>
        /// Removes the player's cities and units, clears its culture and routes, and moves the
        /// later players of its kind down one place. Its team goes too when it is the last team and
        /// no one else is on it.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();

            uint uiCount = pkMap->GetPlayerCount(m_bCityState);
            if (m_uiPlayer >= uiCount)
            {
                return;
            }

            // Converts the index within its kind into the shared index that cities, units and plot
            // ownership use.
            uint uiIndex = CvWorldBuilderMap.PlayerIndex(m_uiPlayer, m_bCityState);
            m_kPlayer = *pkMap->GetPlayer(uiIndex);
            m_uiOldTeamCount = pkMap->m_uiNumTeams;
            m_pmCities = new List<RemoveCity>();
            m_pmUnits = new List<RemoveUnit>();
            m_pmOwnedPlots = new List<MapLocation>();
            m_pmOwnedRoutes = new List<MapLocation>();

            // Walks from the last city down, so removing one, which moves the later cities, never
            // skips a city still to be checked.
            for (uint ui = pkMap->m_uiNumCities; ui-- > 0;)
            {
                CvWorldBuilderMap.City* pkCity = pkMap->m_akCities + ui;
                if (pkCity->m_ucOwner == uiIndex)
                {
                    RemoveCity pmCity = new RemoveCity(new MapLocation(pkCity->m_usX, pkCity->m_usY));
                    pmCity.Do(pmMap);
                    m_pmCities.Add(pmCity);
                }
            }
            for (uint ui = pkMap->m_uiNumUnits; ui-- > 0;)
            {
                if (pkMap->m_akUnits[ui].m_ucOwner == uiIndex)
                {
                    // Units are removed by index; walking downward leaves the lower indices still
                    // to be visited unchanged.
                    RemoveUnit pmUnit = new RemoveUnit(ui);
                    pmUnit.Do(pmMap);
                    m_pmUnits.Add(pmUnit);
                }
            }
            for (uint y = 0; y < pkMap->m_iGridH; ++y)
            {
                for (uint x = 0; x < pkMap->m_iGridW; ++x)
                {
                    CvWorldBuilderMap.PlotScenarioData* pkData = pkMap->GetPlotScenarioData(x, y);
                    if (pkData->m_ucCultureOwner == uiIndex)
                    {
                        pkData->m_ucCultureOwner = PlotRules.NoType;
                        m_pmOwnedPlots.Add(new MapLocation(x, y));
                    }
                    if (pkData->m_ucRouteOwner == uiIndex)
                    {
                        pkData->m_ucRouteOwner = PlotRules.NoType;
                        m_pmOwnedRoutes.Add(new MapLocation(x, y));
                    }
                }
            }

            // The player moves to the end of its kind, which the count then leaves out.
            uint uiLast = uiIndex - m_uiPlayer + uiCount - 1;
            // Example: city state 2 of 5, at shared index b+2, gives uiLast = b+4. The swaps
            // b+2/b+3 and b+3/b+4 carry the record to b+4, and the count then drops to 4.
            for (uint ui = uiIndex; ui < uiLast; ++ui)
            {
                pkMap->SwapPlayers(ui, ui + 1);
            }
            if (m_bCityState)
            {
                pkMap->m_uiNumCityStates--;
            }
            else
            {
                pkMap->m_uiNumPlayers--;
            }

            bool bTeamUsed = false;
            // Runs after the count drops, comparing the removed player's team with every slot that
            // IsPlayer accepts.
            for (uint ui = 0; ui < CvWorldBuilderMap.MaxPlayers + CvWorldBuilderMap.MaxCityStates; ++ui)
            {
                bTeamUsed |= pkMap->IsPlayer(ui) && pkMap->GetPlayer(ui)->m_ucTeam == m_kPlayer.m_ucTeam;
            }
            // Only the highest-numbered team can be removed, so the teams below it keep their
            // numbers.
            if (!bTeamUsed && m_kPlayer.m_ucTeam + 1 == pkMap->m_uiNumTeams)
            {
                pkMap->m_uiNumTeams--;
            }
        }

        internal sealed override unsafe void Undo()
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();

            // Null when Do found no such player, in which case nothing was changed.
            if (m_pmCities == null)
            {
                return;
            }

            uint uiIndex = CvWorldBuilderMap.PlayerIndex(m_uiPlayer, m_bCityState);
            // The team count is restored before the players, reversing the last step of Do.
            pkMap->m_uiNumTeams = (byte)m_uiOldTeamCount;
            if (m_bCityState)
            {
                pkMap->m_uiNumCityStates++;
            }
            else
            {
                pkMap->m_uiNumPlayers++;
            }

            // This is the swap range from Do run in reverse. With the count back at 5, the swaps
            // b+3/b+4 and then b+2/b+3 bring the record back to b+2.
            for (uint ui = uiIndex - m_uiPlayer + pkMap->GetPlayerCount(m_bCityState) - 1; ui > uiIndex; --ui)
            {
                pkMap->SwapPlayers(ui - 1, ui);
            }
            *pkMap->GetPlayer(uiIndex) = m_kPlayer;

            foreach (MapLocation kPlot in m_pmOwnedPlots)
            {
                pkMap->GetPlotScenarioData(kPlot.X, kPlot.Y)->m_ucCultureOwner = (byte)uiIndex;
            }
            foreach (MapLocation kPlot in m_pmOwnedRoutes)
            {
                pkMap->GetPlotScenarioData(kPlot.X, kPlot.Y)->m_ucRouteOwner = (byte)uiIndex;
            }
            // Units were removed from the highest index down. Putting them back from the lowest up
            // returns each to its recorded index: units removed as 5 then 2 are restored as 2 then
            // 5.
            for (int i = m_pmUnits.Count - 1; i >= 0; --i)
            {
                m_pmUnits[i].Undo();
            }
            // The same ordering applies to cities, which were also removed from the end of the
            // list down.
            for (int i = m_pmCities.Count - 1; i >= 0; --i)
            {
                m_pmCities[i].Undo();
            }
        }

        protected sealed override string GenerateDescription()
        {
            if (m_bCityState)
            {
                return "Remove City State";
            }
            else
            {
                return "Remove Player";
            }
        }
    }
}
