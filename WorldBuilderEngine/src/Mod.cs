/*
 * Holds a mod's game data in two forms. The terrain, continent, feature, natural-wonder, resource,
 * improvement and unit catalogues live in native ModData allocated by the constructor. Their
 * getters build managed info arrays from that data and cache them, and the Add members append
 * native records. Civilizations, city states, team colours and the other lists are managed arrays
 * set by the host, and some setters also fill the city-name and team-colour lookup tables. A
 * lazily created ModuleBuilder hosts the types that Map generates for mod data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace WorldBuilderEngine
{
    public unsafe class Mod
    {
        ModData* m_pkModData;

        
        /// <summary>
        /// Cached catalogues, one per native table. Each getter rebuilds its array when it is null
        /// or its length differs from the native count, so an Add shows on the next read, but a
        /// change that keeps the count does not.
        /// </summary>
        private struct CachedData
        {
            public TerrainInfo[] m_pmaTerrainTypes;
            public ContinentTypeInfo[] m_pmaContinentTypes;
            public FeatureInfo[] m_pmaFeatureTypes;
            public FeatureInfo[] m_pmaNaturalWonderTypes;
            public ResourceInfo[] m_pmaResourceTypes;
            public ImprovementInfo[] m_pmaImprovementTypes;
            public UnitTypeInfo[] m_pmaUnitTypes;
        };


        private CachedData m_kCachedData;

        

        private CivilizationInfo[] m_pmaCivilizationTypes;

        private CivilizationInfo[] m_pmaCityStateTypes;

        private BuildingType[] m_pmaBuildingTypes;

        private TeamColor[] m_pmaTeamColors;

        private Era[] m_pmaEras;

        private HandicapType[] m_pmaHandicapTypes;

        private GameSpeedType[] m_pmaGameSpeedTypes;

        private TechType[] m_pmaTechTypes;

        private PolicyType[] m_pmaPolicyTypes;

        private PromotionType[] m_pmaPromotionTypes;

        private VictoryType[] m_pmaVictoryTypes;

        private GameOption[] m_pmaGameOptions;

        private WorldType[] m_pmaWorldTypes;

        public string StandardHandicap;
        public string StandardGameSpeed;

        /// <summary>
        /// Built by the TeamColors setter and keyed by TeamColor.Type.
        /// </summary>
        private Dictionary<string, TeamColor> m_pmTeamColorMap;
        /// <summary>
        /// Both tables map between localisation name and city name, one in each direction; the
        /// CivilizationTypes and CityStateTypes setters both fill them.
        /// </summary>
        private Dictionary<string, string> m_pmCityNames;
        private Dictionary<string, string> m_pmCityNamesReverseLookup;

        //Needed for the custom type
        ModuleBuilder m_pmModuleBuilder;

        public Mod()
        {
            // The native block comes from AllocHGlobal and is constructed in place, and the
            // pointer ConstructModData returns is what every accessor uses.
            m_pkModData = Module1.ConstructModData((ModData*)Marshal.AllocHGlobal(sizeof(ModData)));
        }

        /// <summary>
        /// The native game data, for the commands that check placement against its records.
        /// </summary>
        internal ModData* GetUnmanaged()
        {
            return m_pkModData;
        }

        /// <summary>
        /// Kept as a native int: the uint reads back unchanged, but a value above int.MaxValue
        /// reaches native code negative.
        /// </summary>
        public uint MaxPlayers
        {
            get
            {
                return (uint)m_pkModData->m_iMaxPlayers;
            }
            set
            {
                m_pkModData->m_iMaxPlayers = (int)value;
            }
        }

        public uint MaxCityStates
        {
            get
            {
                return (uint)m_pkModData->m_iMaxCityStates;
            }
            set
            {
                m_pkModData->m_iMaxCityStates = (int)value;
            }
        }

        public uint Coast
        {
            get
            {
                return (uint)m_pkModData->m_iIndexCoast;
            }
            set
            {
                m_pkModData->m_iIndexCoast = (int)value;
            }
        }

        public TerrainInfo[] TerrainTypes
        {
            get
            {
                uint uiCount = Module1.GetTerrainCount(&m_pkModData->m_kTerrainData);

                TerrainInfo[] pmaCached = m_kCachedData.m_pmaTerrainTypes;

                if (pmaCached == null || pmaCached.Length != uiCount)
                {
                    m_kCachedData.m_pmaTerrainTypes = new TerrainInfo[uiCount];

                    for (uint ui = 0; ui < uiCount; ++ui)
                    {
                        string sName = new string(Module1.GetTerrainType(&m_pkModData->m_kTerrainData, ui)->m_szTerrainType);
                        // Each entry's ID is its index in the native table, the same index the Add
                        // members give the next record.
                        m_kCachedData.m_pmaTerrainTypes[ui].Set(ui, sName);
                    }
                }

                return m_kCachedData.m_pmaTerrainTypes;
            }
        }

        public ContinentTypeInfo[] ContinentTypes
        {
            get
            {
                uint uiCount = Module1.GetContinentCount(&m_pkModData->m_kContinentData);

                ContinentTypeInfo[] pmaCached = m_kCachedData.m_pmaContinentTypes;
                if (pmaCached == null || pmaCached.Length != uiCount)
                {
                    
                    m_kCachedData.m_pmaContinentTypes = new ContinentTypeInfo[uiCount];

                    
                    for (uint ui = 0; ui < uiCount; ++ui)
                    {
                        ContinentData.ContinentType* pkType = Module1.GetContinentType(&m_pkModData->m_kContinentData, ui);
                        string sName = new string(pkType->m_szType);
                        // Native colour components are floats from 0 to 1, scaled by 255 and
                        // truncated, so 0.5 gives 127 and 1.0 gives 255. A component outside that
                        // range makes Color.FromArgb throw, and alpha is always opaque.
                        Color kColor = Color.FromArgb((int)(pkType->m_kColor.m_fX * 255.0), (int)(pkType->m_kColor.m_fY * 255.0), (int)(pkType->m_kColor.m_fZ * 255.0));
                        m_kCachedData.m_pmaContinentTypes[ui].Set(ui, sName, kColor);
                    }
                }

                return m_kCachedData.m_pmaContinentTypes;
            }
        }

        public FeatureInfo[] FeatureTypes
        {
            get
            {
                uint uiCount = Module1.GetFeatureCount(&m_pkModData->m_kFeatureData);

                FeatureInfo[] pmaCached = m_kCachedData.m_pmaFeatureTypes;

                if (pmaCached == null || pmaCached.Length != uiCount)
                {
                    
                    m_kCachedData.m_pmaFeatureTypes = new FeatureInfo[uiCount];

                    for (uint ui = 0; ui < uiCount; ++ui)
                    {
                        string sName = new string(Module1.GetFeatureAt(&m_pkModData->m_kFeatureData, ui)->m_szFeatureType);
                        // Plain features are marked false here; NaturalWonderTypes marks its
                        // entries true, though both fill FeatureInfo.
                        m_kCachedData.m_pmaFeatureTypes[ui].Set(ui, sName, false);
                    }

                }

                return m_kCachedData.m_pmaFeatureTypes;
            }
        }

        public FeatureInfo[] NaturalWonderTypes
        {
            get
            {
                uint uiCount = Module1.GetNaturalWonderCount(&m_pkModData->m_kNaturalWonderData);

                FeatureInfo[] pmaCached = m_kCachedData.m_pmaNaturalWonderTypes;

                if( pmaCached == null || pmaCached.Length != uiCount)
                {

                    m_kCachedData.m_pmaNaturalWonderTypes = new FeatureInfo[uiCount];

                    for (uint ui = 0; ui < uiCount; ++ui)
                    {
                        string sName = new string(Module1.GetNaturalWonderType(&m_pkModData->m_kNaturalWonderData, ui)->m_szNaturalWonderType);
                        m_kCachedData.m_pmaNaturalWonderTypes[ui].Set(ui, sName, true);
                    }
                }

                return m_kCachedData.m_pmaNaturalWonderTypes;
            }
        }

        public ResourceInfo[] ResourceTypes
        {
            get
            {
                uint uiCount = Module1.GetResourceCount(&m_pkModData->m_kResourceData);

                ResourceInfo[] pmaCached = m_kCachedData.m_pmaResourceTypes;

                if (pmaCached == null || pmaCached.Length != uiCount)
                {
                    m_kCachedData.m_pmaResourceTypes = new ResourceInfo[uiCount];

                    for (uint ui = 0; ui < uiCount; ++ui)
                    {
                        ResourceData.ResourceType* pkType = Module1.GetResourceTypeById(&m_pkModData->m_kResourceData, ui);
                        // The native class integer is cast straight to ResourceClass, so only
                        // values 0 to 3 name a member.
                        m_kCachedData.m_pmaResourceTypes[ui].Set(ui, new string(pkType->m_szResourceType), (ResourceInfo.ResourceClass)pkType->m_iResourceClass);
                    }
                }

                return m_kCachedData.m_pmaResourceTypes;
            }
        }

        public ImprovementInfo[] ImprovementTypes
        {
            get
            {
                uint uiCount = Module1.GetImprovementTableCount(&m_pkModData->m_kImprovementData);

                ImprovementInfo[] pmaCached = m_kCachedData.m_pmaImprovementTypes;

                if (pmaCached == null || pmaCached.Length != uiCount)
                {
                    m_kCachedData.m_pmaImprovementTypes = new ImprovementInfo[uiCount];

                    for (uint ui = 0; ui < uiCount; ++ui)
                    {
                        // Entry i is the record the native table returns for ID i.
                        string sName = new string(Module1.GetImprovementTypeById(&m_pkModData->m_kImprovementData, ui)->m_szImprovementType);
                        m_kCachedData.m_pmaImprovementTypes[ui].Set(ui, sName);
                    }
                }

                return m_kCachedData.m_pmaImprovementTypes;
            }
        }

        public UnitTypeInfo[] UnitTypes
        {
            get
            {
                uint uiCount = Module1.GetUnitCount(&m_pkModData->m_kUnitData);

                UnitTypeInfo[] pmaCached = m_kCachedData.m_pmaUnitTypes;

                if (pmaCached == null || pmaCached.Length != uiCount)
                {
                    m_kCachedData.m_pmaUnitTypes = new UnitTypeInfo[uiCount];

                    for (uint ui = 0; ui < uiCount; ++ui)
                    {
                        string sName = new string(Module1.GetUnitType(&m_pkModData->m_kUnitData, ui)->m_szUnitType);
                        // ID i is the native unit table's index i, the same index AddUnitType
                        // gives the next record.
                        m_kCachedData.m_pmaUnitTypes[ui].Set(ui, sName);
                    }
                }

                return m_kCachedData.m_pmaUnitTypes;
            }
        }

        /// <summary>
        /// Each Add member appends one entry to its catalogue, with the next ID.
        /// </summary>
        public void AddTerrainType(TerrainCreationInfo kInfo)
        {
            TerrainData.TerrainType kType = default(TerrainData.TerrainType);
            Commands.NativeString.Write(kType.m_szTerrainType, 64, kInfo.Type);
            Commands.NativeString.Write(kType.m_szTexture, 64, kInfo.Texture);
            kType.m_bWater = kInfo.Water;
            // The current count is passed as the new record's index, so a table of 5 terrains gets
            // ID 5. The cached TerrainTypes array is rebuilt on its next read because the count
            // has changed.
            Module1.AddTerrainRecord(&m_pkModData->m_kTerrainData, Module1.GetTerrainCount(&m_pkModData->m_kTerrainData), &kType);
        }

        public void AddFeatureType(FeatureCreationInfo kInfo)
        {
            FeatureData.FeatureType kType = ToFeatureRecord(kInfo);
            // The record goes in at index GetFeatureCount, through SetFeatureType.
            Module1.SetFeatureType(&m_pkModData->m_kFeatureData, Module1.GetFeatureCount(&m_pkModData->m_kFeatureData), &kType);
        }

        /// <summary>
        /// A natural wonder's record has the feature record's layout.
        /// </summary>
        public void AddNaturalWonderType(FeatureCreationInfo kInfo)
        {
            FeatureData.FeatureType kType = ToFeatureRecord(kInfo);
            Module1.AddNaturalWonder(&m_pkModData->m_kNaturalWonderData, Module1.GetNaturalWonderCount(&m_pkModData->m_kNaturalWonderData), (NaturalWonderData.NaturalWonderType*)&kType);
        }

        /// <summary>
        /// Builds the record shared by features and natural wonders; bit i of the terrain mask
        /// mirrors entry i of TerrainBooleans.
        /// </summary>
        static FeatureData.FeatureType ToFeatureRecord(FeatureCreationInfo kInfo)
        {
            FeatureData.FeatureType kType = default(FeatureData.FeatureType);
            Commands.NativeString.Write(kType.m_szFeatureType, 64, kInfo.Type);
            Commands.NativeString.Write(kType.m_szTexture, 64, kInfo.Texture);
            kType.m_ulTerrains = ToBits(kInfo.TerrainBooleans);
            kType.m_bNoCoast = kInfo.bNoCoast;
            kType.m_bRequiresFlatLand = kInfo.bRequiresFlatLand;
            kType.m_bNoAdjacent = kInfo.bNoAdjacent;
            kType.m_bNoRiver = kInfo.bNoRiver;
            kType.m_bRequiresRiver = kInfo.bRequiresRiver;
            return kType;
        }

        public void AddResourceType(ResourceCreationInfo kInfo)
        {
            ResourceData.ResourceType kType = default(ResourceData.ResourceType);
            Commands.NativeString.Write(kType.m_szResourceType, 64, kInfo.Type);
            Commands.NativeString.Write(kType.m_szTexture, 64, kInfo.Texture);
            kType.m_iResourceClass = kInfo.ResourceClass;
            // Terrain, feature and feature-terrain lists are each packed into their own 64-bit
            // mask.
            kType.m_ulTerrains = ToBits(kInfo.TerrainBooleans);
            kType.m_ulFeatures = ToBits(kInfo.FeatureBooleans);
            kType.m_ulFeatureTerrains = ToBits(kInfo.FeatureTerrainBooleans);
            Module1.AddResourceRecord(&m_pkModData->m_kResourceData, Module1.GetResourceCount(&m_pkModData->m_kResourceData), &kType);
        }

        public void AddImprovementType(ImprovementCreationInfo kInfo)
        {
            ImprovementData.ImprovementType kType = default(ImprovementData.ImprovementType);
            Commands.NativeString.Write(kType.m_szImprovementType, 64, kInfo.Type);
            Commands.NativeString.Write(kType.m_szTexture, 64, kInfo.Texture);
            kType.m_bWater = kInfo.WaterImprovement;
            kType.m_ulResources = ToBits(kInfo.ResourceBooleans);
            kType.m_ulTerrains = ToBits(kInfo.TerrainBooleans);
            Module1.AddImprovementRecord(&m_pkModData->m_kImprovementData, Module1.GetImprovementTableCount(&m_pkModData->m_kImprovementData), &kType);
        }

        public void AddUnitType(UnitTypeCreationInfo kInfo)
        {
            UnitData.UnitType kType = default(UnitData.UnitType);
            Commands.NativeString.Write(kType.m_szUnitType, 64, kInfo.Type);
            Commands.NativeString.Write(kType.m_szTexture, 64, kInfo.Texture);
            kType.m_bMilitary = kInfo.Military;
            kType.m_bLandUnit = kInfo.LandUnit;
            Module1.AddUnitRecord(&m_pkModData->m_kUnitData, Module1.GetUnitCount(&m_pkModData->m_kUnitData), &kType);
        }

        /// <summary>
        /// The colour is kept as floats from 0 to 1, as ContinentTypes reads it.
        /// </summary>
        public void AddContinentType(string sName, Color kColor)
        {
            ContinentData.ContinentType kType = default(ContinentData.ContinentType);
            Commands.NativeString.Write(kType.m_szType, 64, sName);
            // Dividing by 255 maps 255 to 1.0 and 0 to 0; the colour's alpha is not kept.
            kType.m_kColor.m_fX = kColor.R / 255f;
            kType.m_kColor.m_fY = kColor.G / 255f;
            kType.m_kColor.m_fZ = kColor.B / 255f;
            Module1.AddContinentType(&m_pkModData->m_kContinentData, &kType);
        }

        /// <summary>
        /// Bit i is set when entry i is true; entries past 63 are not kept.
        /// </summary>
        static ulong ToBits(bool[] abValues)
        {
            // For { true, false, true } the loop sets bits 0 and 2, giving 5; a null array gives
            // 0.
            ulong ulBits = 0;
            for (int i = 0; abValues != null && i < abValues.Length && i < 64; ++i)
            {
                if (abValues[i])
                    ulBits |= 1UL << i;
            }
            return ulBits;
        }

        public CivilizationInfo[] CivilizationTypes
        {
            get
            {
                return m_pmaCivilizationTypes;
            }
            set
            {
                // The array is stored even when null; only a non-null array feeds the name tables.
                m_pmaCivilizationTypes = value;

                if (value != null)
                {
                    // The tables are created once and never cleared, so names from earlier
                    // assignments, and from CityStateTypes, stay in them; a repeated key takes the
                    // latest value.
                    if (m_pmCityNames == null)
                        m_pmCityNames = new Dictionary<string, string>();

                    if (m_pmCityNamesReverseLookup == null)
                        m_pmCityNamesReverseLookup = new Dictionary<string, string>();
                    
                    
                    CivilizationInfo[] aData = m_pmaCivilizationTypes;

                    for (int ui = 0; ui < aData.Length; ++ui)
                    {
                        CivilizationInfo pmCiv = aData[ui];

                        string[] pmaCityNames = pmCiv.CityNames;
                        if (pmaCityNames != null)
                        {
                            string[] pmaCityLocNames = pmCiv.CityLocNames;

                            if (pmaCityLocNames != null)
                            {
                                // Names pair with localisation names by position, up to the
                                // shorter array: 10 city names and 8 localisation names give 8
                                // pairs.
                                for (int uj = 0; uj < pmaCityNames.Length; ++uj)
                                {
                                    if (uj >= pmaCityLocNames.Length)
                                        break;

                                    m_pmCityNames[pmaCityLocNames[uj]] = pmaCityNames[uj];
                                    m_pmCityNamesReverseLookup[pmaCityNames[uj]] = pmaCityLocNames[uj];
                                }
                            }
                        }
                    }
                }
            }
        }

        public CivilizationInfo[] CityStateTypes
        {
            get
            {
                return m_pmaCityStateTypes;
            }
            set
            {
                // Fills the same two dictionaries as CivilizationTypes, so a city state's names
                // can replace a civilization's under the same key.
                m_pmaCityStateTypes = value;

                if (value != null)
                {
                    if (m_pmCityNames == null)
                        m_pmCityNames = new Dictionary<string, string>();

                    if (m_pmCityNamesReverseLookup == null)
                        m_pmCityNamesReverseLookup = new Dictionary<string, string>();


                    CivilizationInfo[] aData = m_pmaCityStateTypes;

                    for (int ui = 0; ui < aData.Length; ++ui)
                    {
                        CivilizationInfo pmCiv = aData[ui];

                        string[] pmaCityNames = pmCiv.CityNames;
                        if (pmaCityNames != null)
                        {
                            string[] pmaCityLocNames = pmCiv.CityLocNames;

                            if (pmaCityLocNames != null)
                            {
                                for (int uj = 0; uj < pmaCityNames.Length; ++uj)
                                {
                                    if (uj >= pmaCityLocNames.Length)
                                        break;

                                    m_pmCityNames[pmaCityLocNames[uj]] = pmaCityNames[uj];
                                    m_pmCityNamesReverseLookup[pmaCityNames[uj]] = pmaCityLocNames[uj];
                                }
                            }
                        }
                    }
                }
            }
        }

        public BuildingType[] BuildingTypes
        {
            get
            {
                return m_pmaBuildingTypes;
            }
            set
            {
                m_pmaBuildingTypes = value;
            }
        }

        public TeamColor[] TeamColors
        {
            get
            {
                return m_pmaTeamColors;
            }
            set
            {
                m_pmaTeamColors = value;
                // Unlike the city-name tables, this lookup is rebuilt from scratch on each
                // assignment. A null array leaves it empty, and of two colours with the same Type
                // the later one wins.
                m_pmTeamColorMap = new Dictionary<string, TeamColor>();

                if (m_pmaTeamColors != null)
                {
                    for (int i = 0; i < m_pmaTeamColors.Length; i++)
                    {
                        m_pmTeamColorMap[m_pmaTeamColors[i].Type] = m_pmaTeamColors[i];
                    }
                }

            }
        }

        public Era[] Eras
        {
            get
            {
                return m_pmaEras;
            }
            set
            {
                m_pmaEras = value;
            }
        }

        public HandicapType[] HandicapTypes
        {
            get
            {
                return m_pmaHandicapTypes;
            }
            set
            {
                m_pmaHandicapTypes = value;
            }
        }

        public GameSpeedType[] GameSpeeds
        {
            get
            {
                return m_pmaGameSpeedTypes;
            }
            set
            {
                m_pmaGameSpeedTypes = value;
            }
        }

        public TechType[] TechTypes
        {
            get
            {
                return m_pmaTechTypes;
            }
            set
            {
                m_pmaTechTypes = value;
            }
        }

        public PolicyType[] PolicyTypes
        {
            get
            {
                return m_pmaPolicyTypes;
            }
            set
            {
                m_pmaPolicyTypes = value;
            }
        }

        public PromotionType[] PromotionTypes
        {
            get
            {
                return m_pmaPromotionTypes;
            }
            set
            {
                m_pmaPromotionTypes = value;
            }
        }

        public VictoryType[] VictoryTypes
        {
            get
            {
                return m_pmaVictoryTypes;
            }
            set
            {
                m_pmaVictoryTypes = value;
            }
        }

        public GameOption[] GameOptions
        {
            get
            {
                return m_pmaGameOptions;
            }
            set
            {
                m_pmaGameOptions = value;
            }
        }

        public WorldType[] WorldTypes
        {
            get
            {
                return m_pmaWorldTypes;
            }
            set
            {
                m_pmaWorldTypes = value;
            }
        }

        public IEnumerable<string> CityNames
        {
            get
            {
                // Yields the city names, the dictionary's values; null until a civilization or
                // city-state array has been set.
                if (m_pmCityNames != null)
                    return m_pmCityNames.Values;
                else
                    return null;
            }
        }

        public TeamColor GetTeamColor(string sTeamColor)
        {
            // With no table, or a name that is not in it, the fallback has an empty Type, a white
            // primary and a black secondary. Once the table exists, a null name throws from
            // TryGetValue.
            TeamColor pmColor = new TeamColor();

            if (m_pmTeamColorMap != null)
            {
                if (m_pmTeamColorMap.TryGetValue(sTeamColor, out pmColor))
                {
                    return pmColor;
                }
            }

            pmColor.Type = string.Empty;
            pmColor.PrimaryColor = Color.White;
            pmColor.SecondaryColor = Color.Black;
            return pmColor;
        }

        /// <summary>
        /// Looks up a city name by localisation name; null when there is no table or no entry.
        /// </summary>
        public string GetCityName(string sLocName)
        {
            string sCityName = null;

            if (m_pmCityNames != null)
            {
                if (m_pmCityNames.TryGetValue(sLocName, out sCityName))
                    return sCityName;
                else
                    return null;
            }

            return null;
        }

        /// <summary>
        /// Looks up a localisation name by city name; null when there is no table or no entry.
        /// </summary>
        public string GetLocName(string sCityName)
        {
            string sLocName = null;

            if (m_pmCityNamesReverseLookup != null)
            {
                if (m_pmCityNamesReverseLookup.TryGetValue(sCityName, out sLocName))
                    return sLocName;
                else
                    return null;
            }

            return null;
        }

        public ModuleBuilder ModuleBuilder
        {
            get
            {
                // Created on first use and then shared. Every CustomType and CustomEnum that
                // Map.ToManaged builds for this mod is defined in this one dynamic module, and
                // RunAndSave lets the module both run and be saved.
                if (m_pmModuleBuilder == null)
                {
                    AssemblyName assemblyName = new AssemblyName("CustomTypeAssembly");
                    AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.RunAndSave);
                    m_pmModuleBuilder = assemblyBuilder.DefineDynamicModule(assemblyName.Name, assemblyName.Name + ".dll");
                }

                return m_pmModuleBuilder;
            }
        }
    }
}
