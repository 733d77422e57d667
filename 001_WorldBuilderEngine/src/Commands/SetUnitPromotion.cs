namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable grant or removal of a single promotion on one unit.
    /// </summary>
    public sealed class SetUnitPromotion : Command
    {
        private Map m_pmMap;
        private uint m_uiUnitID;
        private uint m_uiPromotion;
        private bool m_bHasPromotion;
        private bool m_bHadPromotion;

        protected override string GenerateDescription()
        {
            // The label follows the requested state, not the state before the change.
            if (m_bHasPromotion)
            {
                return "Add Unit Promotion";
            }
            else
            {
                return "Remove Unit Promotion";
            }
        }
    }
}
