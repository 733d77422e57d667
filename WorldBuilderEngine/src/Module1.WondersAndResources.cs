/*
 * Manages three kinds of elements in raw memory, each as a contiguous array of fixed-size slots:
 * improvements take 192 bytes, natural wonders and features take 180, and resources take 204. Each
 * list keeps three 32-bit words: the first slot, one past the last live element, and the end of
 * capacity. Iterators and cursors are a single stored slot address that moves by whole slots. The
 * range helpers copy, fill or destruct element by element through the per-type assign and destruct
 * routines, and each kind has backward variants for overlapping copies. Reserve allocates a buffer
 * for an empty list, and Free destructs the live elements and releases that buffer. The wonder and
 * resource containers keep a hold flag at offset 48, and their release calls clear it and raise a
 * change event.
 */
#pragma warning disable 109

internal partial class Module1 {
    /// <summary>
    /// Compares only the stored 32-bit slot address of each iterator, so two iterators differ
    /// exactly when they point at different slots. The U1 marshal attribute returns the result as a
    /// single byte.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ImprovementIteratorNotEqual(StdLib.ImprovementIterator* iterator, StdLib.ImprovementIterator* _Right) {
        return *(int*)iterator != *(int*)_Right;
    }

    /// <summary>
    /// Writes the raw slot address into the iterator's only field and returns the same iterator, so
    /// calls can be chained.
    /// </summary>
    internal static unsafe StdLib.ImprovementIterator* SetImprovementIterator(StdLib.ImprovementIterator* iterator, ImprovementData.ImprovementType* _Ptr) {
        *(int*)iterator = (int)_Ptr;
        return iterator;
    }

    /// <summary>
    /// Moves by whole 192-byte improvement slots: an offset of 2 adds 384 bytes and an offset of -1
    /// subtracts 192. The result is not checked against any list bounds.
    /// </summary>
    internal static unsafe StdLib.ImprovementIterator* OffsetImprovementIterator(StdLib.ImprovementIterator* iterator, int _Off) {
        *(int*)iterator = *(int*)iterator + _Off * 192;
        return iterator;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ImprovementIteratorEqual(StdLib.ImprovementIterator* iterator, StdLib.ImprovementIterator* _Right) {
        return *(int*)iterator == *(int*)_Right;
    }

    /// <summary>
    /// Copies [_First, _Last) front to back into _Dest through AssignImprovement, so the
    /// destination slots must already hold constructed improvements. Returns one past the last slot
    /// written, and an empty range returns _Dest unchanged.
    /// </summary>
    internal static unsafe ImprovementData.ImprovementType* CopyImprovementRange(ImprovementData.ImprovementType* _First, ImprovementData.ImprovementType* _Last, ImprovementData.ImprovementType* _Dest) {
        ImprovementData.ImprovementType* _Val;
        ImprovementData.ImprovementType* _Next;
        _Val = _Dest;
        // The loop stops only on exact pointer equality, so _Last must lie a whole multiple of 192
        // bytes after _First.
        for (_Next = _First; (nint)_Next != (nint)_Last; _Next = (ImprovementData.ImprovementType*)((nint)_Next + 192)) {
            AssignImprovement(_Val, _Next);
            _Val = (ImprovementData.ImprovementType*)((nint)_Val + 192);
        }
        return _Val;
    }

    /// <summary>
    /// Runs DestructImprovement on every slot in the range but frees no memory. The allocator
    /// argument is not read.
    /// </summary>
    internal static unsafe void DestroyImprovementRange(ImprovementData.ImprovementType* _First, ImprovementData.ImprovementType* _Last, StdLib.RangeSwapper* _Al) {
        ImprovementData.ImprovementType* _Ptr;
        for (_Ptr = _First; (nint)_Ptr != (nint)_Last; _Ptr = (ImprovementData.ImprovementType*)((nint)_Ptr + 192)) {
            DestructImprovement(_Ptr);
        }
    }

    /// <summary>
    /// Assigns the single value at _Val into every slot. Three slots starting at P receive copies
    /// at P, P+192 and P+384.
    /// </summary>
    internal static unsafe void FillImprovementRange(ImprovementData.ImprovementType* _First, ImprovementData.ImprovementType* _Last, ImprovementData.ImprovementType* _Val) {
        ImprovementData.ImprovementType* _Next;
        for (_Next = _First; (nint)_Next != (nint)_Last; _Next = (ImprovementData.ImprovementType*)((nint)_Next + 192)) {
            AssignImprovement(_Next, _Val);
        }
    }

    /// <summary>
    /// Copies from the end: _Last and _Dest are both one-past-the-end addresses, and each pass
    /// steps both back 192 bytes before assigning. With two elements and _Dest = D, slots D-192 and
    /// then D-384 are written, and D-384 is returned as the start of the written block. Working
    /// from the end keeps a source that overlaps the start of the destination from being
    /// overwritten before it is read.
    /// </summary>
    internal static unsafe ImprovementData.ImprovementType* CopyImprovementRangeBackward(ImprovementData.ImprovementType* _First, ImprovementData.ImprovementType* _Last, ImprovementData.ImprovementType* _Dest) {
        ImprovementData.ImprovementType* _Next;
        ImprovementData.ImprovementType* _Val;
        _Next = _Last;
        _Val = _Dest;
        // The assignment sits in the loop's increment part, so it runs after each pass's
        // decrements and never before the first equality test.
        for (; (nint)_Next != (nint)_First; AssignImprovement(_Val, _Next)) {
            _Next = (ImprovementData.ImprovementType*)((nint)_Next - 192);
            _Val = (ImprovementData.ImprovementType*)((nint)_Val - 192);
        }

        return _Val;
    }

    /// <summary>
    /// The tag helpers carry no data. This one hands back the tag it was given, the next returns a
    /// default value, and the tagged routines below take such tags without reading them.
    /// </summary>
    internal static unsafe StdLib.random_access_iterator_tag* GetRandomAccessTag(StdLib.random_access_iterator_tag* tag, ImprovementData.ImprovementType** first, ImprovementData.ImprovementType** last) {
        return tag;
    }

    internal static unsafe StdLib._Nonscalar_ptr_iterator_tag GetNonscalarTag(ImprovementData.ImprovementType** first, ImprovementData.ImprovementType** last) {
        return default(StdLib._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Gives the same result as CopyImprovementRange by advancing _First and _Dest in place. None
    /// of the three tag parameters is read.
    /// </summary>
    internal static unsafe ImprovementData.ImprovementType* CopyImprovementRangeTagged(ImprovementData.ImprovementType* _First, ImprovementData.ImprovementType* _Last, ImprovementData.ImprovementType* _Dest, StdLib.random_access_iterator_tag iteratorTag, StdLib._Nonscalar_ptr_iterator_tag pointerTag, StdLib._Range_checked_iterator_tag checkedTag) {
        for (; (nint)_First != (nint)_Last; _First = (ImprovementData.ImprovementType*)((nint)_First + 192)) {
            AssignImprovement(_Dest, _First);
            _Dest = (ImprovementData.ImprovementType*)((nint)_Dest + 192);
        }

        return _Dest;
    }

    /// <summary>
    /// Tag-selected overload of the range destroy: it destructs each slot and frees nothing.
    /// </summary>
    internal static unsafe void DestroyImprovementRange(ImprovementData.ImprovementType* _First, ImprovementData.ImprovementType* _Last, StdLib.RangeSwapper* _Al, StdLib._Nonscalar_ptr_iterator_tag pointerTag) {
        for (; (nint)_First != (nint)_Last; _First = (ImprovementData.ImprovementType*)((nint)_First + 192)) {
            DestructImprovement(_First);
        }
    }

    /// <summary>
    /// Gives the same effect as FillImprovementRange by walking _First forward in 192-byte steps.
    /// </summary>
    internal static unsafe void FillImprovementRangeTagged(ImprovementData.ImprovementType* _First, ImprovementData.ImprovementType* _Last, ImprovementData.ImprovementType* _Val) {
        for (; (nint)_First != (nint)_Last; _First = (ImprovementData.ImprovementType*)((nint)_First + 192)) {
            AssignImprovement(_First, _Val);
        }
    }

    /// <summary>
    /// Returns an empty move tag of the kind that MoveImprovementRangeBackward accepts as its
    /// move-category argument.
    /// </summary>
    internal static unsafe StdLib._Undefined_move_tag GetUndefinedMoveTag(ImprovementData.ImprovementType** first) {
        return default(StdLib._Undefined_move_tag);
    }

    /// <summary>
    /// Performs the same end-first assignment as CopyImprovementRangeBackward and returns the
    /// lowest destination slot written. The category and tag arguments are not read.
    /// </summary>
    internal static unsafe ImprovementData.ImprovementType* MoveImprovementRangeBackward(ImprovementData.ImprovementType* _First, ImprovementData.ImprovementType* _Last, ImprovementData.ImprovementType* _Dest, StdLib.random_access_iterator_tag _First_dest_cat, StdLib._Undefined_move_tag moveTag, StdLib._Range_checked_iterator_tag checkedTag) {
        ImprovementData.ImprovementType* _Next;
        ImprovementData.ImprovementType* _Val;
        _Next = _Last;
        _Val = _Dest;
        for (; (nint)_Next != (nint)_First; AssignImprovement(_Val, _Next)) {
            _Next = (ImprovementData.ImprovementType*)((nint)_Next - 192);
            _Val = (ImprovementData.ImprovementType*)((nint)_Val - 192);
        }

        return _Val;
    }

    /// <summary>
    /// Copy-constructs *_Val into storage at _Ptr. A null _Ptr skips the copy and still counts as
    /// success. If CopyConstructImprovement throws, constructed stays false, so the finally block
    /// passes _Ptr to delete before the exception propagates.
    /// </summary>
    internal static unsafe void ConstructImprovement(StdLib.RangeSwapper* allocator, ImprovementData.ImprovementType* _Ptr, ImprovementData.ImprovementType* _Val) {
        bool constructed = false;
        try {
            if (_Ptr != null) {
                CopyConstructImprovement(_Ptr, _Val);
            }

            constructed = true;
        } finally {
            if (!constructed) {
                delete(_Ptr, _Ptr);
            }
        }
    }

    /// <summary>
    /// The allocator is not read: this only runs the destructor and leaves the storage with its
    /// owner.
    /// </summary>
    internal static unsafe void DestroyImprovement(StdLib.RangeSwapper* allocator, ImprovementData.ImprovementType* _Ptr) {
        DestructImprovement(_Ptr);
    }

    /// <summary>
    /// Performs the same end-first copy with the decrements and the assignment in the loop body.
    /// _Dest finishes at the start of the written block and is returned.
    /// </summary>
    internal static unsafe ImprovementData.ImprovementType* CopyImprovementRangeBackwardTagged(ImprovementData.ImprovementType* _First, ImprovementData.ImprovementType* _Last, ImprovementData.ImprovementType* _Dest, StdLib.random_access_iterator_tag iteratorTag, StdLib._Nonscalar_ptr_iterator_tag pointerTag, StdLib._Range_checked_iterator_tag checkedTag) {
        ImprovementData.ImprovementType* _Next;
        for (_Next = _Last; (nint)_Next != (nint)_First;) {
            _Next = (ImprovementData.ImprovementType*)((nint)_Next - 192);
            _Dest = (ImprovementData.ImprovementType*)((nint)_Dest - 192);
            AssignImprovement(_Dest, _Next);
        }

        return _Dest;
    }

    /// <summary>
    /// Allocator-free twin of ConstructImprovement, with the same skip for a null _Ptr and the same
    /// delete when the copy constructor throws.
    /// </summary>
    internal static unsafe void ConstructImprovementAt(ImprovementData.ImprovementType* _Ptr, ImprovementData.ImprovementType* _Val) {
        bool constructed = false;
        try {
            if (_Ptr != null) {
                CopyConstructImprovement(_Ptr, _Val);
            }

            constructed = true;
        } finally {
            if (!constructed) {
                delete(_Ptr, _Ptr);
            }
        }
    }

    internal static unsafe void DestroyImprovementAt(ImprovementData.ImprovementType* _Ptr) {
        DestructImprovement(_Ptr);
    }

    /// <summary>
    /// Always runs the destructor. Bit 0 of flags also frees the memory, and without it the storage
    /// stays with the caller. The same pointer is returned either way.
    /// </summary>
    internal static unsafe void* ReleaseImprovement(ImprovementData.ImprovementType* improvement, uint flags) {
        DestructImprovement(improvement);
        // Only bit 0 is tested: flags 1 or 3 free the storage, while 0 or 2 leave it in place
        // after the destructor has run.
        if ((flags & 1u) != 0u) {
            delete(improvement);
        }

        return improvement;
    }

    /// <summary>
    /// Sets the byte at offset 48 to 1. ReleaseNaturalWonderEvents clears it again and raises the
    /// change event.
    /// </summary>
    internal static unsafe void HoldNaturalWonderEvents(NaturalWonderData* data) {
        *(sbyte*)((nint)data + 48) = 1;
    }

    /// <summary>
    /// Stores a copy of kType at slot uiID of the wonder list at offset 32 and grows the list when
    /// needed. Slots are 180 bytes, and the list keeps its first element at +8 and its end of
    /// elements at +16.
    /// </summary>
    internal static unsafe void AddNaturalWonder(NaturalWonderData* data, uint uiID, NaturalWonderData.NaturalWonderType* kType) {
        NaturalWonderData* wonders;
        NaturalWonderData* wondersFirst;
        wonders = (NaturalWonderData*)((nint)data + 32);
        // The element count is (end - first) / 180, read from the words at +16 and +8. A 540-byte
        // span holds 3 wonders, so uiID 5 grows the list to 6 slots, while uiID 2 is written in
        // place.
        if (uiID >= (uint)((*(nint*)((nint)wonders + 16) - *(nint*)((nint)wonders + 8)) / 180)) {
            ResizeNaturalWonders((StdLib.NaturalWonderList*)wonders, uiID + 1u);
        }

        // The first pointer is read only after any resize, so it reflects the buffer the resize
        // left behind.
        wondersFirst = (NaturalWonderData*)((nint)wonders + 8);
        // The slot address is first + uiID * 180, so uiID 5 lands 900 bytes in.
        // AssignNaturalWonder then overwrites that slot with kType.
        AssignNaturalWonder((NaturalWonderData.NaturalWonderType*)((nint)(uiID * 180u) + *(nint*)wondersFirst), kType);
        // Listeners are told only while the flag at offset 64 is zero. While
        // HoldNaturalWonderEvents is in effect, the add happens without an event.
        if (*(byte*)((nint)data + 64) == 0) {
            RaiseMemberEvent((MemberEvent0*)data);
        }
    }

    /// <summary>
    /// Clears the hold byte and then raises exactly one change event, however many adds happened
    /// while events were held.
    /// </summary>
    internal static unsafe void ReleaseNaturalWonderEvents(NaturalWonderData* data) {
        *(sbyte*)((nint)data + 48) = 0;
        RaiseMemberEvent((MemberEvent0*)data);
    }

    /// <summary>
    /// Zeroes the first, last and capacity-end words without destructing or freeing anything,
    /// unlike FreeNaturalWonderList. Returns the list for chaining.
    /// </summary>
    internal static unsafe StdLib.NaturalWonderList* ResetNaturalWonderList(StdLib.NaturalWonderList* list) {
        *(int*)((nint)list + 4) = 0;
        *(int*)((nint)list + 8) = 0;
        *(int*)((nint)list + 12) = 0;
        return list;
    }

    internal static unsafe void ReleaseNaturalWonderList(StdLib.NaturalWonderList* list) {
        FreeNaturalWonderList(list);
    }

    internal static unsafe void InitNaturalWonderAllocatorTag(StdLib.NaturalWonderAllocatorTag* tag) {
    }

    /// <summary>
    /// Sets up an empty list with room for _Capacity wonders. The words are zeroed first, so a zero
    /// request returns false and leaves a valid empty list, and an over-limit request throws with
    /// the list already zeroed.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ReserveNaturalWonders(StdLib.NaturalWonderList* list, uint _Capacity) {
        NaturalWonderData.NaturalWonderType* buffer;
        *(int*)((nint)list + 4) = 0;
        *(int*)((nint)list + 8) = 0;
        *(int*)((nint)list + 12) = 0;
        if (_Capacity == 0u) {
            return false;
        }

        // This is the same bound that GetNaturalWonderMaxSize and GetNaturalWonderAllocatorMax
        // return.
        if (23860929u < _Capacity) {
            ThrowNaturalWonderLengthError();
        }

        // First and last both start at the new buffer, so the list holds no elements yet. Capacity
        // end is buffer + _Capacity * 180, so 4 slots end 720 bytes after the buffer.
        buffer = AllocateNaturalWonders((StdLib.BufferSwapper*)list, _Capacity);
        *(int*)((nint)list + 4) = (int)buffer;
        *(int*)((nint)list + 8) = (int)buffer;
        *(int*)((nint)list + 12) = (int)((int)_Capacity * 180 + (nint)buffer);
        return true;
    }

    /// <summary>
    /// Destructs only the live elements in [first, last), not the spare slots up to capacity end,
    /// and then deletes the whole buffer in one call. All three words are zeroed in every case, so
    /// a second call finds first at zero and does nothing more.
    /// </summary>
    internal static unsafe void FreeNaturalWonderList(StdLib.NaturalWonderList* list) {
        NaturalWonderData.NaturalWonderType* _Next;
        NaturalWonderData.NaturalWonderType* _Last;
        uint first = (uint)(*(int*)((nint)list + 4));
        if (first != 0u) {
            _Last = (NaturalWonderData.NaturalWonderType*)(*(int*)((nint)list + 8));
            for (_Next = (NaturalWonderData.NaturalWonderType*)first; (nint)_Next != (nint)_Last; _Next = (NaturalWonderData.NaturalWonderType*)((nint)_Next + 180)) {
                DestructNaturalWonder(_Next);
            }

            delete((void*)(*(int*)((nint)list + 4)));
        }

        *(int*)((nint)list + 4) = 0;
        *(int*)((nint)list + 8) = 0;
        *(int*)((nint)list + 12) = 0;
    }

    /// <summary>
    /// The selectors and allocator accessors return their first argument unchanged.
    /// </summary>
    internal static unsafe StdLib.NaturalWonderAllocatorTag* SelectNaturalWonderAllocator(StdLib.NaturalWonderAllocatorTag* tag, StdLib.BufferSwapper* _Al) {
        return tag;
    }

    internal static unsafe void InitNaturalWonderAllocatorTraits(StdLib.NaturalWonderAllocatorTraits* traits) {
    }

    internal static unsafe StdLib.BufferSwapper* GetNaturalWonderAllocator(StdLib.BufferSwapper* allocator) {
        return allocator;
    }

    /// <summary>
    /// The assignment returns the left allocator as it is, and nothing is read from other.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe StdLib.BufferSwapper* AssignNaturalWonderAllocator(StdLib.BufferSwapper* allocator, StdLib.BufferSwapper* other) {
        return allocator;
    }

    /// <summary>
    /// The begin and end iterators copy the first and last words, so end points one slot past the
    /// final wonder.
    /// </summary>
    internal static unsafe StdLib.NaturalWonderIterator* GetNaturalWonderBegin(StdLib.NaturalWonderList* list, StdLib.NaturalWonderIterator* result) {
        *(int*)result = *(int*)((nint)list + 4);
        return result;
    }

    internal static unsafe StdLib.NaturalWonderIterator* GetNaturalWonderEnd(StdLib.NaturalWonderList* list, StdLib.NaturalWonderIterator* result) {
        *(int*)result = *(int*)((nint)list + 8);
        return result;
    }

    /// <summary>
    /// A fixed bound that does not depend on the list: ReserveNaturalWonders throws for any request
    /// above it.
    /// </summary>
    internal static unsafe uint GetNaturalWonderMaxSize(StdLib.NaturalWonderList* list) {
        return 23860929u;
    }

    /// <summary>
    /// Destructs each wonder in the range. The list argument is not read, and nothing is freed.
    /// </summary>
    internal static unsafe void DestroyNaturalWonderRange(StdLib.NaturalWonderList* list, NaturalWonderData.NaturalWonderType* _First, NaturalWonderData.NaturalWonderType* _Last) {
        NaturalWonderData.NaturalWonderType* _Next;
        for (_Next = _First; (nint)_Next != (nint)_Last; _Next = (NaturalWonderData.NaturalWonderType*)((nint)_Next + 180)) {
            DestructNaturalWonder(_Next);
        }
    }

    internal static unsafe StdLib.NaturalWonderAllocatorTraits* SelectNaturalWonderTraits(StdLib.NaturalWonderAllocatorTraits* traits, StdLib.BufferSwapper* allocator) {
        return traits;
    }

    /// <summary>
    /// Frees the block with a single delete. The count and the allocator are not read.
    /// </summary>
    internal static unsafe void ReleaseNaturalWonderBlock(StdLib.BufferSwapper* allocator, NaturalWonderData.NaturalWonderType* _Ptr, uint count) {
        delete(_Ptr);
    }

    /// <summary>
    /// Capacity is (capacity end - first) / 180, so a 720-byte span gives 4. With no buffer the
    /// result is 0, and the capacity word is never read.
    /// </summary>
    internal static unsafe uint GetNaturalWonderCapacity(StdLib.NaturalWonderList* list) {
        uint _Size;
        _Size = (uint)(*(int*)((nint)list + 4));
        if (_Size == 0u) {
            _Size = 0u;
        } else {
            _Size = (uint)((*(int*)((nint)list + 12) - (int)_Size) / 180);
        }

        return _Size;
    }

    internal static unsafe uint GetNaturalWonderAllocatorMax(StdLib.BufferSwapper* allocator) {
        return 23860929u;
    }

    internal static unsafe StdLib.NaturalWonderIterator* SetNaturalWonderIterator(StdLib.NaturalWonderIterator* iterator, NaturalWonderData.NaturalWonderType* _Ptr) {
        *(int*)iterator = (int)_Ptr;
        return iterator;
    }

    /// <summary>
    /// Moves by 180 bytes per step, so an offset of -1 goes back one wonder and 3 goes forward 540
    /// bytes.
    /// </summary>
    internal static unsafe StdLib.NaturalWonderIterator* OffsetNaturalWonderIterator(StdLib.NaturalWonderIterator* iterator, int _Off) {
        *(int*)iterator = *(int*)iterator + _Off * 180;
        return iterator;
    }

    /// <summary>
    /// Cursors share the iterator layout, a single 32-bit slot address, and compare by that address
    /// alone.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool NaturalWonderCursorNotEqual(StdLib.NaturalWonderCursor* cursor, StdLib.NaturalWonderCursor* _Right) {
        return *(int*)cursor != *(int*)_Right;
    }

    internal static unsafe StdLib.NaturalWonderCursor* SetNaturalWonderCursor(StdLib.NaturalWonderCursor* cursor, NaturalWonderData.NaturalWonderType* _Ptr) {
        *(int*)cursor = (int)_Ptr;
        return cursor;
    }

    internal static unsafe StdLib.NaturalWonderCursor* OffsetNaturalWonderCursor(StdLib.NaturalWonderCursor* cursor, int _Off) {
        *(int*)cursor = *(int*)cursor + _Off * 180;
        return cursor;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool NaturalWonderCursorEqual(StdLib.NaturalWonderCursor* cursor, StdLib.NaturalWonderCursor* _Right) {
        return *(int*)cursor == *(int*)_Right;
    }

    /// <summary>
    /// Forward copy of wonders by assignment into slots that are already constructed. Returns one
    /// past the last written slot, or _Dest for an empty range.
    /// </summary>
    internal static unsafe NaturalWonderData.NaturalWonderType* CopyNaturalWonderRange(NaturalWonderData.NaturalWonderType* _First, NaturalWonderData.NaturalWonderType* _Last, NaturalWonderData.NaturalWonderType* _Dest) {
        NaturalWonderData.NaturalWonderType* _Val;
        NaturalWonderData.NaturalWonderType* _Next;
        _Val = _Dest;
        for (_Next = _First; (nint)_Next != (nint)_Last; _Next = (NaturalWonderData.NaturalWonderType*)((nint)_Next + 180)) {
            AssignNaturalWonder(_Val, _Next);
            _Val = (NaturalWonderData.NaturalWonderType*)((nint)_Val + 180);
        }

        return _Val;
    }

    /// <summary>
    /// Destructs every wonder in the range without freeing memory. The allocator is not read.
    /// </summary>
    internal static unsafe void DestroyNaturalWonderRange(NaturalWonderData.NaturalWonderType* _First, NaturalWonderData.NaturalWonderType* _Last, StdLib.BufferSwapper* _Al) {
        NaturalWonderData.NaturalWonderType* _Ptr;
        for (_Ptr = _First; (nint)_Ptr != (nint)_Last; _Ptr = (NaturalWonderData.NaturalWonderType*)((nint)_Ptr + 180)) {
            DestructNaturalWonder(_Ptr);
        }
    }

    /// <summary>
    /// Assigns one value into every wonder slot: two slots at P receive copies at P and P+180.
    /// </summary>
    internal static unsafe void FillNaturalWonderRange(NaturalWonderData.NaturalWonderType* _First, NaturalWonderData.NaturalWonderType* _Last, NaturalWonderData.NaturalWonderType* _Val) {
        NaturalWonderData.NaturalWonderType* _Next;
        for (_Next = _First; (nint)_Next != (nint)_Last; _Next = (NaturalWonderData.NaturalWonderType*)((nint)_Next + 180)) {
            AssignNaturalWonder(_Next, _Val);
        }
    }

    /// <summary>
    /// End-first copy for wonders. With one element and _Dest = D, it writes D-180 and returns
    /// D-180.
    /// </summary>
    internal static unsafe NaturalWonderData.NaturalWonderType* CopyNaturalWonderRangeBackward(NaturalWonderData.NaturalWonderType* _First, NaturalWonderData.NaturalWonderType* _Last, NaturalWonderData.NaturalWonderType* _Dest) {
        NaturalWonderData.NaturalWonderType* _Next;
        NaturalWonderData.NaturalWonderType* _Val;
        _Next = _Last;
        _Val = _Dest;
        for (; (nint)_Next != (nint)_First; AssignNaturalWonder(_Val, _Next)) {
            _Next = (NaturalWonderData.NaturalWonderType*)((nint)_Next - 180);
            _Val = (NaturalWonderData.NaturalWonderType*)((nint)_Val - 180);
        }

        return _Val;
    }

    /// <summary>
    /// Tag helpers for wonders, with no data: one returns its argument and the other returns a
    /// default value.
    /// </summary>
    internal static unsafe StdLib.random_access_iterator_tag* GetNaturalWonderRandomAccessTag(StdLib.random_access_iterator_tag* tag, NaturalWonderData.NaturalWonderType** first, NaturalWonderData.NaturalWonderType** last) {
        return tag;
    }

    internal static unsafe StdLib._Nonscalar_ptr_iterator_tag GetNaturalWonderNonscalarTag(NaturalWonderData.NaturalWonderType** first, NaturalWonderData.NaturalWonderType** last) {
        return default(StdLib._Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Forward copy that advances _First and _Dest in place. The tags are not read.
    /// </summary>
    internal static unsafe NaturalWonderData.NaturalWonderType* CopyNaturalWonderRangeTagged(NaturalWonderData.NaturalWonderType* _First, NaturalWonderData.NaturalWonderType* _Last, NaturalWonderData.NaturalWonderType* _Dest, StdLib.random_access_iterator_tag iteratorTag, StdLib._Nonscalar_ptr_iterator_tag pointerTag, StdLib._Range_checked_iterator_tag checkedTag) {
        for (; (nint)_First != (nint)_Last; _First = (NaturalWonderData.NaturalWonderType*)((nint)_First + 180)) {
            AssignNaturalWonder(_Dest, _First);
            _Dest = (NaturalWonderData.NaturalWonderType*)((nint)_Dest + 180);
        }

        return _Dest;
    }

    /// <summary>
    /// Tag-selected destroy: it destructs each wonder in the range and frees nothing.
    /// </summary>
    internal static unsafe void DestroyNaturalWonderRange(NaturalWonderData.NaturalWonderType* _First, NaturalWonderData.NaturalWonderType* _Last, StdLib.BufferSwapper* _Al, StdLib._Nonscalar_ptr_iterator_tag pointerTag) {
        for (; (nint)_First != (nint)_Last; _First = (NaturalWonderData.NaturalWonderType*)((nint)_First + 180)) {
            DestructNaturalWonder(_First);
        }
    }

    /// <summary>
    /// Fills the range with copies of *_Val, walking _First in 180-byte steps.
    /// </summary>
    internal static unsafe void FillNaturalWonderRangeTagged(NaturalWonderData.NaturalWonderType* _First, NaturalWonderData.NaturalWonderType* _Last, NaturalWonderData.NaturalWonderType* _Val) {
        for (; (nint)_First != (nint)_Last; _First = (NaturalWonderData.NaturalWonderType*)((nint)_First + 180)) {
            AssignNaturalWonder(_First, _Val);
        }
    }

    /// <summary>
    /// Returns an empty move tag for MoveNaturalWonderRangeBackward.
    /// </summary>
    internal static unsafe StdLib._Undefined_move_tag GetNaturalWonderUndefinedMoveTag(NaturalWonderData.NaturalWonderType** first) {
        return default(StdLib._Undefined_move_tag);
    }

    /// <summary>
    /// Performs the same end-first assignment as CopyNaturalWonderRangeBackward and returns the
    /// lowest destination slot written.
    /// </summary>
    internal static unsafe NaturalWonderData.NaturalWonderType* MoveNaturalWonderRangeBackward(NaturalWonderData.NaturalWonderType* _First, NaturalWonderData.NaturalWonderType* _Last, NaturalWonderData.NaturalWonderType* _Dest, StdLib.random_access_iterator_tag _First_dest_cat, StdLib._Undefined_move_tag moveTag, StdLib._Range_checked_iterator_tag checkedTag) {
        NaturalWonderData.NaturalWonderType* _Next;
        NaturalWonderData.NaturalWonderType* _Val;
        _Next = _Last;
        _Val = _Dest;
        for (; (nint)_Next != (nint)_First; AssignNaturalWonder(_Val, _Next)) {
            _Next = (NaturalWonderData.NaturalWonderType*)((nint)_Next - 180);
            _Val = (NaturalWonderData.NaturalWonderType*)((nint)_Val - 180);
        }

        return _Val;
    }

    /// <summary>
    /// Copy-constructs a wonder at _Ptr, skipping a null _Ptr. If CopyConstructNaturalWonder
    /// throws, the finally block hands _Ptr to delete before the exception continues.
    /// </summary>
    internal static unsafe void ConstructNaturalWonder(StdLib.BufferSwapper* allocator, NaturalWonderData.NaturalWonderType* _Ptr, NaturalWonderData.NaturalWonderType* _Val) {
        bool constructed = false;
        try {
            if (_Ptr != null) {
                CopyConstructNaturalWonder(_Ptr, _Val);
            }

            constructed = true;
        } finally {
            if (!constructed) {
                delete(_Ptr, _Ptr);
            }
        }
    }

    /// <summary>
    /// Runs only the destructor. The allocator is not read.
    /// </summary>
    internal static unsafe void DestroyNaturalWonder(StdLib.BufferSwapper* allocator, NaturalWonderData.NaturalWonderType* _Ptr) {
        DestructNaturalWonder(_Ptr);
    }

    /// <summary>
    /// End-first copy with the decrements and the assignment in the body. Two elements and _Dest =
    /// D write D-180 and D-360 and return D-360.
    /// </summary>
    internal static unsafe NaturalWonderData.NaturalWonderType* CopyNaturalWonderRangeBackwardTagged(NaturalWonderData.NaturalWonderType* _First, NaturalWonderData.NaturalWonderType* _Last, NaturalWonderData.NaturalWonderType* _Dest, StdLib.random_access_iterator_tag iteratorTag, StdLib._Nonscalar_ptr_iterator_tag pointerTag, StdLib._Range_checked_iterator_tag checkedTag) {
        NaturalWonderData.NaturalWonderType* _Next;
        for (_Next = _Last; (nint)_Next != (nint)_First;) {
            _Next = (NaturalWonderData.NaturalWonderType*)((nint)_Next - 180);
            _Dest = (NaturalWonderData.NaturalWonderType*)((nint)_Dest - 180);
            AssignNaturalWonder(_Dest, _Next);
        }

        return _Dest;
    }

    /// <summary>
    /// Allocator-free twin of ConstructNaturalWonder, with the same null skip and the same cleanup
    /// on a throw.
    /// </summary>
    internal static unsafe void ConstructNaturalWonderAt(NaturalWonderData.NaturalWonderType* _Ptr, NaturalWonderData.NaturalWonderType* _Val) {
        bool constructed = false;
        try {
            if (_Ptr != null) {
                CopyConstructNaturalWonder(_Ptr, _Val);
            }

            constructed = true;
        } finally {
            if (!constructed) {
                delete(_Ptr, _Ptr);
            }
        }
    }

    internal static unsafe void DestroyNaturalWonderAt(NaturalWonderData.NaturalWonderType* _Ptr) {
        DestructNaturalWonder(_Ptr);
    }

    /// <summary>
    /// Destructor always runs. Only when bit 0 of flags is set is the storage freed too.
    /// </summary>
    internal static unsafe void* ReleaseNaturalWonder(NaturalWonderData.NaturalWonderType* wonder, uint flags) {
        DestructNaturalWonder(wonder);
        if ((flags & 1u) != 0u) {
            delete(wonder);
        }

        return wonder;
    }

    /// <summary>
    /// Deletes the table's buffer at +4 as one block without any per-element destructor, then
    /// zeroes the first, last and capacity-end words. An empty table skips the delete.
    /// </summary>
    internal static unsafe void ClearTypeLookupTable(CvWorldBuilderMapTypeDesc.TypeMap* table) {
        uint first;
        CvWorldBuilderMapTypeDesc.TypeMap* firstSlot;
        CvWorldBuilderMapTypeDesc.TypeMap* lastSlot;
        firstSlot = (CvWorldBuilderMapTypeDesc.TypeMap*)((nint)table + 4);
        first = (uint)(*(int*)firstSlot);
        if (first != 0u) {
            delete((void*)first);
        }

        lastSlot = (CvWorldBuilderMapTypeDesc.TypeMap*)((nint)table + 8);
        *(int*)firstSlot = 0;
        *(int*)lastSlot = 0;
        *(int*)((nint)table + 12) = 0;
    }

    /// <summary>
    /// Releases the buffer at +4 if one exists and zeroes all three words. Calling it again on the
    /// result only rewrites zeroes.
    /// </summary>
    internal static unsafe void ClearRawBuffer(StdLib.RawBuffer* buffer) {
        uint first;
        first = (uint)(*(int*)((nint)buffer + 4));
        if (first != 0u) {
            delete((void*)first);
        }

        *(int*)((nint)buffer + 4) = 0;
        *(int*)((nint)buffer + 8) = 0;
        *(int*)((nint)buffer + 12) = 0;
    }

    internal static unsafe void InitRawBufferTraits(StdLib.RawBufferTraits* traits) {
    }

    /// <summary>
    /// Takes the same steps as ClearRawBuffer: delete the buffer at +4 when present, then zero +4,
    /// +8 and +12.
    /// </summary>
    internal static unsafe void ClearRawBufferData(StdLib.RawBuffer* buffer) {
        uint first;
        first = (uint)(*(int*)((nint)buffer + 4));
        if (first != 0u) {
            delete((void*)first);
        }

        *(int*)((nint)buffer + 4) = 0;
        *(int*)((nint)buffer + 8) = 0;
        *(int*)((nint)buffer + 12) = 0;
    }

    internal static unsafe void InitStringTraits(StdLib.StringTraits* traits) {
    }

    /// <summary>
    /// Deletes the string storage in one call. The count and the allocator are not read.
    /// </summary>
    internal static unsafe void ReleaseDescriptorString(StdLib.NativeFloatMover* allocator, CvWorldBuilderMapTypeDesc.String* _Ptr, uint count) {
        delete(_Ptr);
    }

    /// <summary>
    /// Features live in a list at data + 32, with first at +8 and end at +16 within it. The count
    /// is the byte span divided by 180, so a 900-byte span gives 5.
    /// </summary>
    internal static unsafe uint GetFeatureCount(FeatureData* data) {
        FeatureData* features;
        FeatureData* featuresLast;
        FeatureData* featuresFirst;
        features = (FeatureData*)((nint)data + 32);
        featuresFirst = (FeatureData*)((nint)features + 8);
        featuresLast = (FeatureData*)((nint)features + 16);
        return (uint)((*(nint*)featuresLast - *(nint*)featuresFirst) / 180);
    }

    /// <summary>
    /// Returns first + uiID * 180 when uiID is below the count. Any out-of-range id returns the
    /// first pointer instead, so id 7 on a 5-element list gives the same address as id 0, and an
    /// empty list gives first for every id.
    /// </summary>
    internal static unsafe FeatureData.FeatureType* GetFeatureAt(FeatureData* data, uint uiID) {
        FeatureData* features;
        FeatureData* featuresFirst;
        features = (FeatureData*)((nint)data + 32);
        featuresFirst = (FeatureData*)((nint)features + 8);
        if (uiID < (uint)((*(nint*)((nint)features + 16) - *(nint*)((nint)features + 8)) / 180)) {
            return (FeatureData.FeatureType*)((nint)(uiID * 180u) + *(nint*)featuresFirst);
        } else {
            return (FeatureData.FeatureType*)(*(nint*)featuresFirst);
        }
    }

    /// <summary>
    /// Sets the flag at offset 48 to 1, and ReleaseResourceEvents later clears it and raises the
    /// change event.
    /// </summary>
    internal static unsafe void HoldResourceEvents(ResourceData* data) {
        *(sbyte*)((nint)data + 48) = 1;
    }

    /// <summary>
    /// Clears the hold byte at offset 48 and raises the change event once.
    /// </summary>
    internal static unsafe void ReleaseResourceEvents(ResourceData* data) {
        *(sbyte*)((nint)data + 48) = 0;
        RaiseMemberEvent((MemberEvent0*)data);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CanPlaceResource(ResourceData.ResourceType* resource, CvWorldBuilderMap* kMap, uint x, uint y) {
        return true;
    }

    internal static unsafe void ApplyResource(ResourceData.ResourceType* resource, CvWorldBuilderMap* kMap, uint x, uint y) {
    }

    /// <summary>
    /// Zeroes the three words of a resource list without destructing or freeing anything, and
    /// returns the list.
    /// </summary>
    internal static unsafe StdLib.ResourceList* ResetResourceList(StdLib.ResourceList* list) {
        *(int*)((nint)list + 4) = 0;
        *(int*)((nint)list + 8) = 0;
        *(int*)((nint)list + 12) = 0;
        return list;
    }

    /// <summary>
    /// Delegates to FreeResourceList, which destructs the live resources and releases the buffer.
    /// </summary>
    internal static unsafe void ReleaseResourceList(StdLib.ResourceList* list) {
        FreeResourceList(list);
    }

    internal static unsafe void InitResourceAllocatorTraits(StdLib.ResourceAllocatorTraits* traits) {
    }

    /// <summary>
    /// Resource version of ReserveNaturalWonders with 204-byte slots and a bound of 21053761. A
    /// request for 10 slots sets capacity end 2040 bytes after the buffer, and a zero request
    /// returns false with the list left empty.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ReserveResources(StdLib.ResourceList* list, uint _Capacity) {
        ResourceData.ResourceType* buffer;
        *(int*)((nint)list + 4) = 0;
        *(int*)((nint)list + 8) = 0;
        *(int*)((nint)list + 12) = 0;
        if (_Capacity == 0u) {
            return false;
        }

        if (21053761u < _Capacity) {
            ThrowResourceLengthError();
        }

        buffer = AllocateResources((StdLib.StreamSwapper*)list, _Capacity);
        *(int*)((nint)list + 4) = (int)buffer;
        *(int*)((nint)list + 8) = (int)buffer;
        *(int*)((nint)list + 12) = (int)((int)_Capacity * 204 + (nint)buffer);
        return true;
    }

    /// <summary>
    /// Destructs the live resources from first to last in 204-byte steps, deletes the buffer, and
    /// zeroes all three words even when there was no buffer.
    /// </summary>
    internal static unsafe void FreeResourceList(StdLib.ResourceList* list) {
        ResourceData.ResourceType* _Next;
        ResourceData.ResourceType* _Last;
        uint first = (uint)(*(int*)((nint)list + 4));
        if (first != 0u) {
            _Last = (ResourceData.ResourceType*)(*(int*)((nint)list + 8));
            for (_Next = (ResourceData.ResourceType*)first; (nint)_Next != (nint)_Last; _Next = (ResourceData.ResourceType*)((nint)_Next + 204)) {
                DestructResource(_Next);
            }

            delete((void*)(*(int*)((nint)list + 4)));
        }

        *(int*)((nint)list + 4) = 0;
        *(int*)((nint)list + 8) = 0;
        *(int*)((nint)list + 12) = 0;
    }

    /// <summary>
    /// The selector and accessors return their first argument, and AssignResourceAllocator reads
    /// nothing from other.
    /// </summary>
    internal static unsafe StdLib.ResourceAllocatorTraits* SelectResourceAllocator(StdLib.ResourceAllocatorTraits* traits, StdLib.StreamSwapper* _Al) {
        return traits;
    }

    internal static unsafe void InitResourceAllocatorBase(StdLib.ResourceAllocatorBase* allocatorBase) {
    }

    internal static unsafe StdLib.StreamSwapper* GetResourceAllocator(StdLib.StreamSwapper* allocator) {
        return allocator;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe StdLib.StreamSwapper* AssignResourceAllocator(StdLib.StreamSwapper* allocator, StdLib.StreamSwapper* other) {
        return allocator;
    }

    /// <summary>
    /// The begin and end iterators copy the first and last words, so end sits one slot past the
    /// final resource.
    /// </summary>
    internal static unsafe StdLib.ResourceIterator* GetResourceBegin(StdLib.ResourceList* list, StdLib.ResourceIterator* result) {
        *(int*)result = *(int*)((nint)list + 4);
        return result;
    }

    internal static unsafe StdLib.ResourceIterator* GetResourceEnd(StdLib.ResourceList* list, StdLib.ResourceIterator* result) {
        *(int*)result = *(int*)((nint)list + 8);
        return result;
    }

    /// <summary>
    /// A fixed bound that does not depend on the list: ReserveResources throws for any request
    /// above it.
    /// </summary>
    internal static unsafe uint GetResourceMaxSize(StdLib.ResourceList* list) {
        return 21053761u;
    }

    /// <summary>
    /// Destructs each resource in the range. The list argument is not read, and nothing is freed.
    /// </summary>
    internal static unsafe void DestroyResourceRange(StdLib.ResourceList* list, ResourceData.ResourceType* _First, ResourceData.ResourceType* _Last) {
        ResourceData.ResourceType* _Next;
        for (_Next = _First; (nint)_Next != (nint)_Last; _Next = (ResourceData.ResourceType*)((nint)_Next + 204)) {
            DestructResource(_Next);
        }
    }

    internal static unsafe StdLib.ResourceAllocatorBase* SelectResourceTraits(StdLib.ResourceAllocatorBase* allocatorBase, StdLib.StreamSwapper* allocator) {
        return allocatorBase;
    }

    /// <summary>
    /// Frees the block with a single delete and ignores the count and the allocator.
    /// </summary>
    internal static unsafe void ReleaseResourceBlock(StdLib.StreamSwapper* allocator, ResourceData.ResourceType* _Ptr, uint count) {
        delete(_Ptr);
    }

    /// <summary>
    /// Capacity is (capacity end - first) / 204, so a 2040-byte span gives 10, and the result is 0
    /// when no buffer exists.
    /// </summary>
    internal static unsafe uint GetResourceCapacity(StdLib.ResourceList* list) {
        uint _Size;
        _Size = (uint)(*(int*)((nint)list + 4));
        if (_Size == 0u) {
            _Size = 0u;
        } else {
            _Size = (uint)((*(int*)((nint)list + 12) - (int)_Size) / 204);
        }

        return _Size;
    }

    internal static unsafe uint GetResourceAllocatorMax(StdLib.StreamSwapper* allocator) {
        return 21053761u;
    }

    internal static unsafe StdLib.ResourceIterator* SetResourceIterator(StdLib.ResourceIterator* iterator, ResourceData.ResourceType* _Ptr) {
        *(int*)iterator = (int)_Ptr;
        return iterator;
    }

    /// <summary>
    /// Resource iterators move 204 bytes per step, so an offset of 3 adds 612.
    /// </summary>
    internal static unsafe StdLib.ResourceIterator* OffsetResourceIterator(StdLib.ResourceIterator* iterator, int _Off) {
        *(int*)iterator = *(int*)iterator + _Off * 204;
        return iterator;
    }

    /// <summary>
    /// Resource cursors hold one 32-bit slot address and compare by it alone.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ResourceCursorNotEqual(StdLib.ResourceCursor* cursor, StdLib.ResourceCursor* _Right) {
        return *(int*)cursor != *(int*)_Right;
    }

    internal static unsafe StdLib.ResourceCursor* SetResourceCursor(StdLib.ResourceCursor* cursor, ResourceData.ResourceType* _Ptr) {
        *(int*)cursor = (int)_Ptr;
        return cursor;
    }

    internal static unsafe StdLib.ResourceCursor* OffsetResourceCursor(StdLib.ResourceCursor* cursor, int _Off) {
        *(int*)cursor = *(int*)cursor + _Off * 204;
        return cursor;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ResourceCursorEqual(StdLib.ResourceCursor* cursor, StdLib.ResourceCursor* _Right) {
        return *(int*)cursor == *(int*)_Right;
    }

    /// <summary>
    /// Forward copy of resources into constructed slots by AssignResource. Returns one past the
    /// last slot written.
    /// </summary>
    internal static unsafe ResourceData.ResourceType* CopyResourceRange(ResourceData.ResourceType* _First, ResourceData.ResourceType* _Last, ResourceData.ResourceType* _Dest) {
        ResourceData.ResourceType* _Val;
        ResourceData.ResourceType* _Next;
        _Val = _Dest;
        for (_Next = _First; (nint)_Next != (nint)_Last; _Next = (ResourceData.ResourceType*)((nint)_Next + 204)) {
            AssignResource(_Val, _Next);
            _Val = (ResourceData.ResourceType*)((nint)_Val + 204);
        }

        return _Val;
    }

    /// <summary>
    /// Destructs every resource in the range and frees nothing. The allocator is not read.
    /// </summary>
    internal static unsafe void DestroyResourceRangeWithAllocator(ResourceData.ResourceType* _First, ResourceData.ResourceType* _Last, StdLib.StreamSwapper* _Al) {
        ResourceData.ResourceType* _Ptr;
        for (_Ptr = _First; (nint)_Ptr != (nint)_Last; _Ptr = (ResourceData.ResourceType*)((nint)_Ptr + 204)) {
            DestructResource(_Ptr);
        }
    }

    /// <summary>
    /// Assigns *_Val into every resource slot: slots at P, P+204 and P+408 for a three-element
    /// range.
    /// </summary>
    internal static unsafe void FillResourceRange(ResourceData.ResourceType* _First, ResourceData.ResourceType* _Last, ResourceData.ResourceType* _Val) {
        ResourceData.ResourceType* _Next;
        for (_Next = _First; (nint)_Next != (nint)_Last; _Next = (ResourceData.ResourceType*)((nint)_Next + 204)) {
            AssignResource(_Next, _Val);
        }
    }

    /// <summary>
    /// End-first copy for resources. Two elements with _Dest = D write D-204 and then D-408 and
    /// return D-408, so an overlapping source that starts before the destination is read before it
    /// is overwritten.
    /// </summary>
    internal static unsafe ResourceData.ResourceType* CopyResourceRangeBackward(ResourceData.ResourceType* _First, ResourceData.ResourceType* _Last, ResourceData.ResourceType* _Dest) {
        ResourceData.ResourceType* _Next;
        ResourceData.ResourceType* _Val;
        _Next = _Last;
        _Val = _Dest;
        for (; (nint)_Next != (nint)_First; AssignResource(_Val, _Next)) {
            _Next = (ResourceData.ResourceType*)((nint)_Next - 204);
            _Val = (ResourceData.ResourceType*)((nint)_Val - 204);
        }

        return _Val;
    }

    /// <summary>
    /// Tag helpers for resources, with no data: one returns the tag passed in and the other returns
    /// a default value.
    /// </summary>
    internal static unsafe StdLib.random_access_iterator_tag* GetResourceRandomAccessTag(StdLib.random_access_iterator_tag* tag, ResourceData.ResourceType** first, ResourceData.ResourceType** last) {
        return tag;
    }

    internal static unsafe StdLib._Nonscalar_ptr_iterator_tag GetResourceNonscalarTag(ResourceData.ResourceType** first, ResourceData.ResourceType** last) {
        return default(StdLib._Nonscalar_ptr_iterator_tag);
    }
}
