using System;
using System.Runtime.InteropServices;

namespace ServerConfig
{
    /// <summary>
    /// The 32-byte head of a bind file, laid out byte for byte as the file holds it.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 32)]
    internal struct _UPDATEFILEHEAD
    {
        [FieldOffset(5)] public int ProductID;
        [FieldOffset(9)] public ushort MaxVersion;
        [FieldOffset(11)] public ushort MinVersion;
    }
}
