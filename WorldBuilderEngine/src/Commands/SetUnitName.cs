/*
 * Renames the unit at one index as an undoable command, keeping the former name as a managed
 * string for Undo. An index at or past the unit count makes both steps change nothing.
 */
namespace WorldBuilderEngine.Commands
{
    public sealed class SetUnitName : Command
    {
        private Map m_pmMap;
        private uint m_uiUnit;
        private string m_sNew;
        private string m_sOld;

        public SetUnitName(uint uiUnit, string sNew)
        {
            m_uiUnit = uiUnit;
            m_sNew = sNew;
        }

        internal override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            if (m_uiUnit < pkMap->m_uiNumUnits)
            {
                // The unit's name record is treated as a Name: its bytes are read as a
                // null-terminated string, and its Set writes the new name.
                CvWorldBuilderMap.Name* pkName = (CvWorldBuilderMap.Name*)(pkMap->m_akUnitNames + m_uiUnit);
                m_sOld = new string((sbyte*)pkName);
                pkName->Set(m_sNew);
            }
        }

        internal override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            if (m_uiUnit < pkMap->m_uiNumUnits)
            {
                ((CvWorldBuilderMap.Name*)(pkMap->m_akUnitNames + m_uiUnit))->Set(m_sOld);
            }
        }

        protected override string GenerateDescription()
        {
            return "Rename Unit";
        }
    }
}
