using JalriMex;
using Xunit;

namespace Tests
{
    public class JalriMexTests
    {
        [Fact]
        public void ZipIsZlibDataThatUnZipReads()
        {
            var helper = new ZLibHelper();
            // made by the zlib library itself
            Assert.Equal("发票 hello", helper.UnZip("eJx72j/x+dIVChmpOTn5AC9dBm4="));
            string zipped = helper.Zip("发票 hello 发票 hello");
            Assert.StartsWith("eJ", zipped);
            Assert.Equal("发票 hello 发票 hello", helper.UnZip(zipped));
        }
    }
}
