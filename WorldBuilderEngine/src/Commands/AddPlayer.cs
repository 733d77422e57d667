/*
 * Appends a player or city state to the map as an undoable command, on a new team placed after the
 * existing ones. Do keeps copies of the slot records it overwrites and passes the slot's diplomacy
 * and influence entries to two arrays through ExchangeSlot. Undo writes the records back, calls
 * ExchangeSlot again with the same arrays, and then restores the counts read at the start of Do.
 * Do must run before Undo, because Undo reads the map that Do keeps.
 */
using System.Runtime.CompilerServices;

namespace WorldBuilderEngine.Commands
{
    public sealed class AddPlayer : Command
    {
        // Input variables.
        Map m_pmMap;
        uint m_uiOldPlayerCount;
        uint m_uiOldTeamCount;
        PlayerCreationInfo m_kPlayer;
        bool m_bCityState;
        // The slots the player and its team take, as they were: one removed or undone before may
        // still be there.
        CvWorldBuilderMap.Player m_kOldPlayer;
        CvWorldBuilderMap.Team m_kOldTeam;
        bool[] m_abOldDiplomacy;
        int[] m_aiOldInfluence;

        public AddPlayer(PlayerCreationInfo kPlayer, bool bCityState)
        {
            m_kPlayer = kPlayer;
            m_bCityState = bCityState;
        }

        /// <summary>
        /// The player comes after the others of its kind, on a new team of its own; nothing is
        /// added when the counts would reach 32 players, 64 city states or 96 teams. Both records,
        /// the team's diplomacy and the player's influence start cleared, so nothing of an earlier
        /// occupant (policies, techs, wars, influence) carries over.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();

            // The old count is also the new player's index within its kind: with three city
            // states, the new one goes to city-state slot 3 and the city-state count becomes 4.
            m_uiOldPlayerCount = pkMap->GetPlayerCount(m_bCityState);
            m_uiOldTeamCount = pkMap->m_uiNumTeams;
            // Both limits must hold. If either fails, nothing changes, but the old counts are
            // still kept, so Undo writes back the same counts.
            if (m_uiOldPlayerCount + 1 < (m_bCityState ? CvWorldBuilderMap.MaxCityStates : CvWorldBuilderMap.MaxPlayers) && m_uiOldTeamCount + 1 < CvWorldBuilderMap.MaxTeams)
            {
                CvWorldBuilderMap.Player* pkPlayer = pkMap->GetPlayer(m_uiOldPlayerCount, m_bCityState);
                m_kOldPlayer = *pkPlayer;
                m_kOldTeam = *pkMap->GetTeam(m_uiOldTeamCount);
                *pkPlayer = default(CvWorldBuilderMap.Player);
                *pkMap->GetTeam(m_uiOldTeamCount) = default(CvWorldBuilderMap.Team);
                // Both arrays start zeroed and receive the slot's old entries during the exchange.
                // The same two arrays must reach Undo's exchange to put those entries back. The
                // influence array is sized by the maximum count of the other kind.
                m_abOldDiplomacy = new bool[CvWorldBuilderMap.DiplomacyTables * CvWorldBuilderMap.MaxTeams];
                m_aiOldInfluence = new int[m_bCityState ? CvWorldBuilderMap.MaxPlayers : CvWorldBuilderMap.MaxCityStates];
                pkMap->ExchangeSlot(CvWorldBuilderMap.PlayerIndex(m_uiOldPlayerCount, m_bCityState), m_uiOldTeamCount, m_abOldDiplomacy, m_aiOldInfluence);
                // The creation info is written after the slot is cleared, so any field it does not
                // set stays zero. The team is then set over whatever the creation info wrote.
                m_kPlayer.ToUnmanaged(pkPlayer);
                pkPlayer->m_ucTeam = (byte)m_uiOldTeamCount;

                if (m_bCityState)
                {
                    Module1.SetMinorPlayerCount(pkMap, (byte)(m_uiOldPlayerCount + 1));
                }
                else
                {
                    Module1.SetMajorPlayerCount(pkMap, (byte)(m_uiOldPlayerCount + 1));
                }
                Module1.SetTeamCount(pkMap, (byte)(m_uiOldTeamCount + 1));
            }
        }

        internal sealed override unsafe void Undo()
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();

            // The records and exchanged entries are restored only while the count still shows the
            // added player; otherwise the slot is left alone.
            if (pkMap->GetPlayerCount(m_bCityState) > m_uiOldPlayerCount)
            {
                *pkMap->GetPlayer(m_uiOldPlayerCount, m_bCityState) = m_kOldPlayer;
                *pkMap->GetTeam(m_uiOldTeamCount) = m_kOldTeam;
                pkMap->ExchangeSlot(CvWorldBuilderMap.PlayerIndex(m_uiOldPlayerCount, m_bCityState), m_uiOldTeamCount, m_abOldDiplomacy, m_aiOldInfluence);
            }

            if (m_bCityState)
            {
                if ((byte)m_uiOldPlayerCount < CvWorldBuilderMap.MaxCityStates)
                {
                    pkMap->m_uiNumCityStates = (byte) m_uiOldPlayerCount;
                }
            }
            else
            {
                if ((byte)m_uiOldPlayerCount < CvWorldBuilderMap.MaxPlayers)
                {  
                    pkMap->m_uiNumPlayers = (byte)m_uiOldPlayerCount;
                }
            }

			if ( (byte)m_uiOldTeamCount < CvWorldBuilderMap.MaxTeams )
            {
                pkMap->m_uiNumTeams = (byte)m_uiOldTeamCount;
            }
        }

        protected sealed override string GenerateDescription()
        {
            if (m_bCityState)
            {
                return "Add City State";
            }
            else
            {
                return "Add Player";
            }
        }
    }
}
