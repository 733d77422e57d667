namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Replaces every resource on the map with a stored list.
    /// </summary>
    public sealed class ReplaceResources : Command
    {
        private Map m_pmMap;
        private ClearResources m_pmClearCommand;
        private CLIVector<ResourceInfo> m_pmResources;

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            // Zero out resource map first.
            m_pmClearCommand = new ClearResources();
            m_pmClearCommand.Do(pmMap);

            // Add new resources.
            CLIVector<ResourceInfo> pmResources = m_pmResources;
            // A null list just leaves the map cleared.
            if (pmResources != null)
            {
                for (int i = 0; i < m_pmResources.Count; i++)
                {
                    ResourceInfo kInfo = m_pmResources[i];
                    // Entries outside the current map size are skipped silently instead of writing
                    // past the plot array.
                    if (kInfo.Location.X < (uint)pkMap->m_iWidth && kInfo.Location.Y < (uint)pkMap->m_iHeight)
                    {
                        uint x = kInfo.Location.X;
                        uint y = kInfo.Location.Y;
                        CvWorldBuilderMap.PlotMapData* pkPlotInfo = pkMap->GetPlot(x, y);
                        // Values are stored in single bytes, so anything over 255 is truncated.
                        pkPlotInfo->m_ucResource = (byte)kInfo.Resource;
                        pkPlotInfo->m_ucResourceAmount = (byte)kInfo.ResourceAmount;
                    }
                }
            }
        }

        protected override string GenerateDescription()
        {
            return "Scatter Resources";
        }

        private struct ResourceInfo
        {
            public MapLocation Location;
            public uint Resource;
            public uint ResourceAmount;
        }
    }
}
