namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable removal of all resources, recording each changed plot.
    /// </summary>
    public sealed class ClearResources : Command
    {
        private Map m_pmMap;
        private CLIVector<ModifiedPlot> m_pmPlots;

        protected override string GenerateDescription()
        {
            return "Clear Resources";
        }

        /// <summary>
        /// Per-plot record of what was there before clearing, used to restore it.
        /// </summary>
        private struct ModifiedPlot
        {
            public MapLocation Location;
            public uint OldResource;
            public uint OldResourceAmount;
        }
    }
}
