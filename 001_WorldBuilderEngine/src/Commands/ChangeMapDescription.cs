using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Sets the map description; the previous text is held so the change can be reverted.
    /// </summary>
    public sealed class ChangeMapDescription : Command
    {
        // Input variables.
        Map m_pmMap;
        String m_sDescription;

        // Change variables.
        String m_sOldDescription;
        // The 1024 bytes of the old text, so that Undo puts back exactly what was stored.
        byte[] m_abyOldDescription;

        public ChangeMapDescription(String sDescription)
        {
            m_sDescription = sDescription;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            m_sOldDescription = pmMap.Description;
            m_abyOldDescription = NativeString.Save(pkMap->m_szDescription, 1024);
            NativeString.Write(pkMap->m_szDescription, 1024, m_sDescription);
        }

        internal sealed override unsafe void Undo()
        {
            NativeString.Restore(m_pmMap.GetUnmanaged()->m_szDescription, m_abyOldDescription);
        }

        protected sealed override string GenerateDescription()
        {
            return "Change Map Description";
        }
    }
}
