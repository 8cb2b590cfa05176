using System;
using System.IO;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public partial class FaPiaoServiceTests
    {
        [Fact]
        public void SqlRouteQueriesTheCompanysOwnLocalDatabase()
        {
            // The "sql" route: a company's database is made from the template beside the program, with its tables.
            string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Local.dll");
            if (!File.Exists(template)) File.WriteAllBytes(template, new byte[0]);
            string code = SQLAdmin.Invoke("{\"qysh\":\"h8test\",\"sql\":\"select count(*) n from sqlite_master where name='fpdkgxcx'\"}", out string data, out string msg);
            Assert.Equal("10000", code);
            Assert.Equal("1", JArray.Parse(data)[0]["n"].ToString());
            Assert.Equal("49000", SQLAdmin.Invoke("{\"qysh\":\"h8test\",\"sql\":\"select * from no_such_table\"}", out data, out msg));
        }
    }
}
