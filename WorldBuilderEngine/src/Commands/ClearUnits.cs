/*
 * Removes all units standing on one plot as an undoable command, keeping copies of their records
 * and names in two unmanaged buffers. The first Do finds the units' ids and allocates the buffers;
 * later Dos reuse those ids, so a redo takes the same slots. Undo puts each unit back at its id,
 * and Dispose or the finalizer frees the buffers.
 */
using System;
using System.Collections.Generic;

namespace WorldBuilderEngine.Commands
{
    public sealed unsafe class ClearUnits : Command, IDisposable
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private uint m_uiUnitCount;
        private CvWorldBuilderMap.Unit* m_akOldUnits;
        private CvWorldBuilderMap.UnitName* m_akOldUnitNames;
        /// <summary>
        /// The ids of the removed units in ascending order, as the scan below collects them; this
        /// array runs parallel to the two buffers above.
        /// </summary>
        private uint[] m_auiOldUnits;

        public ClearUnits(MapLocation kPlot)
        {
            m_kPlot = kPlot;
        }

        /// <summary>
        /// Keeps each unit, its name and its id; the copies are made on the first Do and kept for
        /// the redos.
        /// </summary>
        internal override void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            // Only the first Do scans; a redo follows Undo, which has put the same units back at
            // the same ids.
            if (m_auiOldUnits == null)
            {
                List<uint> pmUnits = new List<uint>();
                for (uint ui = 0; ui < pkMap->m_uiNumUnits; ++ui)
                {
                    if (pkMap->m_akUnits[ui].m_usX == m_kPlot.X && pkMap->m_akUnits[ui].m_usY == m_kPlot.Y)
                    {
                        pmUnits.Add(ui);
                    }
                }
                m_auiOldUnits = pmUnits.ToArray();
                m_uiUnitCount = (uint)m_auiOldUnits.Length;
                m_akOldUnits = (CvWorldBuilderMap.Unit*)Module1.AllocateRawBuffer(m_uiUnitCount * (uint)sizeof(CvWorldBuilderMap.Unit));
                m_akOldUnitNames = (CvWorldBuilderMap.UnitName*)Module1.AllocateRawBuffer(m_uiUnitCount * (uint)sizeof(CvWorldBuilderMap.UnitName));
            }

            // From the last, so the ids still to take stay as they were.
            for (uint ui = m_uiUnitCount; ui-- > 0;)
            {
                m_akOldUnits[ui] = pkMap->m_akUnits[m_auiOldUnits[ui]];
                m_akOldUnitNames[ui] = pkMap->m_akUnitNames[m_auiOldUnits[ui]];
                pkMap->RemoveUnit(m_auiOldUnits[ui]);
            }
        }

        internal override void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            // Ascending, the reverse of Do: units at ids 2 and 5 were taken as 5 then 2, and go
            // back as 2 then 5, each at its own place.
            for (uint ui = 0; ui < m_uiUnitCount; ++ui)
            {
                CvWorldBuilderMap.Unit* pkUnit = pkMap->InsertUnit(m_auiOldUnits[ui]);
                if (pkUnit != null)
                {
                    *pkUnit = m_akOldUnits[ui];
                    pkMap->m_akUnitNames[m_auiOldUnits[ui]] = m_akOldUnitNames[ui];
                }
            }
        }

        protected override string GenerateDescription()
        {
            return "Clear Units";
        }

        ~ClearUnits()
        {
            Dispose(bDisposing: false);
        }

        protected void Dispose(bool bDisposing)
        {
            // The finalizer's call with false also ends up here, through Dispose(), so both paths
            // free the two buffers and null the pointers against a second free.
            if (bDisposing)
            {
                CvWorldBuilderMap.Unit* pkOldUnits = m_akOldUnits;
                if (pkOldUnits != null)
                {
                    Module1.delete(pkOldUnits);
                    Module1.delete(m_akOldUnitNames);
                    m_akOldUnits = null;
                    m_akOldUnitNames = null;
                }

                return;
            }

            Dispose();
        }

        public void Dispose()
        {
            Dispose(bDisposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
