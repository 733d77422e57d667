namespace WorldBuilderEngine.Commands
{
    // Player command to swap a player/city state
    public sealed class SwapPlayers : Command
    {
        // Input variables.
        Map m_pmMap;
        uint m_uiPlayer1;
        uint m_uiPlayer2;

        public SwapPlayers(uint uiPlayer1, uint uiPlayer2)
        {
            m_uiPlayer1 = uiPlayer1;
            m_uiPlayer2 = uiPlayer2;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            // Stash the map object for the next operation.
            m_pmMap = pmMap;

            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();

            uint uiNumPlayers = pkMap->m_uiNumPlayers;
            // Only the player count is checked, not the city-state count; equal or out-of-range
            // indices leave the map as it is.
            if (m_uiPlayer1 < uiNumPlayers && m_uiPlayer2 < uiNumPlayers)
            {
                if (m_uiPlayer1 != m_uiPlayer2)
                {
                    // Swap!
                    pkMap->SwapPlayers(m_uiPlayer1, m_uiPlayer2);
                    // Team colours are refreshed after the swap so the display follows the new
                    // order.
                    m_pmMap.RefreshTeamColors();
                }
            }
        }

        internal sealed override void Undo()
        {
            // Operation is its own inverse
            Do(m_pmMap);
        }

        protected sealed override string GenerateDescription()
        {
            return "Swap Players";
        }
    }
}
