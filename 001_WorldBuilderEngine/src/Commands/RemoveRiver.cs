using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable removal of river edges; remembers whether anything was actually removed.
    /// </summary>
    public sealed class RemoveRiver : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private uint m_uiRiverFlag;
        private bool m_bRiverRemoved;

        protected override string GenerateDescription()
        {
            return String.Format("Remove river at {0}", m_kPlot);
        }
    }
}
