// Stand-in for Windows and COM (window handles, BSTR and VARIANT wrappers, counters), outside code that is not part of this project.
// Only the types and members the engine names are declared; the native types are opaque.

public struct HWND__ { }
public struct _LARGE_INTEGER { }
public struct _bstr_t
{
	public struct Data_t { }
}
public struct _variant_t { }
public struct tagVARIANT { }

/// <summary>
/// The Windows and COM calls the engine makes, handed on to .NET.
/// </summary>
internal partial class Module1
{
	internal static unsafe int InterlockedIncrement(int* addend)
	{
		return System.Threading.Interlocked.Increment(ref *addend);
	}

	internal static unsafe int InterlockedCompareExchange(int* destination, int exchange, int comparand)
	{
		return System.Threading.Interlocked.CompareExchange(ref *destination, exchange, comparand);
	}

	internal static unsafe int QueryPerformanceCounter(_LARGE_INTEGER* lpPerformanceCount)
	{
		*(long*)lpPerformanceCount = System.Diagnostics.Stopwatch.GetTimestamp();
		return 1;
	}

	/// <summary>
	/// Makes the variant empty (VT_EMPTY).
	/// </summary>
	internal static unsafe void VariantInit(tagVARIANT* pvarg)
	{
		*(ushort*)pvarg = 0;
	}

	/// <summary>
	/// Copies the variant's bytes (the type word, three reserved words and a two-pointer value).
	/// Strings and interfaces are not duplicated: nothing here makes a variant holding one.
	/// </summary>
	internal static unsafe int VariantCopy(tagVARIANT* pvargDest, tagVARIANT* pvargSrc)
	{
		int size = 8 + 2 * sizeof(void*);
		System.Buffer.MemoryCopy(pvargSrc, pvargDest, size, size);
		return 0;
	}

	/// <summary>
	/// Raises the COM failure as a COMException carrying the HRESULT.
	/// </summary>
	internal static void _com_issue_error(int hr)
	{
		throw new System.Runtime.InteropServices.COMException(null, hr);
	}
}
