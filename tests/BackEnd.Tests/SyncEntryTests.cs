/*
 * Checks that a SyncEntry with SaveName, Ccode, buffer and DBCol set comes back equal from a
 * BinaryFormatter serialize and deserialize through a memory stream.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TablePro;
using Xunit;

namespace BackEnd.Tests
{
    public class SyncEntryTests
    {
        [Fact]
        public void BinaryFormatterRoundTripKeepsEveryField()
        {
            SyncEntry entry = new SyncEntry { SaveName = "save", Ccode = "c01", buffer = new byte[] { 1, 2, 3 }, DBCol = "col" };
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();

            formatter.Serialize(stream, entry);
            // After Serialize the stream sits at its end, so without rewinding Deserialize would
            // find no data.
            stream.Position = 0;
            SyncEntry copy = (SyncEntry) formatter.Deserialize(stream);

            Assert.Equal("save", copy.SaveName);
            Assert.Equal("c01", copy.Ccode);
            Assert.Equal(new byte[] { 1, 2, 3 }, copy.buffer);
            Assert.Equal("col", copy.DBCol);
        }
    }
}
