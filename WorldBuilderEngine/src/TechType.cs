/*
 * A tech's Type and Name strings, plus its era as an int.
 */
using System;

namespace WorldBuilderEngine
{
public struct TechType
{
   public String Type;
   public String Name;
   public int    Era;
}
}
