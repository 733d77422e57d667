namespace Valve {
    /// <summary>
    /// Who may see a published file.
    /// </summary>
    public enum RemoteStoragePublishedFileVisibility {
        Public = 0,
        FriendsOnly = 1,
        Private = 2
    }
}
