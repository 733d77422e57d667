/*
 * Helpers that read and write native structures at fixed byte offsets: an index-linked slot list
 * with a free list, int vectors built from begin/end/capacity pointers, fixed-size bit sets, a
 * triangular bit table for unordered pairs, GCHandle wrappers around managed objects, owning
 * char-pointer holders and a converter listener whose setters raise flag bits. The list routines
 * share one header layout: slot array pointer at offset 8, count at 20, first index at 24 and last
 * index at 28. InsertFastListNode and AppendFastListIndex update first and last themselves, then
 * call RelinkFastListNode, which only edits slot links. Many members just return their first
 * argument or have empty bodies.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
	/// <summary>
	/// Sentinel for "no node" in next, previous, first and last links. The previous link keeps only
	/// 31 bits, and 0x0FFFFFFF fits in them, so the sentinel survives the 0x7FFFFFFF mask
	/// unchanged.
	/// </summary>
	private const uint FastListInvalidIndex = 0x0FFFFFFF;
	/// <summary>
	/// Byte stride of one slot, so index * 16 is its offset from the slot array base; for example,
	/// index 3 is at byte 48.
	/// </summary>
	private const uint FastListSlotSize = 16;
	/// <summary>
	/// Byte size of one terrain or unit record, used to divide byte spans into counts and to scale
	/// positions into addresses.
	/// </summary>
	private const uint TypeRecordSize = 168;

	/// <summary>
	/// Always runs the destructor. Only when bit 0 of flags is set is the memory also freed. The
	/// same pointer is returned either way, even after it has been freed.
	/// </summary>
	internal static void* DestroyRenderWindowManager(RenderWindowManager* manager, uint flags)
	{
		DestructRenderWindowManager(manager);
		if ((flags & 1u) != 0u)
		{
			delete(manager);
		}
		return manager;
	}

	/// <summary>
	/// Allocates a slot and makes it the new last node at offset 28. The count at offset 20 goes up,
	/// and the first inserted node also becomes the first node at offset 24. First and last must be
	/// set before relinking, because RelinkFastListNode only touches slots.
	/// </summary>
	internal static uint InsertFastListNode(TeamIterators* list, ListSlot* slot)
	{
		uint index = AllocateListSlot((ListHeader*)list, slot);
		// The old last index is read before it is overwritten, so the new node can be spliced
		// after it. On an empty list it is FastListInvalidIndex, which gives the new node invalid
		// links in both directions.
		uint previousLast = *(uint*)((byte*)list + 28);
		*(uint*)((byte*)list + 28) = index;
		*(int*)((byte*)list + 20) += 1;
		// First is set only on the first insert; later appends leave it alone.
		if (*(uint*)((byte*)list + 24) == FastListInvalidIndex)
		{
			*(uint*)((byte*)list + 24) = index;
		}
		RelinkFastListNode(list, index, previousLast);
		return index;
	}

	internal static ListHeader* ToListHeader(ListHandle* handle)
	{
		return (ListHeader*)handle;
	}

	internal static ListSlot* GetSlotAt(ListHeader* header, uint index)
	{
		// The slot array pointer sits at offset 8 of the header; index 2 resolves to base + 32.
		// The index is not checked against the count.
		return (ListSlot*)(*(byte**)((byte*)header + 8) + index * FastListSlotSize);
	}

	[SpecialName]
	internal static StdLib.NativeObjectMover* AssignNativeObjectMover(StdLib.NativeObjectMover* first, StdLib.NativeObjectMover* second)
	{
		return first;
	}

	/// <summary>
	/// Offset 12 is where InitTreeNode stores the node's value.
	/// </summary>
	internal static uint* GetNodeValuePtr(StdLib.NodeTree._Node* node)
	{
		return (uint*)((byte*)node + 12);
	}

	internal static uint GetStoredSize(StdLib.BufferRangeB* range)
	{
		return *(uint*)((byte*)range + 8);
	}

	internal static StdLib.NodeAllocator* ConstructFromAllocator(StdLib.NodeAllocator* allocator, StdLib.AllocatorArg* argument, StdLib.NativeObjectMover* source)
	{
		return allocator;
	}

	internal static void ReleaseNodePointer(StdLib.NodePointerAllocator* allocator, StdLib.NodeTree._Node** pointer)
	{
	}

	/// <summary>
	/// Iterator layout: owning container pointer at offset 0, position at offset 4.
	/// InitFastListIterator and InitFastListNodeRef use the same layout.
	/// </summary>
	internal static PlotIterators.iterator* InitVectorIterator(PlotIterators.iterator* iterator, uint position, PlotIterators* vector)
	{
		*(PlotIterators**)iterator = vector;
		*(uint*)((byte*)iterator + 4) = position;
		return iterator;
	}

	internal static void DestroyFastListIterator(TeamIterators.iterator* iterator)
	{
	}

	internal static uint GetFastListNodeIndex(TeamIterators.FastListNode* node)
	{
		return *(uint*)((byte*)node + 4);
	}

	internal static ListSlot* GetPoolSlot(SlotPool* pool, uint index)
	{
		// Unlike ListHeader, a pool keeps its slot array pointer at offset 0, and its count at
		// offset 4, as GetPoolCount reads it.
		return (ListSlot*)(*(byte**)pool + index * FastListSlotSize);
	}

	/// <summary>
	/// Same append as InsertFastListNode, for a slot the caller already owns; no allocation
	/// happens here.
	/// </summary>
	internal static void AppendFastListIndex(TeamIterators* list, uint newIndex)
	{
		// Same ordering as InsertFastListNode: capture the old last, update last, count and first,
		// then relink.
		uint previousLast = *(uint*)((byte*)list + 28);
		*(uint*)((byte*)list + 28) = newIndex;
		*(int*)((byte*)list + 20) += 1;
		if (*(uint*)((byte*)list + 24) == FastListInvalidIndex)
		{
			*(uint*)((byte*)list + 24) = newIndex;
		}
		RelinkFastListNode(list, newIndex, previousLast);
	}

	internal static StdLib.TreeAllocator* ConstructTreeAllocator(StdLib.TreeAllocator* allocator, StdLib.AllocatorArg* argument, StdLib.NativeObjectMover* source)
	{
		return allocator;
	}

	internal static TeamIterators.iterator* InitFastListIterator(TeamIterators.iterator* iterator, uint position, TeamIterators* list)
	{
		*(TeamIterators**)iterator = list;
		*(uint*)((byte*)iterator + 4) = position;
		return iterator;
	}

	internal static void DestroyFastListNode(TeamIterators.FastListNode* node)
	{
	}

	/// <summary>
	/// Node layout: left at 0, parent at 4, right at 8, value at 12 (copied from *value), color
	/// byte at 16, and the byte at 17 cleared to 0.
	/// </summary>
	internal static StdLib.NodeTree._Node* InitTreeNode(StdLib.NodeTree._Node* node, StdLib.NodeTree._Node* left, StdLib.NodeTree._Node* parent, StdLib.NodeTree._Node* right, uint* value, sbyte color)
	{
		*(StdLib.NodeTree._Node**)node = left;
		*(StdLib.NodeTree._Node**)((byte*)node + 4) = parent;
		*(StdLib.NodeTree._Node**)((byte*)node + 8) = right;
		*(uint*)((byte*)node + 12) = *value;
		*((sbyte*)node + 16) = color;
		*((sbyte*)node + 17) = 0;
		return node;
	}

	internal static uint GetPoolCount(SlotPool* pool)
	{
		return *(uint*)((byte*)pool + 4);
	}

	/// <summary>
	/// Links slot index right after previousIndex in the doubly linked slot chain. The word at
	/// offset 0 is the next link. The low 31 bits at offset 4 are the previous link, and the top
	/// bit there is the slot's state flag, so every write masks to keep that bit.
	/// </summary>
	internal static void RelinkFastListNode(TeamIterators* list, uint index, uint previousIndex)
	{
		byte* slots = *(byte**)((byte*)list + 8);
		byte* node = slots + index * FastListSlotSize;
		// Without a predecessor the node is left standalone: next and previous both become the
		// sentinel, and the top flag bit is preserved.
		if (previousIndex == FastListInvalidIndex)
		{
			*(uint*)node = FastListInvalidIndex;
			*(uint*)(node + 4) = (*(uint*)(node + 4) & 0x80000000u) | FastListInvalidIndex;
		}
		else
		{
			// Splices the node between previous and previous's old successor. Both neighbours are
			// updated, so walks in either direction see the new node.
			byte* previousNode = slots + previousIndex * FastListSlotSize;
			// The predecessor's old successor is read before previousNode is overwritten. Example:
			// chain 1→4, insert 7 after 1; 7.prev becomes 1, 7.next becomes 4, 4.prev becomes 7,
			// and 1.next becomes 7.
			uint nextIndex = *(uint*)previousNode;
			*(uint*)(node + 4) = (*(uint*)(node + 4) & 0x80000000u) | (previousIndex & 0x7FFFFFFFu);
			*(uint*)node = nextIndex;
			// When previous had no successor, the new node becomes the last in the chain and no
			// back-patch is needed.
			if (nextIndex != FastListInvalidIndex)
			{
				// Only the low 31 bits of the successor's previous word are replaced, so its flag
				// bit stays as it was.
				byte* nextNode = slots + nextIndex * FastListSlotSize;
				*(uint*)(nextNode + 4) = (*(uint*)(nextNode + 4) & 0x80000000u) | (index & 0x7FFFFFFFu);
			}
			*(uint*)previousNode = index;
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ReleaseListSlot(ListHeader* header, uint index)
	{
		byte* slots = *(byte**)((byte*)header + 8);
		byte* slot = slots + index * FastListSlotSize;
		// A slot whose top flag bit is set is refused: false is returned and neither the free list
		// nor the count changes. This function never sets that bit itself.
		if ((*(uint*)(slot + 4) >> 31) != 0u)
		{
			return false;
		}
		// The free-list head index is at offset 0 of the header and the count at offset 4; each
		// free slot's word 0 links to the next free slot.
		uint freeHead = *(uint*)header;
		// A lower index becomes the new head, ahead of the old head. Otherwise the slot is spliced
		// in right after the head, so the head stays at the lowest released index, though the rest
		// of the chain is not ordered. Example: head 5, release 2, giving head 2 with 2→5; then
		// release 9, giving 5→9→(5's old next).
		if (index < freeHead)
		{
			*(uint*)slot = freeHead;
			*(uint*)header = index;
		}
		else
		{
			byte* headSlot = slots + freeHead * FastListSlotSize;
			*(uint*)slot = *(uint*)headSlot;
			*(uint*)headSlot = index;
		}
		*(int*)((byte*)header + 4) -= 1;
		return true;
	}

	internal static StdLib.NodeTree* ConstructTreeMap(StdLib.NodeTree* tree, StdLib.AllocatorArg* argument, StdLib.NativeObjectMover* source)
	{
		return tree;
	}

	internal static void AssignNodePointer(StdLib.NodePointerAllocator* allocator, StdLib.NodeTree._Node** pointer, StdLib.NodeTree._Node** value)
	{
		// A null destination is skipped; value is dereferenced without a check.
		if (pointer != null)
		{
			*pointer = *value;
		}
	}

	internal static TeamIterators.FastListNode* InitFastListNodeRef(TeamIterators.FastListNode* node, uint position, TeamIterators* list)
	{
		*(TeamIterators**)node = list;
		*(uint*)((byte*)node + 4) = position;
		return node;
	}

	internal static StdLib.ListAdapter* ConstructListAdapter(StdLib.ListAdapter* adapter, StdLib.AllocatorArg argument, StdLib.NativeObjectMover* source)
	{
		return adapter;
	}

	internal static TeamIterators.base_iterator_tail* InitIteratorTail(TeamIterators.base_iterator_tail* tail, TeamIterators* list)
	{
		*(TeamIterators**)tail = list;
		return tail;
	}

	internal static void FreeAlignedSlot(SlotBuffer* buffer, ListSlot* value, uint count)
	{
		// Only the block at value is freed; buffer and count do not affect the call.
		FireFreeAlignedNoTracking(value);
	}

	internal static StdLib.AllocatorRef* ReturnAllocatorRef(StdLib.AllocatorRef* allocator, StdLib.NativeObjectMover* source)
	{
		return allocator;
	}

	internal static void ReleasePoolSlot(SlotPool* pool, ListSlot* value, uint count)
	{
	}

	internal static void FreeAligned(void* block)
	{
		FireFreeAlignedNoTracking(block);
	}

	internal static void DestroyTreeNode(StdLib.NodeTree._Node* node)
	{
	}

	internal static void DestroyTreeNodePointer(StdLib.NodeTree._Node** pointer)
	{
	}

	internal static StdLib.NodePointerAllocator* ReturnNodePointerAllocator(StdLib.NodePointerAllocator* allocator, StdLib.NativeObjectMover* source)
	{
		return allocator;
	}

	internal static StdLib.ValueAllocator* ReturnValueAllocator(StdLib.ValueAllocator* allocator, StdLib.NativeObjectMover* source)
	{
		return allocator;
	}

	internal static void CopyNodePointer(StdLib.NodeTree._Node** pointer, StdLib.NodeTree._Node** value)
	{
		if (pointer != null)
		{
			*pointer = *value;
		}
	}

	internal static RenderWindowManager* GetNullRenderWindow()
	{
		return null;
	}

	internal static TerrainData* ReturnTerrainData(TerrainData* input)
	{
		return input;
	}

	internal static CvStrategicViewRenderer* ReturnStrategicRenderer(CvStrategicViewRenderer* input)
	{
		return input;
	}

	internal static ContinentData* ReturnContinentData(ContinentData* input)
	{
		return input;
	}

	internal static FeatureData* ReturnFeatureData(FeatureData* input)
	{
		return input;
	}

	internal static NaturalWonderData* ReturnNaturalWonderData(NaturalWonderData* input)
	{
		return input;
	}

	internal static ResourceData* ReturnResourceData(ResourceData* input)
	{
		return input;
	}

	internal static ImprovementData* ReturnImprovementData(ImprovementData* input)
	{
		return input;
	}

	internal static UnitData* ReturnUnitData(UnitData* input)
	{
		return input;
	}

	internal static uint GetVectorCapacity(StdLib.IntVector* vector)
	{
		// Layout: begin at offset 4, end at 8, capacity end at 12, with 4-byte elements. Example:
		// begin 0x1000 and capacity end 0x1010 give 16 bytes >> 2 = 4. A null begin means no
		// storage and returns 0 without doing the subtraction.
		uint begin = *(uint*)((byte*)vector + 4);
		if (begin == 0u)
		{
			return 0u;
		}
		return (uint)((*(int*)((byte*)vector + 12) - (int)begin) >> 2);
	}

	internal static StdLib.VectorIterator* GetVectorBeginIterator(StdLib.IntVector* vector, StdLib.VectorIterator* result)
	{
		*(int*)result = *(int*)((byte*)vector + 4);
		return result;
	}

	internal static StdLib.VectorIterator* GetVectorEndIterator(StdLib.IntVector* vector, StdLib.VectorIterator* result)
	{
		*(int*)result = *(int*)((byte*)vector + 8);
		return result;
	}

	internal static int DiffIteratorOffset(StdLib.VectorConstIterator* left, StdLib.VectorConstIterator* right)
	{
		// The byte difference is divided by 4 through the shift; 0x1010 − 0x1004 = 12 bytes gives
		// 3 elements. A negative difference stays negative because the shift is arithmetic.
		return (*(int*)left - *(int*)right) >> 2;
	}

	/// <summary>
	/// The offset is counted in elements and scaled to bytes by &lt;&lt; 2; a negative offset moves
	/// backward.
	/// </summary>
	internal static StdLib.VectorIterator* AdvanceIterator(StdLib.VectorIterator* iterator, int offset)
	{
		*(int*)iterator += offset << 2;
		return iterator;
	}

	internal static StdLib.VectorConstIterator* AdvanceConstIterator(StdLib.VectorConstIterator* iterator, int offset)
	{
		*(int*)iterator += offset << 2;
		return iterator;
	}

	internal static uint GetVectorSize(StdLib.IntVector* vector)
	{
		// Element count is (end − begin) / 4; an empty vector has begin == end, including the
		// all-zero state, and gives 0.
		return (uint)((*(int*)((byte*)vector + 8) - *(int*)((byte*)vector + 4)) >> 2);
	}

	internal static StdLib.ListBase* ConstructListBase(StdLib.ListBase* list, StdLib.ListAllocator* allocator)
	{
		return list;
	}

	internal static StdLib.IntListBase* ConstructIntListBase(StdLib.IntListBase* list, StdLib.ListAllocator* allocator)
	{
		return list;
	}

	internal static StdLib.ListAllocator* ReturnAllocatorPtr(StdLib.ListAllocator* allocator)
	{
		return allocator;
	}

	internal static uint GetMaxAllocSize(StdLib.ListAllocator* allocator)
	{
		// 0x3FFFFFFF elements of 4 bytes is 0xFFFFFFFC bytes, the largest multiple of 4 that fits
		// in 32 bits.
		return 0x3FFFFFFFu;
	}

	internal static uint GetVectorMaxSize(StdLib.IntVector* vector)
	{
		return 0x3FFFFFFFu;
	}

	/// <summary>
	/// All three pointers zeroed is the empty state: GetVectorCapacity and GetVectorSize both
	/// report 0 for it.
	/// </summary>
	internal static StdLib.IntVector* InitEmptyVector(StdLib.IntVector* vector)
	{
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		*(int*)((byte*)vector + 12) = 0;
		return vector;
	}

	internal static void DestroyListBase(StdLib.ListBase* list)
	{
	}

	internal static void DestroyIntListBase(StdLib.IntListBase* list)
	{
	}

	internal static void ClearVectorStorage(StdLib.IntVector* vector)
	{
		// Storage is freed only when begin is non-null. The pointers are then zeroed, so a second
		// call finds null and frees nothing.
		void* begin = *(void**)((byte*)vector + 4);
		if (begin != null)
		{
			delete(begin);
		}
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		*(int*)((byte*)vector + 12) = 0;
	}

	internal static void ResetVectorStorage(StdLib.IntVector* vector)
	{
		// Same steps as ClearVectorStorage: free the storage if present, then zero begin, end and
		// capacity end.
		void* begin = *(void**)((byte*)vector + 4);
		if (begin != null)
		{
			delete(begin);
		}
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		*(int*)((byte*)vector + 12) = 0;
	}

	/// <summary>
	/// Node policy layout: word 0 is the next index; word 4 holds the previous index in its low 31
	/// bits and the flag in its top bit.
	/// </summary>
	internal static void SetNodeNextIndex(NullMultiListNodePolicy* policy, uint nodeIndex)
	{
		*(uint*)policy = nodeIndex;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNodeActive(NullMultiListNodePolicy* policy)
	{
		// A clear top bit means active. IsNodeLive uses the identical test.
		return (*(uint*)((byte*)policy + 4) >> 31) == 0u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNodeLive(NullMultiListNodePolicy* policy)
	{
		return (*(uint*)((byte*)policy + 4) >> 31) == 0u;
	}

	internal static uint GetNodeNextIndex(NullMultiListNodePolicy* policy)
	{
		return *(uint*)policy;
	}

	/// <summary>
	/// Stores deleted in the top bit at offset 4 and keeps the 31-bit link below it.
	/// </summary>
	internal static void SetNodeDeleted(NullMultiListNodePolicy* policy, [MarshalAs(UnmanagedType.U1)] bool deleted)
	{
		// true sets the top bit, so IsNodeActive then returns false. The previous index below it
		// is unchanged.
		uint bit = deleted ? 1u : 0u;
		*(uint*)((byte*)policy + 4) = (*(uint*)((byte*)policy + 4) & 0x7FFFFFFFu) | (bit << 31);
	}

	internal static void SetNodeActiveFlag(NullMultiListNodePolicy* policy, [MarshalAs(UnmanagedType.U1)] bool active)
	{
		// Inverse sense of SetNodeDeleted: active = false sets the top bit, so
		// SetNodeActiveFlag(p, false) has the same effect as SetNodeDeleted(p, true).
		uint bit = active ? 0u : 1u;
		*(uint*)((byte*)policy + 4) = (*(uint*)((byte*)policy + 4) & 0x7FFFFFFFu) | (bit << 31);
	}

	/// <summary>
	/// Only the low 31 bits change; for example, word 0x80000005 with nodeIndex 9 becomes
	/// 0x80000009, keeping the flag.
	/// </summary>
	internal static void SetNodePrevIndex(NullMultiListNodePolicy* policy, uint nodeIndex)
	{
		*(uint*)((byte*)policy + 4) = (*(uint*)((byte*)policy + 4) & 0x80000000u) | (nodeIndex & 0x7FFFFFFFu);
	}

	internal static uint GetNodePrevIndex(NullMultiListNodePolicy* policy)
	{
		// The flag bit is masked off, so a flagged node with previous index 5 (0x80000005) still
		// reads as 5.
		return *(uint*)((byte*)policy + 4) & 0x7FFFFFFFu;
	}

	internal static void PlacementDelete(void* block, void* where)
	{
	}

	/// <summary>
	/// Allocates nothing and returns where, so the caller constructs in place in memory it already
	/// owns.
	/// </summary>
	internal static void* PlacementNew(uint size, void* where)
	{
		return where;
	}

	internal static uint GetNodeIndex(NullMultiListNodePolicy* policy)
	{
		return *(uint*)policy;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool DelegateMementoEquals(fastdelegate.DelegateMemento* left, fastdelegate.DelegateMemento* right)
	{
		// Two mementos compare equal when their first two 32-bit words match; later bytes are not
		// compared.
		return *(int*)left == *(int*)right && *((int*)left + 1) == *((int*)right + 1);
	}

	internal static void SwapBytes(sbyte* left, sbyte* right)
	{
		// Same-address calls return at once, leaving the byte untouched.
		if (left != right)
		{
			sbyte saved = *left;
			*left = *right;
			*right = saved;
		}
	}

	internal static int CStringLength(sbyte* text)
	{
		// null counts as length 0. Otherwise bytes are counted up to the terminator, so "abc"
		// gives 3.
		if (text == null)
		{
			return 0;
		}
		sbyte* end = text;
		while (*end != 0)
		{
			end++;
		}
		return (int)(end - text);
	}

	internal static FStringA* InitFStringFromCString(FStringA* target, sbyte* source)
	{
		*(byte**)target = (byte*)FStringA_GetStringInitData() + 12;
		SetAnsiText(target, CStringLength(source), source, 0);
		return target;
	}

	/// <summary>
	/// Fills the parameter block with fixed values at fixed offsets. Only the window handle at
	/// offset 0 comes from the caller.
	/// </summary>
	internal static FireGrafix.StartupParams* InitStartupParams(FireGrafix.StartupParams* parameters, HWND__* hWnd)
	{
		byte* raw = (byte*)parameters;
		*(int*)(raw + 32) = 0;
		*(HWND__**)raw = hWnd;
		*(int*)(raw + 4) = 0;
		*(int*)(raw + 8) = 1280;
		*(int*)(raw + 12) = 1024;
		*(int*)(raw + 16) = 1;
		*(int*)(raw + 20) = 60;
		*(raw + 24) = 0;
		*(raw + 25) = 1;
		*(int*)(raw + 28) = 21;
		*(int*)(raw + 36) = 0;
		*(int*)(raw + 40) = 100;
		*(int*)(raw + 44) = 0;
		*(raw + 48) = 0;
		return parameters;
	}

	internal static FFileManager* GetFileManager()
	{
		return FileManagerInstance;
	}

	internal static void* DestroyDelegateTranslator(DelegateTranslator* translator, uint flags)
	{
		// Same pattern as DestroyRenderWindowManager: release the handle, free the memory only
		// when bit 0 of flags is set, and return the pointer.
		DestroyDelegateHandle((msclr.DelegateHandle*)translator);
		if ((flags & 1u) != 0u)
		{
			delete(translator);
		}
		return translator;
	}

	internal static void ReleaseDelegateTranslator(DelegateTranslator* translator)
	{
		DestroyDelegateHandle((msclr.DelegateHandle*)translator);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasDelegateTarget(msclr.DelegateHandle* handle)
	{
		// The first pointer-sized word is a GCHandle stored as an IntPtr. The explicit cast to
		// Delegate throws if the target is some other type, and a null target gives false.
		GCHandle gcHandle = (GCHandle)new IntPtr(*(void**)handle);
		return (Delegate)gcHandle.Target != null;
	}

	[DebuggerStepThrough]
	internal static void FreeDelegateHandle(DelegateHandle* handle)
	{
		// The handle is freed, then the stored word is nulled so the holder no longer carries the
		// freed handle value.
		GCHandle gcHandle = (GCHandle)new IntPtr(*(void**)handle);
		gcHandle.Free();
		*(void**)handle = null;
	}

	internal static Delegate GetDelegateTarget(DelegateHandle* handle)
	{
		GCHandle gcHandle = (GCHandle)new IntPtr(*(void**)handle);
		return (Delegate)gcHandle.Target;
	}

	internal static StdLib.CharPointerHolder* InitStringPointer(StdLib.CharPointerHolder* holder, sbyte* pointer)
	{
		*(sbyte**)holder = pointer;
		return holder;
	}

	internal static void FreeStringPointer(StdLib.CharPointerHolder* holder)
	{
		// Deletes the held pointer; the holder's word is not cleared here.
		delete(*(sbyte**)holder);
	}

	internal static sbyte* GetStringPointer(StdLib.CharPointerHolder* holder)
	{
		return *(sbyte**)holder;
	}

	internal static void AssignStringPointer(StdLib.CharPointerHolder* holder, sbyte* pointer)
	{
		// The holder owns its pointer. The old one is deleted only when it differs from the new
		// one, so assigning the same pointer again does not free memory that is still held.
		sbyte* current = *(sbyte**)holder;
		if (pointer != current)
		{
			delete(current);
		}
		*(sbyte**)holder = pointer;
	}

	internal static StdLib.WideCharPointerHolder* InitWideStringPointer(StdLib.WideCharPointerHolder* holder, char* pointer)
	{
		*(char**)holder = pointer;
		return holder;
	}

	internal static void FreeWideStringPointer(StdLib.WideCharPointerHolder* holder)
	{
		delete(*(char**)holder);
	}

	internal static void AssignWideStringPointer(StdLib.WideCharPointerHolder* holder, char* pointer)
	{
		// Same ownership rule as AssignStringPointer, for wide strings.
		char* current = *(char**)holder;
		if (pointer != current)
		{
			delete(current);
		}
		*(char**)holder = pointer;
	}

	internal static FUncopyableBase* ReturnUncopyableBase(FUncopyableBase* input)
	{
		return input;
	}

	internal static FUncopyable* ReturnUncopyable(FUncopyable* input)
	{
		return input;
	}

	internal static BasicCivIVMapConverterListener.UpdateFlags GetUpdateFlags(BasicCivIVMapConverterListener* listener)
	{
		// Listener layout: progress float at 12, update flags at 16, message pointer at 24, error
		// pointer at 32. Reading the flags does not clear them.
		return (BasicCivIVMapConverterListener.UpdateFlags)(*(int*)((byte*)listener + 16));
	}

	internal static void ClearUpdateFlags(BasicCivIVMapConverterListener* listener)
	{
		*(int*)((byte*)listener + 16) = 0;
	}

	internal static sbyte* GetListenerMessage(BasicCivIVMapConverterListener* listener)
	{
		return *(sbyte**)((byte*)listener + 24);
	}

	internal static sbyte* GetListenerError(BasicCivIVMapConverterListener* listener)
	{
		return *(sbyte**)((byte*)listener + 32);
	}

	internal static float GetListenerProgress(BasicCivIVMapConverterListener* listener)
	{
		return *(float*)((byte*)listener + 12);
	}

	internal static void ResetFStringA(FStringAHolder* holder)
	{
		// Steps back 12 bytes to the data header. The block is freed only when it is not the
		// shared init block and the 16-bit field at header offset 10 is zero. Either way the
		// holder is pointed back at the shared init block.
		FStringA.FStringAData* data = (FStringA.FStringAData*)(*(byte**)holder - 12);
		if (data != null && data != FStringA_GetStringInitData() && *(ushort*)((byte*)data + 10) == 0)
		{
			FreeRawBlock(data);
		}
		*(byte**)holder = (byte*)FStringA_GetStringInitData() + 12;
	}

	internal static void ClearConverterFlag(CivIVMapConverter* converter)
	{
		// Clears the byte at offset 312, writing only when it is non-zero; the result is 0 in both
		// cases.
		if (*((byte*)converter + 312) != 0)
		{
			*((byte*)converter + 312) = 0;
		}
	}

	internal static ConversionScope.OperationScope* InitOperationScope(ConversionScope.OperationScope* scope, bool* flag)
	{
		*(bool**)scope = flag;
		return scope;
	}

	internal static void ReleaseTempBuffer(CivIVMapConverter* converter)
	{
		// Buffer pointer at offset 276. A non-zero TryReserveTemp result sends the block back to
		// the temp heap; otherwise it takes the aligned free path. The pointer is nulled
		// afterward, so a repeated call does nothing.
		void* buffer = *(void**)((byte*)converter + 276);
		if (buffer != null)
		{
			TempHeap* heap = GetTempHeap();
			if (TryReserveTemp(heap, (byte*)buffer) != 0)
			{
				ReleaseTempBlock(heap, (byte*)buffer);
			}
			else
			{
				FireFreeAlignedNoTracking(buffer);
			}
			*(void**)((byte*)converter + 276) = null;
		}
	}

	internal static void SetConverterError(CivIVMapConverter* converter, sbyte* error)
	{
		*(sbyte**)((byte*)converter + 308) = error;
	}

	internal static void ResetFStringB(FStringBHolder* holder)
	{
		FStringA.FStringAData* data = (FStringA.FStringAData*)(*(byte**)holder - 12);
		if (data != null && data != FStringA_GetStringInitData() && *(ushort*)((byte*)data + 10) == 0)
		{
			FreeRawBlock(data);
		}
		*(byte**)holder = (byte*)FStringA_GetStringInitData() + 12;
	}

	internal static void SetListenerMessage(BasicCivIVMapConverterListener* listener, sbyte* message)
	{
		*(sbyte**)((byte*)listener + 24) = message;
		*(int*)((byte*)listener + 16) |= 1;
	}

	internal static void SetListenerProgress(BasicCivIVMapConverterListener* listener, float progress)
	{
		*(float*)((byte*)listener + 12) = progress;
		*(int*)((byte*)listener + 16) |= 2;
	}

	internal static void SetListenerError(BasicCivIVMapConverterListener* listener, sbyte* error)
	{
		*(sbyte**)((byte*)listener + 32) = error;
		*(int*)((byte*)listener + 16) |= 4;
	}

	internal static void SetListenerDoneFlag(BasicCivIVMapConverterListener* listener)
	{
		*(int*)((byte*)listener + 16) |= 8;
	}

	internal static void* DestroyCivIVMapConverter(CivIVMapConverter* converter, uint flags)
	{
		// Same destroy pattern: destructor first, then free only when bit 0 of flags is set.
		DestructCivIVMapConverter(converter);
		if ((flags & 1u) != 0u)
		{
			delete(converter);
		}
		return converter;
	}

	internal static void* DestroyCriticalSection(FCriticalSection* section, uint flags)
	{
		DeleteSection(section);
		if ((flags & 1u) != 0u)
		{
			delete(section);
		}
		return section;
	}

	internal static StdLib.BitSetNarrow.reference* InitBitReference(StdLib.BitSetNarrow* bits, StdLib.BitSetNarrow.reference* reference, uint position)
	{
		*(StdLib.BitSetNarrow**)reference = bits;
		*(uint*)((byte*)reference + 4) = position;
		return reference;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsHandleValid(PrimaryHandleSet.Handle* handle)
	{
		// 0xFFFF marks an empty handle; ResetHandle writes that value and InitHandleIndex stores a
		// real index.
		return *(ushort*)handle != 0xFFFF;
	}

	internal static PrimaryHandleSet.Handle* ResetHandle(PrimaryHandleSet.Handle* handle)
	{
		*(ushort*)handle = 0xFFFF;
		return handle;
	}

	internal static StdLib.BitSetWide.reference* InitBitReferenceLarge(StdLib.BitSetWide* bits, StdLib.BitSetWide.reference* reference, uint position)
	{
		*(StdLib.BitSetWide**)reference = bits;
		*(uint*)((byte*)reference + 4) = position;
		return reference;
	}

	internal static void SetTriangularBit(DiplomacyTable* table, uint first, uint second, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		// A pair with equal indices has no bit, because TriangularIndex(n, n) collides with
		// another pair's index; such calls change nothing.
		if (first == second)
		{
			return;
		}
		uint bitIndex = TriangularIndex(first, second);
		// The bit index picks a byte (>> 3) and a bit within it (& 7). Example: first 3, second 1
		// gives TriangularIndex 4, so byte 0 and mask 0x10.
		byte* cell = (byte*)table + (int)(bitIndex >> 3);
		byte mask = (byte)(1u << (int)(bitIndex & 7u));
		if (value)
		{
			*cell = (byte)(*cell | mask);
		}
		else
		{
			*cell = (byte)(*cell & ~mask);
		}
	}

	/// <summary>
	/// SetTriangularBit for the second table type.
	/// </summary>
	internal static void SetTriangularBit(TriangularBitsB* table, uint first, uint second, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		// Equal indices are ignored here too, for the same collision reason.
		if (first == second)
		{
			return;
		}
		uint bitIndex = TriangularIndex(first, second);
		byte* cell = (byte*)table + (int)(bitIndex >> 3);
		byte mask = (byte)(1u << (int)(bitIndex & 7u));
		if (value)
		{
			*cell = (byte)(*cell | mask);
		}
		else
		{
			*cell = (byte)(*cell & ~mask);
		}
	}

	internal static sbyte* AssignFStringA(FStringAHolder* holder, sbyte* text)
	{
		SetAnsiText((FStringA*)holder, CStringLength(text), text, 0);
		// Returns the holder's text pointer as it stands after SetAnsiText has run.
		return *(sbyte**)holder;
	}

	internal static msclr.ModHandle* InitGCHandleMod(msclr.ModHandle* handle, WorldBuilderEngine.Mod value)
	{
		// GCHandle.Alloc with no type argument creates a normal (strong) handle, which keeps the
		// Mod alive until that handle is freed.
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(value));
		*(void**)handle = pointer.ToPointer();
		return handle;
	}

	internal static msclr.ModHandle* AssignGCHandleMod(msclr.ModHandle* handle, WorldBuilderEngine.Mod value)
	{
		AssignGCHandleTarget(handle, value);
		return handle;
	}

	internal static WorldBuilderEngine.Mod GetGCHandleMod(msclr.ModHandle* handle)
	{
		GCHandle gcHandle = (GCHandle)new IntPtr(*(void**)handle);
		return (WorldBuilderEngine.Mod)gcHandle.Target;
	}

	internal static uint GetTerrainCount(StdLib.TerrainTypeVector* vector)
	{
		// Byte span divided by the 168-byte record size; a 336-byte span gives 2 records.
		return (uint)((*(int*)((byte*)vector + 8) - *(int*)((byte*)vector + 4)) / (int)TypeRecordSize);
	}

	/// <summary>
	/// No bounds check; position must be less than GetTerrainCount.
	/// </summary>
	internal static TerrainData.TerrainType* GetTerrainTypeAt(StdLib.TerrainTypeVector* vector, uint position)
	{
		return (TerrainData.TerrainType*)(*(byte**)((byte*)vector + 4) + position * TypeRecordSize);
	}

	internal static uint GetUnitCount(StdLib.UnitTypeVector* vector)
	{
		return (uint)((*(int*)((byte*)vector + 8) - *(int*)((byte*)vector + 4)) / (int)TypeRecordSize);
	}

	internal static UnitData.UnitType* GetUnitTypeAt(StdLib.UnitTypeVector* vector, uint position)
	{
		// Like GetTerrainTypeAt, there is no bounds check; position must be below GetUnitCount.
		return (UnitData.UnitType*)(*(byte**)((byte*)vector + 4) + position * TypeRecordSize);
	}

	internal static StdLib.BitSetNarrow.reference* SetBitReference(StdLib.BitSetNarrow.reference* reference, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		uint position = *(uint*)((byte*)reference + 4);
		StdLib.BitSetNarrow* bits = *(StdLib.BitSetNarrow**)reference;
		// A narrow set holds 256 bits in eight 32-bit words. An out-of-range position goes to
		// ThrowBitSetNarrowRange.
		if (position >= 256u)
		{
			ThrowBitSetNarrowRange(bits);
		}
		// position >> 5 picks the word. For int shifts C# masks the count to its low 5 bits, so 1u
		// << position sets bit position % 32; position 37 lands in word 1, bit 5.
		uint* word = (uint*)bits + (position >> 5);
		if (value)
		{
			*word |= 1u << (int)position;
		}
		else
		{
			*word &= ~(1u << (int)position);
		}
		return reference;
	}

	internal static StdLib.BitSetWide.reference* SetBitReferenceLarge(StdLib.BitSetWide.reference* reference, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		uint position = *(uint*)((byte*)reference + 4);
		StdLib.BitSetWide* bits = *(StdLib.BitSetWide**)reference;
		// A wide set holds 512 bits in sixteen 32-bit words, with the same word and bit arithmetic
		// as the narrow set.
		if (position >= 512u)
		{
			ThrowBitSetWideRange(bits);
		}
		uint* word = (uint*)bits + (position >> 5);
		if (value)
		{
			*word |= 1u << (int)position;
		}
		else
		{
			*word &= ~(1u << (int)position);
		}
		return reference;
	}

	internal static FStringA.FStringAData* GetFStringAData(FStringA.DataBlock* block)
	{
		return (FStringA.FStringAData*)block;
	}

	internal static StdLib.BitSetNarrow* SetBitAt(StdLib.BitSetNarrow* bits, uint position, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		// Same range check and word/bit arithmetic as SetBitReference, but addressed directly on
		// the bit set without a reference object.
		if (position >= 256u)
		{
			ThrowBitSetNarrowRange(bits);
		}
		uint* word = (uint*)bits + (position >> 5);
		if (value)
		{
			*word |= 1u << (int)position;
		}
		else
		{
			*word &= ~(1u << (int)position);
		}
		return bits;
	}

	internal static PrimaryHandleSet.Handle* InitHandleIndex(PrimaryHandleSet.Handle* handle, ushort index)
	{
		*(ushort*)handle = index;
		return handle;
	}

	internal static StdLib.BitSetWide* SetBitAtLarge(StdLib.BitSetWide* bits, uint position, [MarshalAs(UnmanagedType.U1)] bool value)
	{
		// 512-bit limit, as in SetBitReferenceLarge.
		if (position >= 512u)
		{
			ThrowBitSetWideRange(bits);
		}
		uint* word = (uint*)bits + (position >> 5);
		if (value)
		{
			*word |= 1u << (int)position;
		}
		else
		{
			*word &= ~(1u << (int)position);
		}
		return bits;
	}

	internal static SecondaryHandleSet.Handle* ResetHandle(SecondaryHandleSet.Handle* handle)
	{
		*(ushort*)handle = 0xFFFF;
		return handle;
	}

	internal static SecondaryHandleSet.Handle* InitHandleIndex(SecondaryHandleSet.Handle* handle, ushort index)
	{
		*(ushort*)handle = index;
		return handle;
	}

	internal static uint TriangularIndex(uint first, uint second)
	{
		uint larger, smaller;
		if (first > second)
		{
			larger = first;
			smaller = second;
		}
		else
		{
			larger = second;
			smaller = first;
		}
		// Each unordered pair with smaller < larger maps to its own consecutive index: larger 1
		// gives 0; larger 2 gives 1–2; larger 3 gives 3–5. Equal pairs collide with neighbours:
		// (1,1) gives 1, the same as (2,0), and (0,0) gives 0 because the wrapped larger − 1 is
		// multiplied by 0.
		return ((larger - 1u) * larger >> 1) + smaller;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasGCHandleTarget(msclr.ModHandle* handle)
	{
		// Reads the stored word as a GCHandle; a null Target gives false.
		GCHandle gcHandle = (GCHandle)new IntPtr(*(void**)handle);
		return gcHandle.Target != null;
	}

	internal static GCHandleModPtr* InitGCHandleModPtr(GCHandleModPtr* handle, WorldBuilderEngine.Mod value)
	{
		IntPtr pointer = GCHandle.ToIntPtr(GCHandle.Alloc(value));
		*(void**)handle = pointer.ToPointer();
		return handle;
	}

	[DebuggerStepThrough]
	internal static void FreeGCHandleModPtr(GCHandleModPtr* handle)
	{
		GCHandle gcHandle = (GCHandle)new IntPtr(*(void**)handle);
		// Frees the handle and nulls the stored word, so the holder no longer carries the freed
		// handle value.
		gcHandle.Free();
		*(void**)handle = null;
	}
}
