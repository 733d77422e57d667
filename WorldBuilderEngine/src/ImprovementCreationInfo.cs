/*
 * Describes an improvement for creation: Type, Name, Texture, a water flag, and per-resource and
 * per-terrain booleans.
 */
using System;

namespace WorldBuilderEngine
{
public struct ImprovementCreationInfo
{
   public String Type;
   public String Name;

   public String Texture;

   public bool   WaterImprovement;
   public bool[] ResourceBooleans;
   public bool[] TerrainBooleans;
}
}
