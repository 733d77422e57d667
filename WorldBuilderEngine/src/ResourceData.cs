using System.Runtime.InteropServices;

/// <summary>
/// The mod's resource types: a change event at +0, the record vector at +32 (first +40, last +48,
/// end +56), the hold-events byte at +64.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 72)]
public struct ResourceData
{
	/// <summary>
	/// m_iResourceClass is a ResourceInfo.ResourceClass. Bit t of m_ulTerrains allows terrain t,
	/// bit f of m_ulFeatures feature f, bit t of m_ulFeatureTerrains terrain t under a feature.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 204, Pack = 4)]
	public unsafe struct ResourceType
	{
		public fixed sbyte m_szResourceType[64];
		public fixed sbyte m_szTexture[64];
		public int m_iResourceClass;
		public ulong m_ulTerrains;
		public ulong m_ulFeatures;
		public ulong m_ulFeatureTerrains;
	}
}
