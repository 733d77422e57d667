/*
 * Adds or removes one building on the city at a plot as an undoable command, by setting its bit in
 * the city's building bit set. Do remembers whether the bit was already set, so Undo can put back
 * exactly that state.
 */
namespace WorldBuilderEngine.Commands
{
    public sealed class SetCityBuilding : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private uint m_uiBuilding;
        private bool m_bHasBuilding;
        private bool m_bHadBuilding;

        public SetCityBuilding(MapLocation kPlot, uint uiBuilding, bool bHasBuilding)
        {
            m_kPlot = kPlot;
            m_uiBuilding = uiBuilding;
            m_bHasBuilding = bHasBuilding;
        }

        /// <summary>
        /// Buildings from 512 on, past the city's bit set, are left alone, as CityInfo reads them.
        /// </summary>
        internal override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            CvWorldBuilderMap.City* pkCity = pmMap.GetUnmanaged()->GetCity(m_kPlot.X, m_kPlot.Y);
            // With no city on the plot, or a building index past 511, both Do and Undo change
            // nothing.
            if (pkCity != null && m_uiBuilding < 512)
            {
                // Read before writing, so undoing the removal of a building the city never had
                // leaves it absent.
                m_bHadBuilding = Module1.IsBitSetWide(&pkCity->m_bitBuildings, m_uiBuilding);
                Module1.SetBitAtLarge(&pkCity->m_bitBuildings, m_uiBuilding, m_bHasBuilding);
            }
        }

        internal override unsafe void Undo()
        {
            CvWorldBuilderMap.City* pkCity = m_pmMap.GetUnmanaged()->GetCity(m_kPlot.X, m_kPlot.Y);
            if (pkCity != null && m_uiBuilding < 512)
            {
                Module1.SetBitAtLarge(&pkCity->m_bitBuildings, m_uiBuilding, m_bHadBuilding);
            }
        }

        protected override string GenerateDescription()
        {
            if (m_bHasBuilding)
            {
                return "Add City Building";
            }
            else
            {
                return "Remove City Building";
            }
        }
    }
}
