/*
 * Wraps a native remote-storage interface for sharing, publishing, updating, deleting, subscribing
 * to, listing and downloading user files, and for reading the outcome of each request.
 * RemoteStorage starts a request and returns a 64-bit call handle. A caller builds the response
 * class of the same name from that handle, polls HasResponded, and then reads the result fields.
 * Each response object allocates a fixed-size unmanaged block and lets a native constructor fill
 * it. Its getters then read straight from fixed byte offsets: a flag byte at 0, a Result code at
 * 4, and request-specific fields after that. RemoteStorage also builds a native event handler with
 * a reference to itself, and raises subscription and sync-progress events through its public
 * Trigger methods.
 */
using System;
using System.Runtime.InteropServices;

namespace Valve {
    public partial class FileShareResponse : IDisposable {
        /// <summary>
        /// Holds the pointer returned by the native constructor. Every getter dereferences it
        /// directly, so it must not be null when they run.
        /// </summary>
        unsafe UnmanagedFileShareResponse* m_Response;

        public unsafe FileShareResponse(ulong hResult) {
            // Reserves 48 bytes for the native object. The native constructor receives this block
            // and the call handle, and the pointer it returns is what the getters read.
            UnmanagedFileShareResponse* pResponse = (UnmanagedFileShareResponse*)Marshal.AllocHGlobal(48).ToPointer();

            try {
                m_Response = pResponse != null ? Native.ConstructFileShareResponse(pResponse, hResult) : null;
            } catch (Exception) {
                // If the native constructor throws, the block is freed and the exception rethrown.
                // A failed construction therefore leaks no unmanaged memory and produces no object
                // that needs disposing.
                Marshal.FreeHGlobal(new IntPtr(pResponse));

                throw;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool HasResponded() {
            // Only the first byte is tested, and any nonzero value counts as responded. The other
            // getters in this class do not check it, so call this first and read fields only after
            // it returns true.
            return *(byte*)m_Response != 0;
        }

        public unsafe Result GetResult() {
            // The 32-bit value at offset 4 is cast straight to Result with no range check. A code
            // with no named member still comes back as an enum value.
            return (Result)(*(int*)((nint)m_Response + 4));
        }

        public unsafe ulong GetFileHandle() {
            // Reads the 8 bytes at offset 8 as a signed long and reinterprets them as ulong, so no
            // bits are lost; a stored -1 becomes 18446744073709551615.
            return (ulong)(*(long*)((nint)m_Response + 8));
        }

        /// <summary>
        /// Native memory is released only when disposing is true, that is, through Dispose().
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing)
                ReleaseResponse();
        }

