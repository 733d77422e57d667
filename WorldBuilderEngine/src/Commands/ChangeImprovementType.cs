using System;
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
        // The improvement lives in the scenario data; forcing may change the map data too.
        PlotData m_kOldScenarioData;

        public ChangeImprovementTypeSubCommand(MapLocation kPlot, uint uiType) : this()
        {
            m_kPlot = kPlot;
            m_uiNewType = uiType;
        }

        public MapLocation GetPlot() { return m_kPlot; }
        public uint GetImprovementType() { return m_uiNewType; }

        /// <summary>
        /// Keeps the plot as it was, then sets the improvement where the mod's rules allow it;
        /// when they do not and compatibility is forced, the plot is first given a terrain the
        /// improvement allows, on the same side of the shore. A type of 255 or more clears the
        /// improvement. False, with the plot left for Undo to restore, when it cannot go there.
        /// </summary>
        public bool Do(Map pmMap, bool bForceCompatibility)
        {
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            uint x = m_kPlot.X;
            uint y = m_kPlot.Y;
            m_kOldPlotData = PlotRules.Snapshot(pkMap, x, y);
            m_kOldScenarioData.FromUnmanaged(pkMap->GetPlotScenarioData(x, y));

            CvWorldBuilderMap.PlotScenarioData* pkScenario = pkMap->GetPlotScenarioData(x, y);
            if (m_uiNewType >= PlotRules.NoType)
            {
                pkScenario->m_ucImprovement = PlotRules.NoType;
                return true;
            }

            if (!PlotRules.CanPlaceImprovement(pmMap.Mod, pkMap, x, y, m_uiNewType))
            {
                if (!bForceCompatibility || !PlotRules.ApplyImprovement(pmMap.Mod, pkMap, x, y, m_uiNewType))
                {
                    return false;
                }
            }

            pkScenario->m_ucImprovement = (byte)m_uiNewType;
            return true;
        }

        public void Undo(Map pmMap)
        {
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            m_kOldPlotData.ToUnmanaged(pkMap->GetPlot(m_kPlot.X, m_kPlot.Y));
            m_kOldScenarioData.ToUnmanaged(pkMap->GetPlotScenarioData(m_kPlot.X, m_kPlot.Y));
        }

        public string GenerateDescription()
        {
            if (m_uiNewType >= PlotRules.NoType)
            {
                return String.Format("Remove improvement at {0}", m_kPlot);
            }
            return String.Format("Change improvement at {0}", m_kPlot);
        }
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

        public ChangeImprovementType(MapLocation kPlot, uint uiImprovementType, bool bForceCompatibility)
        {
            m_kSubCommand = new ChangeImprovementTypeSubCommand(kPlot, uiImprovementType);
            m_bForceCompatibility = bForceCompatibility;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            if (!PlotRules.IsOnMap(pmMap.GetUnmanaged(), m_kSubCommand.GetPlot()))
            {
                // Nothing to keep or restore: Undo would write the zero data of a plot that is
                // not there, so it is given a map of none.
                m_pmMap = null;
                return;
            }

            if (!m_kSubCommand.Do(pmMap, m_bForceCompatibility))
            {
                m_kSubCommand.Undo(pmMap);
            }
        }

        internal sealed override unsafe void Undo()
        {
            if (m_pmMap == null)
            {
                return;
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
