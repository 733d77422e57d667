using System.Runtime.InteropServices;

/// <summary>
/// The mod's improvement types: a change event at +0, the record vector at +32 (first +40, last
/// +48, end +56), the hold-events byte at +64.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
public struct ImprovementData
{
	/// <summary>
	/// Bit r of m_ulResources allows resource r, bit t of m_ulTerrains terrain t.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 192)]
	public unsafe struct ImprovementType
	{
		public fixed sbyte m_szImprovementType[64];
		public fixed sbyte m_szTexture[64];
		public bool m_bWater;
		public ulong m_ulResources;
		public ulong m_ulTerrains;
	}
}
