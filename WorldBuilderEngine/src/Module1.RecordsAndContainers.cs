using System;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// The engine's own native logic that the other Module1 files call: the mod's record copies and
/// vectors, member events and the fast lists under them, the containers, the map's destructor, the
/// importer's destructor and join, and the critical sections. Layouts holding pointers give each
/// pointer (and each size beside it) a pointer's width, which is the offsets the other files use on
/// 32 bits.
/// </summary>
internal partial class Module1
{
	// The mod's records hold their text inline and own no memory: a copy is a plain copy and
	// destroying one frees nothing.

	internal static unsafe void AssignFeatureType(FeatureData.FeatureType* target, FeatureData.FeatureType* source)
	{
		*target = *source;
	}

	internal static unsafe void CopyConstructFeatureType(FeatureData.FeatureType* target, FeatureData.FeatureType* source)
	{
		*target = *source;
	}

	internal static unsafe void DestroyFeatureType(FeatureData.FeatureType* record)
	{
	}

	internal static unsafe void AssignNaturalWonder(NaturalWonderData.NaturalWonderType* target, NaturalWonderData.NaturalWonderType* source)
	{
		*target = *source;
	}

	internal static unsafe void CopyConstructNaturalWonder(NaturalWonderData.NaturalWonderType* target, NaturalWonderData.NaturalWonderType* source)
	{
		*target = *source;
	}

	internal static unsafe void DestructNaturalWonder(NaturalWonderData.NaturalWonderType* record)
	{
	}

	internal static unsafe void AssignResource(ResourceData.ResourceType* target, ResourceData.ResourceType* source)
	{
		*target = *source;
	}

	internal static unsafe void DestructResource(ResourceData.ResourceType* record)
	{
	}

	internal static unsafe void CopyConstructResource(ResourceData.ResourceType* target, ResourceData.ResourceType* source)
	{
		*target = *source;
	}

	internal static unsafe void AssignImprovement(ImprovementData.ImprovementType* target, ImprovementData.ImprovementType* source)
	{
		*target = *source;
	}

	internal static unsafe void CopyConstructImprovement(ImprovementData.ImprovementType* target, ImprovementData.ImprovementType* source)
	{
		*target = *source;
	}

	internal static unsafe void DestructImprovement(ImprovementData.ImprovementType* record)
	{
	}

	internal static unsafe void DestroyImprovementType(ImprovementData.ImprovementType* record)
	{
		DestructImprovement(record);
	}

	internal static unsafe void AssignTerrain(TerrainData.TerrainType* target, TerrainData.TerrainType* source)
	{
		*target = *source;
	}

	internal static unsafe void CopyConstructTerrain(TerrainData.TerrainType* target, TerrainData.TerrainType* source)
	{
		*target = *source;
	}

	internal static unsafe void DestructTerrain(TerrainData.TerrainType* record)
	{
	}

	internal static unsafe void AssignUnit(UnitData.UnitType* target, UnitData.UnitType* source)
	{
		*target = *source;
	}

	internal static unsafe void CopyConstructUnit(UnitData.UnitType* target, UnitData.UnitType* source)
	{
		*target = *source;
	}

	internal static unsafe void DestructUnit(UnitData.UnitType* record)
	{
	}

	// Record storage for the vectors: uninitialised native memory for count records.

	internal static unsafe FeatureData.FeatureType* AllocateFeatures(StdLib.PointerSwapper* allocator, uint count)
	{
		return (FeatureData.FeatureType*)Marshal.AllocHGlobal((nint)count * sizeof(FeatureData.FeatureType));
	}

	internal static unsafe NaturalWonderData.NaturalWonderType* AllocateNaturalWonders(StdLib.BufferSwapper* allocator, uint count)
	{
		return (NaturalWonderData.NaturalWonderType*)Marshal.AllocHGlobal((nint)count * sizeof(NaturalWonderData.NaturalWonderType));
	}

	internal static unsafe ResourceData.ResourceType* AllocateResources(StdLib.StreamSwapper* allocator, uint count)
	{
		return (ResourceData.ResourceType*)Marshal.AllocHGlobal((nint)count * sizeof(ResourceData.ResourceType));
	}

