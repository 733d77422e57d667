/*
 * Drives brush painting from a map view's mouse. Hovering fills the view's selection with the
 * brush's plots around the cursor. A left-button drag raises BeginPaint, then Paint for the
 * starting plot and for each new plot entered, then EndPaint. SetMapView moves all five handlers
 * from the old view to the new one, and m_bMouseDown links the press, move, release and leave
 * handlers so each stroke ends once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorldBuilderEngine
{
    public partial class PaintSelectionStyle : SelectionStyle
    {
        /// <summary>
        /// The view whose mouse and camera events drive this hover-and-drag brush selection, and
        /// whose selection is refilled with the brush's plots.
        /// </summary>
        private MapView m_pmMapView;
        private IMapBrush m_pmMapBrush;
        /// <summary>
        /// The plot last used to fill the selection, so moves within one plot do no work.
        /// </summary>
        private MapLocation m_kCurrentPlot;
        private bool m_bMouseDown;

        public IMapBrush MapBrush
        {
            get
            {
                return m_pmMapBrush;
            }
            set
            {
                m_pmMapBrush = value;
            }
        }

        /// <summary>
        /// BeginPaint, Paint and EndPaint are plain delegate fields, each raised through a local
        /// copy after a null check.
        /// </summary>
        public PaintEventHandler BeginPaint;

        public PaintEventHandler Paint;

        public PaintEventHandler EndPaint;

        internal override void SetMapView(MapView pmView)
        {
            if (m_pmMapView != null)
            {
                m_pmMapView.MouseDown -= OnMouseDown;
                m_pmMapView.MouseUp -= OnMouseUp;
                m_pmMapView.MouseMove -= OnMouseMove;
                m_pmMapView.MouseLeave -= OnMouseLeave;
                m_pmMapView.CameraMoved -= (OnCameraMove);
            }

            m_pmMapView = pmView;

            if (pmView != null)
            {
                m_pmMapView.MouseDown += OnMouseDown;
                m_pmMapView.MouseUp += OnMouseUp;
                m_pmMapView.MouseMove += OnMouseMove;
                m_pmMapView.MouseLeave += OnMouseLeave;
                m_pmMapView.CameraMoved += (OnCameraMove);
            }
        }

        private void OnMouseDown(object pmSender, MouseEventArgs pmEvent)
        {
            if (pmEvent.Button == MouseButtons.Left)
            {
                m_bMouseDown = true;

                PaintEventHandler pmBegin = BeginPaint;
                if (pmBegin != null)
                {
                    pmBegin(this, EventArgs.Empty);
                }

                PaintEventHandler pmPaint = Paint;
                if (pmPaint != null)
                {
                    // Paints at once with the selection the last move already filled, so a click
                    // without a move still paints.
                    pmPaint(this, EventArgs.Empty);
                }
            }
        }

        private void OnMouseUp(object pmSender, MouseEventArgs pmEvent)
        {
            // Only a press seen by this style ends a stroke, so a release with no matching press
            // raises nothing.
            if (pmEvent.Button == MouseButtons.Left && m_bMouseDown)
            {
                m_bMouseDown = false;

                PaintEventHandler pmEnd = EndPaint;
                if (pmEnd != null)
                {
                    pmEnd(this, EventArgs.Empty);
                }
            }
        }

        private void OnMouseMove(object pmSender, MouseEventArgs pmEvent)
        {
            Update(pmEvent.Location);
        }

        private void OnMouseLeave(object pmSender, EventArgs pmEvent)
        {
            // Leaving the view mid-drag ends the stroke and raises EndPaint once; a later release
            // then finds m_bMouseDown false and raises nothing.
            if (m_bMouseDown)
            {
                m_bMouseDown = false;

                PaintEventHandler pmEnd = EndPaint;
                if (pmEnd != null)
                {
                    pmEnd(this, EventArgs.Empty);
                }
            }
        }

        private void OnCameraMove(object pmSender, EventArgs pmEvent)
        {
            Update(m_pmMapView.CursorPosition);
        }

        /// <summary>
        /// When the plot under the point changes (or the selection was emptied), Selection is
        /// refilled from the brush around it, and Paint is raised while the button is down.
        /// </summary>
        private void Update(Point kPosition)
        {
            MapLocation kPlot;
            bool bOnMap = m_pmMapView.GetPlotAt(kPosition, out kPlot);
            PlotSet pmSelection = m_pmMapView.Selection;
            // Returns early only when the plot is unchanged and either the selection still holds
            // plots or the point is off the map, so an emptied selection under an on-map cursor is
            // refilled.
            if (kPlot.Equals(m_kCurrentPlot) && (pmSelection.Size != 0 || !bOnMap))
            {
                return;
            }

            m_kCurrentPlot = kPlot;
            pmSelection.BeginUpdate();
            pmSelection.Clear();
            if (bOnMap && m_pmMapBrush != null)
            {
                m_pmMapBrush.GetPlots(m_pmMapView.MapSize, kPlot, m_pmMapView.WorldWrap, pmSelection);
            }
            pmSelection.EndUpdate();

            PaintEventHandler pmPaint = Paint;
            // Off the map the selection is left empty and no Paint is raised, even mid-drag.
            if (bOnMap && m_bMouseDown && pmPaint != null)
            {
                pmPaint(this, EventArgs.Empty);
            }
        }

        public delegate void PaintEventHandler(PaintSelectionStyle pmSender, EventArgs pmArgs);
    }
}
