/*
 * Changes the owner of the unit at one index as an undoable command, remembering the old owner
 * byte for Undo. An index at or past the unit count leaves the map unchanged in both steps.
 */
namespace WorldBuilderEngine.Commands
{
    public sealed class EditUnitOwner : Command
    {
        private Map m_pmMap;
        private uint m_uiUnit;
        private uint m_uiNewOwner;
        private uint m_uiOldOwner;

        /// <summary>
        /// uiNewOwner is numbered as UnitInfo reads it back: a major player, 32 + a city state, or
        /// 96 for the barbarians.
        /// </summary>
        public EditUnitOwner(uint uiUnit, uint uiNewOwner)
        {
            m_uiUnit = uiUnit;
            m_uiNewOwner = uiNewOwner;
        }

        internal override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            if (m_uiUnit < pkMap->m_uiNumUnits)
            {
                m_uiOldOwner = pkMap->m_akUnits[m_uiUnit].m_ucOwner;
                // Only the low byte of the owner is kept: 96 fits, but 300 would be stored as 44.
                pkMap->m_akUnits[m_uiUnit].m_ucOwner = (byte)m_uiNewOwner;
            }
        }

        internal override unsafe void Undo()
        {
            // Checked again here, as the unit count may have changed since Do.
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            if (m_uiUnit < pkMap->m_uiNumUnits)
            {
                pkMap->m_akUnits[m_uiUnit].m_ucOwner = (byte)m_uiOldOwner;
            }
        }

        protected override string GenerateDescription()
        {
            return "Change Unit Owner";
        }
    }
}
