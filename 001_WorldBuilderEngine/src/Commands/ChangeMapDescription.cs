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
        protected sealed override string GenerateDescription()
        {
            return "Change Map Description";
        }
    }
}