	internal static unsafe ImprovementData.ImprovementType* AllocateImprovements(StdLib.RangeSwapper* allocator, uint count)
	{
		return (ImprovementData.ImprovementType*)Marshal.AllocHGlobal((nint)count * sizeof(ImprovementData.ImprovementType));
	}

	/// <summary>
	/// Terrain record storage.
	/// </summary>
	internal static unsafe TerrainData.TerrainType* AllocateTerrains(CursorSwapper* allocator, uint count)
	{
		return (TerrainData.TerrainType*)Marshal.AllocHGlobal((nint)count * sizeof(TerrainData.TerrainType));
	}

	/// <summary>
	/// Unit record storage.
	/// </summary>
	internal static unsafe UnitData.UnitType* AllocateUnits(HandleSwapper* allocator, uint count)
	{
		return (UnitData.UnitType*)Marshal.AllocHGlobal((nint)count * sizeof(UnitData.UnitType));
	}

	// A vector asked for more records than its maximum size.

	internal static void ThrowFeatureLengthError()
	{
		throw new ArgumentOutOfRangeException("_Count", "vector<FeatureType> too long");
	}

	internal static void ThrowNaturalWonderLengthError()
	{
		throw new ArgumentOutOfRangeException("_Count", "vector<NaturalWonderType> too long");
	}

	internal static void ThrowResourceLengthError()
	{
		throw new ArgumentOutOfRangeException("_Count", "vector<ResourceType> too long");
	}

	internal static void ThrowImprovementLengthError()
	{
		throw new ArgumentOutOfRangeException("_Count", "vector<ImprovementType> too long");
	}

	/// <summary>
	/// The terrain vector's length error.
	/// </summary>
	internal static void ThrowTerrainLengthError()
	{
		throw new ArgumentOutOfRangeException("_Count", "vector<TerrainType> too long");
	}

	/// <summary>
	/// The unit vector's length error.
	/// </summary>
	internal static void ThrowUnitLengthError()
	{
		throw new ArgumentOutOfRangeException("_Count", "vector<UnitType> too long");
	}

	// vector::resize for the record vectors. A vector is a proxy word, then its first, last and end
	// pointers. Growing moves the records to a block half as large again (at least the new size);
	// new records are zeroed. The records own no memory, so they move as bytes.

	internal static unsafe void ResizeRecordVector(byte** v, uint uiRecordSize, uint _Newsize)
	{
		uint size = (uint)((v[2] - v[1]) / uiRecordSize);
		uint capacity = (uint)((v[3] - v[1]) / uiRecordSize);
		if (_Newsize > capacity)
		{
			capacity = Math.Max(_Newsize, capacity + capacity / 2u);
			byte* block = (byte*)AllocateMemory(capacity * uiRecordSize);
			Buffer.MemoryCopy(v[1], block, size * uiRecordSize, size * uiRecordSize);
			delete(v[1]);
			v[1] = block;
			v[3] = block + capacity * uiRecordSize;
		}
		if (_Newsize > size)
		{
			ClearBlock(v[1] + size * uiRecordSize, (_Newsize - size) * uiRecordSize);
		}
		v[2] = v[1] + _Newsize * uiRecordSize;
	}

	internal static unsafe void ResizeFeatures(StdLib.FeatureVector* pVector, uint _Newsize)
	{
		if (_Newsize > GetFeatureMaxSize(pVector))
		{
			ThrowFeatureLengthError();
		}
		ResizeRecordVector((byte**)pVector, (uint)sizeof(FeatureData.FeatureType), _Newsize);
	}

	internal static unsafe void ResizeNaturalWonders(StdLib.NaturalWonderList* list, uint _Newsize)
	{
		if (_Newsize > GetNaturalWonderMaxSize(list))
		{
			ThrowNaturalWonderLengthError();
		}
		ResizeRecordVector((byte**)list, (uint)sizeof(NaturalWonderData.NaturalWonderType), _Newsize);
	}

	/// <summary>
	/// Terrain vector resize.
	/// </summary>
	internal static unsafe void ResizeTerrains(TerrainRecordVector* records, uint _Newsize)
	{
		if (_Newsize > GetTerrainMaxSize(records))
		{
			ThrowTerrainLengthError();
		}
		ResizeRecordVector((byte**)records, (uint)sizeof(TerrainData.TerrainType), _Newsize);
	}

