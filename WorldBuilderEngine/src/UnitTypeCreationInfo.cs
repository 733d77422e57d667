/*
 * Describes a unit type: Type, Name, Texture, and military and land flags.
 */
using System;

namespace WorldBuilderEngine
{
public struct UnitTypeCreationInfo
{
   public String Type;
   public String Name;
   public String Texture;

   public bool Military;
   public bool LandUnit;
}
}
