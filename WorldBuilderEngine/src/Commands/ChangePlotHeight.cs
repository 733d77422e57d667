using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable terrain height change that keeps the plot's full prior data.
    /// </summary>
    public sealed class ChangePlotHeight : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private uint m_uiNewHeight;
        private PlotData m_kOldPlotData;
        // False when the plot is off the map, or is water and the height is not flat.
        private bool m_bApplied;

        /// <summary>
        /// 0 flat, 1 hills, 2 (or more) mountains.
        /// </summary>
        public ChangePlotHeight(MapLocation kPlot, uint uiNewHeight)
        {
            m_kPlot = kPlot;
            m_uiNewHeight = uiNewHeight;
        }

        /// <summary>
        /// Water is always flat. On land the height changes, and what the new height no longer
        /// allows (a feature that needs flat land) is taken away.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            m_bApplied = false;
            if (!PlotRules.IsOnMap(pkMap, m_kPlot))
            {
                return;
            }

            m_bApplied = PlotRules.SetHeight(pmMap.Mod, pkMap, m_kPlot.X, m_kPlot.Y, m_uiNewHeight, out m_kOldPlotData);
        }

        internal sealed override unsafe void Undo()
        {
            if (!m_bApplied)
            {
                return;
            }

            m_kOldPlotData.ToUnmanaged(m_pmMap.GetUnmanaged()->GetPlot(m_kPlot.X, m_kPlot.Y));
        }

        protected override string GenerateDescription()
        {
            // 0 is flat and 1 is hills; any larger value, not just 2, is labelled as mountains.
            switch (m_uiNewHeight)
            {
                case 0u:
                    return String.Format("Flat terrain at {0}", m_kPlot.ToString());
                case 1u:
                    return String.Format("Hills at {0}", m_kPlot.ToString());
                default:
                    return String.Format("Mountains at {0}", m_kPlot.ToString());
            }
        }
    }
}
