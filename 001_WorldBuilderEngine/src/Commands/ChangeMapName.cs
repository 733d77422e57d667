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
        protected sealed override string GenerateDescription()
        {
            return "Change Map Name";
        }
    }
}
