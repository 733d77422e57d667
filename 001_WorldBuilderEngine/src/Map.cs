using System;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Text;

namespace WorldBuilderEngine
{
    public unsafe partial class Map : IDisposable
    {
        /// <summary>
        /// Owned native map; allocated in the constructor and destroyed and freed in Dispose.
        /// </summary>
        RenderableMap* m_pkMap;
        string m_sFileName;
        CommandManager m_pmCommandManager;
        Mod m_pmMod;

        /// <summary>
        /// Describes the emitted type held for each plot in m_aPlotModData.
        /// </summary>
        CustomType m_pmPlotModDataFormat;
        /// <summary>
        /// One instance per plot, indexed row-major as Y * width + X; null when no plot format is
        /// set or it is empty.
        /// </summary>
        object[] m_aPlotModData;

        public EventHandler Saved;

        public EventHandler Loaded;

        /// <summary>
        /// Raised when the PlotModDataFormat changes.
        /// </summary>
        public EventHandler PlotModDataFormatChanged;

        /// <summary>
        /// Format and value of the map-wide mod data; the setters store them without checking one
        /// against the other.
        /// </summary>
        CustomType m_pmGlobalModDataFormat;
        object m_pmGlobalModData;

        /// <summary>
        /// Constructor
        /// </summary>
        public Map(Mod pmMod)
        {
            m_pkMap = null;
            m_pmMod = pmMod;

            // Raw storage for the native map; the size must match what ConstructRenderableMap
            // expects to fill.
            RenderableMap* pkAlloc = (RenderableMap*)Module1.AllocateMemory(1097972u);
            // Stays false if construction throws, so the finally block frees the raw block instead
            // of leaking it.
            bool bConstructed = false;
            RenderableMap* pkNewMap;

            try
            {
                // A failed allocation leaves the map pointer null, and every later property read
                // then dereferences null.
                if (pkAlloc != null)
                    pkNewMap = Module1.ConstructRenderableMap(pkAlloc);
                else
                    pkNewMap = null;

                bConstructed = true;
            }
            finally
            {
                if (!bConstructed)
                    Module1.delete(pkAlloc);
            }

            m_pkMap = pkNewMap;

            m_sFileName = string.Empty;

            m_pmCommandManager = new CommandManager(this);

            // A null mod is replaced so that Mod and ToManaged can always reach a ModuleBuilder.
            if (m_pmMod == null)
                m_pmMod = new Mod();
        }

