using System;

namespace WorldBuilderEngine.Commands
{
    // Sub-command for each plot to change type 
    unsafe struct ChangeFeatureTypeSubCommand
    {
        // Input variables. 
        MapLocation m_kPlot;
        uint m_uiNewType;

        // Change variables.
        PlotData m_kOldPlotData;

        public ChangeFeatureTypeSubCommand(MapLocation kPlot, uint uiType) : this()
        {
            m_kPlot = kPlot;
            m_uiNewType = uiType;
        }

        public MapLocation GetPlot() { return m_kPlot; }
        public uint GetFeatureType() { return m_uiNewType; }

        /// <summary>
        /// Keeps the plot as it was, then sets the feature where the mod's rules allow it; when
        /// they do not and compatibility is forced, the plot is first made to fit (its terrain,
        /// its height, the rivers on its edges, removed through kRivers). A type of 255 or more
        /// clears the feature. False, with the plot left for the caller to restore, when the
        /// feature cannot go there.
        /// </summary>
        public bool Do(Map pmMap, bool bForceCompatibility, ref ValidateRivers kRivers)
        {
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            uint x = m_kPlot.X;
            uint y = m_kPlot.Y;
            m_kOldPlotData = PlotRules.Snapshot(pkMap, x, y);

            CvWorldBuilderMap.PlotMapData* pkPlot = pkMap->GetPlot(x, y);
            if (m_uiNewType >= PlotRules.NoType)
            {
                pkPlot->m_ucFeature = PlotRules.NoType;
                return true;
            }

            if (!PlotRules.CanPlaceFeature(pmMap.Mod, pkMap, x, y, m_uiNewType, false))
            {
                if (!bForceCompatibility || !PlotRules.ApplyFeature(pmMap.Mod, pkMap, x, y, m_uiNewType, false, ref kRivers))
                {
                    return false;
                }
            }

            pkPlot->m_ucFeature = (byte)m_uiNewType;
            if (bForceCompatibility)
            {
                PlotRules.RemoveMisfits(pmMap.Mod, pkMap, x, y);
            }
            return true;
        }

        public void Undo(Map pmMap)
        {
            m_kOldPlotData.ToUnmanaged(pmMap.GetUnmanaged()->GetPlot(m_kPlot.X, m_kPlot.Y));
        }

        public string GenerateDescription()
        {
            if (m_uiNewType >= PlotRules.NoType)
            {
                return String.Format("Remove feature at {0}", m_kPlot);
            }
            return String.Format("Change feature at {0}", m_kPlot);
        }
    }

    // Change a set of plots to a type
    
    public sealed class ChangeFeatureType : Command
    {
        // Input variables. 
        Map m_pmMap;
        /// <summary>
        /// One command per plot: the sub-command holds the plot, the new feature type and the plot
        /// data from before the change.
        /// </summary>
        ChangeFeatureTypeSubCommand m_kSubCommand;
        ValidateCoastlines m_kCoastlineValidator;
        ValidateRivers m_kRiverValidator;

        // True if we should force map compatibility.  Won't change over undos.
        bool m_bForceCompatibility;

        // False when the plot is off the map or the feature was refused: nothing changed.
        bool m_bApplied;

        public ChangeFeatureType(MapLocation kPlot, uint uiFeatureType, bool bForceCompatibility)
        {
            m_kSubCommand = new ChangeFeatureTypeSubCommand(kPlot, uiFeatureType);
            m_bForceCompatibility = bForceCompatibility;
        }

        /// <summary>
        /// True once Do has changed the map; false when the rules refused the feature.
        /// </summary>
        internal bool Applied
        {
            get { return m_bApplied; }
        }

        /// <summary>
        /// When compatibility is forced, the rivers and then the coast are fixed after the plot
        /// is; Undo takes them back in the reverse order.
        /// </summary>
        internal sealed override unsafe void Do(Map pmMap)
        {
            m_pmMap = pmMap;
            RenderableMap* pkMap = pmMap.GetUnmanaged();
            MapLocation kPlot = m_kSubCommand.GetPlot();

            m_kRiverValidator.Reset();
            m_kCoastlineValidator.Reset();
            m_bApplied = false;
            if (!PlotRules.IsOnMap(pkMap, kPlot))
            {
                return;
            }

            if (!m_kSubCommand.Do(pmMap, m_bForceCompatibility, ref m_kRiverValidator))
            {
                m_kRiverValidator.Undo(pkMap);
                m_kSubCommand.Undo(pmMap);
                return;
            }
            m_bApplied = true;

            if (m_bForceCompatibility)
            {
                m_kRiverValidator.Validate(pmMap.Mod, pkMap, kPlot.X, kPlot.Y);
                m_kCoastlineValidator.Validate(pmMap.Mod, pkMap, kPlot.X, kPlot.Y);
            }
        }

        /// <summary>
        /// Coastline and river fixes are reverted only when compatibility was forced, and before
        /// the feature itself is undone.
        /// </summary>
        internal sealed override unsafe void Undo()
        {
            if (!m_bApplied)
            {
                return;
            }

            // Fix up our coastlines
            if (m_bForceCompatibility)
            {
                RenderableMap* pkMap = m_pmMap.GetUnmanaged();
                m_kCoastlineValidator.Undo(pkMap);

                // Fix up our rivers
                m_kRiverValidator.Undo(pkMap);
            }

            // Undo the subcommand.
            m_kSubCommand.Undo(m_pmMap);
        }

        protected sealed override string GenerateDescription()
        {
            return m_kSubCommand.GenerateDescription();
        }
    }
}
