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

        /// <summary>
        /// Recomputes the selection only while attached to a view.
        /// </summary>
        public void Refresh()
        {
            if (m_pmMapView != null)
            {
                Update();
            }
        }

        /// <summary>
        /// Listens to mouse and camera movement so the hovered landmass follows the cursor even
        /// when only the camera moves.
        /// </summary>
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
            Point kPosition = pmEvent.Location;
            Update(kPosition);
        }

        private void OnCameraMove(object pmSender, EventArgs pmEvent)
        {
            // Camera moves carry no mouse position, so the view's current cursor position is used.
            Point kPosition = m_pmMapView.CursorPosition;
            Update(kPosition);
        }
    }
}
