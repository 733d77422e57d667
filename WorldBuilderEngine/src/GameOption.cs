/*
 * A game option's Type and Name, plus whether it starts switched on.
 */
using System;

namespace WorldBuilderEngine
{
public struct GameOption
{
   public String Type;
   public String Name;
   public bool   Default;
}
}
