/*
 * Holds an editable copy of a player's settings. It is filled from a native player record through
 * FromUnmanaged and written back through ToUnmanaged, so player data can be built or changed in
 * managed fields before one write to native memory.
 */
namespace WorldBuilderEngine
{
	public struct PlayerCreationInfo
	{
		public PlayerCreationInfo(PlayerInfo source)
		{
			// Assigning default first sets every field before the constructor reads any of them.
			// With a null source, the result keeps null strings, zero gold and culture, a (0, 0)
			// start and Playable false.
			this = default(PlayerCreationInfo);

			unsafe
			{
				CvWorldBuilderMap.Player* pkPlayer = source.m_pkPlayer;
				if(pkPlayer != null)
				{
					FromUnmanaged(pkPlayer);
				}
			}
		}

		internal unsafe void FromUnmanaged(CvWorldBuilderMap.Player* pkPlayer)
		{
			LeaderName = new string((sbyte*)&pkPlayer->m_szLeaderName);
			CivName = new string((sbyte*)&pkPlayer->m_szCivName);
			CivType = new string((sbyte*)&pkPlayer->m_szCivType);
			TeamColor = new string((sbyte*)&pkPlayer->m_szTeamColor);
			Era = new string((sbyte*)&pkPlayer->m_szEra);
			Handicap = new string((sbyte*)&pkPlayer->m_szHandicap);
			// In an unchecked context, these int-to-uint casts and the uint-to-int casts in
			// ToUnmanaged reverse each other, so reading a record and writing it back leaves these
			// values unchanged.
			Gold = (uint)pkPlayer->m_iGold;
			Culture = (uint)pkPlayer->m_iCulture;
			StartLocation.X = (uint)pkPlayer->m_iStartPosX;
			StartLocation.Y = (uint)pkPlayer->m_iStartPosY;
			Playable = pkPlayer->m_ucPlayable != 0;
		}

		/// <summary>
		/// Writes every field into the native player record; its team is left as it is.
		/// </summary>
		internal unsafe void ToUnmanaged(CvWorldBuilderMap.Player* pkPlayer)
		{
			pkPlayer->m_szLeaderName.Set(LeaderName);
			pkPlayer->m_szCivName.Set(CivName);
			pkPlayer->m_szCivType.Set(CivType);
			pkPlayer->m_szTeamColor.Set(TeamColor);
			pkPlayer->m_szEra.Set(Era);
			pkPlayer->m_szHandicap.Set(Handicap);
			pkPlayer->m_iGold = (int)Gold;
			pkPlayer->m_iCulture = (int)Culture;
			pkPlayer->m_iStartPosX = (int)StartLocation.X;
			pkPlayer->m_iStartPosY = (int)StartLocation.Y;
			pkPlayer->m_ucPlayable = Playable ? (byte)1 : (byte)0;
		}

		public string LeaderName;
		public string CivName;
		public string CivType;
		public string TeamColor;
		public string Era;
		public string Handicap;

		public uint Gold;
		public uint Culture;
		public MapLocation StartLocation;

		public bool Playable;

		/// <summary>
		/// PlayerInfo.Team returns this value when no player record is attached.
		/// </summary>
		public static byte InvalidTeam = 0xFF;
	}
}
