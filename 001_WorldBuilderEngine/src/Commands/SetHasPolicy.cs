using System;

namespace WorldBuilderEngine.Commands
{
    //< Change whether a Policy is enabled for a player.
    public sealed class SetHasPolicy : Command
    {
        // Input variables.
        Map m_pmMap;
        uint m_uiPlayer;
        uint m_uiPolicy;
        bool m_bHasPolicy;

        // Change variables.
        bool m_bHadPolicy;

        protected sealed override string GenerateDescription()
        {
            // Fixed text; the empty array fills no placeholder, and neither player nor policy
            // appears.
            return string.Format("Set Policy", new Object[] { });
        }
    }
}
