/*
 * Replaces the map's name as an undoable command. Do keeps the old name from MapName, and Undo
 * writes it back.
 */
using System;

namespace WorldBuilderEngine.Commands
{
    public sealed class ChangeMapName : Command
    {
        // Input variables.
        Map m_pmMap;
        String m_sName;

        // Change variables.
        String m_sOldName;

        public ChangeMapName(String sName)
        {
            m_sName = sName;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            m_sOldName = pmMap.MapName;
            // The name is written with a limit of 64, the same limit Undo uses.
            NativeString.Write(pmMap.GetUnmanaged()->m_szMapName, 64, m_sName);
        }

        internal sealed override unsafe void Undo()
        {
            NativeString.Write(m_pmMap.GetUnmanaged()->m_szMapName, 64, m_sOldName);
        }

        protected sealed override string GenerateDescription()
        {
            return "Change Map Name";
        }
    }
}
