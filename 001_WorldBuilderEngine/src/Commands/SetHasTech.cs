using System;

namespace WorldBuilderEngine.Commands
{
    //< Change whether a tech is enabled for a team.
    public sealed class SetHasTech : Command
    {
        // Input variables.
        Map m_pmMap;
        uint m_uiTeam;
        uint m_uiTech;
        bool m_bHasTech;

        // Change variables.
        bool m_bHadTech;

        protected sealed override string GenerateDescription()
        {
            // Fixed text; neither team nor tech appears in the entry.
            return string.Format("Set tech", new Object[] { });
        }
    }
}
