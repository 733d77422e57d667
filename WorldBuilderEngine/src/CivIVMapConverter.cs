using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using WorldBuilderEngine;
using WorldBuilderEngine.Commands;

/// <summary>
/// Imports a map of the older world-builder text format: Begin/End blocks (Map, Plot, and in a
/// plot Unit and City; Team, Player) of key=value lines, several pairs a line apart by commas. On
/// a thread of its own it fills the map and matches types to the mod's by name, and hands its
/// listener messages, progress, an error and the end under the update lock. The thread is kept as
/// a GCHandle; the texts handed to the listener live in the temp buffer at +276 (the message, then
/// the error), which the destructor frees.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 320)]
public unsafe struct CivIVMapConverter
{
	const uint TextSize = 256;

	[FieldOffset(0)] public IntPtr m_hThread;
	[FieldOffset(8)] public BasicCivIVMapConverterListener* m_pkListener;
	[FieldOffset(16)] public FCriticalSection* m_pkLock;
	[FieldOffset(276)] public sbyte* m_szText;

	/// <summary>
	/// A new converter, already reading the file into pkMap on its thread.
	/// </summary>
	internal static CivIVMapConverter* Start(string sFilename, Mod pmMod, CvWorldBuilderMap* pkMap, BasicCivIVMapConverterListener* pkListener, FCriticalSection* pkLock)
	{
		CivIVMapConverter* pkConverter = (CivIVMapConverter*)Module1.AllocateClearedBlock((uint)sizeof(CivIVMapConverter));
		pkConverter->m_pkListener = pkListener;
		pkConverter->m_pkLock = pkLock;
		pkConverter->m_szText = (sbyte*)Module1.AllocateClearedBlock(2 * TextSize);

		Thread pmThread = new Thread(new Reader(pkConverter, sFilename, pmMod, pkMap).Run);
		pkConverter->m_hThread = GCHandle.ToIntPtr(GCHandle.Alloc(pmThread));
		pmThread.Start();
		return pkConverter;
	}

	/// <summary>
	/// The reading, on the converter's thread. Each open block is a dictionary of its pairs, its
	/// name under "Begin"; a block is applied when it ends, a unit or city with its plot's block.
	/// </summary>
	sealed class Reader
	{
		CivIVMapConverter* m_pkConverter;
		string m_sFilename;
		Mod m_pmMod;
		CvWorldBuilderMap* m_pkMap;
		// The map's owner for each player of the file, in its order (-1 when not imported), and
		// the map's team for each team of the file.
		List<int> m_aiOwners = new List<int>();
		Dictionary<string, int> m_kTeams = new Dictionary<string, int>();

		public Reader(CivIVMapConverter* pkConverter, string sFilename, Mod pmMod, CvWorldBuilderMap* pkMap)
		{
			m_pkConverter = pkConverter;
			m_sFilename = sFilename;
			m_pmMod = pmMod;
			m_pkMap = pkMap;
		}

