using System.Runtime.InteropServices;

/// <summary>
/// Bits for the unordered pairs of 96 teams, laid out as DiplomacyTable.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 576)]
public struct TriangularBitsB
{
}
