/*
 * Value struct holding a handicap's Type and Name strings.
 */
using System;

namespace WorldBuilderEngine
{
public struct HandicapType
{
   public String Type;
   public String Name;
}
}
