using System;
using System.Runtime.InteropServices;
using System.Text;

internal partial class Module1
{
	/// <summary>
	/// The bytes allocated for a map; the struct's fields end before it.
	/// </summary>
	internal const uint MapBlockSize = 1097972u;

	/// <summary>
	/// Clears the raw block of a new map and gives it its blocks of cities, units and unit
	/// names, each zeroed.
	/// </summary>
	internal static unsafe RenderableMap* ConstructRenderableMap(RenderableMap* map)
	{
		ClearBlock(map, MapBlockSize);
		map->m_akCities = (CvWorldBuilderMap.City*)AllocateClearedBlock((uint)(CvWorldBuilderMap.MaxCities * sizeof(CvWorldBuilderMap.City)));
		map->m_akUnits = (CvWorldBuilderMap.Unit*)AllocateClearedBlock((uint)(CvWorldBuilderMap.MaxUnits * sizeof(CvWorldBuilderMap.Unit)));
		map->m_akUnitNames = (CvWorldBuilderMap.UnitName*)AllocateClearedBlock((uint)(CvWorldBuilderMap.MaxUnits * sizeof(CvWorldBuilderMap.UnitName)));
		return map;
	}

	internal static unsafe void* AllocateClearedBlock(uint uiSize)
	{
		void* pBlock = (void*)Marshal.AllocHGlobal((int)uiSize);
		ClearBlock(pBlock, uiSize);
		return pBlock;
	}

	internal static unsafe void ClearBlock(void* pBlock, uint uiSize)
	{
		for (uint ui = 0; ui < uiSize; ++ui)
		{
			((byte*)pBlock)[ui] = 0;
		}
	}

	internal static unsafe void* AllocateRawBuffer(uint uiSize)
	{
		return (void*)Marshal.AllocHGlobal((int)uiSize);
	}

	/// <summary>
	/// Copies a C string into a native buffer of uiSize bytes, cut to fit and always terminated.
	/// </summary>
	internal static unsafe void CopyCString(sbyte* szDest, uint uiSize, sbyte* szSource)
	{
		uint ui = 0;
		for (; ui + 1 < uiSize && szSource[ui] != 0; ++ui)
		{
			szDest[ui] = szSource[ui];
		}
		szDest[ui] = 0;
	}

	/// <summary>
	/// The map's world type.
	/// </summary>
	internal static unsafe void SetMapWorldType(CvWorldBuilderMap* map, sbyte* szWorldType)
	{
		CopyCString(map->m_szWorldTypeType, 64, szWorldType);
	}

	internal static unsafe int WideCharToMultiByte(uint uiCodePage, uint uiFlags, char* szWide, int iWideCount, sbyte* szMultiByte, int iMultiByteCount, sbyte* szDefault, int* pbUsedDefault)
	{
		// A count of -1 takes the string up to and including its terminator.
		int iCount = iWideCount == -1 ? new string(szWide).Length + 1 : iWideCount;
		if (szMultiByte == null)
		{
			return Encoding.UTF8.GetByteCount(szWide, iCount);
		}
		return Encoding.UTF8.GetBytes(szWide, iCount, (byte*)szMultiByte, iMultiByteCount);
	}

	internal static unsafe uint GetContinentCount(ContinentData* pData)
	{
		return pData->m_uiNumTypes;
	}

	internal static unsafe ContinentData.ContinentType* GetContinentType(ContinentData* pData, uint uiID)
	{
		return pData->m_akTypes + uiID;
	}

	internal static unsafe uint GetNaturalWonderCount(NaturalWonderData* pData)
	{
		return GetNaturalWonderCount((StdLib.NaturalWonderList*)((byte*)pData + 32));
	}

	internal static unsafe NaturalWonderData.NaturalWonderType* GetNaturalWonderType(NaturalWonderData* pData, uint uiID)
	{
		return GetNaturalWonderAt((StdLib.NaturalWonderList*)((byte*)pData + 32), uiID);
	}

	/// <summary>
	/// The mod data's constructor: everything zeroed (empty vectors, events not held), each
	/// change event an empty list.
	/// </summary>
	internal static unsafe ModData* ConstructModData(ModData* pData)
	{
		ClearBlock(pData, (uint)sizeof(ModData));
		InitFastList((TeamIterators*)((byte*)&pData->m_kTerrainData + 8));
		InitFastList((TeamIterators*)&pData->m_kFeatureData);
		InitFastList((TeamIterators*)&pData->m_kNaturalWonderData);
		InitFastList((TeamIterators*)&pData->m_kResourceData);
		InitFastList((TeamIterators*)&pData->m_kImprovementData);
		InitFastList((TeamIterators*)&pData->m_kUnitData);
		return pData;
	}

