internal partial class Module1 {
    /// <summary>
    /// Zeroes only the first 4 bytes of the road and returns the same pointer, so the call can be
    /// chained the way a constructor result would be.
    /// </summary>
    internal static unsafe CvStrategicViewVis.Road* ResetMapRoad(CvStrategicViewVis.Road* pRoad) {
        *(int*)pRoad = 0;
        return pRoad;
    }
    /// <summary>
    /// The whole packed edge (x byte, y byte, river flag byte and a spare byte, as laid out by
    /// SetPlotEdge) lives in this one int, so zeroing it clears the location and the flag together.
    /// </summary>
    internal static unsafe RenderableMap.PlotEdge* ResetPlotEdge(RenderableMap.PlotEdge* pEdge) {
        *(int*)pEdge = 0;
        return pEdge;
    }
    /// <summary>
    /// Each 32-bit coordinate is cut to 16 bits: x goes to the low half and y to the half at offset
    /// 2. An x of 70000 would be stored as 4464, so callers must keep coordinates inside the short
    /// range.
    /// </summary>
    internal static unsafe RenderableMap.PlotID* SetPlotIdFromLocation(RenderableMap.PlotID* pPlotId, CvStrategicViewVis.Location* kPlot) {
        *(short*)pPlotId = (short)(*(int*)kPlot);
        *(short*)((nint)pPlotId + 2) = (short)(*(int*)((nint)kPlot + 4));
        return pPlotId;
    }
    /// <summary>
    /// Reads the river flag byte at offset 2 and maps the single-bit flags 1, 2 and 4 to indexes 0,
    /// 1 and 2. Zero, combined bits such as 3, and any other value also give 0, so an index of 0
    /// alone does not prove flag 1 was set.
    /// </summary>
    internal static unsafe uint GetPlotEdgeRiverIndex(RenderableMap.PlotEdge* pEdge) {
        switch (*(byte*)((nint)pEdge + 2)) {
        case 1:
            return 0u;
        case 2:
            return 1u;
        case 4:
            return 2u;
        // Uses the same table as RiverFlagToIndex; if one mapping changes, the other must change
        // with it so edge lookups and raw-flag lookups keep agreeing.
        default:
            return 0u;
        }
    }
    /// <summary>
    /// Works on a bare flag byte, such as the one GetPlotEdgeRiverFlag returns, with the same 1/2/4
    /// to 0/1/2 mapping and the same fallback to 0.
    /// </summary>
    internal static uint RiverFlagToIndex(byte byRiverFlag) {
        switch (byRiverFlag) {
        case 1:
            return 0u;
        case 2:
            return 1u;
        case 4:
            return 2u;
        default:
            return 0u;
        }
    }
    /// <summary>
    /// Packs the edge little-endian as byte 0 = low 8 bits of x, byte 1 = low 8 bits of y, byte 2 =
    /// flag and byte 3 = 0. For x=5, y=3, flag=2 the steps are (3 | 2&lt;&lt;8) = 515, then
    /// 515&lt;&lt;8 = 131840, then | 5 = 131845, which gives bytes 05 03 02 00. Coordinates above
    /// 255 wrap, so x=260 is stored as 4.
    /// </summary>
    internal static unsafe RenderableMap.PlotEdge* SetPlotEdge(RenderableMap.PlotEdge* pEdge, CvStrategicViewVis.Location* kPlot, byte byRiverFlag) {
        *(int*)pEdge = (*(int*)((nint)kPlot + 4) & 255 | byRiverFlag << 8) << 8 | *(int*)kPlot & 255;
        return pEdge;
    }
    /// <summary>
    /// Returns the raw flag from byte 2 without mapping it. Pass the result to RiverFlagToIndex
    /// when an index is wanted.
    /// </summary>
    internal static unsafe byte GetPlotEdgeRiverFlag(RenderableMap.PlotEdge* pEdge) {
        return *(byte*)((nint)pEdge + 2);
    }
    /// <summary>
    /// Reverses SetPlotEdge for the coordinates only, zero-extending bytes 0 and 1 into the two
    /// ints. Because the bytes were truncated on the way in, an edge built from x=260 comes back
    /// with x=4.
    /// </summary>
    internal static unsafe CvStrategicViewVis.Location* GetPlotEdgeLocation(RenderableMap.PlotEdge* pEdge, CvStrategicViewVis.Location* pLocation) {
        *(int*)pLocation = *(int*)pEdge & 255;
        *(int*)((nint)pLocation + 4) = *(byte*)((nint)pEdge + 1);
        return pLocation;
    }
    /// <summary>
    /// Same 16-bit layout as SetPlotIdFromLocation, with x in the low half and y at offset 2.
    /// Values above 65535 lose their high bits.
    /// </summary>
    internal static unsafe RenderableMap.PlotID* SetPlotIdFromCoords(RenderableMap.PlotID* pPlotId, uint x, uint y) {
        *(short*)pPlotId = (short)x;
        *(short*)((nint)pPlotId + 2) = (short)y;
        return pPlotId;
    }
    /// <summary>
    /// Reads both halves as one number, with x low and y high. For x=3 and y=2 the result is
    /// 2·65536 + 3 = 131075, so two PlotIDs give the same value exactly when both coordinates
    /// match.
    /// </summary>
    internal static unsafe uint GetPlotIdValue(RenderableMap.PlotID* pPlotId) {
        return (uint)(*(int*)pPlotId);
    }
    /// <summary>
    /// Busy-waits, with no pause or backoff, until the lock word moves from 0 to 1. The thread that
    /// makes that change holds the lock until a 0 is stored back.
    /// </summary>
    internal static unsafe void AcquireSpinLock(FSpinLock* pLock) {
        // InterlockedCompareExchange returns the value the word held before the attempt. A result
        // of 1 means another holder already set it, so the loop tries again.
        while (InterlockedCompareExchange((int*)pLock, 1, 0) == 1) {
        }
    }
    /// <summary>
    /// Stores the lock's address in the scope object's first int and then acquires the lock with
    /// the same spin as AcquireSpinLock, so the scoped object carries the lock it took. The (int)
    /// cast keeps the address in 32 bits, as the other pointer fields in these helpers do.
    /// </summary>
    internal static unsafe FScopedSpinLock* InitScopedSpinLock(FScopedSpinLock* pScopedLock, FSpinLock* rLock) {
        *(int*)pScopedLock = (int)rLock;
        while (InterlockedCompareExchange((int*)rLock, 1, 0) == 1) {
        }
        return pScopedLock;
    }
    internal static unsafe void ReleaseBufferNoOp(BufferA* pBuffer, uint* pVal, uint uiNumElements) {
    }
    /// <summary>
    /// Offset 12 is storage inside the buffer object itself. When pVal points there, nothing was
    /// heap-allocated, so only a pointer elsewhere is handed to FireFreeAlignedNoTracking.
    /// </summary>
    internal static unsafe void FreeBufferIfHeap(BufferB* pBuffer, uint* pVal, uint uiNumElements) {
        if ((nint)pVal != (nint)pBuffer + 12) {
            FireFreeAlignedNoTracking(pVal);
        }
    }
    /// <summary>
    /// Treats the buffer as a data pointer at +0, a count at +4 and a capacity at +8, each 32 bits
    /// wide. It grows the buffer when full, writes the value into slot count, bumps the count and
    /// returns the new element's index. With a count of 3, the value goes to data + 12, the count
    /// becomes 4 and 3 is returned. Each append also clears the byte at offset 268.
    /// </summary>
    internal static unsafe uint AppendBufferElement(BufferB* pBuffer, uint* element) {
        *(sbyte*)((nint)pBuffer + 268) = 0;
        uint uiCapacity = (uint)(*(int*)((nint)pBuffer + 8));
        if (*(int*)((nint)pBuffer + 4) == (int)uiCapacity) {
            GrowBuffer(pBuffer, uiCapacity);
        }
        // The slot address is computed only after GrowBuffer because growing can replace the data
        // pointer at offset 0. An address taken earlier could point into the old block.
        uint* pSlot = (uint*)(*(int*)((nint)pBuffer + 4) * 4 + *(int*)pBuffer);
        // A null slot, from a null data pointer with a zero count, skips the store, but the count
        // below still advances.
        if (pSlot != null) {
            *(int*)pSlot = *(int*)element;
        }
        // Read after the store and before the increment, this is the position the element was
        // written to.
        uint uiIndex = (uint)(*(int*)((nint)pBuffer + 4));
        *(int*)((nint)pBuffer + 4) = (int)uiIndex + 1;
        return uiIndex;
    }
    /// <summary>
    /// The natural wonder type is one byte at offset 6 of the plot record, so only values 0 to 255
    /// can be stored.
    /// </summary>
    internal static unsafe void SetPlotNaturalWonderType(CvWorldBuilderMap.PlotMapData* pData, byte byType) {
        *(byte*)((nint)pData + 6) = byType;
    }
    internal static unsafe FGXVector3* SetVector3(FGXVector3* pVector, float X, float Y, float Z) {
        *(float*)pVector = X;
        *(float*)((nint)pVector + 4) = Y;
        *(float*)((nint)pVector + 8) = Z;
        return pVector;
    }
    /// <summary>
    /// All three source components are copied into locals before any write, so the result stays
    /// correct even when pVector and v point at overlapping memory.
    /// </summary>
    internal static unsafe FGXVector4* SetVector4FromVector3(FGXVector4* pVector, FGXVector3* v, float w) {
        float fX = *(float*)v;
        float fY = *(float*)((nint)v + 4);
        float fZ = *(float*)((nint)v + 8);
        *(float*)pVector = fX;
        *(float*)((nint)pVector + 4) = fY;
        *(float*)((nint)pVector + 8) = fZ;
        *(float*)((nint)pVector + 12) = w;
        return pVector;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsBitSetNarrow(StdLib.BitSetNarrow.reference* pRef) {
        uint uiBit = (uint)(*(int*)((nint)pRef + 4));
        StdLib.BitSetNarrow* pBits = (StdLib.BitSetNarrow*)(*(int*)pRef);
        // The narrow set covers bits 0 to 255. A larger index is sent to ThrowBitSetNarrowRange
        // before any word is read.
        if (256u <= uiBit) {
            ThrowBitSetNarrowRange(pBits);
        }
        // (uiBit >> 5) * 4 turns the word number into a byte offset from the start of the bitset.
        return (1 << (int)uiBit & *(int*)((int)((uiBit >> 5) * 4u) + (nint)pBits)) != 0;
    }
    /// <summary>
    /// Only ORs the flag into byte 18, so it can set bits but never clear them; use
    /// SetUnitFlagValue to clear. Flag values above 255 lose their high bits in the (byte) cast.
    /// </summary>
    internal static unsafe void SetUnitFlag(CvWorldBuilderMap.Unit* pUnit, CvWorldBuilderMap.Unit.Flags eFlag) {
        *(sbyte*)((nint)pUnit + 18) = (sbyte)(*(byte*)((nint)pUnit + 18) | (byte)(int)eFlag);
    }
    /// <summary>
    /// Sets or clears the flag bits in byte 18, according to bValue, and leaves the other bits of
    /// that byte as they were.
    /// </summary>
    internal static unsafe void SetUnitFlagValue(CvWorldBuilderMap.Unit* pUnit, CvWorldBuilderMap.Unit.Flags eFlag, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bValue) {
        if (bValue) {
            *(sbyte*)((nint)pUnit + 18) = (sbyte)(*(byte*)((nint)pUnit + 18) | (byte)(int)eFlag);
        } else {
            *(sbyte*)((nint)pUnit + 18) = (sbyte)(*(byte*)((nint)pUnit + 18) & ~(int)eFlag);
        }
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsBitSetWide(StdLib.BitSetWide.reference* pRef) {
        uint uiBit = (uint)(*(int*)((nint)pRef + 4));
        StdLib.BitSetWide* pBits = (StdLib.BitSetWide*)(*(int*)pRef);
        if (512u <= uiBit) {
            ThrowBitSetWideRange(pBits);
        }
        return (1 << (int)uiBit & *(int*)((int)((uiBit >> 5) * 4u) + (nint)pBits)) != 0;
    }
    /// <summary>
    /// Same set-or-clear rule as SetUnitFlagValue, applied to the city flag byte at offset 65.
    /// </summary>
    internal static unsafe void SetCityFlagValue(CvWorldBuilderMap.City* pCity, CvWorldBuilderMap.City.Flags eFlag, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bValue) {
        if (bValue) {
            *(sbyte*)((nint)pCity + 65) = (sbyte)(*(byte*)((nint)pCity + 65) | (byte)(int)eFlag);
        } else {
            *(sbyte*)((nint)pCity + 65) = (sbyte)(*(byte*)((nint)pCity + 65) & ~(int)eFlag);
        }
    }
    /// <summary>
    /// Stores health as a fixed-point uint scaled by 100000. A health of 0.75 becomes 75000 and 1.0
    /// becomes 100000; the cast to uint drops any fraction below one unit.
    /// </summary>
    internal static unsafe void SetCityHealth(CvWorldBuilderMap.City* pCity, float fHealth) {
        *(uint*)((nint)pCity + 68) = (uint)(fHealth * 100000d);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool LocationEquals(CvStrategicViewVis.Location* pLocation, CvStrategicViewVis.Location* kRhs) {
        return *(int*)pLocation == *(int*)kRhs && *(int*)((nint)pLocation + 4) == *(int*)((nint)kRhs + 4);
    }
    /// <summary>
    /// The map flags are an int at offset 12256. ANDing with the complement clears just the bits
    /// set in eFlag and keeps all the others.
    /// </summary>
    internal static unsafe void ClearMapFlag(CvWorldBuilderMap* pMap, CvWorldBuilderMap.MapFlags eFlag) {
        *(int*)((nint)pMap + 12256) = *(int*)((nint)pMap + 12256) & ~(int)eFlag;
    }
    /// <summary>
    /// The event header is reinterpreted as a fast list and initialised by InitFastList. This
    /// relies on the two types starting with the same layout; ReleaseEventHeader undoes it through
    /// DestroyAllocHeader.
    /// </summary>
    internal static unsafe MemberEvent0* ResetEventHeader(MemberEvent0* pEvent) {
        InitFastList((TeamIterators*)pEvent);
        return pEvent;
    }
    /// <summary>
    /// Counterpart of ResetEventHeader. It treats the same memory as an allocation header when
    /// releasing it.
    /// </summary>
    internal static unsafe void ReleaseEventHeader(MemberEvent0* pEvent) {
        DestroyAllocHeader((AllocHeader*)pEvent);
    }
    /// <summary>
    /// The field holds a pointer to the characters, and the string's data header sits 12 bytes
    /// before them. The block is freed only if it qualifies, and the field is then pointed back at
    /// the shared initial string data, 12 bytes past its header, where the header lookup above
    /// expects it.
    /// </summary>
    internal static unsafe void ResetContinentName(ContinentData.ContinentType* pContinent) {
        // Subtracting 12 from the character pointer steps back to the start of the FStringAData
        // header.
        FStringA.FStringAData* pData = (FStringA.FStringAData*)(*(int*)pContinent - 12);
        // Three conditions must all hold before the block is freed: the pointer is non-null, it is
        // not the shared block returned by FStringA_GetStringInitData, and the 16-bit field at
        // offset 10 is zero. Otherwise the block is left in place and only the field is
        // redirected.
        if (pData != null && (nint)pData != (nint)FStringA_GetStringInitData() && *(ushort*)((nint)pData + 10) == 0) {
            FreeRawBlock(pData);
        }
        *(int*)pContinent = 0;
        *(int*)pContinent = (int)((nint)FStringA_GetStringInitData() + 12);
    }
    /// <summary>
    /// Same reinterpret-and-initialise pattern as ResetEventHeader, applied to a node header.
    /// </summary>
    internal static unsafe NodeHeader* ResetNodeHeader(NodeHeader* pNode) {
        InitFastList((TeamIterators*)pNode);
        return pNode;
    }
    internal static unsafe void ReleaseNodeHeader(NodeHeader* pNode) {
        DestroyAllocHeader((AllocHeader*)pNode);
    }
    /// <summary>
    /// The list is released as an allocation header, mirroring ResetListHeader, which initialises
    /// it as a fast list.
    /// </summary>
    internal static unsafe void ReleaseListHeader(PlotIterators* pList) {
        DestroyAllocHeader((AllocHeader*)pList);
    }
    internal static unsafe PlotIterators* ResetListHeader(PlotIterators* pList) {
        InitFastList((TeamIterators*)pList);
        return pList;
    }
    /// <summary>
    /// The allocation header is initialised as a fast list, the same way as the event, node and
    /// list headers above.
    /// </summary>
    internal static unsafe AllocHeader* ResetAllocHeader(AllocHeader* pHeader) {
        InitFastList((TeamIterators*)pHeader);
        return pHeader;
    }
    /// <summary>
    /// Frees the buffer pointer stored at offset 8, which is where InitListHeader places the
    /// embedded SlotBuffer. The header fields still hold the freed address until ClearListHeader or
    /// InitListHeader overwrites them.
    /// </summary>
    internal static unsafe void FreeListSlots(ListHeader* pList) {
        FireFreeAlignedNoTracking((void*)(*(int*)((nint)pList + 8)));
    }
    /// <summary>
    /// Writes the same values as InitListHeader: the sentinel at 0, a zero count at 4 and zeros in
    /// the embedded buffer at 8 and 12. It returns nothing.
    /// </summary>
    internal static unsafe void ClearListHeader(ListHeader* pList) {
        *(int*)pList = 268435455;
        *(int*)((nint)pList + 8) = 0;
        *(int*)((nint)pList + 8 + 4) = 0;
        *(int*)((nint)pList + 4) = 0;
    }
    /// <summary>
    /// Zeroes only the count at offset 4. The pointer at 0 and the int at 8 are kept, so any
    /// storage stays allocated.
    /// </summary>
    internal static unsafe void ClearPoolCount(SlotPool* pContainer) {
        *(int*)((nint)pContainer + 4) = 0;
    }
    /// <summary>
    /// Frees the pointer at the buffer's offset 0. For a SlotBuffer embedded in a ListHeader, this
    /// frees the same block as FreeListSlots.
    /// </summary>
    internal static unsafe void FreeSlotBuffer(SlotBuffer* pBuffer) {
        FireFreeAlignedNoTracking((void*)(*(int*)pBuffer));
    }
    internal static unsafe void DestroySlotPool(SlotPool* pContainer) {
    }
    /// <summary>
    /// Sets the same header sentinel and zero count as InitListHeader and clears the embedded
    /// buffer at offset 8. This shared layout is why ToListHeader can reinterpret the handle directly.
    /// </summary>
    internal static unsafe ListHandle* InitListHandle(ListHandle* pHandle) {
        *(int*)pHandle = 268435455;
        *(int*)((nint)pHandle + 4) = 0;
        // The buffer is embedded at offset 8 rather than allocated separately, so initialising it
        // means zeroing the three ints it holds.
        SlotBuffer* pBuffer = (SlotBuffer*)((nint)pHandle + 8);
        *(int*)((nint)pBuffer + 4) = 0;
        *(int*)((nint)pBuffer + 8) = 0;
        *(int*)pBuffer = 0;
        return pHandle;
    }
    /// <summary>
    /// The first int receives 268435455, the same constant that EndListConstIterator uses as its
    /// position, and the count at offset 4 starts at zero.
    /// </summary>
    internal static unsafe ListHeader* InitListHeader(ListHeader* pList) {
        *(int*)pList = 268435455;
        *(int*)((nint)pList + 4) = 0;
        SlotBuffer* pBuffer = (SlotBuffer*)((nint)pList + 8);
        *(int*)((nint)pBuffer + 4) = 0;
        *(int*)((nint)pBuffer + 8) = 0;
        *(int*)pBuffer = 0;
        return pList;
    }
    /// <summary>
    /// Zeroes all three ints of the pool, so its pointer, its count at offset 4 and the int at
    /// offset 8 all start empty.
    /// </summary>
    internal static unsafe SlotPool* InitSlotPool(SlotPool* pContainer) {
        *(int*)pContainer = 0;
        *(int*)((nint)pContainer + 4) = 0;
        *(int*)((nint)pContainer + 8) = 0;
        return pContainer;
    }
    /// <summary>
    /// The iterator is the list's address plus a starting position read from offset 24 of the list.
    /// </summary>
    internal static unsafe PlotIterators.const_iterator* BeginListConstIterator(PlotIterators* pList, PlotIterators.const_iterator* pIter) {
        *(int*)pIter = (int)pList;
        *(int*)((nint)pIter + 4) = *(int*)((nint)pList + 24);
        return pIter;
    }
    /// <summary>
    /// A tail iterator carries only the list pointer and has no position field.
    /// </summary>
    internal static unsafe TeamIterators.base_iterator_tail_const* MakeTailConstIterator(TeamIterators.base_iterator_tail_const* pIter, TeamIterators* pFastList) {
        *(int*)pIter = (int)pFastList;
        return pIter;
    }
    /// <summary>
    /// Stores the container and position as given. The position is not checked against the list's
    /// size.
    /// </summary>
    internal static unsafe TeamIterators.FastListIterator* MakeFastListIterator(TeamIterators.FastListIterator* pIter, uint uiPos, TeamIterators* pVec) {
        *(int*)pIter = (int)pVec;
        *(int*)((nint)pIter + 4) = (int)uiPos;
        return pIter;
    }
    internal static unsafe TeamIterators.const_iterator* MakeFastListConstIterator(TeamIterators.const_iterator* pIter, uint uiPos, TeamIterators* pVec) {
        *(int*)pIter = (int)pVec;
        *(int*)((nint)pIter + 4) = (int)uiPos;
        return pIter;
    }
    internal static unsafe PlotIterators.const_iterator* MakeListConstIterator(PlotIterators.const_iterator* pIter, uint uiPos, PlotIterators* pVec) {
        *(int*)pIter = (int)pVec;
        *(int*)((nint)pIter + 4) = (int)uiPos;
        return pIter;
    }
    /// <summary>
    /// Uses 268435455 as the position, the same constant InitListHeader writes at offset 0, so a
    /// loop stops when its position reaches this value.
    /// </summary>
    internal static unsafe PlotIterators.const_iterator* EndListConstIterator(PlotIterators* pList, PlotIterators.const_iterator* pIter) {
        *(int*)pIter = (int)pList;
        *(int*)((nint)pIter + 4) = 268435455;
        return pIter;
    }
    internal static unsafe void DestroyFastListIterator(TeamIterators.FastListIterator* pIter) {
    }
    internal static unsafe void DestroyFastListConstIterator(TeamIterators.const_iterator* pIter) {
    }
    internal static unsafe void DestroyListConstIterator(PlotIterators.const_iterator* pIter) {
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool FastListIteratorNotEqual(TeamIterators.FastListIterator* pIter, TeamIterators.FastListIterator* rhs) {
        return *(int*)((nint)pIter + 4) != *(int*)((nint)rhs + 4);
    }
    /// <summary>
    /// The holder's first int is read as the address of the bound object.
    /// </summary>
    internal static unsafe fastdelegate.detail.GenericClass* GetGenericDelegateClass(fastdelegate.detail.DelegateHolder* pHolder) {
        return (fastdelegate.detail.GenericClass*)(*(int*)pHolder);
    }
    /// <summary>
    /// Zeroes only the first int of the descriptor string.
    /// </summary>
    internal static unsafe CvWorldBuilderMapTypeDesc.String* ResetDescriptorString(CvWorldBuilderMapTypeDesc.String* pString) {
        *(int*)pString = 0;
        return pString;
    }
    /// <summary>
    /// The type map is released by treating it as a raw buffer.
    /// </summary>
    internal static unsafe void ReleaseDescriptorTypeMap(CvWorldBuilderMapTypeDesc.TypeMap* pMap) {
        ReleaseRawBuffer((StdLib.RawBuffer*)pMap);
    }
    /// <summary>
    /// The terrain vector sits at offset 40, with its begin pointer at 48 and its end pointer at
    /// 56. Their byte distance divided by TypeRecordSize gives the entry count.
    /// </summary>
    internal static unsafe uint GetTerrainCount(TerrainData* pData) {
        return (uint)((*(nint*)((nint)pData + 40 + 16) - *(nint*)((nint)pData + 40 + 8)) / TypeRecordSize);
    }
    /// <summary>
    /// The resource vector sits at offset 32, with its begin at 40 and its end at 48, and each
    /// entry is 204 bytes. A span of 2040 bytes gives 10 resources.
    /// </summary>
    internal static unsafe uint GetResourceCount(ResourceData* pData) {
        return (uint)((*(nint*)((nint)pData + 32 + 16) - *(nint*)((nint)pData + 32 + 8)) / 204);
    }
    /// <summary>
    /// An id at or beyond the 204-byte-entry count gets the element pointer read from offset 40
    /// instead of null, so callers cannot detect a bad id from the result.
    /// </summary>
    internal static unsafe ResourceData.ResourceType* GetResourceTypeById(ResourceData* pData, uint uiID) {
        // Recomputes the same count as GetResourceCount. Only ids below it are indexed, so id 3
        // resolves to the base pointer at offset 40 plus 612 bytes.
        if (uiID < (uint)((*(nint*)((nint)pData + 32 + 16) - *(nint*)((nint)pData + 32 + 8)) / 204)) {
            return (ResourceData.ResourceType*)((nint)(uiID * 204u) + *(nint*)((nint)pData + 40));
        }
        return (ResourceData.ResourceType*)(*(nint*)((nint)pData + 40));
    }
    /// <summary>
    /// Same layout as the resource table but with 192-byte entries, so a span of 1920 bytes gives
    /// 10 improvements.
    /// </summary>
    internal static unsafe uint GetImprovementTableCount(ImprovementData* pData) {
        return (uint)((*(nint*)((nint)pData + 32 + 16) - *(nint*)((nint)pData + 32 + 8)) / 192);
    }
    /// <summary>
    /// Same rule with 192-byte improvement entries: an out-of-range id gets the offset-40 pointer.
    /// </summary>
    internal static unsafe ImprovementData.ImprovementType* GetImprovementTypeById(ImprovementData* pData, uint uiID) {
        // An in-range id becomes base + id × 192; id 2 lands 384 bytes past the pointer at offset
        // 40.
        if (uiID < (uint)((*(nint*)((nint)pData + 32 + 16) - *(nint*)((nint)pData + 32 + 8)) / 192)) {
            return (ImprovementData.ImprovementType*)((nint)(uiID * 192u) + *(nint*)((nint)pData + 40));
        }
        return (ImprovementData.ImprovementType*)(*(nint*)((nint)pData + 40));
    }
    /// <summary>
    /// Sets byte 48 to 1. ReleaseFeatureEvents later sets it back to 0 and raises the changed event
    /// once.
    /// </summary>
    internal static unsafe void HoldFeatureEvents(FeatureData* pData) {
        *(sbyte*)((nint)pData + 48) = 1;
    }
    /// <summary>
    /// Grows the table to uiID + 1 entries when needed, so any id can be assigned. The changed
    /// event fires only while byte 64 is zero.
    /// </summary>
    internal static unsafe void SetFeatureType(FeatureData* pData, uint uiID, FeatureData.FeatureType* kType) {
        // The feature vector begins at offset 32. Its begin pointer is at pData + 40, which is
        // also read below, and its end pointer is at pData + 48.
        StdLib.FeatureVector* pTypes = (StdLib.FeatureVector*)((nint)pData + 32);
        // Counts 180-byte entries, and an id equal to the count also triggers growth. With 5
        // entries, id 7 resizes the table to 8 entries.
        if (uiID >= (uint)((*(nint*)((nint)pTypes + 16) - *(nint*)((nint)pTypes + 8)) / 180)) {
            ResizeFeatures(pTypes, uiID + 1u);
        }
        // The entry address is taken only after the resize because ResizeFeatures can move the
        // storage that offset 40 points to.
        AssignFeatureType((FeatureData.FeatureType*)((nint)(uiID * 180u) + *(nint*)((nint)pData + 40)), kType);
        // A nonzero byte at offset 64 suppresses the notification for this single assignment.
        if (*(byte*)((nint)pData + 64) == 0) {
            RaiseChangedEvent((MemberEvent0*)pData);
        }
    }
    /// <summary>
    /// Clears the hold byte at offset 48 and raises one changed event, which covers every change
    /// made since HoldFeatureEvents.
    /// </summary>
    internal static unsafe void ReleaseFeatureEvents(FeatureData* pData) {
        *(sbyte*)((nint)pData + 48) = 0;
        RaiseChangedEvent((MemberEvent0*)pData);
    }
    /// <summary>
    /// The first node of the map is the int stored at offset 4.
    /// </summary>
    internal static unsafe StdLib.BufferRangeB.const_iterator* BeginFeatureMapIterator(StdLib.BufferRangeB* pMap, StdLib.BufferRangeB.const_iterator* pIter) {
        *(int*)pIter = *(int*)((nint)pMap + 4);
        return pIter;
    }
    /// <summary>
    /// Zeroes the first, last and end pointers at offsets 4, 8 and 12, and leaves the first int of
    /// the vector untouched.
    /// </summary>
    internal static unsafe StdLib.FeatureVector* ResetFeatureVector(StdLib.FeatureVector* pVector) {
        *(int*)((nint)pVector + 4) = 0;
        *(int*)((nint)pVector + 8) = 0;
        *(int*)((nint)pVector + 12) = 0;
        return pVector;
    }
    internal static unsafe void ReleaseFeatureVector(StdLib.FeatureVector* pVector) {
        ClearFeatures(pVector);
    }
    internal static unsafe void DestroyAllocatorNoOp(StdLib.FeatureAllocatorRef* pAllocator) {
    }
    /// <summary>
    /// The iterator is simply the node address returned by FindFeatureNode for the key.
    /// </summary>
    internal static unsafe StdLib.BufferRangeB.const_iterator* FindFeatureIterator(StdLib.BufferRangeB* pMap, StdLib.BufferRangeB.const_iterator* pIter, uint* _Keyval) {
        *(int*)pIter = (int)FindFeatureNode(pMap, _Keyval);
        return pIter;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ReserveFeatures(StdLib.FeatureVector* pVector, uint _Capacity) {
        *(int*)((nint)pVector + 4) = 0;
        *(int*)((nint)pVector + 8) = 0;
        *(int*)((nint)pVector + 12) = 0;
        if (_Capacity == 0u) {
            return false;
        }
        // The limit times 180 bytes is 4,294,967,220, which still fits in an unsigned 32-bit size.
        // GetFeatureMaxSize and GetAllocatorMaxSize report the same limit.
        if (23860929u < _Capacity) {
            ThrowFeatureLengthError();
        }
        FeatureData.FeatureType* pFirst = AllocateFeatures((StdLib.PointerSwapper*)pVector, _Capacity);
        *(int*)((nint)pVector + 4) = (int)pFirst;
        *(int*)((nint)pVector + 8) = (int)pFirst;
        *(int*)((nint)pVector + 12) = (int)((int)_Capacity * 180 + (nint)pFirst);
        return true;
    }
    /// <summary>
    /// Destroys only the constructed elements, from first up to last; reserved slots between last
    /// and end are never destroyed. It then frees the block and zeroes all three pointers. A second
    /// call finds first at zero and only rewrites the zeros.
    /// </summary>
    internal static unsafe void ClearFeatures(StdLib.FeatureVector* pVector) {
        uint uiFirst = (uint)(*(int*)((nint)pVector + 4));
        if (uiFirst != 0u) {
            FeatureData.FeatureType* pEnd = (FeatureData.FeatureType*)(*(int*)((nint)pVector + 8));
            FeatureData.FeatureType* pCurrent = (FeatureData.FeatureType*)uiFirst;
            while ((nint)pCurrent != (nint)pEnd) {
                DestroyFeatureType(pCurrent);
                pCurrent = (FeatureData.FeatureType*)((nint)pCurrent + 180);
            }
            delete((void*)(*(int*)((nint)pVector + 4)));
        }
        *(int*)((nint)pVector + 4) = 0;
        *(int*)((nint)pVector + 8) = 0;
        *(int*)((nint)pVector + 12) = 0;
    }
    /// <summary>
    /// These allocator helpers hold no state of their own; each returns the pointer it was given,
    /// or does nothing.
    /// </summary>
    internal static unsafe StdLib.FeatureAllocatorRef* CopyAllocatorRef(StdLib.FeatureAllocatorRef* pAllocator, StdLib.PointerSwapper* _Al) {
        return pAllocator;
    }
    internal static unsafe void DestroyAllocatorBase(StdLib.AllocatorBase* pAllocator) {
    }
    internal static unsafe StdLib.PointerSwapper* GetFeatureAllocator(StdLib.PointerSwapper* pAllocator) {
        return pAllocator;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe StdLib.PointerSwapper* AssignFeatureAllocator(StdLib.PointerSwapper* pAllocator, StdLib.PointerSwapper* rhs) {
        return pAllocator;
    }
    internal static unsafe StdLib.FeatureIteratorPtr* GetFeatureBegin(StdLib.FeatureVector* pVector, StdLib.FeatureIteratorPtr* pIter) {
        *(int*)pIter = *(int*)((nint)pVector + 4);
        return pIter;
    }
    internal static unsafe StdLib.FeatureIteratorPtr* GetFeatureEnd(StdLib.FeatureVector* pVector, StdLib.FeatureIteratorPtr* pIter) {
        *(int*)pIter = *(int*)((nint)pVector + 8);
        return pIter;
    }
    /// <summary>
    /// The same limit that ReserveFeatures enforces.
    /// </summary>
    internal static unsafe uint GetFeatureMaxSize(StdLib.FeatureVector* pVector) {
        return 23860929u;
    }
    /// <summary>
    /// Destroys each 180-byte element from _First up to, but not including, _Last. It frees no
    /// memory.
    /// </summary>
    internal static unsafe void DestroyFeatureRange(StdLib.FeatureVector* pVector, FeatureData.FeatureType* _First, FeatureData.FeatureType* _Last) {
        FeatureData.FeatureType* pCurrent = _First;
        while ((nint)pCurrent != (nint)_Last) {
            DestroyFeatureType(pCurrent);
            pCurrent = (FeatureData.FeatureType*)((nint)pCurrent + 180);
        }
    }
    internal static unsafe StdLib.AllocatorBase* ConvertAllocatorBase(StdLib.AllocatorBase* pAllocator, StdLib.PointerSwapper* pSource) {
        return pAllocator;
    }
    /// <summary>
    /// uiCount is not used; the whole block starting at _Ptr is passed to delete.
    /// </summary>
    internal static unsafe void DeallocateFeatures(StdLib.PointerSwapper* pAllocator, FeatureData.FeatureType* _Ptr, uint uiCount) {
        delete(_Ptr);
    }
    /// <summary>
    /// Counts reserved slots, not constructed ones: end minus first divided by 180. A 720-byte
    /// reservation gives 4, and a vector with no storage gives 0.
    /// </summary>
    internal static unsafe uint GetFeatureCapacity(StdLib.FeatureVector* pVector) {
        uint uiFirst = (uint)(*(int*)((nint)pVector + 4));
        if (uiFirst == 0u) {
            return 0u;
        }
        return (uint)((*(int*)((nint)pVector + 12) - (int)uiFirst) / 180);
    }
    internal static unsafe uint GetAllocatorMaxSize(StdLib.PointerSwapper* pAllocator) {
        return 23860929u;
    }
    internal static unsafe StdLib.FeatureIteratorPtr* SetFeatureIteratorPtr(StdLib.FeatureIteratorPtr* pIter, FeatureData.FeatureType* _Ptr) {
        *(int*)pIter = (int)_Ptr;
        return pIter;
    }
    /// <summary>
    /// _Off counts elements, not bytes: 3 moves the iterator 540 bytes forward, and a negative
    /// value moves it backward.
    /// </summary>
    internal static unsafe StdLib.FeatureIteratorPtr* OffsetFeatureIterator(StdLib.FeatureIteratorPtr* pIter, int _Off) {
        *(int*)pIter = *(int*)pIter + _Off * 180;
        return pIter;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool FeatureIteratorNotEqual(StdLib.FeatureIterator* pIter, StdLib.FeatureIterator* _Right) {
        return *(int*)pIter != *(int*)_Right;
    }
    internal static unsafe StdLib.FeatureIterator* SetFeatureIteratorRef(StdLib.FeatureIterator* pIter, FeatureData.FeatureType* _Ptr) {
        *(int*)pIter = (int)_Ptr;
        return pIter;
    }
    internal static unsafe StdLib.FeatureIterator* OffsetFeatureIteratorRef(StdLib.FeatureIterator* pIter, int _Off) {
        *(int*)pIter = *(int*)pIter + _Off * 180;
        return pIter;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool FeatureIteratorEquals(StdLib.FeatureIterator* pIter, StdLib.FeatureIterator* _Right) {
        return *(int*)pIter == *(int*)_Right;
    }
    /// <summary>
    /// Assigns into targets that are already constructed, walking forward. It returns the address
    /// just past the last element written. Forward order is the correct choice when the destination
    /// starts before the source in an overlapping range.
    /// </summary>
    internal static unsafe FeatureData.FeatureType* CopyFeatureRange(FeatureData.FeatureType* _First, FeatureData.FeatureType* _Last, FeatureData.FeatureType* _Dest) {
        FeatureData.FeatureType* pSource = _First;
        FeatureData.FeatureType* pTarget = _Dest;
        while ((nint)pSource != (nint)_Last) {
            AssignFeatureType(pTarget, pSource);
            pTarget = (FeatureData.FeatureType*)((nint)pTarget + 180);
            pSource = (FeatureData.FeatureType*)((nint)pSource + 180);
        }
        return pTarget;
    }
    internal static unsafe void DestroyFeatureRangeAlloc(FeatureData.FeatureType* _First, FeatureData.FeatureType* _Last, StdLib.PointerSwapper* _Al) {
        FeatureData.FeatureType* pCurrent = _First;
        while ((nint)pCurrent != (nint)_Last) {
            DestroyFeatureType(pCurrent);
            pCurrent = (FeatureData.FeatureType*)((nint)pCurrent + 180);
        }
    }
    /// <summary>
    /// Assigns the same value to every element in [_First, _Last).
    /// </summary>
    internal static unsafe void FillFeatureRange(FeatureData.FeatureType* _First, FeatureData.FeatureType* _Last, FeatureData.FeatureType* _Val) {
        FeatureData.FeatureType* pCurrent = _First;
        while ((nint)pCurrent != (nint)_Last) {
            AssignFeatureType(pCurrent, _Val);
            pCurrent = (FeatureData.FeatureType*)((nint)pCurrent + 180);
        }
    }
    /// <summary>
    /// _Dest is the address just past the end of the destination. Both pointers step back before
    /// each assignment, which keeps the copy correct when the destination lies after the source in
    /// an overlapping range. Copying 2 elements writes at _Dest − 180 and then _Dest − 360, and
    /// returns _Dest − 360.
    /// </summary>
    internal static unsafe FeatureData.FeatureType* CopyFeatureRangeBackward(FeatureData.FeatureType* _First, FeatureData.FeatureType* _Last, FeatureData.FeatureType* _Dest) {
        FeatureData.FeatureType* pSource = _Last;
        FeatureData.FeatureType* pTarget = _Dest;
        while ((nint)pSource != (nint)_First) {
            pSource = (FeatureData.FeatureType*)((nint)pSource - 180);
            pTarget = (FeatureData.FeatureType*)((nint)pTarget - 180);
            AssignFeatureType(pTarget, pSource);
        }
        return pTarget;
    }
    /// <summary>
    /// The tag selectors inspect nothing; they only return a tag value for overload selection.
    /// </summary>
    internal static unsafe StdLib.random_access_iterator_tag* SelectRandomAccessTag(StdLib.random_access_iterator_tag* pTag, FeatureData.FeatureType** pFirst, FeatureData.FeatureType** pLast) {
        return pTag;
    }
    internal static unsafe StdLib._Nonscalar_ptr_iterator_tag SelectNonscalarPtrTag(FeatureData.FeatureType** pFirst, FeatureData.FeatureType** pLast) {
        return default(StdLib._Nonscalar_ptr_iterator_tag);
    }
    /// <summary>
    /// The loop never reads the three tags; it behaves exactly like CopyFeatureRange.
    /// </summary>
    internal static unsafe FeatureData.FeatureType* CopyFeatureRangeTagged(FeatureData.FeatureType* _First, FeatureData.FeatureType* _Last, FeatureData.FeatureType* _Dest, StdLib.random_access_iterator_tag kIteratorTag, StdLib._Nonscalar_ptr_iterator_tag kPtrTag, StdLib._Range_checked_iterator_tag kRangeTag) {
        while ((nint)_First != (nint)_Last) {
            AssignFeatureType(_Dest, _First);
            _Dest = (FeatureData.FeatureType*)((nint)_Dest + 180);
            _First = (FeatureData.FeatureType*)((nint)_First + 180);
        }
        return _Dest;
    }
    /// <summary>
    /// Same element-by-element destruction as DestroyFeatureRange, and the tag is not used.
    /// </summary>
    internal static unsafe void DestroyFeatureRangeTagged(FeatureData.FeatureType* _First, FeatureData.FeatureType* _Last, StdLib.PointerSwapper* _Al, StdLib._Nonscalar_ptr_iterator_tag kPtrTag) {
        while ((nint)_First != (nint)_Last) {
            DestroyFeatureType(_First);
            _First = (FeatureData.FeatureType*)((nint)_First + 180);
        }
    }
    internal static unsafe void FillFeatureRangeTagged(FeatureData.FeatureType* _First, FeatureData.FeatureType* _Last, FeatureData.FeatureType* _Val) {
        while ((nint)_First != (nint)_Last) {
            AssignFeatureType(_First, _Val);
            _First = (FeatureData.FeatureType*)((nint)_First + 180);
        }
    }
    internal static unsafe StdLib._Undefined_move_tag SelectUndefinedMoveTag(FeatureData.FeatureType** pFirst) {
        return default(StdLib._Undefined_move_tag);
    }
    /// <summary>
    /// Same backward order and return value as CopyFeatureRangeBackward.
    /// </summary>
    internal static unsafe FeatureData.FeatureType* CopyFeatureRangeBackwardTagged(FeatureData.FeatureType* _First, FeatureData.FeatureType* _Last, FeatureData.FeatureType* _Dest, StdLib.random_access_iterator_tag _First_dest_cat, StdLib._Undefined_move_tag kMoveTag, StdLib._Range_checked_iterator_tag kRangeTag) {
        FeatureData.FeatureType* pSource = _Last;
        FeatureData.FeatureType* pTarget = _Dest;
        while ((nint)pSource != (nint)_First) {
            pSource = (FeatureData.FeatureType*)((nint)pSource - 180);
            pTarget = (FeatureData.FeatureType*)((nint)pTarget - 180);
            AssignFeatureType(pTarget, pSource);
        }
        return pTarget;
    }
    /// <summary>
    /// A null target does nothing. If CopyConstructFeatureType throws, bConstructed is still false,
    /// so the finally block calls delete on _Ptr before the exception continues outward.
    /// </summary>
    internal static unsafe void ConstructFeatureAt(StdLib.PointerSwapper* pAllocator, FeatureData.FeatureType* _Ptr, FeatureData.FeatureType* _Val) {
        if (_Ptr == null) {
            return;
        }
        bool bConstructed = false;
        try {
            CopyConstructFeatureType(_Ptr, _Val);
            bConstructed = true;
        } finally {
            if (!bConstructed) {
                delete(_Ptr, _Ptr);
            }
        }
    }
    internal static unsafe void DestroyFeatureAtAlloc(StdLib.PointerSwapper* pAllocator, FeatureData.FeatureType* _Ptr) {
        DestroyFeatureType(_Ptr);
    }
    /// <summary>
    /// Despite the name, it assigns with AssignFeatureType, walking backward from _Last and _Dest.
    /// It returns the first destination element written.
    /// </summary>
    internal static unsafe FeatureData.FeatureType* MoveFeatureRangeBackward(FeatureData.FeatureType* _First, FeatureData.FeatureType* _Last, FeatureData.FeatureType* _Dest, StdLib.random_access_iterator_tag kIteratorTag, StdLib._Nonscalar_ptr_iterator_tag kPtrTag, StdLib._Range_checked_iterator_tag kRangeTag) {
        while ((nint)_Last != (nint)_First) {
            _Last = (FeatureData.FeatureType*)((nint)_Last - 180);
            _Dest = (FeatureData.FeatureType*)((nint)_Dest - 180);
            AssignFeatureType(_Dest, _Last);
        }
        return _Dest;
    }
    /// <summary>
    /// Same guarded copy-construction as ConstructFeatureAt, without the allocator argument.
    /// </summary>
    internal static unsafe void ConstructFeatureAtValue(FeatureData.FeatureType* _Ptr, FeatureData.FeatureType* _Val) {
        if (_Ptr == null) {
            return;
        }
        bool bConstructed = false;
        try {
            CopyConstructFeatureType(_Ptr, _Val);
            bConstructed = true;
        } finally {
            if (!bConstructed) {
                delete(_Ptr, _Ptr);
            }
        }
    }
    internal static unsafe void DestroyFeatureAtPtr(FeatureData.FeatureType* _Ptr) {
        DestroyFeatureType(_Ptr);
    }
    /// <summary>
    /// Always destroys the feature. Its memory is freed only when bit 0 of uiFlags is set: flags of
    /// 1 destroy and free, while flags of 0 only destroy. The original pointer is returned in both
    /// cases.
    /// </summary>
    internal static unsafe void* DeleteFeatureAt(FeatureData.FeatureType* pFeature, uint uiFlags) {
        DestroyFeatureType(pFeature);
        if ((uiFlags & 1u) != 0u) {
            delete(pFeature);
        }
        return pFeature;
    }
    /// <summary>
    /// Uses the same hold byte at offset 48 as the feature table does.
    /// </summary>
    internal static unsafe void HoldImprovementEvents(ImprovementData* pData) {
        *(sbyte*)((nint)pData + 48) = 1;
    }
    /// <summary>
    /// Clears the hold byte and raises one changed event, matching ReleaseFeatureEvents.
    /// </summary>
    internal static unsafe void ReleaseImprovementEvents(ImprovementData* pData) {
        *(sbyte*)((nint)pData + 48) = 0;
        RaiseChangedEvent((MemberEvent0*)pData);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CanPlaceImprovement(ImprovementData.ImprovementType* pType, CvWorldBuilderMap* kMap, uint x, uint y) {
        return true;
    }
    internal static unsafe void ApplyImprovement(ImprovementData.ImprovementType* pType, CvWorldBuilderMap* kMap, uint x, uint y) {
    }
    /// <summary>
    /// Same three-pointer layout at offsets 4, 8 and 12 as the feature vector, with 192-byte
    /// elements.
    /// </summary>
    internal static unsafe StdLib.ImprovementVector* InitImprovementVector(StdLib.ImprovementVector* pVector) {
        *(int*)((nint)pVector + 4) = 0;
        *(int*)((nint)pVector + 8) = 0;
        *(int*)((nint)pVector + 12) = 0;
        return pVector;
    }
    internal static unsafe void ReleaseImprovementVector(StdLib.ImprovementVector* pVector) {
        ClearImprovements(pVector);
    }
    internal static unsafe void DestroyImprovementAllocatorRef(StdLib.ImprovementAllocatorRef* pAllocator) {
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ReserveImprovements(StdLib.ImprovementVector* pVector, uint _Capacity) {
        *(int*)((nint)pVector + 4) = 0;
        *(int*)((nint)pVector + 8) = 0;
        *(int*)((nint)pVector + 12) = 0;
        if (_Capacity == 0u) {
            return false;
        }
        // 22369621 × 192 is 4,294,967,232, which still fits in an unsigned 32-bit size. The two
        // max-size helpers below return the same limit.
        if (22369621u < _Capacity) {
            ThrowImprovementLengthError();
        }
        ImprovementData.ImprovementType* pFirst = AllocateImprovements((StdLib.RangeSwapper*)pVector, _Capacity);
        *(int*)((nint)pVector + 4) = (int)pFirst;
        *(int*)((nint)pVector + 8) = (int)pFirst;
        *(int*)((nint)pVector + 12) = (int)((int)_Capacity * 192 + (nint)pFirst);
        return true;
    }
    /// <summary>
    /// Destroys the constructed improvements from first to last, frees the block and zeroes the
    /// pointers. When first is already zero it only rewrites the zeros.
    /// </summary>
    internal static unsafe void ClearImprovements(StdLib.ImprovementVector* pVector) {
        uint uiFirst = (uint)(*(int*)((nint)pVector + 4));
        if (uiFirst != 0u) {
            ImprovementData.ImprovementType* pEnd = (ImprovementData.ImprovementType*)(*(int*)((nint)pVector + 8));
            ImprovementData.ImprovementType* pCurrent = (ImprovementData.ImprovementType*)uiFirst;
            while ((nint)pCurrent != (nint)pEnd) {
                DestroyImprovementType(pCurrent);
                pCurrent = (ImprovementData.ImprovementType*)((nint)pCurrent + 192);
            }
            delete((void*)(*(int*)((nint)pVector + 4)));
        }
        *(int*)((nint)pVector + 4) = 0;
        *(int*)((nint)pVector + 8) = 0;
        *(int*)((nint)pVector + 12) = 0;
    }
    internal static unsafe StdLib.ImprovementAllocatorRef* CopyImprovementAllocatorRef(StdLib.ImprovementAllocatorRef* pAllocator, StdLib.RangeSwapper* _Al) {
        return pAllocator;
    }
    internal static unsafe void DestroyImprovementAllocatorBase(StdLib.ImprovementAllocatorBase* pAllocator) {
    }
    internal static unsafe StdLib.RangeSwapper* GetImprovementAllocator(StdLib.RangeSwapper* pAllocator) {
        return pAllocator;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe StdLib.RangeSwapper* AssignImprovementAllocator(StdLib.RangeSwapper* pAllocator, StdLib.RangeSwapper* rhs) {
        return pAllocator;
    }
    internal static unsafe StdLib.ImprovementIteratorPtr* GetImprovementBegin(StdLib.ImprovementVector* pVector, StdLib.ImprovementIteratorPtr* pIter) {
        *(int*)pIter = *(int*)((nint)pVector + 4);
        return pIter;
    }
    internal static unsafe StdLib.ImprovementIteratorPtr* GetImprovementEnd(StdLib.ImprovementVector* pVector, StdLib.ImprovementIteratorPtr* pIter) {
        *(int*)pIter = *(int*)((nint)pVector + 8);
        return pIter;
    }
    internal static unsafe uint GetImprovementMaxSize(StdLib.ImprovementVector* pVector) {
        return 22369621u;
    }
    internal static unsafe void DestroyImprovementRange(StdLib.ImprovementVector* pVector, ImprovementData.ImprovementType* _First, ImprovementData.ImprovementType* _Last) {
        ImprovementData.ImprovementType* pCurrent = _First;
        while ((nint)pCurrent != (nint)_Last) {
            DestroyImprovementType(pCurrent);
            pCurrent = (ImprovementData.ImprovementType*)((nint)pCurrent + 192);
        }
    }
    internal static unsafe StdLib.ImprovementAllocatorBase* ConvertImprovementAllocatorBase(StdLib.ImprovementAllocatorBase* pAllocator, StdLib.RangeSwapper* pSource) {
        return pAllocator;
    }
    /// <summary>
    /// As with features, the count is not used and the whole block is passed to delete.
    /// </summary>
    internal static unsafe void DeallocateImprovements(StdLib.RangeSwapper* pAllocator, ImprovementData.ImprovementType* _Ptr, uint uiCount) {
        delete(_Ptr);
    }
    /// <summary>
    /// Reserved capacity in 192-byte slots: a 1920-byte reservation gives 10, and a vector with no
    /// storage gives 0.
    /// </summary>
    internal static unsafe uint GetImprovementCapacity(StdLib.ImprovementVector* pVector) {
        uint uiFirst = (uint)(*(int*)((nint)pVector + 4));
        if (uiFirst == 0u) {
            return 0u;
        }
        return (uint)((*(int*)((nint)pVector + 12) - (int)uiFirst) / 192);
    }
    internal static unsafe uint GetImprovementAllocatorMaxSize(StdLib.RangeSwapper* pAllocator) {
        return 22369621u;
    }
    internal static unsafe StdLib.ImprovementIteratorPtr* SetImprovementIteratorPtr(StdLib.ImprovementIteratorPtr* pIter, ImprovementData.ImprovementType* _Ptr) {
        *(int*)pIter = (int)_Ptr;
        return pIter;
    }
    /// <summary>
    /// The offset is in elements, so _Off = 2 moves the iterator 384 bytes.
    /// </summary>
    internal static unsafe StdLib.ImprovementIteratorPtr* OffsetImprovementIterator(StdLib.ImprovementIteratorPtr* pIter, int _Off) {
        *(int*)pIter = *(int*)pIter + _Off * 192;
        return pIter;
    }
}
