/*
 * Sets the resource amount of one plot as an undoable command, remembering the old amount for
 * Undo. A plot off the map leaves m_pmMap null, which Undo takes as the sign that nothing was
 * changed.
 */
using System;

namespace WorldBuilderEngine.Commands
{
    public sealed class ChangeResourceAmount : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private uint m_uiNewAmount;
        private uint m_uiOldAmount;

        public ChangeResourceAmount(MapLocation kPlot, uint uiNewAmount)
        {
            m_kPlot = kPlot;
            m_uiNewAmount = uiNewAmount;
        }

        /// <summary>
        /// The amount is kept in a byte: 255 at most.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            if (!PlotRules.IsOnMap(pkMap, m_kPlot))
            {
                m_pmMap = null;
                return;
            }

            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(m_kPlot.X, m_kPlot.Y);
            // The old amount is read from the byte itself, so it always fits back into one.
            m_uiOldAmount = pkPlot->m_ucResourceAmount;
            // 300 becomes 255 here, where a bare byte cast would wrap it to 44.
            pkPlot->m_ucResourceAmount = (byte)Math.Min(m_uiNewAmount, 255u);
        }

        internal sealed override unsafe void Undo()
        {
            // Also true when Do never ran, so Undo before Do does nothing.
            if (m_pmMap == null)
            {
                return;
            }

            m_pmMap.GetUnmanaged()->GetPlot(m_kPlot.X, m_kPlot.Y)->m_ucResourceAmount = (byte)m_uiOldAmount;
        }

        protected override string GenerateDescription()
        {
            return String.Format("Change resource amount at {0}", m_kPlot.ToString());
        }
    }
}
