/*
 * Describes a resource for creation: Type, Name, Texture, a class number, and per-terrain,
 * per-feature and feature-terrain booleans.
 */
using System;

namespace WorldBuilderEngine
{
public struct ResourceCreationInfo
{
   public String Type;
   public String Name;

   public String Texture;

   public int ResourceClass;

   public bool[] TerrainBooleans;
   public bool[] FeatureBooleans;
   public bool[] FeatureTerrainBooleans;
}
}
