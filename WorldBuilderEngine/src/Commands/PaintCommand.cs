using System.Runtime.CompilerServices;

namespace WorldBuilderEngine.Commands
{
    /// Base class for paint commands  
    
    public abstract class PaintCommand : ContinuousCommand
    {
        // Active or not?
        bool m_bActive;

        // Input variables. 
        protected Map m_pmMap;

        // Paints a set of plots with this paint command.
        public void Paint(PlotSet pmPlots)
        {
            // Plots sent before Begin, after End or after Undo are ignored, so nothing changes the
            // map outside an operation.
            if (m_bActive)
            {
                for (int i = 0; i < pmPlots.Size; ++i)
                {
                    AddPlot(pmPlots[i]);
                }
            }
        }

        // Determines if this command is still active
        public bool Active
        {
            get { return m_bActive; }
        }

        // Begin a new operation? (start accepting plots).
        internal override void Begin(Map pmMap)
        {
            // The map is kept because AddPlot works on m_pmMap, not on a parameter.
            m_pmMap = pmMap;
            m_bActive = true;
        }

        // End the current operation? (stop accepting plots).
        internal override void End()
        {
            m_bActive = false;
        }
		/// <summary>
		/// Undo also stops accepting plots, so painting cannot carry on into an undone stroke.
		/// </summary>
		internal override void Undo()
		{
			m_bActive = false;
		}

		// Adds a plot to this collection as appropriate for the inheriting class.
		protected abstract void AddPlot(MapLocation kPlot);
    }
}
