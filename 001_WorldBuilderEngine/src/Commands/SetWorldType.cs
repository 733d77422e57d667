using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable change of the world type string, keeping the previous one.
    /// </summary>
    public sealed class SetWorldType : Command
    {
        private string m_kWorldType;
        private string m_kPrevWorldType;
        private Map m_pmMap;
        // The 64 bytes stored before, so that Undo puts back exactly what was there.
        private byte[] m_abyPrevWorldType;

        public SetWorldType(string kWorldType)
        {
            m_kWorldType = kWorldType;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();

            m_kPrevWorldType = pmMap.WorldType;
            m_abyPrevWorldType = NativeString.Save(pkMap->m_szWorldTypeType, 64);
            pmMap.WorldType = m_kWorldType ?? string.Empty;
        }

        internal sealed override unsafe void Undo()
        {
            NativeString.Restore(m_pmMap.GetUnmanaged()->m_szWorldTypeType, m_abyPrevWorldType);
        }

        protected override string GenerateDescription()
        {
            return String.Format("Set World Type to {0}", m_kWorldType);
        }
    }
}
