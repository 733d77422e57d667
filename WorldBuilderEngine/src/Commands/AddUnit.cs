using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable placement of one unit of a given type and owner on a plot.
    /// </summary>
    public sealed class AddUnit : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private uint m_uiUnitType;
        private uint m_uiUnit;
        private uint m_uiOwner;

        /// <summary>
        /// uiOwner is numbered as the map numbers owners: a major player, 32 + a city state, or
        /// 96 for the barbarians.
        /// </summary>
        public AddUnit(MapLocation kPlot, uint uiUnitType, uint uiOwner)
        {
            m_kPlot = kPlot;
            m_uiUnitType = uiUnitType;
            m_uiOwner = uiOwner;
        }

        /// <summary>
        /// The unit comes last, at full health; m_uiUnit is its id.
        /// </summary>
        internal override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            m_uiUnit = pkMap->m_uiNumUnits;
            CvWorldBuilderMap.Unit* pkUnit = pkMap->InsertUnit(m_uiUnit);
            if (pkUnit != null)
            {
                pkUnit->m_usType = (ushort)m_uiUnitType;
                pkUnit->m_ucOwner = (byte)m_uiOwner;
                pkUnit->m_usX = (ushort)m_kPlot.X;
                pkUnit->m_usY = (ushort)m_kPlot.Y;
                pkUnit->m_iHealth = 100000;
            }
        }

        internal override unsafe void Undo()
        {
            m_pmMap.GetUnmanaged()->RemoveUnit(m_uiUnit);
        }

        protected override string GenerateDescription()
        {
            return String.Format("Add unit at {0}", m_kPlot);
        }
    }
}
