/*
 * Wraps native world-builder records for units, cities, players and teams in small managed structs
 * that hold a raw pointer and decode fields on each property read. It also defines plain value
 * types for map coordinates and sizes, and a fixed-capacity list of plots. Every wrapper property
 * tests its pointer for null and returns a default (zero, false or an empty string) instead of
 * dereferencing it. Bit-packed flags and ownership bytes are unpacked here, and large bitfields
 * are indexed 32 bits at a time. PlotSet batches its change notifications between BeginUpdate and
 * EndUpdate, so a run of edits raises Updated only once.
 */
using System;
using System.Runtime.InteropServices;

namespace WorldBuilderEngine
{
	public struct MapLocation
	{
		public MapLocation(uint uiX, uint uiY)
		{
			X = uiX;
			Y = uiY;
		}

		/// <summary>
		/// The bool is marshalled as a single byte for native callers. op_Equality and
		/// op_Inequality below are ordinary instance methods that compare both fields, and they are
		/// called by name.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Equals(MapLocation rhs)
		{
			return (X == rhs.X) && (Y == rhs.Y);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool op_Equality(MapLocation rhs)
		{
			return (X == rhs.X) && (Y == rhs.Y);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool op_Inequality(MapLocation rhs)
		{
			return !((X == rhs.X) && (Y == rhs.Y));
		}

		public override string ToString()
		{
			// Formats the location as "(X, Y)", for example "(3, 4)".
			return string.Format("({0}, {1})", X, Y);
		}

		public uint X;
		public uint Y;
	}

	public struct MapSize
	{
		public MapSize(uint uiWidth, uint uiHeight)
		{
			Width = uiWidth;
			Height = uiHeight;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool Equals(MapSize rhs)
		{
			return (Width == rhs.Width) && (Height == rhs.Height);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool op_Equality(MapSize rhs)
		{
			return (Width == rhs.Width) && (Height == rhs.Height);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool op_Inequality(MapSize rhs)
		{
			return !((Width == rhs.Width) && (Height == rhs.Height));
		}

		public uint Width;
		public uint Height;
	}

	/// <summary>
	/// Fixed-capacity list of map locations. The array is sized once in the constructor and never
	/// grows, and Size counts the filled prefix.
	/// </summary>
	public class PlotSet
	{
		public PlotSet(uint uiMaxSize)
		{
			m_iSize = 0;
			m_aPlots = new MapLocation[uiMaxSize];

			m_bInUpdate = false;
			m_bDirty = false;
		}

		public int Size
		{
			get
			{
				return m_iSize;
			}
		}

		public void Add(uint uiX, uint uiY)
		{
			MapLocation kPos = new MapLocation(uiX, uiY);

			Add(kPos);
		}

		/// <summary>
		/// Appends only while there is room. Once Size equals the capacity the plot is dropped, yet
		/// OnUpdated still runs, so listeners are notified either way. With a capacity of 2, a
		/// third Add leaves Size at 2.
		/// </summary>
		public void Add(MapLocation kPlot)
		{
			MapLocation[] aPlots = m_aPlots;

			int iSize = m_iSize;
			if(iSize < aPlots.Length)
			{
				aPlots[iSize] = kPlot;
				++m_iSize;
			}

			OnUpdated();
		}

		public MapLocation op_Subscript(int iIndex)
		{
			return GetAt(iIndex);
		}

		public MapLocation this[int iIndex]
		{
			get
			{
				return GetAt(iIndex);
			}
		}

		/// <summary>
		/// Bounds come from the array, not from Size. An index from Size up to the capacity returns
		/// a leftover or default entry, so callers loop only up to Size.
		/// </summary>
		public MapLocation GetAt(int iIndex)
		{
			return m_aPlots[iIndex];
		}

		/// <summary>
		/// Only the count is reset. The array keeps its old entries, and later Adds overwrite them.
		/// </summary>
		public void Clear()
		{
			m_iSize = 0;

			OnUpdated();
		}

		/// <summary>
		/// This is a public delegate field rather than an event, so outside code can also assign or
		/// invoke it directly.
		/// </summary>
		public EventHandler Updated;

		/// <summary>
		/// Batching uses a single flag, not a depth count, so a nested BeginUpdate/EndUpdate pair
		/// ends batching at its own EndUpdate. The dirty flag is cleared here so that only changes
		/// made inside this batch trigger the notification.
		/// </summary>
		public void BeginUpdate()
		{
			m_bInUpdate = true;
			m_bDirty = false;
		}

		/// <summary>
		/// Raises Updated once if anything changed since BeginUpdate, however many Adds or Clears
		/// ran.
		/// </summary>
		public void EndUpdate()
		{
			m_bInUpdate = false;

			if(m_bDirty)
			{
				OnUpdated();
			}
		}

		/// <summary>
		/// Inside a batch this only records that a change happened. Otherwise it copies the
		/// delegate to a local before the null test and the invoke.
		/// </summary>
		void OnUpdated()
		{
			if(m_bInUpdate)
			{
				m_bDirty = true;
				return;
			}

			EventHandler pmHandler = Updated;
			if(pmHandler != null)
			{
				pmHandler(this, EventArgs.Empty);
			}
		}

		int m_iSize;
		MapLocation[] m_aPlots;

		bool m_bInUpdate;
		bool m_bDirty;
	}

	/// <summary>
	/// View over a native unit record. Nothing is copied, so each read reflects the record's
	/// current contents, and the pointer has to stay valid while the struct is used.
	/// </summary>
	public struct UnitInfo
	{
		internal Map m_pmMap;
		internal unsafe CvWorldBuilderMap.Unit* m_pkUnit;

		public uint Owner
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Unit* pkUnit = m_pkUnit;
					if(pkUnit != null)
					{
						byte bOwner = pkUnit->m_ucOwner;
						uint uiOwner = bOwner;
						// Owner bytes at or above MaxPlayers, other than 0x60, are shifted down by
						// MaxPlayers. OwnerCityState is true for exactly these bytes, and
						// Barbarian is true for 0x60. For example, the owner byte MaxPlayers + 2
						// yields owner 2.
						if(bOwner >= CvWorldBuilderMap.MaxPlayers && bOwner != 0x60)
						{
							uiOwner -= CvWorldBuilderMap.MaxPlayers;
						}
						return uiOwner;
					}
					else
					{
						return 0;
					}
				}
			}
		}

		public bool OwnerCityState
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Unit* pkUnit = m_pkUnit;
					if(pkUnit != null)
					{
						byte bOwner = pkUnit->m_ucOwner;
						return bOwner >= CvWorldBuilderMap.MaxPlayers && bOwner != 0x60;
					}
					else
					{
						return false;
					}
				}
			}
		}