	/// <summary>
	/// Unit vector resize.
	/// </summary>
	internal static unsafe void ResizeUnits(UnitRecordVector* records, uint _Newsize)
	{
		if (_Newsize > GetUnitMaxSize(records))
		{
			ThrowUnitLengthError();
		}
		ResizeRecordVector((byte**)records, (uint)sizeof(UnitData.UnitType), _Newsize);
	}

	// Member events. An event is a fast list of listeners, laid out as InsertFastListNode and
	// RelinkFastListNode read it: free-slot chain at +0, live slots at +4, the slot array at +8,
	// the slots made so far at +16, linked nodes at +20, first and last node at +24 and +28. A slot
	// is 16 bytes: next and previous index, then the value, here a GCHandle of the listener's
	// delegate.

	/// <summary>
	/// Calls each listener's delegate, with no arguments, from the first node on.
	/// </summary>
	internal static unsafe void RaiseMemberEvent(MemberEvent0* memberEvent)
	{
		byte* list = (byte*)memberEvent;
		if (*(int*)(list + 20) == 0)
		{
			return;
		}
		for (uint index = *(uint*)(list + 24); index != FastListInvalidIndex; index = *(uint*)(*(byte**)(list + 8) + index * FastListSlotSize))
		{
			IntPtr handle = *(IntPtr*)(*(byte**)(list + 8) + index * FastListSlotSize + 8);
			((Delegate)GCHandle.FromIntPtr(handle).Target)?.DynamicInvoke();
		}
	}

	internal static unsafe void RaiseChangedEvent(MemberEvent0* memberEvent)
	{
		RaiseMemberEvent(memberEvent);
	}

	/// <summary>
	/// Starts a fast list empty: no slots, no free chain, no first or last node.
	/// </summary>
	internal static unsafe void InitFastList(TeamIterators* list)
	{
		byte* raw = (byte*)list;
		*(uint*)raw = FastListInvalidIndex;
		*(int*)(raw + 4) = 0;
		*(byte**)(raw + 8) = null;
		*(int*)(raw + 16) = 0;
		*(int*)(raw + 20) = 0;
		*(uint*)(raw + 24) = FastListInvalidIndex;
		*(uint*)(raw + 28) = FastListInvalidIndex;
	}

	/// <summary>
	/// Frees the slot array and leaves the list empty.
	/// </summary>
	internal static unsafe void DestroyAllocHeader(AllocHeader* header)
	{
		FireFreeAlignedNoTracking(*(void**)((byte*)header + 8));
		InitFastList((TeamIterators*)header);
	}

	/// <summary>
	/// Takes the slot at the head of the free chain, or appends one to the slot array when the
	/// chain is empty, stores the 8-byte value in it, marks it live and returns its index. Linking
	/// it into the list is the caller's job.
	/// </summary>
	internal static unsafe uint AllocateListSlot(ListHeader* header, ListSlot* slot)
	{
		byte* raw = (byte*)header;
		uint index = *(uint*)raw;
		if (index != FastListInvalidIndex)
		{
			*(uint*)raw = *(uint*)(*(byte**)(raw + 8) + index * FastListSlotSize);
		}
		else
		{
			index = *(uint*)(raw + 16);
			byte* slots = (byte*)Marshal.AllocHGlobal((nint)((index + 1u) * FastListSlotSize));
			if (index != 0u)
			{
				Buffer.MemoryCopy(*(void**)(raw + 8), slots, index * FastListSlotSize, index * FastListSlotSize);
			}
			FireFreeAlignedNoTracking(*(void**)(raw + 8));
			*(byte**)(raw + 8) = slots;
			*(uint*)(raw + 16) = index + 1u;
		}
		byte* node = *(byte**)(raw + 8) + index * FastListSlotSize;
		*(long*)(node + 8) = *(long*)slot;
		*(uint*)(node + 4) &= 0x7FFFFFFFu;
		*(int*)(raw + 4) += 1;
		return index;
	}

	internal static unsafe uint AllocateNodeSlot(ListNodeAView* self, ListNodeA* node)
	{
		return AllocateListSlot((ListHeader*)self, (ListSlot*)node);
	}

