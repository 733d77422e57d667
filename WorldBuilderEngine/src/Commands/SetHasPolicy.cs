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

        public SetHasPolicy(uint uiPlayer, uint uiPolicy, bool bHasPolicy)
        {
            m_uiPlayer = uiPlayer;
            m_uiPolicy = uiPolicy;
            m_bHasPolicy = bHasPolicy;
        }

        /// <summary>
        /// For a major player; a policy index of 256 or more throws, as the bit set does.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();

            if (m_uiPlayer < pkMap->m_uiNumPlayers)
            {
                StdLib.BitSetNarrow* pkPolicies = &pkMap->GetPlayer(m_uiPlayer)->m_bitPolicies;
                m_bHadPolicy = Module1.IsBitSetNarrow(pkPolicies, m_uiPolicy);
                Module1.SetBitAt(pkPolicies, m_uiPolicy, m_bHasPolicy);
            }
        }

        internal sealed override unsafe void Undo()
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();

            if (m_uiPlayer < pkMap->m_uiNumPlayers)
            {
                Module1.SetBitAt(&pkMap->GetPlayer(m_uiPlayer)->m_bitPolicies, m_uiPolicy, m_bHadPolicy);
            }
        }

        protected sealed override string GenerateDescription()
        {
            // Fixed text; neither player nor policy appears.
            return "Set Policy";
        }
    }
}
