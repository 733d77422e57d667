namespace WorldBuilderEngine.Commands
{
    //< Player Command: edit a player
    public sealed class EditPlayer : Command
    {
        // Input variables.
        Map m_pmMap;
        uint m_uiPlayer;
        /// <summary>
        /// The whole previous creation info is kept, so every field can be restored at once, not
        /// just the edited ones.
        /// </summary>
        PlayerCreationInfo m_kNew;

        // Change variables.
        PlayerCreationInfo m_kOld;

        /** Stuff for CityStates.  m_bCityState is part of identification */
        /// Are we a city state?
        bool m_bCityState;

        protected sealed override string GenerateDescription()
        {
            if (m_bCityState)
            {
                return "Edit City State";
            }
            else
            {
                return "Edit Player";
            }
        }
    }
}
