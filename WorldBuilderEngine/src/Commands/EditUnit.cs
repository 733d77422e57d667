/*
 * Changes a unit's health, facing, experience and three flag bits as one undoable command,
 * addressing the unit by its index in the map's unit array. Do reads the current values into
 * m_kOld and writes m_kNew; Undo writes m_kOld back. An index at or past the unit count leaves the
 * map unchanged in either step.
 */
namespace WorldBuilderEngine.Commands
{
    public sealed class EditUnit : Command
    {
        private Map m_pmMap;
        private uint m_uiUnit;
        private Data m_kNew;
        private Data m_kOld;

        public EditUnit(uint uiUnit, Data kNew)
        {
            m_uiUnit = uiUnit;
            m_kNew = kNew;
        }

        internal override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            // The index is checked on each call, since commands such as AddUnit and ClearUnits
            // change the unit count between Do and Undo.
            if (m_uiUnit < pkMap->m_uiNumUnits)
            {
                m_kOld.FromUnmanaged(pkMap->m_akUnits + m_uiUnit);
                m_kNew.ToUnmanaged(pkMap->m_akUnits + m_uiUnit);
            }
        }

        internal override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            if (m_uiUnit < pkMap->m_uiNumUnits)
            {
                m_kOld.ToUnmanaged(pkMap->m_akUnits + m_uiUnit);
            }
        }

        protected override string GenerateDescription()
        {
            return "Edit Unit";
        }

        public struct Data
        {
            public float Health;
            public uint FacingDirection;
            public uint Experience;
            public bool Fortified;
            public bool Embarked;
            public bool Garrisoned;

            public unsafe Data(UnitInfo kSource)
            {
                // Defaults first, so a source with no unit gives zero health, facing and
                // experience and all flags off.
                this = default(Data);
                CvWorldBuilderMap.Unit* pkUnit = kSource.m_pkUnit;
                if (pkUnit != null)
                {
                    FromUnmanaged(pkUnit);
                }
            }

            internal unsafe void ToUnmanaged(CvWorldBuilderMap.Unit* pkUnit)
            {
                // Health is scaled by 100000, so 0.75 becomes 75000.
                pkUnit->m_iHealth = (int)((double)Health * 100000.0);
                pkUnit->m_ucFacingDirection = (byte)FacingDirection;
                pkUnit->m_iExperience = (int)Experience;

                // Each flag sets or clears only its own bit: 254, 253 and 251 are masks with bit
                // 0, 1 or 2 cleared, and every other bit is kept.
                byte* ptr = &pkUnit->m_ucFlags;
                if (Fortified)
                {
                    *ptr |= 1;
                }
                else
                {
                    *ptr &= 254;
                }

                if (Embarked)
                {
                    *ptr |= 2;
                }
                else
                {
                    *ptr &= 253;
                }

                if (Garrisoned)
                {
                    *ptr |= 4;
                }
                else
                {
                    *ptr &= 251;
                }
            }

            internal unsafe void FromUnmanaged(CvWorldBuilderMap.Unit* pkUnit)
            {
                // The reverse of ToUnmanaged: bit 0 is Fortified, bit 1 Embarked and bit 2
                // Garrisoned, and a stored 75000 reads back as 0.75.
                Health = pkUnit->m_iHealth / 100000.0f;
                FacingDirection = pkUnit->m_ucFacingDirection;
                Experience = (uint)pkUnit->m_iExperience;
                Fortified = ((pkUnit->m_ucFlags & 1) != 0);
                Embarked = (((uint)pkUnit->m_ucFlags >> 1 & 1) != 0);
                Garrisoned = (((uint)pkUnit->m_ucFlags >> 2 & 1) != 0);
            }
        }
    }
}
