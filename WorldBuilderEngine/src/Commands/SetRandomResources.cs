/*
 * Switches the map's RandomResources flag as an undoable command. Do keeps the former state and
 * Undo sets or clears the flag back to it, leaving all other bits of m_uiFlags as they are.
 */
using System;

namespace WorldBuilderEngine.Commands
{
    public sealed class SetRandomResources : Command
    {
        private Map m_pmMap;
        private bool m_bRandomResources;
        private bool m_bHadRandomResources;

        public SetRandomResources(bool bRandomResources)
        {
            m_bRandomResources = bRandomResources;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            // The former state is bit 1 (value 2) of m_uiFlags.
            m_bHadRandomResources = ((pkMap->m_uiFlags >> 1 & 1) != 0);
            if (m_bRandomResources)
            {
                pkMap->m_uiFlags = pkMap->m_uiFlags | (uint)CvWorldBuilderMap.MapFlags.RandomResources;
            }
            else
            {
                pkMap->m_uiFlags = pkMap->m_uiFlags & ~(uint)CvWorldBuilderMap.MapFlags.RandomResources;
            }
        }

        internal sealed override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            // Sets or clears the flag just as Do does, so a flag that was on and was turned off by
            // Do is on again after Undo.
            if (m_bHadRandomResources)
            {
                pkMap->m_uiFlags = pkMap->m_uiFlags | (uint)CvWorldBuilderMap.MapFlags.RandomResources;
            }
            else
            {
                pkMap->m_uiFlags = pkMap->m_uiFlags & ~(uint)CvWorldBuilderMap.MapFlags.RandomResources;
            }
        }

        protected override string GenerateDescription()
        {
            if (m_bRandomResources)
            {
                return "Random Resources On";
            }
            else
            {
                return "Random Resources Off";
            }
        }
    }
}
