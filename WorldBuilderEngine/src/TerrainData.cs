using System.Runtime.InteropServices;

/// <summary>
/// The mod's terrain types: a word, the change event at +8, the record vector at +40 (first +48,
/// last +56, end +64) and the hold-events byte at +72.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 80)]
public struct TerrainData
{
	[StructLayout(LayoutKind.Sequential, Size = 168)]
	public unsafe struct TerrainType
	{
		public fixed sbyte m_szTerrainType[64];
		public fixed sbyte m_szTexture[64];
		public bool m_bWater;
	}
}
