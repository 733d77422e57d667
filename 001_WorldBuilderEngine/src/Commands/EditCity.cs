namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable edit of a city's name, population, health and state flags.
    /// </summary>
    public sealed class EditCity : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private Data m_kNew;
        private Data m_kOld;

        protected override string GenerateDescription()
        {
            return "Edit City";
        }

        /// <summary>
        /// Managed snapshot of editable city fields read from the native city record.
        /// </summary>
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
                // A null source city leaves every field at its default.
                this = default(Data);
                CvWorldBuilderMap.City* pkCity = kSource.m_pkCity;
                if (pkCity != (CvWorldBuilderMap.City*)0)
                {
                    FromUnmanaged(pkCity);
                }
            }

            internal unsafe void FromUnmanaged(CvWorldBuilderMap.City* kUnit)
            {
                // Reads the name as a null-terminated 8-bit string at the very start of the native
                // record.
                Name = new string((sbyte*)kUnit);
                // Health uses the same 100000 fixed-point scale as units: 50000 reads as 0.5.
                float fCityHealth = kUnit->m_iHealth / 100000.0f;
                Health = fCityHealth;
                Population = kUnit->m_usPopulation;
                // Bit 0 NameLocalized, bit 1 PuppetState, bit 2 Occupied.
                NameLocalized = ((kUnit->m_ucFlag & 1) != 0);
                PuppetState = (((uint)kUnit->m_ucFlag >> 1 & 1) != 0);
                Occupied = (((uint)kUnit->m_ucFlag >> 2 & 1) != 0);
            }
        }
    }
}
