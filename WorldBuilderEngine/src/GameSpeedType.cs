/*
 * Value struct holding a game speed's Type and Name strings.
 */
using System;

namespace WorldBuilderEngine
{
public struct GameSpeedType
{
   public string Type;
   public string Name;
}
}
