namespace WorldBuilderEngine.Commands
{
/// <summary>
/// Changes the resource for the specified plot
/// </summary>
public sealed class ChangeResourceType : Command
{
   /// <summary>
   /// The plot to change
   /// </summary>
   private MapLocation m_kPlot;

   /// <summary>
   /// The new resource type
   /// </summary>
   private uint m_uiNewType;


   /// <summary>
   /// Changes the resource on one plot. The old plot data and validator state are kept so the
   /// change can be reversed.
   /// </summary>
   private Map m_pmMap;

   private PlotData m_kOldPlotData;

   private ValidateCoastlines m_kCoastlineValidator;
   private ValidateRivers m_kRiverValidator;

   private bool m_bForceCompatibility;
}
}
