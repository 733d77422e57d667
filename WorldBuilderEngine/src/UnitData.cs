using System.Runtime.InteropServices;

/// <summary>
/// The mod's unit types: a change event at +0, the record vector at +32 (first +40, last +48,
/// end +56), the hold-events byte at +64.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
public struct UnitData
{
	[StructLayout(LayoutKind.Sequential, Size = 168)]
	public unsafe struct UnitType
	{
		public fixed sbyte m_szUnitType[64];
		public fixed sbyte m_szTexture[64];
		public bool m_bMilitary;
		public bool m_bLandUnit;
	}
}
