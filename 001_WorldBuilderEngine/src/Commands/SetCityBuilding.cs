namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable add or remove of one building in the city on a plot.
    /// </summary>
    public sealed class SetCityBuilding : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private uint m_uiBuilding;
        private bool m_bHasBuilding;
        private bool m_bHadBuilding;

        protected override string GenerateDescription()
        {
            // Label reflects the requested state of the building.
            if (m_bHasBuilding)
            {
                return "Add City Building";
            }
            else
            {
                return "Remove City Building";
            }
        }
    }
}
