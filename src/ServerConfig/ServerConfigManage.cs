/*
 * Builds a native server configuration object from a ServerConfigEntity and writes it to a file.
 * The constructor allocates the native object and zeroes it. SetConfig copies the entity's fields
 * into it through Module1 setters, and SaveToFile passes it with a path to Module1.SaveToFile. If
 * SetConfig is never called, the zeroed defaults are what gets saved. Dispose releases the native
 * object through Module1.DeleteManage.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace ServerConfig
{
    public class ServerConfigManage : IDisposable
    {
        /// <summary>
        /// Native object shared by SetConfig, SaveToFile and ReleaseManage; it stays allocated
        /// until Dispose.
        /// </summary>
        private unsafe CServerConfigManage* _manage;

        public unsafe ServerConfigManage()
        {
            this._manage = (CServerConfigManage*) Marshal.AllocHGlobal(sizeof(CServerConfigManage)).ToPointer();
            // Zeroing gives every setting a defined value of 0 before SetConfig runs.
            Module1.memset(this._manage, 0, sizeof(CServerConfigManage));
        }

        private unsafe void ReleaseManage()
        {
            CServerConfigManage* manage = this._manage;
            if (manage != null)
            {
                Module1.DeleteManage(manage, 1);
            }
        }

        public unsafe void SetConfig(ServerConfigEntity entity)
        {
            sbyte* t = null;
            // Numeric and bool fields are set first, and narrower types are converted at each
            // call. Recorded becomes 1 or 0. HadRegisted and the four update-time bytes are cast
            // to sbyte, so any value above 127 wraps around: for example 200 is passed as -56.
            Module1.SetIsValid(this._manage, entity.IsValid);
            Module1.SetWRWactive(this._manage, entity.WRWactive);
            Module1.SetUserID(this._manage, entity.UserID);
            Module1.SetLastUpdate(this._manage, entity.LastUpdate);
            Module1.SetRegInfoChange(this._manage, entity.RegInfoChange);
            Module1.SetHadRegisted(this._manage, (sbyte) entity.HadRegisted);
            Module1.SetLicense(this._manage, entity.License);
            Module1.SetRecorded(this._manage, (entity.Recorded ? 1 : 0));
            Module1.SetLogoutTime(this._manage, entity.LogoutTime);
            Module1.SetLogDays(this._manage, entity.LogDays);
            Module1.SetStartUpdHour(this._manage, (sbyte) entity.StartUpdHour);
            Module1.SetStartUpdMin(this._manage, (sbyte) entity.StartUpdMin);
            Module1.SetEndUpdHour(this._manage, (sbyte) entity.EndUpdHour);
            Module1.SetEndUpdMin(this._manage, (sbyte) entity.EndUpdMin);
            Module1.SetModules(this._manage, entity.Modules);
            Module1.SetFlags(this._manage, entity.Flags);
            Module1.SetID(this._manage, entity.ID);
            Module1.SetListCode(this._manage, entity.ListCode);
            // Each string is copied into a temporary ANSI buffer, which is freed as soon as its
            // setter returns. The native side can therefore use the pointer only during the call.
            // The same pattern repeats below for mac2, SerialNumber, AllocateNumber, Code and
            // Center. A null string gives a zero pointer.
            IntPtr ptr = Marshal.StringToHGlobalAnsi(entity.mac1);
            t = (sbyte*) ptr.ToPointer();
            Module1.SetMac1(this._manage, t);
            IntPtr ptr3 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr3);
            IntPtr ptr5 = Marshal.StringToHGlobalAnsi(entity.mac2);
            t = (sbyte*) ptr5.ToPointer();
            Module1.SetMac2(this._manage, t);
            IntPtr ptr7 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr7);
            IntPtr ptr9 = Marshal.StringToHGlobalAnsi(entity.SerialNumber);
            t = (sbyte*) ptr9.ToPointer();
            Module1.SetSerialNumber(this._manage, t);
            IntPtr ptr1 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr1);
            IntPtr ptr11 = Marshal.StringToHGlobalAnsi(entity.AllocateNumber);
            t = (sbyte*) ptr11.ToPointer();
            Module1.SetAllocateNumber(this._manage, t);
            IntPtr ptr2 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr2);
            IntPtr ptr13 = Marshal.StringToHGlobalAnsi(entity.Code);
            t = (sbyte*) ptr13.ToPointer();
            Module1.SetCode(this._manage, t);
            IntPtr ptr4 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr4);
            IntPtr ptr14 = Marshal.StringToHGlobalAnsi(entity.Center);
            t = (sbyte*) ptr14.ToPointer();
            Module1.SetCenter(this._manage, t);
            IntPtr ptr6 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr6);
        }

        /// <summary>
        /// Call this after SetConfig, since it writes whatever values the native object holds at
        /// that moment.
        /// </summary>
        public unsafe void SaveToFile(string FullFileName)
        {
            // The file name copy is freed after Module1.SaveToFile returns; success or failure of the
            // save is not reported.
            IntPtr ptr = Marshal.StringToHGlobalAnsi(FullFileName);
            sbyte* t = (sbyte*) ptr.ToPointer();
            Module1.SaveToFile(this._manage, t);
            IntPtr ptr2 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr2);
        }

        /// <summary>
        /// Only the disposing path releases the native object; a call with false does nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseManage();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
