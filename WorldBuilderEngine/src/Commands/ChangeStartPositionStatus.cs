/*
 * Marks or unmarks one plot as a start position and sets the plot's culture owner as an undoable
 * command. When the owner is a player, that player's start coordinates are updated as well. Do
 * records the plot's old flag, its old owner and the player's old start, and Undo puts all three
 * back. A plot off the map makes both Do and Undo do nothing.
 */
namespace WorldBuilderEngine.Commands
{
    //< Change the start position of a player
    public sealed class ChangeStartPositionStatus : Command
    {
        // Input variables.
        Map m_pmMap;
        MapLocation m_kPlot;
        MapLocation m_kOldPlayerStartPosition;
        bool m_bStartPosition;
        bool m_bOldStartPosition;
        byte m_byOwner;
        byte m_byOldOwner;
        /// <summary>
        /// Set by Do; Undo acts only when the plot was on the map.
        /// </summary>
        bool m_bOnMap;

        /// <summary>
        /// Marks (or unmarks) the plot as the start position of a player, numbered as owners are
        /// (city states from 32); the plot's culture goes to byOwner.
        /// </summary>
        public ChangeStartPositionStatus(MapLocation kPlot, bool bStartPosition, byte byOwner)
        {
            m_kPlot = kPlot;
            m_bStartPosition = bStartPosition;
            m_byOwner = byOwner;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            CvWorldBuilderMap* pkMap = pmMap.GetUnmanaged();
            m_bOnMap = PlotRules.IsOnMap(pkMap, m_kPlot);
            if (!m_bOnMap)
            {
                return;
            }

            CvWorldBuilderMap.PlotScenarioData* pkData = pkMap->GetPlotScenarioData(m_kPlot.X, m_kPlot.Y);
            // Only the StartPosition bit is read; SetPlot leaves all other flag bits as they are.
            m_bOldStartPosition = (pkData->m_ucFlags & (byte)CvWorldBuilderMap.PlotScenarioData.Flags.StartPosition) != 0;
            m_byOldOwner = pkData->m_ucCultureOwner;
            SetPlot(pkData, m_bStartPosition, m_byOwner);

            // If byOwner names no player, only the plot's flag and culture owner change.
            if (pkMap->IsPlayer(m_byOwner))
            {
                CvWorldBuilderMap.Player* pkPlayer = pkMap->GetPlayer(m_byOwner);
                // A start of -1 is kept as a large unsigned value and cast back to -1 in Undo, so
                // "no start" survives the round trip.
                m_kOldPlayerStartPosition = new MapLocation((uint)pkPlayer->m_iStartPosX, (uint)pkPlayer->m_iStartPosY);
                if (m_bStartPosition)
                {
                    pkPlayer->m_iStartPosX = (int)m_kPlot.X;
                    pkPlayer->m_iStartPosY = (int)m_kPlot.Y;
                }
                else if (m_kOldPlayerStartPosition.Equals(m_kPlot))
                {
                    // Unmarking the player's own start leaves it with none.
                    pkPlayer->m_iStartPosX = -1;
                    pkPlayer->m_iStartPosY = -1;
                }
            }
        }

        internal sealed override unsafe void Undo()
        {
            CvWorldBuilderMap* pkMap = m_pmMap.GetUnmanaged();
            if (!m_bOnMap)
            {
                return;
            }

            SetPlot(pkMap->GetPlotScenarioData(m_kPlot.X, m_kPlot.Y), m_bOldStartPosition, m_byOldOwner);
            // Restores the start of the player named by the new owner, which is the one Do
            // changed, not the plot's old culture owner.
            if (pkMap->IsPlayer(m_byOwner))
            {
                CvWorldBuilderMap.Player* pkPlayer = pkMap->GetPlayer(m_byOwner);
                pkPlayer->m_iStartPosX = (int)m_kOldPlayerStartPosition.X;
                pkPlayer->m_iStartPosY = (int)m_kOldPlayerStartPosition.Y;
            }
        }

        static unsafe void SetPlot(CvWorldBuilderMap.PlotScenarioData* pkData, bool bStartPosition, byte byOwner)
        {
            byte byFlag = (byte)CvWorldBuilderMap.PlotScenarioData.Flags.StartPosition;
            // OR sets the StartPosition bit, and AND with its complement clears it; every other
            // bit keeps its value.
            pkData->m_ucFlags = (byte)(bStartPosition ? pkData->m_ucFlags | byFlag : pkData->m_ucFlags & ~byFlag);
            pkData->m_ucCultureOwner = byOwner;
        }

        protected sealed override string GenerateDescription()
        {
            return string.Format("Changed start position at {0}", m_kPlot);
        }
    }
}
