namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// The mod's records that the placement rules read: a terrain, feature, natural wonder,
    /// resource or improvement (null when the mod has no such type), and which terrain is the
    /// coast.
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

        public static TerrainData.TerrainType* GetTerrain(Mod pmMod, uint uiTerrain)
        {
            return (uiTerrain < TerrainCount(pmMod)) ? Module1.GetTerrainType(&Data(pmMod)->m_kTerrainData, uiTerrain) : null;
        }

        /// <summary>
        /// The mod's coast terrain; false when it names none of its water terrains.
        /// </summary>
        public static bool GetCoast(Mod pmMod, out uint uiCoast)
        {
            ModData* pkData = Data(pmMod);
            uiCoast = (pkData != null) ? (uint)pkData->m_iIndexCoast : 0;
            return PlotRules.IsWater(pmMod, uiCoast);
        }

        /// <summary>
        /// A natural wonder's record is laid out as a feature's, so both are read as one.
        /// </summary>
        public static FeatureData.FeatureType* GetFeature(Mod pmMod, uint uiType, bool bNaturalWonder)
        {
            ModData* pkData = Data(pmMod);
            if (pkData == null)
                return null;
            if (bNaturalWonder)
                return (uiType < Module1.GetNaturalWonderCount(&pkData->m_kNaturalWonderData)) ? (FeatureData.FeatureType*)Module1.GetNaturalWonderType(&pkData->m_kNaturalWonderData, uiType) : null;
            return (uiType < Module1.GetFeatureCount(&pkData->m_kFeatureData)) ? Module1.GetFeatureAt(&pkData->m_kFeatureData, uiType) : null;
        }

        public static ResourceData.ResourceType* GetResource(Mod pmMod, uint uiType)
        {
            ModData* pkData = Data(pmMod);
            if (pkData == null || uiType >= Module1.GetResourceCount(&pkData->m_kResourceData))
                return null;
            return Module1.GetResourceTypeById(&pkData->m_kResourceData, uiType);
        }

        public static ImprovementData.ImprovementType* GetImprovement(Mod pmMod, uint uiType)
        {
            ModData* pkData = Data(pmMod);
            if (pkData == null || uiType >= Module1.GetImprovementTableCount(&pkData->m_kImprovementData))
                return null;
            return Module1.GetImprovementTypeById(&pkData->m_kImprovementData, uiType);
        }
    }
}
