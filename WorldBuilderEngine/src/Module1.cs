/*
 * Gives C++-style members, as static helpers, for raw native structs: each takes a pointer to a
 * struct and reads or writes fixed byte offsets in it, storing pointers in 32-bit int slots, so
 * the layouts assume 4-byte pointers. FStringW and FStringA keep one word pointing 12 bytes past a
 * header block, and an empty string points into a shared init block that the clear and release
 * helpers never free. The vector, shader-view and model-tree containers hand their storage to
 * FireFreeAlignedNoTracking; shader views are released one 48-byte entry at a time first. The tree
 * helpers walk nodes through left, parent and right links at offsets 0, 4 and 8. Most allocator,
 * iterator and element-destroy members have empty bodies or just return self.
 */
using Microsoft.VisualC;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Returns the pointer unchanged; none of the three vector init helpers writes a field, so the
	/// components keep whatever the memory already held.
	/// </summary>
	internal static unsafe D3DXVECTOR2* InitD3DVector2(D3DXVECTOR2* self)
	{
		return self;
	}

	internal static unsafe D3DXVECTOR3* InitD3DVector3(D3DXVECTOR3* self)
	{
		return self;
	}

	internal static unsafe D3DXVECTOR4* InitD3DVector4(D3DXVECTOR4* self)
	{
		return self;
	}

	/// <summary>
	/// Copies the 16-bit value as one ushort, so the half-float bits move exactly, with no
	/// conversion through float.
	/// </summary>
	[SpecialName]
	internal static unsafe D3DXFLOAT16* AssignFloat16(D3DXFLOAT16* self, D3DXFLOAT16* other)
	{
		*(ushort*)self = *(ushort*)other;
		return self;
	}

	/// <summary>
	/// A negative HRESULT is a failure under the COM convention, and only then is _com_issue_error
	/// called to raise it; zero and positive codes such as S_FALSE pass silently.
	/// </summary>
	internal static void CheckHResult(int hr)
	{
		if (hr < 0)
		{
			_com_issue_error(hr);
		}
	}

	/// <summary>
	/// Shares the source's data block: the pointer word is copied and, when it is non-null, the
	/// count at offset 8 of that block is raised by one.
	/// </summary>
	[SpecialName]
	internal static unsafe _bstr_t* AssignBstr(_bstr_t* self, _bstr_t* s)
	{
		int data = *(int*)s;
		*(int*)self = data;
		if (data != 0)
		{
			// InterlockedIncrement keeps the count consistent when other threads copy the same
			// block at the same moment.
			InterlockedIncrement((int*)(data + 8));
		}
		return self;
	}

	/// <summary>
	/// Does the same increment as AssignBstr without copying anything; a null data pointer is
	/// skipped.
	/// </summary>
	internal static unsafe void AddRefBstr(_bstr_t* self)
	{
		uint data = (uint)(*(int*)self);
		if (data != 0u)
		{
			InterlockedIncrement((int*)(data + 8u));
		}
	}

	/// <summary>
	/// Unlike AddRefBstr, this assumes the block is non-null. The count it returns is read back in
	/// a separate load after the increment, not taken from InterlockedIncrement's own result.
	/// </summary>
	internal static unsafe uint AddRefBstrData(_bstr_t.Data_t* self)
	{
		_bstr_t.Data_t* refCount = (_bstr_t.Data_t*)((byte*)self + 8);
		InterlockedIncrement((int*)refCount);
		return (uint)(*(int*)refCount);
	}

	/// <summary>
	/// VariantInit marks the destination VT_EMPTY first, because VariantCopy clears its destination
	/// before copying and must not see uninitialised memory there. A failing HRESULT goes to
	/// _com_issue_error, the same path CheckHResult uses.
	/// </summary>
	[SpecialName]
	internal static unsafe _variant_t* CopyVariant(_variant_t* self, _variant_t* varSrc)
	{
		VariantInit((tagVARIANT*)self);
		int hr = VariantCopy((tagVARIANT*)self, (tagVARIANT*)varSrc);
		if (hr < 0)
		{
			_com_issue_error(hr);
		}
		return self;
	}

	[SpecialName]
	internal static unsafe StdLib._Container_base_aux* AssignContainerBaseAux(StdLib._Container_base_aux* self, StdLib._Container_base_aux* other)
	{
		return self;
	}

	/// <summary>
	/// Both error types keep their message string handle 12 bytes into the object, and the text
	/// comes from GetStringData on that handle.
	/// </summary>
	internal static unsafe sbyte* GetLogicErrorMessage(StdLib.logic_error* self)
	{
		return GetStringData((StdLib.StringHandle*)((byte*)self + 12));
	}

	internal static unsafe sbyte* GetRuntimeErrorMessage(StdLib.runtime_error* self)
	{
		return GetStringData((StdLib.StringHandle*)((byte*)self + 12));
	}

	/// <summary>
	/// An empty string points at the character area of the shared init block, 12 bytes past its
	/// header, so every empty FStringW shares that one block and no allocation takes place.
	/// </summary>
	internal static unsafe FStringW* InitFStringW(FStringW* self)
	{
		*(int*)self = (int)((byte*)FStringW_GetStringInitData() + 12);
		return self;
	}

	/// <summary>
	/// The stored word points at the characters, so the header sits 12 bytes lower. The block is
	/// freed only when that header is non-null, is not the shared init block, and has a zero 16-bit
	/// field at offset 10. Either way the string is then reset to empty.
	/// </summary>
	internal static unsafe void ClearFStringW(FStringW* self)
	{
		FStringW.FStringWData* data = (FStringW.FStringWData*)(*(int*)self - 12);
		if (data != null && (FStringW.FStringWData*)((void*)data) != FStringW_GetStringInitData() && *(ushort*)((byte*)data + 10) == 0)
		{
			FreeRawBlock(data);
		}
		*(int*)self = (int)((byte*)FStringW_GetStringInitData() + 12);
	}

	/// <summary>
	/// Returns the stored word itself; it already points at the characters, so no offset is added.
	/// </summary>
	internal static unsafe char* GetFStringWChars(FStringW* self)
	{
		return (char*)(*(int*)self);
	}

	internal static unsafe char* GetFStringWCharsConst(FStringW* self)
	{
		return (char*)(*(int*)self);
	}

	/// <summary>
	/// Inverse of GetFStringWData: adding the 12-byte header size turns a header pointer back into
	/// the character pointer that a string stores.
	/// </summary>
	internal static unsafe char* GetFStringWDataChars(FStringW.FStringWData* self)
	{
		return (char*)((byte*)self + 12);
	}

	/// <summary>
	/// For an empty string this gives the shared init block itself.
	/// </summary>
	internal static unsafe FStringW.FStringWData* GetFStringWData(FStringW* self)
	{
		return (FStringW.FStringWData*)(*(int*)self - 12);
	}

	/// <summary>
	/// Overwrites the pointer without the free test, so a block the string pointed at is not
	/// released here.
	/// </summary>
	internal static unsafe void ResetFStringW(FStringW* self)
	{
		*(int*)self = (int)((byte*)FStringW_GetStringInitData() + 12);
	}

	/// <summary>
	/// Takes exactly the same steps as ClearFStringW.
	/// </summary>
	internal static unsafe void ReleaseFStringW(FStringW* self)
	{
		FStringW.FStringWData* data = (FStringW.FStringWData*)(*(int*)self - 12);
		if (data != null && (FStringW.FStringWData*)((void*)data) != FStringW_GetStringInitData() && *(ushort*)((byte*)data + 10) == 0)
		{
			FreeRawBlock(data);
		}
		*(int*)self = (int)((byte*)FStringW_GetStringInitData() + 12);
	}

	/// <summary>
	/// Applies only the free test, to a header passed in, and writes no string word; whatever still
	/// points at that header is left unchanged.
	/// </summary>
	internal static unsafe void ReleaseFStringW(FStringW* self, FStringW.FStringWData* pkData)
	{
		if (pkData != null && (FStringW.FStringWData*)((void*)pkData) != FStringW_GetStringInitData() && *(ushort*)((byte*)pkData + 10) == 0)
		{
			FreeRawBlock(pkData);
		}
	}

	/// <summary>
	/// Uses the same empty-string scheme as InitFStringW, with the narrow shared init block.
	/// </summary>
	internal static unsafe FStringA* InitFStringA(FStringA* self)
	{
		*(int*)self = (int)((byte*)FStringA_GetStringInitData() + 12);
		return self;
	}

	/// <summary>
	/// Mirrors ClearFStringW for narrow strings; the word is zeroed and then set to the empty
	/// block, so it reads as empty once the method returns.
	/// </summary>
	internal static unsafe void ClearFStringA(FStringA* self)
	{
		FStringA.FStringAData* data = (FStringA.FStringAData*)(*(int*)self - 12);
		if (data != null && (FStringA.FStringAData*)((void*)data) != FStringA_GetStringInitData() && *(ushort*)((byte*)data + 10) == 0)
		{
			FreeRawBlock(data);
		}
		*(int*)self = 0;
		*(int*)self = (int)((byte*)FStringA_GetStringInitData() + 12);
	}

	internal static unsafe sbyte* GetFStringAChars(FStringA* self)
	{
		return (sbyte*)(*(int*)self);
	}

	internal static unsafe sbyte* GetFStringACharsConst(FStringA* self)
	{
		return (sbyte*)(*(int*)self);
	}

	/// <summary>
	/// Adds the 12-byte header size, matching the offset that GetFStringAData subtracts.
	/// </summary>
	internal static unsafe sbyte* GetFStringADataChars(FStringA.FStringAData* self)
	{
		return (sbyte*)self + 12;
	}

	internal static unsafe FStringA.FStringAData* GetFStringAData(FStringA* self)
	{
		return (FStringA.FStringAData*)(*(int*)self - 12);
	}

	/// <summary>
	/// Like ResetFStringW, this skips the free test, so an owned block is not released.
	/// </summary>
	internal static unsafe void ResetFStringA(FStringA* self)
	{
		*(int*)self = (int)((byte*)FStringA_GetStringInitData() + 12);
	}

	internal static unsafe void ReleaseFStringA(FStringA* self)
	{
		FStringA.FStringAData* data = (FStringA.FStringAData*)(*(int*)self - 12);
		if (data != null && (FStringA.FStringAData*)((void*)data) != FStringA_GetStringInitData() && *(ushort*)((byte*)data + 10) == 0)
		{
			FreeRawBlock(data);
		}
		*(int*)self = 0;
		*(int*)self = (int)((byte*)FStringA_GetStringInitData() + 12);
	}

	/// <summary>
	/// Free test only, on a caller-supplied header, as in the wide two-argument overload.
	/// </summary>
	internal static unsafe void ReleaseFStringA(FStringA* self, FStringA.FStringAData* pkData)
	{
		if (pkData != null && (FStringA.FStringAData*)((void*)pkData) != FStringA_GetStringInitData() && *(ushort*)((byte*)pkData + 10) == 0)
		{
			FreeRawBlock(pkData);
		}
	}

	/// <summary>
	/// The FVariable setters drop their arguments and its getters return null, unlike the
	/// FVariableDebug versions further down, which store and return the pointers.
	/// </summary>
	internal static unsafe void SetVariableCategory(FVariable* self, sbyte* szCategory)
	{
	}

	internal static unsafe void SetVariableEditType(FVariable* self, sbyte* szEditType)
	{
	}

	internal static unsafe void SetVariableCallback(FVariable* self, FVariableCallback* pkCallback)
	{
	}

	internal static unsafe FVariableCallback* GetVariableCallback(FVariable* self)
	{
		return null;
	}

	internal static unsafe void SetVariableRange(FVariable* self, sbyte* szMin, sbyte* szMax)
	{
	}

	internal static unsafe sbyte* GetVariableMin(FVariable* self)
	{
		return null;
	}

	internal static unsafe sbyte* GetVariableMax(FVariable* self)
	{
		return null;
	}

	/// <summary>
	/// Stores only the pointer, at offset 24; the text is not copied, so it has to outlive the
	/// variable.
	/// </summary>
	internal static unsafe void SetDebugVariableCategory(FVariableDebug* self, sbyte* szCategory)
	{
		*(int*)((byte*)self + 24) = (int)szCategory;
	}

	internal static unsafe void SetDebugVariableEditType(FVariableDebug* self, sbyte* szEditType)
	{
		*(int*)((byte*)self + 28) = (int)szEditType;
	}

	internal static unsafe FVariableCallback* GetDebugVariableCallback(FVariableDebug* self)
	{
		return (FVariableCallback*)(*(int*)((byte*)self + 32));
	}

	/// <summary>
	/// Offset 32 is the same callback slot that GetDebugVariableCallback reads.
	/// </summary>
	internal static unsafe void SetDebugVariableCallback(FVariableDebug* self, FVariableCallback* pkCallback)
	{
		*(int*)((byte*)self + 32) = (int)pkCallback;
	}

	/// <summary>
	/// The minimum and maximum text pointers go to offsets 36 and 40, where GetDebugVariableMin and
	/// GetDebugVariableMax read them back; neither string is copied.
	/// </summary>
	internal static unsafe void SetDebugVariableRange(FVariableDebug* self, sbyte* szMin, sbyte* szMax)
	{
		*(int*)((byte*)self + 36) = (int)szMin;
		*(int*)((byte*)self + 40) = (int)szMax;
	}

	internal static unsafe sbyte* GetDebugVariableMin(FVariableDebug* self)
	{
		return (sbyte*)(*(int*)((byte*)self + 36));
	}

	internal static unsafe sbyte* GetDebugVariableMax(FVariableDebug* self)
	{
		return (sbyte*)(*(int*)((byte*)self + 40));
	}

	/// <summary>
	/// Assignment forwards both operands, viewed as FXmlElement pointers, to AppendXmlChild and
	/// then returns self; any change comes from that call.
	/// </summary>
	[SpecialName]
	internal static unsafe FXmlElement.iterator* AssignXmlIterator(FXmlElement.iterator* self, FXmlElement.iterator* rhs)
	{
		AppendXmlChild((FXmlElement*)self, (FXmlElement*)rhs);
		return self;
	}

	/// <summary>
	/// Copies component by component as floats and returns self, so assignments can chain.
	/// </summary>
	[SpecialName]
	internal static unsafe FGXVector2* AssignVector2(FGXVector2* self, FGXVector2* rhs)
	{
		*(float*)self = *(float*)rhs;
		*(float*)((byte*)self + 4) = *(float*)((byte*)rhs + 4);
		return self;
	}

	[SpecialName]
	internal static unsafe FGXVector3* AssignVector3(FGXVector3* self, FGXVector3* rhs)
	{
		*(float*)self = *(float*)rhs;
		*(float*)((byte*)self + 4) = *(float*)((byte*)rhs + 4);
		*(float*)((byte*)self + 8) = *(float*)((byte*)rhs + 8);
		return self;
	}

	[SpecialName]
	internal static unsafe FGXVector4* AssignVector4(FGXVector4* self, FGXVector4* rhs)
	{
		*(float*)self = *(float*)rhs;
		*(float*)((byte*)self + 4) = *(float*)((byte*)rhs + 4);
		*(float*)((byte*)self + 8) = *(float*)((byte*)rhs + 8);
		*(float*)((byte*)self + 12) = *(float*)((byte*)rhs + 12);
		return self;
	}

	/// <summary>
	/// Copies seven floats, at byte offsets 0 through 24 in steps of 4, which is 28 bytes in all.
	/// </summary>
	[SpecialName]
	internal static unsafe FGXTransform* AssignTransform(FGXTransform* self, FGXTransform* rhs)
	{
		*(float*)self = *(float*)rhs;
		*(float*)((byte*)self + 4) = *(float*)((byte*)rhs + 4);
		*(float*)((byte*)self + 8) = *(float*)((byte*)rhs + 8);
		*(float*)((byte*)self + 12) = *(float*)((byte*)rhs + 12);
		*(float*)((byte*)self + 12 + 4) = *(float*)((byte*)rhs + 12 + 4);
		*(float*)((byte*)self + 12 + 8) = *(float*)((byte*)rhs + 12 + 8);
		*(float*)((byte*)self + 24) = *(float*)((byte*)rhs + 24);
		return self;
	}

	/// <summary>
	/// Zeroes the words at offsets 4 and 8 and leaves the first word as it was.
	/// </summary>
	internal static unsafe FireGrafix.FGXShaderPackageInstanceView* InitShaderPackageView(FireGrafix.FGXShaderPackageInstanceView* self)
	{
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Destruction is just ReleaseShaderPackage on the same object, seen as an instance view.
	/// </summary>
	internal static unsafe void DestroyGenericShaderView(FireGrafix.FGX_SPIV_GENERIC* self)
	{
		ReleaseShaderPackage((FireGrafix.FGXShaderPackageInstanceView*)self);
	}

	internal static unsafe void DestroyTbbException(tbb.tbb_exception* self)
	{
		DestroyException((StdLib.exception*)self);
	}

	/// <summary>
	/// Copies the three 32-bit words that make up the helper.
	/// </summary>
	[SpecialName]
	internal static unsafe CvStrategicViewVis.PlotLookupHelper* AssignPlotLookupHelper(CvStrategicViewVis.PlotLookupHelper* self, CvStrategicViewVis.PlotLookupHelper* kRhs)
	{
		*(int*)self = *(int*)kRhs;
		*(int*)((byte*)self + 4) = *(int*)((byte*)kRhs + 4);
		*(int*)((byte*)self + 8) = *(int*)((byte*)kRhs + 8);
		return self;
	}

	/// <summary>
	/// Copies five 32-bit words, 20 bytes, with no deep copy of anything they point to.
	/// </summary>
	internal static unsafe Telterex.ItemList* CopyItemList(Telterex.ItemList* self, Telterex.ItemList* akItems)
	{
		*(int*)self = *(int*)akItems;
		*(int*)((byte*)self + 4) = *(int*)((byte*)akItems + 4);
		*(int*)((byte*)self + 8) = *(int*)((byte*)akItems + 8);
		*(int*)((byte*)self + 12) = *(int*)((byte*)akItems + 12);
		*(int*)((byte*)self + 16) = *(int*)((byte*)akItems + 16);
		return self;
	}

	internal static unsafe void DestroyListIteratorSetIterator(ListIteratorSet.iterator* self)
	{
	}

	/// <summary>
	/// Offsets 4, 8 and 12 hold the vector's three pointers, all null when the vector is empty; the
	/// word at offset 0 is not written.
	/// </summary>
	internal static unsafe StdLib.UIntVector* InitUIntVector(StdLib.UIntVector* self)
	{
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 12) = 0;
		return self;
	}

	/// <summary>
	/// Frees the storage at offset 4 only when it is non-null, then nulls all three pointers, so a
	/// second call frees nothing. No per-element step runs before the free.
	/// </summary>
	internal static unsafe void DestroyUIntVector(StdLib.UIntVector* self)
	{
		uint elements = (uint)(*(int*)((byte*)self + 4));
		if (elements != 0u)
		{
			FireFreeAlignedNoTracking((void*)elements);
		}
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 12) = 0;
	}

	/// <summary>
	/// The element block pointer sits at offset 0 and the count at offset 4. Each 48-byte entry is
	/// released in order, and then the block is freed. With count 3 and block B, the releases hit
	/// B, B+48 and B+96. The free runs even when the count is zero.
	/// </summary>
	internal static unsafe void DestroyShaderViewArray(ShaderViewArray* self)
	{
		uint count = (uint)(*(int*)((byte*)self + 4));
		int elements = *(int*)self;
		if (0u < count)
		{
			int current = elements;
			uint remaining = count;
			do
			{
				ReleaseShaderPackage((FireGrafix.FGXShaderPackageInstanceView*)current);
				current = current + 48;
				remaining = remaining - 1u;
			}
			while (remaining > 0u);
		}
		FireFreeAlignedNoTracking((void*)elements);
	}

	/// <summary>
	/// Uses the same three-pointer layout as InitUIntVector.
	/// </summary>
	internal static unsafe StdLib.ModelNodeVector* InitModelNodeVector(StdLib.ModelNodeVector* self)
	{
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 12) = 0;
		return self;
	}

	/// <summary>
	/// Takes the same steps as DestroyUIntVector, for model nodes.
	/// </summary>
	internal static unsafe void DestroyModelNodeVector(StdLib.ModelNodeVector* self)
	{
		uint elements = (uint)(*(int*)((byte*)self + 4));
		if (elements != 0u)
		{
			FireFreeAlignedNoTracking((void*)elements);
		}
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 12) = 0;
	}

	/// <summary>
	/// Frees the word at offset 8 with no null test and no reset afterwards.
	/// </summary>
	internal static unsafe void DestroyModelTreeNodeList(ModelTreeNodeList* self)
	{
		FireFreeAlignedNoTracking((void*)(*(int*)((byte*)self + 8)));
	}

	/// <summary>
	/// Uses the same three-pointer layout as InitUIntVector.
	/// </summary>
	internal static unsafe StdLib.Vector4Vector* InitVector4Vector(StdLib.Vector4Vector* self)
	{
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 12) = 0;
		return self;
	}

	/// <summary>
	/// Takes the same steps as DestroyUIntVector, for vector4 storage.
	/// </summary>
	internal static unsafe void DestroyVector4Vector(StdLib.Vector4Vector* self)
	{
		uint elements = (uint)(*(int*)((byte*)self + 4));
		if (elements != 0u)
		{
			FireFreeAlignedNoTracking((void*)elements);
		}
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 12) = 0;
	}

	internal static unsafe void DestroyUIntVectorValue(StdLib.UIntVectorValue* self)
	{
	}

	internal static unsafe void DestroyModelNodeVectorValue(StdLib.ModelNodeVectorValue* self)
	{
	}

	internal static unsafe void DestroyVector4VectorValue(StdLib.Vector4VectorValue* self)
	{
	}

	/// <summary>
	/// These allocator assignments copy nothing and return self, and the matching allocator
	/// destructors are empty.
	/// </summary>
	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyA* AssignAllocatorProxyA(StdLib.AllocatorProxyA* self, StdLib.AllocatorProxyA* other)
	{
		return self;
	}

	internal static unsafe void DestroyAllocatorB(AllocatorB* self)
	{
	}

	[SpecialName]
	internal static unsafe AllocatorA* AssignAllocatorA(AllocatorA* self, AllocatorA* rhs)
	{
		return self;
	}

	internal static unsafe void DestroyAllocatorA(AllocatorA* self)
	{
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyB* AssignAllocatorProxyB(StdLib.AllocatorProxyB* self, StdLib.AllocatorProxyB* other)
	{
		return self;
	}

	internal static unsafe void DestroyAllocatorC(AllocatorC* self)
	{
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyC* AssignAllocatorProxyC(StdLib.AllocatorProxyC* self, StdLib.AllocatorProxyC* other)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyD* AssignAllocatorProxyD(StdLib.AllocatorProxyD* self, StdLib.AllocatorProxyD* other)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyE* AssignAllocatorProxyE(StdLib.AllocatorProxyE* self, StdLib.AllocatorProxyE* other)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyF* AssignAllocatorProxyF(StdLib.AllocatorProxyF* self, StdLib.AllocatorProxyF* other)
	{
		return self;
	}

	internal static unsafe void DestroyAllocatorD(AllocatorD* self)
	{
	}

	internal static unsafe void DestroyListIteratorBase(ListIteratorSet.IteratorBase* self)
	{
	}

	internal static unsafe void DestroyShaderViewInlineArray(ShaderViewInlineArray* self)
	{
	}

	/// <summary>
	/// Zeroes three words starting at offset 0, unlike the vector inits, which start at offset 4.
	/// </summary>
	internal static unsafe ShaderViewInlineArray* InitShaderViewInlineArray(ShaderViewInlineArray* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Takes the same steps as DestroyUIntVector: a conditional free, then three null writes.
	/// </summary>
	internal static unsafe void TidyUIntVector(StdLib.UIntVector* self)
	{
		uint elements = (uint)(*(int*)((byte*)self + 4));
		if (elements != 0u)
		{
			FireFreeAlignedNoTracking((void*)elements);
		}
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 12) = 0;
	}

	internal static unsafe StdLib.UIntVectorValue* InitUIntVectorValue(StdLib.UIntVectorValue* self, UIntAllocator* _Al)
	{
		return self;
	}

	internal static unsafe void DestroyUIntAllocatorWrapper(StdLib.UIntAllocatorWrapper* self)
	{
	}

	internal static unsafe UIntAllocator* InitUIntAllocator(UIntAllocator* self)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe UIntAllocator* AssignUIntAllocator(UIntAllocator* self, UIntAllocator* rhs)
	{
		return self;
	}

	internal static unsafe void DestroyUIntAllocator(UIntAllocator* self)
	{
	}

	/// <summary>
	/// Runs the loop of DestroyShaderViewArray over a caller-supplied block and count, then frees
	/// the block even when uiNumElements is 0. The self argument is not read.
	/// </summary>
	internal static unsafe void DeleteShaderViews(ShaderViewArray* self, FireGrafix.FGX_SPIV_GENERIC* pVal, uint uiNumElements)
	{
		if (0u < uiNumElements)
		{
			FireGrafix.FGX_SPIV_GENERIC* current = pVal;
			uint remaining = uiNumElements;
			do
			{
				ReleaseShaderPackage((FireGrafix.FGXShaderPackageInstanceView*)current);
				current = (FireGrafix.FGX_SPIV_GENERIC*)((byte*)current + 48);
				remaining -= 1u;
			}
			while (remaining > 0u);
		}
		FireFreeAlignedNoTracking(pVal);
	}

	/// <summary>
	/// Takes the same steps as DestroyModelNodeVector.
	/// </summary>
	internal static unsafe void TidyModelNodeVector(StdLib.ModelNodeVector* self)
	{
		uint elements = (uint)(*(int*)((byte*)self + 4));
		if (elements != 0u)
		{
			FireFreeAlignedNoTracking((void*)elements);
		}
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 12) = 0;
	}

	internal static unsafe StdLib.ModelNodeVectorValue* InitModelNodeVectorValue(StdLib.ModelNodeVectorValue* self, ModelNodeAllocator* _Al)
	{
		return self;
	}

	internal static unsafe void DestroyModelNodeAllocatorWrapper(StdLib.ModelNodeAllocatorWrapper* self)
	{
	}

	internal static unsafe ModelNodeAllocator* InitModelNodeAllocator(ModelNodeAllocator* self)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe ModelNodeAllocator* AssignModelNodeAllocator(ModelNodeAllocator* self, ModelNodeAllocator* rhs)
	{
		return self;
	}

	internal static unsafe void DestroyModelNodeAllocator(ModelNodeAllocator* self)
	{
	}

	/// <summary>
	/// The first word starts at 268435455, the "no node" index InitListHeader stores too. The
	/// buffer at offset 8 starts with null data and zero extents.
	/// </summary>
	internal static unsafe ModelTreeNodePool* InitModelTreeNodePool(ModelTreeNodePool* self)
	{
		*(int*)self = 268435455;
		*(int*)((byte*)self + 4) = 0;
		// The buffer's first word is its storage pointer, the one that DestroyModelTreeNodePool
		// frees through offset 8 of the pool.
		ModelTreeNodeBuffer* buffer = (ModelTreeNodeBuffer*)((byte*)self + 8);
		*(int*)((byte*)buffer + 4) = 0;
		*(int*)((byte*)buffer + 8) = 0;
		*(int*)buffer = 0;
		return self;
	}

	/// <summary>
	/// Does the same as DestroyModelTreeNodeBuffer applied to the embedded buffer at offset 8.
	/// </summary>
	internal static unsafe void DestroyModelTreeNodePool(ModelTreeNodePool* self)
	{
		FireFreeAlignedNoTracking((void*)(*(int*)((byte*)self + 8)));
	}

	/// <summary>
	/// Takes the same steps as DestroyVector4Vector.
	/// </summary>
	internal static unsafe void TidyVector4Vector(StdLib.Vector4Vector* self)
	{
		uint elements = (uint)(*(int*)((byte*)self + 4));
		if (elements != 0u)
		{
			FireFreeAlignedNoTracking((void*)elements);
		}
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		*(int*)((byte*)self + 12) = 0;
	}

	internal static unsafe StdLib.Vector4VectorValue* InitVector4VectorValue(StdLib.Vector4VectorValue* self, Vector4Allocator* _Al)
	{
		return self;
	}

	internal static unsafe void DestroyVector4AllocatorWrapper(StdLib.Vector4AllocatorWrapper* self)
	{
	}

	internal static unsafe Vector4Allocator* InitVector4Allocator(Vector4Allocator* self)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe Vector4Allocator* AssignVector4Allocator(Vector4Allocator* self, Vector4Allocator* rhs)
	{
		return self;
	}

	internal static unsafe void DestroyVector4Allocator(Vector4Allocator* self)
	{
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyG* AssignAllocatorProxyG(StdLib.AllocatorProxyG* self, StdLib.AllocatorProxyG* other)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyH* AssignAllocatorProxyH(StdLib.AllocatorProxyH* self, StdLib.AllocatorProxyH* other)
	{
		return self;
	}

	/// <summary>
	/// Releases each 48-byte entry as DeleteShaderViews does, but leaves the block itself
	/// allocated.
	/// </summary>
	internal static unsafe void DestroyInlineShaderViews(ShaderViewInlineArray* self, FireGrafix.FGX_SPIV_GENERIC* pVal, uint uiNumElements)
	{
		if (0u < uiNumElements)
		{
			FireGrafix.FGX_SPIV_GENERIC* current = pVal;
			uint remaining = uiNumElements;
			do
			{
				ReleaseShaderPackage((FireGrafix.FGXShaderPackageInstanceView*)current);
				current = (FireGrafix.FGX_SPIV_GENERIC*)((byte*)current + 48);
				remaining -= 1u;
			}
			while (remaining > 0u);
		}
	}

	/// <summary>
	/// A fixed bound that ignores self; GetUIntAllocatorMaxSize returns the same value, so the
	/// vector limit and the allocator limit match.
	/// </summary>
	internal static unsafe uint GetUIntVectorMaxSize(StdLib.UIntVector* self)
	{
		return 1073741823u;
	}

	internal static unsafe void DestroyUIntRange(StdLib.UIntVector* self, uint* _First, uint* _Last)
	{
	}

	internal static unsafe StdLib.UIntAllocatorWrapper* InitUIntAllocatorWrapper(StdLib.UIntAllocatorWrapper* self, UIntAllocator* allocator)
	{
		return self;
	}

	/// <summary>
	/// nCount is ignored; the whole block goes back through FireFreeAlignedNoTracking.
	/// </summary>
	internal static unsafe void DeallocateUInts(UIntAllocator* self, uint* pMemory, uint nCount)
	{
		FireFreeAlignedNoTracking(pMemory);
	}

	/// <summary>
	/// A fixed bound that ignores self, equal to GetModelNodeAllocatorMaxSize.
	/// </summary>
	internal static unsafe uint GetModelNodeVectorMaxSize(StdLib.ModelNodeVector* self)
	{
		return 67108863u;
	}

	internal static unsafe void DestroyModelNodeRange(StdLib.ModelNodeVector* self, FireGrafix.FGXModelNode* _First, FireGrafix.FGXModelNode* _Last)
	{
	}

	internal static unsafe StdLib.ModelNodeAllocatorWrapper* InitModelNodeAllocatorWrapper(StdLib.ModelNodeAllocatorWrapper* self, ModelNodeAllocator* allocator)
	{
		return self;
	}

	internal static unsafe void DeallocateModelNodes(ModelNodeAllocator* self, FireGrafix.FGXModelNode* pMemory, uint nCount)
	{
		FireFreeAlignedNoTracking(pMemory);
	}

	/// <summary>
	/// Frees the storage pointer at offset 0 with no null reset afterwards.
	/// </summary>
	internal static unsafe void DestroyModelTreeNodeBuffer(ModelTreeNodeBuffer* self)
	{
		FireFreeAlignedNoTracking((void*)(*(int*)self));
	}

	/// <summary>
	/// A fixed bound that ignores self, equal to GetVector4AllocatorMaxSize.
	/// </summary>
	internal static unsafe uint GetVector4VectorMaxSize(StdLib.Vector4Vector* self)
	{
		return 268435455u;
	}

	internal static unsafe void DestroyVector4Range(StdLib.Vector4Vector* self, FGXVector4* _First, FGXVector4* _Last)
	{
	}

	internal static unsafe StdLib.Vector4AllocatorWrapper* InitVector4AllocatorWrapper(StdLib.Vector4AllocatorWrapper* self, Vector4Allocator* allocator)
	{
		return self;
	}

	internal static unsafe void DeallocateVector4s(Vector4Allocator* self, FGXVector4* pMemory, uint nCount)
	{
		FireFreeAlignedNoTracking(pMemory);
	}

	internal static unsafe void DestroyMapIteratorSetIterator(MapIteratorSet.iterator* self)
	{
	}

	/// <summary>
	/// Releases the shader package, then frees the object itself only when bit 0 of flags is set;
	/// with flags 0 the object is destroyed in place. The pointer is returned in both cases.
	/// </summary>
	internal static unsafe void* DeletingDestroyGenericShaderView(FireGrafix.FGX_SPIV_GENERIC* self, uint flags)
	{
		ReleaseShaderPackage((FireGrafix.FGXShaderPackageInstanceView*)self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyI* AssignAllocatorProxyI(StdLib.AllocatorProxyI* self, StdLib.AllocatorProxyI* other)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyJ* AssignAllocatorProxyJ(StdLib.AllocatorProxyJ* self, StdLib.AllocatorProxyJ* other)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyK* AssignAllocatorProxyK(StdLib.AllocatorProxyK* self, StdLib.AllocatorProxyK* other)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyL* AssignAllocatorProxyL(StdLib.AllocatorProxyL* self, StdLib.AllocatorProxyL* other)
	{
		return self;
	}

	internal static unsafe void DestroyModelTreeNodeInlineBuffer(ModelTreeNodeInlineBuffer* self)
	{
	}

	internal static unsafe ModelTreeNodeInlineBuffer* InitModelTreeNodeInlineBuffer(ModelTreeNodeInlineBuffer* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	internal static unsafe uint GetUIntAllocatorMaxSize(UIntAllocator* self)
	{
		return 1073741823u;
	}

	internal static unsafe uint GetModelNodeAllocatorMaxSize(ModelNodeAllocator* self)
	{
		return 67108863u;
	}

	/// <summary>
	/// Frees the node block; uiNumElements and self are not read, and no node gets a per-item step.
	/// </summary>
	internal static unsafe void DeleteModelTreeNodes(ModelTreeNodeBuffer* self, FireGrafix.FGXModelTreeNode* pVal, uint uiNumElements)
	{
		FireFreeAlignedNoTracking(pVal);
	}

	internal static unsafe uint GetVector4AllocatorMaxSize(Vector4Allocator* self)
	{
		return 268435455u;
	}

	internal static unsafe void DestroyMapIteratorBase(MapIteratorSet.IteratorBase* self)
	{
	}

	internal static unsafe void DestroyInlineModelTreeNodes(ModelTreeNodeInlineBuffer* self, FireGrafix.FGXModelTreeNode* pVal, uint uiNumElements)
	{
	}

	internal static unsafe void FreeAlignedMemory(void* pBlock)
	{
		FireFreeAlignedNoTracking(pBlock);
	}

	internal static unsafe void DestroyUIntElements(uint* _First, uint* _Last, UIntAllocator* _Al)
	{
	}

	internal static unsafe void DestroyModelNodeElements(FireGrafix.FGXModelNode* _First, FireGrafix.FGXModelNode* _Last, ModelNodeAllocator* _Al)
	{
	}

	internal static unsafe void DestroyVector4Elements(FGXVector4* _First, FGXVector4* _Last, Vector4Allocator* _Al)
	{
	}

	[SpecialName]
	internal static unsafe AllocatorB* AssignAllocatorB(AllocatorB* self, AllocatorB* rhs)
	{
		return self;
	}

	internal static unsafe void DestroyAllocatorE(AllocatorE* self)
	{
	}

	[SpecialName]
	internal static unsafe AllocatorC* AssignAllocatorC(AllocatorC* self, AllocatorC* rhs)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe AllocatorD* AssignAllocatorD(AllocatorD* self, AllocatorD* rhs)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyM* AssignAllocatorProxyM(StdLib.AllocatorProxyM* self, StdLib.AllocatorProxyM* other)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe StdLib.AllocatorProxyN* AssignAllocatorProxyN(StdLib.AllocatorProxyN* self, StdLib.AllocatorProxyN* other)
	{
		return self;
	}

	/// <summary>
	/// Picks the scalar tag for uint pointers by type alone; the arguments are not read. The model
	/// node and vector4 versions below return the non-scalar tag instead.
	/// </summary>
	internal static unsafe StdLib._Scalar_ptr_iterator_tag GetUIntPointerCategory(uint** first, uint** last)
	{
		return default(StdLib._Scalar_ptr_iterator_tag);
	}

	/// <summary>
	/// Takes the tag and does nothing, so destroying a uint range costs nothing here.
	/// </summary>
	internal static unsafe void DestroyUIntElements(uint* _First, uint* _Last, UIntAllocator* _Al, StdLib._Scalar_ptr_iterator_tag tag)
	{
	}

	internal static unsafe StdLib._Nonscalar_ptr_iterator_tag GetModelNodePointerCategory(FireGrafix.FGXModelNode** first, FireGrafix.FGXModelNode** last)
	{
		return default(StdLib._Nonscalar_ptr_iterator_tag);
	}

	internal static unsafe void DestroyModelNodeElements(FireGrafix.FGXModelNode* _First, FireGrafix.FGXModelNode* _Last, ModelNodeAllocator* _Al, StdLib._Nonscalar_ptr_iterator_tag tag)
	{
	}

	internal static unsafe StdLib._Nonscalar_ptr_iterator_tag GetVector4PointerCategory(FGXVector4** first, FGXVector4** last)
	{
		return default(StdLib._Nonscalar_ptr_iterator_tag);
	}

	internal static unsafe void DestroyVector4Elements(FGXVector4* _First, FGXVector4* _Last, Vector4Allocator* _Al, StdLib._Nonscalar_ptr_iterator_tag tag)
	{
	}

	internal static unsafe void DestroyModelNode(ModelNodeAllocator* self, FireGrafix.FGXModelNode* pObject)
	{
	}

	internal static unsafe void DestroyVector4(Vector4Allocator* self, FGXVector4* pObject)
	{
	}

	[SpecialName]
	internal static unsafe AllocatorE* AssignAllocatorE(AllocatorE* self, AllocatorE* rhs)
	{
		return self;
	}

	/// <summary>
	/// Follows the same flag rule as DeletingDestroyGenericShaderView, with ShutdownViewRenderer as
	/// the teardown step.
	/// </summary>
	internal static unsafe void* DeletingDestroyViewRenderer(CvStrategicViewRenderer* self, uint flags)
	{
		ShutdownViewRenderer(self);
		if ((flags & 1u) != 0u)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Forwards to AttachDelegate with the header reinterpreted as PlotIterators, which needs the
	/// header to share that layout.
	/// </summary>
	internal static unsafe void AttachNodeDelegate(NodeHeader* self, fastdelegate.PlotDelegate* kDelegate)
	{
		AttachDelegate((PlotIterators*)self, kDelegate);
	}

	/// <summary>
	/// Clears the single global instance. The field is reset to null so a second call does nothing.
	/// </summary>
	internal static unsafe void DestroyRenderWindowManagerInstance()
	{
		if (renderWindowManagerInstance != null)
		{
			DestructRenderWindowManager(renderWindowManagerInstance);
			delete(renderWindowManagerInstance);
			renderWindowManagerInstance = null;
		}
	}

	internal static unsafe void DestroyBufferRange(StdLib.BufferRangeB* self)
	{
		TidyBufferRange(self);
	}

	/// <summary>
	/// The iterator gets the node word at offset 4 of the container, the same node whose link
	/// fields GetLeftmostNode, GetRootNode and GetRightmostNode address.
	/// </summary>
	internal static unsafe StdLib.BufferRangeB.iterator* BeginFeatureMapIterator(StdLib.BufferRangeB* self, StdLib.BufferRangeB.iterator* result)
	{
		*(int*)result = *(int*)((byte*)self + 4);
		return result;
	}

	/// <summary>
	/// Iterators compare by their node pointer only.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConstIteratorsEqual(StdLib.BufferRangeB.const_iterator* self, StdLib.BufferRangeB.const_iterator* _Right)
	{
		return *(int*)self == *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ConstIteratorsDiffer(StdLib.BufferRangeB.const_iterator* self, StdLib.BufferRangeB.const_iterator* _Right)
	{
		return *(int*)self != *(int*)_Right;
	}

	internal static unsafe char* GetWideStringChars(StdLib.WideStringHolder* self)
	{
		return (char*)(*(int*)self);
	}

	internal static unsafe void DestroyTreeTraits(StdLib.TreeTraits* self)
	{
	}

	internal static unsafe void DestroyTreeNodeSet(StdLib.TreeNodeSet* self)
	{
	}

	internal static unsafe void DestroyTreeValue(StdLib.TreeValue* self)
	{
	}

	internal static unsafe void DestroyTreeValueBase(StdLib.TreeValueBase* self)
	{
	}

	/// <summary>
	/// A list iterator is two words: the owning container, then a current index, here taken from
	/// offset 24 of the container.
	/// </summary>
	internal static unsafe PlotIterators.iterator* BeginListIterator(PlotIterators* self, PlotIterators.iterator* result)
	{
		*(int*)result = (int)self;
		*(int*)((byte*)result + 4) = *(int*)((byte*)self + 24);
		return result;
	}

	/// <summary>
	/// Pairs the container with 268435455, the same no-node index that InitModelTreeNodePool
	/// writes.
	/// </summary>
	internal static unsafe PlotIterators.iterator* EndListIterator(PlotIterators* self, PlotIterators.iterator* result)
	{
		*(int*)result = (int)self;
		*(int*)((byte*)result + 4) = 268435455;
		return result;
	}

	/// <summary>
	/// Two delegates are equal only when both of their words match, the first and the one at offset
	/// 4.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DelegatesEqual(fastdelegate.PlotDelegate* self, fastdelegate.PlotDelegate* other)
	{
		return *(int*)self == *(int*)other && *(int*)((byte*)self + 4) == *(int*)((byte*)other + 4);
	}

	internal static void DoNothing()
	{
	}

	[SpecialName]
	internal static unsafe StdLib.NativeFloatMover* AssignNativeFloatMover(StdLib.NativeFloatMover* self, StdLib.NativeFloatMover* other)
	{
		return self;
	}

	internal static unsafe void DestroyTreeComparator(StdLib.TreeComparator* self)
	{
	}

	internal static unsafe StdLib.NativeObjectMover* InitNativeObjectMover(StdLib.NativeObjectMover* self)
	{
		return self;
	}

	/// <summary>
	/// A tree node keeps its left, parent and right links at offsets 0, 4 and 8, a color byte at 16
	/// and a nil flag at 17. These accessors return addresses inside the node, so callers can read
	/// or write in place.
	/// </summary>
	internal static unsafe sbyte* GetNodeColor(StdLib.TreeValue._Node* _Pnode)
	{
		return (sbyte*)_Pnode + 16;
	}

	internal static unsafe sbyte* GetNodeIsNil(StdLib.TreeValue._Node* _Pnode)
	{
		return (sbyte*)_Pnode + 17;
	}

	internal static unsafe StdLib.TreeValue._Node** GetNodeLeft(StdLib.TreeValue._Node* _Pnode)
	{
		return (StdLib.TreeValue._Node**)_Pnode;
	}

	internal static unsafe StdLib.TreeValue._Node** GetNodeParent(StdLib.TreeValue._Node* _Pnode)
	{
		return (StdLib.TreeValue._Node**)((byte*)_Pnode + 4);
	}

	internal static unsafe StdLib.TreeValue._Node** GetNodeRight(StdLib.TreeValue._Node* _Pnode)
	{
		return (StdLib.TreeValue._Node**)((byte*)_Pnode + 8);
	}

	/// <summary>
	/// Deletes a subtree without using parent links: for each node it recurses into the right
	/// child, steps to the left child and deletes the node it has just left. For a root R with left
	/// L and right S, it erases S's subtree, deletes R, then repeats from L until it reaches a nil
	/// node. A nil root returns at once.
	/// </summary>
	internal static unsafe void EraseTreeNodes(StdLib.BufferRangeB* self, StdLib.TreeValue._Node* _Rootnode)
	{
		StdLib.TreeValue._Node* node = _Rootnode;
		if (*((sbyte*)_Rootnode + 17) == 0)
		{
			do
			{
				EraseTreeNodes(self, (StdLib.TreeValue._Node*)(*(int*)((byte*)node + 8)));
				node = (StdLib.TreeValue._Node*)(*(int*)node);
				delete(_Rootnode);
				_Rootnode = node;
			}
			while (*((sbyte*)node + 17) == 0);
		}
	}

	/// <summary>
	/// Offset 4 of the container holds the head node; its left, parent and right slots, at offsets
	/// 0, 4 and 8, are returned as addresses by these three helpers.
	/// </summary>
	internal static unsafe StdLib.TreeValue._Node** GetLeftmostNode(StdLib.BufferRangeB* self)
	{
		return (StdLib.TreeValue._Node**)(*(int*)((byte*)self + 4));
	}

	internal static unsafe StdLib.TreeValue._Node** GetRightmostNode(StdLib.BufferRangeB* self)
	{
		return (StdLib.TreeValue._Node**)(*(int*)((byte*)self + 4) + 8);
	}

	internal static unsafe StdLib.TreeValue._Node** GetRootNode(StdLib.BufferRangeB* self)
	{
		return (StdLib.TreeValue._Node**)(*(int*)((byte*)self + 4) + 4);
	}

	/// <summary>
	/// count is ignored, so each node is deleted on its own.
	/// </summary>
	internal static unsafe void DeallocateTreeNode(StdLib.TreeNodeAllocator* self, StdLib.TreeValue._Node* _Ptr, uint count)
	{
		delete(_Ptr);
	}

	internal static unsafe void DestroyTreeNode(StdLib.TreeNodeAllocator* self, StdLib.TreeValue._Node* _Ptr)
	{
	}

	/// <summary>
	/// Stores the node pointer as the iterator's only word.
	/// </summary>
	internal static unsafe StdLib.BufferRangeB.const_iterator* ConstructConstIterator(StdLib.BufferRangeB.const_iterator* self, StdLib.TreeValue._Node* _Pnode)
	{
		*(int*)self = (int)_Pnode;
		return self;
	}

	/// <summary>
	/// Leaves setting the node word to InitIteratorBase instead of writing it here.
	/// </summary>
	internal static unsafe StdLib.BufferRangeB.const_iterator* ConstructEmptyConstIterator(StdLib.BufferRangeB.const_iterator* self)
	{
		InitIteratorBase(self);
		return self;
	}

	internal static unsafe StdLib.TreeValue._Node* GetConstIteratorNode(StdLib.BufferRangeB.const_iterator* self)
	{
		return (StdLib.TreeValue._Node*)(*(int*)self);
	}

	internal static unsafe StdLib.BufferRangeB.iterator* ConstructIterator(StdLib.BufferRangeB.iterator* self, StdLib.TreeValue._Node* _Pnode)
	{
		*(int*)self = (int)_Pnode;
		return self;
	}

	internal static unsafe void DestroyListIterator(PlotIterators.iterator* self)
	{
	}

	/// <summary>
	/// Compares only the word at offset 4, so two nodes with the same value there count as equal
	/// whatever else differs.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool FastListNodesDiffer(TeamIterators.FastListNode* self, TeamIterators.FastListNode* rhs)
	{
		return *(int*)((byte*)self + 4) != *(int*)((byte*)rhs + 4);
	}

	/// <summary>
	/// Allocates 16 bytes and runs the constructor in place. The constructed flag stays false only
	/// if ConstructRenderWindowManager throws, and then the finally block frees the raw memory
	/// before the exception carries on. A failed allocation returns null without constructing
	/// anything.
	/// </summary>
	internal static unsafe RenderWindowManager* CreateRenderWindowManager()
	{
		RenderWindowManager* memory = (RenderWindowManager*)AllocateMemory(16u);
		bool constructed = false;
		RenderWindowManager* result;
		try
		{
			if (memory != null)
			{
				result = ConstructRenderWindowManager(memory);
				constructed = true;
			}
			else
			{
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				delete(memory);
			}
		}
		return result;
	}

	/// <summary>
	/// Runs the destructor and then deletes, which undoes CreateRenderWindowManager; a null pointer
	/// is ignored.
	/// </summary>
	internal static unsafe void DeleteRenderWindowManager(RenderWindowManager* pkInstance)
	{
		if (pkInstance != null)
		{
			DestructRenderWindowManager(pkInstance);
			delete(pkInstance);
		}
	}
}
