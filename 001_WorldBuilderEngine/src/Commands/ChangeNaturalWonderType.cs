namespace WorldBuilderEngine.Commands
{
/// <summary>
/// Replaces the natural wonder on one plot. It keeps the old data of the plot and its neighbours so
/// the change can be reversed.
/// </summary>
public sealed class ChangeNaturalWonderType : Command
{
   private Map m_pmMap;
   /// <summary>
   /// The plot to change
   /// </summary>
   private MapLocation m_kPlot;

   /// <summary>
   /// The new feature type
   /// </summary>
   private uint m_uiNewType;


   private PlotData m_kOldPlotData;

   /// <summary>
   /// The old neighboring data. This array always contains the old data of all 
   /// neighbors to this plot, whether or not they tried to change.
   /// </summary>
   private PlotData[] m_pmaOldNeighbors;

   /// <summary>
   /// Validators record the plots they alter while coastlines and rivers are fixed up.
   /// </summary>
   private ValidateCoastlines m_kValidateCoastines;
   private ValidateRivers m_kValidateRivers;

   private bool m_bForceCompatibility;
}
}