		public void Run()
		{
			string sError = null;
			int iLine = 0;
			try
			{
				Report("Reading " + Path.GetFileName(m_sFilename), 0f, null, false);
				string[] asLines = File.ReadAllLines(m_sFilename);
				Stack<Dictionary<string, string>> kBlocks = new Stack<Dictionary<string, string>>();
				for (iLine = 1; iLine <= asLines.Length; ++iLine)
				{
					string sLine = asLines[iLine - 1].Trim();
					if (sLine.StartsWith("Begin"))
					{
						kBlocks.Push(new Dictionary<string, string> { { "Begin", sLine.Substring(5) } });
					}
					else if (sLine.StartsWith("End"))
					{
						if (kBlocks.Count == 0 || kBlocks.Peek()["Begin"] != sLine.Substring(3))
							throw new FormatException(sLine + " ends no open block");
						Dictionary<string, string> kBlock = kBlocks.Pop();
						Apply(kBlock, kBlocks.Count == 0 ? null : kBlocks.Peek());
					}
					else if (kBlocks.Count != 0)
					{
						// A key with no '=' (a flag such as isWOfRiver) keeps itself as its value.
						foreach (string sPair in sLine.Split(','))
						{
							int iEquals = sPair.IndexOf('=');
							kBlocks.Peek()[(iEquals < 0 ? sPair : sPair.Substring(0, iEquals)).Trim()] = sPair.Substring(iEquals + 1).Trim();
						}
					}

					if (iLine % 64 == 0)
						Report(null, (float)iLine / asLines.Length, null, false);
				}

				if (kBlocks.Count != 0)
					throw new FormatException("Begin" + kBlocks.Peek()["Begin"] + " is not ended");
				if (m_pkMap->m_iGridW == 0)
					throw new FormatException("the file holds no map");
			}
			catch (Exception e)
			{
				sError = iLine == 0 ? e.Message : String.Format("Line {0}: {1}", iLine, e.Message);
			}

			if (sError == null)
				Report(String.Format("Imported {0} x {1} plots, {2} players, {3} cities, {4} units", m_pkMap->m_iGridW, m_pkMap->m_iGridH, m_pkMap->m_uiNumPlayers + m_pkMap->m_uiNumCityStates, m_pkMap->m_uiNumCities, m_pkMap->m_uiNumUnits), 1f, null, true);
			else
				Report(null, 1f, sError, true);
		}

		void Report(string sMessage, float fProgress, string sError, bool bDone)
		{
			BasicCivIVMapConverterListener* pkListener = m_pkConverter->m_pkListener;
			nint kScope;
			Module1.ConstructScopedSection((FScopedCriticalSection*)&kScope, m_pkConverter->m_pkLock);
			if (sMessage != null)
				Module1.SetListenerMessage(pkListener, SetText(m_pkConverter->m_szText, sMessage));
			Module1.SetListenerProgress(pkListener, fProgress);
			if (sError != null)
				Module1.SetListenerError(pkListener, SetText(m_pkConverter->m_szText + TextSize, sError));
			if (bDone)
				Module1.SetListenerDoneFlag(pkListener);
			Module1.ReleaseScopedSection((FScopedCriticalSection*)&kScope);
		}

		static sbyte* SetText(sbyte* szText, string sText)
		{
			NativeString.Write(szText, (int)TextSize, sText);
			return szText;
		}

		void Apply(Dictionary<string, string> kBlock, Dictionary<string, string> kParent)
		{
			switch (kBlock["Begin"])
			{
				case "Map": ReadMap(kBlock); break;
				case "Plot": ReadPlot(kBlock); break;
				case "Unit": ReadUnit(kBlock, kParent); break;
				case "City": ReadCity(kBlock, kParent); break;
				case "Player": ReadPlayer(kBlock); break;
			}
		}

		void ReadMap(Dictionary<string, string> kBlock)
		{
			int iWidth = Number(kBlock, "grid width");
			int iHeight = Number(kBlock, "grid height");
			if (iWidth <= 0 || iHeight <= 0 || iWidth * iHeight > CvWorldBuilderMap.MaxPlots)
				throw new FormatException(String.Format("a map of {0} x {1} plots does not fit", iWidth, iHeight));

			m_pkMap->m_iGridW = iWidth;
			m_pkMap->m_iGridH = iHeight;
			if (Number(kBlock, "wrap X", 0) != 0)
				m_pkMap->m_uiFlags |= (uint)CvWorldBuilderMap.MapFlags.WorldWrap;

			// Plots have no feature, natural wonder, resource, improvement or owner but those read.
			for (uint y = 0; y < iHeight; ++y)
				for (uint x = 0; x < iWidth; ++x)
					m_pkMap->ClearPlot(x, y);
		}

