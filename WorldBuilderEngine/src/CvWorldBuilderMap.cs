
global using RenderableMap = CvWorldBuilderMap;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native map, in a block of 1097972 bytes. Module1 reads it by raw byte offset, so every
/// field it reads sits at that offset. The renderer's extras of a RenderableMap are not kept:
/// RenderableMap names this same struct, which ends before the block does (the runtime takes no
/// value type of over a megabyte).
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public unsafe struct CvWorldBuilderMap
{
	public const int MaxPlots = 32768;
	public const int MaxPlayers = 32;
	public const int MaxCityStates = 64;
	public const int MaxTeams = 96;
	public const int MaxCities = 1024;
	public const int MaxUnits = 4096;
	public const int DiplomacyTables = 5;

	// Diplomacy between teams: unordered pairs of the 96 teams, 4560 bits each.
	[FieldOffset(0)] public DiplomacyTable m_inContact;
	[FieldOffset(576)] public DiplomacyTable m_isPermanentWarOrPeace;
	[FieldOffset(1152)] public DiplomacyTable m_openBorders;
	[FieldOffset(1728)] public DiplomacyTable m_defensivePact;
	[FieldOffset(2304)] public TriangularBitsB m_isAtWar;

	// Cities and units live in blocks of their own, allocated with the map.
	[FieldOffset(2880)] public City* m_akCities;
	[FieldOffset(2888)] public Unit* m_akUnits;
	[FieldOffset(2896)] public UnitName* m_akUnitNames;
	[FieldOffset(2904)] public uint m_uiNumCities;
	[FieldOffset(2908)] public uint m_uiNumUnits;

	[FieldOffset(2912)] public fixed sbyte m_szDefaultGameSpeedType[64];
	[FieldOffset(2976)] public fixed sbyte m_szWorldTypeType[64];
	[FieldOffset(3040)] public StdLib.BitSetWide m_bitGameOptions;
	[FieldOffset(3104)] public StdLib.BitSetNarrow m_bitVictoryTypes;
	// The map's mod, which tells water terrain from land.
	[FieldOffset(3136)] public GCHandleModPtr m_kModHandle;

	// Influence of each major player on each city state, player * 64 + city state.
	[FieldOffset(4064)] public fixed int m_iInfluenceOn[MaxPlayers * MaxCityStates];

	[FieldOffset(12256)] public uint m_uiFlags;
	[FieldOffset(12260)] public int m_iGridW;
	[FieldOffset(12264)] public int m_iGridH;
	[FieldOffset(12268)] public fixed sbyte m_szMapName[64];
	[FieldOffset(12336)] public int m_iMaxTurns;
	[FieldOffset(12344)] public int m_iStartYear;
	[FieldOffset(12348)] public byte m_uiNumPlayers;
	[FieldOffset(12349)] public byte m_uiNumCityStates;
	[FieldOffset(12350)] public byte m_uiNumTeams;
	[FieldOffset(12352)] public fixed sbyte m_szDescription[1024];

	// Plots, row-major, y * width + x.
	[FieldOffset(13376)] public PlotMapData m_akPlots;
	[FieldOffset(275520)] public PlotScenarioData m_akPlotScenarioData;
	[FieldOffset(537664)] public Team m_akTeams;

	// Visibility bits, (height * team + y) * width + x.
	[FieldOffset(584704)] public VisibilityBits m_kVisibility;

	// Major players first, then city states.
	[FieldOffset(977920)] public Player m_akPlayers;

	/// <summary>
	/// True if a grid of that size fits in the plots the map holds.
	/// </summary>
	public static bool HoldsGrid(uint uiWidth, uint uiHeight)
	{
		return (ulong)uiWidth * uiHeight <= MaxPlots;
	}

	public PlotMapData* GetPlot(uint x, uint y)
	{
		fixed (PlotMapData* akPlots = &m_akPlots)
		{
			return akPlots + (y * (uint)m_iGridW + x);
		}
	}

	/// <summary>
	/// Makes a plot blank: the first terrain, flat, with no feature, natural wonder, resource,
	/// improvement, route or owner.
	/// </summary>
	public void ClearPlot(uint x, uint y)
	{
		PlotMapData* pkPlot = GetPlot(x, y);
		PlotScenarioData* pkData = GetPlotScenarioData(x, y);
		*pkPlot = default(PlotMapData);
		*pkData = default(PlotScenarioData);
		pkPlot->m_ucFeature = pkPlot->m_ucNaturalWonder = pkPlot->m_ucResource = WorldBuilderEngine.Commands.PlotRules.NoType;
		pkData->m_ucImprovement = pkData->m_ucCultureOwner = pkData->m_ucRouteOwner = WorldBuilderEngine.Commands.PlotRules.NoType;
	}

	public PlotScenarioData* GetPlotScenarioData(uint x, uint y)
	{
		fixed (PlotScenarioData* akData = &m_akPlotScenarioData)
		{
			return akData + (y * (uint)m_iGridW + x);
		}
	}

	public Player* GetPlayer(uint uiPlayer)
	{
		fixed (Player* akPlayers = &m_akPlayers)
		{
			return akPlayers + uiPlayer;
		}
	}

	public Team* GetTeam(uint uiTeam)
	{
		fixed (Team* akTeams = &m_akTeams)
		{
			return akTeams + uiTeam;
		}
	}

	/// <summary>
	/// The number of a major player, or with bCityState a city state, as the owners of cities,
	/// units and plots are numbered: majors from 0, city states from MaxPlayers.
	/// </summary>
	public static uint PlayerIndex(uint uiPlayer, bool bCityState)
	{
		return bCityState ? MaxPlayers + uiPlayer : uiPlayer;
	}

	/// <summary>
	/// A major player, or with bCityState a city state.
	/// </summary>
	public Player* GetPlayer(uint uiPlayer, bool bCityState)
	{
		return GetPlayer(PlayerIndex(uiPlayer, bCityState));
	}

	/// <summary>
	/// Entry ui of a player's influence: a major player's row of the table (its influence on city
	/// state ui), or a city state's column (the influence of major player ui on it).
	/// </summary>
	int* Influence(uint uiPlayer, uint ui)
	{
		fixed (int* aiInfluence = m_iInfluenceOn)
		{
			return uiPlayer < MaxPlayers ? aiInfluence + uiPlayer * MaxCityStates + ui : aiInfluence + ui * MaxCityStates + uiPlayer - MaxPlayers;
		}
	}

	public uint GetPlayerCount(bool bCityState)
	{
		return bCityState ? m_uiNumCityStates : m_uiNumPlayers;
	}

	public bool IsPlayer(uint uiPlayer)
	{
		return uiPlayer < MaxPlayers ? uiPlayer < m_uiNumPlayers : uiPlayer - MaxPlayers < m_uiNumCityStates;
	}

	/// <summary>
	/// Swaps two players of one kind: their records, and every owner, culture and influence that
	/// names one of them.
	/// </summary>
	public void SwapPlayers(uint uiFirst, uint uiSecond)
	{
		Player kPlayer = *GetPlayer(uiFirst);
		*GetPlayer(uiFirst) = *GetPlayer(uiSecond);
		*GetPlayer(uiSecond) = kPlayer;

		for (uint ui = 0; ui < m_uiNumCities; ++ui)
			SwapOwner(&m_akCities[ui].m_ucOwner, uiFirst, uiSecond);
		for (uint ui = 0; ui < m_uiNumUnits; ++ui)
			SwapOwner(&m_akUnits[ui].m_ucOwner, uiFirst, uiSecond);

		fixed (PlotScenarioData* akData = &m_akPlotScenarioData)
		{
			for (int i = 0; i < m_iGridW * m_iGridH; ++i)
			{
				SwapOwner(&akData[i].m_ucCultureOwner, uiFirst, uiSecond);
				SwapOwner(&akData[i].m_ucRouteOwner, uiFirst, uiSecond);
			}
		}

		for (uint ui = 0; ui < (uiFirst < MaxPlayers ? MaxCityStates : MaxPlayers); ++ui)
		{
			int* piFirst = Influence(uiFirst, ui);
			int* piSecond = Influence(uiSecond, ui);
			int iInfluence = *piFirst;
			*piFirst = *piSecond;
			*piSecond = iInfluence;
		}
	}

	/// <summary>
	/// Exchanges with abDiplomacy and aiInfluence what a slot's next occupant must not inherit: the
	/// team's relation with each other team in each diplomacy table (DiplomacyType's order), and the
	/// player's influence, a major player's row or a city state's column. Exchanging with cleared
	/// arrays clears the slot; exchanging again puts it back.
	/// </summary>
	public void ExchangeSlot(uint uiPlayer, uint uiTeam, bool[] abDiplomacy, int[] aiInfluence)
	{
		fixed (CvWorldBuilderMap* pkMap = &this)
		{
			DiplomacyTable*[] apkTables = { &pkMap->m_inContact, null, &pkMap->m_isPermanentWarOrPeace, &pkMap->m_openBorders, &pkMap->m_defensivePact };
			for (uint ui = 0; ui < DiplomacyTables * MaxTeams; ++ui)
			{
				DiplomacyTable* pkTable = apkTables[ui / MaxTeams];
				uint uiOther = ui % MaxTeams;
				bool bOld = pkTable != null ? Module1.GetDiplomacyPairFlag(pkTable, uiTeam, uiOther) : Module1.GetTriangularPairFlag(&pkMap->m_isAtWar, uiTeam, uiOther);
				if (pkTable != null)
					Module1.SetTriangularBit(pkTable, uiTeam, uiOther, abDiplomacy[ui]);
				else
					Module1.SetTriangularBit(&pkMap->m_isAtWar, uiTeam, uiOther, abDiplomacy[ui]);
				abDiplomacy[ui] = bOld;
			}

			for (uint ui = 0; ui < aiInfluence.Length; ++ui)
			{
				int* piInfluence = pkMap->Influence(uiPlayer, ui);
				int iOld = *piInfluence;
				*piInfluence = aiInfluence[ui];
				aiInfluence[ui] = iOld;
			}
		}
	}

	static void SwapOwner(byte* pucOwner, uint uiFirst, uint uiSecond)
	{
		if (*pucOwner == uiFirst)
			*pucOwner = (byte)uiSecond;
		else if (*pucOwner == uiSecond)
			*pucOwner = (byte)uiFirst;
	}

	/// <summary>
	/// The city on a plot, or null.
	/// </summary>
	public City* GetCity(uint x, uint y)
	{
		for (uint ui = 0; ui < m_uiNumCities; ++ui)
		{
			if (m_akCities[ui].m_usX == x && m_akCities[ui].m_usY == y)
				return m_akCities + ui;
		}
		return null;
	}

	/// <summary>
	/// A new, cleared city at the end of the list; null when the list is full.
	/// </summary>
	public City* AddCity()
	{
		if (m_uiNumCities >= MaxCities)
			return null;

		City* pkCity = m_akCities + m_uiNumCities++;
		*pkCity = default(City);
		return pkCity;
	}

	/// <summary>
	/// Takes a city out of the list; the later ones move down.
	/// </summary>
	public void RemoveCity(City* pkCity)
	{
		if (pkCity == null)
			return;

		for (City* pkNext = pkCity + 1; pkNext < m_akCities + m_uiNumCities; ++pkNext)
			pkNext[-1] = *pkNext;
		--m_uiNumCities;
	}

	/// <summary>
	/// A new, cleared unit (and name) at index uiUnit; the units from there on move up, so their
	/// ids grow by one. Null when the list is full or uiUnit is past its end.
	/// </summary>
	public Unit* InsertUnit(uint uiUnit)
	{
		if (m_uiNumUnits >= MaxUnits || uiUnit > m_uiNumUnits)
			return null;

		for (uint ui = m_uiNumUnits; ui > uiUnit; --ui)
		{
			m_akUnits[ui] = m_akUnits[ui - 1];
			m_akUnitNames[ui] = m_akUnitNames[ui - 1];
		}
		++m_uiNumUnits;
		m_akUnits[uiUnit] = default(Unit);
		m_akUnitNames[uiUnit] = default(UnitName);
		return m_akUnits + uiUnit;
	}

	/// <summary>
	/// Takes a unit (and its name) out of the list; the later ones move down.
	/// </summary>
	public void RemoveUnit(uint uiUnit)
	{
		if (uiUnit >= m_uiNumUnits)
			return;

		for (uint ui = uiUnit + 1; ui < m_uiNumUnits; ++ui)
		{
			m_akUnits[ui - 1] = m_akUnits[ui];
			m_akUnitNames[ui - 1] = m_akUnitNames[ui];
		}
		--m_uiNumUnits;
	}

	/// <summary>
	/// Copies another map into this one; each keeps its own mod and its own blocks of cities,
	/// units and unit names, into which the other's are copied.
	/// </summary>
	public void CopyFrom(CvWorldBuilderMap* pkSource)
	{
		City* akCities = m_akCities;
		Unit* akUnits = m_akUnits;
		UnitName* akUnitNames = m_akUnitNames;
		GCHandleModPtr kModHandle = m_kModHandle;

		fixed (CvWorldBuilderMap* pkMap = &this)
		{
			Buffer.MemoryCopy(pkSource, pkMap, Module1.MapBlockSize, Module1.MapBlockSize);
		}

		m_akCities = akCities;
		m_akUnits = akUnits;
		m_akUnitNames = akUnitNames;
		m_kModHandle = kModHandle;
		Buffer.MemoryCopy(pkSource->m_akCities, akCities, MaxCities * sizeof(City), MaxCities * sizeof(City));
		Buffer.MemoryCopy(pkSource->m_akUnits, akUnits, MaxUnits * sizeof(Unit), MaxUnits * sizeof(Unit));
		Buffer.MemoryCopy(pkSource->m_akUnitNames, akUnitNames, MaxUnits * sizeof(UnitName), MaxUnits * sizeof(UnitName));
	}

	public uint GetMapMaxTurns()
	{
		return (uint)m_iMaxTurns;
	}

	public void SetMapMaxTurns(uint uiMaxTurns)
	{
		m_iMaxTurns = (int)uiMaxTurns;
	}

	public int GetMapStartYear()
	{
		return m_iStartYear;
	}

	public void SetMapStartYear(int iYear)
	{
		m_iStartYear = iYear;
	}

	public void setVisibility(uint x, uint y, uint uiTeam, bool bVisible)
	{
		fixed (CvWorldBuilderMap* pkMap = &this)
		{
			Module1.SetPlotVisible(pkMap, x, y, uiTeam, bVisible);
		}
	}

	public bool getVisibility(uint x, uint y, uint uiTeam)
	{
		fixed (CvWorldBuilderMap* pkMap = &this)
		{
			return Module1.IsPlotVisible(pkMap, x, y, uiTeam);
		}
	}

	/// <summary>
	/// The map keeps no state that depends on world wrap besides bit 0 of m_uiFlags: neighbours
	/// and brushes read the flag when they need it. Kept as the point to call after the flag
	/// changes.
	/// </summary>
	public void InitWorldWrap()
	{
	}

	public enum MapFlags : uint
	{
		WorldWrap = 1,
		RandomResources = 2,
		RandomGoodies = 4
	}

	/// <summary>
	/// A plot's terrain, resource, feature, flags, height, continent, natural wonder and resource
	/// amount, a byte each.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	public struct PlotMapData
	{
		public byte m_ucTerrain;
		public byte m_ucResource;
		public byte m_ucFeature;
		public PlotFlags m_eFlags;
		public PlotHeight m_eHeight;
		public byte m_ucContinent;
		public byte m_ucNaturalWonder;
		public byte m_ucResourceAmount;

		/// <summary>
		/// A plot keeps the rivers on its three edges toward the east and south, one bit each, the
		/// river flags of a PlotEdge (1, 2, 4; RiverFlagToIndex gives 0, 1, 2). The other three
		/// edges of a hex belong to its neighbours: west to (x - 1, y), north-west and north-east to
		/// the row above (y + 1).
		/// </summary>
		public enum PlotFlags : byte
		{
			None = 0,
			/// River on the east edge, toward (x + 1, y): the plot is west of the river.
			RiverEast = 1,
			/// River on the south-east edge, toward the row below: the plot is north-west of it.
			RiverSouthEast = 2,
			/// River on the south-west edge, toward the row below: the plot is north-east of it.
			RiverSouthWest = 4,
			Rivers = RiverEast | RiverSouthEast | RiverSouthWest
		}

		public enum PlotHeight : byte
		{
			Flat = 0,
			Hills = 1,
			Mountains = 2
		}
	}

	/// <summary>
	/// A plot's scenario data: its culture owner, improvement, route, flags and route owner.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	public struct PlotScenarioData
	{
		public byte m_ucCultureOwner;
		public byte m_ucImprovement;
		public byte m_ucRoute;
		public byte m_ucFlags;
		public byte m_ucRouteOwner;

		public enum Flags : byte
		{
			StartPosition = 1
		}
	}

	[StructLayout(LayoutKind.Sequential, Size = 448)]
	public struct Player
	{
		public Name m_szLeaderName;
		public Name m_szCivName;
		public Name m_szCivType;
		public Name m_szTeamColor;
		public Name m_szEra;
		public Name m_szHandicap;
		public int m_iGold;
		public int m_iCulture;
		public int m_iStartPosX;
		public int m_iStartPosY;
		public byte m_ucTeam;
		public byte m_ucPlayable;
		public StdLib.BitSetNarrow m_bitPolicies;
		public uint m_uiPrimaryColor;
		public uint m_uiSecondaryColor;
	}

	/// <summary>
	/// A team: its name at +0, then the techs it has.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 96)]
	public struct Team
	{
		public Name m_szName;
		public StdLib.BitSetNarrow m_bitTechs;
	}

	/// <summary>
	/// A city: name at +0, flags at +65, health x 100000 at +68.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 144)]
	public struct City
	{
		[FieldOffset(0)] public Name m_szName;
		[FieldOffset(64)] public byte m_ucOwner;
		[FieldOffset(65)] public byte m_ucFlags;
		[FieldOffset(66)] public short m_sPopulation;
		[FieldOffset(68)] public int m_iHealth;
		[FieldOffset(72)] public int m_iExperience;
		[FieldOffset(76)] public ushort m_usX;
		[FieldOffset(78)] public ushort m_usY;
		[FieldOffset(80)] public StdLib.BitSetWide m_bitBuildings;

		public enum Flags : byte
		{
		}
	}

	/// <summary>
	/// A unit: health x 100000 at +8, flags at +18.
	/// </summary>
	[StructLayout(LayoutKind.Explicit, Size = 88)]
	public struct Unit
	{
		[FieldOffset(0)] public ushort m_usType;
		[FieldOffset(2)] public byte m_ucOwner;
		[FieldOffset(3)] public byte m_ucFacingDirection;
		[FieldOffset(4)] public ushort m_usX;
		[FieldOffset(6)] public ushort m_usY;
		[FieldOffset(8)] public int m_iHealth;
		[FieldOffset(12)] public int m_iExperience;
		[FieldOffset(18)] public byte m_ucFlags;
		[FieldOffset(24)] public StdLib.BitSetWide m_bitPromotions;

		public enum Flags : byte
		{
		}
	}

	[StructLayout(LayoutKind.Sequential, Size = 64)]
	public struct UnitName
	{
	}

	/// <summary>
	/// A C string of up to 63 characters and its terminator.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 64)]
	public struct Name
	{
		/// <summary>
		/// Writes sText as the C string, cut to fit; null writes an empty one.
		/// </summary>
		public void Set(string sText)
		{
			fixed (Name* pkName = &this)
			{
				WorldBuilderEngine.Commands.NativeString.Write((sbyte*)pkName, sizeof(Name), sText);
			}
		}
	}

	/// <summary>
	/// An edge between two plots: +0 x, +1 y, +2 river flags.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	public struct PlotEdge
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 4)]
	public struct PlotID
	{
	}

	[StructLayout(LayoutKind.Sequential, Size = 393216)]
	public struct VisibilityBits
	{
	}
}
