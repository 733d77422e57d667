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
