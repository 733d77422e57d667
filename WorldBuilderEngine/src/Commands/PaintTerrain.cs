using System;
using System.Collections.Generic;

namespace WorldBuilderEngine.Commands
{
/// <summary>
/// Paints the terrain type for the specified map
/// </summary>
public sealed class PaintTerrain : PaintCommand
{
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

   private ValidateCoastlines m_kCoastlineValidation;
   private ValidateRivers     m_kRiverValidation;

   private bool m_bFirst;
   private bool m_bWater;

   /// <summary>
   /// How many fixes each validator had recorded before each painted plot, so that Undo takes
   /// back the fixes and the plots in the reverse order of all.
   /// </summary>
   private List<int> m_pmRiverMarks;
   private List<int> m_pmCoastMarks;

   public PaintTerrain(uint uiTerrainType)
   {
      m_uiTerrainType = uiTerrainType;
      m_pmSubCommands = new CLIVector<ChangeTerrainTypeSubCommand>(1024);
      m_pmaContinentTypeWeights = new uint[256];
      m_pmToVisit = new CLIVector<MapLocation>(256);
      m_pmRiverMarks = new List<int>();
      m_pmCoastMarks = new List<int>();
      m_bFirst = true;
   }

   internal override void Begin(Map pmMap)
   {
      base.Begin(pmMap);
      m_kRiverValidation.Reset();
      m_kCoastlineValidation.Reset();
   }

   /// <summary>
   /// Redo paints the recorded plots again in order, each followed by its river and coast
   /// fixes, with the continent the first pass worked out.
   /// </summary>
   internal sealed override unsafe void Do(Map pmMap)
   {
      // Stash the map object for the next operation.  We need it in AddPlot called by Paint after we've been redone.
      m_pmMap = pmMap;
      RenderableMap* pkMap = pmMap.GetUnmanaged();

      m_kRiverValidation.Reset();
      m_kCoastlineValidation.Reset();
      m_pmRiverMarks.Clear();
      m_pmCoastMarks.Clear();
      for (int i = 0; i < m_pmSubCommands.Count; ++i)
      {
         ChangeTerrainTypeSubCommand kSubCommand = m_pmSubCommands[i];
         Paint(pmMap.Mod, pkMap, ref kSubCommand);
      }
   }

   /// <summary>
   /// Backwards: each plot's coast and river fixes, then the plot itself.
   /// </summary>
   internal sealed override unsafe void Undo()
   {
      RenderableMap* pkMap = m_pmMap.GetUnmanaged();
      for (int i = m_pmSubCommands.Count - 1; i >= 0; --i)
      {
         m_kCoastlineValidation.UndoTo(pkMap, m_pmCoastMarks[i]);
         m_kRiverValidation.UndoTo(pkMap, m_pmRiverMarks[i]);
         m_pmSubCommands[i].Undo(pkMap);
      }

      base.Undo();
   }

   /// <summary>
   /// A plot off the map, or already of the terrain, is left alone, and so is every plot when
   /// the mod has no such terrain. New land takes one continent for the whole stroke: the one
   /// most plots have on the land the first new land plot touches.
   /// </summary>
   protected sealed override unsafe void AddPlot(MapLocation kPlot)
   {
      RenderableMap* pkMap = m_pmMap.GetUnmanaged();
      Mod pmMod = m_pmMap.Mod;
      if (!PlotRules.IsOnMap(pkMap, kPlot) || m_uiTerrainType >= ModRules.TerrainCount(pmMod))
      {
         return;
      }
      if (pkMap->GetPlot(kPlot.X, kPlot.Y)->m_ucTerrain == m_uiTerrainType)
      {
         return;
      }

      m_bWater = PlotRules.IsWater(pmMod, m_uiTerrainType);
      if (m_bFirst && !m_bWater && PlotRules.IsWaterPlot(pmMod, pkMap, kPlot.X, kPlot.Y))
      {
         m_uiContinentType = LandmassContinentType(pmMod, pkMap, kPlot);
         m_bFirst = false;
      }

      ChangeTerrainTypeSubCommand kSubCommand = new ChangeTerrainTypeSubCommand(kPlot, m_uiTerrainType);
      Paint(pmMod, pkMap, ref kSubCommand);
      m_pmSubCommands.PushBack(kSubCommand);
   }

   private unsafe void Paint(Mod pmMod, RenderableMap* pkMap, ref ChangeTerrainTypeSubCommand kSubCommand)
   {
      MapLocation kPlot = kSubCommand.Plot;
      m_pmRiverMarks.Add(m_kRiverValidation.Count);
      m_pmCoastMarks.Add(m_kCoastlineValidation.Count);

      kSubCommand.Do(pmMod, pkMap, m_bFirst ? -1 : (int)m_uiContinentType);
      m_kRiverValidation.Validate(pmMod, pkMap, kPlot.X, kPlot.Y);
      m_kCoastlineValidation.Validate(pmMod, pkMap, kPlot.X, kPlot.Y);
   }

   /// <summary>
   /// Walks the land connected to the plot's land neighbours and weighs the continent types on
   /// it; the heaviest one other than 0 (no continent), or 0 when the plot touches no land.
   /// </summary>
   private unsafe uint LandmassContinentType(Mod pmMod, RenderableMap* pkMap, MapLocation kStart)
   {
      int iWidth = pkMap->m_iGridW;
      int iHeight = pkMap->m_iGridH;
      m_pmaVisitedPlots = new bool[iWidth, iHeight];
      Array.Clear(m_pmaContinentTypeWeights, 0, m_pmaContinentTypeWeights.Length);

      m_pmaVisitedPlots[kStart.X, kStart.Y] = true;
      m_pmToVisit.PushBack(kStart);
      while (m_pmToVisit.Count > 0)
      {
         MapLocation kPlot = m_pmToVisit.PopBack();
         for (int iDirection = 0; iDirection < PlotRules.NumDirections; ++iDirection)
         {
            uint uiX, uiY;
            if (!PlotRules.GetNeighbor(pkMap, kPlot.X, kPlot.Y, iDirection, out uiX, out uiY) || m_pmaVisitedPlots[uiX, uiY])
            {
               continue;
            }
            m_pmaVisitedPlots[uiX, uiY] = true;
            if (PlotRules.IsWaterPlot(pmMod, pkMap, uiX, uiY))
            {
               continue;
            }

            ++m_pmaContinentTypeWeights[pkMap->GetPlot(uiX, uiY)->m_ucContinent];
            m_pmToVisit.PushBack(new MapLocation(uiX, uiY));
         }
      }

      m_pmaVisitedPlots = null;
      m_pmaContinentTypeWeights[0] = 0;
      return PlotRules.HeaviestType(m_pmaContinentTypeWeights);
   }

   protected sealed override string GenerateDescription()
   {
      return "Paint terrain";
   }
}
}
