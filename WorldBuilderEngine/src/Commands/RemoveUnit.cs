/*
 * Removes one unit by index as an undoable command. Do keeps copies of the unit and its name in
 * native buffers so that Undo can insert them back at the same index. The command owns both
 * buffers and frees them through Dispose or the finalizer.
 */
using System;
using System.Runtime.InteropServices;

namespace WorldBuilderEngine.Commands
{
    
    public sealed class RemoveUnit : Command, IDisposable
    {
        // Input variables.
        Map m_pmMap;
        /// <summary>
        /// Used only for the description; Do takes it from the unit's own coordinates.
        /// </summary>
        MapLocation m_kPlot;
        uint m_uiUnit;

        // Change variables.
        private unsafe CvWorldBuilderMap.Unit* m_pkOldUnit;
        private unsafe CvWorldBuilderMap.UnitName* m_pkOldUnitName;

        public RemoveUnit(uint uiUnit)
        {
            m_uiUnit = uiUnit;
        }

        /// <summary>
        /// The copies are made on the first Do and kept for the redos; the later units' ids drop
        /// by one.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            // An index at or past the unit count leaves the map unchanged. On a first Do the
            // buffers then stay null, and Undo inserts nothing.
            if (m_uiUnit < pkMap->m_uiNumUnits)
            {
                if (m_pkOldUnit == null)
                {
                    // Both buffers are allocated once; each redo copies into the same buffers
                    // again.
                    m_pkOldUnit = (CvWorldBuilderMap.Unit*)Module1.AllocateRawBuffer((uint)sizeof(CvWorldBuilderMap.Unit));
                    m_pkOldUnitName = (CvWorldBuilderMap.UnitName*)Module1.AllocateRawBuffer((uint)sizeof(CvWorldBuilderMap.UnitName));
                }
                *m_pkOldUnit = pkMap->m_akUnits[m_uiUnit];
                *m_pkOldUnitName = pkMap->m_akUnitNames[m_uiUnit];
                m_kPlot = new MapLocation(m_pkOldUnit->m_usX, m_pkOldUnit->m_usY);
                pkMap->RemoveUnit(m_uiUnit);
            }
        }

        internal sealed override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            // InsertUnit opens a slot at the old index. The saved name then goes into the matching
            // slot of the name array.
            CvWorldBuilderMap.Unit* pkUnit = m_pkOldUnit != null ? pkMap->InsertUnit(m_uiUnit) : null;
            if (pkUnit != null)
            {
                *pkUnit = *m_pkOldUnit;
                pkMap->m_akUnitNames[m_uiUnit] = *m_pkOldUnitName;
            }
        }

        private void OnDispose()
        {
            UninitializeMemory();
        }

        // Clears out unit and unit name - used by both dispose paths
        private unsafe void UninitializeMemory()
        {
            // Each pointer is set to null after it is freed, so a second call frees nothing.
            CvWorldBuilderMap.Unit* pkUnit = m_pkOldUnit;
            if (pkUnit != null)
            {
                Module1.delete(pkUnit);
                m_pkOldUnit = null;
            }
            CvWorldBuilderMap.UnitName* pkName = m_pkOldUnitName;
            if (pkName != null)
            {
                Module1.delete(pkName);
                m_pkOldUnitName = null;
            }
        }

        ~RemoveUnit()
        {
            Dispose(false);
        }

        protected sealed override string GenerateDescription()
        {
            return string.Format("RemoveUnit unit at {0}", m_kPlot);
        }

        #region IDisposable Members

        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            if (bDisposing)
            {
                OnDispose();
            }
            else
            {
                UninitializeMemory();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing the finalizer after the buffers are freed keeps them from being freed
            // again.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
