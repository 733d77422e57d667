/*
 * Keeps fixed-stride record arrays for three kinds of data using raw pointer loops that copy,
 * fill, construct and destroy ranges. Resource records sit 204 bytes apart, and terrain and unit
 * records sit TypeRecordSize apart. Terrain and unit vectors keep begin, end and capacity-end as
 * 32-bit fields at offsets 4, 8 and 12, and their capacity is measured in 168-byte steps.
 * AddTerrainRecord and AddUnitRecord write a record by index, grow the vector when the index is
 * past the count, and raise a change event unless a flag byte is set. The last group reads and
 * resets process-wide native startup state, and RunNativeExit tears the native runtime down only
 * when OwnsNativeRuntime is set.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using StdLib;

internal partial class Module1
{
    /// <summary>
    /// Assigns each 204-byte record in [_First, _Last) to the matching slot from _Dest onward,
    /// front to back, and returns the slot just past the last one written. The three tag arguments
    /// are never read. Example: three records span 612 bytes, so the result is _Dest + 612. An
    /// empty range writes nothing and returns _Dest unchanged. Because it runs front to back, the
    /// destination must not begin inside the source after _First.
    /// </summary>
    internal static unsafe ResourceData.ResourceType* CopyResourcesForward(ResourceData.ResourceType* _First, ResourceData.ResourceType* _Last, ResourceData.ResourceType* _Dest, random_access_iterator_tag iteratorCategory, _Nonscalar_ptr_iterator_tag pointerCategory, _Range_checked_iterator_tag rangeChecked)
    {
        if (_First != _Last)
        {
            do
            {
                AssignResource(_Dest, _First);
                // Both cursors step by the same 204-byte stride in byte arithmetic, so the range
                // is treated as a flat array of equal-sized records.
                _Dest = (ResourceData.ResourceType*)((byte*)_Dest + 204);
                _First = (ResourceData.ResourceType*)((byte*)_First + 204);
            }
            while (_First != _Last);
        }
        return _Dest;
    }

    /// <summary>
    /// Runs DestructResource on every record in [_First, _Last) in order but frees no memory. The
    /// allocator and tag arguments are unused, so the caller still owns the block.
    /// </summary>
    internal static unsafe void DestroyResourceRange(ResourceData.ResourceType* _First, ResourceData.ResourceType* _Last, StreamSwapper* _Al, _Nonscalar_ptr_iterator_tag pointerCategory)
    {
        if (_First != _Last)
        {
            do
            {
                DestructResource(_First);
                _First = (ResourceData.ResourceType*)((byte*)_First + 204);
            }
            while (_First != _Last);
        }
    }

    /// <summary>
    /// Overwrites every record in [_First, _Last) through AssignResource, so each target must
    /// already be constructed. An empty range writes nothing.
    /// </summary>
    internal static unsafe void FillResourceValues(ResourceData.ResourceType* _First, ResourceData.ResourceType* _Last, ResourceData.ResourceType* _Val)
    {
        if (_First != _Last)
        {
            do
            {
                AssignResource(_First, _Val);
                _First = (ResourceData.ResourceType*)((byte*)_First + 204);
            }
            while (_First != _Last);
        }
    }

    /// <summary>
    /// Returns a default tag value and never reads the pointer argument. The value only fills the
    /// _Undefined_move_tag parameter of routines such as MoveResourcesBackward.
    /// </summary>
    internal static unsafe _Undefined_move_tag GetUndefinedMoveTag(ResourceData.ResourceType** pointer)
    {
        return default(_Undefined_move_tag);
    }

    /// <summary>
    /// Despite the move tag, this uses AssignResource like the copy routines, so source records
    /// keep their contents. It starts at _Last and moves both cursors back 204 bytes before each
    /// assignment, then returns the lowest destination slot written. Example: two records with
    /// _Dest = D write D - 204 and then D - 408, and the result is D - 408. Working from the back
    /// lets the destination overlap the source tail when it lies above it.
    /// </summary>
    internal static unsafe ResourceData.ResourceType* MoveResourcesBackward(ResourceData.ResourceType* _First, ResourceData.ResourceType* _Last, ResourceData.ResourceType* _Dest, random_access_iterator_tag _First_dest_cat, _Undefined_move_tag moveCategory, _Range_checked_iterator_tag rangeChecked)
    {
        ResourceData.ResourceType* source;
        ResourceData.ResourceType* target = _Dest;
        source = _Last;
        if (_First != _Last)
        {
            do
            {
                source = (ResourceData.ResourceType*)((byte*)source - 204);
                target = (ResourceData.ResourceType*)((byte*)target - 204);
                AssignResource(target, source);
            }
            while (source != _First);
        }
        return target;
    }

    /// <summary>
    /// Copy-constructs *_Val into the raw slot at _Ptr. A null _Ptr counts as done and builds
    /// nothing. The allocator argument is not read.
    /// </summary>
    internal static unsafe void ConstructResourceGuarded(StreamSwapper* allocator, ResourceData.ResourceType* _Ptr, ResourceData.ResourceType* _Val)
    {
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                CopyConstructResource(_Ptr, _Val);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                // Runs only when CopyConstructResource threw, releasing the raw slot so the failure does
                // not leave half-built memory.
                delete(_Ptr, _Ptr);
            }
        }
    }

    /// <summary>
    /// Destroys the record in place without freeing its memory; the allocator argument is ignored.
    /// </summary>
    internal static unsafe void DestroyResource(StreamSwapper* allocator, ResourceData.ResourceType* _Ptr)
    {
        DestructResource(_Ptr);
    }

    /// <summary>
    /// Same back-to-front walk as MoveResourcesBackward, but it reuses _Last and _Dest as cursors.
    /// _Dest starts one past the end of the destination, and the returned value is the
    /// destination's new first slot. Tag arguments are unused.
    /// </summary>
    internal static unsafe ResourceData.ResourceType* CopyResourcesBackward(ResourceData.ResourceType* _First, ResourceData.ResourceType* _Last, ResourceData.ResourceType* _Dest, random_access_iterator_tag iteratorCategory, _Nonscalar_ptr_iterator_tag pointerCategory, _Range_checked_iterator_tag rangeChecked)
    {
        if (_First != _Last)
        {
            do
            {
                _Last = (ResourceData.ResourceType*)((byte*)_Last - 204);
                _Dest = (ResourceData.ResourceType*)((byte*)_Dest - 204);
                AssignResource(_Dest, _Last);
            }
            while (_Last != _First);
        }
        return _Dest;
    }

    /// <summary>
    /// Same guarded construction as ConstructResourceGuarded without the allocator parameter. A
    /// null _Ptr builds nothing. If CopyConstructResource throws, the finally block deletes the
    /// slot before the exception continues.
    /// </summary>
    internal static unsafe void ConstructResourceAt(ResourceData.ResourceType* _Ptr, ResourceData.ResourceType* _Val)
    {
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                CopyConstructResource(_Ptr, _Val);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(_Ptr, _Ptr);
            }
        }
    }

    internal static unsafe void DestroyResourceAt(ResourceData.ResourceType* _Ptr)
    {
        DestructResource(_Ptr);
    }

    /// <summary>
    /// Destructs the record, and deletes its memory only when bit 0 of flags is set; the other bits
    /// are ignored. Example: flags 1 or 3 destruct and delete, while flags 0 or 2 only destruct and
    /// leave the storage with the caller. The same pointer value is returned in every case.
    /// </summary>
    internal static unsafe void* ReleaseResource(ResourceData.ResourceType* resource, uint flags)
    {
        DestructResource(resource);
        if ((flags & 1u) != 0u)
        {
            delete(resource);
        }
        return resource;
    }

    /// <summary>
    /// Sets the byte at offset 52 of the terrain object to 1; ReleaseTerrainEvents sets the same
    /// byte back to 0.
    /// </summary>
    internal static unsafe void HoldTerrainEvents(TerrainData* terrain)
    {
        *(sbyte*)((byte*)terrain + 52) = 1;
    }

    /// <summary>
    /// Stores a copy of *kType at index uiID, first growing the record vector at offset 40 when
    /// uiID is not below its count. The count is the pointer at offset 16 of that vector minus the
    /// one at offset 8, divided by TypeRecordSize. Example: with three records and uiID 5, 5 &gt;=
    /// 3, so ResizeTerrains grows the vector to 6 and slot 5 is written. With uiID 1 there is no
    /// growth and slot 1 is overwritten.
    /// </summary>
    internal static unsafe void AddTerrainRecord(TerrainData* terrain, uint uiID, TerrainData.TerrainType* kType)
    {
        TerrainRecordVector* records = (TerrainRecordVector*)((byte*)terrain + 40);
        if (uiID >= (uint)((*(nint*)((byte*)records + 16) - *(nint*)((byte*)records + 8)) / TypeRecordSize))
        {
            ResizeTerrains(records, uiID + 1u);
        }
        // The slot address is read from offset 48 of the terrain object, which is offset 8 of the
        // vector at 40, so it must be read after growth, since growth can move the storage.
        AssignTerrain((TerrainData.TerrainType*)((nint)(uiID * TypeRecordSize) + *(nint*)((byte*)terrain + 48)), kType);
        // Listeners are notified only while the hold flag at offset 72 is still zero; while it is
        // set, adds are silent.
        if (*((byte*)terrain + 72) == 0)
        {
            RaiseChangedEvent((MemberEvent0*)((byte*)terrain + 8));
        }
    }

    /// <summary>
    /// Clears the hold flag and then fires the event, so listeners run with the flag already down.
    /// </summary>
    internal static unsafe void ReleaseTerrainEvents(TerrainData* terrain)
    {
        *(sbyte*)((byte*)terrain + 52) = 0;
        RaiseChangedEvent((MemberEvent0*)((byte*)terrain + 4));
    }

    /// <summary>
    /// Zeros the begin, end and capacity-end fields without destructing records or freeing storage,
    /// then returns the same pointer for chaining. It suits a vector whose fields do not yet own a
    /// block.
    /// </summary>
    internal static unsafe TerrainRecordVector* ResetTerrainVector(TerrainRecordVector* records)
    {
        *(int*)((byte*)records + 4) = 0;
        *(int*)((byte*)records + 8) = 0;
        *(int*)((byte*)records + 12) = 0;
        return records;
    }

    /// <summary>
    /// Delegates to FreeTerrainRecords, so afterward the vector holds no block and all three fields
    /// are zero.
    /// </summary>
    internal static unsafe void ClearTerrainVector(TerrainRecordVector* records)
    {
        FreeTerrainRecords(records);
    }

    /// <summary>
    /// Returns the address _Pos * TypeRecordSize bytes past the begin field at offset 4. Example:
    /// _Pos 2 gives begin + 2 * TypeRecordSize. The caller must keep _Pos below the record count,
    /// since nothing here checks it.
    /// </summary>
    internal static unsafe TerrainData.TerrainType* GetTerrainRecordAt(TerrainRecordVector* records, uint _Pos)
    {
        return (TerrainData.TerrainType*)((int)(_Pos * TypeRecordSize) + *(int*)((byte*)records + 4));
    }

    /// <summary>
    /// Empty body; disposing the allocator reference does no work.
    /// </summary>
    internal static unsafe void DisposeTerrainAllocator(TerrainAllocatorRef* allocator)
    {
    }

    /// <summary>
    /// Sets up an empty vector with room for _Capacity records. The fields are zeroed first, so
    /// both a false return for zero capacity and a throw from the length check leave an empty
    /// vector that owns nothing. On success begin and end both point at the new block, giving size
    /// 0, and capacity end is _Capacity * 168 bytes past it. Example: _Capacity 4 puts capacity end
    /// at storage + 672, and GetTerrainCapacity then reports 4.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReserveTerrainRecords(TerrainRecordVector* records, uint _Capacity)
    {
        *(int*)((byte*)records + 4) = 0;
        *(int*)((byte*)records + 8) = 0;
        *(int*)((byte*)records + 12) = 0;
        if (_Capacity == 0u)
        {
            return false;
        }
        // Requests above 25565281 records go to ThrowTerrainLengthError before allocating; the same
        // cap is what the max-size getters report, and 25565281 * 168 stays below 2^32.
        if (25565281u < _Capacity)
        {
            ThrowTerrainLengthError();
        }
        TerrainData.TerrainType* storage = AllocateTerrains((CursorSwapper*)records, _Capacity);
        *(int*)((byte*)records + 4) = (int)storage;
        *(int*)((byte*)records + 8) = (int)storage;
        *(int*)((byte*)records + 12) = (int)_Capacity * 168 + (int)storage;
        return true;
    }

    /// <summary>
    /// Destructs each record from begin (offset 4) up to end (offset 8), deletes the block at
    /// begin, and zeros all three fields. When begin is zero, the destruction and delete are
    /// skipped but the fields are still zeroed. A second call therefore sees begin 0 and only
    /// rewrites zeros. Slots between end and capacity end are not destructed.
    /// </summary>
    internal static unsafe void FreeTerrainRecords(TerrainRecordVector* records)
    {
        TerrainData.TerrainType* current;
        TerrainData.TerrainType* last;
        uint first = (uint)(*(int*)((byte*)records + 4));
        if (first != 0u)
        {
            last = (TerrainData.TerrainType*)(*(int*)((byte*)records + 8));
            current = (TerrainData.TerrainType*)first;
            if (current != last)
            {
                do
                {
                    DestructTerrain(current);
                    current = (TerrainData.TerrainType*)((byte*)current + TypeRecordSize);
                }
                while (current != last);
            }
            // Re-reads offset 4 for the delete, because current has advanced to end by this point.
            delete((void*)(*(int*)((byte*)records + 4)));
        }
        *(int*)((byte*)records + 4) = 0;
        *(int*)((byte*)records + 8) = 0;
        *(int*)((byte*)records + 12) = 0;
    }

    /// <summary>
    /// Returns allocator unchanged; _Al is not read.
    /// </summary>
    internal static unsafe TerrainAllocatorRef* GetTerrainAllocator(TerrainAllocatorRef* allocator, CursorSwapper* _Al)
    {
        return allocator;
    }

    /// <summary>
    /// Empty body; nothing is released.
    /// </summary>
    internal static unsafe void DisposeTerrainRange(TerrainAllocatorBase* range)
    {
    }

    /// <summary>
    /// Returns swapper unchanged; nothing is initialized.
    /// </summary>
    internal static unsafe CursorSwapper* InitCursorSwapper(CursorSwapper* swapper)
    {
        return swapper;
    }

    /// <summary>
    /// Assigning one swapper to another copies nothing and just returns the left operand.
    /// </summary>
    [SpecialName]
    internal static unsafe CursorSwapper* AssignCursorSwapper(CursorSwapper* swapper, CursorSwapper* other)
    {
        return swapper;
    }

    /// <summary>
    /// Copies the begin field at offset 4 into _Dest and returns _Dest. An empty vector gives the
    /// same value as GetTerrainEndPointer, and a never-allocated vector gives zero for both.
    /// </summary>
    internal static unsafe TerrainIteratorPtr* GetTerrainBeginPointer(TerrainRecordVector* records, TerrainIteratorPtr* _Dest)
    {
        *(int*)_Dest = *(int*)((byte*)records + 4);
        return _Dest;
    }

    /// <summary>
    /// Copies the end field at offset 8, one past the last built record, into _Dest.
    /// </summary>
    internal static unsafe TerrainIteratorPtr* GetTerrainEndPointer(TerrainRecordVector* records, TerrainIteratorPtr* _Dest)
    {
        *(int*)_Dest = *(int*)((byte*)records + 8);
        return _Dest;
    }

    /// <summary>
    /// Always reports 25565281 without reading the vector. This is the same limit
    /// ReserveTerrainRecords enforces.
    /// </summary>
    internal static unsafe uint GetTerrainMaxSize(TerrainRecordVector* records)
    {
        return 25565281u;
    }

    /// <summary>
    /// Destructs the records in [_First, _Last) in place. The records argument is never read, so
    /// the vector's end field and its memory are left as they were.
    /// </summary>
    internal static unsafe void DestroyTerrainRange(TerrainRecordVector* records, TerrainData.TerrainType* _First, TerrainData.TerrainType* _Last)
    {
        TerrainData.TerrainType* current = _First;
        if (_First != _Last)
        {
            do
            {
                DestructTerrain(current);
                current = (TerrainData.TerrainType*)((byte*)current + TypeRecordSize);
            }
            while (current != _Last);
        }
    }

    /// <summary>
    /// Returns range unchanged; the allocator is not read.
    /// </summary>
    internal static unsafe TerrainAllocatorBase* GetTerrainAllocatorRef(TerrainAllocatorBase* range, CursorSwapper* allocator)
    {
        return range;
    }

    /// <summary>
    /// Deletes the block at _Ptr as a whole and never reads count. _Ptr must therefore be the start
    /// of an allocation, not an element inside one.
    /// </summary>
    internal static unsafe void FreeTerrainStorage(CursorSwapper* allocator, TerrainData.TerrainType* _Ptr, uint count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Reports capacity, not the number of built records, as (capacity end - begin) / 168. A zero
    /// begin returns 0 without reading offset 12. Example: capacity end B + 1680 with begin B gives
    /// 1680 / 168 = 10.
    /// </summary>
    internal static unsafe uint GetTerrainCapacity(TerrainRecordVector* records)
    {
        uint first = (uint)(*(int*)((byte*)records + 4));
        int count;
        if (first == 0u)
        {
            count = 0;
        }
        else
        {
            count = (*(int*)((byte*)records + 12) - (int)first) / 168;
        }
        return (uint)count;
    }

    /// <summary>
    /// Same fixed limit as GetTerrainMaxSize; the allocator argument is unused.
    /// </summary>
    internal static unsafe uint GetTerrainAllocatorMaxSize(CursorSwapper* allocator)
    {
        return 25565281u;
    }

    /// <summary>
    /// Stores _Ptr as a 32-bit value in the iterator's first field and returns the iterator.
    /// </summary>
    internal static unsafe TerrainIteratorPtr* SetTerrainPointer(TerrainIteratorPtr* pointer, TerrainData.TerrainType* _Ptr)
    {
        *(int*)pointer = (int)_Ptr;
        return pointer;
    }

    /// <summary>
    /// Moves the stored address by _Off records of 168 bytes, and negative offsets move backward.
    /// Example: _Off -2 subtracts 336.
    /// </summary>
    internal static unsafe TerrainIteratorPtr* OffsetTerrainPointer(TerrainIteratorPtr* pointer, int _Off)
    {
        *(int*)pointer = *(int*)pointer + _Off * 168;
        return pointer;
    }

    /// <summary>
    /// Compares only the first 32-bit field of each iterator, which is the stored address.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTerrainPointerNotEqual(TerrainIterator* iterator, TerrainIterator* _Right)
    {
        return *(int*)iterator != *(int*)_Right;
    }

    /// <summary>
    /// Stores _Ptr in the iterator's first field, like SetTerrainPointer.
    /// </summary>
    internal static unsafe TerrainIterator* SetTerrainIterator(TerrainIterator* iterator, TerrainData.TerrainType* _Ptr)
    {
        *(int*)iterator = (int)_Ptr;
        return iterator;
    }

    /// <summary>
    /// Advances by _Off * 168 bytes. Example: _Off 3 adds 504.
    /// </summary>
    internal static unsafe TerrainIterator* OffsetTerrainIterator(TerrainIterator* iterator, int _Off)
    {
        *(int*)iterator = *(int*)iterator + _Off * 168;
        return iterator;
    }

    /// <summary>
    /// Equal exactly when the stored 32-bit addresses match.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTerrainIteratorEqual(TerrainIterator* iterator, TerrainIterator* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    /// <summary>
    /// Copies [_First, _Last) onto _Dest front to back with AssignTerrain and returns one past the
    /// last written slot. It behaves like CopyTerrainRangeForward without the tag arguments. An
    /// empty range returns _Dest.
    /// </summary>
    internal static unsafe TerrainData.TerrainType* CopyTerrainRange(TerrainData.TerrainType* _First, TerrainData.TerrainType* _Last, TerrainData.TerrainType* _Dest)
    {
        TerrainData.TerrainType* source;
        TerrainData.TerrainType* target = _Dest;
        source = _First;
        if (_First != _Last)
        {
            do
            {
                AssignTerrain(target, source);
                target = (TerrainData.TerrainType*)((byte*)target + TypeRecordSize);
                source = (TerrainData.TerrainType*)((byte*)source + TypeRecordSize);
            }
            while (source != _Last);
        }
        return target;
    }

    /// <summary>
    /// Destructs each record in [_First, _Last) in place; _Al is unused and no memory is freed.
    /// </summary>
    internal static unsafe void DestroyTerrainRecords(TerrainData.TerrainType* _First, TerrainData.TerrainType* _Last, CursorSwapper* _Al)
    {
        TerrainData.TerrainType* current = _First;
        if (_First != _Last)
        {
            do
            {
                DestructTerrain(current);
                current = (TerrainData.TerrainType*)((byte*)current + TypeRecordSize);
            }
            while (current != _Last);
        }
    }

    /// <summary>
    /// Assigns *_Val to every already-built record in [_First, _Last); an empty range changes
    /// nothing.
    /// </summary>
    internal static unsafe void FillTerrainRange(TerrainData.TerrainType* _First, TerrainData.TerrainType* _Last, TerrainData.TerrainType* _Val)
    {
        TerrainData.TerrainType* current = _First;
        if (_First != _Last)
        {
            do
            {
                AssignTerrain(current, _Val);
                current = (TerrainData.TerrainType*)((byte*)current + TypeRecordSize);
            }
            while (current != _Last);
        }
    }

    /// <summary>
    /// Copies back to front: _Dest is one past the end of the destination, and both cursors step
    /// back TypeRecordSize before each AssignTerrain. The result is the first written slot.
    /// Example: two records copied to D are written at D - TypeRecordSize, then D - 2 *
    /// TypeRecordSize, and the latter is returned.
    /// </summary>
    internal static unsafe TerrainData.TerrainType* CopyTerrainRangeBackward(TerrainData.TerrainType* _First, TerrainData.TerrainType* _Last, TerrainData.TerrainType* _Dest)
    {
        TerrainData.TerrainType* source;
        TerrainData.TerrainType* target = _Dest;
        source = _Last;
        if (_First != _Last)
        {
            do
            {
                source = (TerrainData.TerrainType*)((byte*)source - TypeRecordSize);
                target = (TerrainData.TerrainType*)((byte*)target - TypeRecordSize);
                AssignTerrain(target, source);
            }
            while (source != _First);
        }
        return target;
    }

    /// <summary>
    /// Returns tag unchanged; first and last are not read.
    /// </summary>
    internal static unsafe random_access_iterator_tag* GetTerrainIteratorTag(random_access_iterator_tag* tag, TerrainData.TerrainType** first, TerrainData.TerrainType** last)
    {
        return tag;
    }

    /// <summary>
    /// Returns a default tag and reads neither argument.
    /// </summary>
    internal static unsafe _Nonscalar_ptr_iterator_tag GetTerrainPointerTag(TerrainData.TerrainType** first, TerrainData.TerrainType** last)
    {
        return default(_Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Same forward copy as CopyTerrainRange, but it advances the parameters themselves; the tag
    /// arguments are not read.
    /// </summary>
    internal static unsafe TerrainData.TerrainType* CopyTerrainRangeForward(TerrainData.TerrainType* _First, TerrainData.TerrainType* _Last, TerrainData.TerrainType* _Dest, random_access_iterator_tag iteratorCategory, _Nonscalar_ptr_iterator_tag pointerCategory, _Range_checked_iterator_tag rangeChecked)
    {
        if (_First != _Last)
        {
            do
            {
                AssignTerrain(_Dest, _First);
                _Dest = (TerrainData.TerrainType*)((byte*)_Dest + TypeRecordSize);
                _First = (TerrainData.TerrainType*)((byte*)_First + TypeRecordSize);
            }
            while (_First != _Last);
        }
        return _Dest;
    }

    /// <summary>
    /// Overload with a pointer tag; it destructs the range exactly as the three-argument form does.
    /// </summary>
    internal static unsafe void DestroyTerrainRecords(TerrainData.TerrainType* _First, TerrainData.TerrainType* _Last, CursorSwapper* _Al, _Nonscalar_ptr_iterator_tag pointerCategory)
    {
        if (_First != _Last)
        {
            do
            {
                DestructTerrain(_First);
                _First = (TerrainData.TerrainType*)((byte*)_First + TypeRecordSize);
            }
            while (_First != _Last);
        }
    }

    /// <summary>
    /// Fills [_First, _Last) with *_Val by assignment, advancing _First itself as the cursor.
    /// </summary>
    internal static unsafe void FillTerrainValues(TerrainData.TerrainType* _First, TerrainData.TerrainType* _Last, TerrainData.TerrainType* _Val)
    {
        if (_First != _Last)
        {
            do
            {
                AssignTerrain(_First, _Val);
                _First = (TerrainData.TerrainType*)((byte*)_First + TypeRecordSize);
            }
            while (_First != _Last);
        }
    }

    /// <summary>
    /// Returns a default move tag; the pointer argument is unused.
    /// </summary>
    internal static unsafe _Undefined_move_tag GetTerrainMoveTag(TerrainData.TerrainType** pointer)
    {
        return default(_Undefined_move_tag);
    }

    /// <summary>
    /// Uses AssignTerrain like the copy routines, so source records keep their values. It returns
    /// the lowest destination slot written.
    /// </summary>
    internal static unsafe TerrainData.TerrainType* MoveTerrainRangeBackward(TerrainData.TerrainType* _First, TerrainData.TerrainType* _Last, TerrainData.TerrainType* _Dest, random_access_iterator_tag _First_dest_cat, _Undefined_move_tag moveCategory, _Range_checked_iterator_tag rangeChecked)
    {
        TerrainData.TerrainType* source;
        TerrainData.TerrainType* target = _Dest;
        source = _Last;
        if (_First != _Last)
        {
            do
            {
                source = (TerrainData.TerrainType*)((byte*)source - TypeRecordSize);
                target = (TerrainData.TerrainType*)((byte*)target - TypeRecordSize);
                AssignTerrain(target, source);
            }
            while (source != _First);
        }
        return target;
    }

    /// <summary>
    /// Calls CopyConstructTerrain directly, without a null test or try/finally around it; the
    /// allocator argument is unused.
    /// </summary>
    internal static unsafe void ConstructTerrainAt(CursorSwapper* allocator, TerrainData.TerrainType* _Ptr, TerrainData.TerrainType* _Val)
    {
        CopyConstructTerrain(_Ptr, _Val);
    }

    /// <summary>
    /// Destructs in place and frees nothing.
    /// </summary>
    internal static unsafe void DestroyTerrainAt(CursorSwapper* allocator, TerrainData.TerrainType* _Ptr)
    {
        DestructTerrain(_Ptr);
    }

    /// <summary>
    /// Back-to-front copy that reuses _Last and _Dest as cursors and returns the destination's
    /// first slot; the tags are unused.
    /// </summary>
    internal static unsafe TerrainData.TerrainType* CopyTerrainBackward(TerrainData.TerrainType* _First, TerrainData.TerrainType* _Last, TerrainData.TerrainType* _Dest, random_access_iterator_tag iteratorCategory, _Nonscalar_ptr_iterator_tag pointerCategory, _Range_checked_iterator_tag rangeChecked)
    {
        if (_First != _Last)
        {
            do
            {
                _Last = (TerrainData.TerrainType*)((byte*)_Last - TypeRecordSize);
                _Dest = (TerrainData.TerrainType*)((byte*)_Dest - TypeRecordSize);
                AssignTerrain(_Dest, _Last);
            }
            while (_Last != _First);
        }
        return _Dest;
    }

    /// <summary>
    /// Runs the terrain destructor on the single record without freeing it.
    /// </summary>
    internal static unsafe void DestroyTerrainRecord(TerrainData.TerrainType* _Ptr)
    {
        DestructTerrain(_Ptr);
    }

    /// <summary>
    /// Destructs the record, and deletes it only when bit 0 of flags is set. Example: flags 2 only
    /// destructs. The record pointer is returned either way.
    /// </summary>
    internal static unsafe void* ReleaseTerrainRecord(TerrainData.TerrainType* record, uint flags)
    {
        DestructTerrain(record);
        if ((flags & 1u) != 0u)
        {
            delete(record);
        }
        return record;
    }

    /// <summary>
    /// Sets the byte at offset 48 of the unit object to 1; ReleaseUnitEvents clears it.
    /// </summary>
    internal static unsafe void HoldUnitEvents(UnitData* units)
    {
        *(sbyte*)((byte*)units + 48) = 1;
    }

    /// <summary>
    /// Stores a copy of *kType at index uiID in the vector at offset 32. When uiID is not below the
    /// count, it first calls ResizeUnits with uiID + 1. The count is the pointer at offset 16 of
    /// that vector minus the one at offset 8, divided by TypeRecordSize. Example: with two records
    /// and uiID 2, the vector grows to three and the new last slot is written.
    /// </summary>
    internal static unsafe void AddUnitRecord(UnitData* units, uint uiID, UnitData.UnitType* kType)
    {
        UnitRecordVector* records = (UnitRecordVector*)((byte*)units + 32);
        if (uiID >= (uint)((*(nint*)((byte*)records + 16) - *(nint*)((byte*)records + 8)) / TypeRecordSize))
        {
            ResizeUnits(records, uiID + 1u);
        }
        // Offset 40 of the unit object is offset 8 of the vector at 32, the storage begin, read
        // only after any growth so a moved buffer is used.
        AssignUnit((UnitData.UnitType*)((nint)(uiID * TypeRecordSize) + *(nint*)((byte*)units + 40)), kType);
        // Notification happens only while the hold flag at offset 64 is clear.
        if (*((byte*)units + 64) == 0)
        {
            // The event sits at offset 0 of the unit object, unlike terrain where it sits at
            // offset 8.
            RaiseChangedEvent((MemberEvent0*)units);
        }
    }

    /// <summary>
    /// Clears the hold flag before firing, matching the terrain order.
    /// </summary>
    internal static unsafe void ReleaseUnitEvents(UnitData* units)
    {
        *(sbyte*)((byte*)units + 48) = 0;
        RaiseChangedEvent((MemberEvent0*)units);
    }

    /// <summary>
    /// Zeros the fields at 4, 8 and 12 without destructing or freeing, and returns records.
    /// </summary>
    internal static unsafe UnitRecordVector* ResetUnitVector(UnitRecordVector* records)
    {
        *(int*)((byte*)records + 4) = 0;
        *(int*)((byte*)records + 8) = 0;
        *(int*)((byte*)records + 12) = 0;
        return records;
    }

    /// <summary>
    /// Delegates to FreeUnitRecords, leaving all three fields zero.
    /// </summary>
    internal static unsafe void ClearUnitVector(UnitRecordVector* records)
    {
        FreeUnitRecords(records);
    }

    /// <summary>
    /// Returns begin + _Pos * TypeRecordSize. _Pos must stay below the record count, since nothing
    /// checks it.
    /// </summary>
    internal static unsafe UnitData.UnitType* GetUnitRecordAt(UnitRecordVector* records, uint _Pos)
    {
        return (UnitData.UnitType*)((int)(_Pos * TypeRecordSize) + *(int*)((byte*)records + 4));
    }

    /// <summary>
    /// Empty body; no work is done.
    /// </summary>
    internal static unsafe void DisposeUnitAllocator(UnitAllocatorRef* allocator)
    {
    }

    /// <summary>
    /// Unit counterpart of ReserveTerrainRecords. It zeros the fields first and returns false for
    /// zero without allocating. It throws ThrowUnitLengthError above 25565281, then sets begin =
    /// end = storage and capacity end = storage + _Capacity * 168.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReserveUnitRecords(UnitRecordVector* records, uint _Capacity)
    {
        *(int*)((byte*)records + 4) = 0;
        *(int*)((byte*)records + 8) = 0;
        *(int*)((byte*)records + 12) = 0;
        if (_Capacity == 0u)
        {
            return false;
        }
        if (25565281u < _Capacity)
        {
            ThrowUnitLengthError();
        }
        UnitData.UnitType* storage = AllocateUnits((HandleSwapper*)records, _Capacity);
        *(int*)((byte*)records + 4) = (int)storage;
        *(int*)((byte*)records + 8) = (int)storage;
        *(int*)((byte*)records + 12) = (int)_Capacity * 168 + (int)storage;
        return true;
    }

    /// <summary>
    /// Destructs [begin, end), deletes the block at begin, and zeros all fields. A zero begin skips
    /// straight to zeroing, so repeated calls stay harmless.
    /// </summary>
    internal static unsafe void FreeUnitRecords(UnitRecordVector* records)
    {
        UnitData.UnitType* current;
        UnitData.UnitType* last;
        uint first = (uint)(*(int*)((byte*)records + 4));
        if (first != 0u)
        {
            last = (UnitData.UnitType*)(*(int*)((byte*)records + 8));
            current = (UnitData.UnitType*)first;
            if (current != last)
            {
                do
                {
                    DestructUnit(current);
                    current = (UnitData.UnitType*)((byte*)current + TypeRecordSize);
                }
                while (current != last);
            }
            delete((void*)(*(int*)((byte*)records + 4)));
        }
        *(int*)((byte*)records + 4) = 0;
        *(int*)((byte*)records + 8) = 0;
        *(int*)((byte*)records + 12) = 0;
    }

    /// <summary>
    /// Returns allocator unchanged; _Al is not read.
    /// </summary>
    internal static unsafe UnitAllocatorRef* GetUnitAllocator(UnitAllocatorRef* allocator, HandleSwapper* _Al)
    {
        return allocator;
    }

    /// <summary>
    /// Empty body.
    /// </summary>
    internal static unsafe void DisposeUnitAllocatorBase(UnitAllocatorBase* allocator)
    {
    }

    /// <summary>
    /// Returns swapper unchanged.
    /// </summary>
    internal static unsafe HandleSwapper* InitHandleSwapper(HandleSwapper* swapper)
    {
        return swapper;
    }

    /// <summary>
    /// Copies nothing and returns the left operand.
    /// </summary>
    [SpecialName]
    internal static unsafe HandleSwapper* AssignHandleSwapper(HandleSwapper* swapper, HandleSwapper* other)
    {
        return swapper;
    }

    /// <summary>
    /// Copies the begin field at offset 4 into _Dest.
    /// </summary>
    internal static unsafe UnitIteratorPtr* GetUnitBeginPointer(UnitRecordVector* records, UnitIteratorPtr* _Dest)
    {
        *(int*)_Dest = *(int*)((byte*)records + 4);
        return _Dest;
    }

    /// <summary>
    /// Copies the end field at offset 8 into _Dest; an empty vector yields the same value as the
    /// begin getter.
    /// </summary>
    internal static unsafe UnitIteratorPtr* GetUnitEndPointer(UnitRecordVector* records, UnitIteratorPtr* _Dest)
    {
        *(int*)_Dest = *(int*)((byte*)records + 8);
        return _Dest;
    }

    /// <summary>
    /// Fixed limit matching the check in ReserveUnitRecords; the vector is not read.
    /// </summary>
    internal static unsafe uint GetUnitMaxSize(UnitRecordVector* records)
    {
        return 25565281u;
    }

    /// <summary>
    /// Destructs [_First, _Last) in place. records is not read and no fields are updated.
    /// </summary>
    internal static unsafe void DestroyUnitRange(UnitRecordVector* records, UnitData.UnitType* _First, UnitData.UnitType* _Last)
    {
        UnitData.UnitType* current = _First;
        if (_First != _Last)
        {
            do
            {
                DestructUnit(current);
                current = (UnitData.UnitType*)((byte*)current + TypeRecordSize);
            }
            while (current != _Last);
        }
    }

    /// <summary>
    /// Returns allocator unchanged.
    /// </summary>
    internal static unsafe UnitAllocatorBase* GetUnitAllocatorRef(UnitAllocatorBase* allocator, HandleSwapper* other)
    {
        return allocator;
    }

    /// <summary>
    /// Deletes the whole block at _Ptr; count is ignored.
    /// </summary>
    internal static unsafe void FreeUnitStorage(HandleSwapper* allocator, UnitData.UnitType* _Ptr, uint count)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Capacity is (capacity end - begin) / 168, or 0 when begin is zero. Example: capacity end 840
    /// bytes past begin gives 5.
    /// </summary>
    internal static unsafe uint GetUnitCapacity(UnitRecordVector* records)
    {
        uint first = (uint)(*(int*)((byte*)records + 4));
        int count;
        if (first == 0u)
        {
            count = 0;
        }
        else
        {
            count = (*(int*)((byte*)records + 12) - (int)first) / 168;
        }
        return (uint)count;
    }

    /// <summary>
    /// Same fixed limit as GetUnitMaxSize.
    /// </summary>
    internal static unsafe uint GetUnitAllocatorMaxSize(HandleSwapper* allocator)
    {
        return 25565281u;
    }

    /// <summary>
    /// Stores _Ptr as the 32-bit address.
    /// </summary>
    internal static unsafe UnitIteratorPtr* SetUnitPointer(UnitIteratorPtr* pointer, UnitData.UnitType* _Ptr)
    {
        *(int*)pointer = (int)_Ptr;
        return pointer;
    }

    /// <summary>
    /// Moves by _Off * 168 bytes; a negative _Off moves back.
    /// </summary>
    internal static unsafe UnitIteratorPtr* OffsetUnitPointer(UnitIteratorPtr* pointer, int _Off)
    {
        *(int*)pointer = *(int*)pointer + _Off * 168;
        return pointer;
    }

    /// <summary>
    /// Compares the stored 32-bit addresses.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsUnitPointerNotEqual(UnitIterator* iterator, UnitIterator* _Right)
    {
        return *(int*)iterator != *(int*)_Right;
    }

    /// <summary>
    /// Stores _Ptr in the iterator.
    /// </summary>
    internal static unsafe UnitIterator* SetUnitIterator(UnitIterator* iterator, UnitData.UnitType* _Ptr)
    {
        *(int*)iterator = (int)_Ptr;
        return iterator;
    }

    /// <summary>
    /// Moves by _Off records of 168 bytes. Example: _Off 1 adds 168.
    /// </summary>
    internal static unsafe UnitIterator* OffsetUnitIterator(UnitIterator* iterator, int _Off)
    {
        *(int*)iterator = *(int*)iterator + _Off * 168;
        return iterator;
    }

    /// <summary>
    /// True when both stored addresses match.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsUnitIteratorEqual(UnitIterator* iterator, UnitIterator* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    /// <summary>
    /// Forward copy with AssignUnit that returns one past the last written slot; an empty range
    /// returns _Dest.
    /// </summary>
    internal static unsafe UnitData.UnitType* CopyUnitRange(UnitData.UnitType* _First, UnitData.UnitType* _Last, UnitData.UnitType* _Dest)
    {
        UnitData.UnitType* source;
        UnitData.UnitType* target = _Dest;
        source = _First;
        if (_First != _Last)
        {
            do
            {
                AssignUnit(target, source);
                target = (UnitData.UnitType*)((byte*)target + TypeRecordSize);
                source = (UnitData.UnitType*)((byte*)source + TypeRecordSize);
            }
            while (source != _Last);
        }
        return target;
    }

    /// <summary>
    /// Destructs each record in place; _Al is unused.
    /// </summary>
    internal static unsafe void DestroyUnitRecords(UnitData.UnitType* _First, UnitData.UnitType* _Last, HandleSwapper* _Al)
    {
        UnitData.UnitType* current = _First;
        if (_First != _Last)
        {
            do
            {
                DestructUnit(current);
                current = (UnitData.UnitType*)((byte*)current + TypeRecordSize);
            }
            while (current != _Last);
        }
    }

    /// <summary>
    /// Assigns *_Val to every already-built record in the range.
    /// </summary>
    internal static unsafe void FillUnitRange(UnitData.UnitType* _First, UnitData.UnitType* _Last, UnitData.UnitType* _Val)
    {
        UnitData.UnitType* current = _First;
        if (_First != _Last)
        {
            do
            {
                AssignUnit(current, _Val);
                current = (UnitData.UnitType*)((byte*)current + TypeRecordSize);
            }
            while (current != _Last);
        }
    }

    /// <summary>
    /// Back-to-front copy with _Dest one past the destination end; it returns the first written
    /// slot.
    /// </summary>
    internal static unsafe UnitData.UnitType* CopyUnitRangeBackward(UnitData.UnitType* _First, UnitData.UnitType* _Last, UnitData.UnitType* _Dest)
    {
        UnitData.UnitType* source;
        UnitData.UnitType* target = _Dest;
        source = _Last;
        if (_First != _Last)
        {
            do
            {
                source = (UnitData.UnitType*)((byte*)source - TypeRecordSize);
                target = (UnitData.UnitType*)((byte*)target - TypeRecordSize);
                AssignUnit(target, source);
            }
            while (source != _First);
        }
        return target;
    }

    /// <summary>
    /// Returns tag unchanged.
    /// </summary>
    internal static unsafe random_access_iterator_tag* GetUnitIteratorTag(random_access_iterator_tag* tag, UnitData.UnitType** first, UnitData.UnitType** last)
    {
        return tag;
    }

    /// <summary>
    /// Returns a default tag.
    /// </summary>
    internal static unsafe _Nonscalar_ptr_iterator_tag GetUnitPointerTag(UnitData.UnitType** first, UnitData.UnitType** last)
    {
        return default(_Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Forward copy that advances the parameters; the tags are unused.
    /// </summary>
    internal static unsafe UnitData.UnitType* CopyUnitRangeForward(UnitData.UnitType* _First, UnitData.UnitType* _Last, UnitData.UnitType* _Dest, random_access_iterator_tag iteratorCategory, _Nonscalar_ptr_iterator_tag pointerCategory, _Range_checked_iterator_tag rangeChecked)
    {
        if (_First != _Last)
        {
            do
            {
                AssignUnit(_Dest, _First);
                _Dest = (UnitData.UnitType*)((byte*)_Dest + TypeRecordSize);
                _First = (UnitData.UnitType*)((byte*)_First + TypeRecordSize);
            }
            while (_First != _Last);
        }
        return _Dest;
    }

    /// <summary>
    /// Overload with a pointer tag that behaves like the three-argument form.
    /// </summary>
    internal static unsafe void DestroyUnitRecords(UnitData.UnitType* _First, UnitData.UnitType* _Last, HandleSwapper* _Al, _Nonscalar_ptr_iterator_tag pointerCategory)
    {
        if (_First != _Last)
        {
            do
            {
                DestructUnit(_First);
                _First = (UnitData.UnitType*)((byte*)_First + TypeRecordSize);
            }
            while (_First != _Last);
        }
    }

    /// <summary>
    /// Fill by assignment, using _First as the cursor.
    /// </summary>
    internal static unsafe void FillUnitValues(UnitData.UnitType* _First, UnitData.UnitType* _Last, UnitData.UnitType* _Val)
    {
        if (_First != _Last)
        {
            do
            {
                AssignUnit(_First, _Val);
                _First = (UnitData.UnitType*)((byte*)_First + TypeRecordSize);
            }
            while (_First != _Last);
        }
    }

    /// <summary>
    /// Returns a default move tag.
    /// </summary>
    internal static unsafe _Undefined_move_tag GetUnitMoveTag(UnitData.UnitType** pointer)
    {
        return default(_Undefined_move_tag);
    }

    /// <summary>
    /// Assigns rather than moves, so the sources keep their values. It returns the lowest
    /// destination slot.
    /// </summary>
    internal static unsafe UnitData.UnitType* MoveUnitRangeBackward(UnitData.UnitType* _First, UnitData.UnitType* _Last, UnitData.UnitType* _Dest, random_access_iterator_tag _First_dest_cat, _Undefined_move_tag moveCategory, _Range_checked_iterator_tag rangeChecked)
    {
        UnitData.UnitType* source;
        UnitData.UnitType* target = _Dest;
        source = _Last;
        if (_First != _Last)
        {
            do
            {
                source = (UnitData.UnitType*)((byte*)source - TypeRecordSize);
                target = (UnitData.UnitType*)((byte*)target - TypeRecordSize);
                AssignUnit(target, source);
            }
            while (source != _First);
        }
        return target;
    }

    /// <summary>
    /// If CopyConstructUnit throws, the finally block frees the slot; a null pointer skips construction.
    /// </summary>
    internal static unsafe void ConstructUnitGuarded(HandleSwapper* allocator, UnitData.UnitType* _Ptr, UnitData.UnitType* _Val)
    {
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                CopyConstructUnit(_Ptr, _Val);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(_Ptr, _Ptr);
            }
        }
    }

    /// <summary>
    /// Destructs in place without freeing.
    /// </summary>
    internal static unsafe void DestroyUnitAt(HandleSwapper* allocator, UnitData.UnitType* _Ptr)
    {
        DestructUnit(_Ptr);
    }

    /// <summary>
    /// Back-to-front copy that reuses the parameters as cursors; the tags are unused.
    /// </summary>
    internal static unsafe UnitData.UnitType* CopyUnitBackward(UnitData.UnitType* _First, UnitData.UnitType* _Last, UnitData.UnitType* _Dest, random_access_iterator_tag iteratorCategory, _Nonscalar_ptr_iterator_tag pointerCategory, _Range_checked_iterator_tag rangeChecked)
    {
        if (_First != _Last)
        {
            do
            {
                _Last = (UnitData.UnitType*)((byte*)_Last - TypeRecordSize);
                _Dest = (UnitData.UnitType*)((byte*)_Dest - TypeRecordSize);
                AssignUnit(_Dest, _Last);
            }
            while (_Last != _First);
        }
        return _Dest;
    }

    /// <summary>
    /// Same as ConstructUnitGuarded without the allocator parameter.
    /// </summary>
    internal static unsafe void ConstructUnitAt(UnitData.UnitType* _Ptr, UnitData.UnitType* _Val)
    {
        bool constructed = false;
        try
        {
            if (_Ptr == null)
            {
                constructed = true;
            }
            else
            {
                CopyConstructUnit(_Ptr, _Val);
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
            {
                delete(_Ptr, _Ptr);
            }
        }
    }

    /// <summary>
    /// Runs the unit destructor without freeing.
    /// </summary>
    internal static unsafe void DestroyUnitRecord(UnitData.UnitType* _Ptr)
    {
        DestructUnit(_Ptr);
    }

    /// <summary>
    /// Destructs, and deletes only when bit 0 of flags is set. Example: flags 1 deletes and flags 0
    /// does not. The record pointer is returned either way.
    /// </summary>
    internal static unsafe void* ReleaseUnitRecord(UnitData.UnitType* record, uint flags)
    {
        DestructUnit(record);
        if ((flags & 1u) != 0u)
        {
            delete(record);
        }
        return record;
    }

    /// <summary>
    /// True for every DllMain reason value except uint.MaxValue, including 0 and 1.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainAttachPending()
    {
        return __native_dllmain_reason != uint.MaxValue;
    }

    /// <summary>
    /// True only when the recorded reason is 1.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainProcessAttach()
    {
        return __native_dllmain_reason == 1u;
    }

    /// <summary>
    /// True only when the recorded reason is 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainProcessDetach()
    {
        return __native_dllmain_reason == 0u;
    }

    /// <summary>
    /// True for any vcclrit reason other than uint.MaxValue.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsVcclritPending()
    {
        return __native_vcclrit_reason != uint.MaxValue;
    }

    /// <summary>
    /// Returns true when no DllMain reason is recorded (uint.MaxValue) or when a vcclrit reason is
    /// recorded. Otherwise it is true only when the DllMain reason is neither 1 nor 0. Example:
    /// reason 1 with vcclrit at uint.MaxValue gives false, and reason 3 gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldRunNativeShutdown()
    {
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        if (__native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    /// <summary>
    /// Never reads cookie and always returns 0.
    /// </summary>
    internal static unsafe int NativeCookieKeepAlive(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||. The result is true when per-process initializers exist and
    /// have not run. It is also true when native initializers exist, have not run, and the startup
    /// state is still __uninitialized. Example: pending native initializers with the state already
    /// past __uninitialized give false unless the per-process part holds.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldRunNativeStartup()
    {
        return HasPerProcessInitializers() && !IsPerProcessInitialized || HasNativeInitializers() && !IsNativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeStartupComplete()
    {
        // Reports the IsNativeStartupDone flag as is.
        return IsNativeStartupDone;
    }

    /// <summary>
    /// Sets the exit counter back to zero.
    /// </summary>
    internal static void ResetExitCounter()
    {
        ExitCounter = 0;
    }

    /// <summary>
    /// Sets the init counter back to zero.
    /// </summary>
    internal static void ResetInitCounter()
    {
        InitCounter = 0;
    }

    /// <summary>
    /// Clears IsInitialized.
    /// </summary>
    internal static void ClearStartupFlag()
    {
        IsInitialized = false;
    }

    /// <summary>
    /// Each of these four resets puts one progress state back to Uninitialized.
    /// </summary>
    internal static void ResetProgressStateC()
    {
        ProgressStateC = CRuntimeStartup.Progress.State.Uninitialized;
    }

    internal static void ResetProgressStateB()
    {
        ProgressStateB = CRuntimeStartup.Progress.State.Uninitialized;
    }

    internal static void ResetProgressStateD()
    {
        ProgressStateD = CRuntimeStartup.Progress.State.Uninitialized;
    }

    internal static void ResetProgressStateA()
    {
        ProgressStateA = CRuntimeStartup.Progress.State.Uninitialized;
    }

    internal static unsafe void ReportAppDomainInitFailure(CRuntimeStartup.LanguageSupport* languageSupport)
    {
        // Reports the failure through the language support object before InitializeDefaultDomain runs.
        SetLoadFailureMessage((LanguageSupportMessage*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        InitializeDefaultDomain();
    }

    [DebuggerStepThrough]
    internal static unsafe void ReportUnloadRegistrationFailure(CRuntimeStartup.LanguageSupport* languageSupport)
    {
        SetLoadFailureMessage((LanguageSupportMessage*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        // After reporting, OnDomainUnload is still registered as an exit handler so unload cleanup can run.
        RegisterExitHandler(new EventHandler(OnDomainUnload));
    }

    /// <summary>
    /// Invokes the stored application exit callback.
    /// </summary>
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback first, then clears IsPerProcessInitialized. Only when OwnsNativeRuntime
    /// is set does it call _cexit, return the startup state to __uninitialized and drop ownership.
    /// That reset lets the native part of ShouldRunNativeStartup hold again. IsNativeInitialized is
    /// cleared in both cases. cookie is unused and the result is always 0.
    /// </summary>
    internal static unsafe int RunNativeExit(void* cookie)
    {
        _exit_callback();
        IsPerProcessInitialized = false;
        if (OwnsNativeRuntime)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            // Clearing ownership after _cexit means a second call skips _cexit.
            OwnsNativeRuntime = false;
        }
        IsNativeInitialized = false;
        return 0;
    }
}
