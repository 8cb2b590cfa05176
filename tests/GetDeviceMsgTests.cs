using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // 024 GetDeviceMsg as its hosts (017 RunEXE, 006 CheckEquipInfo) call it: Program.Main with one JSON request.
    public class GetDeviceMsgTests
    {
        [Fact]
        public void DeviceQueryStaysBehindTheLicence()
        {
            var query = new InterfaceModel.cardquerydata();
            query.func = "ZSXXCX";
            JObject rtn = JObject.Parse(GetDeviceMsg.Program.Main(new[] { JsonConvert.SerializeObject(query) }));
            Assert.Equal("400", rtn["state"]["code"].ToString());
            Assert.Equal("未授权", rtn["state"]["detail"].ToString());
        }
    }
}
