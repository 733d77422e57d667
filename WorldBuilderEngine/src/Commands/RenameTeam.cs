/*
 * Renames a team as an undoable command. Do reads the old name out of the native team record so
 * that Undo can set it back.
 */
using System;
using System.Runtime.CompilerServices;

namespace WorldBuilderEngine.Commands
{
    // Rename a team
    public sealed class RenameTeam : Command
    {
        // Input variables. 
        Map m_pmMap;
        uint m_uiTeam;
        String m_sName;

        // Change variables.
        String m_sOldName;

        public RenameTeam(uint uiTeam, String sName)
        {
            m_uiTeam = uiTeam;
            m_sName = sName;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();

            if (m_uiTeam < pkMap->m_uiNumTeams)
            {
                CvWorldBuilderMap.Team* pkTeam = pkMap->GetTeam(m_uiTeam);
                // The old name is read up to the first zero byte of the native field.
                m_sOldName = new String((sbyte*)&pkTeam->m_szName);
                pkTeam->m_szName.Set(m_sName);
            }
        }

        internal sealed override unsafe void Undo()
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();

            // If the team no longer exists, Undo writes nothing.
            if (m_uiTeam < pkMap->m_uiNumTeams)
            {
                pkMap->GetTeam(m_uiTeam)->m_szName.Set(m_sOldName);
            }
        }

        protected sealed override string GenerateDescription()
        {
            // Shows the new name, not the old one.
            return string.Format("Rename team: {0}", m_sName);
        }
    }
}
