/*
 * Sets or clears one diplomacy flag between two teams as an undoable command, while keeping
 * certain flags apart. Declaring war clears open borders and any defensive pact between the pair,
 * and opening borders or making a pact while at war ends the war. Each of these side changes is a
 * nested ChangeDiplomacy that is done at once and kept in a list. Undo restores its own flag and
 * then each nested one. Team indices are checked against the team count in both Do and Undo.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace WorldBuilderEngine.Commands
{
    public sealed partial class ChangeDiplomacy : Command
    {
        // Input variables.
        Map m_pmMap;
        /// <summary>
        /// Null until a Do causes side changes; each Do that causes them builds a new list.
        /// </summary>
        List<ChangeDiplomacy> m_pmSubCommands;
        DiplomacyType m_eDiploType;
        uint m_uiTeam1;
        uint m_uiTeam2;
        bool m_bNewValue;

        // Change variables.
        bool m_bOldValue;

        /// <summary>
        /// Team numbers are zero-based indices into the map's teams.
        /// </summary>
        public ChangeDiplomacy(DiplomacyType eDiploType, uint uiTeam1, uint uiTeam2, bool bNewValue)
        {
            m_eDiploType = eDiploType;
            m_uiTeam1 = uiTeam1;
            m_uiTeam2 = uiTeam2;
            m_bNewValue = bNewValue;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            // Stash the map object for the next operation.
            m_pmMap = pmMap;

            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();

            // Both teams must exist. If either does not, nothing is read or written, and
            // m_bOldValue keeps whatever it held before.
            uint uiNumTeams = pkMap->m_uiNumTeams;
            if (m_uiTeam1 < uiNumTeams && m_uiTeam2 < uiNumTeams)
            {
                switch (m_eDiploType)
                {
                    case (DiplomacyType.DIPLO_IN_CONTACT):
                        {
                            DiplomacyTable* pkInContact = &pkMap->m_inContact;
                            // The old value is read before the set so that Undo can write it back.
                            m_bOldValue = Module1.GetDiplomacyPairFlag(pkInContact, m_uiTeam1, m_uiTeam2);
                            Module1.SetTriangularBit(pkInContact, m_uiTeam1, m_uiTeam2, m_bNewValue);
                            break;
                        }
                    case (DiplomacyType.DIPLO_AT_WAR):
                        {
                            // At-war uses a different table type from the other flags, so its old
                            // value is read through GetTriangularPairFlag instead of
                            // GetDiplomacyPairFlag.
                            TriangularBitsB* pkAtWar = &pkMap->m_isAtWar;
                            m_bOldValue = Module1.GetTriangularPairFlag(pkAtWar, m_uiTeam1, m_uiTeam2);
                            Module1.SetTriangularBit(pkAtWar, m_uiTeam1, m_uiTeam2, m_bNewValue);

                            // Set open borders and defensive pact to false.
                            if (m_bNewValue == true && m_bOldValue == false)
                            {
                                // Treaties are cleared only on a change from peace to war; setting
                                // war again while already at war leaves them as they are. For
                                // example, if teams 0 and 1 have open borders and no pact,
                                // declaring war between them creates exactly one sub-command,
                                // which clears open borders.
                                bool bOpenBorder = Module1.GetDiplomacyPairFlag(&pkMap->m_openBorders, m_uiTeam1, m_uiTeam2);
                                bool bDefPact = Module1.GetDiplomacyPairFlag(&pkMap->m_defensivePact, m_uiTeam1, m_uiTeam2);
                                if (bOpenBorder == true || bDefPact == true)
                                {
                                    m_pmSubCommands = new List<ChangeDiplomacy>();
                                    if (bOpenBorder == true)
                                    {
                                        // Every sub-command sets its flag to false, and the
                                        // cascades fire only when a flag is set to true, so
                                        // nesting never goes deeper than one level.
                                        ChangeDiplomacy pmSubCommand = new ChangeDiplomacy(DiplomacyType.DIPLO_OPEN_BORDERS, m_uiTeam1, m_uiTeam2, false);
                                        // The sub-command runs at once on the same map and keeps
                                        // its own old value and map for its Undo.
                                        pmSubCommand.Do(pmMap);
                                        m_pmSubCommands.Add(pmSubCommand);
                                    }
                                    if (bDefPact == true)
                                    {
                                        ChangeDiplomacy pmSubCommand = new ChangeDiplomacy(DiplomacyType.DIPLO_DEFENSIVE_PACT, m_uiTeam1, m_uiTeam2, false);
                                        pmSubCommand.Do(pmMap);
                                        m_pmSubCommands.Add(pmSubCommand);
                                    }
                                }
                            }
                            break;
                        }
                    case (DiplomacyType.DIPLO_PERMANENT_WAR_OR_PEACE):
                        {
                            // Like contact, this flag has no linked flags: it is read and set with
                            // no side changes.
                            DiplomacyTable* pkPermanentWarOrPeace = &pkMap->m_isPermanentWarOrPeace;
                            m_bOldValue = Module1.GetDiplomacyPairFlag(pkPermanentWarOrPeace, m_uiTeam1, m_uiTeam2);
                            Module1.SetTriangularBit(pkPermanentWarOrPeace, m_uiTeam1, m_uiTeam2, m_bNewValue);
                            break;
                        }
                    case (DiplomacyType.DIPLO_OPEN_BORDERS):
                        {
                            DiplomacyTable* pkOpenBorders = &pkMap->m_openBorders;
                            m_bOldValue = Module1.GetDiplomacyPairFlag(pkOpenBorders, m_uiTeam1, m_uiTeam2);
                            Module1.SetTriangularBit(pkOpenBorders, m_uiTeam1, m_uiTeam2, m_bNewValue);

                            // Do not allow open borders and at war at the same time, so as to make map playable.
                            if (m_bNewValue == true && m_bOldValue == false && Module1.GetTriangularPairFlag(&pkMap->m_isAtWar, m_uiTeam1, m_uiTeam2))
                            {
                                // War is ended only when borders newly open; setting open borders
                                // that were already open leaves the war flag untouched.
                                m_pmSubCommands = new List<ChangeDiplomacy>();
                                ChangeDiplomacy pmSubCommand = new ChangeDiplomacy(DiplomacyType.DIPLO_AT_WAR, m_uiTeam1, m_uiTeam2, false);
                                pmSubCommand.Do(pmMap);
                                m_pmSubCommands.Add(pmSubCommand);
                            }
                            break;
                        }
                    case (DiplomacyType.DIPLO_DEFENSIVE_PACT):
                        {
                            DiplomacyTable* pkDefensivePacts = &pkMap->m_defensivePact;
                            m_bOldValue = Module1.GetDiplomacyPairFlag(pkDefensivePacts, m_uiTeam1, m_uiTeam2);
                            Module1.SetTriangularBit(pkDefensivePacts, m_uiTeam1, m_uiTeam2, m_bNewValue);

                            // Do not allow defensive pact and at war at the same time, so as to make map playable.
                            if (m_bNewValue == true && m_bOldValue == false && Module1.GetTriangularPairFlag(&pkMap->m_isAtWar, m_uiTeam1, m_uiTeam2))
                            {
                                // This mirrors the open-borders case: a pact newly made between
                                // teams at war ends their war through a sub-command that Undo
                                // restores.
                                m_pmSubCommands = new List<ChangeDiplomacy>();
                                ChangeDiplomacy pmSubCommand = new ChangeDiplomacy(DiplomacyType.DIPLO_AT_WAR, m_uiTeam1, m_uiTeam2, false);
                                pmSubCommand.Do(pmMap);
                                m_pmSubCommands.Add(pmSubCommand);
                            }
                            break;
                        }
                }
            }
        }

        internal sealed override unsafe void Undo()
        {
            // Uses the map kept by Do, so Do must have run first.
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();

            uint uiNumTeams = pkMap->m_uiNumTeams;
            // If the team count has dropped below either index since Do, neither this flag nor any
            // of the side changes is restored.
            if (m_uiTeam1 < uiNumTeams && m_uiTeam2 < uiNumTeams)
            {
                switch (m_eDiploType)
                {
                    case (DiplomacyType.DIPLO_IN_CONTACT):
                        {
                            // Writes back the value read in Do, even when the set in Do changed
                            // nothing.
                            Module1.SetTriangularBit(&pkMap->m_inContact, m_uiTeam1, m_uiTeam2, m_bOldValue);
                            break;
                        }
                    case (DiplomacyType.DIPLO_AT_WAR):
                        {
                            Module1.SetTriangularBit(&pkMap->m_isAtWar, m_uiTeam1, m_uiTeam2, m_bOldValue);
                            break;
                        }
                    case (DiplomacyType.DIPLO_PERMANENT_WAR_OR_PEACE):
                        {
                            Module1.SetTriangularBit(&pkMap->m_isPermanentWarOrPeace, m_uiTeam1, m_uiTeam2, m_bOldValue);
                            break;
                        }
                    case (DiplomacyType.DIPLO_OPEN_BORDERS):
                        {
                            Module1.SetTriangularBit(&pkMap->m_openBorders, m_uiTeam1, m_uiTeam2, m_bOldValue);
                            break;
                        }
                    case (DiplomacyType.DIPLO_DEFENSIVE_PACT):
                        {
                            Module1.SetTriangularBit(&pkMap->m_defensivePact, m_uiTeam1, m_uiTeam2, m_bOldValue);
                            break;
                        }
                }

                // Submodifications
                if (m_pmSubCommands != null)
                {
                    // Undo our instanteneously applied commands
                    foreach (ChangeDiplomacy pmSubCommand in m_pmSubCommands)
                    {
                        // Each sub-command restores only its own flag, and Undo never cascades.
                        // Once the main flag and all side flags are back, the pair is exactly as
                        // it was before Do. For example, undoing a war that cleared open borders
                        // sets war back to false and then open borders back to true.
                        pmSubCommand.Undo();
                    }
                }
            }
        }

        protected sealed override string GenerateDescription()
        {
            switch (m_eDiploType)
            {
                case (DiplomacyType.DIPLO_IN_CONTACT):
                    {
                        if (m_bNewValue == true)
                        {
                            // Teams are shown one-based: indices 0 and 2 read "Teams 1 and 3 in
                            // contact".
                            return string.Format("Teams {0} and {1} in contact", m_uiTeam1 + 1, m_uiTeam2 + 1);
                        }
                        else
                        {
                            return string.Format("Teams {0} and {1} not in contact", m_uiTeam1 + 1, m_uiTeam2 + 1);
                        }
                    }
                case (DiplomacyType.DIPLO_AT_WAR):
                    {
                        if (m_bNewValue == true)
                        {
                            return string.Format("Teams {0} and {1} at war", m_uiTeam1 + 1, m_uiTeam2 + 1);
                        }
                        else
                        {
                            return string.Format("Teams {0} and {1} at peace", m_uiTeam1 + 1, m_uiTeam2 + 1);
                        }
                    }
                case (DiplomacyType.DIPLO_PERMANENT_WAR_OR_PEACE):
                    {
                        if (m_bNewValue == true)
                        {
                            return string.Format("Teams {0} and {1} at permanent war/peace", m_uiTeam1 + 1, m_uiTeam2 + 1);
                        }
                        else
                        {
                            return string.Format("Teams {0} and {1} not at permanent war/peace", m_uiTeam1 + 1, m_uiTeam2 + 1);
                        }
                    }
                case (DiplomacyType.DIPLO_OPEN_BORDERS):
                    {
                        if (m_bNewValue == true)
                        {
                            return string.Format("Open borders for teams {0} and {1}", m_uiTeam1 + 1, m_uiTeam2 + 1);
                        }
                        else
                        {
                            return string.Format("No open borders for teams {0} and {1}", m_uiTeam1 + 1, m_uiTeam2 + 1);
                        }
                    }
                case (DiplomacyType.DIPLO_DEFENSIVE_PACT):
                    {
                        if (m_bNewValue == true)
                        {
                            return string.Format("Defensive pact for teams {0} and {1}", m_uiTeam1 + 1, m_uiTeam2 + 1);
                        }
                        else
                        {
                            return string.Format("No defensive pact for teams {0} and {1}", m_uiTeam1 + 1, m_uiTeam2 + 1);
                        }
                    }
            }

            // Reached only for a diplomacy type that none of the cases above handles.
            return "Change Diplomacy";
        }
    }
}
