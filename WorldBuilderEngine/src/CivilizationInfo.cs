using System;

namespace WorldBuilderEngine
{
/// <summary>
/// Civilization definition, holding its team color category and its city name lists.
/// </summary>
public struct CivilizationInfo
{
   /// <summary>
   /// The type of leader
   /// </summary>
   public String Type;

   /// <summary>
   /// The civilization name
   /// </summary>
   public String Name;

   /// <summary>
   /// The category of the team color
   /// </summary>
   public String TeamColor;

   /// <summary>
   /// An array of all city names
   /// </summary>
   public String[] CityNames;

   /// <summary>
   /// An array of all city locational names
   /// </summary>
   public String[] CityLocNames;
}
}
