namespace WorldBuilderEngine.Commands
{
    //< Change the start position of a player
    public sealed class ChangeStartPositionStatus : Command
    {
        // Input variables.
        Map m_pmMap;
        MapLocation m_kPlot;
        /// <summary>
        /// Start flag and owner are kept both before and after, along with the player's former
        /// start position, so the plot can be put back exactly.
        /// </summary>
        MapLocation m_kOldPlayerStartPosition;
        bool m_bStartPosition;
        bool m_bOldStartPosition;
        byte m_byOwner;
        byte m_byOldOwner;

        protected sealed override string GenerateDescription()
        {
            return string.Format("Changed start position at {0}", m_kPlot);
        }
    }
}
