using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Sets the map name; the previous name is held so the change can be reverted.
    /// </summary>
    public sealed class ChangeMapName : Command
    {
        // Input variables.
        Map m_pmMap;
        String m_sName;

        // Change variables.
        String m_sOldName;
        // The 64 bytes of the old name, so that Undo puts back exactly what was stored.
        byte[] m_abyOldName;

        public ChangeMapName(String sName)
        {
            m_sName = sName;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            m_sOldName = pmMap.MapName;
            m_abyOldName = NativeString.Save(pkMap->m_szMapName, 64);
            NativeString.Write(pkMap->m_szMapName, 64, m_sName);
        }

        internal sealed override unsafe void Undo()
        {
            NativeString.Restore(m_pmMap.GetUnmanaged()->m_szMapName, m_abyOldName);
        }

        protected sealed override string GenerateDescription()
        {
            return "Change Map Name";
        }
    }
}
