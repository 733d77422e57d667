using PlotFlags = CvWorldBuilderMap.PlotMapData.PlotFlags;

namespace WorldBuilderEngine.Commands
{
/// <summary>
/// Records each plot it modifies, with its old data, so river fixes can be undone.
/// </summary>
/// <remarks>
/// A river lies on an edge between two land plots: after a plot changes, every river on an edge
/// of it or of its neighbours that now touches water, or the map's border, is removed. Undo puts
/// the plots back newest first; UndoTo stops at an earlier count, so that a command that
/// interleaves these fixes with its own changes can undo them in the reverse order of all.
/// </remarks>
internal unsafe struct ValidateRivers
{
   struct ModifiedPlot
   {
      public MapLocation Location;
      public PlotData    OldData;
   };

   private CLIVector<ModifiedPlot> m_pmPlots;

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
      ValidatePlot(pmMod, pkMap, x, y);
      for (int iDirection = 0; iDirection < PlotRules.NumDirections; ++iDirection)
      {
         uint uiX, uiY;
         if (PlotRules.GetNeighbor(pkMap, x, y, iDirection, out uiX, out uiY))
         {
            ValidatePlot(pmMod, pkMap, uiX, uiY);
         }
      }
   }

   void ValidatePlot(Mod pmMod, RenderableMap* pkMap, uint x, uint y)
   {
      CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
      PlotFlags eRemove = PlotFlags.None;
      for (int i = 0; i < PlotRules.RiverFlags.Length; ++i)
      {
         PlotFlags eFlag = PlotRules.RiverFlags[i];
         if ((pkPlot->m_eFlags & eFlag) != 0 && !PlotRules.CanHaveRiver(pmMod, pkMap, x, y, eFlag))
         {
            eRemove |= eFlag;
         }
      }

      if (eRemove != PlotFlags.None)
      {
         Record(pkMap, x, y);
         pkPlot->m_eFlags &= ~eRemove;
      }
   }

   /// <summary>
   /// Removes every river on the plot's six edges, as a feature that takes no river asks.
   /// </summary>
   public void RemoveAround(RenderableMap* pkMap, uint x, uint y)
   {
      ClearFlags(pkMap, x, y, PlotFlags.Rivers);

      uint uiX, uiY;
      if (PlotRules.GetNeighbor(pkMap, x, y, PlotRules.West, out uiX, out uiY))
      {
         ClearFlags(pkMap, uiX, uiY, PlotFlags.RiverEast);
      }
      if (PlotRules.GetNeighbor(pkMap, x, y, PlotRules.NorthWest, out uiX, out uiY))
      {
         ClearFlags(pkMap, uiX, uiY, PlotFlags.RiverSouthEast);
      }
      if (PlotRules.GetNeighbor(pkMap, x, y, PlotRules.NorthEast, out uiX, out uiY))
      {
         ClearFlags(pkMap, uiX, uiY, PlotFlags.RiverSouthWest);
      }
   }

   void ClearFlags(RenderableMap* pkMap, uint x, uint y, PlotFlags eFlags)
   {
      CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
      if ((pkPlot->m_eFlags & eFlags) != 0)
      {
         Record(pkMap, x, y);
         pkPlot->m_eFlags &= ~eFlags;
      }
   }

   void Record(RenderableMap* pkMap, uint x, uint y)
   {
      if (m_pmPlots == null)
      {
         Reset();
      }

      ModifiedPlot kPlot = new ModifiedPlot();
      kPlot.Location = new MapLocation(x, y);
      kPlot.OldData = PlotRules.Snapshot(pkMap, x, y);
      m_pmPlots.PushBack(kPlot);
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