		public bool Barbarian
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Unit* pkUnit = m_pkUnit;
					if(pkUnit != null)
					{
						return (0x60 == (pkUnit->m_ucOwner));
					}
					else
					{
						return false;
					}
				}
			}
		}

		public float Health
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Unit* pkUnit = m_pkUnit;
					if(pkUnit != null)
					{
						int iHealth = pkUnit->m_iHealth;
						// The raw health is divided by 100000, so 50000 reads as 0.5f and 100000
						// reads as 1.0f.
						return (uint)iHealth / 100000.0f;
					}
					else
					{
						return 0.0f;
					}
				}
			}
		}

		public uint FacingDirection
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Unit* pkUnit = m_pkUnit;
					return (pkUnit != null) ? pkUnit->m_ucFacingDirection : 0u;
				}
			}
		}

		public uint Experience
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Unit* pkUnit = m_pkUnit;
					return (pkUnit != null) ? (uint)pkUnit->m_iExperience : 0;
				}
			}
		}

		public bool Fortified
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Unit* pkUnit = m_pkUnit;
					if(pkUnit != null)
					{
						// Bit 0 of the flags byte is fortified, bit 1 embarked, bit 2
						// garrisoned.
						byte ucFlags = pkUnit->m_ucFlags;
						return (ucFlags & 1) != 0;
					}
					else
					{
						return false;
					}
				}
			}
		}

		public bool Embarked
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Unit* pkUnit = m_pkUnit;
					if(pkUnit != null)
					{
						byte ucFlags = pkUnit->m_ucFlags;
						return ((ucFlags >> 1) & 1) != 0;
					}
					else
					{
						return false;
					}
				}
			}
		}

		public bool Garrisoned
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Unit* pkUnit = m_pkUnit;
					if(pkUnit != null)
					{
						byte ucFlags = pkUnit->m_ucFlags;
						return ((ucFlags >> 2) & 1) != 0;
					}
					else
					{
						return false;
					}
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool HasPromotion(uint uiPromotion)
		{
			unsafe
			{
				CvWorldBuilderMap.Unit* pkUnit = m_pkUnit;
				// Promotions are read as 32-bit ints: index >> 5 picks the word, and the shift
				// picks the bit because C# masks an int shift count to its low five bits. For
				// promotion 37, word 1 is tested against 1 << 5. Indices of 512 or more return
				// false, which keeps reads within 16 words.
				if(pkUnit != null && uiPromotion < 512)
				{
					int* piBitFields = (int*)&pkUnit->m_bitPromotions;
					int iPromotion = 1 << (int)uiPromotion;
					int iBitField = piBitFields[uiPromotion >> 5];
					return (iPromotion & iBitField) != 0;
				}
				else
				{
					return false;
				}
			}
		}
	}

	/// <summary>
	/// View over a native city record, together with the Mod used to look up localized city names.
	/// </summary>
	public struct CityInfo
	{
		public bool Valid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					return m_pkCity != null;
				}
			}
		}

		public string Name
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.City* pkCity = m_pkCity;
					if(pkCity != null)
					{
						// The name is a null-terminated byte string inside the record. When flag
						// bit 0 is set, the name is passed to GetCityName as a key. The raw name
						// is returned instead if the lookup gives null or empty.
						string cityName = new string((sbyte*)&pkCity->m_szName);
						if((m_pkCity->m_ucFlags & 1) != 0)
						{
							string localizedName = m_pmMod.GetCityName(cityName);
							return string.IsNullOrEmpty(localizedName) ? cityName : localizedName;
						}
						else
						{
							return cityName;
						}
					}
					else
					{
						return string.Empty;
					}
				}
			}
		}

		public bool NameLocalized
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					CvWorldBuilderMap.City* pkCity = m_pkCity;
					return (pkCity != null) ? ((pkCity->m_ucFlags & 1) != 0) : false;
				}
			}
		}

		public bool PuppetState
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					CvWorldBuilderMap.City* pkCity = m_pkCity;
					// Flag bit 1 is reported as PuppetState and bit 2 as Occupied. Bit 0 is the
					// localized-name bit that Name and NameLocalized use.
					return (pkCity != null) ? ((pkCity->m_ucFlags >> 1) & 1) != 0 : false;
				}
			}
		}

		public bool Occupied
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					CvWorldBuilderMap.City* pkCity = m_pkCity;
					return (pkCity != null) ? ((pkCity->m_ucFlags >> 2) & 1) != 0 : false;
				}
			}
		}

		public uint Owner
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.City* pkCity = m_pkCity;
					if(pkCity != null)
					{
						uint uiOwner = pkCity->m_ucOwner;
						// Unlike the unit owner, every byte at or above MaxPlayers is shifted down
						// here. CityState is true for the same bytes.
						if(uiOwner >= CvWorldBuilderMap.MaxPlayers)
						{
							uiOwner -= CvWorldBuilderMap.MaxPlayers;
						}
						return uiOwner;
					}
					else
					{
						return 0;
					}
				}
			}
		}

		public bool CityState
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					CvWorldBuilderMap.City* pkCity = m_pkCity;
					return pkCity != null ? (pkCity->m_ucOwner >= CvWorldBuilderMap.MaxPlayers) : false;
				}
			}
		}

		public uint Population
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.City* pkCity = m_pkCity;
					return (pkCity != null) ? (uint)pkCity->m_sPopulation : 0;
				}
			}
		}

		public float Health
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.City* pkCity = m_pkCity;
					if(pkCity != null)
					{
						int iHealth = pkCity->m_iHealth;
						// Same scaling as unit health: the raw value is divided by 100000.
						return (uint)iHealth / 100000.0f;
					}
					else
					{
						return 0.0f;
					}
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool HasBuilding(uint uiBuilding)
		{
			unsafe
			{
				CvWorldBuilderMap.City* pkCity = m_pkCity;
				// Same word and bit indexing as UnitInfo.HasPromotion, and indices of 512 or more
				// are reported as false.
				if(pkCity != null && uiBuilding < 512)
				{
					int* piBitFields = (int*)&pkCity->m_bitBuildings;
					int iBuilding = 1 << (int)uiBuilding;
					int iBitField = piBitFields[uiBuilding >> 5];
					return (iBuilding & iBitField) != 0;
				}
				else
				{
					return false;
				}
			}
		}

		internal unsafe CvWorldBuilderMap.City* m_pkCity;
		internal Mod m_pmMod;
	}

	/// <summary>
	/// Read-only view over a native player record. The string fields are null-terminated byte
	/// buffers, converted on each read. PlayerCreationInfo copies the same fields in one pass.
	/// </summary>
	public struct PlayerInfo
	{
		public uint Team
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Player* pkPlayer = m_pkPlayer;
					// PlayerCreationInfo.InvalidTeam stands for no team when there is no player.
					return (pkPlayer != null) ? pkPlayer->m_ucTeam : PlayerCreationInfo.InvalidTeam;
				}
			}
		}

		public string LeaderName
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Player* pkPlayer = m_pkPlayer;
					return (pkPlayer != null) ? new string((sbyte*)&pkPlayer->m_szLeaderName) : string.Empty;
				}
			}
		}

		public string CivName
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Player* pkPlayer = m_pkPlayer;
					return (pkPlayer != null) ? new string((sbyte*)&pkPlayer->m_szCivName) : string.Empty;
				}
			}
		}

		public string CivType
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Player* pkPlayer = m_pkPlayer;
					return (pkPlayer != null) ? new string((sbyte*)&pkPlayer->m_szCivType) : string.Empty;
				}
			}
		}

		public string TeamColor
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Player* pkPlayer = m_pkPlayer;
					return (pkPlayer != null) ? new string((sbyte*)&pkPlayer->m_szTeamColor) : string.Empty;
				}
			}
		}

		public string Era
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Player* pkPlayer = m_pkPlayer;
					return (pkPlayer != null) ? new string((sbyte*)&pkPlayer->m_szEra) : string.Empty;
				}
			}
		}

		public string Handicap
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Player* pkPlayer = m_pkPlayer;
					return (pkPlayer != null) ? new string((sbyte*)&pkPlayer->m_szHandicap) : string.Empty;
				}
			}
		}

		public uint Gold
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Player* pkPlayer = m_pkPlayer;
					return (pkPlayer != null) ? (uint)pkPlayer->m_iGold : 0;
				}
			}
		}

		public uint Culture
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Player* pkPlayer = m_pkPlayer;
					return (pkPlayer != null) ? (uint)pkPlayer->m_iCulture : 0;
				}
			}
		}

		public bool Playable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Player* pkPlayer = m_pkPlayer;
					return (pkPlayer != null) ? pkPlayer->m_ucPlayable != 0 : false;
				}
			}
		}

		public MapLocation StartPosition
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Player* pkPlayer = m_pkPlayer;
					if(pkPlayer != null)
					{
						// Coordinates are cast from int. In an unchecked context a native -1
						// becomes uint.MaxValue, the same value returned when there is no player.
						return new MapLocation((uint)pkPlayer->m_iStartPosX, (uint)pkPlayer->m_iStartPosY);
					}
					else
					{
						return new MapLocation(uint.MaxValue, uint.MaxValue);
					}
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool HasPolicy(uint uiPolicy)
		{
			unsafe
			{
				CvWorldBuilderMap.Player* pkPlayer = m_pkPlayer;
				if(pkPlayer != null)
				{
					// Unlike the unit and city lookups, an out-of-range policy throws, but only
					// when a player is attached; with a null pointer any index returns false. The
					// limit of 256 covers eight 32-bit words.
					if(uiPolicy >= 256)
						throw new ArgumentOutOfRangeException("uiPolicy");

					int* piBitFields = (int*)&pkPlayer->m_bitPolicies;
					int iPolicy = 1 << (int)uiPolicy;
					int iBitField = piBitFields[uiPolicy >> 5];
					return (iPolicy & iBitField) != 0;
				}
				else
				{
					return false;
				}
			}
		}

		internal unsafe CvWorldBuilderMap.Player* m_pkPlayer;
	}

	/// <summary>
	/// View over a native team record, with the same null handling as the other wrappers.
	/// </summary>
	public struct TeamInfo
	{
		public string Name
		{
			get
			{
				unsafe
				{
					CvWorldBuilderMap.Team* pkTeam = m_pkTeam;
					// The team name is read as a null-terminated string starting at the first byte
					// of the team record.
					return (pkTeam != null) ? new string((sbyte*)pkTeam) : string.Empty;
				}
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool HasTech(uint uiTech)
		{
			unsafe
			{
				CvWorldBuilderMap.Team* pkTeam = m_pkTeam;
				if(pkTeam != null)
				{
					// Same rule as HasPolicy: 256 bits across eight words, and the exception is
					// thrown only when a team is attached.
					if(uiTech >= 256)
						throw new ArgumentOutOfRangeException("uiTech");

					int* piBitFields = (int*)&pkTeam->m_bitTechs;
					int iTech = 1 << (int)uiTech;
					int iBitField = piBitFields[uiTech >> 5];
					return (iTech & iBitField) != 0;
				}
				else
				{
					return false;
				}
			}
		}

		internal unsafe CvWorldBuilderMap.Team* m_pkTeam;
	}
}
