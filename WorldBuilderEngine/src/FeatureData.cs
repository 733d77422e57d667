using System.Runtime.InteropServices;

/// <summary>
/// The mod's feature types: a change event at +0, the record vector at +32 (first +40, last +48,
/// end +56), the hold-events byte at +64.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
public struct FeatureData
{
	/// <summary>
	/// Bit t of m_ulTerrains allows the feature on terrain t.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 180, Pack = 4)]
	public unsafe struct FeatureType
	{
		public fixed sbyte m_szFeatureType[64];
		public fixed sbyte m_szTexture[64];
		public ulong m_ulTerrains;
		public bool m_bNoCoast;
		public bool m_bRequiresFlatLand;
		public bool m_bNoAdjacent;
		public bool m_bNoRiver;
		public bool m_bRequiresRiver;
	}
}
