using System.Runtime.InteropServices;

/// <summary>
/// The buffer a DownloadUgcResponse reads: the downloaded content and its owner.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 328)]
unsafe struct UnmanagedDownloadUGCResponse {
    [FieldOffset(0)] public bool m_bResponded;
    [FieldOffset(4)] public int m_eResult;
    [FieldOffset(8)] public ulong m_hFile;
    [FieldOffset(16)] public uint m_nAppId;
    [FieldOffset(20)] public int m_nSizeInBytes;
    [FieldOffset(24)] public fixed byte m_szFileName[264];
    [FieldOffset(288)] public ulong m_ulOwner;
}
