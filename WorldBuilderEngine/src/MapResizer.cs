/*
 * Builds the destination map as a copy of the source, with columns and rows added or removed at
 * each of the four edges. Setting SourceMap, DestinationMap or Options each reruns DoResize, which
 * does nothing until both maps are set. Setting Options also raises OptionsChanged after the
 * resize. MapScaler uses this class with the right and bottom expansions set to minus the source's
 * size, which gives a destination with no plots that still keeps the source's other data.
 */
using System;
using WorldBuilderEngine;

namespace WorldBuilderEngine
{
    public partial class MapResizer
    {
        public MapResizer()
        {
            m_pmSourceMap = null;
            m_pmDestinationMap = null;

            // With all expansions at zero, a resize is a plain copy of the source.
            m_kOptions.LeftExpansion = 0;
            m_kOptions.RightExpansion = 0;
            m_kOptions.TopExpansion = 0;
            m_kOptions.BottomExpansion = 0;
        }//	MapResizer()


        public Map SourceMap
        {
            set
            {
                m_pmSourceMap = value;

                DoResize();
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

                DoResize();
            }//set()

            get
            {
                return m_pmDestinationMap;
            }//get()
        }//	DestinationMap

        public struct ResizeOptions
        {
            public int LeftExpansion;
            public int RightExpansion;
            public int TopExpansion;
            public int BottomExpansion;
        }//	ResizeOptions

