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

        protected override string GenerateDescription()
        {
            return String.Format("Set World Type to {0}", m_kWorldType);
        }
    }
}
