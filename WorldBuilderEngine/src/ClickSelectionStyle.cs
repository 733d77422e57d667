/*
 * Turns left clicks on a map view into plot selection, either replacing the selection or adding to
 * it depending on MultiSelect. SetMapView attaches the click handler to the given view and
 * detaches it from the previous one. Both the handler and the MultiSelect setter change the view's
 * Selection between BeginUpdate and EndUpdate.
 */
using System.Windows.Forms;

namespace WorldBuilderEngine
{
    public partial class ClickSelectionStyle : SelectionStyle
    {
        private MapView m_pmMapView;
        private bool m_bMultiSelect;

        public bool MultiSelect
        {
            get
            {
                return m_bMultiSelect;
            }
            set
            {
                m_bMultiSelect = value;

                // If multi select was disabled, remove all but
                // the first selected plot.
                if (!value)
                {
                    // With no view attached only the flag is stored, and turning multi-select on
                    // never changes the selection.
                    MapView pmView = m_pmMapView;
                    if (pmView != null)
                    {
                        PlotSet pmSelection = pmView.Selection;
                        if (pmSelection.Size > 1)
                        {
                            // Index 0 is the plot kept: with plots A, B and C selected, only A
                            // remains.
                            MapLocation kPlot = pmSelection[0];
                            pmSelection.BeginUpdate();
                            pmSelection.Clear();
                            pmSelection.Add(kPlot);
                            pmSelection.EndUpdate();
                        }
                    }
                }
            }
        }

        internal override void SetMapView(MapView pmView)
        {
            // Unhooking the old view first stops its clicks from still changing a selection after
            // the switch.
            if (m_pmMapView != null)
            {
                m_pmMapView.MouseClick -= OnMouseClick;
            }

            m_pmMapView = pmView;

            if (pmView != null)
            {
                m_pmMapView.MouseClick += OnMouseClick;
            }
        }

        /// <summary>
        /// A left click selects the plot under the cursor; with multi-select it is added to the
        /// selection, otherwise it replaces it.
        /// </summary>
        private void OnMouseClick(object pmSender, MouseEventArgs pmEvent)
        {
            MapLocation kPlot;
            if (pmEvent.Button == MouseButtons.Left && m_pmMapView.GetPlotAt(pmEvent.Location, out kPlot))
            {
                PlotSet pmSelection = m_pmMapView.Selection;
                pmSelection.BeginUpdate();
                if (!m_bMultiSelect)
                {
                    pmSelection.Clear();
                }
                pmSelection.Add(kPlot);
                pmSelection.EndUpdate();
            }
        }
    }
}
