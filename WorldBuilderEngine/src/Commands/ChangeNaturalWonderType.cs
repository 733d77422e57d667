using System;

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
   /// The new natural wonder type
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
   private ValidateCoastlines m_kValidateCoastlines;
   private ValidateRivers m_kValidateRivers;

   private bool m_bForceCompatibility;

   // False when the plot is off the map or the wonder was refused: nothing changed.
   private bool m_bApplied;

   public ChangeNaturalWonderType(MapLocation kPlot, uint uiNaturalWonderType, bool bForceCompatibility)
   {
      m_kPlot = kPlot;
      m_uiNewType = uiNaturalWonderType;
      m_bForceCompatibility = bForceCompatibility;
   }

   /// <summary>
   /// Sets the wonder where the mod's rules allow it. Forcing compatibility first takes the same
   /// wonder off the neighbours when it allows none adjacent, then makes the plot fit (terrain,
   /// height, rivers) and fixes the rivers and the coast around it. A type of 255 or more clears
   /// the wonder.
   /// </summary>
   internal sealed override unsafe void Do(Map pmMap)
   {
      m_pmMap = pmMap;
      RenderableMap* pkMap = pmMap.GetUnmanaged();
      uint x = m_kPlot.X;
      uint y = m_kPlot.Y;

      m_kValidateRivers.Reset();
      m_kValidateCoastlines.Reset();
      m_bApplied = false;
      if (!PlotRules.IsOnMap(pkMap, m_kPlot))
      {
         return;
      }

      m_kOldPlotData = PlotRules.Snapshot(pkMap, x, y);
      m_pmaOldNeighbors = new PlotData[PlotRules.NumDirections];
      for (int iDirection = 0; iDirection < PlotRules.NumDirections; ++iDirection)
      {
         uint uiX, uiY;
         if (PlotRules.GetNeighbor(pkMap, x, y, iDirection, out uiX, out uiY))
         {
            m_pmaOldNeighbors[iDirection] = PlotRules.Snapshot(pkMap, uiX, uiY);
         }
      }

      m_bApplied = true;
      CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
      if (m_uiNewType >= PlotRules.NoType)
      {
         pkPlot->m_ucNaturalWonder = PlotRules.NoType;
         return;
      }

      Mod pmMod = pmMap.Mod;
      if (!PlotRules.CanPlaceFeature(pmMod, pkMap, x, y, m_uiNewType, true))
      {
         bool bFits = false;
         if (m_bForceCompatibility)
         {
            for (int iDirection = 0; iDirection < PlotRules.NumDirections; ++iDirection)
            {
               uint uiX, uiY;
               if (PlotRules.GetNeighbor(pkMap, x, y, iDirection, out uiX, out uiY) &&
                   pkMap->GetPlot(uiX, uiY)->m_ucNaturalWonder == m_uiNewType)
               {
                  pkMap->GetPlot(uiX, uiY)->m_ucNaturalWonder = PlotRules.NoType;
               }
            }
            bFits = PlotRules.ApplyFeature(pmMod, pkMap, x, y, m_uiNewType, true, ref m_kValidateRivers);
         }

         if (!bFits)
         {
            Undo();
            m_bApplied = false;
            return;
         }
      }

      pkPlot->m_ucNaturalWonder = (byte)m_uiNewType;
      if (m_bForceCompatibility)
      {
         // A wonder takes no resource.
         PlotRules.RemoveMisfits(pmMod, pkMap, x, y);
         m_kValidateRivers.Validate(pmMod, pkMap, x, y);
         m_kValidateCoastlines.Validate(pmMod, pkMap, x, y);
      }
   }

   /// <summary>
   /// The coast and river fixes first, newest first, then the neighbours and the plot as they
   /// were before Do.
   /// </summary>
   internal sealed override unsafe void Undo()
   {
      if (!m_bApplied)
      {
         return;
      }

      RenderableMap* pkMap = m_pmMap.GetUnmanaged();
      m_kValidateCoastlines.Undo(pkMap);
      m_kValidateRivers.Undo(pkMap);

      for (int iDirection = 0; iDirection < PlotRules.NumDirections; ++iDirection)
      {
         uint uiX, uiY;
         if (PlotRules.GetNeighbor(pkMap, m_kPlot.X, m_kPlot.Y, iDirection, out uiX, out uiY))
         {
            m_pmaOldNeighbors[iDirection].ToUnmanaged(pkMap->GetPlot(uiX, uiY));
         }
      }
      m_kOldPlotData.ToUnmanaged(pkMap->GetPlot(m_kPlot.X, m_kPlot.Y));
   }

   protected sealed override string GenerateDescription()
   {
      if (m_uiNewType >= PlotRules.NoType)
      {
         return String.Format("Remove natural wonder at {0}", m_kPlot);
      }
      return String.Format("Change natural wonder at {0}", m_kPlot);
   }
}
}
