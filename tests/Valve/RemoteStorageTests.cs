/*
 * Tests the RemoteStorage wrapper's asynchronous calls. Each call's return value is wrapped in a
 * typed response object. OnlineService.RunCallbacks then completes the pending calls and raises
 * the storage events, and only after that may the test read a response's getters. A test therefore
 * always follows the same order: call, wrap, run the callbacks, then read. A helper checks that no
 * response arrives before the callbacks run and that every one has arrived after them. xUnit
 * builds a new instance for each test, so every test gets its own RemoteStorage and its own pair
 * of temp files, and Dispose releases both when the test ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valve;
using Xunit;

namespace ValveTests {
    /// <summary>
    /// The responses and events of the wrapper over the in-memory service stand-in. The service is
    /// one per process, so the tests stay in one class and run in turn.
    /// </summary>
    public sealed class RemoteStorageTests : IDisposable {
        /// <summary>
        /// Every test makes its calls and subscribes its events through this instance, and Dispose
        /// disposes it.
        /// </summary>
        readonly RemoteStorage storage = new RemoteStorage();
        /// <summary>
        /// GetTempFileName creates both files empty. The constructor then writes 8 bytes to the
        /// file and 7 bytes to the preview, which are the sizes the tests expect.
        /// </summary>
        readonly string file = Path.GetTempFileName(), preview = Path.GetTempFileName();
        readonly string[] tags = { "map", "test" };

        public RemoteStorageTests() {
            File.WriteAllText(file, "map data");
            File.WriteAllText(preview, "preview");
        }

        /// <summary>
        /// xUnit calls this after each test. It deletes the temp files so no test sees another's
        /// files.
        /// </summary>
        public void Dispose() {
            storage.Dispose();
            File.Delete(file);
            File.Delete(preview);
        }

        /// <summary>Runs the service's callbacks, checking that no response came before and every one after.</summary>
        static void RunCallbacks(params Func<bool>[] responded) {
            // If a response reported true here, the call would have completed without running the
            // callbacks, so none may do so.
            Assert.DoesNotContain(true, responded.Select(r => r()));
            OnlineService.RunCallbacks();
            Assert.DoesNotContain(false, responded.Select(r => r()));
        }

        /// <summary>
        /// Publishes the test file publicly and returns its id. Tests use this when they need an
        /// item that already exists.
        /// </summary>
        ulong Publish() {
            using PublishWorkshopFileResponse published = new PublishWorkshopFileResponse(storage.PublishWorkshopFile(file, preview, "Map", "A test map.", tags, RemoteStoragePublishedFileVisibility.Public));
            // The response must complete before it is disposed, or the id could not be read.
            RunCallbacks(published.HasResponded);
            return published.GetPublishedFileId();
        }

        [Fact]
        public void SharedFileDownloadsUnderItsHandle() {
            using FileShareResponse shared = new FileShareResponse(storage.FileShare(file));
            RunCallbacks(shared.HasResponded);
            Assert.Equal(Result.OK, shared.GetResult());

            using DownloadUgcResponse download = new DownloadUgcResponse(storage.DownloadUgc(shared.GetFileHandle()));
            RunCallbacks(download.HasResponded);
            // The download reports the size of "map data" (8 bytes), the full temp path it was
            // shared under, and the service's own app and user ids.
            Assert.Equal((Result.OK, shared.GetFileHandle(), OnlineService.AppId, 8, file, OnlineService.UserId),
                (download.GetResult(), download.GetFileHandle(), download.GetAppId(), download.GetSizeInBytes(), download.GetFileName(), download.GetSteamIDOwner()));
        }

        [Fact]
        public void SharingReportsSyncProgress() {
            List<RemoteStorageAppSyncProgressEventArgs> progress = new List<RemoteStorageAppSyncProgressEventArgs>();
            // The handler collects events as they are raised while the callbacks run.
            storage.AppSyncProgress += (s, e) => progress.Add(e);
            using FileShareResponse shared = new FileShareResponse(storage.FileShare(file));
            RunCallbacks(shared.HasResponded);
            RemoteStorageAppSyncProgressEventArgs p = Assert.Single(progress);
            // One event covers the whole 8-byte file, marked as an upload and 100 percent
            // complete.
            Assert.Equal((file, OnlineService.AppId, 8u, 100.0, true), (p.CurrentFile, p.AppID, p.BytesTransferredThisChunk, p.PercentComplete, p.Uploading));
        }

        [Fact]
        public void PublishGettersThrowUntilTheResponse() {
            using PublishWorkshopFileResponse published = new PublishWorkshopFileResponse(storage.PublishWorkshopFile(file, preview, "Map", "A test map.", tags, RemoteStoragePublishedFileVisibility.Public));
            // Before the callbacks run, both getters throw InvalidOperationException instead of
            // returning defaults.
            Assert.Throws<InvalidOperationException>(() => published.GetResult());
            Assert.Throws<InvalidOperationException>(() => published.GetPublishedFileId());
            RunCallbacks(published.HasResponded);
            Assert.Equal(Result.OK, published.GetResult());
            // The check asks only for a nonzero id, since the id's value is up to the service.
            Assert.NotEqual(0UL, published.GetPublishedFileId());
        }

        [Fact]
        public void DetailsReportTheUpdatedItem() {
            // The time window starts one second before the publish, so creation and update times
            // can be checked against it.
            DateTime start = DateTime.UtcNow.AddSeconds(-1);
            ulong id = Publish();
            using UpdatePublishedFileResponse updated = new UpdatePublishedFileResponse(storage.UpdatePublishedFile(id, file, preview, "New map", "Changed.", new[] { "new" }, RemoteStoragePublishedFileVisibility.Private));
            RunCallbacks(updated.HasResponded);
            Assert.Equal((Result.OK, id), (updated.GetResult(), updated.GetPublishedFileId()));

            using GetPublishedFileDetailsResponse d = new GetPublishedFileDetailsResponse(storage.GetPublishedFileDetails(id));
            RunCallbacks(d.HasResponded);
            Assert.Equal((Result.OK, id, OnlineService.AppId, OnlineService.AppId, "New map", "Changed.", OnlineService.UserId, RemoteStoragePublishedFileVisibility.Private),
                (d.GetResult(), d.GetPublishedFileId(), d.GetCreatorAppId(), d.GetConsumeAppId(), d.GetTitle(), d.GetDescription(), d.GetSteamIdOwner(), d.GetVisibility()));
            // The single tag comes back as "new", and the sizes are 8 and 7 bytes from the two
            // files. The URL is empty.
            Assert.Equal(("new", false, false, file, 8, 7, ""), (d.GetTags(), d.GetTagsTruncated(), d.GetBanned(), d.GetFilename(), d.GetFileSize(), d.GetPreviewImageFileSize(), d.GetUrl()));
            // The file and its preview are stored under different handles.
            Assert.NotEqual(d.GetFileHandle(), d.GetPreviewImageFileHandle());
            // The creation time must fall between the start and the update time, and the update
            // time between the start and now.
            Assert.InRange(d.GetTimeCreated(), start, d.GetTimeUpdated());
            Assert.InRange(d.GetTimeUpdated(), start, DateTime.UtcNow);
        }

        [Fact]
        public void MissingFileFailsTheCallAndMakesNoItem() {
            // The random name is never created, so this path does not exist.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            ulong id = Publish();
            using FileShareResponse shared = new FileShareResponse(storage.FileShare(missing));
            using PublishWorkshopFileResponse published = new PublishWorkshopFileResponse(storage.PublishWorkshopFile(missing, preview, "Lost", "", tags, RemoteStoragePublishedFileVisibility.Public));
            using UpdatePublishedFileResponse updated = new UpdatePublishedFileResponse(storage.UpdatePublishedFile(id, missing, preview, "Lost", "", tags, RemoteStoragePublishedFileVisibility.Public));
            using EnumerateUserPublishedFilesResponse list = new EnumerateUserPublishedFilesResponse(storage.EnumerateUserPublishedFiles(0));
            using GetPublishedFileDetailsResponse details = new GetPublishedFileDetailsResponse(storage.GetPublishedFileDetails(id));
            // All five calls are pending at once, and one run of the callbacks completes every one
            // of them.
            RunCallbacks(shared.HasResponded, published.HasResponded, updated.HasResponded, list.HasResponded, details.HasResponded);
            // Sharing, publishing and updating all fail when the file is missing.
            Assert.All(new[] { shared.GetResult(), published.GetResult(), updated.GetResult() }, r => Assert.Equal(Result.Fail, r));
            // No item was made by the failed publish, so the item from Publish is still the last
            // one listed.
            Assert.Equal(id, list.GetPublisherFileIds().Last());
            // The failed update left the title as "Map".
            Assert.Equal((Result.OK, "Map"), (details.GetResult(), details.GetTitle()));
        }

        [Fact]
        public void DisposedResponseIsNotWrittenLater() {
            ulong id = Publish();
            // The response is disposed before the callbacks run, so its call is still pending when
            // it goes.
            new DeletePublishedFileResponse(storage.DeletePublishedFile(id)).Dispose();
            // Made right after, this response may take the freed buffer; its call never completes.
            using DeletePublishedFileResponse pending = new DeletePublishedFileResponse(ulong.MaxValue);
            // The delete issued above completes here, but it must not mark the new response as
            // responded.
            OnlineService.RunCallbacks();
            Assert.False(pending.HasResponded());
        }

        [Fact]
        public void DisposingTwiceReleasesOnce() {
            // This instance makes no calls and is only disposed, twice, in the loop below.
            RemoteStorage other = new RemoteStorage();
            EnumerateUserPublishedFilesResponse published = new EnumerateUserPublishedFilesResponse(storage.EnumerateUserPublishedFiles(0));
            EnumerateUserSubscribedFilesResponse subscribed = new EnumerateUserSubscribedFilesResponse(storage.EnumerateUserSubscribedFiles(0));
            FileShareResponse shared = new FileShareResponse(storage.FileShare(file));
            RunCallbacks(published.HasResponded, subscribed.HasResponded, shared.HasResponded);
            // Every response type and the storage itself are disposed twice. The test passes as
            // long as no Dispose throws.
            foreach (IDisposable owner in new IDisposable[] { published, subscribed, shared, other }) {
                owner.Dispose();
                owner.Dispose();
            }
        }

        [Fact]
        public void EnumerationStartsAtTheStartIndex() {
            ulong first = Publish(), second = Publish();
            using EnumerateUserPublishedFilesResponse all = new EnumerateUserPublishedFilesResponse(storage.EnumerateUserPublishedFiles(0));
            RunCallbacks(all.HasResponded);
            int total = all.GetTotalResultsCount();
            using EnumerateUserPublishedFilesResponse last = new EnumerateUserPublishedFilesResponse(storage.EnumerateUserPublishedFiles((uint)total - 2));
            RunCallbacks(last.HasResponded);
            // From index 0, one page holds every item.
            Assert.Equal(total, all.GetPublisherFileIds().Length);
            // The total count is the full count, not the size of the smaller page.
            Assert.Equal((Result.OK, total), (last.GetResult(), last.GetTotalResultsCount()));
            // The last two items are the two just published, in the order they were published.
            Assert.Equal(new[] { first, second }, last.GetPublisherFileIds());
        }

        [Fact]
        public void SubscriptionsAreNotifiedAndEnumerated() {
            ulong id = Publish();
            List<ulong> subscribed = new List<ulong>(), unsubscribed = new List<ulong>();
            storage.UserSubscribedToFile += (s, e) => subscribed.Add(e.PublishedFileId);
            storage.UserUnsubscribedFromFile += (s, e) => unsubscribed.Add(e.PublishedFileId);
            // Subscription times come back in whole Unix seconds, so the window starts one second
            // early to keep the current second inside it.
            DateTime start = DateTime.UtcNow.AddSeconds(-1);

            using SubscribePublishedFileResponse subscribe = new SubscribePublishedFileResponse(storage.SubscribePublishedFile(id));
            using EnumerateUserSubscribedFilesResponse list = new EnumerateUserSubscribedFilesResponse(storage.EnumerateUserSubscribedFiles(0));
            RunCallbacks(subscribe.HasResponded, list.HasResponded);
            Assert.Equal((Result.OK, Result.OK), (subscribe.GetResult(), list.GetResult()));
            // The subscribe event fires once, with the item's id.
            Assert.Equal(new[] { id }, subscribed);
            Assert.Equal(list.GetTotalResultsCount(), list.GetPublisherFileIds().Length);
            // The subscription times are parallel to the ids, so the item's time sits at its id's
            // position.
            uint time = list.GetTimeSubscribed()[Array.IndexOf(list.GetPublisherFileIds(), id)];
            Assert.InRange(DateTimeOffset.FromUnixTimeSeconds(time).UtcDateTime, start, DateTime.UtcNow);

            using UnsubscribePublishedFileResponse unsubscribe = new UnsubscribePublishedFileResponse(storage.UnsubscribePublishedFile(id));
            RunCallbacks(unsubscribe.HasResponded);
            Assert.Equal(Result.OK, unsubscribe.GetResult());
            // The unsubscribe event also fires once, for the same id.
            Assert.Equal(new[] { id }, unsubscribed);
        }

        [Fact]
        public void DeletedIdIsUnknownToEveryCall() {
            ulong id = Publish();
            using DeletePublishedFileResponse deleted = new DeletePublishedFileResponse(storage.DeletePublishedFile(id));
            RunCallbacks(deleted.HasResponded);
            // The delete response reports the id it deleted.
            Assert.Equal((Result.OK, id), (deleted.GetResult(), deleted.GetPublishedFileId()));

            using GetPublishedFileDetailsResponse details = new GetPublishedFileDetailsResponse(storage.GetPublishedFileDetails(id));
            using SubscribePublishedFileResponse subscribe = new SubscribePublishedFileResponse(storage.SubscribePublishedFile(id));
            using UpdatePublishedFileResponse update = new UpdatePublishedFileResponse(storage.UpdatePublishedFile(id, file, preview, "Map", "A test map.", tags, RemoteStoragePublishedFileVisibility.Public));
            using UnsubscribePublishedFileResponse unsubscribe = new UnsubscribePublishedFileResponse(storage.UnsubscribePublishedFile(id));
            using DeletePublishedFileResponse again = new DeletePublishedFileResponse(storage.DeletePublishedFile(id));
            RunCallbacks(details.HasResponded, subscribe.HasResponded, update.HasResponded, unsubscribe.HasResponded, again.HasResponded);
            // After deletion, every call on the id fails, including a second delete.
            Assert.All(new[] { details.GetResult(), subscribe.GetResult(), update.GetResult(), unsubscribe.GetResult(), again.GetResult() }, r => Assert.Equal(Result.Fail, r));
        }
    }
}
