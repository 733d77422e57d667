using System.Runtime.CompilerServices;

namespace WorldBuilderEngine.Commands
{
    public sealed class PaintContinentType : PaintCommand
    {
        CLIVector<ChangeContinentTypeSubCommand> m_pmSubCommands = null;
        byte m_byType;
        
        public PaintContinentType(byte byType)
        {
            m_byType = byType;
            // Room for 1024 sub-commands up front; one is pushed per painted plot.
            m_pmSubCommands = new CLIVector<ChangeContinentTypeSubCommand>(1024);
        }
        
        internal sealed override void Do(Map pmMap)
        {
            // Stash the map object for the next operation.  We need it in AddPlot called by Paint after we've been redone.
            m_pmMap = pmMap;
            // Re-do all of our sub-commands.
            for (int i = 0; i < m_pmSubCommands.Count; ++i)
            {
                m_pmSubCommands[i].Do(pmMap);
            }
        }

        /// <summary>
        /// Reverse order matters when a plot was painted more than once in a stroke: its earliest
        /// recorded old value is restored last and wins. base.End then stops further plots being
        /// accepted.
        /// </summary>
        internal sealed override void Undo()
        {
            // Undo each (in reverse order)
            for (int i = m_pmSubCommands.Count - 1; i >= 0; --i)
            {
                m_pmSubCommands[i].Undo(m_pmMap);
            }

            // Clean up.
            base.End();
        }

        protected sealed override string GenerateDescription()
        {
            return string.Format("Paint continent type {0}", m_byType);
        }

        /// <summary>
        /// Each plot is changed at once and then recorded, so the stroke shows as it is drawn and
        /// Undo has the sub-command to reverse.
        /// </summary>
        protected sealed override void AddPlot(MapLocation kPlot)
        {
            // Create a new sub command
            ChangeContinentTypeSubCommand pmSubCommand = new ChangeContinentTypeSubCommand(kPlot, m_byType);
            // Do it.
            pmSubCommand.Do(m_pmMap);
            // Add it to our collection.
            m_pmSubCommands.PushBack(pmSubCommand);
        }
    }
}
