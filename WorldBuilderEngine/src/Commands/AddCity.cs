/*
 * Places a city on a plot as an undoable command and gives the plot's culture to the city's owner.
 * A city already on the plot is first taken off through a nested RemoveCity. Undo removes the new
 * city, restores the old culture owner and then undoes that nested RemoveCity. Plots off the map
 * make Do and Undo both do nothing.
 */
using System;

namespace WorldBuilderEngine.Commands
{
    public sealed class AddCity : Command
    {
        private Map m_pmMap;
        private MapLocation m_kPlot;
        private string m_sName;
        private uint m_uiOwner;
        private uint m_uiOldCulture;
        private RemoveCity m_pmRemovedCity;
        private bool m_bOnMap;

        /// <summary>
        /// uiOwner is numbered as the map numbers owners: a major player, or 32 + a city state.
        /// </summary>
        public AddCity(MapLocation kPlot, string sName, uint uiOwner)
        {
            m_kPlot = kPlot;
            m_sName = sName;
            m_uiOwner = uiOwner;
        }

        /// <summary>
        /// A new city has one citizen and full health; a name the mod knows is kept as its key.
        /// The plot's culture goes to the owner.
        /// </summary>
        internal override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            m_bOnMap = PlotRules.IsOnMap(pkMap, m_kPlot);
            if (!m_bOnMap)
            {
                return;
            }

            // Reset on each Do, so Undo only restores a city that this run actually removed.
            m_pmRemovedCity = null;
            if (pkMap->GetCity(m_kPlot.X, m_kPlot.Y) != null)
            {
                m_pmRemovedCity = new RemoveCity(m_kPlot);
                m_pmRemovedCity.Do(pmMap);
            }

            CvWorldBuilderMap.City* pkCity = pkMap->AddCity();
            if (pkCity != null)
            {
                pkCity->m_szName.Set(m_sName);
                pkCity->m_ucOwner = (byte)m_uiOwner;
                // Bit 0 of the flags is the one EditCity reads as NameLocalized. It is set when
                // the mod returns a display name for m_sName, and clear when it returns null or
                // empty.
                pkCity->m_ucFlags = (byte)(String.IsNullOrEmpty(pmMap.Mod.GetCityName(m_sName)) ? 0 : 1);
                pkCity->m_sPopulation = 1;
                // On the scale EditCity uses, 100000 reads back as health 1.0.
                pkCity->m_iHealth = 100000;
                pkCity->m_usX = (ushort)m_kPlot.X;
                pkCity->m_usY = (ushort)m_kPlot.Y;
            }

            CvWorldBuilderMap.PlotScenarioData* pkData = pkMap->GetPlotScenarioData(m_kPlot.X, m_kPlot.Y);
            // Kept before the change so Undo can hand the plot back to its former culture owner,
            // even when AddCity returned no city.
            m_uiOldCulture = pkData->m_ucCultureOwner;
            pkData->m_ucCultureOwner = (byte)m_uiOwner;
        }

        internal override unsafe void Undo()
        {
            RenderableMap* pkMap = m_pmMap.GetUnmanaged();
            if (!m_bOnMap)
            {
                return;
            }

            pkMap->GetPlotScenarioData(m_kPlot.X, m_kPlot.Y)->m_ucCultureOwner = (byte)m_uiOldCulture;
            pkMap->RemoveCity(pkMap->GetCity(m_kPlot.X, m_kPlot.Y));
            if (m_pmRemovedCity != null)
            {
                m_pmRemovedCity.Undo();
            }
        }

        protected override string GenerateDescription()
        {
            // Needs Do to have run first, since m_pmMap is only set there; a name the mod shows as
            // "Rome" gives "Add Rome at" followed by the plot.
            string sDisplayName = m_pmMap.Mod.GetCityName(m_sName);
            if (String.IsNullOrEmpty(sDisplayName))
            {
                sDisplayName = m_sName;
            }

            return String.Format("Add {0} at {1}", sDisplayName, m_kPlot);
        }
    }
}
