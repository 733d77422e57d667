using System;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Undoable city founding; also keeps the plot's earlier culture and any city it displaced for
    /// Undo.
    /// </summary>
    public sealed class AddCity : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private string m_sName;
        private uint m_uiOwner;
        private uint m_uiOldCulture;
        private RemoveCity m_pmRemovedCity;

        protected override string GenerateDescription()
        {
            // Requires Map and Mod to be set; the lookup result is only used when non-empty.
            string sDisplayName = m_pmMap.Mod.GetCityName(m_sName);
            if (String.IsNullOrEmpty(sDisplayName))
            {
                // Falls back to the raw stored name when the mod gives no display name.
                sDisplayName = m_sName;
            }

            return String.Format("Add {0} at {1}", sDisplayName, m_kPlot);
        }
    }
}
