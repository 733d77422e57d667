/*
 * Enumerates diplomacy states, numbered from 0 in declaration order.
 */
namespace WorldBuilderEngine
{
public enum DiplomacyType
{
   DIPLO_IN_CONTACT = 0,
   DIPLO_AT_WAR,
   DIPLO_PERMANENT_WAR_OR_PEACE,
   DIPLO_OPEN_BORDERS,
   DIPLO_DEFENSIVE_PACT,
   /// <summary>
   /// Equals 5, the count of the states declared before it.
   /// </summary>
   DIPL0_TYPE_COUNT
}
}
