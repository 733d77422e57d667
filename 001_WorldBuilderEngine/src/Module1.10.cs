using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
	/// <summary>
	/// Waits for the converter's thread to finish its file and lets its handle go.
	/// </summary>
	internal static unsafe void CivIVMapConverter_join(CivIVMapConverter* converter)
	{
		GCHandle kThread = GCHandle.FromIntPtr(converter->m_hThread);
		((Thread)kThread.Target).Join();
		kThread.Free();
	}
}
