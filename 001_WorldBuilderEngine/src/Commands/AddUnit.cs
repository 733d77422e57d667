using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable placement of one unit of a given type and owner on a plot.
    /// </summary>
    public sealed class AddUnit : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private uint m_uiUnitType;
        private uint m_uiUnit;
        private uint m_uiOwner;

        protected override string GenerateDescription()
        {
            return String.Format("Add unit at {0}", m_kPlot);
        }
    }
}
