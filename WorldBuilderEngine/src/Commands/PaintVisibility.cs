/*
 * Paints one team's visibility on or off over the plots of a brush stroke and records each plot's
 * previous visibility, so the whole stroke undoes and redoes as one command.
 */
using System.Runtime.InteropServices;

namespace WorldBuilderEngine.Commands
{
    //< Paint command to set visibility on plots.
    public sealed class PaintVisibility : PaintCommand
    {
        // Change variables.
        struct PlotPaintInfo
        {
            public MapLocation Plot;
            public bool bOldVisible;
        };

        uint m_uiTeam;
        bool m_bVisible;
        CLIVector<PlotPaintInfo> m_pmPlotPaintInfos;
        public PaintVisibility(uint uiTeam, [MarshalAs(UnmanagedType.U1)]  bool bVisible)
        {
            m_uiTeam = uiTeam;
            m_bVisible = bVisible;
            m_pmPlotPaintInfos = new CLIVector<PlotPaintInfo>(1024);
            // A team number above MaxTeams falls back to team 0.
            if (m_uiTeam > CvWorldBuilderMap.MaxTeams)
            {
                m_uiTeam = 0;
            }
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            // Stash the map object for the next operation.  We need it in AddPlot called by Paint after we've been redone.
            m_pmMap = pmMap;
            // Re-do all of our sub-commands.
            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();
            for (int i = 0; i < m_pmPlotPaintInfos.Count; ++i)
            {
                PlotPaintInfo kPlotPaintInfo = m_pmPlotPaintInfos[i];
                MapLocation kPlot = kPlotPaintInfo.Plot;
                // Redo writes the painted value again; the old values recorded on the first pass
                // are left as they were.
                pkMap->setVisibility(kPlot.X, kPlot.Y, m_uiTeam, m_bVisible);
            }
        }

        internal sealed override unsafe void Undo()
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();

            // Undo each (in reverse order)
            for (int i = m_pmPlotPaintInfos.Count - 1; i >= 0; --i)
            {
                // Walks backwards so that a plot recorded twice ends with the value it had before
                // the stroke.
                PlotPaintInfo kPlotPaintInfo = m_pmPlotPaintInfos[i];
                MapLocation kPlot = kPlotPaintInfo.Plot;
                pkMap->setVisibility(kPlot.X, kPlot.Y, m_uiTeam, kPlotPaintInfo.bOldVisible);
            }

            base.Undo();
        }

        protected sealed override string GenerateDescription()
        {
            // The team is shown one-based, so team 0 reads "team 1".
            return string.Format("Paint visibility for team {0}", m_uiTeam + 1);
        }

        protected sealed override unsafe void AddPlot(MapLocation kPlot)
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();

            // Each call appends a record, even for a plot already painted in this stroke.
            PlotPaintInfo kPlotPaintInfo = new PlotPaintInfo();
            kPlotPaintInfo.Plot = kPlot;
            kPlotPaintInfo.bOldVisible = pkMap->getVisibility(kPlot.X, kPlot.Y, m_uiTeam);
            pkMap->setVisibility(kPlot.X, kPlot.Y, m_uiTeam, m_bVisible);

            m_pmPlotPaintInfos.PushBack(kPlotPaintInfo);
        }
    }
}
