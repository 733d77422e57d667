/*
 * Enables or disables one victory type as an undoable command. Do finds the type by name in the
 * mod's list and uses that position as a bit in the map's narrow victory bit set, keeping the
 * bit's former state for Undo. The description names the type from the mod, falling back to
 * "Victory Type" when there is no map, no mod or no match.
 */
using System;

namespace WorldBuilderEngine.Commands
{
    public sealed class SetVictoryType : Command
    {
        private Map m_pmMap;
        private string m_sVictoryType;
        private bool m_bEnabled;
        private bool m_bWasEnabled;
        // The victory type's place in the mod's list, which is its bit in the map's victory
        // types; -1 when the mod has no such type, and then nothing changes.
        private int m_iIndex;

        public SetVictoryType(string sVictoryType, bool bEnabled)
        {
            m_sVictoryType = sVictoryType;
            m_bEnabled = bEnabled;
            m_iIndex = -1;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            m_iIndex = -1;

            VictoryType[] pmaTypes = (pmMap.Mod != null) ? pmMap.Mod.VictoryTypes : null;
            if (pmaTypes != null)
            {
                // Only the first 256 types are searched, half the 512 searched for game options; a
                // type further down counts as missing.
                for (int i = 0; i < pmaTypes.Length && i < 256; ++i)
                {
                    if (pmaTypes[i].Type == m_sVictoryType)
                    {
                        m_iIndex = i;
                        break;
                    }
                }
            }

            if (m_iIndex >= 0)
            {
                StdLib.BitSetNarrow* pkBits = &pmMap.GetUnmanaged()->m_bitVictoryTypes;
                m_bWasEnabled = Module1.IsBitSetNarrow(pkBits, (uint)m_iIndex);
                // The victory types use a narrow set, so the narrow read and SetBitAt are used
                // here rather than the wide calls of the game option and building commands.
                Module1.SetBitAt(pkBits, (uint)m_iIndex, m_bEnabled);
            }
        }

        internal sealed override unsafe void Undo()
        {
            if (m_iIndex >= 0)
            {
                Module1.SetBitAt(&m_pmMap.GetUnmanaged()->m_bitVictoryTypes, (uint)m_iIndex, m_bWasEnabled);
            }
        }

        protected override string GenerateDescription()
        {
            VictoryType kFoundType = new VictoryType();
            kFoundType.Name = "Victory Type";
            if (m_pmMap != null &&
                m_pmMap.Mod != null &&
                m_pmMap.Mod.VictoryTypes != null)
            {
                foreach (VictoryType kType in m_pmMap.Mod.VictoryTypes)
                {
                    if (kType.Type == m_sVictoryType)
                    {
                        kFoundType = kType;
                        break;
                    }
                }
            }

            if (m_bEnabled)
            {
                // A found type named X gives "Enabled X Victory", or "Disabled X Victory" when
                // disabled.
                return String.Format("Enabled {0} Victory", kFoundType.Name);
            }
            else
            {
                return String.Format("Disabled {0} Victory", kFoundType.Name);
            }
        }
    }
}
