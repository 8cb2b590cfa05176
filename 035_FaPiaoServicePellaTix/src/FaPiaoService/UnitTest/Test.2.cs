/*
 * Manual test helpers for the service: two update-package definitions, several routines that call
 * tax-service endpoints, and a runner that calls the tests in a fixed order. servermain subclasses
 * ZipManager and FaPiao subclasses FaPiaoZip. Each supplies a current version, a target version, a
 * package list and an install folder for its base class to read. servermain also hands its base
 * class delegates that stop and restart the server_main executable. FaPiao instead names the
 * process to kill and sets a start mode. LibCurlTest and fpdkTest send fixed requests, and
 * TestRunner.RunAll calls every test in sequence, so an exception in one stops the rest.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.HService.Common;
using FaPiaoService.PellaTix.Model;
using FaPiaoService.PellaTix.Service;
using Newtonsoft.Json;
using SimpleLogger;

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace FaPiaoService.UnitTest
{
    internal partial class Test
    {
        /// <summary>
        /// Describes the update of the server_main component, which sits in its own subfolder of
        /// the application directory.
        /// </summary>
        class servermain : FaPiaoService.PellaTix.Common.ZipManager
        {
            public servermain()
            {
                // Assigning the static methods as delegates here wires the stop and restart steps
                // into the base ZipManager; they use no instance state.
                KillExe = KillExe_;
                AfterStart = AfterStart_;
            }
            /// <summary>
            /// Built by plain concatenation, so it relies on BaseDirectory ending with a separator;
            /// AfterStart_ then appends a backslash and the executable name.
            /// </summary>
            private static string server_mainPath = AppDomain.CurrentDomain.BaseDirectory + "server_main";
            /// <summary>
            /// 结束EXE
            /// </summary>
            /// <returns></returns>
            private static bool KillExe_()
            {
                // Kills by process name and returns true whatever the outcome, so this step never
                // reports failure to the caller.
                FaPiaoService.PellaTix.CommonBase.ProcessHelper.Kill("server_main");
                return true;
            }
            /// <summary>
            /// 更新完成后启动
            /// </summary>
            /// <returns></returns>
            private static bool AfterStart_()
            {
                string path = server_mainPath + @"\server_main.exe";
                // Starts the executable only if it exists on disk after the update; the method
                // returns true either way.
                if (File.Exists(path))
                {
                    FaPiaoService.PellaTix.CommonBase.ProcessHelper.RunAsync(path, null, true);
                }
                return true;
            }
            protected override string MainExeInnerPath
            {
                get
                {
                    return "server_main.exe";
                }
            }

            /// <summary>
            /// Fixed target version string; the single archive listed in InformaTion belongs to
            /// this component.
            /// </summary>
            protected override string LastVersion
            {
                get
                {
                    return "1.21";
                }
            }
            /// <summary>
            /// ReadAllText returns the whole file without trimming, so a trailing newline in
            /// Version.txt becomes part of the version; a missing file yields "9.99".
            /// </summary>
            protected override string CurVersion
            {
                get
                {
                    string localVerFile = AppDomain.CurrentDomain.BaseDirectory + "server_main\\Version.txt";
                    if (File.Exists(localVerFile))
                    {
                        return File.ReadAllText(localVerFile);
                    }
                    else
                        return "9.99";
                }
            }
            /// <summary>
            /// Builds a new list on every access holding one archive entry that pairs the download
            /// URL with its expected MD5 digest; the element type is object, so readers must cast
            /// to InformationZip.
            /// </summary>
            protected override List<object> InformaTion
            {
                get
                {

                    List<object> res = new List<object>();
                    var item = new InformationZip
                    {
                        DownZipFileMd5 = "789a0594d2cbd05b9c4c8a4ff4849283",
                        DownloadUrl = "http://www.vendor.example:8080/rjxz/SUITE365/YCSFW/server_main_new/server_main.zip",
                    };

                    res.Add(item);
                    return res;
                }
            }
            /// <summary>
            /// Same folder as server_mainPath, so the install target and the restart path in
            /// AfterStart_ stay consistent.
            /// </summary>
            protected override string InstallPath
            {
                get
                {
                    return server_mainPath;

                }
            }

        }
        /// <summary>
        /// Describes the update of the main service executable, installed straight into the
        /// application directory.
        /// </summary>
        class FaPiao : FaPiaoService.PellaTix.Common.FaPiaoZip
        {
            public FaPiao()
            {
                // Unlike servermain, stopping is given as a process name and the start mode as
                // StartType.NextReplace, both members inherited from FaPiaoZip.
                KillPros = "server_main";
                StartType = PellaTix.Common.StartType.NextReplace;
            }

            static string mainPath = AppDomain.CurrentDomain.BaseDirectory;
            static string MainExe = "FaPiaoService.exe";
            protected override string MainExeInnerPath
            {
                get
                {
                    return MainExe;
                }
            }
            protected override string LastVersion
            {
                get
                {
                    return "2.00";
                }
            }
            /// <summary>
            /// Reads key ver from section sys of VerBDFW.INI with "9.99" as the default, so an
            /// absent key and a missing file give the same result.
            /// </summary>
            protected override string CurVersion
            {
                get
                {
                    string iniFile = AppDomain.CurrentDomain.BaseDirectory + "VerBDFW.INI";
                    if (File.Exists(iniFile))
                    {
                        PellaTix.CommonBase.Config.IniFile ini = new PellaTix.CommonBase.Config.IniFile(iniFile);
                        return ini.ReadString("sys", "ver", "9.99");
                    }
                    else
                        return "9.99";
                }
            }
            /// <summary>
            /// Lists three archives in order, 2.00, 2.01 and 2.02; only the first sets
            /// DownZipFileMd5, the other two leave it unset.
            /// </summary>
            protected override List<object> InformaTion
            {
                get
                {

                    List<object> res = new List<object>();
                    var item = new InformationZip
                    {
                        DownZipFileMd5 = "f40b4b474c489e18cbca63c551a95cc6",
                        DownloadUrl = "http://www1.vendor.example/rjxz/SUITE365/BDFW/BDFW-2.00.zip",
                    };
                    res.Add(item);

                    // Reusing the variable creates a new InformationZip each time, so the entries
                    // already added to res are not changed.
                    item = new InformationZip
                    {
                        DownloadUrl = "http://www1.vendor.example/rjxz/SUITE365/BDFW/BDFW-2.01.zip",
                    };
                    res.Add(item);

                    item = new InformationZip
                    {
                        DownloadUrl = "http://www1.vendor.example/rjxz/SUITE365/BDFW/BDFW-2.02.zip",
                    };
                    res.Add(item);
                    return res;
                }
            }
            protected override string InstallPath
            {
                get
                {
                    return mainPath;

                }
            }
        }

        /// <summary>
        /// Sends one JSON POST and reads the response twice from the same request object: once
        /// through GetResponse and once through the GetResponseLibCurl extension.
        /// </summary>
        private static void LibCurlTest()
        {
            HttpWebRequest httpWebRequest_req = WebRequest.Create("http://jsyy.vendor.example/jzkp-project-overbooking/online/qyxx/changeUserId") as HttpWebRequest;

            httpWebRequest_req.Method = "POST";

            httpWebRequest_req.ContentType = "application/json";

            // Method and ContentType are set before this call because HttpWebRequest rejects
            // header changes once the request stream is open.
            httpWebRequest_req.WriteRequestStreamString("{\"userId\":\"14000019000101000X.0.000000000000\",\"qysh\":\"14000019000101000X1\",\"fjh\":\"0\"}", "UTF-8", true);

            using (HttpWebResponse httpWebResponse_resq = httpWebRequest_req.GetResponse() as HttpWebResponse)
            {
                // The string is not used further; the using block disposes the response.
                string result = httpWebResponse_resq.GetResponseString();
            }

            HttpWebResponse httpWebResponse_resqLib;
            httpWebResponse_resqLib = (HttpWebResponse)httpWebRequest_req.GetResponseLibCurl() as HttpWebResponse;

            string result0 = httpWebResponse_resqLib.GetResponseString();
            // This response is outside a using block, so it is closed explicitly.
            httpWebResponse_resqLib.Close();
        }

        /// <summary>
        /// Serializes an empty request object in an inner block, then logs in, builds a query from
        /// the returned token and invokes it.
        /// </summary>
        private static void fpdkTest()
        {
            {
                var req = new PellaTix.ExternalInterface.HuBei.DeductionQuery.swszzh_dc_req
                {
                };
                string json = JsonConvert.SerializeObject(req);
            }

            string funName = "fpdkgxcx";
            string parameters;
            string errorCode;
            string json2, sj1;
            string token = "";
            string taxCard = "91130000000000001X";
            string account = "**************0000";
            string password = "<password>";
            var loginRes = PellaTix.ExternalInterface.HuBei.pelteria_etax_x86.LoginFpdkHeBei(taxCard, account, password, out token, out json2, out sj1);
            // Login counts as successful only when the numeric result is 0 and json2 is "0";
            // otherwise sj1 becomes the exception message.
            if (loginRes != 0 || json2 != "0")
            {
                throw new Exception(sj1);
            }
            // Hand-built JSON into which the token from login and the tax card are concatenated;
            // pagNums is a number while the other parameters are strings.
            parameters = "{\"func\":\"" + funName + "\",\"params\":{\"dqbm\":\"1300\",\"Token\":\"" + token + "\",\"Cert\":\"" + taxCard + "\",\"page\":\"0\",\"pagNums\":100,\"fpdm\":\"\",\"fphm\":\"\",\"rq_q\":\"2022-07-01\",\"rq_z\":\"2022-07-31\",\"xfsbh\":\"\",\"rzzt\":\"0\",\"fplx\":\"-1\",\"glzt\":\"-1\",\"fpzt\":\"-1\",\"sjly\":\"-1\",\"fply\":\"-1\"}}";

            var g = FaPiaoService.PellaTix.InternalInterface.FPDK.pelteria_fpdk.InvokeFun(parameters, out errorCode, out sj1);
            // Any return other than "10000" is treated as failure and raises sj1.
            if (g != "10000")
            {
                throw new Exception(sj1);
            }
        }

        /// <summary>
        /// Calls the Hebei e-tax login with placeholder credentials; json2 and str1 receive the
        /// results, which are not examined.
        /// </summary>
        static void Login()
        {
            //taxCard
            var tela = "91130000000000002X";
            //user
            var yhzh = "130000199001010000";
            //pass
            var yhmm = "<password>";
            string str1 = "";
            string json2 = "";
            FaPiaoService.PellaTix.ExternalInterface.HeBei.ETaxHebei.Login(tela, yhzh, yhmm, out json2, ref str1);
        }

        [Serializable]
        private sealed class TestRunner
        {
            public static Action Callback;
            /// <summary>
            /// Single shared instance created when the class is first used.
            /// </summary>
            public static readonly TestRunner Instance = new TestRunner();

            /// <summary>
            /// Tests run strictly in this order with no exception handling, so a failure in one
            /// skips all later tests.
            /// </summary>
            internal void RunAll()
            {
                Test.Sm2CltTest();
                Test.WebBrowserTest();
                string encoded = "QTdCJTIba2V5NCFyMiUzQHUyMjAxQTNEMCUaRDAlM0JwJTNEMXUzRDAlN0QwJTNXMDMlM0JwJTNEMXUzRDAlN0QwJTNVMCUzRDZlM0IwOXUzRDAlN0QwJTNVMCUzRDZlM0QwJGNEMCUzJjE0JTNVMCUzRDZlM0QwJGNEMCUzIDAlM0QdJTNCMTxlM0QwJGNELSUzIDAlM0QdJTNELSFzRDAlM9IyNCUzIDAlM0QdJTNEMCFzRDAlM9QwJTNENCUzQjMdJTNEMCFzRC0lM9QwJTNENCUzRC0oM0QwJTMCODAlM9QwJTNENCUzRDAoM0QwJTMEMCUzRWAlM0I4NyUzRDAoM0QwJTMEMCUzRWAlM0QwQTNEMCUaQjk5JTMEMCUzRWAlM0QwQTNEMCUaRDAlM0JwJTNCJGIyJTJDQTIya2V4MyUyMiFzQSUyMqIwJTIyQTJDJTIba2V5MTNlMjIlM9ElMjI1NCUzRDAoM0QwJTMEMCUzRWAlM0I1NSUzRDAoM0QwJTMEMCUzRWAlM0I1NiUzRDAoM0QwJTMEMCUzRWAlM0I1NyUzRDAoM0QwJTMEMCUzRWAlM0I5LSUzRDAoM0QwJTMEMCUzRWAlM0IlNjIlMkMoMjJrZXp2JTIyJGNBJTIyNDElMjIoMkMlMjQrZXkxMrUyMiUzJSUyMiUbMiUyQyFyMmtleGUlMjIlN0ElMjIbMDIyLTZ0LTI2JGIwMTQlN0E0MyUaQTU1JTRyJTJDJGIya2V5NiUyMiUaQSUyMjRlN0UwJGdFMCU3ISU3RTEoN0UwJTwFMCU3RGAlN0UwQTdFMCU6RTElN0FwJTdFMXU3RWM3LTQzMDU5LTFkZjxtNDVmMX1hMTMyOTI0ODY8ZmM3M2QmNCU0MXU0MDkxNTMwMTAcMDg5NDR3NzQ3RbU0MCU0NDAwJTIbJTJDJTRya2V5MHUyMiUzJSUyMjIdMCUyMiFyQyUyMntleTEwQTIyJTNYJTIyMjZyMjA0JGIyJTJDQTIya2V4MTElMjRlM0ElMqIyMDIyOTA0LTI7JTIwMTJlM0E0MbUzQTU1QTIyJTJWJTIya2E5OCUyMrUzQSUyNjAxJTIbJTJDJTRya2V5NbUyMiUzJSUyMiUbMiUyQyFyMmtleGklMjIlN0ElMjIdMSUzRDZlM0QwJGNEMCUzJjAzJTNVMCUzRDZlM0QwJGNCMDglN0QwJTNVMCUzRDZlM0IxNXUzRDAlN0QwJTNVMCUzQjV3JTNEMXUzRC0lN0QwJTNXMjQlM0JwJTNEMXUzRDAlN0IzMCUaRDAlM0JtJTNEMXUzQjUwQTNEMCUaRC0lM0JwJTNCNGElM0QwQTNELSUaRDAlM0R1MiUzRWAlM0QtQTNEMCUaQjUzJTMEMCUzRX0lM0QwQTNCODAoM0QwJTMEMCUzRWAlM0IlNjIlN0Q=";
                string key = "1650955623105";
                // Runs DecodeUtilWw.decode on a fixed encoded string with a numeric key string,
                // between the Sm2 and Zrr tests.
                string decoded = FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK.DecodeUtilWw.decode(encoded, key);
                Test.ZrrTest1();
                Test.DataWindowTest();
                Test.HTTPTest();
                Test.LibCurlTest();
                Test.DownloadTest();
                Test.Login();
                HttpTest.StartTest();
                LogHelperTest.StartTest();
                Test.DecodeUtilWwTest();
                Test.FPDKLibTest();
                Test.DBTest();
                Test.SWUkeyCTest();
                Test.CaptchaRecognitionTest();
                Test.PDF2XTest();
            }
        }

    }
}
