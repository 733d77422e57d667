namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable wipe of one plot, including its city and units through nested commands and both its
    /// map and scenario data.
    /// </summary>
    public sealed class ClearPlot : Command
    {
        private Map m_pmMap;
        private RemoveCity m_pmRemoveCity;
        private ClearUnits m_pmClearUnits;

        private MapLocation m_kPlot;
        private PlotData m_kOldPlotData;
        private PlotData m_kOldScenarioData;

        protected override string GenerateDescription()
        {
            return "Clear Plot";
        }
    }
}
