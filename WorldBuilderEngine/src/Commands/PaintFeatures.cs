namespace WorldBuilderEngine.Commands
{
    public sealed class PaintFeatures : PaintCommand
    {
        // Change variables. 
        uint m_uiFeatureType;
        /// <summary>
        /// Each painted plot is kept as a full ChangeFeatureType command, so its own Undo reverts
        /// any coastline and river fixes.
        /// </summary>
        CLIVector<ChangeFeatureType> m_pmSubCommands;

        public PaintFeatures(uint uiFeatureType)
        {
            m_uiFeatureType = uiFeatureType;
            m_pmSubCommands = new CLIVector<ChangeFeatureType>(1024);
        }

        internal sealed override void Do(Map pmMap)
        {
            // Stash the map object for the next operation.  We need it in AddPlot called by Paint after we've been redone.
            m_pmMap = pmMap;
            // Re-do all of our sub-commands.
            for (int i = 0; i < m_pmSubCommands.Count; ++i)
            {
                m_pmSubCommands[i].Do(pmMap);
            }
        }

        /// <summary>
        /// Reverse order lets the first recorded state of a repainted plot be restored last;
        /// base.Undo then stops accepting plots.
        /// </summary>
        internal sealed override void Undo()
        {
            // Undo each (in reverse order)
            for (int i = m_pmSubCommands.Count - 1; i >= 0; --i)
            {
                m_pmSubCommands[i].Undo();
            }

            base.Undo();
        }

        /// <summary>
        /// Each plot is one ChangeFeatureType, done at once so the stroke shows as it is drawn;
        /// a plot the feature may not go on is left as it is, and not kept.
        /// </summary>
        protected sealed override void AddPlot(MapLocation kPlot)
        {
            ChangeFeatureType pmSubCommand = new ChangeFeatureType(kPlot, m_uiFeatureType, false);
            pmSubCommand.Do(m_pmMap);
            if (pmSubCommand.Applied)
            {
                m_pmSubCommands.PushBack(pmSubCommand);
            }
        }

        protected sealed override string GenerateDescription()
        {
            if (m_uiFeatureType >= PlotRules.NoType)
            {
                return "Erase features";
            }
            return "Paint features";
        }
    }
}
