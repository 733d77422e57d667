namespace Valve {
    /// <summary>
    /// The outcome of a call, as the service reports it in a response.
    /// </summary>
    public enum Result {
        OK = 1,
        Fail = 2
    }
}
