/*
 * Describes a feature for creation: its Type, Name, Texture, per-terrain booleans and five
 * placement flags.
 */
using System;

namespace WorldBuilderEngine
{
public struct FeatureCreationInfo
{
   public String Type;
   public String Name;

   public String Texture;
   public bool[] TerrainBooleans;

   public bool bNoCoast;
   public bool bRequiresFlatLand;
   public bool bNoAdjacent;
   public bool bNoRiver;
   public bool bRequiresRiver;
}
}
