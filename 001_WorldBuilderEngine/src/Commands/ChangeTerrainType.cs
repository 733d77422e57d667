using System.Runtime.CompilerServices;

namespace WorldBuilderEngine.Commands
{
    // Sub-command for each plot to change type 
    struct ChangeTerrainTypeSubCommand
    {
        // Input variables.
        MapLocation m_kPlot;
        byte m_byNewType;

        // Change variables.
        PlotData m_kOldPlotData;

        public MapLocation Plot { get { return m_kPlot; } }
        /// <summary>
        /// : this() zero-fills m_kOldPlotData first, since a struct constructor must assign every
        /// field.
        /// </summary>
        public ChangeTerrainTypeSubCommand(MapLocation kPlot, uint uiType) : this()
        {
            m_kPlot = kPlot;
            // Only the low 8 bits of the type are kept; e.g. 260 is stored as 4.
            m_byNewType = (byte)uiType;
        }
    };

    // Change a set of plots to a type
    public sealed class ChangeTerrainType : Command
    {
        // Input variables.
        ChangeTerrainTypeSubCommand m_kSubCommand;
        Map m_pmMap;
        bool m_bFirstTime;
        byte m_byOldContinentType;
        byte m_byNewContinentType;

        ValidateCoastlines m_kCoastlineValidation;
        ValidateRivers m_kRiverValidation;

        protected sealed override string GenerateDescription()
        {
            return m_kSubCommand.GenerateDescription();
        }
    }
}
