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

        protected override string GenerateDescription()
        {
            uint uiNewHeight = m_uiNewHeight;
            // 0 is flat and 1 is hills; any larger value, not just 2, is labelled as mountains.
            switch (uiNewHeight)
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
