/*
 * Reads and writes native world-builder map records, strings, handles and small math structures
 * through raw pointers at fixed byte offsets. Map getters and setters share one layout: width at
 * 12260, height at 12264, counts from 12348 and a visibility bit array at 584704, so GetPlotCount,
 * SetPlotVisible and IsPlotVisible all depend on the stored dimensions. Plot, unit and city
 * helpers each touch one byte or int of their record. String helpers treat an FStringA as a
 * pointer to text that sits 12 bytes past a header. Other helpers wrap Mod GCHandles, critical
 * sections, counter-based timers, fixed-size bit sets and vector arithmetic.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using WorldBuilderEngine;

internal partial class Module1
{
	internal static unsafe Mod GetModFromHandle(GCHandleModPtr* modHandle)
	{
		// The handle slot holds a GCHandle value, and Target returns the managed Mod it keeps
		// alive.
		return (Mod)GCHandle.FromIntPtr(new IntPtr(*(void**)modHandle)).Target;
	}

	/// <summary>
	/// Fills a bit-reference record with two 32-bit slots: the owning bitset pointer at offset 0
	/// and the bit position at offset 4. The position is stored without a range check.
	/// </summary>
	internal unsafe static StdLib.BitSetNarrow.reference* ConstructBitReferenceNarrow(StdLib.BitSetNarrow.reference* reference, StdLib.BitSetNarrow* _Bitset, uint _Pos)
	{
		*(int*)reference = (int)_Bitset;
		*(int*)((nint)reference + 4) = (int)_Pos;
		return reference;
	}

	/// <summary>
	/// Reinterprets the inline buffer as a string header. Its text then starts at buffer + 12,
	/// where InitFixedString writes the terminator.
	/// </summary>
	internal unsafe static FStringA.FStringAData* GetFixedStringData(FStringA.FixedBuffer128* buffer)
	{
		return (FStringA.FStringAData*)buffer;
	}

	/// <summary>
	/// Same two-slot layout as the narrow reference: bitset pointer at offset 0, position at offset
	/// 4.
	/// </summary>
	internal unsafe static StdLib.BitSetWide.reference* ConstructBitReferenceWide(StdLib.BitSetWide.reference* reference, StdLib.BitSetWide* _Bitset, uint _Pos)
	{
		*(int*)reference = (int)_Bitset;
		*(int*)((nint)reference + 4) = (int)_Pos;
		return reference;
	}

	/// <summary>
	/// Gives n(n-1)/2, the number of unordered pairs of distinct elements. For n = 4 it is 3 * 4
	/// &gt;&gt; 1 = 6. For n = 0 the unsigned n - 1 wraps, but multiplying by 0 still gives 0.
	/// </summary>
	internal static uint GetDiplomacyPairCount(uint uiElementCount)
	{
		return (uiElementCount - 1u) * uiElementCount >> 1;
	}

	/// <summary>
	/// Same formula as GetDiplomacyPairCount. It matches the triangular index used by
	/// GetTriangularPairFlag, whose largest index for n elements is n(n-1)/2 - 1.
	/// </summary>
	internal static uint GetTriangularPairCount(uint uiElementCount)
	{
		return (uiElementCount - 1u) * uiElementCount >> 1;
	}

	/// <summary>
	/// Replaces the object a GCHandle slot points at. The old target is disposed first when it
	/// differs from the new one and implements IDisposable.
	/// </summary>
	internal static unsafe void ResetAutoHandle(msclr.AutoModHandle* autoHandle, Mod _new_ptr)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)autoHandle));
		// Comparing by reference keeps the method from disposing an object that it is about to
		// store again.
		if (handle.Target != _new_ptr)
		{
			object current = handle.Target;
			if (current != null)
			{
				IDisposable disposable = current as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			// Setting Target changes the existing handle in place, so the slot's stored IntPtr
			// stays valid and needs no rewrite.
			handle.Target = _new_ptr;
		}
	}

	/// <summary>
	/// Unlike ResetAutoHandle, this overwrites the handle's target without disposing the previous
	/// object.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static GCHandleModPtr* AssignModHandle(GCHandleModPtr* modHandle, Mod t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)modHandle));
		handle.Target = t;
		return modHandle;
	}

	/// <summary>
	/// Sets up an empty inline string: capacity 128 at offset 0, length 0 at offset 4, two shorts
	/// at 8 and 10, and a zero terminator at 12 where the text begins. The short at offset 10 is 1
	/// here. AttachStringData and ReleaseStringText free a header only when that short is 0, so
	/// they never free this buffer.
	/// </summary>
	internal unsafe static FStringA.FixedBuffer128* InitFixedString(FStringA.FixedBuffer128* buffer)
	{
		*(short*)((nint)buffer + 8) = 0;
		*(short*)((nint)buffer + 10) = 1;
		*(int*)buffer = 128;
		*(int*)((nint)buffer + 4) = 0;
		*(sbyte*)((nint)buffer + 12) = 0;
		return buffer;
	}

	/// <summary>
	/// Same header layout as the 128-byte version, with 260 as the capacity at offset 0.
	/// </summary>
	internal unsafe static FStringA.FixedBuffer260* InitFixedString(FStringA.FixedBuffer260* buffer)
	{
		*(short*)((nint)buffer + 8) = 0;
		*(short*)((nint)buffer + 10) = 1;
		*(int*)buffer = 260;
		*(int*)((nint)buffer + 4) = 0;
		*(sbyte*)((nint)buffer + 12) = 0;
		return buffer;
	}

	/// <summary>
	/// Measures a null-terminated source by scanning to its zero byte, then hands the text and its
	/// length to SetAnsiText. A null source gives length 0. Example: "abc" stops at the fourth
	/// byte, giving length 3.
	/// </summary>
	internal unsafe static FStringA* ConstructAnsiString(FStringA* text, sbyte* lpszSource)
	{
		int length = 0;
		if (lpszSource != null)
		{
			sbyte* end = lpszSource;
			while (*end != 0)
			{
				end++;
			}
			length = (int)(end - lpszSource);
		}
		SetAnsiText(text, length, lpszSource, 0);
		return text;
	}

	/// <summary>
	/// Swaps in an existing string header. A null pkData leaves the string unchanged. Otherwise the
	/// current header is freed only when it is non-null, not the shared init data, and has 0 in its
	/// short at offset 10. Then the string is pointed at pkData's text.
	/// </summary>
	internal unsafe static void AttachStringData(FStringA* text, FStringA.FStringAData* pkData)
	{
		if (pkData != null)
		{
			// The string field stores a pointer to the text, so the header is found 12 bytes
			// before it.
			FStringA.FStringAData* data = (FStringA.FStringAData*)(*(int*)text - 12);
			if (data != null && (nint)data != (nint)FStringA_GetStringInitData() && *(ushort*)((nint)data + 10) == 0)
			{
				FreeRawBlock(data);
			}
			*(int*)text = 0;
			FStringA_GetStringInitData();
			*(int*)text = (int)((nint)pkData + 12);
		}
	}

	/// <summary>
	/// Unlocks the section whose pointer ConstructScopedSection saved at offset 0. It must be
	/// paired with one earlier construct on the same record, or the lock count goes out of balance.
	/// </summary>
	internal unsafe static void ReleaseScopedSection(FScopedCriticalSection* scopedSection)
	{
		UnlockSection((FCriticalSection*)(*(nint*)scopedSection));
	}

	/// <summary>
	/// The pointer is saved before locking so the release call can find the same section later.
	/// </summary>
	internal unsafe static FScopedCriticalSection* ConstructScopedSection(FScopedCriticalSection* scopedSection, FCriticalSection* kCriticalSection)
	{
		*(nint*)scopedSection = (nint)kCriticalSection;
		LockSection(kCriticalSection);
		return scopedSection;
	}

	/// <summary>
	/// ORs the flag into the byte at offset 65, leaving other flag bits set. HasCityFlag reads that
	/// same byte.
	/// </summary>
	internal static unsafe void SetCityFlag(CvWorldBuilderMap.City* city, CvWorldBuilderMap.City.Flags eFlag)
	{
		*(sbyte*)((nint)city + 65) = (sbyte)(*(byte*)((nint)city + 65) | (byte)eFlag);
	}

	/// <summary>
	/// The default location is (0, 0): x at offset 0, y at offset 4.
	/// </summary>
	internal static unsafe CvStrategicViewVis.Location* ConstructLocation(CvStrategicViewVis.Location* location)
	{
		*(int*)location = 0;
		*(int*)((nint)location + 4) = 0;
		return location;
	}

	internal static unsafe CvStrategicViewVis.Location* ConstructLocation(CvStrategicViewVis.Location* location, uint x, uint y)
	{
		*(int*)location = (int)x;
		*(int*)((nint)location + 4) = (int)y;
		return location;
	}

	/// <summary>
	/// ANDs with the complement, clearing only the given bits of the flag byte at offset 3.
	/// </summary>
	internal static unsafe void ClearPlotFlag(CvWorldBuilderMap.PlotMapData* plot, CvWorldBuilderMap.PlotMapData.PlotFlags eFlag)
	{
		*(sbyte*)((nint)plot + 3) = (sbyte)(~(int)eFlag & *(byte*)((nint)plot + 3));
	}

	/// <summary>
	/// The terrain type is the record's first byte. SetPlotTerrainType writes the same byte.
	/// </summary>
	internal static unsafe byte GetPlotTerrainType(CvWorldBuilderMap.PlotMapData* plot)
	{
		return *(byte*)plot;
	}

	/// <summary>
	/// True when any bit of eFlag is set. For a multi-bit mask, one matching bit is enough.
	/// </summary>
	internal static unsafe bool HasPlotFlag(CvWorldBuilderMap.PlotMapData* plot, CvWorldBuilderMap.PlotMapData.PlotFlags eFlag)
	{
		return (*(byte*)((nint)plot + 3) & (int)eFlag) != 0;
	}

	/// <summary>
	/// Sets or clears eFlag in the byte at offset 3, depending on bValue. Other bits keep their
	/// values.
	/// </summary>
	internal static unsafe void SetPlotFlag(CvWorldBuilderMap.PlotMapData* plot, CvWorldBuilderMap.PlotMapData.PlotFlags eFlag, bool bValue)
	{
		if (bValue)
		{
			*(sbyte*)((nint)plot + 3) = (sbyte)(*(byte*)((nint)plot + 3) | (byte)eFlag);
		}
		else
		{
			*(sbyte*)((nint)plot + 3) = (sbyte)(*(byte*)((nint)plot + 3) & ~(int)eFlag);
		}
	}

	internal static unsafe void SetPlotFlag(CvWorldBuilderMap.PlotMapData* plot, CvWorldBuilderMap.PlotMapData.PlotFlags eFlag)
	{
		*(sbyte*)((nint)plot + 3) = (sbyte)(*(byte*)((nint)plot + 3) | (byte)eFlag);
	}

	/// <summary>
	/// Stores health as a fixed-point uint scaled by 100000. For example, 0.5 becomes 50000.
	/// GetUnitHealth divides the same field by 100000 to read it back.
	/// </summary>
	internal static unsafe void SetUnitHealth(CvWorldBuilderMap.Unit* unit, float fHealth)
	{
		*(uint*)((nint)unit + 8) = (uint)((double)fHealth * 100000.0);
	}

	internal static unsafe void SetPlotResourceAmount(CvWorldBuilderMap.PlotMapData* plot, byte byAmount)
	{
		*(sbyte*)((nint)plot + 7) = (sbyte)byAmount;
	}

	internal static unsafe void SetPlotResourceType(CvWorldBuilderMap.PlotMapData* plot, byte byType)
	{
		*(sbyte*)((nint)plot + 1) = (sbyte)byType;
	}

	internal static unsafe void SetPlotFeatureType(CvWorldBuilderMap.PlotMapData* plot, byte byType)
	{
		*(sbyte*)((nint)plot + 2) = (sbyte)byType;
	}

	internal static unsafe void SetPlotHeight(CvWorldBuilderMap.PlotMapData* plot, CvWorldBuilderMap.PlotMapData.PlotHeight eHeight)
	{
		*(sbyte*)((nint)plot + 4) = (sbyte)eHeight;
	}

	/// <summary>
	/// Splits the bit index into a byte (index / 8) and a bit within it (index % 8). Example: index
	/// 19 gives byte 2, mask 0x08. Indexes whose byte falls at or beyond 393216 are ignored with no
	/// error.
	/// </summary>
	internal unsafe static void SetVisibilityBit(CvWorldBuilderMap.VisibilityBits* bits, uint uiBitIndex, bool bVal)
	{
		uint byteIndex = uiBitIndex >> 3;
		byte mask = (byte)(1 << (int)(uiBitIndex & 7u));
		if (byteIndex < 393216)
		{
			if (bVal)
			{
				*(sbyte*)((nint)bits + (int)byteIndex) = (sbyte)(*(byte*)((nint)bits + (int)byteIndex) | mask);
			}
			else
			{
				*(sbyte*)((nint)bits + (int)byteIndex) = (sbyte)(~mask & *(byte*)((nint)bits + (int)byteIndex));
			}
		}
	}

	/// <summary>
	/// Visibility is one bit per team per plot, in team-major, then row, then column order: (height
	/// * team + y) * width + x. Example: width 80, height 52, team 2, y 10, x 5 gives (104 + 10) *
	/// 80 + 5 = 9125, so byte 1140, bit 5. Out-of-range results are ignored silently.
	/// </summary>
	internal unsafe static void SetPlotVisible(CvWorldBuilderMap* map, uint uiX, uint uiY, uint uiTeam, bool bVisible)
	{
		uint bitIndex = ((uint)(*(int*)((nint)map + 12264)) * uiTeam + uiY) * (uint)(*(int*)((nint)map + 12260)) + uiX;
		uint byteIndex = bitIndex >> 3;
		byte mask = (byte)(1 << (int)(bitIndex & 7u));
		if (byteIndex < 393216)
		{
			if (bVisible)
			{
				*(sbyte*)((nint)map + 584704 + (int)byteIndex) = (sbyte)(*(byte*)((nint)map + 584704 + (int)byteIndex) | mask);
			}
			else
			{
				*(sbyte*)((nint)map + 584704 + (int)byteIndex) = (sbyte)(~mask & *(byte*)((nint)map + 584704 + (int)byteIndex));
			}
		}
	}

	/// <summary>
	/// The height at offset 12264 is also the per-team row count in the visibility index.
	/// </summary>
	internal static unsafe uint GetMapHeight(CvWorldBuilderMap* map)
	{
		return (uint)(*(int*)((nint)map + 12264));
	}

	/// <summary>
	/// The width at offset 12260 is the row stride in the visibility index and a factor of
	/// GetPlotCount.
	/// </summary>
	internal static unsafe uint GetMapWidth(CvWorldBuilderMap* map)
	{
		return (uint)(*(int*)((nint)map + 12260));
	}

	/// <summary>
	/// Counts that are not below CvWorldBuilderMap.MaxPlayers are dropped silently and the old
	/// value stays.
	/// </summary>
	internal unsafe static void SetMajorPlayerCount(CvWorldBuilderMap* map, byte byCount)
	{
		if (byCount < CvWorldBuilderMap.MaxPlayers)
		{
			*(sbyte*)((nint)map + 12348) = (sbyte)byCount;
		}
	}

	internal static unsafe byte GetMajorPlayerCount(CvWorldBuilderMap* map)
	{
		return *(byte*)((nint)map + 12348);
	}

	/// <summary>
	/// Like SetMajorPlayerCount, this keeps the old value when byCount is not below MaxTeams.
	/// </summary>
	internal unsafe static void SetTeamCount(CvWorldBuilderMap* map, byte byCount)
	{
		if (byCount < CvWorldBuilderMap.MaxTeams)
		{
			*(sbyte*)((nint)map + 12350) = (sbyte)byCount;
		}
	}

	internal static unsafe void SetPlotContinentType(CvWorldBuilderMap.PlotMapData* plot, byte byType)
	{
		*(sbyte*)((nint)plot + 5) = (sbyte)byType;
	}

	internal static unsafe void SetPlotTerrainType(CvWorldBuilderMap.PlotMapData* plot, byte byType)
	{
		*(sbyte*)plot = (sbyte)byType;
	}

	/// <summary>
	/// The map flags are a 32-bit mask at offset 12256. HasMapFlag tests the same int.
	/// </summary>
	internal static unsafe void SetMapFlag(CvWorldBuilderMap* map, CvWorldBuilderMap.MapFlags eFlag, bool bValue)
	{
		if (bValue)
		{
			*(int*)((nint)map + 12256) = *(int*)((nint)map + 12256) | (int)eFlag;
		}
		else
		{
			*(int*)((nint)map + 12256) = *(int*)((nint)map + 12256) & ~(int)eFlag;
		}
	}

	internal static unsafe void SetMaxTurns(CvWorldBuilderMap* map, uint uiMaxTurns)
	{
		*(int*)((nint)map + 12336) = (int)uiMaxTurns;
	}

	internal static unsafe void SetStartYear(CvWorldBuilderMap* map, int iYear)
	{
		*(int*)((nint)map + 12344) = iYear;
	}

	internal static unsafe byte GetTeamCount(CvWorldBuilderMap* map)
	{
		return *(byte*)((nint)map + 12350);
	}

	/// <summary>
	/// Width times height, read from the same two fields the visibility index uses.
	/// </summary>
	internal static unsafe uint GetPlotCount(CvWorldBuilderMap* map)
	{
		return (uint)(*(int*)((nint)map + 12264) * (*(int*)((nint)map + 12260)));
	}

	internal unsafe static sbyte* strstr(sbyte* _Str, sbyte* _SubStr)
	{
		return FindSubstring(_Str, _SubStr);
	}

	internal static float GetSecondsFromTicks(long ticks)
	{
		return (float)ConvertTicksToSeconds(ticks);
	}

	internal unsafe static float GetTimerSeconds(FTimer* timer)
	{
		return (float)ConvertTicksToSeconds(*(long*)timer);
	}

	/// <summary>
	/// Converts the count saved at offset 0 to seconds and caches the result at offset 8 as a
	/// float.
	/// </summary>
	internal unsafe static float MarkTimer(FTimer* timer)
	{
		float seconds = (float)ConvertTicksToSeconds(*(long*)timer);
		*(float*)((nint)timer + 8) = seconds;
		return seconds;
	}

	/// <summary>
	/// Resamples the counter into offset 0 and zeroes the cached seconds, so later MarkTimer calls
	/// measure from here.
	/// </summary>
	internal unsafe static float RestartTimer(FTimer* timer)
	{
		QueryPerformanceCounter((_LARGE_INTEGER*)timer);
		*(float*)((nint)timer + 8) = 0f;
		return 0f;
	}

	/// <summary>
	/// Needs to run before MarkTimer or GetTimerSeconds, since both read the count that this stores
	/// at offset 0.
	/// </summary>
	internal unsafe static FTimer* ConstructTimer(FTimer* timer)
	{
		QueryPerformanceCounter((_LARGE_INTEGER*)timer);
		*(float*)((nint)timer + 8) = 0f;
		return timer;
	}

	/// <summary>
	/// Blocks that the temp heap recognises through TryReserveTemp go back to it. Any other block
	/// goes to FireFreeAlignedNoTracking.
	/// </summary>
	internal unsafe static void FreeTempBlock(void* pBlock)
	{
		TempHeap* tempHeap = GetTempHeap();
		if (TryReserveTemp(tempHeap, (byte*)pBlock) != 0)
		{
			ReleaseTempBlock(tempHeap, (byte*)pBlock);
		}
		else
		{
			FireFreeAlignedNoTracking(pBlock);
		}
	}

	/// <summary>
	/// Returns null for any file. The same holds for GetFileReadPointer and GetFileBufferEnd.
	/// </summary>
	internal unsafe static byte* GetFileBuffer(FFileIO* file)
	{
		return null;
	}

	internal unsafe static byte* GetFileReadPointer(FFileIO* file)
	{
		return null;
	}

	internal unsafe static byte* GetFileBufferEnd(FFileIO* file)
	{
		return null;
	}

	/// <summary>
	/// A nonzero int at offset 8 counts as an open file.
	/// </summary>
	internal unsafe static bool IsFileOpen(FFileIO* file)
	{
		return *(int*)((nint)file + 8) != 0;
	}

	/// <summary>
	/// Returns false for any file.
	/// </summary>
	internal unsafe static bool IsFileEndReached(FFileIO* file)
	{
		return false;
	}

	internal unsafe static char* GetFilePath(FFileIO* file)
	{
		return (char*)(*(int*)((nint)file + 16));
	}

	internal unsafe static uint GetFileSize(FFileIO* file)
	{
		return (uint)(*(int*)((nint)file + 556));
	}

	/// <summary>
	/// Copies exactly lenString bytes, with no scan for a terminator, so zero bytes inside the
	/// range become characters. Length 0 gives an empty string.
	/// </summary>
	internal unsafe static string UnmanagedUTF8ToManagedString(sbyte* szString, uint lenString)
	{
		byte[] bytes = new byte[(int)lenString];
		for (uint index = 0u; index < lenString; index++)
		{
			bytes[(int)index] = (byte)szString[index];
		}
		return Encoding.UTF8.GetString(bytes);
	}

	/// <summary>
	/// Always runs the destructor. The memory is freed only when bit 0 of flags is set. The pointer
	/// is returned either way, so callers must not use it after a freeing call.
	/// </summary>
	internal unsafe static void* DestroyRenderableMap(RenderableMap* map, uint flags)
	{
		DestructRenderableMap(map);
		if ((flags & 1u) != 0)
		{
			delete(map);
		}
		return map;
	}

	/// <summary>
	/// Frees the current header under the same three conditions AttachStringData uses. Then the
	/// holder points at the shared init data's text, so it reads as an empty string instead of
	/// holding a dangling pointer.
	/// </summary>
	internal unsafe static void ReleaseStringText(StringTextHolder* text)
	{
		FStringA.FStringAData* data = (FStringA.FStringAData*)(*(int*)text - 12);
		if (data != null && (nint)data != (nint)FStringA_GetStringInitData() && *(ushort*)((nint)data + 10) == 0)
		{
			FreeRawBlock(data);
		}
		*(int*)text = 0;
		*(int*)text = (int)((nint)FStringA_GetStringInitData() + 12);
	}

	internal unsafe static void ReleaseTypeIdSet(TypeIDSet* typeIds)
	{
		ReleaseBufferRangeA((StdLib.BufferRangeA*)typeIds);
	}

	internal unsafe static bool TestBitNarrow(StdLib.BitSetNarrow* bitset, uint _Pos)
	{
		// Positions of 256 or more call ThrowBitSetNarrowRange before the read. The read below still
		// runs with the same position.
		if (256 <= _Pos)
		{
			ThrowBitSetNarrowRange(bitset);
		}
		// Bit _Pos lives in 32-bit word _Pos >> 5. The C# shift uses only the low five bits of the
		// count, so 1 << 37 acts as 1 << 5. Example: position 37 tests word 1, bit 5.
		return (1 << (int)_Pos & *(int*)((_Pos >> 5) * 4 + (nint)bitset)) != 0;
	}

	/// <summary>
	/// -1 written as a short gives the 0xFFFF pattern that IsHandleValid treats as empty for
	/// TertiaryHandleSet handles.
	/// </summary>
	internal unsafe static QuaternaryHandleSet.Handle* ConstructEmptyHandle(QuaternaryHandleSet.Handle* handle)
	{
		*(short*)handle = -1;
		return handle;
	}

	internal unsafe static bool TestBitWide(StdLib.BitSetWide* bitset, uint _Pos)
	{
		// The wide set holds 512 bits. Positions from 512 up go to ThrowBitSetWideRange first.
		if (512 <= _Pos)
		{
			ThrowBitSetWideRange(bitset);
		}
		return (1 << (int)_Pos & *(int*)((_Pos >> 5) * 4 + (nint)bitset)) != 0;
	}

	/// <summary>
	/// 65535 marks an empty handle. Any other value is an index that GetHandleIndex returns
	/// unchanged.
	/// </summary>
	internal unsafe static bool IsHandleValid(TertiaryHandleSet.Handle* handle)
	{
		return *(ushort*)handle != 65535;
	}

	internal unsafe static int GetHandleIndex(TertiaryHandleSet.Handle* handle)
	{
		return *(ushort*)handle;
	}

	/// <summary>
	/// Stores one bit per unordered pair in triangular order: index = (high - 1) * high / 2 + low.
	/// Example: (3, 1) and (1, 3) both give 2 * 3 / 2 + 1 = 4, so byte 0, bit 4. An element paired
	/// with itself is always reported as true and has no stored bit.
	/// </summary>
	internal unsafe static bool GetDiplomacyPairFlag(DiplomacyTable* table, uint uiFirst, uint uiSecond)
	{
		if (uiFirst == uiSecond)
		{
			return true;
		}
		uint high;
		uint low;
		if (uiFirst > uiSecond)
		{
			high = uiFirst;
			low = uiSecond;
		}
		else
		{
			high = uiSecond;
			low = uiFirst;
		}
		// Ordering the pair first lets both argument orders share one bit.
		uint bitIndex = ((high - 1) * high >> 1) + low;
		return (1 << (int)(bitIndex & 7u) & *(byte*)((nint)table + (int)(bitIndex >> 3))) != 0;
	}

	/// <summary>
	/// Same triangular index as GetDiplomacyPairFlag. The one difference is that an element paired
	/// with itself reports false.
	/// </summary>
	internal unsafe static bool GetTriangularPairFlag(TriangularBitsB* table, uint uiFirst, uint uiSecond)
	{
		if (uiFirst == uiSecond)
		{
			return false;
		}
		uint high;
		uint low;
		if (uiFirst > uiSecond)
		{
			high = uiFirst;
			low = uiSecond;
		}
		else
		{
			high = uiSecond;
			low = uiFirst;
		}
		uint bitIndex = ((high - 1) * high >> 1) + low;
		return (1 << (int)(bitIndex & 7u) & *(byte*)((nint)table + (int)(bitIndex >> 3))) != 0;
	}

	/// <summary>
	/// Measures the source to its zero byte like ConstructAnsiString, then returns the text pointer
	/// read after SetAnsiText, which reflects any buffer it replaced.
	/// </summary>
	internal unsafe static sbyte* AssignStringText(StringTextHolder* text, sbyte* sz)
	{
		int length = 0;
		if (sz != null)
		{
			sbyte* end = sz;
			while (*end != 0)
			{
				end++;
			}
			length = (int)(end - sz);
		}
		SetAnsiText((FStringA*)text, length, sz, 0);
		return (sbyte*)(*(int*)text);
	}

	/// <summary>
	/// Count is (end - begin) / 180, with begin at offset 4 and end at offset 8, so each element
	/// spans 180 bytes. Example: a 540-byte range holds 3 features.
	/// </summary>
	internal unsafe static uint GetFeatureCount(StdLib.FeatureVector* features)
	{
		return (uint)((*(int*)((nint)features + 8) - *(int*)((nint)features + 4)) / 180);
	}

	/// <summary>
	/// Returns begin + _Pos * 180 with no bounds check. Callers must keep _Pos below
	/// GetFeatureCount.
	/// </summary>
	internal unsafe static FeatureData.FeatureType* GetFeatureAt(StdLib.FeatureVector* features, uint _Pos)
	{
		return (FeatureData.FeatureType*)((int)(_Pos * 180u) + *(int*)((nint)features + 4));
	}

	/// <summary>
	/// This list keeps its begin and end as native-sized pointers at offsets 8 and 16, not ints at
	/// 4 and 8.
	/// </summary>
	internal unsafe static uint GetNaturalWonderCount(StdLib.NaturalWonderList* wonders)
	{
		return (uint)((*(nint*)((nint)wonders + 16) - *(nint*)((nint)wonders + 8)) / 180);
	}

	internal unsafe static NaturalWonderData.NaturalWonderType* GetNaturalWonderAt(StdLib.NaturalWonderList* wonders, uint _Pos)
	{
		return (NaturalWonderData.NaturalWonderType*)((nint)(_Pos * 180u) + *(nint*)((nint)wonders + 8));
	}

	/// <summary>
	/// Resource elements span 204 bytes, so the count is the byte range divided by 204.
	/// </summary>
	internal unsafe static uint GetResourceCount(StdLib.ResourceList* resources)
	{
		return (uint)((*(int*)((nint)resources + 8) - *(int*)((nint)resources + 4)) / 204);
	}

	internal unsafe static ResourceData.ResourceType* GetResourceAt(StdLib.ResourceList* resources, uint _Pos)
	{
		return (ResourceData.ResourceType*)((int)(_Pos * 204u) + *(int*)((nint)resources + 4));
	}

	/// <summary>
	/// Improvement elements span 192 bytes, and the same stride is used by GetImprovementAt.
	/// </summary>
	internal unsafe static uint GetImprovementCount(StdLib.ImprovementVector* improvements)
	{
		return (uint)((*(int*)((nint)improvements + 8) - *(int*)((nint)improvements + 4)) / 192);
	}

	internal unsafe static ImprovementData.ImprovementType* GetImprovementAt(StdLib.ImprovementVector* improvements, uint _Pos)
	{
		return (ImprovementData.ImprovementType*)((int)(_Pos * 192u) + *(int*)((nint)improvements + 4));
	}

	/// <summary>
	/// Ignores the comparer and compares the two values directly.
	/// </summary>
	internal unsafe static bool LessThan(StdLib.UIntComparer* comparer, uint* _Left, uint* _Right)
	{
		return *_Left < *_Right;
	}

	/// <summary>
	/// Same word-and-bit lookup and range handling as TestBitNarrow.
	/// </summary>
	internal unsafe static bool IsBitSetNarrow(StdLib.BitSetNarrow* bitset, uint _Pos)
	{
		if (256 <= _Pos)
		{
			ThrowBitSetNarrowRange(bitset);
		}
		return (1 << (int)_Pos & *(int*)((_Pos >> 5) * 4 + (nint)bitset)) != 0;
	}

	internal unsafe static bool IsBitSetWide(StdLib.BitSetWide* bitset, uint _Pos)
	{
		if (512 <= _Pos)
		{
			ThrowBitSetWideRange(bitset);
		}
		return (1 << (int)_Pos & *(int*)((_Pos >> 5) * 4 + (nint)bitset)) != 0;
	}

	/// <summary>
	/// Copies the first-element pointer from offset 4. GetBufferEnd copies the end pointer from
	/// offset 8.
	/// </summary>
	internal unsafe static StdLib.DescriptorStringIterator* GetBufferBegin(StdLib.RawBuffer* buffer, StdLib.DescriptorStringIterator* result)
	{
		*(int*)result = *(int*)((nint)buffer + 4);
		return result;
	}

	internal unsafe static StdLib.DescriptorStringIterator* GetBufferEnd(StdLib.RawBuffer* buffer, StdLib.DescriptorStringIterator* result)
	{
		*(int*)result = *(int*)((nint)buffer + 8);
		return result;
	}

	internal unsafe static void DestroyBufferRange(StdLib.RawBuffer* buffer, CvWorldBuilderMapTypeDesc.String* _First, CvWorldBuilderMapTypeDesc.String* _Last)
	{
	}

	internal unsafe static FStringA.FStringAData* GetFixedStringData(FStringA.FixedBuffer64* buffer)
	{
		return (FStringA.FStringAData*)buffer;
	}

	/// <summary>
	/// The stored value sits 12 bytes into the tree node.
	/// </summary>
	internal unsafe static uint* GetNodeValue(StdLib.UIntTree._Node* _Pnode)
	{
		return (uint*)((nint)_Pnode + 12);
	}

	internal unsafe static uint* ForwardValue(uint* _Val)
	{
		return _Val;
	}

	internal unsafe static uint GetMaxSize(StdLib.BufferRangeB* range)
	{
		return 1073741823u;
	}

	internal unsafe static StdLib.DescriptorStringIterator* ConstructIterator(StdLib.DescriptorStringIterator* iterator, CvWorldBuilderMapTypeDesc.String* _Ptr)
	{
		*(int*)iterator = (int)_Ptr;
		return iterator;
	}

	/// <summary>
	/// Iterators compare only by their stored element pointer.
	/// </summary>
	internal unsafe static bool IteratorsDiffer(StdLib.DescriptorStringConstIterator* iterator, StdLib.DescriptorStringConstIterator* _Right)
	{
		return *(int*)iterator != *(int*)_Right;
	}

	internal unsafe static uint GetMaxSize(StdLib.NativeObjectMover* mover)
	{
		return 1073741823u;
	}

	internal unsafe static StdLib.DescriptorStringConstIterator* ConstructConstIterator(StdLib.DescriptorStringConstIterator* iterator, CvWorldBuilderMapTypeDesc.String* _Ptr)
	{
		*(int*)iterator = (int)_Ptr;
		return iterator;
	}

	internal unsafe static bool IteratorsEqual(StdLib.DescriptorStringConstIterator* iterator, StdLib.DescriptorStringConstIterator* _Right)
	{
		return *(int*)iterator == *(int*)_Right;
	}

	/// <summary>
	/// Same header layout as the other InitFixedString overloads, with 64 as the capacity.
	/// </summary>
	internal unsafe static FStringA.FixedBuffer64* InitFixedString(FStringA.FixedBuffer64* buffer)
	{
		*(short*)((nint)buffer + 8) = 0;
		*(short*)((nint)buffer + 10) = 1;
		*(int*)buffer = 64;
		*(int*)((nint)buffer + 4) = 0;
		*(sbyte*)((nint)buffer + 12) = 0;
		return buffer;
	}

	internal unsafe static void DestroyStringRange(CvWorldBuilderMapTypeDesc.String* _First, CvWorldBuilderMapTypeDesc.String* _Last, StdLib.NativeFloatMover* _Al)
	{
	}

	internal unsafe static StdLib.random_access_iterator_tag* GetIteratorCategory(StdLib.random_access_iterator_tag* tag, CvWorldBuilderMapTypeDesc.String** first, CvWorldBuilderMapTypeDesc.String** last)
	{
		return tag;
	}

	internal unsafe static StdLib._Nonscalar_ptr_iterator_tag GetPointerCategory(CvWorldBuilderMapTypeDesc.String** first, CvWorldBuilderMapTypeDesc.String** last)
	{
		return default(StdLib._Nonscalar_ptr_iterator_tag);
	}

	internal unsafe static void DestroyStringRange(CvWorldBuilderMapTypeDesc.String* _First, CvWorldBuilderMapTypeDesc.String* _Last, StdLib.NativeFloatMover* _Al, StdLib._Nonscalar_ptr_iterator_tag tag)
	{
	}

	internal unsafe static void DestroyWithAllocator(StdLib.NativeFloatMover* allocator, CvWorldBuilderMapTypeDesc.String* _Ptr)
	{
	}

	internal unsafe static void DestroyString(CvWorldBuilderMapTypeDesc.String* _Ptr)
	{
	}

	internal unsafe static sbyte* GetAnsiText(FStringA* text)
	{
		return (sbyte*)(*(int*)text);
	}

	/// <summary>
	/// Reverses the 100000 scaling, so a stored 75000 reads as 0.75.
	/// </summary>
	internal unsafe static float GetCityHealth(CvWorldBuilderMap.City* city)
	{
		return (float)(double)(uint)(*(int*)((nint)city + 68)) / 100000f;
	}

	internal unsafe static bool HasUnitFlag(CvWorldBuilderMap.Unit* unit, CvWorldBuilderMap.Unit.Flags eFlag)
	{
		return (*(byte*)((nint)unit + 18) & (int)eFlag) != 0;
	}

	internal unsafe static float GetUnitHealth(CvWorldBuilderMap.Unit* unit)
	{
		return (float)(double)(uint)(*(int*)((nint)unit + 8)) / 100000f;
	}

	internal unsafe static bool HasCityFlag(CvWorldBuilderMap.City* city, CvWorldBuilderMap.City.Flags eFlag)
	{
		return (*(byte*)((nint)city + 65) & (int)eFlag) != 0;
	}

	internal unsafe static D3DXVECTOR4* SetD3DVector4(D3DXVECTOR4* vector, float x, float y, float z, float w)
	{
		*(float*)vector = x;
		*(float*)((nint)vector + 4) = y;
		*(float*)((nint)vector + 8) = z;
		*(float*)((nint)vector + 12) = w;
		return vector;
	}

	internal unsafe static FGXVector4* SetVector4(FGXVector4* vector, float X, float Y, float Z, float W)
	{
		*(float*)vector = X;
		*(float*)((nint)vector + 4) = Y;
		*(float*)((nint)vector + 8) = Z;
		*(float*)((nint)vector + 12) = W;
		return vector;
	}

	internal unsafe static void AssignVector3(FGXVector3* vector, float X, float Y, float Z)
	{
		*(float*)vector = X;
		*(float*)((nint)vector + 4) = Y;
		*(float*)((nint)vector + 8) = Z;
	}

	internal unsafe static D3DXVECTOR3* SetD3DVector3(D3DXVECTOR3* vector, float x, float y, float z)
	{
		*(float*)vector = x;
		*(float*)((nint)vector + 4) = y;
		*(float*)((nint)vector + 8) = z;
		return vector;
	}

	/// <summary>
	/// Zeroes all three components, unlike ConstructVector2, which leaves its contents as they
	/// were.
	/// </summary>
	internal unsafe static FGXVector3* ConstructVector3(FGXVector3* vector)
	{
		*(float*)vector = 0f;
		*(float*)((nint)vector + 4) = 0f;
		*(float*)((nint)vector + 8) = 0f;
		return vector;
	}

	internal unsafe static byte GetPlotResourceAmount(CvWorldBuilderMap.PlotMapData* plot)
	{
		return *(byte*)((nint)plot + 7);
	}

	internal unsafe static byte GetPlotResourceType(CvWorldBuilderMap.PlotMapData* plot)
	{
		return *(byte*)((nint)plot + 1);
	}

	internal unsafe static byte GetPlotNaturalWonderType(CvWorldBuilderMap.PlotMapData* plot)
	{
		return *(byte*)((nint)plot + 6);
	}

	internal unsafe static byte GetPlotFeatureType(CvWorldBuilderMap.PlotMapData* plot)
	{
		return *(byte*)((nint)plot + 2);
	}

	/// <summary>
	/// Casts the raw byte at offset 4 to the enum with no check that it is a defined value.
	/// </summary>
	internal unsafe static CvWorldBuilderMap.PlotMapData.PlotHeight GetPlotHeight(CvWorldBuilderMap.PlotMapData* plot)
	{
		return (CvWorldBuilderMap.PlotMapData.PlotHeight)(*(byte*)((nint)plot + 4));
	}

	internal unsafe static byte GetMinorPlayerCount(CvWorldBuilderMap* map)
	{
		return *(byte*)((nint)map + 12349);
	}

	/// <summary>
	/// Reserving 0 asks ReserveAnsiString to fit the buffer to the current contents.
	/// </summary>
	internal unsafe static void ShrinkAnsiString(FStringA* text)
	{
		ReserveAnsiString(text, 0u);
	}

	/// <summary>
	/// Returns a pointer into the map's own memory. It stays valid only as long as the map does.
	/// </summary>
	internal unsafe static sbyte* GetMapLabel(CvWorldBuilderMap* map)
	{
		return (sbyte*)((nint)map + 584640);
	}

	internal unsafe static sbyte* GetMapName(CvWorldBuilderMap* map)
	{
		return (sbyte*)((nint)map + 12268);
	}

	internal unsafe static uint GetMaxTurns(CvWorldBuilderMap* map)
	{
		return (uint)(*(int*)((nint)map + 12336));
	}

	internal unsafe static int GetStartYear(CvWorldBuilderMap* map)
	{
		return *(int*)((nint)map + 12344);
	}

	internal unsafe static bool HasMapFlag(CvWorldBuilderMap* map, CvWorldBuilderMap.MapFlags eFlag)
	{
		return (*(int*)((nint)map + 12256) & (int)eFlag) != 0;
	}

	internal unsafe static QuinaryHandleSet.Handle* ConstructEmptyHandle(QuinaryHandleSet.Handle* handle)
	{
		*(short*)handle = -1;
		return handle;
	}

	internal unsafe static QuinaryHandleSet.Handle* ConstructHandle(QuinaryHandleSet.Handle* handle, ushort wIndex)
	{
		*(short*)handle = (short)wIndex;
		return handle;
	}

	internal unsafe static CvWorldBuilderMap.UnitName* ClearUnitName(CvWorldBuilderMap.UnitName* name)
	{
		*(sbyte*)name = 0;
		return name;
	}

	/// <summary>
	/// Uses the same byte-and-mask split as SetVisibilityBit. Indexes past the array read as not
	/// set.
	/// </summary>
	internal unsafe static bool IsVisibilityBitSet(CvWorldBuilderMap.VisibilityBits* bits, uint uiBitIndex)
	{
		uint byteIndex = uiBitIndex >> 3;
		if (byteIndex < 393216)
		{
			return (byte)(1 << (int)(uiBitIndex & 7u) & *(byte*)((int)byteIndex + (nint)bits)) != 0;
		}
		return false;
	}

	/// <summary>
	/// Uses the same index formula as SetPlotVisible, so both must agree on the width and height
	/// fields. A team or coordinate that pushes the byte index to 393216 or beyond reads as not
	/// visible.
	/// </summary>
	internal unsafe static bool IsPlotVisible(CvWorldBuilderMap* map, uint uiX, uint uiY, uint uiTeam)
	{
		uint bitIndex = ((uint)(*(int*)((nint)map + 12264)) * uiTeam + uiY) * (uint)(*(int*)((nint)map + 12260)) + uiX;
		uint byteIndex = bitIndex >> 3;
		bool result;
		if (byteIndex < 393216)
		{
			result = (byte)(1 << (int)(bitIndex & 7u) & *(byte*)((nint)map + (int)byteIndex + 584704)) != 0;
		}
		else
		{
			result = false;
		}
		return result;
	}

	internal unsafe static void SetMinorPlayerCount(CvWorldBuilderMap* map, byte byCount)
	{
		// The minor count is checked against MaxCityStates, not MaxPlayers, and an out-of-range
		// value leaves the old count.
		if (byCount < CvWorldBuilderMap.MaxCityStates)
		{
			*(sbyte*)((nint)map + 12349) = (sbyte)byCount;
		}
	}

	internal unsafe static byte GetPlotContinentType(CvWorldBuilderMap.PlotMapData* plot)
	{
		return *(byte*)((nint)plot + 5);
	}

	/// <summary>
	/// Multiplies in place, component by component. Each product is computed in double and rounded
	/// back to float. Example: (2, 3) times (4, 0.5) gives (8, 1.5).
	/// </summary>
	internal unsafe static FGXVector2* MultiplyVector2(FGXVector2* vector, FGXVector2* rhs)
	{
		*(float*)vector = (float)((double)(*(float*)rhs) * (double)(*(float*)vector));
		*(float*)((nint)vector + 4) = (float)((double)(*(float*)((nint)rhs + 4)) * (double)(*(float*)((nint)vector + 4)));
		return vector;
	}

	/// <summary>
	/// Returns x1 * x2 + y1 * y2. Example: (2, 3) with (4, 0.5) gives 8 + 1.5 = 9.5.
	/// </summary>
	internal unsafe static float DotVector2(FGXVector2* vector, FGXVector2* rhs)
	{
		float productX = (float)((double)(*(float*)rhs) * (double)(*(float*)vector));
		float productY = (float)((double)(*(float*)((nint)vector + 4)) * (double)(*(float*)((nint)rhs + 4)));
		return (float)((double)productX + (double)productY);
	}

	/// <summary>
	/// Leaves both components exactly as they were in memory.
	/// </summary>
	internal unsafe static FGXVector2* ConstructVector2(FGXVector2* vector)
	{
		return vector;
	}
}
