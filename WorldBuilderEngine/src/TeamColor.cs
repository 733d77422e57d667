/*
 * Pairs a team color's Type with a primary and a secondary Color.
 */
using System;
using System.Drawing;

namespace WorldBuilderEngine
{
public struct TeamColor
{
   public String Type;
   public Color  PrimaryColor;
   public Color  SecondaryColor;
}
}
