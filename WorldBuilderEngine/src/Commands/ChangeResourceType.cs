using System;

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

   // False when the plot is off the map or the resource was refused: nothing changed.
   private bool m_bApplied;

   public ChangeResourceType(MapLocation kPlot, uint uiResourceType, bool bForceCompatibility)
   {
      m_kPlot = kPlot;
      m_uiNewType = uiResourceType;
      m_bForceCompatibility = bForceCompatibility;
   }

   /// <summary>
   /// Sets the resource where the mod's rules allow it. Forcing compatibility first makes the
   /// plot fit (no natural wonder, a feature the resource takes or none, a terrain it allows),
   /// then fixes the rivers and the coast around it. A type of 255 or more clears the resource
   /// and its amount.
   /// </summary>
   internal sealed override unsafe void Do(Map pmMap)
   {
      m_pmMap = pmMap;
      RenderableMap* pkMap = pmMap.GetUnmanaged();
      uint x = m_kPlot.X;
      uint y = m_kPlot.Y;

      m_kRiverValidator.Reset();
      m_kCoastlineValidator.Reset();
      m_bApplied = false;
      if (!PlotRules.IsOnMap(pkMap, m_kPlot))
      {
         return;
      }

      m_kOldPlotData = PlotRules.Snapshot(pkMap, x, y);
      m_bApplied = true;

      CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
      if (m_uiNewType >= PlotRules.NoType)
      {
         pkPlot->m_ucResource = PlotRules.NoType;
         pkPlot->m_ucResourceAmount = 0;
         return;
      }

      Mod pmMod = pmMap.Mod;
      if (!PlotRules.CanPlaceResource(pmMod, pkMap, x, y, m_uiNewType))
      {
         if (!m_bForceCompatibility || !PlotRules.ApplyResource(pmMod, pkMap, x, y, m_uiNewType))
         {
            m_kOldPlotData.ToUnmanaged(pkPlot);
            m_bApplied = false;
            return;
         }
      }

      pkPlot->m_ucResource = (byte)m_uiNewType;
      if (m_bForceCompatibility)
      {
         m_kRiverValidator.Validate(pmMod, pkMap, x, y);
         m_kCoastlineValidator.Validate(pmMod, pkMap, x, y);
      }
   }

   internal sealed override unsafe void Undo()
   {
      if (!m_bApplied)
      {
         return;
      }

      RenderableMap* pkMap = m_pmMap.GetUnmanaged();
      m_kCoastlineValidator.Undo(pkMap);
      m_kRiverValidator.Undo(pkMap);
      m_kOldPlotData.ToUnmanaged(pkMap->GetPlot(m_kPlot.X, m_kPlot.Y));
   }

   protected sealed override string GenerateDescription()
   {
      if (m_uiNewType >= PlotRules.NoType)
      {
         return String.Format("Remove resource at {0}", m_kPlot);
      }
      return String.Format("Change resource at {0}", m_kPlot);
   }
}
}
