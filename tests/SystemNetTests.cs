using System;
using System.Net;
using Xunit;

namespace Tests
{
    public class SystemNetTests
    {
        private static readonly Type Extension = Type.GetType("System.Net.HttpWebRequestExtension, SystemNet", true);

        [Fact]
        public void CreateMovesTheUpdateHostToHttpsOnly()
        {
            var create = Extension.GetMethod("Create");
            var update = (HttpWebRequest)create.Invoke(null, new object[] { "http://download.updates.example/a.zip" });
            Assert.Equal("https://download.updates.example/a.zip", update.RequestUri.AbsoluteUri);
            var other = (HttpWebRequest)create.Invoke(null, new object[] { "http://127.0.0.1:8080/a.zip" });
            Assert.Equal("http://127.0.0.1:8080/a.zip", other.RequestUri.AbsoluteUri);
        }
    }
}
