using System.Runtime.InteropServices;

/// <summary>
/// The mod's continent types, a growable block of records.
/// </summary>
public unsafe struct ContinentData
{
	public uint m_uiNumTypes;
	public ContinentType* m_akTypes;

	[StructLayout(LayoutKind.Sequential)]
	public struct ContinentType
	{
		public fixed sbyte m_szType[64];
		public FGXVector3 m_kColor;
	}
}
