/*
 * Wraps one native renderable map block and exposes its fields as properties, its players, teams,
 * cities and units as info views, and its diplomacy and influence tables as lookups. The
 * constructor allocates the block and points its mod handle at a Mod; Dispose or the finalizer
 * destroys it. Managed mod data sits beside the block: one generated-type instance per plot,
 * rebuilt whenever PlotModDataFormat changes, and one global object. Save writes the block, its
 * city and unit arrays and both mod data sets to one binary file. Load reads such a file into a
 * scratch block and copies it in only when every part has parsed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Text;

namespace WorldBuilderEngine
{
    public unsafe partial class Map : IDisposable
    {
        /// <summary>
        /// The native map that every property reads through; null when the constructor's allocation
        /// returned null, and after Dispose(true).
        /// </summary>
        RenderableMap* m_pkMap;
        string m_sFileName;
        CommandManager m_pmCommandManager;
        Mod m_pmMod;

        /// <summary>
        /// Describes the per-plot mod data: m_aPlotModData holds one instance of its generated type
        /// per plot, row by row as GetModDataForPlot indexes it, or null when the format is null or
        /// Empty.
        /// </summary>
        CustomType m_pmPlotModDataFormat;
        object[] m_aPlotModData;

        /// <summary>
        /// Raised after a save that adopts the file name; a copy saved with bSetFileName false
        /// raises nothing.
        /// </summary>
        public EventHandler Saved;

        /// <summary>
        /// Raised after a successful Load, once the map block, both mod data sets and FileName are
        /// all in place.
        /// </summary>
        public EventHandler Loaded;

        /// <summary>
        /// Raised when the PlotModDataFormat changes.
        /// </summary>
        public EventHandler PlotModDataFormatChanged;

        /// <summary>
        /// Format and value of the single global mod object; unlike the plot format, setting this
        /// format neither builds nor converts the value.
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

            // Memory is taken raw first so that, if constructing the map in it throws, the finally
            // below can free it; bConstructed turns true only after construction returns.
            RenderableMap* pkAlloc = (RenderableMap*)Module1.AllocateMemory(Module1.MapBlockSize);
            bool bConstructed = false;
            RenderableMap* pkNewMap;

            try
            {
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

            if (m_pmMod == null)
                m_pmMod = new Mod();

            // The block's handle slot is pointed at the Mod, a default one when none was passed;
            // with no block there is nothing to attach it to.
            if (m_pkMap != null)
                Module1.InitGCHandleModPtr(&m_pkMap->m_kModHandle, m_pmMod);
        }

        /// <summary>
        /// Both paths destroy and free the native block, but only the explicit path clears the
        /// pointer, so a second Dispose finds null and does nothing.
        /// </summary>
        protected virtual void Dispose(bool bDisposeManaged)
        {
            if (bDisposeManaged)
            {
                RenderableMap* pkMap = m_pkMap;

                if (pkMap != null)
                {
                    Module1.DestroyRenderableMap(pkMap, 0u);
                    Module1.delete(pkMap);
                    m_pkMap = null;
                }
            }
            else
            {
                RenderableMap* pkMap = m_pkMap;

                if (pkMap != null)
                {
                    Module1.DestroyRenderableMap(pkMap, 0u);
                    Module1.delete(pkMap);
                }
            }
        }
        ~Map()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Suppressing finalization keeps ~Map from destroying the block a second time after
            // Dispose has freed it.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Empty for a new map; a successful Load, or a successful Save that adopts the name, sets
        /// it, and this setter changes it without touching the disk.
        /// </summary>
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
                return (m_pkMap->m_uiFlags & (uint)CvWorldBuilderMap.MapFlags.WorldWrap) != 0;
            }
        }

        public bool RandomResources
        {
            get
            {
                return (m_pkMap->m_uiFlags & (uint)CvWorldBuilderMap.MapFlags.RandomResources) != 0;
            }
        }

        public bool RandomGoodies
        {
            get
            {
                return (m_pkMap->m_uiFlags & (uint)CvWorldBuilderMap.MapFlags.RandomGoodies) != 0;
            }
        }

        public int StartYear
        {
            get
            {
                return m_pkMap->m_iStartYear;
            }
        }

        /// <summary>
        /// The native int is cast to uint, so a negative value would read as a large count.
        /// </summary>
        public uint MaxTurns
        {
            get
            {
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
                // Converts the string to null-terminated UTF-8 (code page 65001). The first
                // WideCharToMultiByte call has no output buffer and returns the byte count,
                // terminator included because the input length is -1. The second call fills a
                // buffer of that size, so "Small" needs 6 bytes.
                IntPtr pInData = Marshal.StringToHGlobalUni(value);
                char* pwzInData = (char*)pInData.ToPointer();

                int iCount = Module1.WideCharToMultiByte(65001u, 0u, pwzInData, -1, null, 0, null, null);

                sbyte* pszOutData = (sbyte*)Module1.AllocateRawBuffer((uint)iCount);

                Module1.WideCharToMultiByte(65001u, 0u, pwzInData, -1, pszOutData, iCount, null, null);

                // Both buffers are freed after SetMapWorldType returns, so the native side must copy
                // the bytes if it keeps them.
                Module1.SetMapWorldType(m_pkMap, pszOutData);

                Module1.FreeRawBlock(pszOutData);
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
                // The old format is kept so that the old per-plot values can be converted into the
                // new layout.
                CustomType pmOldFormat = m_pmPlotModDataFormat;
                m_pmPlotModDataFormat = value;

                // A null or Empty format drops all plot data. Otherwise a type is generated and
                // one instance is made per plot, each initialised to the format's defaults; an 80
                // by 52 grid gets 4160 instances.
                if (value != null && m_pmPlotModDataFormat.Empty == false)
                {
                    Type kType = m_pmPlotModDataFormat.GenerateType();

                    CvWorldBuilderMap* pkMap = m_pkMap;
                    int iPlotCount = pkMap->m_iGridH * pkMap->m_iGridW;
                    object[] aPlotModData = new object[iPlotCount];


                    for (int iPlot = 0; iPlot < iPlotCount; ++iPlot)
                    {
                        object pmInstance = Activator.CreateInstance(kType);
                        m_pmPlotModDataFormat.Initialize(pmInstance);

                        aPlotModData[iPlot] = pmInstance;

                    }

                    // Old values are carried over only when both the old data and the old format
                    // exist. Convert reads m_aPlotModData by the same index, so the old array must
                    // cover every plot of the current grid.
                    if (m_aPlotModData != null && pmOldFormat != null)
                    {
                        for (int iPlot = 0; iPlot < iPlotCount; ++iPlot)
                        {
                            m_pmPlotModDataFormat.Convert(pmOldFormat, m_aPlotModData[iPlot], aPlotModData[iPlot]);
                        }
                    }

                    // The new array replaces the old one only after every plot is built and
                    // converted, so an exception above leaves the previous plot data in place.
                    m_aPlotModData = aPlotModData;
                }
                else
                {
                    m_aPlotModData = null;
                }

                GC.Collect();

                // Subscribers are told even when the format was cleared; Load does not raise this
                // event.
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

        /// <summary>
        /// Saving under a name this way always adopts it as the map's file name and raises Saved
        /// when the write succeeds.
        /// </summary>
        public bool Save(string sFilename)
        {
            return this.Save(sFilename, true);
        }

        /// <summary>
        /// Writes the map to a file of the project's own format: the map version, the native map
        /// less its pointers, its cities, units and unit names, then the per-plot and global mod
        /// data, each as its format in the native ModType form and its values. Saving as the map's
        /// file (bSetFileName) sets FileName and raises Saved; otherwise it writes a copy.
        /// </summary>
        public bool Save(string sFilename, bool bSetFileName)
        {
            RenderableMap* pkMap = m_pkMap;

            try
            {
                // File.Create truncates an existing file. Any exception while writing, the native
                // copies included, is caught below and reported as false, with FileName and Saved
                // left untouched.
                using (BinaryWriter kWriter = new BinaryWriter(File.Create(sFilename)))
                {
                    // The version goes first so that Load can reject a file with a different map
                    // version before reading any block.
                    kWriter.Write(Engine.GetMapVersion());
                    // The block up to its three pointers at 2880, then on from the counts at 2904.
                    WriteBlock(kWriter, pkMap, 2880);
                    // The second block runs from the city count to the end of the block. The
                    // header on disk is therefore MapBlockSize − 20 bytes: 4 for the version,
                    // 2880, then MapBlockSize − 2904.
                    WriteBlock(kWriter, &pkMap->m_uiNumCities, (int)Module1.MapBlockSize - 2904);
                    // Each array is written at its current count, cities by m_uiNumCities and both
                    // unit arrays by m_uiNumUnits, so the file's size depends on counts in the
                    // header, which Load checks before reading these arrays.
                    WriteBlock(kWriter, pkMap->m_akCities, (int)pkMap->m_uiNumCities * sizeof(CvWorldBuilderMap.City));
                    WriteBlock(kWriter, pkMap->m_akUnits, (int)pkMap->m_uiNumUnits * sizeof(CvWorldBuilderMap.Unit));
                    WriteBlock(kWriter, pkMap->m_akUnitNames, (int)pkMap->m_uiNumUnits * sizeof(CvWorldBuilderMap.UnitName));
                    WriteModData(kWriter, m_pmPlotModDataFormat, m_aPlotModData);
                    // The global object goes through the same writer as a one-element array, and
                    // Load unwraps it by taking element 0.
                    WriteModData(kWriter, m_pmGlobalModDataFormat, m_pmGlobalModData == null ? null : new object[] { m_pmGlobalModData });
                }
            }
            catch (Exception)
            {
                return false;
            }

            if (bSetFileName)
            {
                m_sFileName = sFilename;

                EventHandler pmEventHandler = Saved;
                if (pmEventHandler != null)
                    pmEventHandler(this, EventArgs.Empty);
            }

            return true;
        }

        /// <summary>
        /// Reads a file that Save wrote; a file it cannot read gives false and leaves the map as it
        /// was.
        /// </summary>
        public bool Load(string sFilename)
        {
            // Everything is read into this scratch map, so the live map is touched only by
            // CopyFrom once the whole file has parsed. The finally destroys the scratch map on
            // every path, the early false returns included.
            RenderableMap* pkRead = Module1.ConstructRenderableMap((RenderableMap*)Module1.AllocateMemory(Module1.MapBlockSize));
            CustomType pmPlotFormat;
            CustomType pmGlobalFormat;
            object[] aPlotModData;
            object[] aGlobalModData;

            try
            {
                using (BinaryReader kReader = new BinaryReader(File.OpenRead(sFilename)))
                {
                    if (kReader.ReadUInt32() != Engine.GetMapVersion())
                        return false;

                    // The pointer slots between 2880 and 2904 are not read, so the scratch map
                    // keeps the array pointers it had before, and the arrays below land in its own
                    // storage.
                    ReadBlock(kReader, pkRead, 2880);
                    ReadBlock(kReader, &pkRead->m_uiNumCities, (int)Module1.MapBlockSize - 2904);
                    // A saved handle to a mod means nothing now; the map keeps its own.
                    pkRead->m_kModHandle = default(GCHandleModPtr);
                    // Counts are checked before they size the array reads. Cities and units may
                    // reach their maxima, while players, city states and teams must stay strictly
                    // below theirs; a rejected file returns false.
                    if (pkRead->m_uiNumCities > CvWorldBuilderMap.MaxCities || pkRead->m_uiNumUnits > CvWorldBuilderMap.MaxUnits
                        || !CvWorldBuilderMap.HoldsGrid((uint)pkRead->m_iGridW, (uint)pkRead->m_iGridH)
                        || pkRead->m_uiNumPlayers >= CvWorldBuilderMap.MaxPlayers || pkRead->m_uiNumCityStates >= CvWorldBuilderMap.MaxCityStates
                        || pkRead->m_uiNumTeams >= CvWorldBuilderMap.MaxTeams)
                        return false;

                    ReadBlock(kReader, pkRead->m_akCities, (int)pkRead->m_uiNumCities * sizeof(CvWorldBuilderMap.City));
                    ReadBlock(kReader, pkRead->m_akUnits, (int)pkRead->m_uiNumUnits * sizeof(CvWorldBuilderMap.Unit));
                    ReadBlock(kReader, pkRead->m_akUnitNames, (int)pkRead->m_uiNumUnits * sizeof(CvWorldBuilderMap.UnitName));
                    // A short or malformed stream makes ReadModData throw, and the catch turns
                    // that into false.
                    pmPlotFormat = ReadModData(kReader, out aPlotModData);
                    pmGlobalFormat = ReadModData(kReader, out aGlobalModData);
                }

                // The only write to the live map, reached only after every read above has
                // succeeded.
                m_pkMap->CopyFrom(pkRead);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                Module1.DestroyRenderableMap(pkRead, 1u);
            }

            // These assignments run only on success, because the early returns and the catch both
            // leave the method first.
            m_pmPlotModDataFormat = pmPlotFormat;
            m_aPlotModData = aPlotModData;
            m_pmGlobalModDataFormat = pmGlobalFormat;
            m_pmGlobalModData = aGlobalModData == null ? null : aGlobalModData[0];
            m_sFileName = sFilename;

            EventHandler pmEventHandler = Loaded;
            if (pmEventHandler != null)
                pmEventHandler(this, EventArgs.Empty);

            return true;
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

        /// <summary>
        /// Multiplied as unsigned values; the PlotModDataFormat setter computes the same count as
        /// an int.
        /// </summary>
        public uint PlotCount
        {
            get
            {
                CvWorldBuilderMap* pkMap = m_pkMap;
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

        /// <summary>
        /// The at-war table is read through the triangular-pair accessor and the other four through
        /// the general pair accessor; an unlisted type gives false. Team indices are passed on
        /// unchecked.
        /// </summary>
        public bool GetDiplomacy(DiplomacyType eDiploType, uint uiTeam1, uint uiTeam2)
        {
            switch (eDiploType)
            {
                case DiplomacyType.DIPLO_IN_CONTACT:
                    return Module1.GetDiplomacyPairFlag(&m_pkMap->m_inContact, uiTeam1, uiTeam2);
                case DiplomacyType.DIPLO_AT_WAR:
                    return Module1.GetTriangularPairFlag(&m_pkMap->m_isAtWar, uiTeam1, uiTeam2);

                case DiplomacyType.DIPLO_PERMANENT_WAR_OR_PEACE:
                    return Module1.GetDiplomacyPairFlag(&m_pkMap->m_isPermanentWarOrPeace, uiTeam1, uiTeam2);

                case DiplomacyType.DIPLO_OPEN_BORDERS:
                    return Module1.GetDiplomacyPairFlag(&m_pkMap->m_openBorders, uiTeam1, uiTeam2);

                case DiplomacyType.DIPLO_DEFENSIVE_PACT:
                    return Module1.GetDiplomacyPairFlag(&m_pkMap->m_defensivePact, uiTeam1, uiTeam2);

                default:
                    return false;

            }
        }

        /// <summary>
        /// Influence is a flattened table with MaxCityStates entries per player, so player 2 and
        /// city state 3 sit at 2 × MaxCityStates + 3. An index at or past the map's player or
        /// city-state count gives 0.
        /// </summary>
        public int GetInfluence(uint uiPlayer, uint uiCityState)
        {
            RenderableMap* pkMap = m_pkMap;

            if (uiPlayer < pkMap->m_uiNumPlayers && uiCityState < pkMap->m_uiNumCityStates)
                return pkMap->m_iInfluenceOn[uiPlayer * CvWorldBuilderMap.MaxCityStates + uiCityState];
            else
                return 0;
        }

        /// <summary>
        /// A player: the major players, then the city states from MaxPlayers on. Past the count,
        /// an info with no record.
        /// </summary>
        public PlayerInfo GetPlayer(uint uiPlayer)
        {
            PlayerInfo kInfo = new PlayerInfo();
            kInfo.m_pkPlayer = m_pkMap->IsPlayer(uiPlayer) ? m_pkMap->GetPlayer(uiPlayer) : null;
            return kInfo;
        }

        public PlayerInfo GetCityState(uint uiCityState)
        {
            return GetPlayer(CvWorldBuilderMap.MaxPlayers + uiCityState);
        }

        public TeamInfo GetTeam(uint uiTeam)
        {
            TeamInfo kInfo = new TeamInfo();
            // A team index at or past TeamCount gives an info with no team record.
            kInfo.m_pkTeam = uiTeam < m_pkMap->m_uiNumTeams ? m_pkMap->GetTeam(uiTeam) : null;
            return kInfo;
        }

        /// <summary>
        /// The city on a plot; not Valid when the plot has none.
        /// </summary>
        public CityInfo GetCity(MapLocation plot)
        {
            CityInfo kInfo = new CityInfo();
            kInfo.m_pmMod = m_pmMod;
            kInfo.m_pkCity = m_pkMap->GetCity(plot.X, plot.Y);
            return kInfo;
        }

        /// <summary>
        /// A unit by its index, as the unit commands address units; past the count, an info with
        /// no record.
        /// </summary>
        public UnitInfo GetUnit(uint uiUnit)
        {
            UnitInfo kInfo = new UnitInfo();
            kInfo.m_pmMap = this;
            // The info points into the map's live unit array rather than holding a copy, so it
            // reflects later edits to that unit.
            kInfo.m_pkUnit = uiUnit < m_pkMap->m_uiNumUnits ? m_pkMap->m_akUnits + uiUnit : null;
            return kInfo;
        }

        /// <summary>
        /// Gives every player the colours of its team colour in the mod.
        /// </summary>
        public void RefreshTeamColors()
        {
            // Every player slot up to MaxPlayers + MaxCityStates is updated, not only those within
            // the map's counts. A team colour the mod does not know gets GetTeamColor's fallback
            // of white and black. ToArgb's signed value is stored bit for bit as uint, so opaque
            // white becomes 0xFFFFFFFF.
            for (uint ui = 0; ui < CvWorldBuilderMap.MaxPlayers + CvWorldBuilderMap.MaxCityStates; ++ui)
            {
                CvWorldBuilderMap.Player* pkPlayer = m_pkMap->GetPlayer(ui);
                TeamColor kColor = m_pmMod.GetTeamColor(new string((sbyte*)&pkPlayer->m_szTeamColor));
                pkPlayer->m_uiPrimaryColor = (uint)kColor.PrimaryColor.ToArgb();
                pkPlayer->m_uiSecondaryColor = (uint)kColor.SecondaryColor.ToArgb();
            }
        }

        public object GetModDataForPlot(MapLocation plot)
        {
            // Plots are stored row by row, so on an 80-wide map plot (5, 2) is index 2 × 80 + 5 =
            // 165. With no plot data, or an index past the array, the result is null.
            int iIndex = m_pkMap->m_iGridW * (int)plot.Y + (int)plot.X;
            object[] aModData = m_aPlotModData;

            if (aModData != null && iIndex < aModData.Length)
                return aModData[iIndex];
            else
                return null;
        }

        /// <summary>
        /// Hands out the native block itself, which stays valid only until Dispose frees it.
        /// </summary>
        internal RenderableMap* GetUnmanaged()
        {
            return m_pkMap;
        }

        /// <summary>
        /// Rebuilds a managed CustomType from a native ModType, one field per native field in
        /// order, each with its native default, with every generated type defined in the Mod's
        /// shared ModuleBuilder.
        /// </summary>
        CustomType ToManaged(ModType* pkType)
        {
            CustomType pmType = new CustomType(m_pmMod.ModuleBuilder);

            Type pmBoolType = Type.GetType("System.Boolean");
            Type pmFloatType = Type.GetType("System.Single");
            Type pmStringType = Type.GetType("System.String");

            uint uiCount = Module1.GetModTypeSize(pkType);
            ModuleBuilder pmModuleBuilder = m_pmMod.ModuleBuilder;

            for (uint ui = 0; ui < uiCount; ++ui)
            {
                string sName = new string(Module1.GetModTypeDescription(pkType, ui));

                switch (Module1.GetModFieldType(pkType, ui))
                {
                    case ModType.FieldType.FIELD_BOOL:
                        {
                            // Bools and enums both take their default from the field's flag slot,
                            // here as a truth value and below as the integer value of an enum
                            // member, matching how WriteModData stores both in m_iFlag.
                            bool bDefault = Module1.HasModTypeFlag(pkType, ui);

                            pmType.AddField(new CustomField(pmBoolType, sName, bDefault));
                        }
                        break;

                    case ModType.FieldType.FIELD_FLOAT:
                        {
                            float fDefault = Module1.GetModTypeFloat(pkType, ui);

                            pmType.AddField(new CustomField(pmFloatType, sName, fDefault));
                        }
                        break;

                    case ModType.FieldType.FIELD_STRING:
                        {
                            // A string field's default is kept in the native name slot, which
                            // WriteModData fills from the field's default value.
                            string sDefault = new string(Module1.GetModTypeName(pkType, ui));

                            pmType.AddField(new CustomField(pmStringType, sName, sDefault));
                        }
                        break;

                    case ModType.FieldType.FIELD_ENUM:
                        {
                            ModEnum* pkEnum = Module1.GetModEnum(pkType, ui);

                            // An enum field without a native enum list adds no field, and a field
                            // kind outside the four cases is skipped too, so the result can have
                            // fewer fields than uiCount.
                            if (pkEnum != null)
                            {
                                CustomEnum pmEnum = new CustomEnum(pmModuleBuilder);

                                uint uiEnumValueCount = Module1.GetModEnumCount(pkEnum);
                                for (uint uj = 0; uj < uiEnumValueCount; ++uj)
                                {
                                    sbyte* szValue = Module1.GetModEnumName(pkEnum, uj);

                                    // Null member names are skipped rather than added as empty
                                    // members.
                                    if (szValue != null)
                                        pmEnum.Members.Add(new string(szValue));
                                }

                                Type pmEnumType = pmEnum.GenerateType();

                                int iDefaultValue = Module1.GetModTypeFlag(pkType, ui);
                                pmType.AddField(new CustomField(pmEnumType, sName, iDefaultValue));
                            }
                        }
                        break;
                }

            }

            return pmType;
        }

        /// <summary>
        /// Copies iSize bytes out of native memory through a managed array; pBlock must own at
        /// least that many bytes.
        /// </summary>
        static void WriteBlock(BinaryWriter kWriter, void* pBlock, int iSize)
        {
            byte[] aBytes = new byte[iSize];
            Marshal.Copy((IntPtr)pBlock, aBytes, 0, iSize);
            kWriter.Write(aBytes);
        }

        /// <summary>
        /// A short read throws EndOfStreamException before anything is copied, so the target is
        /// written whole or not at all; Load and ReadModData rely on this to reject truncated
        /// files.
        /// </summary>
        static void ReadBlock(BinaryReader kReader, void* pBlock, int iSize)
        {
            byte[] aBytes = kReader.ReadBytes(iSize);
            if (aBytes.Length != iSize)
                throw new EndOfStreamException();

            Marshal.Copy(aBytes, 0, (IntPtr)pBlock, iSize);
        }

        /// <summary>
        /// Maps a generated field type back to its native kind. Any type that is not an enum, bool
        /// or float counts as a string and is written and read as BinaryWriter's string form. The
        /// value loops in WriteModData and ReadModData both switch on this, so the three must
        /// agree.
        /// </summary>
        static ModType.FieldType KindOf(Type kType)
        {
            if (kType.IsEnum)
                return ModType.FieldType.FIELD_ENUM;
            if (kType == typeof(bool))
                return ModType.FieldType.FIELD_BOOL;
            if (kType == typeof(float))
                return ModType.FieldType.FIELD_FLOAT;
            return ModType.FieldType.FIELD_STRING;
        }

        /// <summary>
        /// Writes a format (or its absence) as native ModType fields, each enum followed by its
        /// members, then the values, field by field.
        /// </summary>
        static void WriteModData(BinaryWriter kWriter, CustomType pmFormat, object[] aValues)
        {
            // The leading bool lets ReadModData tell a missing format from one with no fields.
            kWriter.Write(pmFormat != null);
            if (pmFormat == null)
                return;

            // The field order is fixed once from FieldNames, so the format and every value are
            // written in the same order, which ReadModData reads back.
            List<CustomField> pmFields = new List<CustomField>();
            foreach (string sName in pmFormat.FieldNames)
                pmFields.Add(pmFormat.GetField(sName));

            kWriter.Write(pmFields.Count);
            foreach (CustomField pmField in pmFields)
            {
                ModType.Field kField = new ModType.Field();
                Commands.NativeString.Write(kField.m_szDescription, 64, pmField.Name);
                kField.m_eType = KindOf(pmField.FieldType);
                // The default goes into the slot for its kind: floats into m_fDefault, strings
                // into m_szName, and bools and enums as an integer in m_iFlag, so true becomes 1.
                if (kField.m_eType == ModType.FieldType.FIELD_FLOAT)
                    kField.m_fDefault = Convert.ToSingle(pmField.DefaultValue);
                else if (kField.m_eType == ModType.FieldType.FIELD_STRING)
                    Commands.NativeString.Write(kField.m_szName, 256, Convert.ToString(pmField.DefaultValue));
                else
                    kField.m_iFlag = Convert.ToInt32(pmField.DefaultValue);

                // The whole struct is written raw, m_pkEnum pointer included; ReadModData clears
                // that pointer after reading it.
                WriteBlock(kWriter, &kField, sizeof(ModType.Field));

                if (kField.m_eType == ModType.FieldType.FIELD_ENUM)
                {
                    // Enum members follow by name. The count is written as an int, which
                    // ReadModData reads back as an unsigned count, and each name is a
                    // length-prefixed BinaryWriter string.
                    string[] asMembers = Enum.GetNames(pmField.FieldType);
                    kWriter.Write(asMembers.Length);
                    foreach (string sMember in asMembers)
                        kWriter.Write(sMember);
                }
            }

            // A null value array writes a count of 0, which ReadModData turns back into null
            // values.
            kWriter.Write(aValues == null ? 0 : aValues.Length);
            for (int i = 0; aValues != null && i < aValues.Length; ++i)
            {
                foreach (CustomField pmField in pmFields)
                {
                    // Each value is read by reflection through the property named after the field
                    // on the instance's generated type; enums are stored as their integer value.
                    object pmValue = aValues[i].GetType().GetProperty(pmField.Name).GetValue(aValues[i], null);
                    switch (KindOf(pmField.FieldType))
                    {
                        case ModType.FieldType.FIELD_BOOL: kWriter.Write((bool)pmValue); break;
                        case ModType.FieldType.FIELD_FLOAT: kWriter.Write((float)pmValue); break;
                        case ModType.FieldType.FIELD_ENUM: kWriter.Write(Convert.ToInt32(pmValue)); break;
                        default: kWriter.Write(Convert.ToString(pmValue)); break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads what WriteModData wrote: the format is rebuilt through a native ModType and
        /// ToManaged; the values are null when there are none.
        /// </summary>
        CustomType ReadModData(BinaryReader kReader, out object[] aValues)
        {
            aValues = null;
            if (!kReader.ReadBoolean())
                return null;

            int iCount = kReader.ReadInt32();
            // The field and enum arrays are pinned below so the native ModType can point into them
            // while ToManaged reads it. akEnums is indexed by field, so non-enum slots stay
            // unused.
            ModType.Field[] akFields = new ModType.Field[iCount];
            ModEnum[] akEnums = new ModEnum[iCount];
            string[] asNames = new string[iCount];
            CustomType pmFormat;

            fixed (ModType.Field* pkFields = akFields)
            fixed (ModEnum* pkEnums = akEnums)
            {
                try
                {
                    for (int i = 0; i < iCount; ++i)
                    {
                        // The saved m_pkEnum pointer means nothing in this process, so it is
                        // cleared right after the raw read and set again only for enum fields.
                        ReadBlock(kReader, pkFields + i, sizeof(ModType.Field));
                        pkFields[i].m_pkEnum = null;
                        asNames[i] = new string(pkFields[i].m_szDescription);

                        if (pkFields[i].m_eType == ModType.FieldType.FIELD_ENUM)
                        {
                            pkEnums[i].m_uiCount = kReader.ReadUInt32();
                            pkEnums[i].m_aszNames = (sbyte**)Module1.AllocateClearedBlock(pkEnums[i].m_uiCount * (uint)sizeof(sbyte*));
                            // m_pkEnum is set as soon as the name list exists, and that non-null
                            // pointer is what tells the finally to free the list and its names.
                            pkFields[i].m_pkEnum = pkEnums + i;
                            for (uint uj = 0; uj < pkEnums[i].m_uiCount; ++uj)
                                pkEnums[i].m_aszNames[uj] = (sbyte*)Marshal.StringToHGlobalAnsi(kReader.ReadString());
                        }
                    }

                    // The ModType only borrows the pinned arrays and must not outlive the fixed
                    // block; ToManaged copies what it needs into new managed strings and types.
                    ModType kType = new ModType();
                    kType.m_uiNumFields = (uint)iCount;
                    kType.m_akFields = pkFields;
                    pmFormat = ToManaged(&kType);
                }
                finally
                {
                    // Fields never read are still zeroed in the array, so their null m_pkEnum
                    // keeps the cleanup away from them after a failed read.
                    for (int i = 0; i < iCount; ++i)
                    {
                        if (pkFields[i].m_pkEnum != null)
                        {
                            for (uint uj = 0; uj < pkEnums[i].m_uiCount; ++uj)
                                Marshal.FreeHGlobal((IntPtr)pkEnums[i].m_aszNames[uj]);
                            Marshal.FreeHGlobal((IntPtr)pkEnums[i].m_aszNames);
                        }
                    }
                }
            }

            // Values are read in the file's field order by looking up each name's property on the
            // generated type; a count of 0 leaves aValues null.
            int iValues = kReader.ReadInt32();
            if (iValues > 0)
            {
                Type kType = pmFormat.GenerateType();
                aValues = new object[iValues];
                for (int i = 0; i < iValues; ++i)
                {
                    aValues[i] = Activator.CreateInstance(kType);
                    foreach (string sName in asNames)
                    {
                        PropertyInfo pmProperty = kType.GetProperty(sName);
                        switch (KindOf(pmProperty.PropertyType))
                        {
                            case ModType.FieldType.FIELD_BOOL: pmProperty.SetValue(aValues[i], kReader.ReadBoolean(), null); break;
                            case ModType.FieldType.FIELD_FLOAT: pmProperty.SetValue(aValues[i], kReader.ReadSingle(), null); break;
                            // An enum value is stored as its integer and turned back into the
                            // generated enum type with Enum.ToObject.
                            case ModType.FieldType.FIELD_ENUM: pmProperty.SetValue(aValues[i], Enum.ToObject(pmProperty.PropertyType, kReader.ReadInt32()), null); break;
                            default: pmProperty.SetValue(aValues[i], kReader.ReadString(), null); break;
                        }
                    }
                }
            }

            return pmFormat;
        }
    }
}