	/// <summary>
	/// Adds a listener delegate to the end of an event's list.
	/// </summary>
	internal static unsafe void AddListener(IteratorContainer* self, fastdelegate.DelegateStorage* kDelegate)
	{
		InsertFastListNode((TeamIterators*)self, (ListSlot*)kDelegate);
	}

	internal static unsafe void AttachDelegate(PlotIterators* self, fastdelegate.PlotDelegate* kDelegate)
	{
		InsertFastListNode((TeamIterators*)self, (ListSlot*)kDelegate);
	}

	/// <summary>
	/// Moves a buffer of 4-byte elements to a heap block of twice the given capacity (4 at least).
	/// The buffer is its data pointer, the count and the capacity, then inline room for 64 elements
	/// where the data starts; only a heap block is freed.
	/// </summary>
	internal static unsafe void GrowBuffer(BufferB* pBuffer, uint uiCapacity)
	{
		byte* raw = (byte*)pBuffer;
		uint count = *(uint*)(raw + sizeof(void*));
		uint capacity = Math.Max(4u, uiCapacity * 2u);
		uint* data = (uint*)Marshal.AllocHGlobal((nint)capacity * sizeof(uint));
		Buffer.MemoryCopy(*(void**)raw, data, (long)capacity * sizeof(uint), (long)count * sizeof(uint));
		if (*(byte**)raw != raw + sizeof(void*) + 8)
		{
			FireFreeAlignedNoTracking(*(void**)raw);
		}
		*(uint**)raw = data;
		*(uint*)(raw + sizeof(void*) + 4) = capacity;
	}

	// A tree (std::set of uint) is a proxy word, the head node and the size. A node is its left,
	// parent and right links, the value, the colour byte and the nil byte; the head is nil, its
	// parent is the root.

	/// <summary>
	/// set::find: the node holding the key, or the head when there is none.
	/// </summary>
	internal static unsafe StdLib.TreeValue._Node* FindFeatureNode(StdLib.BufferRangeB* pMap, uint* _Keyval)
	{
		int p = sizeof(void*);
		byte* head = ((byte**)pMap)[1];
		byte* found = head;
		for (byte* node = *(byte**)(head + p); node[3 * p + 5] == 0;)
		{
			if (*(uint*)(node + 3 * p) < *_Keyval)
			{
				node = *(byte**)(node + 2 * p);
			}
			else
			{
				found = node;
				node = *(byte**)node;
			}
		}
		if (found == head || *_Keyval < *(uint*)(found + 3 * p))
		{
			return (StdLib.TreeValue._Node*)head;
		}
		return (StdLib.TreeValue._Node*)found;
	}

	/// <summary>
	/// The tree's _Tidy: frees every node and the head.
	/// </summary>
	internal static unsafe void TidyBufferRange(StdLib.BufferRangeB* self)
	{
		byte* head = ((byte**)self)[1];
		if (head != null)
		{
			EraseTreeNodes(self, *(StdLib.TreeValue._Node**)(head + sizeof(void*)));
			delete(head);
		}
		((byte**)self)[1] = null;
		((nuint*)self)[2] = 0u;
	}

	internal static unsafe void ReleaseBufferRangeB(StdLib.BufferRangeB* self)
	{
		TidyBufferRange(self);
	}

	internal static unsafe void InitIteratorBase(StdLib.BufferRangeB.const_iterator* self)
	{
		*(void**)self = null;
	}

	/// <summary>
	/// The type map's vector destructor: its strings own nothing, so only the block is freed.
	/// </summary>
	internal static unsafe void ReleaseRawBuffer(StdLib.RawBuffer* buffer)
	{
		ClearRawBuffer(buffer);
	}

	// A list (std::list of int, the hash set's storage) is a proxy word, the head node and the
	// size. A node is its next and previous links, then the int value. The hash set is a word of
	// traits, the list, the vector of bucket starts (list iterators), the mask and the bucket
	// count; bucket b holds the nodes from vector[b] up to vector[b + 1].

	/// <summary>
	/// Makes a list's head node, linked to itself both ways.
	/// </summary>
	internal static unsafe StdLib.TailAllocatorD._Node* _Buynode0(StdLib.ContainerBase* self)
	{
		byte* node = (byte*)Marshal.AllocHGlobal(2 * sizeof(void*) + sizeof(int));
		*(byte**)node = node;
		*(byte**)(node + sizeof(void*)) = node;
		return (StdLib.TailAllocatorD._Node*)node;
	}

