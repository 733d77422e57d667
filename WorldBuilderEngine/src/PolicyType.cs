/*
 * Value struct holding a policy's Type and Name strings.
 */
using System;

namespace WorldBuilderEngine
{
public struct PolicyType
{
   public String Type;
   public String Name;
}
}
