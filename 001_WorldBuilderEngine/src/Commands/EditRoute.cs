namespace WorldBuilderEngine.Commands
{
    //< Change the route of a plot.
    public sealed class EditRoute : Command
    {
        // Input variables.
        Map m_pmMap;
        MapLocation m_kPlot;
        /// <summary>
        /// Route and owner are recorded before and after, since one edit can change both.
        /// </summary>
        byte m_byOldRoute;
        byte m_byNewRoute;
        byte m_byOldOwner;
        byte m_byNewOwner;

        protected sealed override string GenerateDescription()
        {
            return string.Format("Edit Route at {0}", m_kPlot);
        }
    }
}
