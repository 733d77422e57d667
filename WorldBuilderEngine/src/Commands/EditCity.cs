/*
 * Replaces a city's editable fields (name, population, health and three flag bits) as one undoable
 * command. Do snapshots the current values into m_kOld with Data.FromUnmanaged and writes m_kNew
 * with ToUnmanaged; Undo writes m_kOld back. The city is looked up by plot on each call, and when
 * no city stands there, Do and Undo leave the map as it is.
 */
namespace WorldBuilderEngine.Commands
{
    public sealed class EditCity : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private Data m_kNew;
        private Data m_kOld;

        public EditCity(MapLocation kPlot, Data kNew)
        {
            m_kPlot = kPlot;
            m_kNew = kNew;
        }

        internal override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            CvWorldBuilderMap.City* pkCity = pmMap.GetUnmanaged()->GetCity(m_kPlot.X, m_kPlot.Y);
            if (pkCity != null)
            {
                m_kOld.FromUnmanaged(pkCity);
                m_kNew.ToUnmanaged(pkCity);
            }
        }

        internal override unsafe void Undo()
        {
            CvWorldBuilderMap.City* pkCity = m_pmMap.GetUnmanaged()->GetCity(m_kPlot.X, m_kPlot.Y);
            if (pkCity != null)
            {
                m_kOld.ToUnmanaged(pkCity);
            }
        }

        protected override string GenerateDescription()
        {
            return "Edit City";
        }

        public struct Data
        {
            public string Name;
            public uint Population;
            public float Health;
            public bool NameLocalized;
            public bool PuppetState;
            public bool Occupied;

            public unsafe Data(CityInfo kSource)
            {
                // Starts from all defaults, so a source with no city gives a null name, zero
                // population and all flags off.
                this = default(Data);
                CvWorldBuilderMap.City* pkCity = kSource.m_pkCity;
                if (pkCity != null)
                {
                    FromUnmanaged(pkCity);
                }
            }

            internal unsafe void FromUnmanaged(CvWorldBuilderMap.City* pkCity)
            {
                // The name is read as the null-terminated bytes found at the city pointer itself.
                Name = new string((sbyte*)pkCity);
                // Health is stored scaled by 100000: a stored 50000 reads as 0.5.
                Health = pkCity->m_iHealth / 100000.0f;
                Population = (uint)pkCity->m_sPopulation;
                NameLocalized = ((pkCity->m_ucFlags & 1) != 0);
                PuppetState = (((uint)pkCity->m_ucFlags >> 1 & 1) != 0);
                Occupied = (((uint)pkCity->m_ucFlags >> 2 & 1) != 0);
            }

            internal unsafe void ToUnmanaged(CvWorldBuilderMap.City* pkCity)
            {
                pkCity->m_szName.Set(Name);
                // Health 0.5 is written back as 50000.
                pkCity->m_iHealth = (int)(Health * 100000.0);
                pkCity->m_sPopulation = (short)Population;
                // Bits 0 to 2 as FromUnmanaged reads them; the other bits stay as they were.
                int iFlags = (NameLocalized ? 1 : 0) | (PuppetState ? 2 : 0) | (Occupied ? 4 : 0);
                pkCity->m_ucFlags = (byte)((pkCity->m_ucFlags & ~7) | iFlags);
            }
        }
    }
}
