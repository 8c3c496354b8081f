using System;
using System.Runtime.InteropServices;

namespace ServerConfig
{
    /// <summary>
    /// Native server config filled by ServerConfigManage.SetConfig. Packed, so that SaveToFile
    /// writes its bytes as they stand here: strings are zero-terminated ANSI in 32-byte fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal unsafe struct CServerConfigManage
    {
        public bool IsValid;
        public bool WRWactive;
        public int UserID;
        public int LastUpdate;
        public int RegInfoChange;
        public sbyte HadRegisted;
        public int License;
        public int Recorded;
        public int LogoutTime;
        public int LogDays;
        public sbyte StartUpdHour;
        public sbyte StartUpdMin;
        public sbyte EndUpdHour;
        public sbyte EndUpdMin;
        public int Modules;
        public int Flags;
        public int ID;
        public int ListCode;
        public fixed sbyte mac1[32];
        public fixed sbyte mac2[32];
        public fixed sbyte SerialNumber[32];
        public fixed sbyte AllocateNumber[32];
        public fixed sbyte Code[32];
        public fixed sbyte Center[32];
    }
}
