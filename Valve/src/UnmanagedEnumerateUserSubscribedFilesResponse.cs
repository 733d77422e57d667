using System.Runtime.InteropServices;

/// <summary>
/// The buffer an EnumerateUserSubscribedFilesResponse reads. Each vector keeps its 16-byte slot.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 80)]
struct UnmanagedEnumerateUserSubscribedFilesResponse {
    [FieldOffset(0)] public bool m_bResponded;
    [FieldOffset(4)] public int m_eResult;
    [FieldOffset(8)] public int m_nTotalResultCount;
    [FieldOffset(12)] public std.UInt64Vector m_PublishedFileIds;
    [FieldOffset(28)] public std.UInt32Vector m_TimesSubscribed;
}
