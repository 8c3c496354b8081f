/*
 * Holds process-wide server and database settings in static fields and fills them from an INI file
 * through the Win32 GetPrivateProfileString call. Each field starts with a compiled-in default,
 * and either LoadSeting overload overwrites them one key at a time in a fixed order, sharing one
 * 512-character buffer. The parameterless overload reads a fixed path, while the other takes the
 * path from its caller. A parse failure partway leaves earlier fields updated and later ones at
 * their previous values.
 */
using System;
using System.Data;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Data.SqlClient;

namespace QUALARA.Base
{
    /// <summary>
    /// Every member is static, so one set of settings is shared across the process.
    /// </summary>
    public class Config
    {
        public static int port = 7758;
        /// <summary>
        /// Also used as the INI default for its own key, so a missing entry still yields 7790.
        /// </summary>
        public static int port1 = 7790;
        public static Int32 DbPoolMin = 30;
        public static Int32 TimeOut = 60;
        /// <summary>
        /// After loading, any value other than exactly ReadCommitted becomes ReadUncommitted, not
        /// this default.
        /// </summary>
        public static IsolationLevel Level = IsolationLevel.ReadCommitted;

        /// <summary>
        /// Stays empty until loaded; a missing key also leaves it empty.
        /// </summary>
        public static string MSSQlConnectStr="";
        public static string OracleConnectStr="";

        /// <summary>
        /// A missing name key replaces this default with an empty string, because the lookup
        /// default is empty.
        /// </summary>
        public static string name = "QUALARABinary";
        public static string bindTo = "";
        public static string ErrOutPut = @"c:\QXQP.log";
        public static bool bindIp = false;
        public static bool useIpAddress = false;
        public static bool useCompressionSink = true;
        public static bool UseDbPool = false;
        public static TypeFilterLevel TypeFilterLevel = TypeFilterLevel.Low;
        /// <summary>
        /// Loading turns any value other than exactly SingleCall, including an empty one, into
        /// Singleton.
        /// </summary>
        public static WellKnownObjectMode ModeType = WellKnownObjectMode.SingleCall;
        public static string DBtype = "";
        /// <summary>
        /// Neither loader assigns this, so it stays null here.
        /// </summary>
        public static ArrayList DbTableName = null;

        /// <summary>
        /// Copies the value for section and key into retVal, or def when the key or file is
        /// missing, truncated to size minus one characters; strings marshal as ANSI by default.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Reads from a fixed path; keys are read in the order below, and each assignment happens
        /// as soon as its key is parsed.
        /// </summary>
        public static void LoadSeting()
        {
            // Reused for every read; each call overwrites the previous contents, so no clearing is
            // needed between keys.
            StringBuilder SR = new StringBuilder(512);
            string fileName = @"c:\windows\SYHSeting.ini";
            try
            {
                Config.GetPrivateProfileString("DBAccessconn", "DBType", "", SR, 512, fileName);
                DBtype = SR.ToString().Trim();




                Config.GetPrivateProfileString("DBAccessconn", "MSSql", "", SR, 512, fileName);
                MSSQlConnectStr = SR.ToString().Trim();


                Config.GetPrivateProfileString("DBAccessconn", "Oracle", "", SR, 512, fileName);
                OracleConnectStr = SR.ToString().Trim();


                Config.GetPrivateProfileString("DBAccessconn", "UseDbPool", "", SR, 512, fileName);
                // bool.Parse accepts true or false in any case, but a missing key gives an empty
                // string and throws FormatException.
                UseDbPool = bool.Parse(SR.ToString().Trim());

                Config.GetPrivateProfileString("DBAccessconn", "DbPoolMin", "", SR, 512, fileName);
                // For example "30" gives 30; an empty value throws FormatException and a value
                // past Int32 range throws OverflowException.
                DbPoolMin = Int32.Parse(SR.ToString().Trim());

                Config.GetPrivateProfileString("DBAccessconn", "TimeOut", "", SR, 512, fileName);
                TimeOut = Int32.Parse(SR.ToString().Trim());

                Config.GetPrivateProfileString("ServerSeting", "port", "", SR, 512, fileName);
                port = Int32.Parse(SR.ToString().Trim());


                // The only lookup with a non-empty default, so a missing port1 key parses "7790"
                // instead of throwing.
                Config.GetPrivateProfileString("ServerSeting", "port1", "7790", SR, 512, fileName);
                port1 = Int32.Parse(SR.ToString().Trim());


                Config.GetPrivateProfileString("ServerSeting", "name", "", SR, 512, fileName);
                name = SR.ToString().Trim();

                Config.GetPrivateProfileString("ServerSeting", "bindIp", "", SR, 512, fileName);
                bindIp = bool.Parse(SR.ToString().Trim());

                Config.GetPrivateProfileString("ServerSeting", "bindTo", "", SR, 512, fileName);
                bindTo = SR.ToString().Trim();

                Config.GetPrivateProfileString("ServerSeting", "ErrOutPut", "", SR, 512, fileName);
                ErrOutPut = SR.ToString().Trim();

                Config.GetPrivateProfileString("ServerSeting", "useIpAddress", "", SR, 512, fileName);
                useIpAddress = bool.Parse(SR.ToString().Trim());

                Config.GetPrivateProfileString("ServerSeting", "useCompressionSink", "", SR, 512, fileName);
                useCompressionSink = bool.Parse(SR.ToString().Trim());

                Config.GetPrivateProfileString("ServerSeting", "TypeFilterLevel", "", SR, 512, fileName);
                // The comparison is case-sensitive: "full" or an empty value both give Low.
                if (SR.ToString().Trim() == "Full")
                {
                    Config.TypeFilterLevel = TypeFilterLevel.Full;
                }
                else
                {
                    Config.TypeFilterLevel = TypeFilterLevel.Low;
                }

                Config.GetPrivateProfileString("ServerSeting", "WellKnownObjectMode", "", SR, 512, fileName);
                // Anything but an exact SingleCall, including a missing key, selects Singleton.
                if (SR.ToString().Trim() == "SingleCall")
                {
                    Config.ModeType = WellKnownObjectMode.SingleCall;
                }
                else
                {
                    Config.ModeType = WellKnownObjectMode.Singleton;
                }

                Config.GetPrivateProfileString("DBAccessconn", "IsolationLevel", "", SR, 512, fileName);
                // Any other text, or none, selects ReadUncommitted.
                if (SR.ToString().Trim() == "ReadCommitted")
                {
                    Level = IsolationLevel.ReadCommitted;
                }
                else
                {
                    Level = IsolationLevel.ReadUncommitted;
                }


            }
            catch (Exception E)
            {
                // Rethrows to the caller; fields assigned before the failing key keep their new
                // values.
                throw E;
            }
        }

