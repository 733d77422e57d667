using System;
using System.Runtime.CompilerServices;

namespace WorldBuilderEngine.Commands
{
    // Rename a team
    public sealed class RenameTeam : Command
    {
        // Input variables. 
        Map m_pmMap;
        uint m_uiTeam;
        String m_sName;

        // Change variables.
        String m_sOldName;

        protected sealed override string GenerateDescription()
        {
            // The history entry shows the new name, not the team index.
            return string.Format("Rename team: {0}", m_sName);
        }
    }
}
