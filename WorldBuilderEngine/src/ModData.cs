using System.Runtime.InteropServices;

/// <summary>
/// The mod's native game data: limits, the coast terrain, and the catalogues of types.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct ModData
{
	[FieldOffset(0)]
	public int m_iMaxPlayers;
	[FieldOffset(4)]
	public int m_iMaxCityStates;
	[FieldOffset(8)]
	public int m_iIndexCoast;
	[FieldOffset(16)]
	public TerrainData m_kTerrainData;
	[FieldOffset(96)]
	public FeatureData m_kFeatureData;
	[FieldOffset(168)]
	public NaturalWonderData m_kNaturalWonderData;
	[FieldOffset(240)]
	public ResourceData m_kResourceData;
	[FieldOffset(312)]
	public ImprovementData m_kImprovementData;
	[FieldOffset(384)]
	public UnitData m_kUnitData;
	[FieldOffset(456)]
	public ContinentData m_kContinentData;
}
