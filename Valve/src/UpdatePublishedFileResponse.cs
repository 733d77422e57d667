namespace Valve {
    public partial class UpdatePublishedFileResponse {
        private unsafe void ReleaseResponse() {
            // Stops the pending completion, then frees the buffer that the constructor allocated.
            Native.ReleaseResponse(m_Response);
            m_Response = null;
        }
    }
}
