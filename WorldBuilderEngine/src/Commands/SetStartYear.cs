/*
 * Sets the map's start year as an undoable command: Do keeps the current year before writing the
 * new one, and Undo writes it back. The year is a signed int, so the command holds negative years
 * as given.
 */
namespace WorldBuilderEngine.Commands
{
    public sealed class SetStartYear : Command
    {
        private Map m_pmMap;
        private int m_iYear;
        private int m_iOldYear;

        public SetStartYear(int iYear)
        {
            m_iYear = iYear;
        }

        internal override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            // Set a new start year
            m_iOldYear = pkMap->GetMapStartYear();
            pkMap->SetMapStartYear(m_iYear);
        }

        internal override unsafe void Undo()
        {
            // Restore start year from before.
            m_pmMap.GetUnmanaged()->SetMapStartYear(m_iOldYear);
        }

        protected override string GenerateDescription()
        {
            return "Set start year";
        }
    }
}
