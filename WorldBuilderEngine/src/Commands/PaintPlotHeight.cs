namespace WorldBuilderEngine.Commands
{
    //< Paint command to set height on plots.
    public sealed class PaintPlotHeight : PaintCommand
    {
        public PaintPlotHeight(uint uiPlotHeight)
        {
            m_uiPlotHeight = uiPlotHeight;
            m_pmPlotPaintInfos = new CLIVector<PlotPaintInfo>(1024);
            // Heights above 2 fall back to 0, so the value is always 0, 1 or 2; e.g. 5 paints flat
            // terrain.
            if (m_uiPlotHeight > 2)
            {
                m_uiPlotHeight = 0;
            }
        }
        /// <summary>
        /// Redo sets the height on every recorded plot again, in the order painted; the old data
        /// stays as captured on the first pass.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            // Stash the map object for the next operation.  We need it in AddPlot called by Paint after we've been redone.
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            for (int i = 0; i < m_pmPlotPaintInfos.Count; ++i)
            {
                PlotData kIgnored;
                MapLocation kPlot = m_pmPlotPaintInfos[i].Plot;
                PlotRules.SetHeight(pmMap.Mod, pkMap, kPlot.X, kPlot.Y, m_uiPlotHeight, out kIgnored);
            }
        }

        /// <summary>
        /// Backwards, so that a plot painted twice ends with the data it had before the stroke.
        /// </summary>
        internal sealed override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            for (int i = m_pmPlotPaintInfos.Count - 1; i >= 0; --i)
            {
                PlotPaintInfo kInfo = m_pmPlotPaintInfos[i];
                kInfo.OldData.ToUnmanaged(pkMap->GetPlot(kInfo.Plot.X, kInfo.Plot.Y));
            }

            base.Undo();
        }

        /// <summary>
        /// A plot off the map, already at the height, or of water (always flat) is left alone.
        /// </summary>
        protected sealed override unsafe void AddPlot(MapLocation kPlot)
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            if (!PlotRules.IsOnMap(pkMap, kPlot) || (uint)pkMap->GetPlot(kPlot.X, kPlot.Y)->m_eHeight == m_uiPlotHeight)
            {
                return;
            }

            PlotPaintInfo kInfo = new PlotPaintInfo();
            kInfo.Plot = kPlot;
            if (PlotRules.SetHeight(m_pmMap.Mod, pkMap, kPlot.X, kPlot.Y, m_uiPlotHeight, out kInfo.OldData))
            {
                m_pmPlotPaintInfos.PushBack(kInfo);
            }
        }

        protected sealed override string GenerateDescription()
        {
            switch (m_uiPlotHeight)
            {
                case 0:
                    return "Paint flat terrain";
                case 1:
                    return "Paint hills";
            }
            // Only 2 reaches here, since the constructor clamps larger values.
            return "Paint mountains";
        }

        // Change variables.
        struct PlotPaintInfo
        {
            public MapLocation Plot;
            public PlotData OldData;
        };

        uint m_uiPlotHeight;
        CLIVector<PlotPaintInfo> m_pmPlotPaintInfos;
    }
}
