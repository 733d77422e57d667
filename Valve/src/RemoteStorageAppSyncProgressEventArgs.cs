/*
 * The managed form of a sync-progress notification, carried as event data with settable
 * properties.
 */
using System;

namespace Valve {
    public class RemoteStorageAppSyncProgressEventArgs : EventArgs {
        public string CurrentFile { get; set; }

        public uint AppID { get; set; }

        public uint BytesTransferredThisChunk { get; set; }

        public double PercentComplete { get; set; }

        public bool Uploading { get; set; }
    }
}
