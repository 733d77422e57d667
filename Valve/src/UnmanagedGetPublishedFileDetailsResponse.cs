/*
 * Explicit offsets and a fixed size give the struct the same byte layout that the native code
 * writes. Each fixed byte array holds a zero-terminated UTF-8 string, and the fields lie back to
 * back: the title starts at 24 and runs 129 bytes to 153, where the description begins. The URL is
 * the last field, at 9,492, and its 292 bytes end at exactly 9,784, the declared size.
 */
using System.Runtime.InteropServices;

/// <summary>
/// The buffer a GetPublishedFileDetailsResponse reads: a published file's details.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 9784)]
unsafe struct UnmanagedGetPublishedFileDetailsResponse {
    [FieldOffset(0)] public bool m_bResponded;
    [FieldOffset(4)] public int m_eResult;
    [FieldOffset(8)] public ulong m_nPublishedFileId;
    [FieldOffset(16)] public uint m_nCreatorAppId;
    [FieldOffset(20)] public uint m_nConsumerAppId;
    [FieldOffset(24)] public fixed byte m_szTitle[129];
    /// <summary>
    /// 153 plus 8,007 ends at 8,160, the offset of m_hFile.
    /// </summary>
    [FieldOffset(153)] public fixed byte m_szDescription[8007];
    [FieldOffset(8160)] public ulong m_hFile;
    [FieldOffset(8168)] public ulong m_hPreviewFile;
    [FieldOffset(8176)] public ulong m_ulOwner;
    [FieldOffset(8184)] public uint m_tCreated;
    [FieldOffset(8188)] public uint m_tUpdated;
    [FieldOffset(8192)] public int m_eVisibility;
    [FieldOffset(8196)] public bool m_bBanned;
    [FieldOffset(8197)] public fixed byte m_szTags[1025];
    /// <summary>
    /// This sits at 9,222, just past the 1,025-byte tag field that starts at 8,197.
    /// </summary>
    [FieldOffset(9222)] public bool m_bTagsTruncated;
    [FieldOffset(9223)] public fixed byte m_szFileName[261];
    [FieldOffset(9484)] public int m_nFileSize;
    [FieldOffset(9488)] public int m_nPreviewFileSize;
    [FieldOffset(9492)] public fixed byte m_szUrl[292];
}
