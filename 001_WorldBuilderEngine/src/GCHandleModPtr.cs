public struct GCHandleModPtr { }
