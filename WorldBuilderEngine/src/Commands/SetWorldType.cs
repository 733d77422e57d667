/*
 * Sets the map's world type as an undoable command. Do stores the previous value read through
 * WorldType and writes the new one through that property, with null written as an empty string.
 * Undo writes the previous value straight into the 64-slot native buffer.
 */
using System;

namespace WorldBuilderEngine.Commands
{
    public sealed class SetWorldType : Command
    {
        private string m_kWorldType;
        private string m_kPrevWorldType;
        private Map m_pmMap;

        public SetWorldType(string kWorldType)
        {
            m_kWorldType = kWorldType;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            m_kPrevWorldType = pmMap.WorldType;
            pmMap.WorldType = m_kWorldType ?? string.Empty;
        }

        /// <summary>
        /// Written whole, so that no tail of the newer type stays behind the older one.
        /// </summary>
        internal sealed override unsafe void Undo()
        {
            NativeString.Write(m_pmMap.GetUnmanaged()->m_szWorldTypeType, 64, m_kPrevWorldType);
        }

        protected override string GenerateDescription()
        {
            return String.Format("Set World Type to {0}", m_kWorldType);
        }
    }
}
