/*
 * Wraps two native memory blocks, a file header and a config body, and reads their fields. The
 * constructor allocates both blocks and zeroes them. LoadFromFile has Module1.LoadBindFile fill
 * them from a named file. The getters then read each field straight from the blocks, so they are
 * only valid between construction and Dispose.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace ServerConfig
{
    public class BindFileManage : IDisposable
    {
        /// <summary>
        /// Header block read by GetProductID, GetMaxVersion and GetMinVersion; the body block below
        /// feeds the other getters.
        /// </summary>
        private unsafe _UPDATEFILEHEAD* head;
        private unsafe _UPDATECONFIG* body;

        public unsafe BindFileManage()
        {
            // Both blocks are allocated and then cleared, so getters return zeros, not
            // uninitialized memory, even if LoadFromFile is never called.
            this.head = (_UPDATEFILEHEAD*) Marshal.AllocHGlobal(sizeof(_UPDATEFILEHEAD)).ToPointer();
            this.body = (_UPDATECONFIG*) Marshal.AllocHGlobal(sizeof(_UPDATECONFIG)).ToPointer();
            this.Clear();
        }

        private unsafe void Clear()
        {
            Module1.memset(head, 0, sizeof(_UPDATEFILEHEAD));
            Module1.memset(body, 0, sizeof(_UPDATECONFIG));
        }

        private unsafe void ReleaseBuffers()
        {
            Module1.delete(head);
            Module1.delete(body);
        }

        public unsafe int LoadFromFile(string fileName)
        {
            IntPtr ptr = Marshal.StringToHGlobalAnsi(fileName);
            sbyte* pointer2 = (sbyte*) ptr.ToPointer();
            // The name is passed as a temporary ANSI copy that is freed right after this call. A
            // nonzero result counts as failure and is returned unchanged to the caller.
            int num = Module1.LoadBindFile(pointer2, this.head, this.body);
            IntPtr ptr2 = new IntPtr(pointer2);
            Marshal.FreeHGlobal(ptr2);
            // After a failed load the blocks may be partly written, so they are zeroed again.
            // Getters then give 0 values instead of a mix of old and new data.
            if (num != 0)
            {
                this.Clear();
            }
            return num;
        }

        public unsafe int GetProductID()
        {
            return this.head->ProductID;
        }

        public unsafe int GetMaxVersion()
        {
            return this.head->MaxVersion;
        }

        public unsafe int GetMinVersion()
        {
            return this.head->MinVersion;
        }

        public unsafe string GetSerialNumber()
        {
            return Marshal.PtrToStringAnsi((IntPtr) this.body->SerialNumber);
        }

        public unsafe string GetAllocateNumber()
        {
            // Starts at body offset 27; the string runs until a zero byte inside the body.
            return Marshal.PtrToStringAnsi((IntPtr) this.body->AllocateNumber);
        }

        public unsafe int GetLicense()
        {
            return this.body->License;
        }

        public unsafe int GetModules()
        {
            return this.body->Modules;
        }

        public unsafe int GetListCode()
        {
            return this.body->ListCode;
        }

        /// <summary>
        /// Only the disposing path releases the blocks; a call with false leaves them allocated.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseBuffers();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
