using System.Runtime.InteropServices;

/// <summary>
/// What the converter last reported, read and cleared by the loader's timer under the update lock
/// (Module1's listener helpers, by offset): the progress at +12, the update flags at +16, the
/// message and error text at +24 and +32. The first word stays free, where the native class kept
/// its table of virtual functions.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 40)]
public struct BasicCivIVMapConverterListener
{
	public enum UpdateFlags : int
	{
		Message = 1,
		Progress = 2,
		Error = 4,
		Done = 8
	}
}
