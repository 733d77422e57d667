/*
 * Moves one player or city state onto another existing team as an undoable command. Do keeps the
 * old team number so that Undo can move the player back. The player number counts within its kind.
 */
namespace WorldBuilderEngine.Commands
{
    //< Move a player to a different team.
    public sealed class ChangeTeam : Command
    {
        // Input variables.
        Map m_pmMap;
        uint m_uiPlayer;
        uint m_uiNewTeam;

        // Change variables.
        uint m_uiOldTeam;

        /** Stuff for CityStates.  m_bCityState is part of identification */
        /// Are we a city state?
        bool m_bCityState;

        public ChangeTeam(uint uiPlayer, bool bCityState, uint uiNewTeam)
        {
            m_uiPlayer = uiPlayer;
            m_bCityState = bCityState;
            m_uiNewTeam = uiNewTeam;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();

            // Both the player and the target team must exist; otherwise nothing changes.
            if (m_uiPlayer < pkMap->GetPlayerCount(m_bCityState) && m_uiNewTeam < pkMap->m_uiNumTeams)
            {
                CvWorldBuilderMap.Player* pkPlayer = pkMap->GetPlayer(m_uiPlayer, m_bCityState);
                m_uiOldTeam = pkPlayer->m_ucTeam;
                pkPlayer->m_ucTeam = (byte)m_uiNewTeam;
            }
        }

        internal sealed override unsafe void Undo()
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();

            // Repeats the check from Do, so if the player or the team no longer exists, Undo
            // writes nothing.
            if (m_uiPlayer < pkMap->GetPlayerCount(m_bCityState) && m_uiNewTeam < pkMap->m_uiNumTeams)
            {
                pkMap->GetPlayer(m_uiPlayer, m_bCityState)->m_ucTeam = (byte)m_uiOldTeam;
            }
        }

        protected sealed override string GenerateDescription()
        {
            if (m_bCityState)
            {
                return string.Format("City State moved to Team {0}", m_uiNewTeam + 1);
            }
            else
            {
                // Shown one-based: player 0 moved to team 2 reads "Player 1 moved to Team 3".
                return string.Format("Player {0} moved to Team {1}", m_uiPlayer + 1, m_uiNewTeam + 1);
            }
        }
    }
}
