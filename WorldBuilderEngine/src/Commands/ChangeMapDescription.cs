/*
 * Replaces the map's description text as an undoable command. Do keeps the old text, read through
 * the map's Description property, so that Undo can write it back into the same native field.
 */
using System;

namespace WorldBuilderEngine.Commands
{
    public sealed class ChangeMapDescription : Command
    {
        // Input variables.
        Map m_pmMap;
        String m_sDescription;

        // Change variables.
        String m_sOldDescription;

        public ChangeMapDescription(String sDescription)
        {
            m_sDescription = sDescription;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            m_sOldDescription = pmMap.Description;
            // The limit of 1024 is passed for the native description field; Undo writes with the
            // same limit.
            NativeString.Write(pmMap.GetUnmanaged()->m_szDescription, 1024, m_sDescription);
        }

        internal sealed override unsafe void Undo()
        {
            NativeString.Write(m_pmMap.GetUnmanaged()->m_szDescription, 1024, m_sOldDescription);
        }

        protected sealed override string GenerateDescription()
        {
            return "Change Map Description";
        }
    }
}
