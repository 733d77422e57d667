using System;
using System.Runtime.CompilerServices;

namespace WorldBuilderEngine.Commands
{
    // Sub-command for each plot to change type 
    struct ChangeTerrainTypeSubCommand
    {
        // Input variables.
        MapLocation m_kPlot;
        byte m_byNewType;

        // Change variables.
        PlotData m_kOldPlotData;
        PlotData m_kOldScenarioData;

        public MapLocation Plot { get { return m_kPlot; } }
        public byte NewType { get { return m_byNewType; } }
        /// <summary>
        /// : this() zero-fills m_kOldPlotData first, since a struct constructor must assign every
        /// field.
        /// </summary>
        public ChangeTerrainTypeSubCommand(MapLocation kPlot, uint uiType) : this()
        {
            m_kPlot = kPlot;
            // Only the low 8 bits of the type are kept; e.g. 260 is stored as 4.
            m_byNewType = (byte)uiType;
        }

        /// <summary>
        /// Keeps the plot as it was, then gives it the new terrain: water is flat and on no
        /// continent, new land takes the continent given (or, when none is, the one most of its
        /// land neighbours are on), and what the terrain no longer allows is taken away.
        /// </summary>
        public unsafe void Do(Mod pmMod, RenderableMap* pkMap, int iContinentType = -1)
        {
            uint x = m_kPlot.X;
            uint y = m_kPlot.Y;
            m_kOldPlotData = PlotRules.Snapshot(pkMap, x, y);
            m_kOldScenarioData.FromUnmanaged(pkMap->GetPlotScenarioData(x, y));

            bool bWasWater = PlotRules.IsWaterPlot(pmMod, pkMap, x, y);
            PlotRules.SetTerrain(pmMod, pkMap, x, y, m_byNewType);
            if (iContinentType >= 0 && bWasWater && !PlotRules.IsWater(pmMod, m_byNewType))
            {
                pkMap->GetPlot(x, y)->m_ucContinent = (byte)iContinentType;
            }

            PlotRules.RemoveMisfits(pmMod, pkMap, x, y);
            PlotRules.RemoveImprovementMisfit(pmMod, pkMap, x, y);
        }

        public unsafe void Undo(RenderableMap* pkMap)
        {
            m_kOldPlotData.ToUnmanaged(pkMap->GetPlot(m_kPlot.X, m_kPlot.Y));
            m_kOldScenarioData.ToUnmanaged(pkMap->GetPlotScenarioData(m_kPlot.X, m_kPlot.Y));
        }

        public string GenerateDescription()
        {
            return String.Format("Change terrain at {0}", m_kPlot);
        }
    };

    // Change a set of plots to a type
    public sealed class ChangeTerrainType : Command
    {
        // Input variables.
        ChangeTerrainTypeSubCommand m_kSubCommand;
        Map m_pmMap;
        bool m_bFirstTime;
        byte m_byNewContinentType;

        ValidateCoastlines m_kCoastlineValidation;
        ValidateRivers m_kRiverValidation;

        // False when the plot is off the map or the mod has no such terrain: nothing changes.
        bool m_bApplied;

        public ChangeTerrainType(MapLocation kPlot, uint uiTerrainType)
        {
            m_kSubCommand = new ChangeTerrainTypeSubCommand(kPlot, uiTerrainType);
            m_bFirstTime = true;
        }

        /// <summary>
        /// The plot first, then the rivers that now touch water, then the coast around it; Undo
        /// takes them back in the reverse order. A redo gives the plot the continent the first
        /// run worked out.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            MapLocation kPlot = m_kSubCommand.Plot;

            m_kRiverValidation.Reset();
            m_kCoastlineValidation.Reset();
            m_bApplied = PlotRules.IsOnMap(pkMap, kPlot) && m_kSubCommand.NewType < ModRules.TerrainCount(pmMap.Mod);
            if (!m_bApplied)
            {
                return;
            }

            if (m_bFirstTime)
            {
                m_kSubCommand.Do(pmMap.Mod, pkMap);
                m_byNewContinentType = pkMap->GetPlot(kPlot.X, kPlot.Y)->m_ucContinent;
                m_bFirstTime = false;
            }
            else
            {
                m_kSubCommand.Do(pmMap.Mod, pkMap, m_byNewContinentType);
            }

            m_kRiverValidation.Validate(pmMap.Mod, pkMap, kPlot.X, kPlot.Y);
            m_kCoastlineValidation.Validate(pmMap.Mod, pkMap, kPlot.X, kPlot.Y);
        }

        internal sealed override unsafe void Undo()
        {
            if (!m_bApplied)
            {
                return;
            }

            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            m_kCoastlineValidation.Undo(pkMap);
            m_kRiverValidation.Undo(pkMap);
            m_kSubCommand.Undo(pkMap);
        }

        protected sealed override string GenerateDescription()
        {
            return m_kSubCommand.GenerateDescription();
        }
    }
}
