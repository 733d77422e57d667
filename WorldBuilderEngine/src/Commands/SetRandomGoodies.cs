/*
 * Switches the map's RandomGoodies flag as an undoable command, remembering its former state so
 * Undo can set or clear it back. The description names only the requested state, "Random Goodies
 * On" or "Random Goodies Off".
 */
using System;

namespace WorldBuilderEngine.Commands
{
    public sealed class SetRandomGoodies : Command
    {
        private Map m_pmMap;
        private bool m_bRandomGoodies;
        private bool m_bHadRandomGoodies;

        public SetRandomGoodies(bool bRandomGoodies)
        {
            m_bRandomGoodies = bRandomGoodies;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            // The former state is read as bit 2 (value 4) of m_uiFlags.
            m_bHadRandomGoodies = ((pkMap->m_uiFlags >> 2 & 1) != 0);
            if (m_bRandomGoodies)
            {
                pkMap->m_uiFlags = pkMap->m_uiFlags | (uint)CvWorldBuilderMap.MapFlags.RandomGoodies;
            }
            else
            {
                pkMap->m_uiFlags = pkMap->m_uiFlags & ~(uint)CvWorldBuilderMap.MapFlags.RandomGoodies;
            }
            pkMap->m_uiFlags = pkMap->m_uiFlags & 4294967287u;
        }

        internal sealed override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            // Only the RandomGoodies flag is written back; the other bits are left as they are
            // now.
            if (m_bHadRandomGoodies)
            {
                pkMap->m_uiFlags = pkMap->m_uiFlags | (uint)CvWorldBuilderMap.MapFlags.RandomGoodies;
            }
            else
            {
                pkMap->m_uiFlags = pkMap->m_uiFlags & ~(uint)CvWorldBuilderMap.MapFlags.RandomGoodies;
            }
        }

        protected override string GenerateDescription()
        {
            if (m_bRandomGoodies)
            {
                return "Random Goodies On";
            }
            else
            {
                return "Random Goodies Off";
            }
        }
    }
}
