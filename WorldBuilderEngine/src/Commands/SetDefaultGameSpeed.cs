/*
 * Sets the map's default game speed as an undoable command. Do keeps the value read back through
 * DefaultGameSpeed and writes the new name into the native 64-slot buffer; Undo writes the kept
 * name into the same buffer.
 */
namespace WorldBuilderEngine.Commands
{
    public sealed class SetDefaultGameSpeed : Command
    {
        private Map m_pmMap;
        private string m_sGameSpeed;
        private string m_sOldGameSpeed;

        public SetDefaultGameSpeed(string sGameSpeed)
        {
            m_sGameSpeed = sGameSpeed;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            m_sOldGameSpeed = pmMap.DefaultGameSpeed;
            NativeString.Write(pmMap.GetUnmanaged()->m_szDefaultGameSpeedType, 64, m_sGameSpeed);
        }

        internal sealed override unsafe void Undo()
        {
            NativeString.Write(m_pmMap.GetUnmanaged()->m_szDefaultGameSpeedType, 64, m_sOldGameSpeed);
        }

        protected override string GenerateDescription()
        {
            return "Change Game Speed";
        }
    }
}
