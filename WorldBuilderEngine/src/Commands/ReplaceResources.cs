/*
 * Swaps the map's resources for a given list as one undoable command. The constructor copies the
 * plot, resource and amount arrays into entries. Do first clears every resource through a nested
 * ClearResources, then writes each entry whose plot lies on the map. Undo blanks those plots again
 * and then undoes the clear, which brings back the resources the map had before.
 */
using System;

namespace WorldBuilderEngine.Commands
{
    public sealed class ReplaceResources : Command
    {
        private Map m_pmMap;
        private ClearResources m_pmClearCommand;
        private CLIVector<ResourceInfo> m_pmResources;

        /// <summary>
        /// The new resources, one a plot: akPlots[i] gets auiResources[i] in the amount
        /// auiResourceAmounts[i] (0 when that array is null or shorter).
        /// </summary>
        public ReplaceResources(MapLocation[] akPlots, uint[] auiResources, uint[] auiResourceAmounts)
        {
            if (akPlots != null && auiResources != null)
            {
                // The shorter of the two arrays sets the count: 5 plots with 3 resources give 3
                // entries, and a null array gives none, leaving m_pmResources null.
                int iCount = Math.Min(akPlots.Length, auiResources.Length);
                m_pmResources = new CLIVector<ResourceInfo>((uint)iCount + 1);
                for (int i = 0; i < iCount; ++i)
                {
                    ResourceInfo kInfo = new ResourceInfo();
                    kInfo.Location = akPlots[i];
                    kInfo.Resource = auiResources[i];
                    // Amounts are optional per entry: with 3 resources but only 2 amounts, the
                    // third entry gets amount 0.
                    kInfo.ResourceAmount = (auiResourceAmounts != null && i < auiResourceAmounts.Length) ? auiResourceAmounts[i] : 0;
                    m_pmResources.PushBack(kInfo);
                }
            }
        }

        /// <summary>
        /// Every plot held none after the clear, so taking the new ones off again and then
        /// undoing the clear gives back the map as it was.
        /// </summary>
        internal sealed override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            CLIVector<ResourceInfo> pmResources = m_pmResources;
            if (pmResources != null)
            {
                for (int i = pmResources.Count - 1; i >= 0; --i)
                {
                    ResourceInfo kInfo = pmResources[i];
                    // Plots off the map were skipped by Do, so they are skipped here too.
                    if (kInfo.Location.X < (uint)pkMap->m_iGridW && kInfo.Location.Y < (uint)pkMap->m_iGridH)
                    {
                        CvWorldBuilderMap.PlotMapData* pkPlotInfo = pkMap->GetPlot(kInfo.Location.X, kInfo.Location.Y);
                        pkPlotInfo->m_ucResource = PlotRules.NoType;
                        pkPlotInfo->m_ucResourceAmount = 0;
                    }
                }
            }

            // Must follow the loop; in the other order, the loop would blank plots the clear had
            // just restored.
            m_pmClearCommand.Undo();
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            // Zero out resource map first.
            m_pmClearCommand = new ClearResources();
            m_pmClearCommand.Do(pmMap);

            // Add new resources.
            CLIVector<ResourceInfo> pmResources = m_pmResources;
            if (pmResources != null)
            {
                for (int i = 0; i < m_pmResources.Count; i++)
                {
                    ResourceInfo kInfo = m_pmResources[i];
                    if (kInfo.Location.X < (uint)pkMap->m_iGridW && kInfo.Location.Y < (uint)pkMap->m_iGridH)
                    {
                        uint x = kInfo.Location.X;
                        uint y = kInfo.Location.Y;
                        CvWorldBuilderMap.PlotMapData* pkPlotInfo = pkMap->GetPlot(x, y);
                        // Both values are cut to their low byte when stored, so 256 would be
                        // written as 0.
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