        public void Dispose() {
            Dispose(true);
            // SuppressFinalize stops the runtime from finalizing an object that has already been
            // disposed.
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class PublishWorkshopFileResponse : IDisposable {
        unsafe UnmanagedPublishWorkshopFileResponse* m_Response;

        public unsafe PublishWorkshopFileResponse(ulong hResult) {
            // Same 48-byte layout as the file-share response: flag, Result, then a 64-bit id at
            // offset 8.
            UnmanagedPublishWorkshopFileResponse* pResponse = (UnmanagedPublishWorkshopFileResponse*)Marshal.AllocHGlobal(48).ToPointer();

            try {
                m_Response = pResponse != null ? Native.ConstructPublishWorkshopFileResponse(pResponse, hResult) : null;
            } catch(Exception) {
                Marshal.FreeHGlobal(new IntPtr(pResponse));

                throw;
            }
        }

        public unsafe Result GetResult() {
            // Unlike the other response types here, this one refuses to read fields before the
            // flag byte is set. It throws InvalidOperationException rather than returning whatever
            // the block holds.
            if (*(byte*)m_Response == 0) {
                throw new InvalidOperationException("Response has not finished responding.");
            }

            return (Result)(*(int*)((nint)m_Response + 4));
        }

        public unsafe ulong GetPublishedFileId() {
            // The same guard as GetResult, so the id is only read once the flag byte is nonzero.
            if (*(byte*)m_Response == 0) {
                throw new InvalidOperationException("Response has not finished responding.");
            }

            return (ulong)(*(long*)((nint)m_Response + 8));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool HasResponded() {
            return *(byte*)m_Response != 0;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing)
                ReleaseResponse();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class DeletePublishedFileResponse : IDisposable {
        unsafe UnmanagedDeletePublishedFileResponse* m_Response;

        public unsafe DeletePublishedFileResponse(ulong hResult) {
            // A delete result carries the same three fields at the same offsets as the publish
            // result, and takes the same 48 bytes.
            UnmanagedDeletePublishedFileResponse* pResponse = (UnmanagedDeletePublishedFileResponse*)Marshal.AllocHGlobal(48).ToPointer();

            try {
                m_Response = pResponse != null ? Native.ConstructDeletePublishedFileResponse(pResponse, hResult) : null;
            } catch (Exception) {
                Marshal.FreeHGlobal(new IntPtr(pResponse));

                throw;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool HasResponded() {
            return *(byte*)m_Response != 0;
        }

        public unsafe Result GetResult() {
            return (Result)(*(int*)((nint)m_Response + 4));
        }

        public unsafe ulong GetPublishedFileId() {
            // Gives back the id stored at offset 8 by the native side, not the id the caller
            // passed to the delete request.
            return (ulong)(*(long*)((nint)m_Response + 8));
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing)
                ReleaseResponse();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class SubscribePublishedFileResponse : IDisposable {
        unsafe UnmanagedSubscribePublishedFileResponse* m_Response;

        public unsafe SubscribePublishedFileResponse(ulong hResult) {
            // Only 40 bytes here, because this response exposes just the flag and the Result and
            // has no 64-bit id at offset 8.
            UnmanagedSubscribePublishedFileResponse* pResponse = (UnmanagedSubscribePublishedFileResponse*)Marshal.AllocHGlobal(40).ToPointer();

            try {
                m_Response = pResponse != null ? Native.ConstructSubscribePublishedFileResponse(pResponse, hResult) : null;
            } catch (Exception) {
                Marshal.FreeHGlobal(new IntPtr(pResponse));

                throw;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool HasResponded() {
            return *(byte*)m_Response != 0;
        }

        public unsafe Result GetResult() {
            return (Result)(*(int*)((nint)m_Response + 4));
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing)
                ReleaseResponse();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Unlike the partial response classes, this class frees its own block in CleanUp, because it
    /// holds a native vector of ids that the native destructor must release.
    /// </summary>
    public class EnumerateUserPublishedFilesResponse : IDisposable {
        unsafe UnmanagedEnumerateUserPublishedFilesResponse* m_Response;

        public unsafe EnumerateUserPublishedFilesResponse(ulong hResult) {
            // 64 bytes hold the flag, Result, count and one native vector starting at offset 12.
            UnmanagedEnumerateUserPublishedFilesResponse* pResponse = (UnmanagedEnumerateUserPublishedFilesResponse*)Marshal.AllocHGlobal(64).ToPointer();

            try {
                m_Response = pResponse != null ? Native.ConstructEnumerateUserPublishedFilesResponse(pResponse, hResult) : null;
            } catch (Exception) {
                Marshal.FreeHGlobal(new IntPtr(pResponse));

                throw;
            }
        }

        private unsafe void CleanUp() {
            UnmanagedEnumerateUserPublishedFilesResponse* pResponse = m_Response;

            if (pResponse != null) {
                // The native destructor runs before FreeHGlobal because it still needs the block
                // allocated to tear down the object inside it.
                Native.DestroyEnumerateUserPublishedFilesResponse(pResponse);
                Marshal.FreeHGlobal(new IntPtr(pResponse));
                // Clearing the field makes a second Dispose a no-op. The getters must only be used
                // before Dispose.
                m_Response = null;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool HasResponded() {
            return *(byte*)m_Response != 0;
        }

        public unsafe Result GetResult() {
            return (Result)(*(int*)((nint)m_Response + 4));
        }

        public unsafe int GetTotalResultsCount() {
            // A 32-bit count stored apart from the id vector below; nothing here compares it with
            // the vector's length.
            return *(int*)((nint)m_Response + 8);
        }

        public unsafe ulong[] GetPublisherFileIds() {
            // The vector sits at offset 12, right after the 4-byte count at 8, and
            // Native.ToUInt64Array turns it into a managed array.
            return Native.ToUInt64Array((std.UInt64Vector*)((nint)m_Response + 12));
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing)
                CleanUp();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public class EnumerateUserSubscribedFilesResponse: IDisposable {
        unsafe UnmanagedEnumerateUserSubscribedFilesResponse* m_Response;

        public unsafe EnumerateUserSubscribedFilesResponse(ulong hResult) {
            // 80 bytes, enough for a second native vector after the first.
            UnmanagedEnumerateUserSubscribedFilesResponse* pResponse = (UnmanagedEnumerateUserSubscribedFilesResponse*)Marshal.AllocHGlobal(80).ToPointer();

            try {
                m_Response = pResponse != null ? Native.ConstructEnumerateUserSubscribedFilesResponse(pResponse, hResult) : null;
            } catch(Exception) {
                Marshal.FreeHGlobal(new IntPtr(pResponse));

                throw;
            }
        }

        private unsafe void CleanUp() {
            UnmanagedEnumerateUserSubscribedFilesResponse* pResponse = m_Response;

            if (pResponse != null) {
                // Destroy first, then free, then clear the field, in the same order and for the
                // same reason as in the published-files response.
                Native.DestroyEnumerateUserSubscribedFilesResponse(pResponse);
                Marshal.FreeHGlobal(new IntPtr(pResponse));
                m_Response = null;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool HasResponded() {
            return *(byte*)m_Response != 0;
        }

        public unsafe Result GetResult() {
            return (Result)(*(int*)((nint)m_Response + 4));
        }

        public unsafe int GetTotalResultsCount() {
            return *(int*)((nint)m_Response + 8);
        }

        public unsafe ulong[] GetPublisherFileIds() {
            // Same layout as the published-files listing up to this point: count at 8, id vector
            // at 12.
            return Native.ToUInt64Array((std.UInt64Vector*)((nint)m_Response + 12));
        }

        public unsafe uint[] GetTimeSubscribed() {
            // The second vector starts 16 bytes after the first (offsets 12 and 28).
            return Native.ToUInt32Array((std.UInt32Vector*)((nint)m_Response + 28));
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing)
                CleanUp();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class UnsubscribePublishedFileResponse : IDisposable {
        unsafe UnmanagedUnsubscribePublishedFileResponse* m_Response;

        public unsafe UnsubscribePublishedFileResponse(ulong hResult) {
            // 40 bytes, the same size as the subscribe response, since only the flag and Result
            // are read.
            UnmanagedUnsubscribePublishedFileResponse* pResponse = (UnmanagedUnsubscribePublishedFileResponse*)Marshal.AllocHGlobal(40).ToPointer();

            try {
                m_Response = pResponse != null ? Native.ConstructUnsubscribePublishedFileResponse(pResponse, hResult) : null;
            } catch(Exception) {
                Marshal.FreeHGlobal(new IntPtr(pResponse));

                throw;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool HasResponded() {
            return *(byte*)m_Response != 0;
        }

        public unsafe Result GetResult() {
            return (Result)(*(int*)((nint)m_Response + 4));
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing)
                ReleaseResponse();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class UpdatePublishedFileResponse : IDisposable {
        unsafe UnmanagedUpdatePublishedFileResponse* m_Response;

        public unsafe UpdatePublishedFileResponse(ulong hResult) {
            UnmanagedUpdatePublishedFileResponse* pResponse = (UnmanagedUpdatePublishedFileResponse*)Marshal.AllocHGlobal(48).ToPointer();

            try {
                // The native constructor for update responses fills a 48-byte block with the same
                // flag, Result and id offsets as publish.
                m_Response = pResponse != null ? Native.ConstructUpdatePublishedFileResponse(pResponse, hResult) : null;
            } catch(Exception) {
                Marshal.FreeHGlobal(new IntPtr(pResponse));

                throw;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool HasResponded() {
            return *(byte*)m_Response != 0;
        }

        public unsafe Result GetResult() {
            return (Result)(*(int*)((nint)m_Response + 4));
        }

        public unsafe ulong GetPublishedFileId() {
            return (ulong)(*(long*)((nint)m_Response + 8));
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing)
                ReleaseResponse();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class DownloadUgcResponse : IDisposable {
        unsafe UnmanagedDownloadUGCResponse* m_Response;

        public unsafe DownloadUgcResponse(ulong hResult) {
            // 328 bytes cover the flag, Result, handle, two 32-bit fields, a fixed name buffer and
            // the owner id at 288.
            UnmanagedDownloadUGCResponse* pResponse = (UnmanagedDownloadUGCResponse*)Marshal.AllocHGlobal(328).ToPointer();

            try {
                m_Response = pResponse != null ? Native.ConstructDownloadUGCResponse(pResponse, hResult) : null;
            } catch(Exception) {
                Marshal.FreeHGlobal(new IntPtr(pResponse));

                throw;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool HasResponded() {
            return *(byte*)m_Response != 0;
        }

        public unsafe Result GetResult() {
            return (Result)(*(int*)((nint)m_Response + 4));
        }

        public unsafe ulong GetFileHandle() {
            return (ulong)(*(long*)((nint)m_Response + 8));
        }

        public unsafe uint GetAppId() {
            // Offsets 16 and 20 hold two 32-bit fields packed right after the 64-bit handle.
            return (uint)(*(int*)((nint)m_Response + 16));
        }

        public unsafe int GetSizeInBytes() {
            return *(int*)((nint)m_Response + 20);
        }

        public unsafe string GetFileName() {
            // Reads a zero-terminated byte string starting at offset 24. The owner id at 288
            // limits this field to 264 bytes.
            return new string((sbyte*)((nint)m_Response + 24));
        }

        public unsafe ulong GetSteamIDOwner() {
            // Reinterpreted from a signed long like the other 64-bit getters, so all 64 bits
            // survive.
            return (ulong)(*(long*)((nint)m_Response + 288));
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing)
                ReleaseResponse();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    public partial class GetPublishedFileDetailsResponse : IDisposable {
        unsafe UnmanagedGetPublishedFileDetailsResponse* m_Response;

        public unsafe GetPublishedFileDetailsResponse(ulong hResult) {
            // 9784 bytes cover every field below, the last being the URL text that starts at 9492.
            UnmanagedGetPublishedFileDetailsResponse* pResponse = (UnmanagedGetPublishedFileDetailsResponse*)Marshal.AllocHGlobal(9784).ToPointer();

            try {
                m_Response = pResponse != null ? Native.ConstructGetPublishedFileDetailsResponse(pResponse, hResult) : null;
            } catch (Exception) {
                Marshal.FreeHGlobal(new IntPtr(pResponse));

                throw;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool HasResponded() {
            return *(byte*)m_Response != 0;
        }

        public unsafe Result GetResult() {
            return (Result)(*(int*)((nint)m_Response + 4));
        }

        public unsafe ulong GetPublishedFileId() {
            return (ulong)(*(long*)((nint)m_Response + 8));
        }

        public unsafe uint GetCreatorAppId() {
            return (uint)(*(int*)((nint)m_Response + 16));
        }

        public unsafe uint GetConsumeAppId() {
            return (uint)(*(int*)((nint)m_Response + 20));
        }

        public unsafe string GetTitle() {
            // The title occupies bytes 24 through 152, which is at most 129 bytes including its
            // zero terminator.
            return new string((sbyte*)((nint)m_Response + 24));
        }

        public unsafe string GetDescription() {
            // The description starts at 153, an odd offset right after the title, and runs up to
            // the handle fields at 8160.
            return new string((sbyte*)((nint)m_Response + 153));
        }

        public unsafe ulong GetFileHandle() {
            return (ulong)(*(long*)((nint)m_Response + 8160));
        }

        public unsafe ulong GetPreviewImageFileHandle() {
            return (ulong)(*(long*)((nint)m_Response + 8168));
        }

        public unsafe ulong GetSteamIdOwner() {
            return (ulong)(*(long*)((nint)m_Response + 8176));
        }

        public unsafe DateTime GetTimeCreated() {
            // The stored 32-bit value counts seconds from the Unix epoch. Adding 11644473600
            // seconds shifts it to the 1601 base that FromFileTimeUtc expects, and TicksPerSecond
            // turns seconds into 100 ns ticks. A stored 0 gives 116444736000000000 ticks, which is
            // the Unix epoch. The sum is long because of the literal, so even the largest uint
            // gives about 1.6e17 ticks, with no overflow.
            return DateTime.FromFileTimeUtc((((*(uint*)((nint)m_Response + 8184)) + 11644473600) * TimeSpan.TicksPerSecond));
        }

        public unsafe DateTime GetTimeUpdated() {
            // Same conversion as GetTimeCreated, applied to the field 4 bytes later.
            return DateTime.FromFileTimeUtc((((*(uint*)((nint)m_Response + 8188)) + 11644473600) * TimeSpan.TicksPerSecond));
        }

        public unsafe RemoteStoragePublishedFileVisibility GetVisibility() {
            // Cast without validation, like Result, so an unknown value passes through unchanged.
            return (RemoteStoragePublishedFileVisibility)(*(int*)((nint)m_Response + 8192));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetBanned() {
            // One byte right after the 4-byte visibility field; any nonzero value reads as true.
            return *(byte*)((nint)m_Response + 8196) != 0;
        }

        public unsafe string GetTags() {
            // The tags text runs from 8197 up to the truncation flag at 9222, a field of 1025
            // bytes.
            return new string((sbyte*)((nint)m_Response + 8197));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetTagsTruncated() {
            return *(byte*)((nint)m_Response + 9222) != 0;
        }

        public unsafe string GetFilename() {
            // The file name runs from 9223 up to the size fields at 9484, a field of 261 bytes.
            return new string((sbyte*)((nint)m_Response + 9223));
        }

        public unsafe int GetFileSize() {
            return *(int*)((nint)m_Response + 9484);
        }

        public unsafe int GetPreviewImageFileSize() {
            return *(int*)((nint)m_Response + 9488);
        }

        public unsafe string GetUrl() {
            // The URL runs from 9492 to the end of the 9784-byte block, at most 292 bytes.
            return new string((sbyte*)((nint)m_Response + 9492));
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing)
                ReleaseResponse();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Starts remote-storage requests and raises events for subscription changes and sync progress.
    /// It owns an unmanaged event-handler object for its whole lifetime.
    /// </summary>
    public class RemoteStorage : IDisposable {
        unsafe UnmanagedRemoteStorageEventHandler* m_unmanagedSubscriptionEventHandler;

        public unsafe RemoteStorage() {
            // 64 bytes for the native event handler, freed in CleanUp.
            UnmanagedRemoteStorageEventHandler* pRemoteStorageEventHandler = (UnmanagedRemoteStorageEventHandler*)Marshal.AllocHGlobal(64).ToPointer();

            try {
                // Passes this instance to the native handler constructor, which ties the handler
                // to this object's Trigger methods and events.
                m_unmanagedSubscriptionEventHandler = pRemoteStorageEventHandler != null ? Native.ConstructRemoteStorageEventHandler(pRemoteStorageEventHandler, this) : null;
            } catch (Exception) {
                Marshal.FreeHGlobal(new IntPtr(pRemoteStorageEventHandler));

                throw;
            }
        }

        private unsafe void CleanUp() {
            UnmanagedRemoteStorageEventHandler* pHandler = m_unmanagedSubscriptionEventHandler;

            if (pHandler != null) {
                // The native destructor runs before the block is freed, and the field is cleared
                // afterwards, so disposing twice does nothing.
                Native.DestroyRemoteStorageEventHandler(pHandler);
                Marshal.FreeHGlobal(new IntPtr(pHandler));
                m_unmanagedSubscriptionEventHandler = null;
            }
        }

        public event EventHandler<RemoteStorageSubscriptionEventArgs> UserSubscribedToFile;

        public event EventHandler<RemoteStorageSubscriptionEventArgs> UserUnsubscribedFromFile;

        public event EventHandler<RemoteStorageAppSyncProgressEventArgs> AppSyncProgress;

        public void TriggerUserSubscribedToFile(ulong publishedFileId) {
            RemoteStorageSubscriptionEventArgs args = new RemoteStorageSubscriptionEventArgs();

            args.PublishedFileId = publishedFileId;

            // Copying the delegate to a local first means a handler removed between the null test
            // and the call cannot make the invocation hit null.
            EventHandler<RemoteStorageSubscriptionEventArgs> ev = UserSubscribedToFile;

            if (ev != null)
                ev(this, args);
        }

        public void TriggerUserUnsubscribedFromFile(ulong publishedFileId) {
            RemoteStorageSubscriptionEventArgs args = new RemoteStorageSubscriptionEventArgs();

            args.PublishedFileId = publishedFileId;

            // Same local-copy pattern as TriggerUserSubscribedToFile.
            EventHandler<RemoteStorageSubscriptionEventArgs> ev = UserUnsubscribedFromFile;

            if (ev != null)
                ev(this, args);
        }

        /// <summary>
        /// Reads a native progress record by fixed offsets: the file name at 0, the app id at 260,
        /// the chunk byte count at 264, a double percentage at 272, and an upload flag at 280.
        /// </summary>
        public unsafe void TriggerRemoteStorageAppSyncProgress(RemoteStorageAppSyncProgress_t* data) {
            RemoteStorageAppSyncProgressEventArgs args = new RemoteStorageAppSyncProgressEventArgs();
            // The name is read as a zero-terminated byte string from offset 0. The app id at 260
            // limits it to 260 bytes.
            args.CurrentFile = new string((sbyte*)data);
            args.AppID = (uint)(*(int*)((nint)data + 260));
            args.BytesTransferredThisChunk = (uint)(*(int*)((nint)data + 264));
            // The double starts at 272, the first 8-byte boundary after the two 32-bit fields that
            // end at 268.
            args.PercentComplete = *(double*)((nint)data + 272);
            args.Uploading = (*(byte*)((nint)data + 280) != 0);
            EventHandler<RemoteStorageAppSyncProgressEventArgs> ev = AppSyncProgress;

            if (ev != null)
                ev(this, args);
        }

        private unsafe ISteamRemoteStorage* GetRemoteStorage() {
            // Fetched again on every request rather than cached, so each call sees the interface
            // the native side currently returns.
            ISteamRemoteStorage* p = Native.SteamRemoteStorage();

            if (p == null) {
                // Every request method goes through here, so none of them makes a native call when
                // the interface is unavailable; each throws NullReferenceException instead.
                throw new NullReferenceException("Could not obtain RemoteStorage interface.");
            }
            return p;
        }

        // Each of these starts a call and returns its handle, for the response of the same name.

        public unsafe ulong FileShare(string fileName) {
            return GetRemoteStorage()->FileShare(fileName);
        }

        public unsafe ulong PublishWorkshopFile(string file, string previewFile, string title, string description, string[] tags, RemoteStoragePublishedFileVisibility visibility) {
            // Visibility crosses to native code as its underlying int value, and the tags array is
            // passed unchanged.
            return GetRemoteStorage()->PublishWorkshopFile(file, previewFile, title, description, tags, (int)visibility);
        }

        public unsafe ulong DeletePublishedFile(ulong publishedFileId) {
            return GetRemoteStorage()->DeletePublishedFile(publishedFileId);
        }

        public unsafe ulong SubscribePublishedFile(ulong publishedFileId) {
            return GetRemoteStorage()->SubscribePublishedFile(publishedFileId);
        }

        public unsafe ulong UnsubscribePublishedFile(ulong publishedFileId) {
            return GetRemoteStorage()->UnsubscribePublishedFile(publishedFileId);
        }

        public unsafe ulong UpdatePublishedFile(ulong publishedFileId, string file, string previewFile, string title, string description, string[] tags, RemoteStoragePublishedFileVisibility visibility) {
            // Takes the same arguments as PublishWorkshopFile, plus the id of the file to change.
            return GetRemoteStorage()->UpdatePublishedFile(publishedFileId, file, previewFile, title, description, tags, (int)visibility);
        }

        public unsafe ulong EnumerateUserPublishedFiles(uint startIndex) {
            // startIndex is passed through unchanged as the position to start the listing from.
            return GetRemoteStorage()->EnumerateUserPublishedFiles(startIndex);
        }

        public unsafe ulong EnumerateUserSubscribedFiles(uint startIndex) {
            return GetRemoteStorage()->EnumerateUserSubscribedFiles(startIndex);
        }

        public unsafe ulong DownloadUgc(ulong contentHandle) {
            return GetRemoteStorage()->DownloadUGC(contentHandle);
        }

        public unsafe ulong GetPublishedFileDetails(ulong publishedFileId) {
            return GetRemoteStorage()->GetPublishedFileDetails(publishedFileId);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing)
                CleanUp();
        }

        public void Dispose() {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