        /// <summary>
        /// Both branches release the native map the same way, since it is unmanaged memory that
        /// needs freeing whether or not managed objects are being disposed.
        /// </summary>
        protected virtual void Dispose(bool bDisposeManaged)
        {
            if (bDisposeManaged)
            {
                RenderableMap* pkMap = m_pkMap;

                if (pkMap != null)
                {
                    Module1.DestroyRenderableMap(pkMap);
                    Module1.delete(pkMap);
                }
            }
            else
            {
                RenderableMap* pkMap = m_pkMap;

                if (pkMap != null)
                {
                    Module1.DestroyRenderableMap(pkMap);
                    Module1.delete(pkMap);
                }
            }
        }
        public void Dispose()
        {
            // Suppressing finalization keeps the native map from being released a second time.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string FileName
        {
            get
            {
                return m_sFileName;
            }
            set
            {
                m_sFileName = value;
            }
        }

        public CommandManager CommandManager
        {
            get
            {
                return m_pmCommandManager;
            }
        }

        public Mod Mod
        {
            get
            {
                return m_pmMod;
            }
        }

        public string MapName
        {
            get
            {
                // Native fields are read as null-terminated strings on every access; nothing is
                // cached.
                return new string(m_pkMap->m_szMapName);
            }
        }

        public string Description
        {
            get
            {
                return new string(m_pkMap->m_szDescription);
            }
        }

        public bool WorldWrap
        {
            get
            {
                // Option bits: 1 is world wrap, 2 random resources, 4 random goodies.
                return (m_pkMap->m_uiOptions & 1) != 0;
            }
        }

        public bool RandomResources
        {
            get
            {
                return (m_pkMap->m_uiOptions & 2) != 0;
            }
        }

        public bool RandomGoodies
        {
            get
            {
                return (m_pkMap->m_uiOptions & 4) != 0;
            }
        }

        public int StartYear
        {
            get
            {
                return m_pkMap->m_iStartYear;
            }
        }

        public uint MaxTurns
        {
            get
            {
                // A negative native value wraps to a large uint.
                return (uint)m_pkMap->m_iMaxTurns;
            }
        }

        public string DefaultGameSpeed
        {
            get
            {
                return new string(m_pkMap->m_szDefaultGameSpeedType);
            }
        }

        public string WorldType
        {
            get
            {
                return new string(m_pkMap->m_szWorldTypeType);
            }
            set
            {
                // Converts the managed string to null-terminated UTF-8 (code page 65001) before
                // handing it to the native map.
                IntPtr pInData = Marshal.StringToHGlobalUni(value);
                char* fpInData = (char*)pInData.ToPointer();

                // Passing -1 as the length makes the count include the terminator, so the buffer
                // allocated next has room for it.
                int iCount = Module1.WideCharToMultiByte(65001u, 0u, fpInData, -1, null, 0, null, null);

                sbyte* fpOutData = (sbyte*)Module1.AllocateRawBuffer((uint)iCount);

                Module1.WideCharToMultiByte(65001u, 0u, fpInData, -1, fpOutData, iCount, null, null);

                // Both buffers are freed after SetMapTag returns, so the native side must copy the
                // bytes if it keeps them.
                Module1.SetMapTag((CvWorldBuilderMap*)m_pkMap, fpOutData);

                Module1.FreeRawBlock2(fpOutData);
                Marshal.FreeHGlobal(pInData);

            }
        }

        public CustomType PlotModDataFormat
        {
            get
            {
                return m_pmPlotModDataFormat;
            }
            set
            {
                // The old format is kept so existing per-plot values can be carried over into the
                // new layout.
                CustomType pmOldFormat = m_pmPlotModDataFormat;
                m_pmPlotModDataFormat = value;

                // A null or empty format drops all per-plot data rather than building empty
                // instances.
                if (value != null && m_pmPlotModDataFormat.Empty == false)
                {
                    Type kType = m_pmPlotModDataFormat.GenerateType();

                    CvWorldBuilderMap* pkMap = (CvWorldBuilderMap*)m_pkMap;
                    // One instance per plot; for example a 40 x 24 map gets 960 instances.
                    int iPlotCount = pkMap->m_iGridH * pkMap->m_iGridW;
                    object[] aPlotModData = new object[iPlotCount];


                    for (int iPlot = 0; iPlot < iPlotCount; ++iPlot)
                    {
                        object pmInstance = Activator.CreateInstance(kType);
                        // Each instance first gets the format's defaults, so plots that have
                        // nothing to convert still hold valid values.
                        m_pmPlotModDataFormat.Initialize(pmInstance);

                        aPlotModData[iPlot] = pmInstance;

                    }

                    // Conversion runs only when old data and an old format both exist; the old
                    // array must have at least as many entries as the new plot count.
                    if (m_aPlotModData != null && pmOldFormat != null)
                    {
                        for (int iPlot = 0; iPlot < iPlotCount; ++iPlot)
                        {
                            m_pmPlotModDataFormat.Convert(pmOldFormat, m_aPlotModData[iPlot], aPlotModData[iPlot]);
                        }
                    }

                    // The new array replaces the old one only after all conversion is done.
                    m_aPlotModData = aPlotModData;
                }
                else
                {
                    m_aPlotModData = null;
                }

                // Forces a collection so the per-plot instances of the old format can be reclaimed
                // at once.
                GC.Collect();

                // Copying the delegate before testing it avoids a race with unsubscription.
                EventHandler pmEventHandler = PlotModDataFormatChanged;
                if (pmEventHandler != null)
                    pmEventHandler(this, EventArgs.Empty);

            }
        }

        public CustomType ModGlobalsDataFormat
        {
            get
            {
                return m_pmGlobalModDataFormat;
            }
            set
            {
                m_pmGlobalModDataFormat = value;
            }
        }

        public object ModGlobals
        {
            get
            {
                return m_pmGlobalModData;
            }
            set
            {
                m_pmGlobalModData = value;
            }
        }

        public bool Save(string sFilename)
        {
            return this.Save(sFilename, true);
        }

        public uint MapWidth
        {
            get
            {
                return (uint)m_pkMap->m_iGridW;
            }
        }

        public uint MapHeight
        {
            get
            {
                return (uint)m_pkMap->m_iGridH;
            }
        }

        public uint PlotCount
        {
            get
            {
                // Multiplies as uint, so a negative native dimension gives a wrapped count instead
                // of a negative one.
                CvWorldBuilderMap* pkMap = (CvWorldBuilderMap*)m_pkMap;
                return (uint)pkMap->m_iGridH * (uint)pkMap->m_iGridW;
            }
        }

        public uint PlayerCount
        {
            get
            {
                return m_pkMap->m_uiNumPlayers;
            }
        }

        public uint CityStateCount
        {
            get
            {
                return m_pkMap->m_uiNumCityStates;
            }
        }

        public uint TeamCount
        {
            get
            {
                return m_pkMap->m_uiNumTeams;
            }
        }

        public bool GetDiplomacy(DiplomacyType eDiploType, uint uiTeam1, uint uiTeam2)
        {
            switch (eDiploType)
            {
                case DiplomacyType.DIPLO_IN_CONTACT:
                    return Module1.GetDiplomacyValue(&m_pkMap->m_inContact, uiTeam1, uiTeam2);
                case DiplomacyType.DIPLO_AT_WAR:
                    // War status uses a triangular bit table, unlike the other relations.
                    return Module1.GetTriangularBitsValue(&m_pkMap->m_isAtWar, uiTeam1, uiTeam2);

                case DiplomacyType.DIPLO_PERMANENT_WAR_OR_PEACE:
                    return Module1.GetDiplomacyValue(&m_pkMap->m_isPermanentWarOrPeace, uiTeam1, uiTeam2);

                case DiplomacyType.DIPLO_OPEN_BORDERS:
                    return Module1.GetDiplomacyValue(&m_pkMap->m_openBorders, uiTeam1, uiTeam2);

                case DiplomacyType.DIPLO_DEFENSIVE_PACT:
                    return Module1.GetDiplomacyValue(&m_pkMap->m_defensivePact, uiTeam1, uiTeam2);

                // Unknown diplomacy kinds read as false.
                default:
                    return false;

            }
        }

        public int GetInfluence(uint uiPlayer, uint uiCityState)
        {
            RenderableMap* pkMap = m_pkMap;

            // Out-of-range indices return 0 instead of reading outside the table.
            if (uiPlayer < pkMap->m_uiNumPlayers && uiCityState < pkMap->m_uiNumCityStates)
                return pkMap->m_iInfluenceOn[uiPlayer * 64u + uiCityState];
            else
                return 0;
        }

        public object GetModDataForPlot(MapLocation plot)
        {
            // Row-major index; for example X 3, Y 2 on a width of 40 gives 83. Only the upper
            // bound is checked, so a coordinate whose index comes out negative makes the array
            // access throw.
            int iIndex = (int)m_pkMap->m_iGridW * (int)plot.Y + (int)plot.X;
            object[] aModData = m_aPlotModData;

            if (aModData != null && iIndex < aModData.Length)
                return aModData[iIndex];
            else
                return null;
        }

        /// <summary>
        /// Returns the raw native pointer; it becomes invalid once the map is disposed.
        /// </summary>
        internal RenderableMap* GetUnmanaged()
        {
            return m_pkMap;
        }

        /// <summary>
        /// Builds a managed CustomType from a native mod type, one field per native entry and each
        /// with its native default.
        /// </summary>
        CustomType ToManaged(ModType* kType)
        {
            CustomType pmType = new CustomType(m_pmMod.ModuleBuilder);

            Type bool_type = Type.GetType("System.Boolean");
            Type float_type = Type.GetType("System.Single");
            Type string_type = Type.GetType("System.String");

            uint uiCount = Module1.GetModTypeSize(kType);
            ModuleBuilder pmModuleBuilder = m_pmMod.ModuleBuilder;

            for (uint ui = 0; ui < uiCount; ++ui)
            {
                string sName = new string(Module1.GetModTypeDescription(kType, ui));

                switch (Module1.GetModFieldType(kType, ui))
                {
                    case ModType.FieldType.FIELD_BOOL:
                        {
                            // For bool fields the native flag is the default value.
                            bool bDefault = Module1.HasModTypeFlag(kType, ui);

                            CustomField bpmField = new CustomField(bool_type, sName, bDefault);
                            pmType.AddField(bpmField);
                        }
                        break;

                    case ModType.FieldType.FIELD_FLOAT:
                        {
                            float fDefault = Module1.GetModTypeFloat(kType, ui);

                            CustomField fpmField = new CustomField(float_type, sName, fDefault);
                            pmType.AddField(fpmField);
                        }
                        break;

                    case ModType.FieldType.FIELD_STRING:
                        {
                            // For string fields the native name is the default text.
                            string sDefault = new string(Module1.GetModTypeName(kType, ui));

                            CustomField spmField = new CustomField(string_type, sName, sDefault);
                            pmType.AddField(spmField);
                        }
                        break;

                    case ModType.FieldType.FIELD_ENUM:
                        {
                            ModEnum* pkEnum = Module1.GetModEnum(kType, ui);

                            // Enum fields whose native enum is missing are left out, so the
                            // managed type can have fewer fields than the native one.
                            if (pkEnum != null)
                            {
                                CustomEnum pmEnum = new CustomEnum(pmModuleBuilder);

                                uint uiEnumValueCount = Module1.GetModEnumCount(pkEnum);
                                for (uint uj = 0; uj < uiEnumValueCount; ++uj)
                                {
                                    sbyte* szValue = Module1.GetModEnumName(pkEnum, uj);

                                    // Null names are skipped, so member positions can shift away
                                    // from the native indices.
                                    if (szValue != null)
                                        pmEnum.Members.Add(new string(szValue));
                                }

                                Type enum_type = pmEnum.GenerateType();

                                // For enum fields the default is passed as a raw integer.
                                int iDefaultValue = Module1.GetModTypeFlag(kType, ui);
                                CustomField epmField = new CustomField(enum_type, sName, iDefaultValue);
                                pmType.AddField(epmField);
                            }
                        }
                        break;
                }

            }

            return pmType;
        }
    }
}
