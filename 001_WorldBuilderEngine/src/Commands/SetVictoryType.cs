using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable enabling or disabling of one victory type, remembering its prior state.
    /// </summary>
    public sealed class SetVictoryType : Command
    {
        private Map m_pmMap;
        private string m_sVictoryType;
        private bool m_bEnabled;
        private bool m_bWasEnabled;

        protected override string GenerateDescription()
        {
            // Placeholder name used when no victory type with the stored key is found.
            VictoryType kFoundType = new VictoryType();
            kFoundType.Name = "Victory Type";
            if (m_pmMap != null &&
                m_pmMap.Mod != null &&
                m_pmMap.Mod.VictoryTypes != null)
            {
                // Stops at the first match, so a later duplicate Type never supplies the name.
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
                return String.Format("Enabled {0} Victory", kFoundType.Name);
            }
            else
            {
                return String.Format("Disabled {0} Victory", kFoundType.Name);
            }
        }
    }
}
