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
        PlayerCreationInfo m_kPlayer;

        /// <summary>
        /// Removed cities and units are kept as their own commands, each holding unmanaged copies
        /// that are released through its Dispose.
        /// </summary>
        List<RemoveCity> m_pmCities; // DLL owns
        List<RemoveUnit> m_pmUnits; // DLL owns
        List<MapLocation> m_pmOwnedPlots;
        List<MapLocation> m_pmOwnedRoutes;

        /** Stuff for CityStates.  m_bCityState is part of identification */
        /// Are we a city state?
        bool m_bCityState;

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
