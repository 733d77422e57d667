using System;
using PlotFlags = CvWorldBuilderMap.PlotMapData.PlotFlags;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable addition of river edges, given as a flag value, on one plot.
    /// </summary>
    /// <remarks>
    /// The flag is one or more of the plot's river bits (PlotFlags RiverEast 1, RiverSouthEast 2,
    /// RiverSouthWest 4). A river goes only on an edge between two land plots: a bit whose edge
    /// touches water or the map's border is refused, and the others still added.
    /// </remarks>
    public sealed class AddRiver : Command
    {
        private MapLocation m_kPlot;
        private uint m_uiRiverFlag;
        private Map m_pmMap;
        // The plot's flags before Do, so that Undo puts back exactly what was there.
        private PlotFlags m_eOldFlags;
        private bool m_bOnMap;

        public AddRiver(MapLocation kPlot, uint uiRiverFlag)
        {
            m_kPlot = kPlot;
            m_uiRiverFlag = uiRiverFlag;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            m_bOnMap = PlotRules.IsOnMap(pkMap, m_kPlot);
            if (!m_bOnMap)
            {
                return;
            }

            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(m_kPlot.X, m_kPlot.Y);
            m_eOldFlags = pkPlot->m_eFlags;
            foreach (PlotFlags eFlag in PlotRules.RiverFlags)
            {
                if ((m_uiRiverFlag & (uint)eFlag) != 0 && PlotRules.CanHaveRiver(pmMap.Mod, pkMap, m_kPlot.X, m_kPlot.Y, eFlag))
                {
                    Module1.SetPlotFlag(pkPlot, eFlag);
                }
            }
        }

        internal sealed override unsafe void Undo()
        {
            if (!m_bOnMap)
            {
                return;
            }

            m_pmMap.GetUnmanaged()->GetPlot(m_kPlot.X, m_kPlot.Y)->m_eFlags = m_eOldFlags;
        }

        protected override string GenerateDescription()
        {
            return String.Format("Add river at {0}", m_kPlot);
        }
    }
}
