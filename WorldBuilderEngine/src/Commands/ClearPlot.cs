/*
 * Empties one plot as a single undoable step. Nested RemoveCity and ClearUnits commands remove the
 * city and the units, then the plot's map and scenario data are snapshotted before being cleared.
 * Undo restores in the opposite order: data first, then units, then city. The nested commands are
 * built once in the constructor, so every redo runs the same instances.
 */
namespace WorldBuilderEngine.Commands
{
    public sealed class ClearPlot : Command
    {
        private Map m_pmMap;
        private RemoveCity m_pmRemoveCity;
        private ClearUnits m_pmClearUnits;

        private MapLocation m_kPlot;
        private PlotData m_kOldPlotData;
        private PlotData m_kOldScenarioData;
        private bool m_bOnMap;

        public ClearPlot(MapLocation kPlot)
        {
            m_kPlot = kPlot;
            m_pmRemoveCity = new RemoveCity(kPlot);
            m_pmClearUnits = new ClearUnits(kPlot);
        }

        /// <summary>
        /// Takes the city and the units off the plot and clears its data: a plot with nothing on it,
        /// owned by no one.
        /// </summary>
        internal override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            m_bOnMap = PlotRules.IsOnMap(pkMap, m_kPlot);
            if (!m_bOnMap)
            {
                return;
            }

            // The city and units go first, so the snapshot below is taken of the plot with them
            // already gone.
            m_pmRemoveCity.Do(pmMap);
            m_pmClearUnits.Do(pmMap);

            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(m_kPlot.X, m_kPlot.Y);
            CvWorldBuilderMap.PlotScenarioData* pkData = pkMap->GetPlotScenarioData(m_kPlot.X, m_kPlot.Y);
            m_kOldPlotData.FromUnmanaged(pkPlot);
            m_kOldScenarioData.FromUnmanaged(pkData);
            pkMap->ClearPlot(m_kPlot.X, m_kPlot.Y);
        }

        internal override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            // Off the map, Do changed nothing, so there is nothing to restore.
            if (!m_bOnMap)
            {
                return;
            }

            m_kOldPlotData.ToUnmanaged(pkMap->GetPlot(m_kPlot.X, m_kPlot.Y));
            m_kOldScenarioData.ToUnmanaged(pkMap->GetPlotScenarioData(m_kPlot.X, m_kPlot.Y));
            m_pmClearUnits.Undo();
            m_pmRemoveCity.Undo();
        }

        protected override string GenerateDescription()
        {
            return "Clear Plot";
        }
    }
}
