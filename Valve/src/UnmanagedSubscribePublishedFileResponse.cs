using System.Runtime.InteropServices;

/// <summary>
/// The buffer a SubscribePublishedFileResponse reads: the result only.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 40)]
struct UnmanagedSubscribePublishedFileResponse {
    [FieldOffset(0)] public bool m_bResponded;
    [FieldOffset(4)] public int m_eResult;
}
