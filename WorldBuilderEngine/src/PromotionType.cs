/*
 * Value struct holding a promotion's Type and Name strings.
 */
using System;

namespace WorldBuilderEngine
{
public struct PromotionType
{
   public String Type;
   public String Name;
}
}
