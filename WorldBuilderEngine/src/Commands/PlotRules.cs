using System;
using PlotFlags = CvWorldBuilderMap.PlotMapData.PlotFlags;
using PlotHeight = CvWorldBuilderMap.PlotMapData.PlotHeight;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// What the plot commands share: hex neighbours, rivers on edges, and the placement rules
    /// that the mod's records give (which terrains are water, where a feature, natural wonder,
    /// resource or improvement may go).
    /// </summary>
    /// <remarks>
    /// Plots are rows of hexes, odd rows half a plot to the right (as HexBrush lays them out),
    /// y growing northward: the neighbours of (x, y) in the rows y - 1 and y + 1 are x - 1 and x
    /// on an even row, x and x + 1 on an odd one. Columns wrap when the map wraps; rows never do.
    /// A byte of 255 in a plot's resource, feature, natural wonder or improvement means none.
    /// </remarks>
    internal static unsafe class PlotRules
    {
        public const byte NoType = 0xFF;

        // Directions, clockwise from east.
        public const int East = 0;
        public const int SouthEast = 1;
        public const int SouthWest = 2;
        public const int West = 3;
        public const int NorthWest = 4;
        public const int NorthEast = 5;
        public const int NumDirections = 6;

        /// <summary>
        /// The plot in a direction; false when it is off the map.
        /// </summary>
        public static bool GetNeighbor(RenderableMap* pkMap, uint x, uint y, int iDirection, out uint uiX, out uint uiY)
        {
            int iWidth = pkMap->m_iGridW;
            int iHeight = pkMap->m_iGridH;
            int iX = (int)x;
            int iY = (int)y;
            int iOdd = iY & 1;

            switch (iDirection)
            {
                case East: ++iX; break;
                case West: --iX; break;
                case SouthEast: iX += iOdd; --iY; break;
                case SouthWest: iX += iOdd - 1; --iY; break;
                case NorthEast: iX += iOdd; ++iY; break;
                case NorthWest: iX += iOdd - 1; ++iY; break;
            }

            uiX = 0;
            uiY = 0;
            if (iY < 0 || iY >= iHeight || iWidth <= 0)
                return false;

            if (iX < 0 || iX >= iWidth)
            {
                if ((pkMap->m_uiFlags & (uint)CvWorldBuilderMap.MapFlags.WorldWrap) == 0)
                    return false;
                iX = (iX + iWidth) % iWidth;
            }

            uiX = (uint)iX;
            uiY = (uint)iY;
            return true;
        }

        public static bool IsOnMap(RenderableMap* pkMap, MapLocation kPlot)
        {
            return kPlot.X < (uint)pkMap->m_iGridW && kPlot.Y < (uint)pkMap->m_iGridH;
        }

        public static PlotData Snapshot(RenderableMap* pkMap, uint x, uint y)
        {
            PlotData kData = new PlotData();
            kData.FromUnmanaged(pkMap->GetPlot(x, y));
            return kData;
        }

        // ---- Rivers -----------------------------------------------------------------------------

        /// <summary>
        /// The three river bits a plot keeps, each with the direction of the edge it lies on.
        /// </summary>
        public static readonly PlotFlags[] RiverFlags = { PlotFlags.RiverEast, PlotFlags.RiverSouthEast, PlotFlags.RiverSouthWest };
        static readonly int[] RiverDirections = { East, SouthEast, SouthWest };

        /// <summary>
        /// A river on any of the plot's six edges: its own three, and the edges its west,
        /// north-west and north-east neighbours keep toward it.
        /// </summary>
        static bool HasRiver(RenderableMap* pkMap, uint x, uint y)
        {
            if ((pkMap->GetPlot(x, y)->m_eFlags & PlotFlags.Rivers) != 0)
                return true;

            uint uiX, uiY;
            if (GetNeighbor(pkMap, x, y, West, out uiX, out uiY) && (pkMap->GetPlot(uiX, uiY)->m_eFlags & PlotFlags.RiverEast) != 0)
                return true;
            if (GetNeighbor(pkMap, x, y, NorthWest, out uiX, out uiY) && (pkMap->GetPlot(uiX, uiY)->m_eFlags & PlotFlags.RiverSouthEast) != 0)
                return true;
            if (GetNeighbor(pkMap, x, y, NorthEast, out uiX, out uiY) && (pkMap->GetPlot(uiX, uiY)->m_eFlags & PlotFlags.RiverSouthWest) != 0)
                return true;
            return false;
        }

        /// <summary>
        /// A river may lie on an edge between two land plots; an edge at the map's border or
        /// beside water takes none.
        /// </summary>
        public static bool CanHaveRiver(Mod pmMod, RenderableMap* pkMap, uint x, uint y, PlotFlags eRiverFlag)
        {
            int iIndex = Array.IndexOf(RiverFlags, eRiverFlag);
            if (iIndex < 0)
                return false;
            if (IsWater(pmMod, pkMap->GetPlot(x, y)->m_ucTerrain))
                return false;

            uint uiX, uiY;
            if (!GetNeighbor(pkMap, x, y, RiverDirections[iIndex], out uiX, out uiY))
                return false;
            return !IsWater(pmMod, pkMap->GetPlot(uiX, uiY)->m_ucTerrain);
        }

        // ---- Terrain ----------------------------------------------------------------------------

        /// <summary>
        /// A terrain the mod does not have is land.
        /// </summary>
        public static bool IsWater(Mod pmMod, uint uiTerrain)
        {
            TerrainData.TerrainType* pkType = ModRules.GetTerrain(pmMod, uiTerrain);
            return pkType != null && pkType->m_bWater;
        }

        public static bool IsWaterPlot(Mod pmMod, RenderableMap* pkMap, uint x, uint y)
        {
            return IsWater(pmMod, pkMap->GetPlot(x, y)->m_ucTerrain);
        }

        public static bool HasNeighbor(Mod pmMod, RenderableMap* pkMap, uint x, uint y, bool bWater)
        {
            for (int iDirection = 0; iDirection < NumDirections; ++iDirection)
            {
                uint uiX, uiY;
                if (GetNeighbor(pkMap, x, y, iDirection, out uiX, out uiY) && IsWaterPlot(pmMod, pkMap, uiX, uiY) == bWater)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The continent type other than 0 (none) that most land neighbours have, the lowest on
        /// a tie; 0 when no land neighbour is on a continent.
        /// </summary>
        static byte NeighborContinentType(Mod pmMod, RenderableMap* pkMap, uint x, uint y)
        {
            uint[] auiWeights = new uint[256];
            for (int iDirection = 0; iDirection < NumDirections; ++iDirection)
            {
                uint uiX, uiY;
                if (GetNeighbor(pkMap, x, y, iDirection, out uiX, out uiY) && !IsWaterPlot(pmMod, pkMap, uiX, uiY))
                    ++auiWeights[pkMap->GetPlot(uiX, uiY)->m_ucContinent];
            }
            auiWeights[0] = 0;
            return HeaviestType(auiWeights);
        }

        public static byte HeaviestType(uint[] auiWeights)
        {
            int iBest = 0;
            for (int i = 1; i < auiWeights.Length && i < 256; ++i)
            {
                if (auiWeights[i] > auiWeights[iBest])
                    iBest = i;
            }
            return (byte)iBest;
        }

        /// <summary>
        /// The first terrain the allowances take, water or land as asked when there is one such;
        /// -1 when none is allowed.
        /// </summary>
        static int FirstAllowedTerrain(Mod pmMod, ulong ulTerrains, bool bPreferWater)
        {
            int iOther = -1;
            for (int i = 0; i < 64; ++i)
            {
                if (!Allows(ulTerrains, (uint)i))
                    continue;
                if (IsWater(pmMod, (uint)i) == bPreferWater)
                    return i;
                if (iOther < 0)
                    iOther = i;
            }
            return iOther;
        }

        /// <summary>
        /// Bit i of a record's 64-bit allowance allows type i.
        /// </summary>
        static bool Allows(ulong ulAllowed, uint uiIndex)
        {
            return uiIndex < 64 && ((ulAllowed >> (int)uiIndex) & 1UL) != 0;
        }

        // ---- Features and natural wonders -------------------------------------------------------

        /// <summary>
        /// Whether the feature (or natural wonder) may stand on the plot as it is: on a terrain it
        /// allows, flat if it needs flat land, away from water if it takes no coast, with no like
        /// feature beside it if it allows none adjacent, and with or without a river as it asks.
        /// </summary>
        public static bool CanPlaceFeature(Mod pmMod, RenderableMap* pkMap, uint x, uint y, uint uiType, bool bNaturalWonder)
        {
            FeatureData.FeatureType* pkType = ModRules.GetFeature(pmMod, uiType, bNaturalWonder);
            if (pkType == null)
                return false;

            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
            if (!Allows(pkType->m_ulTerrains, pkPlot->m_ucTerrain))
                return false;
            if (pkType->m_bRequiresFlatLand && (pkPlot->m_eHeight != PlotHeight.Flat || IsWater(pmMod, pkPlot->m_ucTerrain)))
                return false;
            if (pkType->m_bNoCoast && HasNeighbor(pmMod, pkMap, x, y, true))
                return false;
            if (pkType->m_bNoAdjacent && HasAdjacentFeature(pkMap, x, y, uiType, bNaturalWonder))
                return false;
            bool bRiver = HasRiver(pkMap, x, y);
            return !(pkType->m_bNoRiver && bRiver) && !(pkType->m_bRequiresRiver && !bRiver);
        }

        static bool HasAdjacentFeature(RenderableMap* pkMap, uint x, uint y, uint uiType, bool bNaturalWonder)
        {
            for (int iDirection = 0; iDirection < NumDirections; ++iDirection)
            {
                uint uiX, uiY;
                if (GetNeighbor(pkMap, x, y, iDirection, out uiX, out uiY))
                {
                    CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(uiX, uiY);
                    if ((bNaturalWonder ? pkPlot->m_ucNaturalWonder : pkPlot->m_ucFeature) == uiType)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Makes the plot itself take the feature, as forcing compatibility asks: a terrain the
        /// feature allows (water or land as the plot was, where the feature allows one), flat
        /// land when it needs it, and no river on its edges when it takes none (the rivers
        /// removed through kRivers, so that they are undone with it). False when the plot
        /// cannot be made to fit: the feature wants a river, no coast or no like neighbour, or
        /// allows no terrain.
        /// </summary>
        public static bool ApplyFeature(Mod pmMod, RenderableMap* pkMap, uint x, uint y, uint uiType, bool bNaturalWonder, ref ValidateRivers kRivers)
        {
            FeatureData.FeatureType* pkType = ModRules.GetFeature(pmMod, uiType, bNaturalWonder);
            if (pkType == null)
                return false;

            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
            if (!Allows(pkType->m_ulTerrains, pkPlot->m_ucTerrain))
            {
                int iTerrain = FirstAllowedTerrain(pmMod, pkType->m_ulTerrains, IsWater(pmMod, pkPlot->m_ucTerrain));
                if (iTerrain < 0)
                    return false;
                SetTerrain(pmMod, pkMap, x, y, (byte)iTerrain);
            }
            if (pkType->m_bRequiresFlatLand)
                pkPlot->m_eHeight = PlotHeight.Flat;
            if (pkType->m_bNoRiver)
                kRivers.RemoveAround(pkMap, x, y);

            return CanPlaceFeature(pmMod, pkMap, x, y, uiType, bNaturalWonder);
        }

        /// <summary>
        /// Changes a plot's terrain, and what goes with it: a water plot is flat and on no
        /// continent; a plot that turns from water to land joins the continent most of its land
        /// neighbours are on.
        /// </summary>
        public static void SetTerrain(Mod pmMod, RenderableMap* pkMap, uint x, uint y, byte byTerrain)
        {
            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
            bool bWasWater = IsWater(pmMod, pkPlot->m_ucTerrain);
            pkPlot->m_ucTerrain = byTerrain;

            if (IsWater(pmMod, byTerrain))
            {
                pkPlot->m_eHeight = PlotHeight.Flat;
                pkPlot->m_ucContinent = 0;
            }
            else if (bWasWater)
            {
                pkPlot->m_ucContinent = NeighborContinentType(pmMod, pkMap, x, y);
            }
        }

        /// <summary>
        /// Takes away what the plot's new terrain or height no longer allows: a feature, natural
        /// wonder or resource whose rules it breaks. Only the plot's map data changes; the
        /// improvement, in the scenario data, is RemoveImprovementMisfit's.
        /// </summary>
        public static void RemoveMisfits(Mod pmMod, RenderableMap* pkMap, uint x, uint y)
        {
            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
            if (pkPlot->m_ucFeature != NoType && !CanPlaceFeature(pmMod, pkMap, x, y, pkPlot->m_ucFeature, false))
                pkPlot->m_ucFeature = NoType;
            if (pkPlot->m_ucNaturalWonder != NoType && !CanPlaceFeature(pmMod, pkMap, x, y, pkPlot->m_ucNaturalWonder, true))
                pkPlot->m_ucNaturalWonder = NoType;
            if (pkPlot->m_ucResource != NoType && !CanPlaceResource(pmMod, pkMap, x, y, pkPlot->m_ucResource))
            {
                pkPlot->m_ucResource = NoType;
                pkPlot->m_ucResourceAmount = 0;
            }
        }

        public static void RemoveImprovementMisfit(Mod pmMod, RenderableMap* pkMap, uint x, uint y)
        {
            CvWorldBuilderMap.PlotScenarioData* pkScenario = pkMap->GetPlotScenarioData(x, y);
            if (pkScenario->m_ucImprovement != NoType && !CanPlaceImprovement(pmMod, pkMap, x, y, pkScenario->m_ucImprovement))
                pkScenario->m_ucImprovement = NoType;
        }

        /// <summary>
        /// Keeps the plot as it was, then gives it the height (2 or more is mountains) and takes
        /// away a feature that needs flat land. Water is always flat: false, and nothing changed,
        /// when a water plot is asked for another height.
        /// </summary>
        public static bool SetHeight(Mod pmMod, RenderableMap* pkMap, uint x, uint y, uint uiHeight, out PlotData kOldData)
        {
            kOldData = Snapshot(pkMap, x, y);
            PlotHeight eHeight = (uiHeight >= 2) ? PlotHeight.Mountains : (PlotHeight)uiHeight;
            if (eHeight != PlotHeight.Flat && IsWaterPlot(pmMod, pkMap, x, y))
                return false;

            pkMap->GetPlot(x, y)->m_eHeight = eHeight;
            RemoveMisfits(pmMod, pkMap, x, y);
            return true;
        }

        // ---- Resources --------------------------------------------------------------------------

        /// <summary>
        /// A resource goes on a terrain it allows; under a feature, the feature and the terrain
        /// beneath must both be among those it allows with a feature. Never on a natural wonder.
        /// </summary>
        public static bool CanPlaceResource(Mod pmMod, RenderableMap* pkMap, uint x, uint y, uint uiType)
        {
            ResourceData.ResourceType* pkType = ModRules.GetResource(pmMod, uiType);
            if (pkType == null)
                return false;

            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
            if (pkPlot->m_ucNaturalWonder != NoType)
                return false;
            if (pkPlot->m_ucFeature != NoType)
                return Allows(pkType->m_ulFeatures, pkPlot->m_ucFeature) && Allows(pkType->m_ulFeatureTerrains, pkPlot->m_ucTerrain);
            return Allows(pkType->m_ulTerrains, pkPlot->m_ucTerrain);
        }

        /// <summary>
        /// Makes the plot take the resource, as forcing compatibility asks: no natural wonder,
        /// the feature kept if it may stay and the resource allows the terrain beneath, otherwise
        /// cleared; then a terrain the resource allows. False when nothing fits.
        /// </summary>
        public static bool ApplyResource(Mod pmMod, RenderableMap* pkMap, uint x, uint y, uint uiType)
        {
            ResourceData.ResourceType* pkType = ModRules.GetResource(pmMod, uiType);
            if (pkType == null)
                return false;

            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
            pkPlot->m_ucNaturalWonder = NoType;
            if (pkPlot->m_ucFeature != NoType && !CanPlaceResource(pmMod, pkMap, x, y, uiType))
            {
                pkPlot->m_ucFeature = NoType;
            }
            if (pkPlot->m_ucFeature == NoType && !Allows(pkType->m_ulTerrains, pkPlot->m_ucTerrain))
            {
                int iTerrain = FirstAllowedTerrain(pmMod, pkType->m_ulTerrains, IsWater(pmMod, pkPlot->m_ucTerrain));
                if (iTerrain < 0)
                    return false;
                SetTerrain(pmMod, pkMap, x, y, (byte)iTerrain);
            }

            return CanPlaceResource(pmMod, pkMap, x, y, uiType);
        }

        // ---- Improvements -----------------------------------------------------------------------

        /// <summary>
        /// A water improvement goes on water, any other on land; then on a terrain it allows, or
        /// on a resource it allows.
        /// </summary>
        public static bool CanPlaceImprovement(Mod pmMod, RenderableMap* pkMap, uint x, uint y, uint uiType)
        {
            ImprovementData.ImprovementType* pkType = ModRules.GetImprovement(pmMod, uiType);
            if (pkType == null)
                return false;

            // A resource of 255 (none) is past the 64 bits, so it allows nothing.
            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
            return pkType->m_bWater == IsWater(pmMod, pkPlot->m_ucTerrain) &&
                (Allows(pkType->m_ulTerrains, pkPlot->m_ucTerrain) || Allows(pkType->m_ulResources, pkPlot->m_ucResource));
        }

        /// <summary>
        /// Makes the plot take the improvement, as forcing compatibility asks, without crossing
        /// the shore (the command has no coastline or river fixes to undo): a terrain the
        /// improvement allows on the same side. False when there is none.
        /// </summary>
        public static bool ApplyImprovement(Mod pmMod, RenderableMap* pkMap, uint x, uint y, uint uiType)
        {
            ImprovementData.ImprovementType* pkType = ModRules.GetImprovement(pmMod, uiType);
            if (pkType == null)
                return false;

            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
            bool bWater = IsWater(pmMod, pkPlot->m_ucTerrain);
            if (pkType->m_bWater != bWater)
                return false;
            if (!CanPlaceImprovement(pmMod, pkMap, x, y, uiType))
            {
                int iTerrain = FirstAllowedTerrain(pmMod, pkType->m_ulTerrains, bWater);
                if (iTerrain < 0 || IsWater(pmMod, (uint)iTerrain) != bWater)
                    return false;
                pkPlot->m_ucTerrain = (byte)iTerrain;
                RemoveMisfits(pmMod, pkMap, x, y);
            }
            return CanPlaceImprovement(pmMod, pkMap, x, y, uiType);
        }
    }
}
