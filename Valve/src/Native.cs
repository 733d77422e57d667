/*
 * Every Construct function captures the raw pointer r in its completion lambda, so the buffer must
 * stay allocated until the call completes or its registration is cancelled. The Release and
 * Destroy functions therefore cancel before they free anything; otherwise a later
 * OnlineService.RunCallbacks would write into freed memory. The lambdas set m_bResponded last, so
 * code that polls the flag finds the other fields already written. The event handler keeps its
 * RemoteStorage through a GCHandle that is stored in the native struct and resolved again at each
 * notification.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Valve;

/// <summary>
/// The native half of the wrapper. Each Construct... function zeroes its response buffer (flag down,
/// vectors empty) and registers it for the call's completion; when the service completes the call, it
/// writes the fields and sets the flag. The event handler passes the service's notifications on to
/// its RemoteStorage.
/// </summary>
static unsafe class Native {
    /// <summary>
    /// Returns the pointer it was given. The call handle hResult is the key under which
    /// OnlineService finds this completion.
    /// </summary>
    public static UnmanagedFileShareResponse* ConstructFileShareResponse(UnmanagedFileShareResponse* r, ulong hResult) {
        *r = default;
        // Here c.Id is the content handle of the shared file. It is 0 when the file did not exist,
        // and the result is then ResultFail.
        OnlineService.OnCompleted(hResult, r, c => { r->m_eResult = c.Result; r->m_hFile = c.Id; r->m_bResponded = true; });
        return r;
    }

    public static UnmanagedPublishWorkshopFileResponse* ConstructPublishWorkshopFileResponse(UnmanagedPublishWorkshopFileResponse* r, ulong hResult) {
        *r = default;
        // If the file or the preview is missing, the service completes with an empty
        // CompletedCall, so m_nPublishedFileId reads 0 next to ResultFail.
        OnlineService.OnCompleted(hResult, r, c => { r->m_eResult = c.Result; r->m_nPublishedFileId = c.Id; r->m_bResponded = true; });
        return r;
    }

    public static UnmanagedDeletePublishedFileResponse* ConstructDeletePublishedFileResponse(UnmanagedDeletePublishedFileResponse* r, ulong hResult) {
        *r = default;
        // The service reports the requested id even when nothing was removed, so the id is not a
        // sign of success.
        OnlineService.OnCompleted(hResult, r, c => { r->m_eResult = c.Result; r->m_nPublishedFileId = c.Id; r->m_bResponded = true; });
        return r;
    }

    public static UnmanagedUpdatePublishedFileResponse* ConstructUpdatePublishedFileResponse(UnmanagedUpdatePublishedFileResponse* r, ulong hResult) {
        *r = default;
        OnlineService.OnCompleted(hResult, r, c => { r->m_eResult = c.Result; r->m_nPublishedFileId = c.Id; r->m_bResponded = true; });
        return r;
    }

    public static UnmanagedSubscribePublishedFileResponse* ConstructSubscribePublishedFileResponse(UnmanagedSubscribePublishedFileResponse* r, ulong hResult) {
        *r = default;
        // The CompletedCall carries an id, but this buffer has no slot for it; only the result is
        // kept.
        OnlineService.OnCompleted(hResult, r, c => { r->m_eResult = c.Result; r->m_bResponded = true; });
        return r;
    }

    public static UnmanagedUnsubscribePublishedFileResponse* ConstructUnsubscribePublishedFileResponse(UnmanagedUnsubscribePublishedFileResponse* r, ulong hResult) {
        *r = default;
        OnlineService.OnCompleted(hResult, r, c => { r->m_eResult = c.Result; r->m_bResponded = true; });
        return r;
    }

    public static UnmanagedEnumerateUserPublishedFilesResponse* ConstructEnumerateUserPublishedFilesResponse(UnmanagedEnumerateUserPublishedFilesResponse* r, ulong hResult) {
        *r = default;
        OnlineService.OnCompleted(hResult, r, c => {
            r->m_eResult = c.Result;
            // Total counts every item, while Ids skips the first startIndex of them. With 5 items
            // and startIndex 2, the total is 5 and the vector holds 3 ids.
            r->m_nTotalResultCount = c.Total;
            // assign allocates unmanaged memory for the elements; only
            // DestroyEnumerateUserPublishedFilesResponse frees it.
            r->m_PublishedFileIds.assign(c.Ids);
            r->m_bResponded = true;
        });
        return r;
    }

    public static UnmanagedEnumerateUserSubscribedFilesResponse* ConstructEnumerateUserSubscribedFilesResponse(UnmanagedEnumerateUserSubscribedFilesResponse* r, ulong hResult) {
        *r = default;
        OnlineService.OnCompleted(hResult, r, c => {
            r->m_eResult = c.Result;
            r->m_nTotalResultCount = c.Total;
            r->m_PublishedFileIds.assign(c.Ids);
            // This vector runs parallel to the ids by index, because both come from the same
            // dictionary's keys and values, skipped by the same count.
            r->m_TimesSubscribed.assign(c.Times);
            r->m_bResponded = true;
        });
        return r;
    }

    public static UnmanagedDownloadUGCResponse* ConstructDownloadUGCResponse(UnmanagedDownloadUGCResponse* r, ulong hResult) {
        *r = default;
        OnlineService.OnCompleted(hResult, r, c => {
            r->m_eResult = c.Result;
            r->m_hFile = c.Id;
            // File is null when the content handle is unknown. The name, size, owner and app id
            // then keep the zeroes written at construction.
            if (c.File != null) {
                r->m_nAppId = c.File.AppId;
                r->m_nSizeInBytes = c.File.Size;
                // 264 is the size of the fixed array, so at most 263 bytes are copied and the last
                // zero byte stays as the terminator.
                Copy(c.File.Name, r->m_szFileName, 264);
                r->m_ulOwner = c.File.Owner;
            }
            r->m_bResponded = true;
        });
        return r;
    }

    public static UnmanagedGetPublishedFileDetailsResponse* ConstructGetPublishedFileDetailsResponse(UnmanagedGetPublishedFileDetailsResponse* r, ulong hResult) {
        *r = default;
        OnlineService.OnCompleted(hResult, r, c => {
            r->m_eResult = c.Result;
            r->m_nPublishedFileId = c.Id;
            PublishedItem item = c.Item;
            // Nothing in the service bans an item or gives it a URL: those fields stay zero.
            if (item != null) {
                // Both app ids are taken from the file's AppId; the item records no separate
                // consumer.
                r->m_nCreatorAppId = r->m_nConsumerAppId = item.File.AppId;
                Copy(item.Title, r->m_szTitle, 129);
                Copy(item.Description, r->m_szDescription, 8007);
                r->m_hFile = item.File.Handle;
                r->m_hPreviewFile = item.Preview.Handle;
                r->m_ulOwner = item.File.Owner;
                r->m_tCreated = item.TimeCreated;
                r->m_tUpdated = item.TimeUpdated;
                r->m_eVisibility = item.Visibility;
                // The tags are stored joined by commas. A 1,030-byte string keeps its first 1,024
                // bytes, and the flag is set to true.
                r->m_bTagsTruncated = Copy(item.Tags, r->m_szTags, 1025);
                Copy(item.File.Name, r->m_szFileName, 261);
                r->m_nFileSize = item.File.Size;
                r->m_nPreviewFileSize = item.Preview.Size;
            }
            r->m_bResponded = true;
        });
        return r;
    }

    /// <summary>Writes s into a zeroed field of size bytes, keeping the terminator; true if s was cut short.</summary>
    static bool Copy(string s, byte* field, int size) {
        // This relies on the field already being zero from the *r = default at construction, since
        // no terminator is written here. For "abc" with size 4, three bytes are copied and the
        // result is false; with size 3, two bytes are copied and the result is true.
        byte[] b = Encoding.UTF8.GetBytes(s);
        Marshal.Copy(b, 0, (IntPtr)field, Math.Min(b.Length, size - 1));
        return b.Length > size - 1;
    }

    /// <summary>Stops the pending completion of a response and frees its buffer.</summary>
    public static void ReleaseResponse(void* r) {
        // The registration is dropped before the free, so a pending completion can no longer write
        // into the buffer.
        OnlineService.Cancel(r);
        Marshal.FreeHGlobal((IntPtr)r);
    }

    /// <summary>
    /// The buffer r is not freed here. Only the vector's elements are released, after the
    /// completion has been cancelled.
    /// </summary>
    public static void DestroyEnumerateUserPublishedFilesResponse(UnmanagedEnumerateUserPublishedFilesResponse* r) {
        OnlineService.Cancel(r);
        r->m_PublishedFileIds.Destroy();
    }

    public static void DestroyEnumerateUserSubscribedFilesResponse(UnmanagedEnumerateUserSubscribedFilesResponse* r) {
        OnlineService.Cancel(r);
        r->m_PublishedFileIds.Destroy();
        r->m_TimesSubscribed.Destroy();
    }

    public static ulong[] ToUInt64Array(std.UInt64Vector* v) {
        // An empty vector gives an empty array and the loop never reads data(). The copy is what
        // makes the returned array outlive Destroy.
        ulong[] a = new ulong[v->size()];
        for (int i = 0; i < a.Length; i++)
            a[i] = v->data()[i];
        return a;
    }

    public static uint[] ToUInt32Array(std.UInt32Vector* v) {
        uint[] a = new uint[v->size()];
        for (int i = 0; i < a.Length; i++)
            a[i] = v->data()[i];
        return a;
    }

    /// <summary>Keeps a handle to remoteStorage in h and calls it back on the service's notifications.</summary>
    public static UnmanagedRemoteStorageEventHandler* ConstructRemoteStorageEventHandler(UnmanagedRemoteStorageEventHandler* h, RemoteStorage remoteStorage) {
        // A normal GCHandle keeps the RemoteStorage alive while native code holds it as an IntPtr.
        // It stays allocated until DestroyRemoteStorageEventHandler frees it.
        h->m_hRemoteStorage = GCHandle.ToIntPtr(GCHandle.Alloc(remoteStorage));
        // Listeners are keyed by the handler's address. Calling again with the same h replaces the
        // callbacks that were there.
        OnlineService.Listen((nint)h,
            id => Owner(h).TriggerUserSubscribedToFile(id),
            id => Owner(h).TriggerUserUnsubscribedFromFile(id),
            p => Owner(h).TriggerRemoteStorageAppSyncProgress(p));
        return h;
    }

    static RemoteStorage Owner(UnmanagedRemoteStorageEventHandler* h) {
        return (RemoteStorage)GCHandle.FromIntPtr(h->m_hRemoteStorage).Target;
    }

    public static void DestroyRemoteStorageEventHandler(UnmanagedRemoteStorageEventHandler* h) {
        // Unlisten comes first, so no notification resolves the handle after it has been freed.
        OnlineService.Unlisten((nint)h);
        GCHandle.FromIntPtr(h->m_hRemoteStorage).Free();
    }

    public static ISteamRemoteStorage* SteamRemoteStorage() {
        return OnlineService.RemoteStorage();
    }
}
