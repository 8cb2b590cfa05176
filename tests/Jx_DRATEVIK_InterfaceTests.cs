using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class Jx_DRATEVIK_InterfaceTests
    {
        private static readonly MethodInfo ParseResponse = Type.GetType("Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51HttpFile.RequestHttpData, Jx_DRATEVIK_Interface", true)
            .GetMethod("ParseResponse", BindingFlags.Public | BindingFlags.Static);

        private static bool Parse(string reply, bool again, out string msg)
        {
            object[] args = { reply, null, again };
            bool ok = (bool)ParseResponse.Invoke(null, args);
            msg = args[1].ToString();
            return ok;
        }

        [Fact]
        public void ServiceReplyIsReadAndAnExpiredSessionAsksForLoginAgain()
        {
            Assert.True(Parse("{\"code\":\"000000\",\"msg\":\"ok\",\"datagram\":null,\"zipCode\":\"0\"}", true, out string msg));
            Assert.Equal("ok", msg);
            Assert.False(Parse("{\"code\":\"403002\",\"msg\":\"token expired\"}", true, out msg));
            Assert.Equal("重新登录", msg);
            Assert.False(Parse("{\"code\":\"403002\",\"msg\":\"token expired\"}", false, out msg));
            Assert.Equal("token expired", msg);
            Assert.False(Parse("", true, out msg));
            Assert.Equal("网络连接失败，数据获取为空", msg);
        }

        [Fact]
        public void UnzipMakesTheFolderOfAnEntryThatHasNoFolderEntry()
        {
            string dir = Path.Combine(Path.GetTempPath(), "jxzip" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string zip = Path.Combine(dir, "pack.zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
                using (var w = new StreamWriter(archive.CreateEntry("sub/new.txt").Open())) w.Write("new");
            MethodInfo unzip = Type.GetType("Saas_H5_Interface.Comm.SharpZip, Jx_DRATEVIK_Interface", true).GetMethod("UnZip");

            Assert.True((bool)unzip.Invoke(null, new object[] { zip, Path.Combine(dir, "out"), null }));
            Assert.Equal("new", File.ReadAllText(Path.Combine(dir, "out", "sub", "new.txt")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void RegistryValueOfAMissingKeyIsAbsent()
        {
            Type regEdit = Type.GetType("Saas_H5_Interface.Comm.RegEdit, Jx_DRATEVIK_Interface", true);
            string missing = @"Software\NoSuchKey" + Guid.NewGuid().ToString("N");

            Assert.False((bool)regEdit.GetMethod("ValueExist").Invoke(null, new object[] { Registry.CurrentUser, missing, "Path" }));
            Assert.Null(regEdit.GetMethod("ReadValue").Invoke(null, new object[] { Registry.CurrentUser, missing, "Path" }));
        }

        [Fact]
        public void TextThatIsNotBase64DecodesToItself()
        {
            MethodInfo decode = Type.GetType("Common.Base64, Jx_DRATEVIK_Interface", true).GetMethod("DecodeBase64");

            Assert.Equal("{\"code\":\"500\"}", decode.Invoke(null, new object[] { Encoding.UTF8, "{\"code\":\"500\"}" }));
        }
    }
}
