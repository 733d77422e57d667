/*
 * Value struct holding a world type's Type and Name strings.
 */
using System;

namespace WorldBuilderEngine
{
public struct WorldType
{
   public String Type;
   public String Name;
}
}
