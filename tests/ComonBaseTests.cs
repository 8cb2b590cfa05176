using System.IO;
using ComonBase;
using Xunit;

namespace Tests
{
    public class ComonBaseTests
    {
        [Fact]
        public void Md5HexOfTextAndFile()
        {
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Helper.ComputeUTF8HashHex("abc"));
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "abc");
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Helper.ComputeFileHashHex(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