	/// <summary>
	/// The list's _Tidy: frees every node and the head.
	/// </summary>
	internal static unsafe void _Tidy(StdLib.ContainerBase* self)
	{
		byte* head = ((byte**)self)[1];
		if (head != null)
		{
			for (byte* node = *(byte**)head; node != head;)
			{
				byte* next = *(byte**)node;
				delete(node);
				node = next;
			}
			delete(head);
		}
		((byte**)self)[1] = null;
		((nuint*)self)[2] = 0u;
	}

	/// <summary>
	/// Inserts copies of the nodes [_First, _Last) before _Where.
	/// </summary>
	internal static unsafe void insert(StdLib.ContainerBase* self, StdLib.ContainerBase.ContainerConstIterator _Where, StdLib.ContainerBase.ContainerConstIterator _First, StdLib.ContainerBase.ContainerConstIterator _Last, StdLib.forward_iterator_tag tag)
	{
		int p = sizeof(void*);
		byte* where = *(byte**)&_Where;
		for (byte* node = *(byte**)&_First; node != *(byte**)&_Last; node = *(byte**)node)
		{
			byte* added = (byte*)Marshal.AllocHGlobal(2 * p + sizeof(int));
			byte* previous = *(byte**)(where + p);
			*(int*)(added + 2 * p) = *(int*)(node + 2 * p);
			*(byte**)added = where;
			*(byte**)(added + p) = previous;
			*(byte**)previous = added;
			*(byte**)(where + p) = added;
			((nuint*)self)[2] += 1u;
		}
	}

	/// <summary>
	/// Makes the vector of list iterators _Count copies of *_Val.
	/// </summary>
	internal static unsafe void insert(StdLib.VectorStorage* self, uint _Count, StdLib.ContainerBase.ContainerIterator* _Val)
	{
		nint** v = (nint**)self;
		nint value = *(nint*)_Val;
		if (_Count > (uint)(v[3] - v[1]))
		{
			FireFreeAlignedNoTracking(v[1]);
			v[1] = (nint*)Marshal.AllocHGlobal((nint)_Count * sizeof(nint));
			v[3] = v[1] + _Count;
		}
		for (uint i = 0u; i < _Count; i++)
		{
			v[1][i] = value;
		}
		v[2] = v[1] + _Count;
	}

	/// <summary>
	/// Inserts _Count copies of *_Val before _Where, moving the elements to a block half as large
	/// again (at least the new size) when the capacity is short.
	/// </summary>
	internal static unsafe void insert(StdLib.VectorStorage* self, StdLib.ContainerIteratorWrapper _Where, uint _Count, StdLib.ContainerBase.ContainerIterator* _Val)
	{
		nint** v = (nint**)self;
		nint value = *(nint*)_Val;
		long at = *(nint**)&_Where - v[1];
		long size = v[2] - v[1];
		long capacity = v[3] - v[1];
		if (size + _Count > capacity)
		{
			capacity = Math.Max(size + _Count, capacity + capacity / 2);
			nint* block = (nint*)Marshal.AllocHGlobal((nint)capacity * sizeof(nint));
			if (size != 0)
			{
				Buffer.MemoryCopy(v[1], block, capacity * sizeof(nint), at * sizeof(nint));
				Buffer.MemoryCopy(v[1] + at, block + at + _Count, (capacity - at - _Count) * sizeof(nint), (size - at) * sizeof(nint));
			}
			FireFreeAlignedNoTracking(v[1]);
			v[1] = block;
			v[3] = block + capacity;
		}
		else
		{
			Buffer.MemoryCopy(v[1] + at, v[1] + at + _Count, (capacity - at - _Count) * sizeof(nint), (size - at) * sizeof(nint));
		}
		for (uint i = 0u; i < _Count; i++)
		{
			v[1][at + i] = value;
		}
		v[2] = v[1] + size + _Count;
	}

