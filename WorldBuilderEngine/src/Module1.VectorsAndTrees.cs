/*
 * Low-level helpers that read and write raw memory at fixed byte offsets. They cover two-float
 * vector arithmetic, flag and counter access on the strategic view object, an index-linked node
 * list with a free list, 4- and 8-byte element arrays, tree and hash container nodes and
 * iterators, and GCHandle words that hold managed delegates. Most pointers are stored in and read
 * back from 32-bit words, so every struct passed in must have its fields at the offsets used here.
 * InsertNode and AppendNodeIndex update tail, count and head before RelinkNode splices the slot
 * into the index-linked list. Delegate handles are created by AllocHandle or AllocDelegateHandle,
 * retargeted by SetDelegateTarget or SetHandleTarget, and cast back to callback types by the
 * Invoke helpers.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
   /// <summary>
   /// Multiplies component by component and writes the product into both rhs and result, so rhs is
   /// changed as well; self is only read. For self (2,3) and rhs (4,5), rhs and result both end as
   /// (8,15).
   /// </summary>
   internal static unsafe FGXVector2* MultiplyVector2Into(FGXVector2* self, FGXVector2* result, FGXVector2* rhs) {
      *(float*)rhs *= *(float*)self;
      float y = *(float*)((byte*)self + 4) * *(float*)((byte*)rhs + 4);
      *(float*)((byte*)rhs + 4) = y;
      *(float*)result = *(float*)rhs;
      *(float*)((byte*)result + 4) = y; return result; }
   internal static unsafe D3DXVECTOR2* SetD3DVector2(D3DXVECTOR2* self, float x, float y) {
      *(float*)self = x;
      *(float*)((byte*)self + 4) = y; return self; }
   internal static unsafe FGXVector2* SetVector2(FGXVector2* self, float X, float Y) {
      *(float*)self = X;
      *(float*)((byte*)self + 4) = Y; return self; }
   /// <summary>
   /// Bit 0 of flags decides whether the object's memory is also freed. DestructStrategicView always
   /// runs first, and self is returned either way.
   /// </summary>
   internal static unsafe void* DestroyVis(CvStrategicViewVis* self, uint flags) {
      DestructStrategicView(self);
      if((flags & 1) != 0) {
         delete(self); }
      return self; }
   /// <summary>
   /// Copies three consecutive floats from other into self and returns self so calls can be
   /// chained.
   /// </summary>
   internal static unsafe CvStrategicViewCamera* CopyCamera(CvStrategicViewCamera* self, CvStrategicViewCamera* other) {
      *(float*)self = *(float*)other;
      *(float*)((byte*)self + 4) = *(float*)((byte*)other + 4);
      *(float*)((byte*)self + 8) = *(float*)((byte*)other + 8); return self; }
   /// <summary>
   /// Hands the holder to AddListener as an IteratorContainer, so the holder's memory must begin
   /// with that container's layout.
   /// </summary>
   internal static unsafe void BindDelegate(DelegateHolder* self, fastdelegate.DelegateStorage* kDelegate) {
      AddListener((IteratorContainer*)self, kDelegate); }
   /// <summary>
   /// An iterator is two words: the container's address and a slot index. Begin takes the first
   /// node's index from offset 24, which holds the no-node marker while the list is empty, so begin
   /// then carries the same index as end.
   /// </summary>
   internal static unsafe IteratorContainer.iterator* MakeBeginIterator(IteratorContainer* self, IteratorContainer.iterator* result) {
      *(int*)result = (int)self;
      *(int*)((byte*)result + 4) = *(int*)((byte*)self + 24); return result; }
   /// <summary>
   /// End pairs the container address with the no-node marker 268435455, the same value a last node
   /// holds as its next index.
   /// </summary>
   internal static unsafe IteratorContainer.iterator* MakeEndIterator(IteratorContainer* self, IteratorContainer.iterator* result) {
      *(int*)result = (int)self;
      *(int*)((byte*)result + 4) = 268435455; return result; }
   /// <summary>
   /// Two storages are equal only when both their first and second 32-bit words match; bytes after
   /// the first eight play no part.
   /// </summary>
   internal static unsafe bool DelegatesEqual(fastdelegate.DelegateStorage* self, fastdelegate.DelegateStorage* other) {
      return *(int*)self == *(int*)other && *(int*)((byte*)self + 4) == *(int*)((byte*)other + 4); }
   /// <summary>
   /// Empty body, so disposing an iterator releases nothing.
   /// </summary>
   internal static unsafe void DisposeIterator(IteratorContainer.iterator* self) {
   }
   /// <summary>
   /// Only the index word is compared and the container address at offset 0 is ignored, so refs
   /// into different lists with the same index compare equal.
   /// </summary>
   internal static unsafe bool IsNotEqualNodeRef(IteratorContainerAlt.FastListBNodeRef* self, IteratorContainerAlt.FastListBNodeRef* rhs) {
      return *(int*)((byte*)self + 4) != *(int*)((byte*)rhs + 4); }
   /// <summary>
   /// Gets a slot from AllocateNodeSlot, then appends it after the current tail. The tail index at
   /// offset 28 is saved and replaced by the new slot, the count at offset 20 rises by one, and the
   /// head at offset 24 is set only if the list was empty. Example: on an empty list with slot 0
   /// returned, head and tail become 0, the count becomes 1, and RelinkNode receives the marker as
   /// the predecessor, so slot 0 becomes a lone node.
   /// </summary>
   internal static unsafe uint InsertNode(IteratorContainerAlt* self, ListNodeA* node) {
      uint index = AllocateNodeSlot((ListNodeAView*)self, node);
      // The old tail must be read before it is overwritten, because RelinkNode needs it as the
      // predecessor.
      uint previous = (uint)*(int*)((byte*)self + 28);
      *(int*)((byte*)self + 28) = (int)index;
      *(int*)((byte*)self + 20) = *(int*)((byte*)self + 20) + 1;
      if(*(int*)((byte*)self + 24) == 268435455) {
         *(int*)((byte*)self + 24) = (int)index; }
      RelinkNode(self, index, previous);
      return index; }
   /// <summary>
   /// Reinterprets the holder as its view without copying, so both names refer to the same memory.
   /// </summary>
   internal static unsafe ListNodeAView* AsNodeView(ListNodeAHolder* self) {
      return (ListNodeAView*)self; }
   /// <summary>
   /// The slot address is the buffer base stored at offset 8 plus ui times FastListSlotSize, with
   /// no bounds check. With 16-byte slots, slot 3 sits 48 bytes past the base.
   /// </summary>
   internal static unsafe ListNodeA* NodeAt(ListNodeAView* self, uint ui) {
      return (ListNodeA*)((ui * FastListSlotSize) + *(int*)((byte*)self + 8)); }
   internal static unsafe IteratorContainer.iterator* InitIterator(IteratorContainer.iterator* self, uint uiPos, IteratorContainer* pVec) {
      *(int*)self = (int)pVec;
      *(int*)((byte*)self + 4) = (int)uiPos; return self; }
   internal static unsafe void DisposeListIterator(IteratorContainerAlt.iterator* self) {
   }
   internal static unsafe uint GetNodeRefIndex(IteratorContainerAlt.FastListBNodeRef* self) {
      return (uint)*(int*)((byte*)self + 4); }
   /// <summary>
   /// Same address rule as NodeAt, but this view keeps the buffer base at offset 0 instead of 8.
   /// </summary>
   internal static unsafe ListNodeA* GetNodeAddress(ListNodeBView* self, uint ui) {
      return (ListNodeA*)((ui * FastListSlotSize) + *(int*)self); }
   /// <summary>
   /// Does the same tail, count and head bookkeeping as InsertNode for an index the caller already
   /// holds, without calling AllocateNodeSlot.
   /// </summary>
   internal static unsafe void AppendNodeIndex(IteratorContainerAlt* self, uint uiNewIndex) {
      uint previous = (uint)*(int*)((byte*)self + 28);
      *(int*)((byte*)self + 28) = (int)uiNewIndex;
      *(int*)((byte*)self + 20) = *(int*)((byte*)self + 20) + 1;
      if(*(int*)((byte*)self + 24) == 268435455) {
         *(int*)((byte*)self + 24) = (int)uiNewIndex; }
      RelinkNode(self, uiNewIndex, previous); }
   internal static unsafe IteratorContainerAlt.iterator* InitListIterator(IteratorContainerAlt.iterator* self, uint uiPos, IteratorContainerAlt* pVec) {
      *(int*)self = (int)pVec;
      *(int*)((byte*)self + 4) = (int)uiPos; return self; }
   internal static unsafe void DisposeNodeRef(IteratorContainerAlt.FastListBNodeRef* self) {
   }
   /// <summary>
   /// The node count is the 32-bit word at offset 4 of this view.
   /// </summary>
   internal static unsafe uint GetNodeCount(ListNodeBView* self) {
      return (uint)*(int*)((byte*)self + 4); }
   /// <summary>
   /// Links slot index into the list right after slot previousIndex. Each slot is 16 bytes: word 0
   /// holds the next index and the low 31 bits of word 1 hold the previous index. Bit 31 of word 1
   /// is kept through every write here. An index of 268435455 marks "no node" on either side.
   /// </summary>
   internal static unsafe void RelinkNode(IteratorContainerAlt* self, uint index, uint previousIndex) {
      int nodeBase = *(int*)((byte*)self + 8);
      ListNodeA* node = (ListNodeA*)((index * FastListSlotSize) + nodeBase);
      // With no predecessor, the slot becomes the only node. Both its links are set to the no-node
      // marker, and the mask keeps bit 31 of word 1.
      if(previousIndex == 268435455) {
         *(int*)node = 268435455;
         *(int*)((byte*)node + 4) = (*(int*)((byte*)node + 4) & -2147483648) | 268435455; }
      else {
         ListNodeA* prev = (ListNodeA*)((previousIndex * FastListSlotSize) + nodeBase);
         // The old successor of the previous slot must be read before its next link is
         // overwritten at the end.
         // Otherwise the successor's back link could not be updated.
         uint next = (uint)*(int*)prev;
         *(int*)((byte*)node + 4) ^= (*(int*)((byte*)node + 4) ^ (int)previousIndex) & 2147483647;
         *(int*)node = (int)next;
         // The successor's back link is updated only when the previous slot had a successor. When
         // it was last, the new slot becomes the last node.
         if(next != 268435455) {
            // The successor's slot is found from the same buffer base at offset 8. Only its back
            // link changes, using the same bit-31-preserving XOR, so that it points at the new
            // slot.
            NullMultiListNodePolicy* nextNode = (NullMultiListNodePolicy*)((next * FastListSlotSize) + *(int*)((byte*)self + 8));
            *(int*)((byte*)nextNode + 4) ^= (*(int*)((byte*)nextNode + 4) ^ (int)index) & 2147483647; }
         *(int*)prev = (int)index; } }
   /// <summary>
   /// Puts slot uiIndex on the free list whose head index is at offset 0 and lowers the count at
   /// offset 4 by one. Returns false and changes nothing when bit 31 of the slot's word 1 is set.
   /// </summary>
   internal static unsafe bool RemoveNodeAt(ListNodeAView* self, uint uiIndex) {
      int nodeBase = *(int*)((byte*)self + 8);
      ListNodeA* node = (ListNodeA*)((uiIndex * FastListSlotSize) + nodeBase);
      // The expression is zero exactly when bit 31 of word 1 is set. For example, word 1 equal to
      // -2147483648 inverts to a value with bit 31 clear, so the shift yields 0 and the method
      // returns false.
      if((byte)((((uint)~*(int*)((byte*)node + 4)) >> 31) & 1) == 0) {
         return false; }
      uint freeHead = (uint)*(int*)self;
      // A smaller index becomes the new free-list head and points to the old head; otherwise the
      // slot goes right after the head and takes over the head's next link. With head 4, freeing 2
      // makes 2 the head with next 4, while freeing 7 links 4 to 7 and 7 to the former next of 4.
      if(uiIndex < freeHead) {
         *(int*)node = (int)freeHead;
         *(int*)self = (int)uiIndex; }
      else {
         ListNodeA* head = (ListNodeA*)((freeHead * FastListSlotSize) + nodeBase);
         *(int*)node = *(int*)head;
         *(int*)head = (int)uiIndex; }
      *(int*)((byte*)self + 4) += -1;
      return true; }
   internal static unsafe IteratorContainerAlt.FastListBNodeRef* InitNodeRef(IteratorContainerAlt.FastListBNodeRef* self, uint uiPos, IteratorContainerAlt* pVec) {
      *(int*)self = (int)pVec;
      *(int*)((byte*)self + 4) = (int)uiPos; return self; }
   /// <summary>
   /// Stores only the list pointer; no position is recorded.
   /// </summary>
   internal static unsafe IteratorContainerAlt.base_iterator_tail* InitTailIterator(IteratorContainerAlt.base_iterator_tail* self, IteratorContainerAlt* pFastList) {
      *(int*)self = (int)pFastList; return self; }
   /// <summary>
   /// Frees the whole buffer through pVal; uiNumElements and self are not read.
   /// </summary>
   internal static unsafe void DeallocateNodes(ListNodeAllocator* self, ListNodeA* pVal, uint uiNumElements) {
      FireFreeAlignedNoTracking(pVal); }
   internal static unsafe void ReleaseNodes(ListNodeBView* self, ListNodeA* pVal, uint uiNumElements) {
   }
   internal static unsafe void FreeBlock(void* pBlock) {
      FireFreeAlignedNoTracking(pBlock); }
   /// <summary>
   /// Computes start + (end - start) * t in double and rounds once to float. For 10, 20 and 0.25
   /// the result is 12.5; a t outside 0..1 extrapolates past the ends.
   /// </summary>
   internal static float LerpFloat(float fStart, float fEnd, float fDistance) {
      return (float)(((((double)fEnd - fStart) * fDistance) + fStart)); }
   /// <summary>
   /// Allocates a normal GCHandle with no target and stores its IntPtr value in a 32-bit word. A
   /// delegate can be attached later through SetHandleTarget or SetDelegateTarget.
   /// </summary>
   internal static unsafe DelegateTranslator* AllocEmptyHandle(DelegateTranslator* self) {
      *(int*)self = (int)GCHandle.ToIntPtr(GCHandle.Alloc(null)).ToPointer(); return self; }
   /// <summary>
   /// Unlike AllocHandle, this stores the handle value at full native width.
   /// </summary>
   internal static unsafe msclr.DelegateHandle* AllocDelegateHandle(msclr.DelegateHandle* self, Delegate _ptr) {
      *(nint*)self = GCHandle.ToIntPtr(GCHandle.Alloc(_ptr)); return self; }
   internal static unsafe msclr.DelegateHandle* ReplaceDelegate(msclr.DelegateHandle* self, Delegate _right) {
      SetDelegateTarget(self, _right); return self; }
   /// <summary>
   /// Turns the handle word back into a GCHandle and casts its target to the plot data delegate
   /// type. A target of another type throws InvalidCastException, and a null target throws
   /// NullReferenceException at Invoke.
   /// </summary>
   internal static unsafe void InvokePlotDataCallback(PlotDataCallback* self, CvStrategicViewPlotRange* arg0, CvStrategicViewPlotData* arg1) {
      GCHandle kGCHandle = (GCHandle)new IntPtr(*(nint*)self);
      ((PlotDataCallbacks.DelegateType)(kGCHandle.Target)).Invoke(arg0, arg1); }
   /// <summary>
   /// Same pattern as InvokePlotDataCallback, but the target is cast to the vertex data delegate
   /// type.
   /// </summary>
   internal static unsafe void InvokePlotVertexCallback(PlotVertexCallback* self, CvStrategicViewPlotRange* arg0, CvStrategicViewPlotVertexData* arg1) {
      GCHandle kGCHandle = (GCHandle)new IntPtr(*(nint*)self);
      ((PlotVertexDataCallbacks.DelegateType)(kGCHandle.Target)).Invoke(arg0, arg1); }
   internal static unsafe msclr.DelegateHandle* SetDelegate(msclr.DelegateHandle* self, Delegate _right) {
      SetDelegateTarget(self, _right); return self; }
   /// <summary>
   /// Reads only the low 32 bits as the handle value and returns null when the handle has no
   /// target.
   /// </summary>
   internal static unsafe Delegate GetDelegate(msclr.DelegateHandle* self) {
      GCHandle kGCHandle = (GCHandle)new IntPtr(*(int*)self);
      return (Delegate)(kGCHandle.Target); }
   internal static unsafe DelegateHandle* AllocHandle(DelegateHandle* self, Delegate target) {
      *(int*)self = (int)GCHandle.ToIntPtr(GCHandle.Alloc(target)).ToPointer(); return self; }
   /// <summary>
   /// Swaps the target inside the existing handle, so the handle word in self keeps its value. An
   /// old target that is non-null and implements IDisposable is disposed first, and then the new
   /// delegate, possibly null, becomes the target.
   /// </summary>
   internal static unsafe void SetDelegateTarget(msclr.DelegateHandle* self, Delegate _new_ptr) {
      GCHandle oldHandle;
      GCHandle targetHandle;
      GCHandle existingHandle;
      GCHandle currentHandle = (GCHandle)new IntPtr(*(int*)self);
      // Delegate's inequality operator compares method and target, so a new delegate instance for
      // the same method on the same object counts as equal and nothing changes.
      if((Delegate)(currentHandle.Target) != _new_ptr) {
         existingHandle = (GCHandle)new IntPtr(*(int*)self);
         if((Delegate)(existingHandle.Target) != null) {
            oldHandle = (GCHandle)new IntPtr(*(int*)self);
            IDisposable disposable = oldHandle.Target as IDisposable;
            if(disposable != null) {
               disposable.Dispose(); } }
         targetHandle = (GCHandle)new IntPtr(*(int*)self);
         targetHandle.Target = _new_ptr; } }
   [System.Diagnostics.DebuggerStepThrough]
   internal static unsafe DelegateHandle* SetHandleTarget(DelegateHandle* self, Delegate target) {
      GCHandle kGCHandle = (GCHandle)new IntPtr(*(int*)self);
      kGCHandle.Target = target; return self; }
   internal static unsafe CvStrategicViewVis* ToVisPointer(CvStrategicViewVis* input) {
      return input; }
   internal static unsafe PlotDataCallback* ToPlotDataCallbackPointer(PlotDataCallback* input) {
      return input; }
   internal static unsafe PlotVertexCallback* ToPlotVertexCallbackPointer(PlotVertexCallback* input) {
      return input; }
   /// <summary>
   /// Raises _X to an integer power by repeated squaring over the absolute exponent's bits, then
   /// takes the reciprocal when _Y is negative. For 2 and 5 (binary 101): result becomes 2 and _X
   /// becomes 4; the next bit is clear and _X becomes 16; result becomes 32 and the exponent
   /// reaches 0. For _Y 0 nothing is multiplied and 1 is returned.
   /// </summary>
   internal static float PowerFloatInt(float _X, int _Y) {
      uint exponent;
      if(_Y >= 0) {
         exponent = (uint)_Y; }
      else {
         exponent = (uint)-_Y; }
      float result = 1;
      while(true) {
         if((exponent & 1) != 0) {
            result = result * _X; }
         exponent = exponent >> 1;
         if(exponent == 0) {
            break; }
         // Each squaring is done in double and rounded back to float.
         double square = _X;
         _X = (float)(square * square); }
      // For 2 and -2 the loop gives 4 and the method returns 0.25; a zero base with a negative
      // exponent gives 1/0, which is infinity.
      if(_Y < 0) {
         return (float)(1 / result); }
      else {
         return (float)((double)result); } }
   internal static float pow(float _X, int _Y) {
      return PowerFloatInt(_X, _Y); }
   /// <summary>
   /// Computed in double through Math.Sqrt, so a negative input yields NaN.
   /// </summary>
   internal static float sqrtf(float _X) {
      return (float)(Math.Sqrt((double)_X)); }
   /// <summary>
   /// The second counter is the 32-bit word at offset 116; the first counter, read below, is at
   /// offset 112.
   /// </summary>
   internal static unsafe uint GetVisSecondCounter(CvStrategicViewVis* self) {
      return (uint)*(int*)((byte*)self + 116); }
   internal static unsafe uint GetVisFirstCounter(CvStrategicViewVis* self) {
      return (uint)*(int*)((byte*)self + 112); }
   internal static unsafe FGXVector2* ScaleVector2(FGXVector2* self, float fScale) {
      *(float*)self *= fScale;
      *(float*)((byte*)self + 4) *= fScale; return self; }
   /// <summary>
   /// Render flags occupy the view object's first 32-bit word. The result is true when any bit of
   /// eFlag is set there, so a mask of several bits passes when just one of them is set.
   /// </summary>
   internal static unsafe bool HasRenderFlag(CvStrategicViewVis* self, CvStrategicViewVis.RenderFlag eFlag) {
      return (*(int*)self & (int)eFlag) != 0; }
   /// <summary>
   /// Like MultiplyVector2Into, this writes the sum into both rhs and result: (1,2) plus (3,4)
   /// leaves (4,6) in each.
   /// </summary>
   internal static unsafe FGXVector2* AddVector2Into(FGXVector2* self, FGXVector2* result, FGXVector2* rhs) {
      *(float*)rhs = *(float*)rhs + *(float*)self;
      float y = *(float*)((byte*)self + 4) + *(float*)((byte*)rhs + 4);
      *(float*)((byte*)rhs + 4) = y;
      *(float*)result = *(float*)rhs;
      *(float*)((byte*)result + 4) = y; return result; }
   /// <summary>
   /// Adds in place into self; rhs is only read.
   /// </summary>
   internal static unsafe FGXVector2* AddVector2(FGXVector2* self, FGXVector2* rhs) {
      *(float*)self = *(float*)rhs + *(float*)self;
      *(float*)((byte*)self + 4) = *(float*)((byte*)rhs + 4) + *(float*)((byte*)self + 4); return self; }
   /// <summary>
   /// Both negated components are read before any write, so result may be the same memory as self.
   /// </summary>
   internal static unsafe FGXVector2* NegateVector2(FGXVector2* self, FGXVector2* result) {
      float y;
      float x = -*(float*)self;
      y = -*(float*)((byte*)self + 4);
      *(float*)result = x;
      *(float*)((byte*)result + 4) = y; return result; }
   /// <summary>
   /// Divides in place; under float rules a zero scale gives infinities, or NaN for zero
   /// components.
   /// </summary>
   internal static unsafe FGXVector2* DivideVector2(FGXVector2* self, float fScale) {
      *(float*)self = *(float*)self / (float)fScale;
      *(float*)((byte*)self + 4) = *(float*)((byte*)self + 4) / (float)fScale; return self; }
   /// <summary>
   /// Sets or clears every bit of eFlag in the flags word and leaves all other bits unchanged.
   /// </summary>
   internal static unsafe void SetRenderFlag(CvStrategicViewVis* self, CvStrategicViewVis.RenderFlag eFlag, bool bValue) {
      if(bValue) {
         *(int*)self |= (int)eFlag; }
      else {
         *(int*)self &= ~(int)eFlag; } }
   /// <summary>
   /// Copies only the first 32-bit word, so both strings then hold the same value in that word.
   /// </summary>
   internal static unsafe CvWorldBuilderMapTypeDesc.String* AssignMapTypeString(CvWorldBuilderMapTypeDesc.String* self, CvWorldBuilderMapTypeDesc.String* sRhs) {
      *(int*)self = *(int*)sRhs; return self; }
   /// <summary>
   /// The record count is the end pointer at offset 56 minus the begin pointer at offset 48,
   /// divided by TypeRecordSize. An ID in range indexes from begin; any other ID returns begin
   /// itself. With three records, ID 1 gives begin plus one record size and ID 5 gives begin.
   /// </summary>
   internal static unsafe TerrainData.TerrainType* GetTerrainType(TerrainData* self, uint uiID) {
      if(uiID < (uint)((*(nint*)((byte*)self + 40 + 16) - *(nint*)((byte*)self + 40 + 8)) / TypeRecordSize)) {
         return (TerrainData.TerrainType*)((uiID * TypeRecordSize) + *(nint*)((byte*)self + 48)); }
      return (TerrainData.TerrainType*)*(nint*)((byte*)self + 48); }
   internal static unsafe void ReleaseBufferRangeA(StdLib.BufferRangeA* self) {
      ReleaseBufferRangeB((StdLib.BufferRangeB*)self);
   }
   /// <summary>
   /// Count of unit records, from the begin pointer at offset 40 and the end pointer at offset 48.
   /// </summary>
   internal static unsafe uint GetUnitCount(UnitData* self) {
      return (uint)((*(nint*)((byte*)self + 32 + 16) - *(nint*)((byte*)self + 32 + 8)) / TypeRecordSize); }
   /// <summary>
   /// Same range rule as GetTerrainType: an out-of-range ID returns the array's begin pointer.
   /// </summary>
   internal static unsafe UnitData.UnitType* GetUnitType(UnitData* self, uint uiID) {
      if(uiID < (uint)((*(nint*)((byte*)self + 32 + 16) - *(nint*)((byte*)self + 32 + 8)) / TypeRecordSize)) {
         return (UnitData.UnitType*)((uiID * TypeRecordSize) + *(nint*)((byte*)self + 40)); }
      return (UnitData.UnitType*)*(nint*)((byte*)self + 40); }
   internal static unsafe void ReleaseMapNodeRange(stdext.MapNodeRange* self) {
      ReleaseHashMapTable((stdext.HashMapTable*)self);
   }
   /// <summary>
   /// Uses the same flag rule as DestroyVis, with ClearCityText as the cleanup step.
   /// </summary>
   internal static unsafe void* DestroyCityText(StrategicViewCityText* self, uint flags) {
      ClearCityText(self);
      if((flags & 1) != 0) {
         delete(self); }
      return self; }
   /// <summary>
   /// Writes one 32-bit value per plot of the range rectangle, row by row: 3 where EdgeIsLand is
   /// true and 0 otherwise. The range holds x start, x end, y start and y end at offsets 0, 4, 8
   /// and 12, and both ends are exclusive.
   /// </summary>
   internal static unsafe void FillPlotEdgeFlags(RenderableMap* self, CvStrategicViewPlotRange* kRange, CvStrategicViewPlotVertexData* akPlotVertexData) {
      uint xEnd = (uint)*(int*)((byte*)kRange + 4);
      uint width = xEnd - (uint)*(int*)kRange;
      for(uint y = (uint)*(int*)((byte*)kRange + 8); y < (uint)*(int*)((byte*)kRange + 12); ++y) {
         xEnd = (uint)*(int*)((byte*)kRange + 4);
         for(uint x = (uint)*(int*)kRange; x < xEnd; ++x) {
            // The index equals (y - yStart) * width + (x - xStart). It is computed in unsigned
            // math, where the wrap from subtracting xStart before adding x cancels out. For x 2..5
            // and y 1..3 (width 3), plot (4,2) gives 1*3 - 2 + 4 = 5.
            uint index = ((y - (uint)*(int*)((byte*)kRange + 8)) * width) - (uint)*(int*)kRange + x;
            if(EdgeIsLand(self, x, y)) {
               *(int*)((byte*)akPlotVertexData + (index * 4)) = 3; }
            else {
               *(int*)((byte*)akPlotVertexData + (index * 4)) = 0; } } } }
   /// <summary>
   /// The begin iterator is the node pointer stored at offset 8 of the table.
   /// </summary>
   internal static unsafe StdLib.ContainerBase.ContainerIterator* GetBeginIterator(stdext.HashMapTable* self, StdLib.ContainerBase.ContainerIterator* result) {
      *(int*)result = *(int*)((byte*)self + 8); return result; }
   /// <summary>
   /// The result is filled in by FindHashSetNode and returned for chaining.
   /// </summary>
   internal static unsafe StdLib.ContainerBase.ContainerIterator* FindKeyIterator(stdext.HashMapTable* self, StdLib.ContainerBase.ContainerIterator* result, int* _Keyval) {
      FindHashSetNode(self, result, _Keyval); return result; }
   internal static unsafe void DecrementEdgeCount(EdgeList* self) {
      *(int*)((byte*)self + 4) += -1;
   }
   internal static unsafe void ResetEdgeCount(EdgeList* self) {
      *(int*)((byte*)self + 4) = 0;
   }
   /// <summary>
   /// Edges are 4-byte entries starting at the pointer in offset 0, with the count at offset 4.
   /// With a count of 3, LastEdge returns base + 8, the third entry.
   /// </summary>
   internal static unsafe RenderableMap.PlotEdge* EdgeAt(EdgeList* self, uint ui) {
      return (RenderableMap.PlotEdge*)((ui * 4) + *(int*)self); }
   internal static unsafe RenderableMap.PlotEdge* LastEdge(EdgeList* self) {
      return (RenderableMap.PlotEdge*)((*(int*)((byte*)self + 4) * 4) + *(int*)self - 4); }
   internal static unsafe uint GetEdgeCount(EdgeList* self) {
      return (uint)*(int*)((byte*)self + 4); }
   /// <summary>
   /// The value sits 8 bytes into the node, after the two link pointers that NodeLeftPointer and
   /// NodeRightPointer address.
   /// </summary>
   internal static unsafe StdLib.ContainerValuePointer* GetValueNodePointer(StdLib.ContainerBase.ContainerIterator* self) {
      return (StdLib.ContainerValuePointer*)(*(int*)self + 8); }
   internal static unsafe bool IsNotEqualConstIterator(StdLib.ContainerBase.ContainerConstIterator* self, StdLib.ContainerBase.ContainerConstIterator* _Right) {
      return *(int*)self != *(int*)_Right; }
   /// <summary>
   /// Frees the buffer whose pointer is the first word of self.
   /// </summary>
   internal static unsafe void FreeLocationBuffer(LocationBuffer* self) {
      FireFreeAlignedNoTracking(*(void**)self); }
   internal static unsafe void DecrementLocationCount(LocationList* self) {
      *(int*)((byte*)self + 4) += -1;
   }
   /// <summary>
   /// Locations are 8-byte entries, so a count of 2 gives base + 8 as the last one.
   /// </summary>
   internal static unsafe CvStrategicViewVis.Location* LastLocation(LocationList* self) {
      return (CvStrategicViewVis.Location*)((*(int*)((byte*)self + 4) * 8) + *(int*)self - 8); }
   internal static unsafe uint GetLocationCount(LocationList* self) {
      return (uint)*(int*)((byte*)self + 4); }
   internal static unsafe void FreeLocationAllocator(LocationAllocator* self) {
      FireFreeAlignedNoTracking(*(void**)self); }
   internal static unsafe stdext.KeyComparer* ToKeyComparerPointer(stdext.KeyComparer* self) {
      return self; }
   internal static unsafe ValueHandle* ToAllocatorPointer(ValueHandle* self) {
      return self; }
   internal static unsafe void DestroyAllocator(ValueHandle* self) {
   }
   internal static unsafe void ClearContainer(StdLib.ContainerBase* self) {
      _Tidy(self); }
   /// <summary>
   /// The head node pointer is kept at offset 4 of the container.
   /// </summary>
   internal static unsafe StdLib.ContainerBase.ContainerIterator* GetHeadIterator(StdLib.ContainerBase* self, StdLib.ContainerBase.ContainerIterator* result) {
      *(int*)result = *(int*)((byte*)self + 4); return result; }
   /// <summary>
   /// Frees only when a buffer exists (begin at offset 4), then zeroes begin, end and capacity end,
   /// so a repeat call frees nothing.
   /// </summary>
   internal static unsafe void ResetVectorStorage(StdLib.VectorStorage* self) {
      if(*(int*)((byte*)self + 4) != 0) {
         FireFreeAlignedNoTracking(*(void**)((byte*)self + 4)); }
      *(int*)((byte*)self + 4) = 0;
      *(int*)((byte*)self + 8) = 0;
      *(int*)((byte*)self + 12) = 0; }
   internal static unsafe void DisposeEdgeList(EdgeList* self) {
   }
   internal static unsafe EdgeList* InitEdgeList(EdgeList* self) {
      *(int*)self = 0;
      *(int*)((byte*)self + 4) = 0;
      *(int*)((byte*)self + 8) = 0; return self; }
   internal static unsafe void DestroyEdges(EdgeList* self, RenderableMap.PlotEdge* pVal, uint uiNumElements) {
   }
   internal static unsafe StdLib.ContainerValuePointer* GetIteratorValueNode(StdLib.ContainerBase.ContainerIterator* self) {
      return (StdLib.ContainerValuePointer*)(*(int*)self + 8); }
   internal static unsafe bool IsEqualConstIterator(StdLib.ContainerBase.ContainerConstIterator* self, StdLib.ContainerBase.ContainerConstIterator* _Right) {
      return *(int*)self == *(int*)_Right; }
   internal static unsafe void FreeEdgeBuffer(LocationBuffer* self, RenderableMap.PlotEdge* pVal, uint uiNumElements) {
      FireFreeAlignedNoTracking(pVal); }
   internal static unsafe void DisposeLocationList(LocationList* self) {
   }
   internal static unsafe LocationList* InitLocationList(LocationList* self) {
      *(int*)self = 0;
      *(int*)((byte*)self + 4) = 0;
      *(int*)((byte*)self + 8) = 0; return self; }
   internal static unsafe void DestroyLocations(LocationList* self, CvStrategicViewVis.Location* pVal, uint uiNumElements) {
   }
   internal static unsafe void FreeLocations(LocationAllocator* self, CvStrategicViewVis.Location* pVal, uint uiNumElements) {
      FireFreeAlignedNoTracking(pVal); }
   internal static unsafe void DisposeTailAllocator(StdLib.TailAllocator* self) {
   }
   internal static unsafe void DisposeTailAllocatorB(StdLib.TailAllocatorB* self) {
   }
   internal static unsafe void DisposeTailAllocatorC(StdLib.TailAllocatorC* self) {
   }
   internal static unsafe void DisposeTailAllocatorD(StdLib.TailAllocatorD* self) {
   }
   internal static unsafe bool LessThanKey(stdext.KeyComparer* self, int* _Keyval1, int* _Keyval2) {
      return *_Keyval1 < *_Keyval2; }
   internal static unsafe int* GetValuePointerAddress(StdLib.ContainerValuePointer* _Val) {
      return (int*)_Val; }
   /// <summary>
   /// Left and right child pointers are the node's first two words, at offsets 0 and 4.
   /// </summary>
   internal static unsafe StdLib.TailAllocatorD._Node** NodeLeftPointer(StdLib.TailAllocatorD._Node* _Pnode) {
      return (StdLib.TailAllocatorD._Node**)_Pnode; }
   internal static unsafe StdLib.TailAllocatorD._Node** NodeRightPointer(StdLib.TailAllocatorD._Node* _Pnode) {
      return (StdLib.TailAllocatorD._Node**)((byte*)_Pnode + 4); }
   /// <summary>
   /// Stores the node from _Buynode0 at offset 4, where GetHeadIterator reads it, and starts the
   /// size at offset 8 at zero.
   /// </summary>
   internal static unsafe StdLib.ContainerBase* InitContainer(StdLib.ContainerBase* self, ValueHandle* _Al) {
      *(int*)((byte*)self + 4) = (int)_Buynode0(self);
      *(int*)((byte*)self + 8) = 0; return self; }
   internal static unsafe void DisposeAllocatorM(StdLib.AllocatorM* self) {
   }
   internal static unsafe void DisposeNodeAllocator(NodeAllocator* self) {
   }
   internal static unsafe void FreeNodes(NodeAllocator* self, StdLib.TailAllocatorD._Node* pMemory, uint nCount) {
      FireFreeAlignedNoTracking(pMemory); }
   internal static unsafe void DestroyNode(NodeAllocator* self, StdLib.TailAllocatorD._Node* pObject) {
   }
   internal static unsafe void DisposeNodePointerAllocator(NodePointerAllocator* self) {
   }
   internal static unsafe StdLib.VectorStorage* InitVectorStorage(StdLib.VectorStorage* self, ValueHandleAlt* _Al) {
      *(int*)((byte*)self + 4) = 0;
      *(int*)((byte*)self + 8) = 0;
      *(int*)((byte*)self + 12) = 0; return self; }
   /// <summary>
   /// The element address is begin plus _Pos times 4, with no bounds check.
   /// </summary>
   internal static unsafe StdLib.ContainerBase.ContainerIterator* VectorElementAt(StdLib.VectorStorage* self, uint _Pos) {
      return (StdLib.ContainerBase.ContainerIterator*)((_Pos * 4) + *(int*)((byte*)self + 4)); }
   internal static unsafe void FillVector(StdLib.VectorStorage* self, uint _Count, StdLib.ContainerBase.ContainerIterator* _Val) {
      insert(self, _Count, _Val); }
   internal static unsafe void FreeVectorStorage(StdLib.VectorStorage* self) {
      if(*(int*)((byte*)self + 4) != 0) {
         FireFreeAlignedNoTracking(*(void**)((byte*)self + 4)); }
      *(int*)((byte*)self + 4) = 0;
      *(int*)((byte*)self + 8) = 0;
      *(int*)((byte*)self + 12) = 0; }
   internal static unsafe void DisposeAllocatorR(StdLib.AllocatorR* self) {
   }
   internal static unsafe void DisposeElementAllocator(ValueHandleAlt* self) {
   }
   internal static unsafe StdLib.ContainerBase.ContainerIterator* SetNullIterator(StdLib.ContainerBase.ContainerIterator* self) {
      *(int*)self = 0; return self; }
   internal static unsafe StdLib.ContainerBase.ContainerIterator* SetIteratorNode(StdLib.ContainerBase.ContainerIterator* self, StdLib.TailAllocatorD._Node* _Pnode) {
      *(int*)self = (int)_Pnode; return self; }
   internal static unsafe StdLib.ContainerValuePointer* GetConstValueNodePointer(StdLib.ContainerBase.ContainerConstIterator* self) {
      return (StdLib.ContainerValuePointer*)(*(int*)self + 8); }
   internal static unsafe void FreeAlignedBlock(void* pBlock) {
      FireFreeAlignedNoTracking(pBlock); }
   internal static unsafe void FreeRawBlock(void* pBlock) {
      FireFreeAlignedNoTracking(pBlock); }
   internal static unsafe bool LessThanInts(StdLib.IntComparer* self, int* _Left, int* _Right) {
      return *_Left < *_Right; }
   internal static unsafe uint GetBucketCount(stdext.HashMapTable* self) {
      return (uint)*(int*)((byte*)self + 36); }
   /// <summary>
   /// Divides the element count at offset 12 by the bucket count at offset 36, both read as
   /// unsigned: 12 elements in 16 buckets gives 0.75.
   /// </summary>
   internal static unsafe float GetLoadFactor(stdext.HashMapTable* self) {
      return ((float)(uint)*(int*)((byte*)self + 12)) / ((float)(uint)*(int*)((byte*)self + 36)); }
   internal static unsafe float GetMaxLoadFactor(stdext.HashMapTable* self) {
      return *(float*)((byte*)self + 40); }
   internal static unsafe ValueHandle* AssignAllocator(ValueHandle* self, ValueHandle* rhs) {
      return self; }
   internal static unsafe StdLib.ContainerValuePointer* GetNodeValuePointer(StdLib.TailAllocatorD._Node* _Pnode) {
      return (StdLib.ContainerValuePointer*)((byte*)_Pnode + 8); }
   internal static unsafe StdLib.TailAllocator* InitTailAllocator(StdLib.TailAllocator* self, ValueHandle* _Al) {
      return self; }
   internal static unsafe void DisposeNodePointer(NodePointerAllocator* self, StdLib.TailAllocatorD._Node** pObject) {
   }
   /// <summary>
   /// Returns a fixed constant that does not depend on the vector's contents.
   /// </summary>
   internal static unsafe uint GetVectorMaxSize(StdLib.VectorStorage* self) {
      return 1073741823; }
   internal static unsafe void EraseRange(StdLib.VectorStorage* self, StdLib.ContainerBase.ContainerIterator* _First, StdLib.ContainerBase.ContainerIterator* _Last) {
   }
   internal static unsafe StdLib.TailAllocatorB* InitTailAllocatorB(StdLib.TailAllocatorB* self, ValueHandleAlt* _Al) {
      return self; }
   internal static unsafe ValueHandleAlt* AssignElementAllocator(ValueHandleAlt* self, ValueHandleAlt* rhs) {
      return self; }
   internal static unsafe void FreeElementBuffer(ValueHandleAlt* self, StdLib.ContainerBase.ContainerIterator* pMemory, uint nCount) {
      FireFreeAlignedNoTracking(pMemory); }
   internal static unsafe StdLib.ContainerBase.ContainerConstIterator* InitNullConstIterator(StdLib.ContainerBase.ContainerConstIterator* self) {
      *(int*)self = 0; return self; }
   internal static unsafe StdLib.ContainerBase.ContainerConstIterator* InitConstIteratorNode(StdLib.ContainerBase.ContainerConstIterator* self, StdLib.TailAllocatorD._Node* _Pnode) {
      *(int*)self = (int)_Pnode; return self; }
   internal static unsafe uint GetMapCount(stdext.HashMapTable* self) {
      return (uint)*(int*)((byte*)self + 12); }
   internal static unsafe StdLib.TailAllocatorC* InitTailAllocatorC(StdLib.TailAllocatorC* self, ValueHandle* _Al) {
      return self; }
   /// <summary>
   /// Copies the pointer only when pMemory is non-null; a null destination is skipped without
   /// error.
   /// </summary>
   internal static unsafe void CopyNodePointer(NodePointerAllocator* self, StdLib.TailAllocatorD._Node** pMemory, StdLib.TailAllocatorD._Node** rValue) {
      if(pMemory != null) {
         *(int*)pMemory = *(int*)rValue; } }
   internal static unsafe StdLib.VectorIterator* GetVectorBegin(StdLib.VectorStorage* self, StdLib.VectorIterator* result) {
      *(int*)result = *(int*)((byte*)self + 4); return result; }
   internal static unsafe StdLib.VectorIterator* GetVectorEnd(StdLib.VectorStorage* self, StdLib.VectorIterator* result) {
      *(int*)result = *(int*)((byte*)self + 8); return result; }
   internal static unsafe void InsertVectorRange(StdLib.VectorStorage* self, StdLib.ContainerIteratorWrapper _Where, uint _Count, StdLib.ContainerBase.ContainerIterator* _Val) {
      insert(self, _Where, _Count, _Val); }
   internal static unsafe StdLib.AllocatorR* InitAllocatorR(StdLib.AllocatorR* self, ValueHandleAlt* other) {
      return self; }
   internal static unsafe uint GetElementMaxSize(ValueHandleAlt* self) {
      return 1073741823; }
   internal static unsafe StdLib.TailAllocatorD._Node* GetConstNode(StdLib.ContainerBase.ContainerConstIterator* self) {
      return (StdLib.TailAllocatorD._Node*)*(int*)self; }
   internal static unsafe uint GetContainerSize(StdLib.ContainerBase* self) {
      return (uint)*(int*)((byte*)self + 8); }
   internal static unsafe StdLib.TailAllocatorD* InitTailAllocatorD(StdLib.TailAllocatorD* self, ValueHandle* _Al) {
      return self; }
   internal static unsafe StdLib.VectorIterator* InitVectorIteratorPointer(StdLib.VectorIterator* self, StdLib.ContainerBase.ContainerIterator* _Ptr) {
      *(int*)self = (int)_Ptr; return self; }
   internal static unsafe bool IsNotEqualIteratorWrapper(StdLib.ContainerIteratorWrapper* self, StdLib.ContainerIteratorWrapper* _Right) {
      return *(int*)self != *(int*)_Right; }
   internal static unsafe uint GetContainerMaxSize(StdLib.ContainerBase* self) {
      return 153391689; }
   internal static unsafe StdLib.AllocatorM* InitAllocatorM(StdLib.AllocatorM* self, ValueHandle* other) {
      return self; }
   /// <summary>
   /// The capacity is (capacity end at offset 12 minus begin) / 4, and 0 when begin is null. With
   /// begin 1000, end 1012 and capacity end 1024, the size is 3 and the capacity is 6.
   /// </summary>
   internal static unsafe uint GetVectorCapacity(StdLib.VectorStorage* self) {
      return (uint)(((((*(int*)((byte*)self + 4) == 0) ? 0 : *(int*)((byte*)self + 12)) - *(int*)((byte*)self + 4)) >> 2)); }
   internal static unsafe uint GetVectorSize(StdLib.VectorStorage* self) {
      return (uint)((*(int*)((byte*)self + 8) - *(int*)((byte*)self + 4)) >> 2); }
   internal static unsafe StdLib.ContainerIteratorWrapper* InitIteratorWrapper(StdLib.ContainerIteratorWrapper* self, StdLib.ContainerBase.ContainerIterator* _Ptr) {
      *(int*)self = (int)_Ptr; return self; }
   internal static unsafe bool IsEqualIteratorWrapper(StdLib.ContainerIteratorWrapper* self, StdLib.ContainerIteratorWrapper* _Right) {
      return *(int*)self == *(int*)_Right; }
   internal static unsafe uint GetAllocatorMaxSize(ValueHandle* self) {
      return 153391689; }
   internal static unsafe ValueHandleAlt* InitElementAllocator(ValueHandleAlt* self, ValueHandle* rhs) {
      return self; }
   /// <summary>
   /// XOR with a fixed constant is one-to-one, so distinct keys always give distinct hashes.
   /// </summary>
   internal static unsafe uint HashKey(int* _Keyval) {
      return (uint)(*_Keyval ^ -559038737); }
   internal static unsafe void DestroyRange(StdLib.ContainerBase.ContainerIterator* _First, StdLib.ContainerBase.ContainerIterator* _Last, ValueHandleAlt* _Al) {
   }
   /// <summary>
   /// Any two allocators compare equal; neither argument is read.
   /// </summary>
   internal static unsafe bool AllocatorsEqual(ValueHandle* lhs, ValueHandle* rhs) {
      return true; }
   /// <summary>
   /// Passes a default forward_iterator_tag so the forward-iterator insert overload is chosen.
   /// </summary>
   internal static unsafe void InsertIteratorRange(StdLib.ContainerBase* self, StdLib.ContainerBase.ContainerConstIterator _Where, StdLib.ContainerBase.ContainerConstIterator _First, StdLib.ContainerBase.ContainerConstIterator _Last) {
      insert(self, _Where, _First, _Last, default(StdLib.forward_iterator_tag)); }
   internal static unsafe NodePointerAllocator* InitNodePointerAllocator(NodePointerAllocator* self, ValueHandle* rhs) {
      return self; }
   internal static unsafe NodeAllocator* InitNodeAllocator(NodeAllocator* self, ValueHandle* rhs) {
      return self; }
   internal static unsafe StdLib._Nonscalar_ptr_iterator_tag GetIteratorCategoryTag(StdLib.ContainerBase.ContainerIterator** first, StdLib.ContainerBase.ContainerIterator** last) {
      return default(StdLib._Nonscalar_ptr_iterator_tag); }
   internal static unsafe void DestroyRangeTagged(StdLib.ContainerBase.ContainerIterator* _First, StdLib.ContainerBase.ContainerIterator* _Last, ValueHandleAlt* _Al, StdLib._Nonscalar_ptr_iterator_tag pointerTag) {
   }
   internal static unsafe StdLib.bidirectional_iterator_tag* ToBidirectionalTag(StdLib.bidirectional_iterator_tag* self, StdLib.ContainerBase.ContainerConstIterator* iterator) {
      return self; }
   internal static unsafe StdLib.random_access_iterator_tag* ToRandomAccessTag(StdLib.random_access_iterator_tag* self, StdLib.ContainerBase.ContainerIterator** first, StdLib.ContainerBase.ContainerIterator** last) {
      return self; }
   internal static unsafe StdLib._Undefined_move_tag GetUndefinedMoveTag(StdLib.ContainerBase.ContainerIterator** iterator) {
      return default(StdLib._Undefined_move_tag); }
   internal static unsafe void DeallocateElement(ValueHandleAlt* self, StdLib.ContainerBase.ContainerIterator* pObject) {
   }
}
