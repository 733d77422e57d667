using System.Runtime.InteropServices;

/// <summary>
/// What the converter last reported, read and cleared by the loader's timer under the update lock
/// (Module1's listener helpers): the progress at +12, the update flags at +16, the message and
/// error text at +24 and +32. The first word stays free, where the native class kept its table
/// of virtual functions.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 40)]
public unsafe struct BasicCivIVMapConverterListener
{
	[FieldOffset(12)] public float m_fProgress;
	[FieldOffset(16)] public UpdateFlags m_eUpdateFlags;
	[FieldOffset(24)] public sbyte* m_szMessage;
	[FieldOffset(32)] public sbyte* m_szError;

	public enum UpdateFlags : int
	{
		Message = 1,
		Progress = 2,
		Error = 4,
		Done = 8
	}
}