	/// <summary>
	/// hash_set::find: the node holding the key in its bucket, or the list's head (end) when there
	/// is none. The buckets are kept ordered.
	/// </summary>
	internal static unsafe void FindHashSetNode(stdext.HashMapTable* self, StdLib.ContainerBase.ContainerIterator* result, int* _Keyval)
	{
		nuint* words = (nuint*)self;
		nuint bucket = HashKey(_Keyval) & words[8];
		if (words[9] <= bucket)
		{
			bucket -= (words[8] >> 1) + 1u;
		}
		byte** buckets = (byte**)words[5];
		byte* found = (byte*)words[2];
		for (byte* node = buckets[bucket]; node != buckets[bucket + 1u]; node = *(byte**)node)
		{
			int key = *(int*)(node + 2 * sizeof(void*));
			if (key >= *_Keyval)
			{
				if (key == *_Keyval)
				{
					found = node;
				}
				break;
			}
		}
		*(byte**)result = found;
	}

	/// <summary>
	/// The hash set's destructor: frees the bucket vector and the list.
	/// </summary>
	internal static unsafe void ReleaseHashMapTable(stdext.HashMapTable* self)
	{
		void** words = (void**)self;
		FireFreeAlignedNoTracking(words[5]);
		words[5] = null;
		words[6] = null;
		words[7] = null;
		_Tidy((StdLib.ContainerBase*)(words + 1));
	}

	/// <summary>
	/// The map's destructor: frees the city, unit and unit-name blocks the map owns and clears
	/// their pointers. The map's own block is freed by the caller.
	/// </summary>
	internal static unsafe void DestructRenderableMap(RenderableMap* map)
	{
		delete(map->m_akCities);
		delete(map->m_akUnits);
		delete(map->m_akUnitNames);
		map->m_akCities = null;
		map->m_akUnits = null;
		map->m_akUnitNames = null;
		if (*(void**)&map->m_kModHandle != null)
		{
			FreeGCHandleModPtr(&map->m_kModHandle);
		}
	}

	/// <summary>
	/// Whether the plot is on the map and of a land terrain of the map's mod.
	/// </summary>
	internal static unsafe bool EdgeIsLand(RenderableMap* self, uint x, uint y)
	{
		return x < GetMapWidth(self) && y < GetMapHeight(self)
			&& !WorldBuilderEngine.Commands.PlotRules.IsWaterPlot(GetModFromHandle(&self->m_kModHandle), self, x, y);
	}

	/// <summary>
	/// The converter's destructor: the only block it is known to own is its temp buffer.
	/// </summary>
	internal static unsafe void DestructCivIVMapConverter(CivIVMapConverter* converter)
	{
		ReleaseTempBuffer(converter);
	}

	/// <summary>
	/// Waits for the converter's thread to finish its file and lets its handle go.
	/// </summary>
	internal static unsafe void JoinCivIVMapConverter(CivIVMapConverter* converter)
	{
		GCHandle kThread = GCHandle.FromIntPtr(converter->m_hThread);
		((Thread)kThread.Target).Join();
		kThread.Free();
	}

	// A critical section holds, in its first word, a GCHandle of the object Monitor locks on. The
	// handle is made on the first lock, so a zeroed section is ready to use.

	internal static unsafe void LockSection(FCriticalSection* section)
	{
		IntPtr handle = *(IntPtr*)section;
		if (handle == IntPtr.Zero)
		{
			IntPtr created = GCHandle.ToIntPtr(GCHandle.Alloc(new object()));
			handle = Interlocked.CompareExchange(ref *(IntPtr*)section, created, IntPtr.Zero);
			if (handle == IntPtr.Zero)
			{
				handle = created;
			}
			else
			{
				GCHandle.FromIntPtr(created).Free();
			}
		}
		Monitor.Enter(GCHandle.FromIntPtr(handle).Target);
	}

	internal static unsafe void UnlockSection(FCriticalSection* section)
	{
		Monitor.Exit(GCHandle.FromIntPtr(*(IntPtr*)section).Target);
	}

	internal static unsafe void DeleteSection(FCriticalSection* section)
	{
		IntPtr handle = *(IntPtr*)section;
		if (handle != IntPtr.Zero)
		{
			GCHandle.FromIntPtr(handle).Free();
			*(IntPtr*)section = IntPtr.Zero;
		}
	}
}