        public ResizeOptions Options
        {
            set
            {
                m_kOptions = value;

                DoResize();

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

        public System.EventHandler OptionsChanged;

        /// <summary>
        /// Makes the destination the source grown by the four expansions; a negative one cuts
        /// plots off its edge. Everything on the kept plots is copied, and units, cities and start
        /// positions move with their plots (those on cut plots are dropped). A destination of more
        /// plots than a map holds is refused, and the destination map stays as it was.
        /// </summary>
        private unsafe void DoResize()
        {
            if (m_pmSourceMap == null || m_pmDestinationMap == null)
            {
                return;
            }//if()

            RenderableMap* pkSource = m_pmSourceMap.GetUnmanaged();
            RenderableMap* pkDest = m_pmDestinationMap.GetUnmanaged();
            int iLeft = m_kOptions.LeftExpansion;
            int iTop = m_kOptions.TopExpansion;
            // Negative totals clamp to zero. For example, a source 10 wide with Left -6 and Right
            // -6 gives a width of 0 rather than -2.
            int iWidth = Math.Max(0, pkSource->m_iGridW + iLeft + m_kOptions.RightExpansion);
            int iHeight = Math.Max(0, pkSource->m_iGridH + iTop + m_kOptions.BottomExpansion);
            if (!CvWorldBuilderMap.HoldsGrid((uint)iWidth, (uint)iHeight))
            {
                return;
            }//if()

            // The format is cleared before the grid changes and set again from the source after
            // it, so the destination gets per-plot mod data for the new size. Convert below then
            // fills that data from the source.
            m_pmDestinationMap.PlotModDataFormat = null;
            // CopyFrom also brings over units, cities and players, which are shifted below. The
            // plot arrays and visibility are then zeroed over their full capacity, so no plot
            // carries anything over from the raw copy.
            pkDest->CopyFrom(pkSource);
            pkDest->m_iGridW = iWidth;
            pkDest->m_iGridH = iHeight;
            Module1.ClearBlock(&pkDest->m_akPlots, (uint)(CvWorldBuilderMap.MaxPlots * sizeof(CvWorldBuilderMap.PlotMapData)));
            Module1.ClearBlock(&pkDest->m_akPlotScenarioData, (uint)(CvWorldBuilderMap.MaxPlots * sizeof(CvWorldBuilderMap.PlotScenarioData)));
            Module1.ClearBlock(&pkDest->m_kVisibility, (uint)sizeof(CvWorldBuilderMap.VisibilityBits));

            CustomType pmFormat = m_pmSourceMap.PlotModDataFormat;
            m_pmDestinationMap.PlotModDataFormat = pmFormat;
            m_pmDestinationMap.ModGlobalsDataFormat = m_pmSourceMap.ModGlobalsDataFormat;
            m_pmDestinationMap.ModGlobals = m_pmSourceMap.ModGlobals;

            for (uint uiY = 0; uiY < iHeight; ++uiY)
            {
                for (uint uiX = 0; uiX < iWidth; ++uiX)
                {
                    // Unsigned subtraction wraps. With iLeft 2, uiX 0 gives a value far past the
                    // source width, so the plot stays cleared as new border. With iLeft -3, uiX 0
                    // reads source column 3.
                    uint uiFromX = (uint)(uiX - iLeft);
                    uint uiFromY = (uint)(uiY - iTop);
                    pkDest->ClearPlot(uiX, uiY);
                    if (uiFromX < pkSource->m_iGridW && uiFromY < pkSource->m_iGridH)
                    {
                        *pkDest->GetPlot(uiX, uiY) = *pkSource->GetPlot(uiFromX, uiFromY);
                        *pkDest->GetPlotScenarioData(uiX, uiY) = *pkSource->GetPlotScenarioData(uiFromX, uiFromY);
                        // Visibility is kept per team, so each team's bit for the plot is copied
                        // separately.
                        for (uint uiTeam = 0; uiTeam < CvWorldBuilderMap.MaxTeams; ++uiTeam)
                        {
                            pkDest->setVisibility(uiX, uiY, uiTeam, pkSource->getVisibility(uiFromX, uiFromY, uiTeam));
                        }//for()

                        if (pmFormat != null)
                        {
                            // Convert is given the source format as both the old and the new
                            // format. Every field is therefore carried over unless its value
                            // equals the default.
                            pmFormat.Convert(pmFormat, m_pmSourceMap.GetModDataForPlot(new MapLocation(uiFromX, uiFromY)), m_pmDestinationMap.GetModDataForPlot(new MapLocation(uiX, uiY)));
                        }//if()
                    }//if()
                }//for()
            }//for()

            // Units are compacted in place. Each one is shifted by the left and top expansions and
            // is kept, together with its name, only if it lands inside the new grid. The write
            // index never passes the read index, so no entry is overwritten before it is read. For
            // example, Left -2 moves a unit at x 1 to 65535, which fails the width test.
            uint uiUnits = 0;
            for (uint ui = 0; ui < pkDest->m_uiNumUnits; ++ui)
            {
                // A plot cut off the left or top wraps to a coordinate past the map.
                CvWorldBuilderMap.Unit* pkUnit = pkDest->m_akUnits + ui;
                pkUnit->m_usX = (ushort)(pkUnit->m_usX + iLeft);
                pkUnit->m_usY = (ushort)(pkUnit->m_usY + iTop);
                if (pkUnit->m_usX < iWidth && pkUnit->m_usY < iHeight)
                {
                    pkDest->m_akUnits[uiUnits] = *pkUnit;
                    pkDest->m_akUnitNames[uiUnits] = pkDest->m_akUnitNames[ui];
                    ++uiUnits;
                }//if()
            }//for()
            pkDest->m_uiNumUnits = uiUnits;

            // Cities are compacted the same way as units, but without names.
            uint uiCities = 0;
            for (uint ui = 0; ui < pkDest->m_uiNumCities; ++ui)
            {
                CvWorldBuilderMap.City* pkCity = pkDest->m_akCities + ui;
                pkCity->m_usX = (ushort)(pkCity->m_usX + iLeft);
                pkCity->m_usY = (ushort)(pkCity->m_usY + iTop);
                if (pkCity->m_usX < iWidth && pkCity->m_usY < iHeight)
                {
                    pkDest->m_akCities[uiCities++] = *pkCity;
                }//if()
            }//for()
            pkDest->m_uiNumCities = uiCities;

            // A start position whose plot is cut, or that was on no plot, becomes -1, none.
            for (uint ui = 0; ui < CvWorldBuilderMap.MaxPlayers + CvWorldBuilderMap.MaxCityStates; ++ui)
            {
                CvWorldBuilderMap.Player* pkPlayer = pkDest->GetPlayer(ui);
                uint uiX = (uint)(pkPlayer->m_iStartPosX + iLeft);
                uint uiY = (uint)(pkPlayer->m_iStartPosY + iTop);
                // A start position is kept only if it was on the source grid and also lands on the
                // new one. For example, Top 1 moves a start at (4, 0) to (4, 1). Left -5 turns x 4
                // into -1, which as a uint is past any width.
                bool bKept = (uint)pkPlayer->m_iStartPosX < pkSource->m_iGridW && (uint)pkPlayer->m_iStartPosY < pkSource->m_iGridH && uiX < iWidth && uiY < iHeight;
                pkPlayer->m_iStartPosX = bKept ? (int)uiX : -1;
                pkPlayer->m_iStartPosY = bKept ? (int)uiY : -1;
            }//for()
        }//	DoResize()

        private Map m_pmSourceMap;
        private Map m_pmDestinationMap;
        /// <summary>
        /// The options start at zero and are changed only through the Options setter.
        /// </summary>
        private ResizeOptions m_kOptions;
    }//	class MapResizer
}//	namespace WorldBuilderEngine
