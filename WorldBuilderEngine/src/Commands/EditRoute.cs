/*
 * Sets a plot's route and that route's owner together as an undoable command. Do keeps the old
 * pair, and Undo restores both values.
 */
namespace WorldBuilderEngine.Commands
{
    //< Change the route of a plot.
    public sealed class EditRoute : Command
    {
        // Input variables.
        Map m_pmMap;
        MapLocation m_kPlot;
        byte m_byOldRoute;
        byte m_byNewRoute;
        byte m_byOldOwner;
        byte m_byNewOwner;
        /// <summary>
        /// Set by Do. When the plot is off the map, Do and Undo both skip it, so nothing outside
        /// the grid is read or written.
        /// </summary>
        bool m_bOnMap;

        public EditRoute(MapLocation kPlot, byte byRoute, byte byOwner)
        {
            m_kPlot = kPlot;
            m_byNewRoute = byRoute;
            m_byNewOwner = byOwner;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            m_bOnMap = PlotRules.IsOnMap(pmMap.GetUnmanaged(), m_kPlot);
            if (!m_bOnMap)
            {
                return;
            }

            CvWorldBuilderMap.PlotScenarioData* pkData = pmMap.GetUnmanaged()->GetPlotScenarioData(m_kPlot.X, m_kPlot.Y);
            // Both old values are kept before either new one is written.
            m_byOldRoute = pkData->m_ucRoute;
            m_byOldOwner = pkData->m_ucRouteOwner;
            pkData->m_ucRoute = m_byNewRoute;
            pkData->m_ucRouteOwner = m_byNewOwner;
        }

        internal sealed override unsafe void Undo()
        {
            if (!m_bOnMap)
            {
                return;
            }

            // The route and its owner are restored together, from the values kept in Do.
            CvWorldBuilderMap.PlotScenarioData* pkData = m_pmMap.GetUnmanaged()->GetPlotScenarioData(m_kPlot.X, m_kPlot.Y);
            pkData->m_ucRoute = m_byOldRoute;
            pkData->m_ucRouteOwner = m_byOldOwner;
        }

        protected sealed override string GenerateDescription()
        {
            return string.Format("Edit Route at {0}", m_kPlot);
        }
    }
}
