namespace WorldBuilderEngine.Commands
{
/// <summary>
/// Records each plot it modifies, with its old data, so river fixes can be undone.
/// </summary>
internal struct ValidateRivers
{
   struct ModifiedPlot
   {
      public MapLocation Location;
      public PlotData    OldData;
   };

   private CLIVector<ModifiedPlot> m_pmPlots;
}
}
