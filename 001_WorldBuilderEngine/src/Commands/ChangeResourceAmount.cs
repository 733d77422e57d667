using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable change to how much of a resource a plot holds.
    /// </summary>
    public sealed class ChangeResourceAmount : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private uint m_uiNewAmount;
        private uint m_uiOldAmount;

        protected override string GenerateDescription()
        {
            return String.Format("Change resource amount at {0}", m_kPlot.ToString());
        }
    }
}
