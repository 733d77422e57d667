using System.Runtime.CompilerServices;

namespace WorldBuilderEngine.Commands
{
    //< Change the influence of a player with a city state.
    public sealed class SetInfluence : Command
    {
        // Input variables.
        Map m_pmMap;
        uint m_uiPlayer;
        uint m_uiCityState;
        int m_iNewValue;

        // Change variables.
        int m_iOldValue;

        public SetInfluence(uint uiPlayer, uint uiCityState, int iNewValue)
        {
            m_uiPlayer = uiPlayer;
            m_uiCityState = uiCityState;
            m_iNewValue = iNewValue;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            // Stash the map object for the next operation.
            m_pmMap = pmMap;

            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();

            // Make sure the indices are valid.
            uint uiNumPlayers = pkMap->m_uiNumPlayers;
            uint uiNumCityStates = pkMap->m_uiNumCityStates;
            // Both indices are checked against the current counts; if either is out of range,
            // nothing is written and m_iOldValue is unchanged.
            if ((m_uiPlayer < uiNumPlayers) && (m_uiCityState < uiNumCityStates))
            {
                // Each player owns a row of 64 ints, one per city state, whatever the current
                // city-state count; e.g. player 2 and city state 5 give index 133, byte offset
                // 4064 + 532 = 4596.
                int iIndex = (int)(m_uiPlayer * CvWorldBuilderMap.MaxCityStates + m_uiCityState);
                int* piInfluence = (int*)((byte*)pkMap + 4064 + iIndex * 4);

                // Fill in m_iOldValue, and set new influence
                m_iOldValue = *piInfluence;
                *piInfluence = m_iNewValue;
            }
        }

        internal sealed override unsafe void Undo()
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();

            // Make sure the indices are valid.
            uint uiNumPlayers = pkMap->m_uiNumPlayers;
            uint uiNumCityStates = pkMap->m_uiNumCityStates;
            // Checked again because the counts may have changed between Do and Undo.
            if ((m_uiPlayer < uiNumPlayers) && (m_uiCityState < uiNumCityStates))
            {
                int iIndex = (int)(m_uiPlayer * CvWorldBuilderMap.MaxCityStates + m_uiCityState);
                int* piInfluence = (int*)((byte*)pkMap + 4064 + iIndex * 4);

                // Set the old value
                *piInfluence = m_iOldValue;
            }
        }

        protected sealed override string GenerateDescription()
        {
            return "Change City State Influence";
        }
    }
}