		void ReadPlot(Dictionary<string, string> kBlock)
		{
			uint x, y;
			CvWorldBuilderMap.PlotMapData* pkPlot = PlotOf(kBlock, out x, out y);
			int iTerrain = TypeIndex(m_pmMod.TerrainTypes, k => k.Name, kBlock, "TerrainType");
			int iFeature = TypeIndex(m_pmMod.FeatureTypes, k => k.Name, kBlock, "FeatureType");
			int iResource = TypeIndex(m_pmMod.ResourceTypes, k => k.Name, kBlock, "BonusType");
			if (iTerrain >= 0)
				pkPlot->m_ucTerrain = (byte)iTerrain;
			if (iFeature >= 0)
				pkPlot->m_ucFeature = (byte)iFeature;
			if (iResource >= 0)
				pkPlot->m_ucResource = (byte)iResource;

			// PlotType is 0 for a peak, 1 hills, 2 flat land, 3 water: two less it is the height.
			pkPlot->m_eHeight = (CvWorldBuilderMap.PlotMapData.PlotHeight)Math.Max(0, 2 - Number(kBlock, "PlotType", 2));
			// West of a river, it runs on the east edge; north of one, on both southern edges.
			if (kBlock.ContainsKey("isWOfRiver"))
				pkPlot->m_eFlags |= CvWorldBuilderMap.PlotMapData.PlotFlags.RiverEast;
			if (kBlock.ContainsKey("isNOfRiver"))
				pkPlot->m_eFlags |= CvWorldBuilderMap.PlotMapData.PlotFlags.RiverSouthEast | CvWorldBuilderMap.PlotMapData.PlotFlags.RiverSouthWest;
		}

		void ReadUnit(Dictionary<string, string> kBlock, Dictionary<string, string> kPlot)
		{
			uint x, y;
			PlotOf(kPlot, out x, out y);
			int iType = TypeIndex(m_pmMod.UnitTypes, k => k.Name, kBlock, "UnitType");
			int iOwner = Owner(kBlock, "UnitOwner");
			CvWorldBuilderMap.Unit* pkUnit = iType < 0 || iOwner < 0 ? null : m_pkMap->InsertUnit(m_pkMap->m_uiNumUnits);
			if (pkUnit == null)
				return;

			pkUnit->m_usType = (ushort)iType;
			pkUnit->m_ucOwner = (byte)iOwner;
			pkUnit->m_usX = (ushort)x;
			pkUnit->m_usY = (ushort)y;
			// Damage is in percent, health x 100000.
			pkUnit->m_iHealth = (100 - Number(kBlock, "Damage", 0)) * 1000;
			pkUnit->m_iExperience = Number(kBlock, "Experience", 0);
		}

		void ReadCity(Dictionary<string, string> kBlock, Dictionary<string, string> kPlot)
		{
			uint x, y;
			PlotOf(kPlot, out x, out y);
			int iOwner = Owner(kBlock, "CityOwner");
			CvWorldBuilderMap.City* pkCity = iOwner < 0 || m_pkMap->GetCity(x, y) != null ? null : m_pkMap->AddCity();
			if (pkCity == null)
				return;

			pkCity->m_szName.Set(Text(kBlock, "CityName"));
			pkCity->m_ucOwner = (byte)iOwner;
			pkCity->m_sPopulation = (short)Number(kBlock, "CityPopulation", 1);
			pkCity->m_iHealth = 100000;
			pkCity->m_usX = (ushort)x;
			pkCity->m_usY = (ushort)y;
			m_pkMap->GetPlotScenarioData(x, y)->m_ucCultureOwner = (byte)iOwner;
		}

