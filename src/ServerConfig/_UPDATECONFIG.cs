using System;
using System.Runtime.InteropServices;

namespace ServerConfig
{
    /// <summary>
    /// The 52-byte body of a bind file, following the head; the strings are zero-terminated ANSI.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 52)]
    internal unsafe struct _UPDATECONFIG
    {
        [FieldOffset(4)] public fixed sbyte SerialNumber[23];
        [FieldOffset(27)] public fixed sbyte AllocateNumber[13];
        [FieldOffset(40)] public int License;
        [FieldOffset(44)] public int Modules;
        [FieldOffset(48)] public int ListCode;
    }
}
