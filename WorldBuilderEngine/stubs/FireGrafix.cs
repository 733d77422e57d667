// Stand-in for the graphics engine and its core library (FireGrafix, FGX, D3DX, F strings, locks, files, tbb, fastdelegate, msclr), outside code that is not part of this project.
// Only the types and members the engine names are declared; the native types are opaque.

public struct D3DXFLOAT16 { }
public struct D3DXVECTOR2 { }
public struct D3DXVECTOR3 { }
public struct D3DXVECTOR4 { }
public struct DelegateHandle { }
public struct DelegateHolder { }
public struct FCriticalSection { }
public struct FFileIO { }
public struct FFileManager { }
public struct FGXTransform { }
public struct FGXVector2 { }
public struct FGXVector3
{
	public float m_fX;
	public float m_fY;
	public float m_fZ;
}
public struct FGXVector4 { }
public struct FScopedCriticalSection { }
public struct FScopedSpinLock { }
public struct FSpinLock { }
public struct FStringA
{
	public struct DataBlock { }
	public struct FStringAData { }
	public struct FixedBuffer260 { }
	public struct FixedBuffer64 { }
	public struct FixedBuffer128 { }
}
public struct FStringAHolder { }
public struct FStringBHolder { }
public struct FStringW
{
	public struct FStringWData { }
}
public struct FTimer { }
public struct FUncopyable { }
public struct FUncopyableBase { }
public struct FVariable { }
public struct FVariableCallback { }
public struct FVariableDebug { }
public struct FXmlElement
{
	public struct iterator { }
}
public struct ModelNodeAllocator { }
public struct ModelTreeNodeBuffer { }
public struct ModelTreeNodeInlineBuffer { }
public struct ModelTreeNodeList { }
public struct ModelTreeNodePool { }
public struct ShaderViewArray { }
public struct ShaderViewInlineArray { }
public struct TempHeap { }
public struct SlotBuffer { }
namespace FireGrafix
{
	public struct FGXModelNode { }
	public struct FGXModelTreeNode { }
	public struct FGXShaderPackageInstanceView { }
	public struct FGX_SPIV_GENERIC { }
	public struct StartupParams { }
}
namespace fastdelegate
{
	public struct DelegateMemento { }
	public struct DelegateStorage { }
	public struct PlotDelegate { }
}
namespace fastdelegate.detail
{
	public struct DelegateHolder { }
	public struct GenericClass { }
}
namespace msclr
{
	public struct DelegateHandle { }
	public struct ModHandle { }
	public struct AutoModHandle { }
}
namespace tbb
{
	public struct tbb_exception { }
}

