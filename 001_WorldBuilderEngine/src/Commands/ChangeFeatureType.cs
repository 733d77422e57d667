namespace WorldBuilderEngine.Commands
{
    // Sub-command for each plot to change type 
    unsafe struct ChangeFeatureTypeSubCommand
    {
        // Input variables. 
        MapLocation m_kPlot;
        uint m_uiNewType;

        // Change variables.
        PlotData m_kOldPlotData;

        public MapLocation GetPlot() { return m_kPlot; }
        public uint GetFeatureType() { return m_uiNewType; }
    }

    // Change a set of plots to a type
    
    public sealed class ChangeFeatureType : Command
    {
        // Input variables. 
        Map m_pmMap;
        /// <summary>
        /// One command per plot: the sub-command holds the plot, the new feature type and the plot
        /// data from before the change.
        /// </summary>
        ChangeFeatureTypeSubCommand m_kSubCommand;
        ValidateCoastlines m_kCoastlineValidator;
        ValidateRivers m_kRiverValidator;

        // True if we should force map compatibility.  Won't change over undos.
        bool m_bForceCompatibility;

        /// <summary>
        /// Coastline and river fixes are reverted only when compatibility was forced, and before
        /// the feature itself is undone.
        /// </summary>
        internal sealed override unsafe void Undo()
        {
            // Fix up our coastlines
            if (m_bForceCompatibility)
            {
                RenderableMap* pCvii = m_pmMap.GetUnmanaged();
                m_kCoastlineValidator.Undo(pCvii);

                // Fix up our rivers
                m_kRiverValidator.Undo(pCvii);
            }

            // Undo the subcommand.
            m_kSubCommand.Undo(m_pmMap);
        }

        protected sealed override string GenerateDescription()
        {
            return m_kSubCommand.GenerateDescription();
        }
    }
}
