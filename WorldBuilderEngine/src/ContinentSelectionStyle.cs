/*
 * Makes the view's selection follow the continent under the cursor. Mouse moves and camera moves
 * feed a point to Update(Point), which maps it to a plot. When that plot differs from the last
 * one, a flood fill selects every connected plot that shares the plot's continent value. Refresh
 * reruns the fill for the current plot, and SetMapView moves both handlers from the old view to
 * the new one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorldBuilderEngine
{
    public partial class ContinentSelectionStyle : SelectionStyle
    {
        private MapView m_pmMapView;
        private CLIVector<MapLocation> m_pmToVisit;
        private MapLocation m_kCurrentPlot;

        public void Refresh()
        {
            if (m_pmMapView != null)
            {
                // Without a view there is no selection to fill, so nothing happens.
                Update();
            }
        }

        internal override void SetMapView(MapView pmView)
        {
            if (m_pmMapView != null)
            {
                m_pmMapView.MouseMove -= OnMouseMove;
                m_pmMapView.CameraMoved -= (OnCameraMove);
            }

            m_pmMapView = pmView;

            if (pmView != null)
            {
                m_pmMapView.MouseMove += OnMouseMove;
                m_pmMapView.CameraMoved += (OnCameraMove);
            }
        }

        private void OnMouseMove(object pmSender, MouseEventArgs pmEvent)
        {
            Update(pmEvent.Location);
        }

        private void OnCameraMove(object pmSender, EventArgs pmEvent)
        {
            // Moving the camera can change which plot lies under a still cursor, so the cursor's
            // position is checked again.
            Update(m_pmMapView.CursorPosition);
        }

        /// <summary>
        /// Follows the plot under the point; the selection is recomputed when it changes (or was
        /// emptied).
        /// </summary>
        private void Update(Point kPosition)
        {
            MapLocation kPlot;
            bool bOnMap = m_pmMapView.GetPlotAt(kPosition, out kPlot);
            if (!kPlot.Equals(m_kCurrentPlot) || (bOnMap && m_pmMapView.Selection.Size == 0))
            {
                // The plot is stored even when the point is off the map; Update() selects nothing
                // for a plot outside the map's size.
                m_kCurrentPlot = kPlot;
                Update();
            }
        }

        /// <summary>
        /// Selects the plots connected to the current plot (through the six neighbours, odd rows
        /// shifted right, columns wrapping with the map) that have its continent.
        /// </summary>
        private unsafe void Update()
        {
            PlotSet pmSelection = m_pmMapView.Selection;
            MapSize kSize = m_pmMapView.MapSize;
            pmSelection.BeginUpdate();
            pmSelection.Clear();
            if (m_kCurrentPlot.X < kSize.Width && m_kCurrentPlot.Y < kSize.Height)
            {
                RenderableMap* pkMap = m_pmMapView.Map.GetUnmanaged();
                byte byContinent = pkMap->GetPlot(m_kCurrentPlot.X, m_kCurrentPlot.Y)->m_ucContinent;
                // One flag per plot, in row-major order: plot (3, 2) on a map 10 wide is entry 23.
                // A plot is marked when pushed, so none enters the stack twice.
                bool[] abVisited = new bool[kSize.Width * kSize.Height];
                abVisited[m_kCurrentPlot.Y * kSize.Width + m_kCurrentPlot.X] = true;
                m_pmToVisit = new CLIVector<MapLocation>(64);
                m_pmToVisit.PushBack(m_kCurrentPlot);
                while (m_pmToVisit.Count > 0)
                {
                    // Taken from the back, so the fill runs depth-first; this changes only the
                    // order in which plots are added, not which plots are added.
                    MapLocation kPlot = m_pmToVisit.PopBack();
                    pmSelection.Add(kPlot);
                    for (int i = 0; i < Commands.PlotRules.NumDirections; ++i)
                    {
                        uint uiX, uiY;
                        if (Commands.PlotRules.GetNeighbor(pkMap, kPlot.X, kPlot.Y, i, out uiX, out uiY) && !abVisited[uiY * kSize.Width + uiX]
                            && pkMap->GetPlot(uiX, uiY)->m_ucContinent == byContinent)
                        {
                            abVisited[uiY * kSize.Width + uiX] = true;
                            m_pmToVisit.PushBack(new MapLocation(uiX, uiY));
                        }
                    }
                }
            }
            pmSelection.EndUpdate();
        }
    }
}
