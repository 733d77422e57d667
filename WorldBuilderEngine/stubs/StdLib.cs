// Stand-in for the C++ standard library containers and their helpers (StdLib, stdext), outside code that is not part of this project.
// Only the types and members the engine names are declared; the native types are opaque.

public struct AllocHeader { }
public struct AllocatorA { }
public struct AllocatorB { }
public struct AllocatorC { }
public struct AllocatorD { }
public struct AllocatorE { }
public struct BufferA { }
public struct BufferB { }
public struct ConversionScope
{
	public struct OperationScope { }
}
public struct CursorSwapper { }
public struct EdgeList { }
public struct HandleSwapper { }
public struct IteratorContainer
{
	public struct iterator { }
}
public struct IteratorContainerAlt
{
	public struct FastListBNodeRef { }
	public struct base_iterator_tail { }
	public struct iterator { }
}
public struct ListHandle { }
public struct ListHeader { }
public struct ListIteratorSet
{
	public struct IteratorBase { }
	public struct iterator { }
}
public struct ListNodeA { }
public struct ListNodeAHolder { }
public struct ListNodeAView { }
public struct ListNodeAllocator { }
public struct ListNodeBView { }
public struct ListSlot { }
public struct LocationAllocator { }
public struct LocationBuffer { }
public struct LocationList { }
public struct MapIteratorSet
{
	public struct IteratorBase { }
	public struct iterator { }
}
public struct MemberEvent0 { }
public struct SlotPool { }
public struct NodeAllocator { }
public struct NodeHeader { }
public struct NodePointerAllocator { }
public struct NullMultiListNodePolicy { }
public struct PlotDataCallback { }
public struct PlotIterators
{
	public struct const_iterator { }
	public struct iterator { }
}
public struct PlotVertexCallback { }
public struct PrimaryHandleSet
{
	public struct Handle { }
}
public struct SecondaryHandleSet
{
	public struct Handle { }
}
public struct TeamIterators
{
	public struct FastListIterator { }
	public struct FastListNode { }
	public struct base_iterator_tail { }
	public struct base_iterator_tail_const { }
	public struct const_iterator { }
	public struct iterator { }
}
public struct TypeIDSet { }
public struct UIntAllocator { }
public struct ValueHandle { }
public struct ValueHandleAlt { }
public struct Vector4Allocator { }
public struct TerrainIterator { }
public struct TerrainAllocatorRef { }
public struct TerrainAllocatorBase { }
public struct TerrainIteratorPtr { }
public struct UnitIterator { }
public struct UnitAllocatorRef { }
public struct UnitAllocatorBase { }
public struct UnitIteratorPtr { }
public struct LanguageSupportMessage { }
public struct TerrainRecordVector { }
public struct UnitRecordVector { }
public struct TertiaryHandleSet
{
	public struct Handle { }
}
public struct QuaternaryHandleSet
{
	public struct Handle { }
}
public struct QuinaryHandleSet
{
	public struct Handle { }
}
public struct StringTextHolder { }
namespace StdLib
{
	public struct AllocatorArg { }
	public struct AllocatorBase { }
	public struct AllocatorM { }
	public struct AllocatorProxyA { }
	public struct AllocatorProxyB { }
	public struct AllocatorProxyC { }
	public struct AllocatorProxyD { }
	public struct AllocatorProxyE { }
	public struct AllocatorProxyF { }
	public struct AllocatorProxyG { }
	public struct AllocatorProxyH { }
	public struct AllocatorProxyI { }
	public struct AllocatorProxyJ { }
	public struct AllocatorProxyK { }
	public struct AllocatorProxyL { }
	public struct AllocatorProxyM { }
	public struct AllocatorProxyN { }
	public struct AllocatorR { }
	public struct AllocatorRef { }
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 32)]
	public struct BitSetNarrow
	{
		public struct reference { }
	}
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
	public struct BitSetWide
	{
		public struct reference { }
	}
	public struct BufferRangeA { }
	public struct BufferRangeB
	{
		public struct const_iterator { }
		public struct iterator { }
	}
	public struct BufferSwapper { }
	public struct CharPointerHolder { }
	public struct ContainerBase
	{
		public struct ContainerConstIterator { }
		public struct ContainerIterator { }
	}
	public struct ContainerIteratorWrapper { }
	public struct ContainerValuePointer { }
	public struct FeatureAllocatorRef { }
	public struct FeatureIterator { }
	public struct FeatureIteratorPtr { }
	public struct FeatureVector { }
	public struct ImprovementAllocatorBase { }
	public struct ImprovementAllocatorRef { }
	public struct ImprovementIterator { }
	public struct ImprovementIteratorPtr { }
	public struct ImprovementVector { }
	public struct IntComparer { }
	public struct IntListBase { }
	public struct IntVector { }
	public struct ListAdapter { }
	public struct ListAllocator { }
	public struct ListBase { }
	public struct ModelNodeAllocatorWrapper { }
	public struct ModelNodeVector { }
	public struct ModelNodeVectorValue { }
	public struct NativeFloatMover { }
	public struct NativeObjectMover { }
	public struct NaturalWonderAllocatorTag { }
	public struct NaturalWonderAllocatorTraits { }
	public struct NaturalWonderCursor { }
	public struct NaturalWonderIterator { }
	public struct NaturalWonderList { }
	public struct NodeAllocator { }
	public struct NodePointerAllocator { }
	public struct NodeTree
	{
		public struct _Node { }
	}
	public struct PointerSwapper { }
	public struct RangeSwapper { }
	public struct RawBuffer { }
	public struct RawBufferTraits { }
	public struct ResourceAllocatorBase { }
	public struct ResourceAllocatorTraits { }
	public struct ResourceCursor { }
	public struct ResourceIterator { }
	public struct ResourceList { }
	public struct StreamSwapper { }
	public struct StringHandle { }
	public struct StringTraits { }
	public struct TailAllocator { }
	public struct TailAllocatorB { }
	public struct TailAllocatorC { }
	public struct TailAllocatorD
	{
		public struct _Node { }
	}
	public struct TerrainTypeVector { }
	public struct TreeAllocator { }
	public struct TreeComparator { }
	public struct TreeNodeAllocator { }
	public struct TreeNodeSet { }
	public struct TreeTraits { }
	public struct TreeValue
	{
		public struct _Node { }
	}
	public struct TreeValueBase { }
	public struct UIntAllocatorWrapper { }
	public struct UIntVector { }
	public struct UIntVectorValue { }
	public struct UnitTypeVector { }
	public struct ValueAllocator { }
	public struct Vector4AllocatorWrapper { }
	public struct Vector4Vector { }
	public struct Vector4VectorValue { }
	public struct VectorConstIterator { }
	public struct VectorIterator { }
	public struct VectorStorage { }
	public struct WideCharPointerHolder { }
	public struct WideStringHolder { }
	public struct _Container_base_aux { }
	public struct _Nonscalar_ptr_iterator_tag { }
	public struct _Range_checked_iterator_tag { }
	public struct _Scalar_ptr_iterator_tag { }
	public struct _Undefined_move_tag { }
	public struct bidirectional_iterator_tag { }
	public struct exception { }
	public struct forward_iterator_tag { }
	public struct logic_error { }
	public struct random_access_iterator_tag { }
	public struct runtime_error { }
	public struct DescriptorStringIterator { }
	public struct DescriptorStringConstIterator { }
	public struct UIntComparer { }
	public struct UIntTree
	{
		public struct _Node { }
	}
}
namespace Telterex
{
	public struct ItemList { }
}
namespace stdext
{
	public struct HashMapTable { }
	public struct KeyComparer { }
	public struct MapNodeRange { }
}

