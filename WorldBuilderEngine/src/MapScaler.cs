using System;

namespace WorldBuilderEngine
{
    public partial class MapScaler
    {
        public MapScaler()
        {
            m_uiDestinationWidth = 0;
            m_uiDestinationHeight = 0;
            m_pmSourceMap = null;
            m_pmDestinationMap = null;

            // Mountains and features are scaled by default, rivers are not.
            m_kOptions.Mountains = true;
            m_kOptions.Features = true;
            m_kOptions.Rivers = false;

        }//	MapScaler()

        /// <summary>
        /// Every setter here reruns DoScaling at once, so setting width then height scales twice.
        /// </summary>
        public Map SourceMap
        {
            set
            {
                m_pmSourceMap = value;

                DoScaling();

            }//set()

            get
            {
                return m_pmSourceMap;
            }//get()
        }//	SourceMap

        public Map DestinationMap
        {
            set
            {
                m_pmDestinationMap = value;

                DoScaling();

            }//set()

            get
            {
                return m_pmDestinationMap;
            }//get()
        }//	DestinationMap

        public struct ScalingOptions
        {
            public bool Mountains;
            public bool Features;
            public bool Rivers;
        }//	ScalingOptions

        public ScalingOptions Options
        {
            set
            {
                // Scaling runs before OptionsChanged fires, so handlers see the new result.
                m_kOptions = value;

                DoScaling();

                if (OptionsChanged != null)
                {
                    OptionsChanged(this, EventArgs.Empty);
                }//if()
            }//	set()

            get
            {
                return m_kOptions;
            }//	get()
        }//	Options

        public uint DestinationWidth
        {
            get
            {
                return m_uiDestinationWidth;
            }//	get()

            set
            {
                // Zero is the initial value; assigning size alone does not raise OptionsChanged.
                m_uiDestinationWidth = value;

                DoScaling();

            }//	set()
        }//	DestinationWidth

        public uint DestinationHeight
        {
            get
            {
                return m_uiDestinationHeight;
            }//	get()

            set
            {
                m_uiDestinationHeight = value;

                DoScaling();

            }//	set()
        }//	DestinationHeight

        public System.EventHandler OptionsChanged;

        /// <summary>
        /// Once both maps are set, makes the destination the source's settings and players on
        /// DestinationWidth x DestinationHeight plots (MapResizer cuts it to none, dropping units,
        /// cities and start positions), each plot taken from the source plot at the same relative
        /// place. Heights, features (and natural wonders) and rivers come over only when the
        /// options say so; otherwise plots are flat, without features and without rivers. A
        /// destination of more plots than a map holds is refused, and the destination map stays as
        /// it was.
        /// </summary>
        private unsafe void DoScaling()
        {
            if (m_pmSourceMap == null || m_pmDestinationMap == null || !CvWorldBuilderMap.HoldsGrid(m_uiDestinationWidth, m_uiDestinationHeight))
            {
                return;
            }//if()

            RenderableMap* pkSource = m_pmSourceMap.GetUnmanaged();
            RenderableMap* pkDest = m_pmDestinationMap.GetUnmanaged();
            uint uiSourceWidth = (uint)pkSource->m_iGridW;
            uint uiSourceHeight = (uint)pkSource->m_iGridH;

            MapResizer.ResizeOptions kCut = new MapResizer.ResizeOptions();
            kCut.RightExpansion = -(int)uiSourceWidth;
            kCut.BottomExpansion = -(int)uiSourceHeight;
            MapResizer pmResizer = new MapResizer();
            pmResizer.Options = kCut;
            pmResizer.SourceMap = m_pmSourceMap;
            pmResizer.DestinationMap = m_pmDestinationMap;

            pkDest->m_iGridW = (int)m_uiDestinationWidth;
            pkDest->m_iGridH = (int)m_uiDestinationHeight;
            // Rebuilt for the new plot count: one default instance a plot.
            m_pmDestinationMap.PlotModDataFormat = null;
            m_pmDestinationMap.PlotModDataFormat = m_pmSourceMap.PlotModDataFormat;

            for (uint uiY = 0; uiY < m_uiDestinationHeight; ++uiY)
            {
                for (uint uiX = 0; uiX < m_uiDestinationWidth; ++uiX)
                {
                    // Nearest plot: x 3 of a width of 8 scaled from a width of 4 reads x 1.
                    uint uiFromX = uiX * uiSourceWidth / m_uiDestinationWidth;
                    uint uiFromY = uiY * uiSourceHeight / m_uiDestinationHeight;
                    CvWorldBuilderMap.PlotMapData* pkFrom = pkSource->GetPlot(uiFromX, uiFromY);
                    CvWorldBuilderMap.PlotMapData* pkTo = pkDest->GetPlot(uiX, uiY);
                    pkDest->ClearPlot(uiX, uiY);

                    pkTo->m_ucTerrain = pkFrom->m_ucTerrain;
                    pkTo->m_ucContinent = pkFrom->m_ucContinent;
                    pkTo->m_ucResource = pkFrom->m_ucResource;
                    pkTo->m_ucResourceAmount = pkFrom->m_ucResourceAmount;
                    pkTo->m_eHeight = m_kOptions.Mountains ? pkFrom->m_eHeight : CvWorldBuilderMap.PlotMapData.PlotHeight.Flat;
                    pkTo->m_ucFeature = m_kOptions.Features ? pkFrom->m_ucFeature : Commands.PlotRules.NoType;
                    pkTo->m_ucNaturalWonder = m_kOptions.Features ? pkFrom->m_ucNaturalWonder : Commands.PlotRules.NoType;

                    // A plot repeated by scaling up keeps a river edge only on the copy at that
                    // edge: the east edge on the last column, the southern ones on the first row.
                    CvWorldBuilderMap.PlotMapData.PlotFlags eRivers = CvWorldBuilderMap.PlotMapData.PlotFlags.None;
                    if (m_kOptions.Rivers && (uiX + 1) * uiSourceWidth / m_uiDestinationWidth != uiFromX)
                    {
                        eRivers |= CvWorldBuilderMap.PlotMapData.PlotFlags.RiverEast;
                    }//if()
                    if (m_kOptions.Rivers && (uiY == 0 || (uiY - 1) * uiSourceHeight / m_uiDestinationHeight != uiFromY))
                    {
                        eRivers |= CvWorldBuilderMap.PlotMapData.PlotFlags.RiverSouthEast | CvWorldBuilderMap.PlotMapData.PlotFlags.RiverSouthWest;
                    }//if()
                    pkTo->m_eFlags = pkFrom->m_eFlags & eRivers;
                }//for()
            }//for()
        }//	DoScaling()

        private uint m_uiDestinationWidth;
        private uint m_uiDestinationHeight;
        private Map m_pmSourceMap;
        private Map m_pmDestinationMap;
        private ScalingOptions m_kOptions;
    }//	class MapScaler
}//	namespace WorldBuilderEngine
