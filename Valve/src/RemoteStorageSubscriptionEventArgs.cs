/*
 * Event data naming the published file that a subscription notification concerns.
 */
using System;

namespace Valve {
    public class RemoteStorageSubscriptionEventArgs : EventArgs {
        public ulong PublishedFileId { get; set; }
    }
}
