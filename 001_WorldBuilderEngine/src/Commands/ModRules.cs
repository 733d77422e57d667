namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// The placement rules as the mod's records keep them, read for the plot commands: which
    /// terrains are water, which is the coast, and a feature's, natural wonder's, resource's or
    /// improvement's allowances, handed back in the creation info that stored them (each
    /// allowance list 64 entries long, as the records keep 64 bits).
    /// </summary>
    internal static unsafe class ModRules
    {
        static ModData* Data(Mod pmMod)
        {
            return (pmMod != null) ? pmMod.GetUnmanaged() : null;
        }

        public static uint TerrainCount(Mod pmMod)
        {
            ModData* pkData = Data(pmMod);
            return (pkData != null) ? Module1.GetTerrainCount(&pkData->m_kTerrainData) : 0;
        }

        /// <summary>
        /// A terrain the mod does not have is land.
        /// </summary>
        public static bool IsWaterTerrain(Mod pmMod, uint uiTerrain)
        {
            ModData* pkData = Data(pmMod);
            if (pkData == null || uiTerrain >= Module1.GetTerrainCount(&pkData->m_kTerrainData))
                return false;
            return Module1.GetTerrainType(&pkData->m_kTerrainData, uiTerrain)->m_bWater;
        }

        /// <summary>
        /// The mod's coast terrain; false when it names none of its water terrains.
        /// </summary>
        public static bool GetCoast(Mod pmMod, out uint uiCoast)
        {
            ModData* pkData = Data(pmMod);
            uiCoast = (pkData != null) ? (uint)pkData->m_iIndexCoast : 0;
            return pkData != null && IsWaterTerrain(pmMod, uiCoast);
        }

        public static bool GetFeature(Mod pmMod, uint uiType, bool bNaturalWonder, out FeatureCreationInfo kInfo)
        {
            kInfo = new FeatureCreationInfo();
            ModData* pkData = Data(pmMod);
            if (pkData == null)
                return false;

            if (bNaturalWonder)
            {
                if (uiType >= Module1.GetNaturalWonderCount(&pkData->m_kNaturalWonderData))
                    return false;
                NaturalWonderData.NaturalWonderType* pkType = Module1.GetNaturalWonderType(&pkData->m_kNaturalWonderData, uiType);
                kInfo.TerrainBooleans = ToBooleans(pkType->m_ulTerrains);
                kInfo.bNoCoast = pkType->m_bNoCoast;
                kInfo.bRequiresFlatLand = pkType->m_bRequiresFlatLand;
                kInfo.bNoAdjacent = pkType->m_bNoAdjacent;
                kInfo.bNoRiver = pkType->m_bNoRiver;
                kInfo.bRequiresRiver = pkType->m_bRequiresRiver;
            }
            else
            {
                if (uiType >= Module1.GetFeatureCount(&pkData->m_kFeatureData))
                    return false;
                FeatureData.FeatureType* pkType = Module1.GetFeatureAt(&pkData->m_kFeatureData, uiType);
                kInfo.TerrainBooleans = ToBooleans(pkType->m_ulTerrains);
                kInfo.bNoCoast = pkType->m_bNoCoast;
                kInfo.bRequiresFlatLand = pkType->m_bRequiresFlatLand;
                kInfo.bNoAdjacent = pkType->m_bNoAdjacent;
                kInfo.bNoRiver = pkType->m_bNoRiver;
                kInfo.bRequiresRiver = pkType->m_bRequiresRiver;
            }
            return true;
        }

        public static bool GetResource(Mod pmMod, uint uiType, out ResourceCreationInfo kInfo)
        {
            kInfo = new ResourceCreationInfo();
            ModData* pkData = Data(pmMod);
            if (pkData == null || uiType >= Module1.GetResourceCount(&pkData->m_kResourceData))
                return false;

            ResourceData.ResourceType* pkType = Module1.GetResourceTypeById(&pkData->m_kResourceData, uiType);
            kInfo.ResourceClass = pkType->m_iResourceClass;
            kInfo.TerrainBooleans = ToBooleans(pkType->m_ulTerrains);
            kInfo.FeatureBooleans = ToBooleans(pkType->m_ulFeatures);
            kInfo.FeatureTerrainBooleans = ToBooleans(pkType->m_ulFeatureTerrains);
            return true;
        }

        public static bool GetImprovement(Mod pmMod, uint uiType, out ImprovementCreationInfo kInfo)
        {
            kInfo = new ImprovementCreationInfo();
            ModData* pkData = Data(pmMod);
            if (pkData == null || uiType >= Module1.GetImprovementTableCount(&pkData->m_kImprovementData))
                return false;

            ImprovementData.ImprovementType* pkType = Module1.GetImprovementTypeById(&pkData->m_kImprovementData, uiType);
            kInfo.WaterImprovement = pkType->m_bWater;
            kInfo.ResourceBooleans = ToBooleans(pkType->m_ulResources);
            kInfo.TerrainBooleans = ToBooleans(pkType->m_ulTerrains);
            return true;
        }

        static bool[] ToBooleans(ulong ulBits)
        {
            bool[] abValues = new bool[64];
            for (int i = 0; i < 64; ++i)
            {
                abValues[i] = ((ulBits >> i) & 1UL) != 0;
            }
            return abValues;
        }
    }
}
