/*
 * Works on native memory through raw pointers: a byte fill, release of HGlobal buffers, reading a
 * bind file into its head and body structs, writing a CServerConfigManage's raw bytes to a file,
 * and one setter per config field. Failures come back as integer codes, since every file access
 * catches its exceptions. String setters route through strncpy, so a field filled by a setter is
 * always zero-terminated when SaveToFile writes it. The caller owns every pointer passed in; only
 * delete and DeleteManage free memory.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ServerConfig
{
    /// <summary>
    /// The native half that BindFileManage and ServerConfigManage call: buffer helpers, the bind
    /// file reader, and the setters and writer of CServerConfigManage.
    /// </summary>
    internal static unsafe class Module1
    {
        /// <summary>
        /// Stores only the low byte of value, so 0x1FF writes 0xFF into each byte; a count of zero
        /// or less writes nothing.
        /// </summary>
        internal static void memset(void* dest, int value, int count)
        {
            byte* p = (byte*) dest;
            for (int i = 0; i < count; i++)
            {
                p[i] = (byte) value;
            }
        }

        /// <summary>
        /// Frees a buffer that the wrappers allocated with Marshal.AllocHGlobal.
        /// </summary>
        internal static void delete(void* pointer)
        {
            // Only pointers from Marshal.AllocHGlobal may come here, and the pointer must not be
            // used afterwards.
            Marshal.FreeHGlobal((IntPtr) pointer);
        }

        /// <summary>
        /// Copies the first 32 bytes of the file into head and the next 52 into body. Returns 0,
        /// 1 when the file cannot be opened, or 2 when it is shorter than 84 bytes.
        /// </summary>
        internal static int LoadBindFile(sbyte* fileName, _UPDATEFILEHEAD* head, _UPDATECONFIG* body)
        {
            byte[] data;
            // Any failure to turn the name into a path or to read the file returns 1, leaving head
            // and body as they were.
            try
            {
                data = File.ReadAllBytes(Marshal.PtrToStringAnsi((IntPtr) fileName));
            }
            catch (Exception)
            {
                return 1;
            }
            // The file must hold at least 32 + 52 = 84 bytes; an 83-byte file returns 2 with both
            // buffers untouched, and bytes past 84 are ignored.
            if (data.Length < sizeof(_UPDATEFILEHEAD) + sizeof(_UPDATECONFIG))
            {
                return 2;
            }
            // Bytes 0 to 31 fill the head and bytes 32 to 83 the body, raw, so each field takes
            // the offset its struct declares, e.g. ProductID from bytes 5 to 8.
            Marshal.Copy(data, 0, (IntPtr) head, sizeof(_UPDATEFILEHEAD));
            Marshal.Copy(data, sizeof(_UPDATEFILEHEAD), (IntPtr) body, sizeof(_UPDATECONFIG));
            return 0;
        }

        /// <summary>
        /// Frees the config object when bit 0 of flags is set.
        /// </summary>
        internal static void DeleteManage(CServerConfigManage* manage, int flags)
        {
            // Only bit 0 decides: flags 1 or 3 free the object, while 0 or 2 leave it to the
            // caller.
            if ((flags & 1) != 0)
            {
                delete(manage);
            }
        }

        /// <summary>
        /// Writes the config's bytes to the file. Returns 0, or 1 when the file cannot be written.
        /// </summary>
        internal static int SaveToFile(CServerConfigManage* manage, sbyte* fileName)
        {
            // With Pack = 1 the struct is 243 bytes, 51 bytes of scalar fields followed by six
            // 32-byte strings from offset 51, so the file holds exactly that many bytes.
            byte[] data = new byte[sizeof(CServerConfigManage)];
            Marshal.Copy((IntPtr) manage, data, 0, data.Length);
            // The file is created or overwritten; any exception while writing, such as a missing
            // folder, returns 1.
            try
            {
                File.WriteAllBytes(Marshal.PtrToStringAnsi((IntPtr) fileName), data);
            }
            catch (Exception)
            {
                return 1;
            }
            return 0;
        }

        // Each string is copied into its field, cut to leave room for the zero byte.
        private static void strncpy(sbyte* dest, sbyte* src, int count)
        {
            // Copies at most count - 1 bytes, stopping at src's first zero, so for count 32 a
            // 40-character string keeps 31 characters and index 31 becomes zero.
            int i = 0;
            for (; i < count - 1 && src[i] != 0; i++)
            {
                dest[i] = src[i];
            }
            // Zero-filling the rest clears what a longer earlier value left in the field, so a
            // shorter string leaves no stray bytes in the saved file.
            for (; i < count; i++)
            {
                dest[i] = 0;
            }
        }

        /// <summary>
        /// Each string setter writes a 32-byte field, so t must be zero-terminated or readable for
        /// at least 31 bytes.
        /// </summary>
        internal static void SetMac1(CServerConfigManage* manage, sbyte* t)
        {
            strncpy(manage->mac1, t, 32);
        }

        internal static void SetMac2(CServerConfigManage* manage, sbyte* t)
        {
            strncpy(manage->mac2, t, 32);
        }

        internal static void SetSerialNumber(CServerConfigManage* manage, sbyte* t)
        {
            strncpy(manage->SerialNumber, t, 32);
        }

        internal static void SetAllocateNumber(CServerConfigManage* manage, sbyte* t)
        {
            strncpy(manage->AllocateNumber, t, 32);
        }

        internal static void SetCode(CServerConfigManage* manage, sbyte* t)
        {
            strncpy(manage->Code, t, 32);
        }

        internal static void SetCenter(CServerConfigManage* manage, sbyte* t)
        {
            strncpy(manage->Center, t, 32);
        }

        /// <summary>
        /// The scalar setters store the value as given with no range check, so a StartUpdHour of 25
        /// is kept as 25.
        /// </summary>
        internal static void SetIsValid(CServerConfigManage* manage, bool value)
        {
            manage->IsValid = value;
        }

        internal static void SetWRWactive(CServerConfigManage* manage, bool value)
        {
            manage->WRWactive = value;
        }

        internal static void SetUserID(CServerConfigManage* manage, int value)
        {
            manage->UserID = value;
        }

        internal static void SetLastUpdate(CServerConfigManage* manage, int value)
        {
            manage->LastUpdate = value;
        }

        internal static void SetRegInfoChange(CServerConfigManage* manage, int value)
        {
            manage->RegInfoChange = value;
        }

        internal static void SetHadRegisted(CServerConfigManage* manage, sbyte value)
        {
            manage->HadRegisted = value;
        }

        internal static void SetLicense(CServerConfigManage* manage, int value)
        {
            manage->License = value;
        }

        internal static void SetRecorded(CServerConfigManage* manage, int value)
        {
            manage->Recorded = value;
        }

        internal static void SetLogoutTime(CServerConfigManage* manage, int value)
        {
            manage->LogoutTime = value;
        }

        internal static void SetLogDays(CServerConfigManage* manage, int value)
        {
            manage->LogDays = value;
        }

        /// <summary>
        /// The hour and minute fields are sbytes, so only values from -128 to 127 fit; 23 and 59
        /// do.
        /// </summary>
        internal static void SetStartUpdHour(CServerConfigManage* manage, sbyte value)
        {
            manage->StartUpdHour = value;
        }

        internal static void SetStartUpdMin(CServerConfigManage* manage, sbyte value)
        {
            manage->StartUpdMin = value;
        }

        internal static void SetEndUpdHour(CServerConfigManage* manage, sbyte value)
        {
            manage->EndUpdHour = value;
        }

        internal static void SetEndUpdMin(CServerConfigManage* manage, sbyte value)
        {
            manage->EndUpdMin = value;
        }

        internal static void SetModules(CServerConfigManage* manage, int value)
        {
            manage->Modules = value;
        }

        internal static void SetFlags(CServerConfigManage* manage, int value)
        {
            manage->Flags = value;
        }

        internal static void SetID(CServerConfigManage* manage, int value)
        {
            manage->ID = value;
        }

        internal static void SetListCode(CServerConfigManage* manage, int value)
        {
            manage->ListCode = value;
        }
    }
}
