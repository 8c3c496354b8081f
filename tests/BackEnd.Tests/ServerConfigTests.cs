/*
 * Tests BindFileManage and ServerConfigManage through temporary files. A hand-built 84-byte bind
 * file puts a known value at each offset the head and body structs declare, so each getter can be
 * checked. A missing and a too-short file must report failure and clear what an earlier good load
 * left. A saved entity must come back as 243 bytes with each value at its packed offset.
 */
using System;
using System.IO;
using System.Text;
using ServerConfig;
using Xunit;

namespace BackEnd.Tests
{
    public class ServerConfigTests
    {
        private static void Put(byte[] data, int at, byte[] value)
        {
            Array.Copy(value, 0, data, at, value.Length);
        }

        private static string Ansi(byte[] data, int at)
        {
            // Reads from at up to the next zero byte, so a zero must follow at; every string here
            // is ASCII, so ASCII decoding matches the ANSI bytes.
            return Encoding.ASCII.GetString(data, at, Array.IndexOf(data, (byte) 0, at) - at);
        }

        // A bind file of 32 head bytes and 52 body bytes, with every field that the getters read.
        private static string BindFile()
        {
            // The array starts zeroed, so each string written below ends in a zero and every unset
            // byte reads as 0; offsets 5, 9 and 11 are the head's fields and 32 plus 4, 27, 40, 44
            // and 48 the body's.
            byte[] data = new byte[84];
            // BitConverter writes in machine byte order, the same order in which the raw bytes are
            // read back into the structs.
            Put(data, 5, BitConverter.GetBytes(0x01020304));
            Put(data, 9, BitConverter.GetBytes((ushort) 0x0506));
            Put(data, 11, BitConverter.GetBytes((ushort) 0x0708));
            Put(data, 32 + 4, Encoding.ASCII.GetBytes("SN-0001"));
            Put(data, 32 + 27, Encoding.ASCII.GetBytes("AL-42"));
            Put(data, 32 + 40, BitConverter.GetBytes(11));
            Put(data, 32 + 44, BitConverter.GetBytes(12));
            Put(data, 32 + 48, BitConverter.GetBytes(13));
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, data);
            return path;
        }

        [Fact]
        public void LoadFromFileReadsEveryField()
        {
            string path = BindFile();
            using (BindFileManage bind = new BindFileManage())
            {
                // 0 is the success code of a load.
                Assert.Equal(0, bind.LoadFromFile(path));

                Assert.Equal(0x01020304, bind.GetProductID());
                Assert.Equal(0x0506, bind.GetMaxVersion());
                Assert.Equal(0x0708, bind.GetMinVersion());
                Assert.Equal("SN-0001", bind.GetSerialNumber());
                Assert.Equal("AL-42", bind.GetAllocateNumber());
                Assert.Equal(11, bind.GetLicense());
                Assert.Equal(12, bind.GetModules());
                Assert.Equal(13, bind.GetListCode());
            }
            File.Delete(path);
        }

        [Fact]
        public void LoadFromFileOfAMissingOrShortFileClearsBothBuffers()
        {
            string good = BindFile();
            string shortFile = Path.GetTempFileName();
            // 83 bytes is one short of 84, so this file fails the length check, while the .missing
            // name fails to open.
            File.WriteAllBytes(shortFile, new byte[83]);
            foreach (string path in new[] { good + ".missing", shortFile })
            {
                using (BindFileManage bind = new BindFileManage())
                {
                    // Loading the good file first makes the zero and empty results below prove the
                    // buffers were cleared, not merely never filled.
                    bind.LoadFromFile(good);

                    // The two paths fail in different ways, so only a nonzero code is required.
                    Assert.NotEqual(0, bind.LoadFromFile(path));

                    Assert.Equal(0, bind.GetProductID());
                    Assert.Equal("", bind.GetSerialNumber());
                    Assert.Equal(0, bind.GetListCode());
                }
            }
            File.Delete(good);
            File.Delete(shortFile);
        }

        [Fact]
        public void SaveToFileWritesEveryValueAtItsOffset()
        {
            // Code has 40 characters so that it overruns its 32-byte field.
            ServerConfigEntity entity = new ServerConfigEntity
            {
                IsValid = true, WRWactive = true, UserID = 1, LastUpdate = 2, RegInfoChange = 3, HadRegisted = 4,
                License = 5, Recorded = true, LogoutTime = 6, LogDays = 7, StartUpdHour = 8, StartUpdMin = 9,
                EndUpdHour = 10, EndUpdMin = 11, Modules = 12, Flags = 13, ID = 14, ListCode = 15,
                mac1 = "00-11-22-33-44-55", mac2 = "66-77-88-99-AA-BB", SerialNumber = "SN-0001",
                AllocateNumber = "AL-42", Code = new string('C', 40), Center = "Center",
            };
            string path = Path.GetTempFileName();
            using (ServerConfigManage manage = new ServerConfigManage())
            {
                manage.SetConfig(entity);
                manage.SaveToFile(path);
            }
            byte[] data = File.ReadAllBytes(path);
            File.Delete(path);

            // 243 is the packed size: 51 bytes of scalars, then six 32-byte strings.
            Assert.Equal(243, data.Length);
            Assert.Equal(new byte[] { 1, 1 }, new[] { data[0], data[1] });
            Assert.Equal(1, BitConverter.ToInt32(data, 2));
            Assert.Equal(2, BitConverter.ToInt32(data, 6));
            Assert.Equal(3, BitConverter.ToInt32(data, 10));
            Assert.Equal(4, data[14]);
            Assert.Equal(5, BitConverter.ToInt32(data, 15));
            // Recorded is given as true and is expected as the int 1 at offset 19.
            Assert.Equal(1, BitConverter.ToInt32(data, 19));
            Assert.Equal(6, BitConverter.ToInt32(data, 23));
            Assert.Equal(7, BitConverter.ToInt32(data, 27));
            Assert.Equal(new byte[] { 8, 9, 10, 11 }, new[] { data[31], data[32], data[33], data[34] });
            Assert.Equal(12, BitConverter.ToInt32(data, 35));
            Assert.Equal(13, BitConverter.ToInt32(data, 39));
            Assert.Equal(14, BitConverter.ToInt32(data, 43));
            Assert.Equal(15, BitConverter.ToInt32(data, 47));
            // The strings start 32 bytes apart from offset 51: 51, 83, 115, 147, 179 and 211.
            Assert.Equal("00-11-22-33-44-55", Ansi(data, 51));
            Assert.Equal("66-77-88-99-AA-BB", Ansi(data, 83));
            Assert.Equal("SN-0001", Ansi(data, 115));
            Assert.Equal("AL-42", Ansi(data, 147));
            // A string longer than its field is cut to 31 bytes and a zero, leaving the next field intact.
            Assert.Equal(new string('C', 31), Ansi(data, 179));
            Assert.Equal("Center", Ansi(data, 211));
        }
    }
}
