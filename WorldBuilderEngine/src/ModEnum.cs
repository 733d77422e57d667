/// <summary>
/// A native enum of a mod data type: its member names.
/// </summary>
public unsafe struct ModEnum
{
	public uint m_uiCount;
	public sbyte** m_aszNames;
}
