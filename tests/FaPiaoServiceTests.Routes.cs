using System;
using System.IO;
using FaPiaoService;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // 61617 routes whose handler is joined or written in 035 (ClearChche).
    public partial class FaPiaoServiceTests
    {
        [Fact]
        public void ClearChcheRouteClearsTheBrowsersCachesAndKeepsTheirLogins()
        {
            // where the route looks: BaseDirectory + "plug...", whatever the host's BaseDirectory ends with
            string qtStorage = AppDomain.CurrentDomain.BaseDirectory + "plugQT/365WebBrowserQT/LocalStorage/Common";
            string cefcatch = AppDomain.CurrentDomain.BaseDirectory + "plug/365WebBrowser/cefcatch";
            string cache = Path.Combine(cefcatch, "51temp", "Cache");
            string login = Path.Combine(cefcatch, "kx", "1_51");
            foreach (string dir in new[] { qtStorage, cache, login })
            {
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "f"), "x");
            }
            File.WriteAllText(Path.Combine(cefcatch, "51temp", "000003.log"), "x");
            try
            {
                JObject answer = JObject.Parse(analys.funcSelect_("/ClearChche", "{}", analys.not_need_token, "", false));
                Assert.Equal("10000", (string)answer["code"]);
                Assert.False(Directory.Exists(qtStorage));
                Assert.False(Directory.Exists(cache));
                Assert.False(File.Exists(Path.Combine(cefcatch, "51temp", "000003.log")));
                Assert.True(File.Exists(Path.Combine(login, "f")));
                // nothing left to clear is no failure
                Assert.Equal("10000", (string)JObject.Parse(analys.funcSelect_("/ClearChche", "{}", analys.not_need_token, "", false))["code"]);
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(qtStorage), true);
                Directory.Delete(cefcatch, true);
            }
        }
    }
}
