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
    };

    
    // Change a plot to a continent type
    public sealed class ChangeContinentType : Command
    {
        Map m_pmMap;
        ChangeContinentTypeSubCommand[] m_pmaSubCommands;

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
    }
}
