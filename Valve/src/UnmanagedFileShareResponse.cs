using System.Runtime.InteropServices;

/// <summary>
/// The buffer a FileShareResponse reads: the shared file's content handle.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 48)]
struct UnmanagedFileShareResponse {
    [FieldOffset(0)] public bool m_bResponded;
    [FieldOffset(4)] public int m_eResult;
    [FieldOffset(8)] public ulong m_hFile;
}
