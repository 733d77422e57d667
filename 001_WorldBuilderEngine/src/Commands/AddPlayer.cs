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

        internal sealed override unsafe void Undo()
        {
            CvWorldBuilderMap* pCvii = (CvWorldBuilderMap*)m_pmMap.GetUnmanaged();

            // Counts are restored only when the old value is in range: below 64 city states, 32
            // players or 96 teams; otherwise the current count stays.
            if (m_bCityState)
            {
                if ((byte)m_uiOldPlayerCount < 64)
                {
                    pCvii->uiNumCityStates = (byte) m_uiOldPlayerCount;
                }
            }
            else
            {
                if ((byte)m_uiOldPlayerCount < 32)
                {  
                    pCvii->uiNumPlayers = (byte)m_uiOldPlayerCount;
                }
            }

			if ( (byte)m_uiOldTeamCount < 96 )
            {
                pCvii->uiNumTeams = (byte)m_uiOldTeamCount;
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
