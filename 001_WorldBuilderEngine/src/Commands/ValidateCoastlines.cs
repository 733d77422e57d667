namespace WorldBuilderEngine.Commands
{
/// <summary>
/// Records each plot it modifies, with its old data, so coastline fixes can be undone.
/// </summary>
internal struct ValidateCoastlines
{
   struct ModifiedPlot
   {
      public MapLocation Location;
      public PlotData    OldData;
   };

   CLIVector<ModifiedPlot> m_pmPlots;
};
}
