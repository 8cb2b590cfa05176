using Xunit;

namespace Tests
{
    public class SelBrowserTests
    {
        [Fact]
        public void Placeholder() { Assert.True(true); }
    }
}