		/// <summary>
		/// A player whose civilization is one of the mod's majors or city states joins the map on
		/// the map's team for its team of the file, within AddPlayer's limits.
		/// </summary>
		void ReadPlayer(Dictionary<string, string> kBlock)
		{
			CivilizationInfo[] akCivs = m_pmMod.CivilizationTypes;
			int iCiv = TypeIndex(akCivs, k => k.Type, kBlock, "CivType");
			bool bCityState = iCiv < 0;
			if (bCityState)
			{
				akCivs = m_pmMod.CityStateTypes;
				iCiv = TypeIndex(akCivs, k => k.Type, kBlock, "CivType");
			}

			uint uiPlayer = m_pkMap->GetPlayerCount(bCityState);
			string sTeam = Text(kBlock, "Team") ?? String.Empty;
			int iTeam;
			if (!m_kTeams.TryGetValue(sTeam, out iTeam))
				iTeam = m_pkMap->m_uiNumTeams;
			if (iCiv < 0 || uiPlayer + 1 >= (bCityState ? CvWorldBuilderMap.MaxCityStates : CvWorldBuilderMap.MaxPlayers) || iTeam + 1 >= CvWorldBuilderMap.MaxTeams)
			{
				m_aiOwners.Add(-1);
				return;
			}

			m_kTeams[sTeam] = iTeam;
			m_pkMap->m_uiNumTeams = (byte)Math.Max(m_pkMap->m_uiNumTeams, iTeam + 1);
			if (bCityState)
				++m_pkMap->m_uiNumCityStates;
			else
				++m_pkMap->m_uiNumPlayers;

			CvWorldBuilderMap.Player* pkPlayer = m_pkMap->GetPlayer(uiPlayer, bCityState);
			new PlayerCreationInfo
			{
				LeaderName = Text(kBlock, "LeaderName"),
				CivName = Text(kBlock, "CivDesc"),
				CivType = akCivs[iCiv].Type,
				TeamColor = akCivs[iCiv].TeamColor,
				Gold = (uint)Number(kBlock, "StartingGold", 0),
				StartLocation = new MapLocation((uint)Number(kBlock, "StartingX", -1), (uint)Number(kBlock, "StartingY", -1)),
				Playable = Number(kBlock, "PlayableCiv", 1) != 0
			}.ToUnmanaged(pkPlayer);
			pkPlayer->m_ucTeam = (byte)iTeam;
			m_aiOwners.Add((int)CvWorldBuilderMap.PlayerIndex(uiPlayer, bCityState));
		}

		CvWorldBuilderMap.PlotMapData* PlotOf(Dictionary<string, string> kPlot, out uint x, out uint y)
		{
			x = (uint)Number(kPlot, "x");
			y = (uint)Number(kPlot, "y");
			if (x >= (uint)m_pkMap->m_iGridW || y >= (uint)m_pkMap->m_iGridH)
				throw new FormatException(String.Format("plot ({0}, {1}) is off the map", x, y));
			return m_pkMap->GetPlot(x, y);
		}

		/// <summary>
		/// The map's owner for the file's player under sKey; -1 when that player was not imported.
		/// </summary>
		int Owner(Dictionary<string, string> kBlock, string sKey)
		{
			int iPlayer = Number(kBlock, sKey, -1);
			return iPlayer >= 0 && iPlayer < m_aiOwners.Count ? m_aiOwners[iPlayer] : -1;
		}

		/// <summary>
		/// The index (a type's ID) of the mod's type that the block names under sKey; -1 when it
		/// names none the mod has.
		/// </summary>
		static int TypeIndex<T>(T[] akTypes, Func<T, string> fnName, Dictionary<string, string> kBlock, string sKey)
		{
			string sName = Text(kBlock, sKey);
			return sName == null || akTypes == null ? -1 : Array.FindIndex(akTypes, k => fnName(k) == sName);
		}

		static string Text(Dictionary<string, string> kBlock, string sKey)
		{
			string sText;
			kBlock.TryGetValue(sKey, out sText);
			return sText;
		}

		/// <summary>
		/// The number under sKey, or iDefault when there is none; with no default it must be there.
		/// </summary>
		static int Number(Dictionary<string, string> kBlock, string sKey, int iDefault = int.MinValue)
		{
			string sValue = kBlock == null ? null : Text(kBlock, sKey);
			int iValue;
			if (sValue == null && iDefault != int.MinValue)
				return iDefault;
			if (!int.TryParse(sValue, out iValue))
				throw new FormatException(String.Format("{0} is not a number: '{1}'", sKey, sValue));
			return iValue;
		}
	}
}
