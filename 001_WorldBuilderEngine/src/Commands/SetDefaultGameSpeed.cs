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
        // The 64 bytes stored before, so that Undo puts back exactly what was there.
        private byte[] m_abyOldGameSpeed;

        public SetDefaultGameSpeed(string sGameSpeed)
        {
            m_sGameSpeed = sGameSpeed;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            m_sOldGameSpeed = pmMap.DefaultGameSpeed;
            m_abyOldGameSpeed = NativeString.Save(pkMap->m_szDefaultGameSpeedType, 64);
            NativeString.Write(pkMap->m_szDefaultGameSpeedType, 64, m_sGameSpeed);
        }

        internal sealed override unsafe void Undo()
        {
            NativeString.Restore(m_pmMap.GetUnmanaged()->m_szDefaultGameSpeedType, m_abyOldGameSpeed);
        }

        /// <summary>
        /// Fixed label, independent of which speed was chosen.
        /// </summary>
        protected override string GenerateDescription()
        {
            return "Change Game Speed";
        }
    }
}
