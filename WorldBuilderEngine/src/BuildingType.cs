/*
 * Plain value struct pairing a building's Type string with its Name string.
 */
using System;

namespace WorldBuilderEngine
{
public struct BuildingType
{
   public string Type;
   public string Name;
}
}
