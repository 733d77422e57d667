/*
 * Paints a culture owner onto plots during a brush stroke and records each plot's previous owner,
 * so the stroke undoes and redoes as one command. Major players and city states share one owner
 * numbering: majors keep their own index, and city states are numbered after MaxPlayers. NoType
 * means no owner.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WorldBuilderEngine.Commands
{
    //< Paint command to set culture on plots.
    public sealed class PaintCulture : PaintCommand
    {
        // Change variables.
        private struct PlotPaintInfo
        {
            public MapLocation Plot;
            public byte byOldCulture;
        }

        /// <summary>
        /// NoType by default, so a PaintCulture built with no arguments clears culture.
        /// </summary>
        byte m_byCulture = PlotRules.NoType;
        CLIVector<PlotPaintInfo> m_pmPlotPaintInfos = new CLIVector<PlotPaintInfo>(1024);

        public PaintCulture() { }
        public PaintCulture(UInt32 uiCulture, [MarshalAs(UnmanagedType.U1)] bool bCityState)
        {
            // Figure out the value to use for the culture
            m_byCulture = (byte) uiCulture;
            m_pmPlotPaintInfos = new CLIVector<PlotPaintInfo>(1024);
            // For example, city state 3 is stored as MaxPlayers + 3. A city state index at or past
            // MaxCityStates, or a major index at or past MaxPlayers, paints NoType instead.
            if (bCityState)
            {
                if (m_byCulture < CvWorldBuilderMap.MaxCityStates)
                {
                    m_byCulture += CvWorldBuilderMap.MaxPlayers;
                }
                else
                {
                    m_byCulture = PlotRules.NoType;
                }
            }
            else
            {
                if (m_byCulture >= CvWorldBuilderMap.MaxPlayers)
                {
                    m_byCulture = PlotRules.NoType;
                }
            }
        }

        /// <summary>
        /// Redo paints every recorded plot again.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();
            // No on-map check is needed here, because only plots that passed the check in AddPlot
            // are recorded.
            for (int i = 0; i < m_pmPlotPaintInfos.Count; ++i)
            {
                MapLocation kPlot = m_pmPlotPaintInfos[i].Plot;
                pkMap->GetPlotScenarioData(kPlot.X, kPlot.Y)->m_ucCultureOwner = m_byCulture;
            }
        }

        /// <summary>
        /// In reverse order, so a plot painted twice gets the culture it had before the first.
        /// </summary>
        internal sealed override unsafe void Undo()
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();
            for (int i = m_pmPlotPaintInfos.Count - 1; i >= 0; --i)
            {
                MapLocation kPlot = m_pmPlotPaintInfos[i].Plot;
                pkMap->GetPlotScenarioData(kPlot.X, kPlot.Y)->m_ucCultureOwner = m_pmPlotPaintInfos[i].byOldCulture;
            }

            // The base Undo marks the command inactive, so Paint accepts no more plots.
            base.Undo();
        }

        protected sealed override unsafe void AddPlot(MapLocation kPlot)
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();
            if (!PlotRules.IsOnMap(pkMap, kPlot))
            {
                return;
            }

            // Each call adds one record, so a plot the brush covers twice has two records. The
            // first of them holds the owner from before the stroke.
            PlotPaintInfo kPlotPaintInfo = new PlotPaintInfo();
            kPlotPaintInfo.Plot = kPlot;
            CvWorldBuilderMap.PlotScenarioData* pkData = pkMap->GetPlotScenarioData(kPlot.X, kPlot.Y);
            kPlotPaintInfo.byOldCulture = pkData->m_ucCultureOwner;
            pkData->m_ucCultureOwner = m_byCulture;

            m_pmPlotPaintInfos.PushBack(kPlotPaintInfo);
        }

        protected sealed override string GenerateDescription()
        {
            return "Paint Culture Borders";
        }
    }
}
