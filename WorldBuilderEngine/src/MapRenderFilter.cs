/*
 * Twelve independent bool switches, one for each map layer its field names. Being a struct, a
 * filter is copied by value whenever it is passed or assigned.
 */
namespace WorldBuilderEngine
{
public struct MapRenderFilter
{
   public bool RenderGrid;
   public bool RenderContinentBorders;
   public bool RenderRivers;
   public bool RenderMountains;
   public bool RenderFeatures;
   public bool RenderNaturalWonders;
   public bool RenderResources;
   public bool RenderUnits;
   public bool RenderCities;
   public bool RenderCultureBorders;
   public bool RenderImprovements;
   public bool RenderRoutes;
}
}
