using System;

/// <summary>
/// The native event handler of a RemoteStorage: a handle that keeps the RemoteStorage it calls back.
/// </summary>
struct UnmanagedRemoteStorageEventHandler {
    public IntPtr m_hRemoteStorage;
}
