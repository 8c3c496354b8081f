using System;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace ServerConfig
{
    public class ServerConfigManage : IDisposable
    {
        /// <summary>
        /// Native config object owned by this wrapper; every setter call dereferences it.
        /// </summary>
        private unsafe CServerConfigManage* _manage;

        public unsafe ServerConfigManage()
        {
            this._manage = (CServerConfigManage*) Marshal.AllocHGlobal(sizeof(CServerConfigManage)).ToPointer();
            Module1.memset(this._manage, 0, sizeof(CServerConfigManage));
        }

        private unsafe void ReleaseManage()
        {
            CServerConfigManage* manage = this._manage;
            // A null pointer skips release, so disposing before creation does nothing.
            if (manage != null)
            {
                Module1.fa(manage, 1);
            }
        }

        public unsafe void SetConfig(ServerConfigEntity entity)
        {
            sbyte* t = null;
            // Scalar fields are pushed first, then each string, in a fixed order.
            Module1.fp(this._manage, entity.IsValid);
            Module1.fq(this._manage, entity.WRWactive);
            Module1.fr(this._manage, entity.UserID);
            Module1.fs(this._manage, entity.LastUpdate);
            Module1.ft(this._manage, entity.RegInfoChange);
            // The byte is cast to sbyte; values above 127 reach native code as negative.
            Module1.fu(this._manage, (sbyte) entity.HadRegisted);
            Module1.fv(this._manage, entity.License);
            // The bool is passed as 1 or 0.
            Module1.fw(this._manage, (entity.Recorded ? 1 : 0));
            Module1.fx(this._manage, entity.LogoutTime);
            Module1.fy(this._manage, entity.LogDays);
            Module1.fz(this._manage, (sbyte) entity.StartUpdHour);
            Module1.ga(this._manage, (sbyte) entity.StartUpdMin);
            Module1.gb(this._manage, (sbyte) entity.EndUpdHour);
            Module1.gc(this._manage, (sbyte) entity.EndUpdMin);
            Module1.gd(this._manage, entity.Modules);
            Module1.ge(this._manage, entity.Flags);
            Module1.gf(this._manage, entity.ID);
            Module1.gg(this._manage, entity.ListCode);
            // Each string is converted to an ANSI copy, passed, then freed at once, so native code
            // must copy it during the call.
            IntPtr ptr = Marshal.StringToHGlobalAnsi(entity.mac1);
            t = (sbyte*) ptr.ToPointer();
            Module1.fj(this._manage, t);
            IntPtr ptr3 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr3);
            IntPtr ptr5 = Marshal.StringToHGlobalAnsi(entity.mac2);
            t = (sbyte*) ptr5.ToPointer();
            Module1.fk(this._manage, t);
            IntPtr ptr7 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr7);
            IntPtr ptr9 = Marshal.StringToHGlobalAnsi(entity.SerialNumber);
            t = (sbyte*) ptr9.ToPointer();
            Module1.fl(this._manage, t);
            IntPtr ptr1 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr1);
            IntPtr ptr11 = Marshal.StringToHGlobalAnsi(entity.AllocateNumber);
            t = (sbyte*) ptr11.ToPointer();
            Module1.fm(this._manage, t);
            IntPtr ptr2 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr2);
            IntPtr ptr13 = Marshal.StringToHGlobalAnsi(entity.Code);
            t = (sbyte*) ptr13.ToPointer();
            Module1.fn(this._manage, t);
            IntPtr ptr4 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr4);
            IntPtr ptr14 = Marshal.StringToHGlobalAnsi(entity.Center);
            t = (sbyte*) ptr14.ToPointer();
            Module1.fo(this._manage, t);
            IntPtr ptr6 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr6);
        }

        public unsafe void SaveToFile(string FullFileName)
        {
            // The file name copy is freed after fi returns; success or failure of the save is not
            // reported.
            IntPtr ptr = Marshal.StringToHGlobalAnsi(FullFileName);
            sbyte* t = (sbyte*) ptr.ToPointer();
            Module1.fi(this._manage, t);
            IntPtr ptr2 = new IntPtr(t);
            Marshal.FreeHGlobal(ptr2);
        }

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
