namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable transfer of a unit to another player, keeping the previous owner.
    /// </summary>
    public sealed class EditUnitOwner : Command
    {
        private Map m_pmMap;
        private uint m_uiUnit;
        private uint m_uiNewOwner;
        private uint m_uiOldOwner;

        protected override string GenerateDescription()
        {
            return "Change Unit Owner";
        }
    }
}
