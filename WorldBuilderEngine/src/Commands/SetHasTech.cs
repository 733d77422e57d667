/*
 * Gives a team a tech or takes it away as an undoable command. Do keeps whether the team already
 * had the tech, so that Undo can set that bit back.
 */
using System;

namespace WorldBuilderEngine.Commands
{
    //< Change whether a tech is enabled for a team.
    public sealed class SetHasTech : Command
    {
        // Input variables.
        Map m_pmMap;
        uint m_uiTeam;
        uint m_uiTech;
        bool m_bHasTech;

        // Change variables.
        bool m_bHadTech;

        public SetHasTech(uint uiTeam, uint uiTech, bool bHasTech)
        {
            m_uiTeam = uiTeam;
            m_uiTech = uiTech;
            m_bHasTech = bHasTech;
        }

        /// <summary>
        /// A tech index of 256 or more throws, as the bit set does.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();

            // A team index at or past the team count leaves the map unchanged, and m_bHadTech
            // keeps whatever it held before.
            if (m_uiTeam < pkMap->m_uiNumTeams)
            {
                StdLib.BitSetNarrow* pkTechs = &pkMap->GetTeam(m_uiTeam)->m_bitTechs;
                m_bHadTech = Module1.IsBitSetNarrow(pkTechs, m_uiTech);
                Module1.SetBitAt(pkTechs, m_uiTech, m_bHasTech);
            }
        }

        internal sealed override unsafe void Undo()
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();

            // Undo checks again, so a team removed since Do is not written.
            if (m_uiTeam < pkMap->m_uiNumTeams)
            {
                Module1.SetBitAt(&pkMap->GetTeam(m_uiTeam)->m_bitTechs, m_uiTech, m_bHadTech);
            }
        }

        protected sealed override string GenerateDescription()
        {
            // Fixed text; neither the team nor the tech appears in it.
            return "Set tech";
        }
    }
}
