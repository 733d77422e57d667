using System.Runtime.CompilerServices;

namespace WorldBuilderEngine.Commands
{
    // Sub-command for each plot to change type
    unsafe struct ChangeImprovementTypeSubCommand
    {
        // Input variables.
        MapLocation m_kPlot;
        uint m_uiNewType;

        // Change variables.
        PlotData m_kOldPlotData;

        public MapLocation GetPlot() { return m_kPlot; }
        public uint GetImprovementType() { return m_uiNewType; }
    }

    // Change a set of plots to a type
    
    public sealed class ChangeImprovementType : Command
    {
        // Input variables.
        Map m_pmMap;
        /// <summary>
        /// Unlike ChangeFeatureType, this command has no coastline or river validators, so Undo
        /// only reverts the sub-command even when compatibility was forced.
        /// </summary>
        ChangeImprovementTypeSubCommand m_kSubCommand;
        /// true if we force map compatibility (and hence want to make any changes to ensure probability)
        bool m_bForceCompatibility;

        internal sealed override unsafe void Undo()
        {
            // Undo the subcommand.
            m_kSubCommand.Undo(m_pmMap);
        }

        protected sealed override string GenerateDescription()
        {
            return m_kSubCommand.GenerateDescription();
        }
    }
}
