// Shares and publishes a file through the wrapper (over the in-memory service stand-in), lists the
// user's published files, reads the item's details, then subscribes to it and prints the
// notification.
using System;
using System.IO;
using Valve;

static class Program {
    /// <summary>Runs the service's callbacks, as a program's main loop would, until the response has come.</summary>
    static void Wait(Func<bool> responded) {
        while (!responded())
            OnlineService.RunCallbacks();
    }

    static void Main() {
        string map = Path.Combine(Path.GetTempPath(), "example.map"), preview = Path.Combine(Path.GetTempPath(), "example.png");
        File.WriteAllText(map, "a small map");
        File.WriteAllText(preview, "a preview");

        using RemoteStorage storage = new RemoteStorage();
        storage.UserSubscribedToFile += (s, e) => Console.WriteLine($"Notified: subscribed to {e.PublishedFileId}");

        using FileShareResponse shared = new FileShareResponse(storage.FileShare(map));
        Wait(shared.HasResponded);
        Console.WriteLine($"Shared {map}: {shared.GetResult()}, content handle {shared.GetFileHandle()}");

        using PublishWorkshopFileResponse published = new PublishWorkshopFileResponse(storage.PublishWorkshopFile(map, preview, "Example map", "A small map.", new[] { "map", "example" }, RemoteStoragePublishedFileVisibility.Public));
        Wait(published.HasResponded);
        ulong id = published.GetPublishedFileId();
        Console.WriteLine($"Published: {published.GetResult()}, id {id}");

        using EnumerateUserPublishedFilesResponse list = new EnumerateUserPublishedFilesResponse(storage.EnumerateUserPublishedFiles(0));
        Wait(list.HasResponded);
        Console.WriteLine($"Published files ({list.GetTotalResultsCount()}): {string.Join(", ", list.GetPublisherFileIds())}");

        using GetPublishedFileDetailsResponse details = new GetPublishedFileDetailsResponse(storage.GetPublishedFileDetails(id));
        Wait(details.HasResponded);
        Console.WriteLine($"Details: \"{details.GetTitle()}\", tags {details.GetTags()}, {details.GetVisibility()}, {details.GetFileSize()} bytes, created {details.GetTimeCreated():u}");

        using SubscribePublishedFileResponse subscribed = new SubscribePublishedFileResponse(storage.SubscribePublishedFile(id));
        Wait(subscribed.HasResponded);
        Console.WriteLine($"Subscribed: {subscribed.GetResult()}");
    }
}
