using System.Runtime.InteropServices;

/// <summary>
/// A native description of a mod data type: one entry a field, each with its name, kind and
/// default.
/// </summary>
public unsafe struct ModType
{
	public uint m_uiNumFields;
	public Field* m_akFields;

	public enum FieldType
	{
		FIELD_BOOL,
		FIELD_FLOAT,
		FIELD_STRING,
		FIELD_ENUM
	}

	/// <summary>
	/// A field: its description (the name), its kind, and its default: a flag or enum value, a
	/// float, or a text kept in m_szName; an enum field has its members.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Field
	{
		public fixed sbyte m_szDescription[64];
		public FieldType m_eType;
		public int m_iFlag;
		public float m_fDefault;
		public fixed sbyte m_szName[256];
		public ModEnum* m_pkEnum;
	}
}
