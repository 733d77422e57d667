namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable command that records the new game speed and the one it replaces.
    /// </summary>
    public sealed class SetDefaultGameSpeed : Command
    {
        private Map m_pmMap;
        private string m_sGameSpeed;
        private string m_sOldGameSpeed;

        /// <summary>
        /// Fixed label, independent of which speed was chosen.
        /// </summary>
        protected override string GenerateDescription()
        {
            return "Change Game Speed";
        }
    }
}
