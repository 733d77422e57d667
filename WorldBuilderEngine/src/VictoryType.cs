/*
 * Value struct holding a victory type's Type and Name strings.
 */
using System;

namespace WorldBuilderEngine
{
public struct VictoryType
{
   public String Type;
   public String Name;
}
}
