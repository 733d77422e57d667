// Stand-in for the online service's client library (its remote storage and workshop interface,
// the completion of its calls, its notifications), outside code that is not part of this project.
// An in-memory service for one signed-in user of one app: each call stores what it is given and
// returns a new call handle; the call completes, and the notifications it causes go out, when
// RunCallbacks runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using static OnlineService;
using Listener = (System.Action<ulong> Subscribed, System.Action<ulong> Unsubscribed, SyncProgressCallback Progress);

public static unsafe class OnlineService {
    public const int ResultOK = 1, ResultFail = 2;
    public const uint AppId = 1000;
    public const ulong UserId = 1001;

    internal static readonly Dictionary<ulong, SharedFile> Files = new Dictionary<ulong, SharedFile>();
    internal static readonly List<PublishedItem> Items = new List<PublishedItem>();
    internal static readonly Dictionary<ulong, uint> Subscriptions = new Dictionary<ulong, uint>();
    static readonly List<Action> s_pending = new List<Action>();
    static readonly Dictionary<ulong, (nint Response, Action<CompletedCall> Completed)> s_waiting = new Dictionary<ulong, (nint, Action<CompletedCall>)>();
    static readonly Dictionary<nint, Listener> s_listeners = new Dictionary<nint, Listener>();
    static readonly ISteamRemoteStorage* s_remoteStorage = (ISteamRemoteStorage*)Marshal.AllocHGlobal(1);
    static ulong s_lastId;

    internal static ISteamRemoteStorage* RemoteStorage() => s_remoteStorage;

    /// <summary>Completes the calls made since the last run and sends their notifications, in order.</summary>
    public static void RunCallbacks() {
        Action[] pending = s_pending.ToArray();
        s_pending.Clear();
        foreach (Action a in pending)
            a();
    }

    /// <summary>Registers what to do for the response when the call completes.</summary>
    internal static void OnCompleted(ulong call, void* response, Action<CompletedCall> completed) => s_waiting[call] = ((nint)response, completed);

    /// <summary>Drops the pending completions of a response that is being released.</summary>
    internal static void Cancel(void* response) {
        foreach (ulong call in s_waiting.Where(w => w.Value.Response == (nint)response).Select(w => w.Key).ToArray())
            s_waiting.Remove(call);
    }

    internal static void Listen(nint listener, Action<ulong> subscribed, Action<ulong> unsubscribed, SyncProgressCallback progress) => s_listeners[listener] = (subscribed, unsubscribed, progress);

    internal static void Unlisten(nint listener) => s_listeners.Remove(listener);

    internal static ulong NewId() => ++s_lastId;

    internal static uint Now() => (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    internal static PublishedItem Find(ulong publishedFileId) => Items.Find(i => i.Id == publishedFileId);

    /// <summary>True if both files of an item are there to upload.</summary>
    internal static bool FilesExist(string file, string preview) => File.Exists(file) && File.Exists(preview);

    /// <summary>Returns a new call handle; the call completes with ResultOK if ok, else ResultFail.</summary>
    internal static ulong Start(bool ok, CompletedCall call) {
        ulong handle = NewId();
        call.Result = ok ? ResultOK : ResultFail;
        s_pending.Add(() => {
            if (s_waiting.TryGetValue(handle, out (nint Response, Action<CompletedCall> Completed) waiting) && s_waiting.Remove(handle))
                waiting.Completed(call);
        });
        return handle;
    }

    internal static void Notify(Action<Listener> send) => s_pending.Add(() => {
        foreach (Listener l in s_listeners.Values.ToArray())
            send(l);
    });

    /// <summary>Uploads a file: keeps it under a new content handle and reports the upload.</summary>
    internal static SharedFile Share(string name) {
        SharedFile file = new SharedFile { Handle = NewId(), Name = name, Size = (int)new FileInfo(name).Length, Owner = UserId, AppId = AppId };
        Files.Add(file.Handle, file);
        Notify(l => {
            RemoteStorageAppSyncProgress_t p = new RemoteStorageAppSyncProgress_t { AppId = AppId, BytesThisChunk = (uint)file.Size, PercentComplete = 100, Uploading = true };
            byte[] b = Encoding.UTF8.GetBytes(name);
            Marshal.Copy(b, 0, (IntPtr)p.CurrentFile, Math.Min(b.Length, 259));
            l.Progress(&p);
        });
        return file;
    }
}

/// <summary>The remote storage interface; the service's state is kept in OnlineService.</summary>
struct ISteamRemoteStorage {
    public ulong FileShare(string file) {
        bool found = File.Exists(file);
        return Start(found, new CompletedCall { Id = found ? Share(file).Handle : 0 });
    }

