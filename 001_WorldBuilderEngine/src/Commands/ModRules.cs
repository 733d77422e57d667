namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// The placement rules as the mod's records keep them, read for the plot commands: which
    /// terrains are water, which is the coast, and a feature's, natural wonder's, resource's or
    /// improvement's allowances, handed back in the creation info that stored them.
    /// </summary>
    internal static unsafe class ModRules
    {
        public static uint TerrainCount(Mod pmMod)
        {
            return 0;
        }

        public static bool IsWaterTerrain(Mod pmMod, uint uiTerrain)
        {
            return false;
        }

        public static bool GetCoast(Mod pmMod, out uint uiCoast)
        {
            uiCoast = 0;
            return false;
        }

        public static bool GetFeature(Mod pmMod, uint uiType, bool bNaturalWonder, out FeatureCreationInfo kInfo)
        {
            kInfo = new FeatureCreationInfo();
            return false;
        }

        public static bool GetResource(Mod pmMod, uint uiType, out ResourceCreationInfo kInfo)
        {
            kInfo = new ResourceCreationInfo();
            return false;
        }

        public static bool GetImprovement(Mod pmMod, uint uiType, out ImprovementCreationInfo kInfo)
        {
            kInfo = new ImprovementCreationInfo();
            return false;
        }
    }
}
