using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable toggle of one game option, remembering whether it was on before.
    /// </summary>
    public sealed class SetGameOption : Command
    {
        private Map m_pmMap;
        private string m_sOption;
        private bool m_bOn;
        private bool m_bWasOn;

        protected override string GenerateDescription()
        {
            // Fallback entry so the label still reads sensibly when the map, mod or option list is
            // missing or holds no matching type.
            GameOption kFoundOption = new GameOption();
            kFoundOption.Name = "Game Option";
            if (m_pmMap != null &&
                m_pmMap.Mod != null &&
                m_pmMap.Mod.GameOptions != null)
            {
                // First option whose Type equals the stored key wins; duplicates after it are
                // ignored.
                foreach (GameOption kOption in m_pmMap.Mod.GameOptions)
                {
                    if (kOption.Type == m_sOption)
                    {
                        kFoundOption = kOption;
                        break;
                    }
                }
            }

            // An enabled option is shown by its name alone, a disabled one gets an " Off" suffix.
            if (m_bOn)
            {
                return kFoundOption.Name;
            }
            else
            {
                return String.Format("{0} Off", kFoundOption.Name);
            }
        }
    }
}
