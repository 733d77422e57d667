/*
 * Replaces the whole record of a player or city state with new creation info as an undoable
 * command. Do reads the current record into m_kOld before writing, and Undo writes m_kOld back.
 */
namespace WorldBuilderEngine.Commands
{
    //< Player Command: edit a player
    public sealed class EditPlayer : Command
    {
        // Input variables.
        Map m_pmMap;
        uint m_uiPlayer;
        PlayerCreationInfo m_kNew;

        // Change variables.
        PlayerCreationInfo m_kOld;

        /** Stuff for CityStates.  m_bCityState is part of identification */
        /// Are we a city state?
        bool m_bCityState;

        public EditPlayer(uint uiPlayer, bool bCityState, PlayerCreationInfo kNew)
        {
            m_uiPlayer = uiPlayer;
            m_bCityState = bCityState;
            m_kNew = kNew;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();

            // The index counts within the kind chosen by m_bCityState; if it is out of range, Do
            // changes nothing.
            if (m_uiPlayer < pkMap->GetPlayerCount(m_bCityState))
            {
                CvWorldBuilderMap.Player* pkPlayer = pkMap->GetPlayer(m_uiPlayer, m_bCityState);
                m_kOld.FromUnmanaged(pkPlayer);
                m_kNew.ToUnmanaged(pkPlayer);
            }
        }

        internal sealed override unsafe void Undo()
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();

            // Undo repeats the check, so a player removed since Do is not written.
            if (m_uiPlayer < pkMap->GetPlayerCount(m_bCityState))
            {
                m_kOld.ToUnmanaged(pkMap->GetPlayer(m_uiPlayer, m_bCityState));
            }
        }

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
