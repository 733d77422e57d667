/*
 * Value struct holding an era's Type and Name strings.
 */
using System;

namespace WorldBuilderEngine
{
public struct Era
{
   public String Type;
   public String Name;
}
}
