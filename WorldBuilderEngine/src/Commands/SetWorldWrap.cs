/*
 * Turns world wrap on or off as an undoable command by setting or clearing the WorldWrap bit in
 * the map's flags. Do keeps the bit's former state, and Undo sets or clears it back; all other
 * bits stay as they are.
 */
namespace WorldBuilderEngine.Commands
{
    public sealed class SetWorldWrap : Command
    {
        private Map m_pmMap;
        private bool m_bWorldWrap;
        private bool m_bHadWorldWrap;

        public SetWorldWrap(bool bWorldWrap)
        {
            m_bWorldWrap = bWorldWrap;
        }

        internal override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            // Read through the same WorldWrap mask that the writes use, so Undo restores exactly
            // the bit Do changed.
            m_bHadWorldWrap = ((pkMap->m_uiFlags & (uint)CvWorldBuilderMap.MapFlags.WorldWrap) != 0);
            if (m_bWorldWrap)
            {
                pkMap->m_uiFlags = pkMap->m_uiFlags | (uint)CvWorldBuilderMap.MapFlags.WorldWrap;
            }
            else
            {
                pkMap->m_uiFlags = pkMap->m_uiFlags & ~(uint)CvWorldBuilderMap.MapFlags.WorldWrap;
            }
            // InitWorldWrap does nothing, as the map keeps no wrap-dependent state; it is still
            // called after every change to the flag, in both Do and Undo.
            pkMap->InitWorldWrap();
        }

        internal override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();

            // Turning wrap on when it was already on, then undoing, leaves it on.
            if (m_bHadWorldWrap)
            {
                pkMap->m_uiFlags = pkMap->m_uiFlags | (uint)CvWorldBuilderMap.MapFlags.WorldWrap;
            }
            else
            {
                pkMap->m_uiFlags = pkMap->m_uiFlags & ~(uint)CvWorldBuilderMap.MapFlags.WorldWrap;
            }
            pkMap->InitWorldWrap();
        }

        protected override string GenerateDescription()
        {
            if (m_bWorldWrap)
            {
                return "World Wrap On";
            }
            else
            {
                return "World Wrap Off";
            }
        }
    }
}
