namespace WorldBuilderEngine.Commands
{
/// <summary>
/// Records each plot it modifies, with its old data, so coastline fixes can be undone.
/// </summary>
/// <remarks>
/// Water beside land is coast: after a plot changes, the plot and its neighbours that are water
/// of another terrain and touch land become the mod's coast terrain. Undo puts the plots back
/// newest first; UndoTo stops at an earlier count, as in ValidateRivers.
/// </remarks>
internal unsafe struct ValidateCoastlines
{
   struct ModifiedPlot
   {
      public MapLocation Location;
      public PlotData    OldData;
   };

   CLIVector<ModifiedPlot> m_pmPlots;

   public int Count
   {
      get { return (m_pmPlots != null) ? m_pmPlots.Count : 0; }
   }

   /// <summary>
   /// Forgets what an earlier run recorded, as a new Do starts.
   /// </summary>
   public void Reset()
   {
      m_pmPlots = new CLIVector<ModifiedPlot>(16);
   }

   public void Validate(Mod pmMod, RenderableMap* pkMap, uint x, uint y)
   {
      uint uiCoast;
      if (!ModRules.GetCoast(pmMod, out uiCoast))
      {
         return;
      }

      ValidatePlot(pmMod, pkMap, x, y, uiCoast);
      for (int iDirection = 0; iDirection < PlotRules.NumDirections; ++iDirection)
      {
         uint uiX, uiY;
         if (PlotRules.GetNeighbor(pkMap, x, y, iDirection, out uiX, out uiY))
         {
            ValidatePlot(pmMod, pkMap, uiX, uiY, uiCoast);
         }
      }
   }

   void ValidatePlot(Mod pmMod, RenderableMap* pkMap, uint x, uint y, uint uiCoast)
   {
      CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
      if (pkPlot->m_ucTerrain != uiCoast &&
          PlotRules.IsWater(pmMod, pkPlot->m_ucTerrain) &&
          PlotRules.HasNeighbor(pmMod, pkMap, x, y, false))
      {
         if (m_pmPlots == null)
         {
            Reset();
         }

         ModifiedPlot kPlot = new ModifiedPlot();
         kPlot.Location = new MapLocation(x, y);
         kPlot.OldData = PlotRules.Snapshot(pkMap, x, y);
         m_pmPlots.PushBack(kPlot);

         pkPlot->m_ucTerrain = (byte)uiCoast;
         PlotRules.RemoveMisfits(pmMod, pkMap, x, y);
      }
   }

   public void Undo(RenderableMap* pkMap)
   {
      UndoTo(pkMap, 0);
   }

   public void UndoTo(RenderableMap* pkMap, int iCount)
   {
      while (Count > iCount)
      {
         ModifiedPlot kPlot = m_pmPlots.PopBack();
         kPlot.OldData.ToUnmanaged(pkMap->GetPlot(kPlot.Location.X, kPlot.Location.Y));
      }
   }
}
}
