using System;
using System.Runtime.CompilerServices;

namespace WorldBuilderEngine.Commands
{
    // Sub-command for each plot to change continent type
    internal struct ChangeContinentTypeSubCommand
    {
        // Input variables.
        MapLocation m_kPlot;
        byte m_byNewType;

        // Change variables.
        byte m_byOldType;
        public byte NewContinentType { get { return m_byNewType; } }

        public ChangeContinentTypeSubCommand(MapLocation kPlot, byte byType)
        {
            m_kPlot = kPlot;
            m_byNewType = byType;
            m_byOldType = 0;
        }

        // For reuse
        public void Set(MapLocation kPlot, byte byType)
        {
            // Set replaces the plot and target type but leaves m_byOldType from the previous use
            // untouched.
            m_kPlot = kPlot;
            m_byNewType = byType;
        }

        /// <summary>
        /// Continents are land's: a water plot, or one off the map, keeps what it has (Undo then
        /// writes back the same value).
        /// </summary>
        public unsafe void Do(Map pmMap)
        {
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            if (!PlotRules.IsOnMap(pkMap, m_kPlot))
            {
                return;
            }

            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(m_kPlot.X, m_kPlot.Y);
            m_byOldType = pkPlot->m_ucContinent;
            if (!PlotRules.IsWater(pmMap.Mod, pkPlot->m_ucTerrain))
            {
                pkPlot->m_ucContinent = m_byNewType;
            }
        }

        public unsafe void Undo(Map pmMap)
        {
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            if (!PlotRules.IsOnMap(pkMap, m_kPlot))
            {
                return;
            }

            pkMap->GetPlot(m_kPlot.X, m_kPlot.Y)->m_ucContinent = m_byOldType;
        }
    };

    
    // Change a plot to a continent type
    public sealed class ChangeContinentType : Command
    {
        Map m_pmMap;
        ChangeContinentTypeSubCommand[] m_pmaSubCommands;

        /// <summary>
        /// Every plot of the set, as a selection gives them.
        /// </summary>
        public ChangeContinentType(PlotSet pmPlots, byte byContinentType)
        {
            m_pmaSubCommands = new ChangeContinentTypeSubCommand[pmPlots.Size];
            for (int i = 0; i < pmPlots.Size; ++i)
            {
                m_pmaSubCommands[i] = new ChangeContinentTypeSubCommand(pmPlots[i], byContinentType);
            }
        }

        /// <summary>
        /// The map is stored because Undo takes no map argument.
        /// </summary>
        internal sealed override void Do(Map pmMap)
        {
            // Stash the map object for the next operation.
            m_pmMap = pmMap;

            for (int i = 0; i < m_pmaSubCommands.Length; ++i)
            {
                m_pmaSubCommands[i].Do(m_pmMap);
            }
        }

        /// <summary>
        /// Sub-commands are undone in the order they were applied, unlike the paint commands, which
        /// walk backwards.
        /// </summary>
        internal sealed override void Undo()
        {
            // Undo each
            for (int i = 0; i < m_pmaSubCommands.Length; ++i)
            {
                m_pmaSubCommands[i].Undo(m_pmMap);
            }
        }

        protected sealed override string GenerateDescription()
        {
            if (m_pmaSubCommands.Length > 0)
            {
                return String.Format("Change continent type to {0}", m_pmaSubCommands[0].NewContinentType);
            }
            return "Change continent type";
        }
    }
}
