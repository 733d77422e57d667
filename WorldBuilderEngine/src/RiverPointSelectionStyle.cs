/*
 * Lets a left click choose a river point on the map view. SetMapView hides the river widgets on
 * the old view and shows them on the new one, moving the click handler along with them.
 */
using System.Windows.Forms;

namespace WorldBuilderEngine
{
    public partial class RiverPointSelectionStyle : SelectionStyle
    {
        private MapView m_pmMapView;

        internal override void SetMapView(MapView pmView)
        {
            MapView pmOldView = m_pmMapView;
            if (pmOldView != null)
            {
                pmOldView.ShowRiverWidgets = false;
                m_pmMapView.MouseClick -= OnMouseClick;
            }

            m_pmMapView = pmView;

            if (pmView != null)
            {
                pmView.ShowRiverWidgets = true;
                m_pmMapView.MouseClick += OnMouseClick;
            }
        }

        /// <summary>
        /// A left click selects the river point under the cursor.
        /// </summary>
        private void OnMouseClick(object pmSender, MouseEventArgs pmEvent)
        {
            MapLocation kRiverPoint;
            // Clicks that hit no river point leave RiverPointSelection as it was.
            if (pmEvent.Button == MouseButtons.Left && m_pmMapView.GetRiverPointAt(pmEvent.Location, out kRiverPoint))
            {
                m_pmMapView.RiverPointSelection = kRiverPoint;
            }
        }
    }
}
