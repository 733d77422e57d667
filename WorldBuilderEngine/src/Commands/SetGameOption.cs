/*
 * Turns one game option on or off as an undoable command. Do looks the option up by type in the
 * mod's list. Its position there is the bit set or cleared in the map's game options, and the
 * bit's former state is kept for Undo. The description shows the option's name from the mod, or
 * "Game Option" when it cannot be found.
 */
using System;

namespace WorldBuilderEngine.Commands
{
    public sealed class SetGameOption : Command
    {
        private Map m_pmMap;
        private string m_sOption;
        private bool m_bOn;
        private bool m_bWasOn;
        // The option's place in the mod's list, which is its bit in the map's game options; -1
        // when the mod has no such option, and then nothing changes.
        private int m_iIndex;

        public SetGameOption(string sOption, bool bOn)
        {
            m_sOption = sOption;
            m_bOn = bOn;
            m_iIndex = -1;
        }

        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            // Reset on each Do, so the index always comes from the current search; a failed search
            // makes this Do and the following Undo change nothing.
            m_iIndex = -1;

            GameOption[] pmaOptions = (pmMap.Mod != null) ? pmMap.Mod.GameOptions : null;
            if (pmaOptions != null)
            {
                // Only the first 512 entries are searched, and an option further down is treated
                // as absent.
                for (int i = 0; i < pmaOptions.Length && i < 512; ++i)
                {
                    if (pmaOptions[i].Type == m_sOption)
                    {
                        m_iIndex = i;
                        break;
                    }
                }
            }

            if (m_iIndex >= 0)
            {
                StdLib.BitSetWide* pkBits = &pmMap.GetUnmanaged()->m_bitGameOptions;
                m_bWasOn = Module1.IsBitSetWide(pkBits, (uint)m_iIndex);
                Module1.SetBitAtLarge(pkBits, (uint)m_iIndex, m_bOn);
            }
        }

        internal sealed override unsafe void Undo()
        {
            if (m_iIndex >= 0)
            {
                Module1.SetBitAtLarge(&m_pmMap.GetUnmanaged()->m_bitGameOptions, (uint)m_iIndex, m_bWasOn);
            }
        }

        protected override string GenerateDescription()
        {
            GameOption kFoundOption = new GameOption();
            kFoundOption.Name = "Game Option";
            if (m_pmMap != null &&
                m_pmMap.Mod != null &&
                m_pmMap.Mod.GameOptions != null)
            {
                foreach (GameOption kOption in m_pmMap.Mod.GameOptions)
                {
                    if (kOption.Type == m_sOption)
                    {
                        kFoundOption = kOption;
                        break;
                    }
                }
            }

            if (m_bOn)
            {
                // An option named X gives "X" when turned on, or "X Off" when turned off.
                return kFoundOption.Name;
            }
            else
            {
                return String.Format("{0} Off", kFoundOption.Name);
            }
        }
    }
}
