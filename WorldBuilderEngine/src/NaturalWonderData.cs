using System.Runtime.InteropServices;

/// <summary>
/// The mod's natural wonder types, laid out as FeatureData.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
public struct NaturalWonderData
{
	/// <summary>
	/// The fields of FeatureData.FeatureType.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 180, Pack = 4)]
	public unsafe struct NaturalWonderType
	{
		public fixed sbyte m_szNaturalWonderType[64];
		public fixed sbyte m_szTexture[64];
		public ulong m_ulTerrains;
		public bool m_bNoCoast;
		public bool m_bRequiresFlatLand;
		public bool m_bNoAdjacent;
		public bool m_bNoRiver;
		public bool m_bRequiresRiver;
	}
}
