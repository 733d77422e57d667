namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable rename of a unit, keeping the old name.
    /// </summary>
    public sealed class SetUnitName : Command
    {
        private Map m_pmMap;
        private uint m_uiUnit;
        private string m_sNew;
        private string m_sOld;

        protected override string GenerateDescription()
        {
            return "Rename Unit";
        }
    }
}