	/// <summary>
	/// Grows the block by one record and copies kType to its end.
	/// </summary>
	internal static unsafe void AddContinentType(ContinentData* pData, ContinentData.ContinentType* kType)
	{
		uint uiCount = pData->m_uiNumTypes;
		ContinentData.ContinentType* akTypes = (ContinentData.ContinentType*)Marshal.AllocHGlobal((int)(uiCount + 1) * sizeof(ContinentData.ContinentType));
		Buffer.MemoryCopy(pData->m_akTypes, akTypes, uiCount * sizeof(ContinentData.ContinentType), uiCount * sizeof(ContinentData.ContinentType));
		akTypes[uiCount] = *kType;
		delete(pData->m_akTypes);
		pData->m_akTypes = akTypes;
		pData->m_uiNumTypes = uiCount + 1;
	}

	/// <summary>
	/// As SetFeatureType: grows the vector at +32 to uiID + 1 records when needed, copies kType to
	/// slot uiID and raises the change event unless the byte at +64 holds it back.
	/// </summary>
	internal static unsafe void AddResourceRecord(ResourceData* pData, uint uiID, ResourceData.ResourceType* kType)
	{
		if (uiID >= GetResourceCount(pData))
		{
			ResizeResources((StdLib.ResourceList*)((byte*)pData + 32), uiID + 1u);
		}
		AssignResource(GetResourceTypeById(pData, uiID), kType);
		if (*((byte*)pData + 64) == 0)
		{
			RaiseChangedEvent((MemberEvent0*)pData);
		}
	}

	internal static unsafe void AddImprovementRecord(ImprovementData* pData, uint uiID, ImprovementData.ImprovementType* kType)
	{
		if (uiID >= GetImprovementTableCount(pData))
		{
			ResizeImprovements((StdLib.ImprovementVector*)((byte*)pData + 32), uiID + 1u);
		}
		AssignImprovement(GetImprovementTypeById(pData, uiID), kType);
		if (*((byte*)pData + 64) == 0)
		{
			RaiseChangedEvent((MemberEvent0*)pData);
		}
	}


	internal static unsafe void ResizeResources(StdLib.ResourceList* list, uint _Newsize)
	{
		if (_Newsize > GetResourceMaxSize(list))
		{
			ThrowResourceLengthError();
		}
		ResizeRecordVector((byte**)list, (uint)sizeof(ResourceData.ResourceType), _Newsize);
	}

	internal static unsafe void ResizeImprovements(StdLib.ImprovementVector* pVector, uint _Newsize)
	{
		if (_Newsize > GetImprovementMaxSize(pVector))
		{
			ThrowImprovementLengthError();
		}
		ResizeRecordVector((byte**)pVector, (uint)sizeof(ImprovementData.ImprovementType), _Newsize);
	}

	internal static unsafe uint GetModTypeSize(ModType* kType)
	{
		return kType->m_uiNumFields;
	}

	internal static unsafe sbyte* GetModTypeDescription(ModType* kType, uint uiField)
	{
		return kType->m_akFields[uiField].m_szDescription;
	}

	internal static unsafe ModType.FieldType GetModFieldType(ModType* kType, uint uiField)
	{
		return kType->m_akFields[uiField].m_eType;
	}

	internal static unsafe bool HasModTypeFlag(ModType* kType, uint uiField)
	{
		return kType->m_akFields[uiField].m_iFlag != 0;
	}

	internal static unsafe int GetModTypeFlag(ModType* kType, uint uiField)
	{
		return kType->m_akFields[uiField].m_iFlag;
	}

	internal static unsafe float GetModTypeFloat(ModType* kType, uint uiField)
	{
		return kType->m_akFields[uiField].m_fDefault;
	}

	internal static unsafe sbyte* GetModTypeName(ModType* kType, uint uiField)
	{
		return kType->m_akFields[uiField].m_szName;
	}

	internal static unsafe ModEnum* GetModEnum(ModType* kType, uint uiField)
	{
		return kType->m_akFields[uiField].m_pkEnum;
	}

	internal static unsafe uint GetModEnumCount(ModEnum* pkEnum)
	{
		return pkEnum->m_uiCount;
	}

	internal static unsafe sbyte* GetModEnumName(ModEnum* pkEnum, uint uiValue)
	{
		return pkEnum->m_aszNames[uiValue];
	}
}