        /// <summary>
        /// Same key sequence and parsing rules as the parameterless overload, but the file comes
        /// from the caller.
        /// </summary>
        public static void LoadSeting(string SetingPath)
        {
            StringBuilder SR = new StringBuilder(512);
            // This runs before the try block, so a null path throws NullReferenceException
            // straight to the caller.
            string fileName = SetingPath.Trim();
            try
            {
                Config.GetPrivateProfileString("DBAccessconn", "DBType", "", SR, 512, fileName);
                DBtype = SR.ToString().Trim();




                Config.GetPrivateProfileString("DBAccessconn", "MSSql", "", SR, 512, fileName);
                MSSQlConnectStr = SR.ToString().Trim();


                Config.GetPrivateProfileString("DBAccessconn", "Oracle", "", SR, 512, fileName);
                OracleConnectStr = SR.ToString().Trim();


                Config.GetPrivateProfileString("DBAccessconn", "UseDbPool", "", SR, 512, fileName);
                // A missing key here throws FormatException, stopping the load before DbPoolMin
                // and everything after it.
                UseDbPool = bool.Parse(SR.ToString().Trim());

                Config.GetPrivateProfileString("DBAccessconn", "DbPoolMin", "", SR, 512, fileName);
                DbPoolMin = Int32.Parse(SR.ToString().Trim());

                Config.GetPrivateProfileString("DBAccessconn", "TimeOut", "", SR, 512, fileName);
                TimeOut = Int32.Parse(SR.ToString().Trim());

                Config.GetPrivateProfileString("ServerSeting", "port", "", SR, 512, fileName);
                port = Int32.Parse(SR.ToString().Trim());


                Config.GetPrivateProfileString("ServerSeting", "port1", "7790", SR, 512, fileName);
                // Default "7790" keeps this parse from failing when the key is absent.
                port1 = Int32.Parse(SR.ToString().Trim());


                Config.GetPrivateProfileString("ServerSeting", "name", "", SR, 512, fileName);
                name = SR.ToString().Trim();

                Config.GetPrivateProfileString("ServerSeting", "bindIp", "", SR, 512, fileName);
                bindIp = bool.Parse(SR.ToString().Trim());

                Config.GetPrivateProfileString("ServerSeting", "bindTo", "", SR, 512, fileName);
                bindTo = SR.ToString().Trim();

                Config.GetPrivateProfileString("ServerSeting", "ErrOutPut", "", SR, 512, fileName);
                ErrOutPut = SR.ToString().Trim();

                Config.GetPrivateProfileString("ServerSeting", "useIpAddress", "", SR, 512, fileName);
                useIpAddress = bool.Parse(SR.ToString().Trim());

                Config.GetPrivateProfileString("ServerSeting", "useCompressionSink", "", SR, 512, fileName);
                useCompressionSink = bool.Parse(SR.ToString().Trim());

                Config.GetPrivateProfileString("ServerSeting", "TypeFilterLevel", "", SR, 512, fileName);
                // Exact, case-sensitive match; anything else gives Low.
                if (SR.ToString().Trim() == "Full")
                {
                    Config.TypeFilterLevel = TypeFilterLevel.Full;
                }
                else
                {
                    Config.TypeFilterLevel = TypeFilterLevel.Low;
                }

                Config.GetPrivateProfileString("ServerSeting", "WellKnownObjectMode", "", SR, 512, fileName);
                // A missing key gives Singleton, not the field's SingleCall default.
                if (SR.ToString().Trim() == "SingleCall")
                {
                    Config.ModeType = WellKnownObjectMode.SingleCall;
                }
                else
                {
                    Config.ModeType = WellKnownObjectMode.Singleton;
                }

                Config.GetPrivateProfileString("DBAccessconn", "IsolationLevel", "", SR, 512, fileName);
                // Only exact ReadCommitted keeps that level; every other value lowers it to
                // ReadUncommitted.
                if (SR.ToString().Trim() == "ReadCommitted")
                {
                    Level = IsolationLevel.ReadCommitted;
                }
                else
                {
                    Level = IsolationLevel.ReadUncommitted;
                }


            }
            catch (Exception E)
            {
                // Rethrows so the caller sees the failure, with earlier fields already
                // overwritten.
                throw E;
            }
        }

    }
}
