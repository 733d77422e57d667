using System.Runtime.InteropServices;

/// <summary>
/// The buffer a PublishWorkshopFileResponse reads: the published file's id.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 48)]
struct UnmanagedPublishWorkshopFileResponse {
    [FieldOffset(0)] public bool m_bResponded;
    [FieldOffset(4)] public int m_eResult;
    [FieldOffset(8)] public ulong m_nPublishedFileId;
}
