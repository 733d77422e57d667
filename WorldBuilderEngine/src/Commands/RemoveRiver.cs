/*
 * Takes river edges off one plot as an undoable command, keeping the plot's whole flag value so
 * Undo can write it back unchanged. When none of the requested river bits is set on the plot,
 * nothing changes and Undo does nothing.
 */
using System;
using PlotFlags = CvWorldBuilderMap.PlotMapData.PlotFlags;

namespace WorldBuilderEngine.Commands
{
    public sealed class RemoveRiver : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private uint m_uiRiverFlag;
        private bool m_bRiverRemoved;
        // The plot's flags before Do, so that Undo puts back exactly what was there.
        private PlotFlags m_eOldFlags;

        /// <summary>
        /// The flag is one or more of the plot's river bits, as for AddRiver.
        /// </summary>
        public RemoveRiver(MapLocation kPlot, uint uiRiverFlag)
        {
            m_kPlot = kPlot;
            m_uiRiverFlag = uiRiverFlag;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            m_bRiverRemoved = false;
            if (!PlotRules.IsOnMap(pkMap, m_kPlot))
            {
                return;
            }

            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(m_kPlot.X, m_kPlot.Y);
            // Bits outside PlotFlags.Rivers are dropped, so a request never reaches the plot's
            // other flags.
            PlotFlags eFlags = (PlotFlags)(m_uiRiverFlag & (uint)PlotFlags.Rivers);
            m_eOldFlags = pkPlot->m_eFlags;
            // With 3 requested and only RiverEast set, the overlap is 1, so the requested bits are
            // cleared.
            if ((pkPlot->m_eFlags & eFlags) != 0)
            {
                Module1.ClearPlotFlag(pkPlot, eFlags);
                m_bRiverRemoved = true;
            }
        }

        internal sealed override unsafe void Undo()
        {
            if (m_bRiverRemoved)
            {
                m_pmMap.GetUnmanaged()->GetPlot(m_kPlot.X, m_kPlot.Y)->m_eFlags = m_eOldFlags;
            }
        }

        protected override string GenerateDescription()
        {
            return String.Format("Remove river at {0}", m_kPlot);
        }
    }
}