    public ulong PublishWorkshopFile(string file, string preview, string title, string description, string[] tags, int visibility) {
        if (!FilesExist(file, preview))
            return Start(false, new CompletedCall());
        PublishedItem item = new PublishedItem { Id = NewId(), TimeCreated = Now() };
        Items.Add(item);
        return UpdatePublishedFile(item.Id, file, preview, title, description, tags, visibility);
    }

    public ulong UpdatePublishedFile(ulong publishedFileId, string file, string preview, string title, string description, string[] tags, int visibility) {
        PublishedItem item = Find(publishedFileId);
        bool ok = item != null && FilesExist(file, preview);
        if (ok) {
            item.File = Share(file);
            item.Preview = Share(preview);
            item.Title = title;
            item.Description = description;
            item.Tags = string.Join(",", tags);
            item.Visibility = visibility;
            item.TimeUpdated = Now();
        }
        return Start(ok, new CompletedCall { Id = publishedFileId });
    }

    public ulong DeletePublishedFile(ulong publishedFileId) {
        return Start(Items.Remove(Find(publishedFileId)), new CompletedCall { Id = publishedFileId });
    }

    public ulong SubscribePublishedFile(ulong publishedFileId) {
        bool known = Find(publishedFileId) != null;
        if (known) {
            Subscriptions[publishedFileId] = Now();
            Notify(l => l.Subscribed(publishedFileId));
        }
        return Start(known, new CompletedCall { Id = publishedFileId });
    }

    public ulong UnsubscribePublishedFile(ulong publishedFileId) {
        bool subscribed = Subscriptions.Remove(publishedFileId);
        if (subscribed)
            Notify(l => l.Unsubscribed(publishedFileId));
        return Start(subscribed, new CompletedCall { Id = publishedFileId });
    }

    public ulong EnumerateUserPublishedFiles(uint startIndex) {
        return Start(true, new CompletedCall { Total = Items.Count, Ids = Items.Skip((int)startIndex).Select(i => i.Id).ToArray() });
    }

    public ulong EnumerateUserSubscribedFiles(uint startIndex) {
        return Start(true, new CompletedCall { Total = Subscriptions.Count, Ids = Subscriptions.Keys.Skip((int)startIndex).ToArray(), Times = Subscriptions.Values.Skip((int)startIndex).ToArray() });
    }

    public ulong DownloadUGC(ulong content) {
        Files.TryGetValue(content, out SharedFile file);
        return Start(file != null, new CompletedCall { Id = content, File = file });
    }

    public ulong GetPublishedFileDetails(ulong publishedFileId) {
        PublishedItem item = Find(publishedFileId);
        return Start(item != null, new CompletedCall { Id = publishedFileId, Item = item });
    }
}

/// <summary>The block a sync-progress notification points to.</summary>
[StructLayout(LayoutKind.Explicit, Size = 288)]
public unsafe struct RemoteStorageAppSyncProgress_t {
    [FieldOffset(0)] public fixed byte CurrentFile[260];
    [FieldOffset(260)] public uint AppId;
    [FieldOffset(264)] public uint BytesThisChunk;
    [FieldOffset(272)] public double PercentComplete;
    [FieldOffset(280)] public bool Uploading;
}

unsafe delegate void SyncProgressCallback(RemoteStorageAppSyncProgress_t* progress);

/// <summary>A shared file, under its content handle.</summary>
class SharedFile {
    public ulong Handle, Owner;
    public string Name;
    public int Size;
    public uint AppId;
}

class PublishedItem {
    public ulong Id;
    public SharedFile File, Preview;
    public string Title, Description, Tags;
    public int Visibility;
    public uint TimeCreated, TimeUpdated;
}

/// <summary>What a completed call reports: its result, the handle or id it concerns, and what it found.</summary>
class CompletedCall {
    public int Result, Total;
    public ulong Id;
    public SharedFile File;
    public PublishedItem Item;
    public ulong[] Ids;
    public uint[] Times;
}
