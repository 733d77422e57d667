using System;
using System.Text;

namespace WorldBuilderEngine.Commands
{
    /// <summary>
    /// Writes the map's fixed-size C strings for the commands that change them. Text is written as
    /// UTF-8, cut at a whole character so that it fits with its terminator; the rest of the buffer
    /// is zeroed, as a cleared map keeps it.
    /// </summary>
    internal static unsafe class NativeString
    {
        public static void Write(sbyte* szDest, int iSize, string sText)
        {
            byte[] abyText = Encoding.UTF8.GetBytes(sText ?? string.Empty);
            int iLength = Math.Min(abyText.Length, iSize - 1);
            // Back off to the start of a character: UTF-8 continuation bytes are 10xxxxxx.
            while (iLength > 0 && iLength < abyText.Length && (abyText[iLength] & 0xC0) == 0x80)
            {
                --iLength;
            }

            for (int i = 0; i < iLength; ++i)
            {
                szDest[i] = (sbyte)abyText[i];
            }
            for (int i = iLength; i < iSize; ++i)
            {
                szDest[i] = 0;
            }
        }
    }
}
