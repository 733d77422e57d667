namespace WorldBuilderEngine.Commands
{
/// <summary>
/// Paints the terrain type for the specified map
/// </summary>
public sealed class PaintTerrain : PaintCommand
{
   /// <summary>
   /// Pairs a plot with the continent type it had before painting.
   /// </summary>
   private struct ContinentTypeEntry
   {
      public MapLocation m_kLocation;
      public uint        m_uiContinentType;
   };

   /// <summary>
   /// The new terrain type to paint the map
   /// </summary>
   private uint m_uiTerrainType;

   private uint m_uiContinentType;

   /// <summary>
   /// One sub-command per painted plot.
   /// </summary>
   private CLIVector<ChangeTerrainTypeSubCommand> m_pmSubCommands;

   private uint[] m_pmaContinentTypeWeights;

   /// <summary>
   /// Pending plots and a visited grid used to walk connected plots.
   /// </summary>
   private CLIVector<MapLocation> m_pmToVisit;

   private bool[,] m_pmaVisitedPlots;

   /// <summary>
   /// Continent types that are overwritten are kept so they can be restored.
   /// </summary>
   private CLIVector<ContinentTypeEntry> m_pmOldContinentTypes;

   private ValidateCoastlines m_kCoastlineValidation;
   private ValidateRivers     m_kRiverValidation;

   private bool m_bFirst;
   private bool m_bWater;
}
}
