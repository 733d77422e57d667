using System.Runtime.InteropServices;

/// <summary>
/// Bits for the unordered pairs of 96 teams, pair (high, low) at high * (high - 1) / 2 + low.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 576)]
public struct DiplomacyTable
{
}
