/*
 * Sets the map's maximum number of turns as an undoable command. Do reads the current maximum
 * before writing the new one, and Undo writes that old value back, so Undo needs Do to have run on
 * the same map.
 */
namespace WorldBuilderEngine.Commands
{
    public sealed class SetMaxTurns : Command
    {
        private Map m_pmMap;
        private uint m_uiMax;
        private uint m_uiOldMax;

        public SetMaxTurns(uint uiMax)
        {
            m_uiMax = uiMax;
        }

        internal override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            // Set and store old max turns.
            m_uiOldMax = pkMap->GetMapMaxTurns();
            pkMap->SetMapMaxTurns(m_uiMax);
        }

        internal override unsafe void Undo()
        {
            // Restore max turns from before.
            m_pmMap.GetUnmanaged()->SetMapMaxTurns(m_uiOldMax);
        }

        protected override string GenerateDescription()
        {
            return "Set max turns";
        }
    }
}