/// <summary>
/// The C++ runtime's helpers that the engine calls: operator new and delete over native memory,
/// strstr, and what the library's strings, exceptions and bit sets need.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// operator new: native memory, not zeroed.
	/// </summary>
	internal static unsafe void* AllocateMemory(uint size)
	{
		return (void*)System.Runtime.InteropServices.Marshal.AllocHGlobal((nint)size);
	}

	/// <summary>
	/// operator delete; a null pointer is ignored. Every typed pointer converts to void* here.
	/// </summary>
	internal static unsafe void delete(void* block)
	{
		if (block != null)
		{
			System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)block);
		}
	}

	/// <summary>
	/// The placement operator delete, which the construct guards call when a constructor throws:
	/// the place belongs to its container, so nothing is freed.
	/// </summary>
	internal static unsafe void delete(void* block, void* place)
	{
	}

	/// <summary>
	/// strstr: the first place _SubStr occurs in _Str, _Str itself for an empty _SubStr, or null.
	/// </summary>
	internal static unsafe sbyte* FindSubstring(sbyte* _Str, sbyte* _SubStr)
	{
		for (sbyte* start = _Str; ; start++)
		{
			sbyte* text = start;
			sbyte* pattern = _SubStr;
			while (*pattern != 0 && *text == *pattern)
			{
				text++;
				pattern++;
			}
			if (*pattern == 0)
			{
				return start;
			}
			if (*start == 0)
			{
				return null;
			}
		}
	}

	/// <summary>
	/// std::string::c_str. The string is a proxy word, a 16-byte buffer that holds the text itself
	/// while the capacity is below 16 (else a pointer to it), the size and the capacity.
	/// </summary>
	internal static unsafe sbyte* GetStringData(StdLib.StringHandle* self)
	{
		byte* buffer = (byte*)self + sizeof(void*);
		nuint capacity = *(nuint*)(buffer + 16 + sizeof(nuint));
		return capacity < 16u ? (sbyte*)buffer : *(sbyte**)buffer;
	}

	/// <summary>
	/// std::exception's destructor: after the table pointer come the message and whether the
	/// exception owns it; an owned message is freed.
	/// </summary>
	internal static unsafe void DestroyException(StdLib.exception* self)
	{
		byte* raw = (byte*)self;
		if (raw[2 * sizeof(void*)] != 0)
		{
			delete(*(void**)(raw + sizeof(void*)));
		}
	}

	internal static unsafe void ThrowBitSetNarrowRange(StdLib.BitSetNarrow* bits)
	{
		throw new System.ArgumentOutOfRangeException("_Pos", "invalid bitset<256> position");
	}

	internal static unsafe void ThrowBitSetWideRange(StdLib.BitSetWide* bits)
	{
		throw new System.ArgumentOutOfRangeException("_Pos", "invalid bitset<512> position");
	}
}
