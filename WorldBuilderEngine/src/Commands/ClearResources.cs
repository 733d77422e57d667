/*
 * Removes every resource from the map as one undoable command. Do walks all plots row by row and
 * records the location and old values of each plot with a resource or a nonzero amount, then
 * blanks it. Undo writes the recorded values back, newest first. The record is rebuilt on each Do,
 * so a redo rescans the map as it is at that time.
 */
namespace WorldBuilderEngine.Commands
{
    public sealed class ClearResources : Command
    {
        private Map m_pmMap;
        private CLIVector<ModifiedPlot> m_pmPlots;

        public ClearResources()
        {
        }

        /// <summary>
        /// Every plot with a resource or an amount is kept, then left with none.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            m_pmPlots = new CLIVector<ModifiedPlot>(64);

            uint uiWidth = (uint)pkMap->m_iGridW;
            uint uiHeight = (uint)pkMap->m_iGridH;
            for (uint y = 0; y < uiHeight; ++y)
            {
                for (uint x = 0; x < uiWidth; ++x)
                {
                    CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
                    // A plot with no resource but a leftover amount is recorded and cleared too,
                    // so Undo brings the amount back as well.
                    if (pkPlot->m_ucResource != PlotRules.NoType || pkPlot->m_ucResourceAmount != 0)
                    {
                        ModifiedPlot kPlot = new ModifiedPlot();
                        kPlot.Location = new MapLocation(x, y);
                        kPlot.OldResource = pkPlot->m_ucResource;
                        kPlot.OldResourceAmount = pkPlot->m_ucResourceAmount;
                        m_pmPlots.PushBack(kPlot);

                        pkPlot->m_ucResource = PlotRules.NoType;
                        pkPlot->m_ucResourceAmount = 0;
                    }
                }
            }
        }

        internal sealed override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            // Each plot appears at most once in the list, so the order only mirrors Do; with 3
            // recorded plots, entries 2, 1 and 0 are written in turn.
            for (int i = m_pmPlots.Count - 1; i >= 0; --i)
            {
                ModifiedPlot kPlot = m_pmPlots[i];
                CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(kPlot.Location.X, kPlot.Location.Y);
                pkPlot->m_ucResource = (byte)kPlot.OldResource;
                pkPlot->m_ucResourceAmount = (byte)kPlot.OldResourceAmount;
            }
        }

        protected override string GenerateDescription()
        {
            return "Clear Resources";
        }

        private struct ModifiedPlot
        {
            public MapLocation Location;
            public uint OldResource;
            public uint OldResourceAmount;
        }
    }
}
