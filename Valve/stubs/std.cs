// Stand-in for the C++ standard library's vectors of 64- and 32-bit unsigned integers, outside
// code that is not part of this project. Each takes 16 bytes (a pointer to its elements and their
// count), the slot that the responses keep for it.
using System;
using System.Runtime.InteropServices;

namespace std {
    [StructLayout(LayoutKind.Sequential, Pack = 4, Size = 16)]
    unsafe struct UInt64Vector {
        ulong* m_first;
        int m_size;

        public int size() => m_size;

        public ulong* data() => m_first;

        public void assign(ulong[] values) {
            m_first = (ulong*)Marshal.AllocHGlobal(values.Length * sizeof(ulong));
            m_size = values.Length;
            for (int i = 0; i < m_size; i++)
                m_first[i] = values[i];
        }

        /// <summary>The destructor: frees the elements and leaves the vector empty.</summary>
        public void Destroy() {
            Marshal.FreeHGlobal((IntPtr)m_first);
            m_first = null;
            m_size = 0;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 4, Size = 16)]
    unsafe struct UInt32Vector {
        uint* m_first;
        int m_size;

        public int size() => m_size;

        public uint* data() => m_first;

        public void assign(uint[] values) {
            m_first = (uint*)Marshal.AllocHGlobal(values.Length * sizeof(uint));
            m_size = values.Length;
            for (int i = 0; i < m_size; i++)
                m_first[i] = values[i];
        }

        /// <summary>The destructor: frees the elements and leaves the vector empty.</summary>
        public void Destroy() {
            Marshal.FreeHGlobal((IntPtr)m_first);
            m_first = null;
            m_size = 0;
        }
    }
}
