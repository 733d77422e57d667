using System.Runtime.InteropServices;

/// <summary>
/// A GCHandle of a managed Mod, kept in native memory.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct GCHandleModPtr { }
