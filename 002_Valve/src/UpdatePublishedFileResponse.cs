using System;
using System.Runtime.InteropServices;

namespace Valve {
    public partial class UpdatePublishedFileResponse {
        private unsafe void ReleaseResponse() {
            // Frees the buffer that the constructor allocated.
            Marshal.FreeHGlobal(new IntPtr(m_Response));
        }
    }
}
