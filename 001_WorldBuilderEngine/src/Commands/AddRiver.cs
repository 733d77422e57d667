using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable addition of river edges, given as a flag value, on one plot.
    /// </summary>
    public sealed class AddRiver : Command
    {
        private MapLocation m_kPlot;
        private uint m_uiRiverFlag;
        private Map m_pmMap;

        protected override string GenerateDescription()
        {
            return String.Format("Add river at {0}", m_kPlot);
        }
    }
}
