using System;

namespace WorldBuilderEngine
{
    /// <summary>
    /// Brushes append plots to a PlotSet the caller owns rather than returning one, so several
    /// calls can add to the same set.
    /// </summary>
    public interface IMapBrush
    {
        /// The current size of this brush.
        uint Size { get; set; }
        /// The default brush size.
        uint DefaultSize { get; }
        
        /// Get the plots that this brush is intended to affect based on its center and map size.
        /// This brush will add the plot locations to the given lists.
        ///
        /// bWorldWrap -	 Should we wrap around the world map?  If so, plot locations it wraps to
        ///					 should be added with the wrapped locations (if you want to affect plots across the edge)
        void GetPlots(MapSize kMapSize, MapLocation kCenter, bool bWorldWrap, PlotSet pmPlots);

        /// <summary>
        /// Pairs a display name with a brush size; ToString returns the name so list controls show
        /// it.
        /// </summary>
        struct SizeDescriptor
        {
            public string Name;
            public UInt32 Size;
            public override String ToString() { return Name; }
        }

        // Get the default sizes available for this brush.
        SizeDescriptor[] GetDefaultSizes();
    }
}
