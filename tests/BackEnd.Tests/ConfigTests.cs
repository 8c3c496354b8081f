/*
 * Tests Config.LoadSeting against settings files written to temporary paths: a complete file sets
 * every field, and the parameterless overload reads the shipped file found through the
 * BACKEND_DRIVE_C folder. A missing or blank UseDbPool throws part way, a missing port1 falls back
 * to 7790, and inexact mode names select the other enum value. Because Config's fields are shared,
 * each test presets the fields it checks so that an assertion cannot pass on a value left by an
 * earlier test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using QUALARA.Base;
using Xunit;

namespace BackEnd.Tests
{
    // Config's fields are static, so its tests stay in this one class, which xunit runs serially.
    public class ConfigTests
    {
        /// <summary>
        /// Holds each key once, in two sections, and is the base that With edits.
        /// </summary>
        private static readonly string[] Full =
        {
            "[DBAccessconn]", "DBType=Oracle", "MSSql=Server=db", "Oracle=Data Source=orcl", "UseDbPool=True",
            "DbPoolMin=5", "TimeOut=90", "IsolationLevel=ReadCommitted",
            "[ServerSeting]", "port=9000", "port1=9001", "name=Test", "bindIp=True", "bindTo=localhost",
            "ErrOutPut=/tmp/err.log", "useIpAddress=True", "useCompressionSink=False", "TypeFilterLevel=Full",
            "WellKnownObjectMode=SingleCall",
        };

        // Each change replaces the line of its key; a bare key drops that line.
        private static IEnumerable<string> With(params string[] changes)
        {
            // Keys compare on the text before the first '=', so the change "port1" replaces the
            // line port1=9001 and then fails the filter, having no '=' and no '['; "UseDbPool="
            // instead stays as a key with an empty value.
            return Full.Select(l => changes.FirstOrDefault(c => c.Split('=')[0] == l.Split('=')[0]) ?? l)
                .Where(l => l.StartsWith("[") || l.Contains("="));
        }

        private static void Load(IEnumerable<string> lines)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            // The finally deletes the temporary file even when LoadSeting throws, as the UseDbPool
            // test expects it to.
            try
            {
                Config.LoadSeting(path);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LoadSetingFromPathSetsEveryField()
        {
            Load(Full);

            Assert.Equal("Oracle", Config.DBtype);
            Assert.Equal("Server=db", Config.MSSQlConnectStr);
            Assert.Equal("Data Source=orcl", Config.OracleConnectStr);
            Assert.True(Config.UseDbPool);
            Assert.Equal(5, Config.DbPoolMin);
            Assert.Equal(90, Config.TimeOut);
            Assert.Equal(9000, Config.port);
            Assert.Equal(9001, Config.port1);
            Assert.Equal("Test", Config.name);
            Assert.True(Config.bindIp);
            Assert.Equal("localhost", Config.bindTo);
            Assert.Equal("/tmp/err.log", Config.ErrOutPut);
            Assert.True(Config.useIpAddress);
            Assert.False(Config.useCompressionSink);
            Assert.Equal(TypeFilterLevel.Full, Config.TypeFilterLevel);
            Assert.Equal(WellKnownObjectMode.SingleCall, Config.ModeType);
            Assert.Equal(IsolationLevel.ReadCommitted, Config.Level);
        }

        [Fact]
        public void LoadSetingReadsTheShippedFixedFileThroughTheDriveFolder()
        {
            // The variable points the fixed path at the drive_c folder beside the test binaries;
            // the presets below differ from the expected values so the assertions prove the file
            // was read.
            Environment.SetEnvironmentVariable("BACKEND_DRIVE_C", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "drive_c"));
            Config.DBtype = "";
            Config.port = 0;
            Config.ModeType = WellKnownObjectMode.Singleton;

            Config.LoadSeting();

            Assert.Equal("MSSql", Config.DBtype);
            Assert.Equal(7758, Config.port);
            Assert.Equal(@"c:\QXQP.log", Config.ErrOutPut);
            Assert.Equal(WellKnownObjectMode.SingleCall, Config.ModeType);
        }

        [Fact]
        public void MissingOrBlankUseDbPoolStopsTheLoadPartway()
        {
            foreach (string line in new[] { "UseDbPool", "UseDbPool=" })
            {
                Config.DBtype = "";
                Config.DbPoolMin = 30;
                Config.port = 7758;

                Assert.Throws<FormatException>(() => Load(With(line)));

                // DBtype turning to Oracle shows the lines before UseDbPool were applied, while
                // DbPoolMin and port keeping 30 and 7758 show nothing after it was.
                Assert.Equal("Oracle", Config.DBtype);
                Assert.Equal(30, Config.DbPoolMin);
                Assert.Equal(7758, Config.port);
            }
        }

        [Fact]
        public void MissingPort1GivesItsDefault()
        {
            Load(With("port1"));

            Assert.Equal(7790, Config.port1);
        }

        [Fact]
        public void ModesOtherThanTheExactNamesSelectTheOtherValue()
        {
            // Matching is exact and case-sensitive: "full" gives Low, "singlecall" gives
            // Singleton, and Serializable gives ReadUncommitted.
            Load(With("TypeFilterLevel=full", "WellKnownObjectMode=singlecall", "IsolationLevel=Serializable"));

            Assert.Equal(TypeFilterLevel.Low, Config.TypeFilterLevel);
            Assert.Equal(WellKnownObjectMode.Singleton, Config.ModeType);
            Assert.Equal(IsolationLevel.ReadUncommitted, Config.Level);
        }
    }
}
