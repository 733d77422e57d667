/*
 * Describes a terrain for creation: Type, Name, Texture and a water flag.
 */
using System;

namespace WorldBuilderEngine
{
public struct TerrainCreationInfo
{
   public String Type;
   public String Name;

   public String Texture;

   public bool Water;
}
}