/// <summary>
/// The graphics engine's core calls the engine makes: its frees, its strings, its temp heap, its
/// timer, and the msclr handle helpers. The renderer's own calls need only to be harmless.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// The engine's file manager is not rebuilt: there is none.
	/// </summary>
	internal static unsafe FFileManager* FileManagerInstance;

	private static unsafe byte* s_pkStringInitData;

	/// <summary>
	/// The aligned free; a null pointer is ignored.
	/// </summary>
	internal static unsafe void FireFreeAlignedNoTracking(void* pMemory)
	{
		if (pMemory != null)
		{
			System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)pMemory);
		}
	}

	/// <summary>
	/// The shared empty string's data block. A block is a 12-byte header (capacity at +0, length
	/// at +4, a word at +8, and at +10 a word that is nonzero when no release may free the block)
	/// followed by the text. This one has capacity and length 0 and the terminator; it is made on
	/// first use and never freed.
	/// </summary>
	internal static unsafe FStringA.FStringAData* FStringA_GetStringInitData()
	{
		if (s_pkStringInitData == null)
		{
			byte* data = (byte*)System.Runtime.InteropServices.Marshal.AllocHGlobal(16);
			*(long*)data = 0;
			*(long*)(data + 8) = 0;
			*(ushort*)(data + 10) = 1;
			s_pkStringInitData = data;
		}
		return (FStringA.FStringAData*)s_pkStringInitData;
	}

	/// <summary>
	/// The wide strings' shared empty block: the same block, whose zero bytes past the header also
	/// make a wide terminator.
	/// </summary>
	internal static unsafe FStringW.FStringWData* FStringW_GetStringInitData()
	{
		return (FStringW.FStringWData*)FStringA_GetStringInitData();
	}

	/// <summary>
	/// Sets the text to length bytes from source. The string's block is reused when it has the
	/// room (and is not the shared empty one); otherwise a heap block of that capacity is made and
	/// the old block released by the usual rule. The last argument is 0 at every call.
	/// </summary>
	internal static unsafe void SetAnsiText(FStringA* text, int length, sbyte* source, int iReserved)
	{
		byte* chars = *(byte**)text;
		byte* old = chars == null ? null : chars - 12;
		byte* empty = (byte*)FStringA_GetStringInitData();
		bool reuse = old != null && old != empty && *(int*)old >= length;
		byte* data = old;
		if (!reuse)
		{
			data = (byte*)System.Runtime.InteropServices.Marshal.AllocHGlobal(13 + length);
			*(int*)data = length;
			*(int*)(data + 8) = 0;
		}
		if (length > 0)
		{
			System.Buffer.MemoryCopy(source, data + 12, length, length);
		}
		*(int*)(data + 4) = length;
		data[12 + length] = 0;
		*(byte**)text = data + 12;
		if (!reuse && old != null && old != empty && *(ushort*)(old + 10) == 0)
		{
			FreeRawBlock(old);
		}
	}

	/// <summary>
	/// A capacity request: the stand-in keeps the string's block as it is.
	/// </summary>
	internal static unsafe void ReserveAnsiString(FStringA* text, uint uiCapacity)
	{
	}

	/// <summary>
	/// The engine's temp heap is not rebuilt: nothing allocates from it, so it owns no block and
	/// every block goes to the aligned free.
	/// </summary>
	internal static unsafe TempHeap* GetTempHeap()
	{
		return null;
	}

	internal static unsafe int TryReserveTemp(TempHeap* heap, byte* pBlock)
	{
		return 0;
	}

	internal static unsafe void ReleaseTempBlock(TempHeap* heap, byte* pBlock)
	{
	}

	/// <summary>
	/// Performance-counter ticks (QueryPerformanceCounter's) in seconds.
	/// </summary>
	internal static double ConvertTicksToSeconds(long ticks)
	{
		return (double)ticks / System.Diagnostics.Stopwatch.Frequency;
	}

	/// <summary>
	/// The engine's XML tree is not rebuilt; nothing makes an element.
	/// </summary>
	internal static unsafe void AppendXmlChild(FXmlElement* self, FXmlElement* child)
	{
	}

	/// <summary>
	/// The renderer's shader packages are not rebuilt; a view holds nothing to release.
	/// </summary>
	internal static unsafe void ReleaseShaderPackage(FireGrafix.FGXShaderPackageInstanceView* self)
	{
	}

	/// <summary>
	/// gcroot's destructor: frees the GCHandle when there is one.
	/// </summary>
	internal static unsafe void DestroyDelegateHandle(msclr.DelegateHandle* handle)
	{
		if (*(void**)handle != null)
		{
			FreeDelegateHandle((DelegateHandle*)handle);
		}
	}

	/// <summary>
	/// gcroot's assignment: the existing GCHandle now keeps value.
	/// </summary>
	internal static unsafe void AssignGCHandleTarget(msclr.ModHandle* handle, WorldBuilderEngine.Mod value)
	{
		System.Runtime.InteropServices.GCHandle gcHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(*(System.IntPtr*)handle);
		gcHandle.Target = value;
	}
}

/// <summary>
/// The graphics engine's start-up and its render windows: a handle for each window made, with the
/// control window it draws into. 0 names no window.
/// </summary>
internal unsafe partial class Module1
{
	static bool s_bFGXInitialized;
	static System.Collections.Generic.Dictionary<uint, System.IntPtr> s_kRenderWindows = new System.Collections.Generic.Dictionary<uint, System.IntPtr>();
	static uint s_uiLastRenderWindow;

	internal static void FGX_Startup()
	{
		s_bFGXInitialized = true;
	}

	internal static bool FGX_IsInitialized()
	{
		return s_bFGXInitialized;
	}

	internal static uint FGX_GetRenderWindowHandle()
	{
		return 0;
	}

	internal static bool FGX_CheckRenderWindow(uint hWindow)
	{
		return s_kRenderWindows.ContainsKey(hWindow);
	}

	internal static uint FGX_CreateRenderWindow(HWND__* hWnd)
	{
		s_kRenderWindows.Add(++s_uiLastRenderWindow, (System.IntPtr)hWnd);
		return s_uiLastRenderWindow;
	}

	/// <summary>
	/// No window draws anything, so which one is current changes nothing.
	/// </summary>
	internal static void FGX_MakeCurrent(uint hWindow)
	{
	}

	/// <summary>
	/// The window draws at its control's size, so there is nothing to keep.
	/// </summary>
	internal static void FGX_ResizeRenderWindow(uint hWindow)
	{
	}

	internal static void FGX_DestroyRenderWindow(uint hWindow)
	{
		s_kRenderWindows.Remove(hWindow);
	}
}
