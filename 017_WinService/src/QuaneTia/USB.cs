/*
 * Watches WMI for Win32_USBControllerDevice instances being created or deleted. On each event it
 * queries device info through Funs and broadcasts the reply on ProgressSocket under the tag
 * SBXXCX. AddUSBEventWatcher must run before any event can arrive, and it stores both watchers in
 * static fields. The handler stops and restarts those watchers around each query, and
 * RemoveUSBEventWatcher stops and clears them. ZSXXCXonlyocx and getsblx broadcast under the same
 * tag with data from other Funs calls.
 */
using System;
using System.Management;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WinService;

namespace QuaneTia
{
    public class USB
    {

        // 插入移除监控
        private static ManagementEventWatcher insertWatcher = null;
        /// <summary>
        /// Both watchers are null until AddUSBEventWatcher runs and again after
        /// RemoveUSBEventWatcher.
        /// </summary>
        private static ManagementEventWatcher removeWatcher = null;
        /// <summary>
        /// The request is a devicequerydata with empty sblx and sbkl, serialized to JSON and then
        /// Base64-encoded from its UTF-8 bytes. The reply string is forwarded unchanged to all
        /// ProgressSocket clients.
        /// </summary>
        public static void SBXXCX()
        {
            Funs funObj = new Funs();

            InterfaceModel.devicequerydata dq = new InterfaceModel.devicequerydata();
            dq.data.sblx = "";
            dq.data.sbkl = "";
            string rt1 = funObj.SBXXCX(System.Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(dq))));
            ProgressSocket.SendAll("SBXXCX", rt1);
        }

        public static findDeviceRtn ZSXXCXonlyocx()
        {

            Funs funObj = new Funs();
            // The broadcast re-serializes the deserialized object, so it carries only the fields
            // that findDeviceRtn maps.
            findDeviceRtn rt1 = JsonConvert.DeserializeObject<findDeviceRtn>(funObj.findDevice("ZSXXCXonlyocx"));
            ProgressSocket.SendAll("SBXXCX", JsonConvert.SerializeObject(rt1));
            return rt1;
        }

        /// <summary>
        /// Always returns the sblx from getSblx, whether or not the lookup below works; errors in
        /// getSblx or its deserialization reach the caller. rt1 is changed and re-broadcast only
        /// when the outer code is "10000" and the Base64-decoded inner JSON has code "200". Any
        /// exception in the lookup is swallowed.
        /// </summary>
        public static string getsblx()
        {
            Funs funObj = new Funs();
            findDeviceRtn rt1 = JsonConvert.DeserializeObject<findDeviceRtn>(funObj.getSblx(""));
            string sblx = rt1.data.sblx;

            if (!string.IsNullOrEmpty(sblx))
            {
                try
                {
                    string result = Common.cntaxHttp.postTo2_0("http://127.0.0.1:61617/Cert", "123", "{\"func\":\"HQZSXX\",\"params\":{\"sblx\":\"" + InterfaceModel.tokenadmin.sblx1to2(sblx) + "\"}}");
                    JObject zsxx = JObject.Parse(result);
                    if (zsxx["code"].ToString() == "10000")
                    {
                        result = Encoding.UTF8.GetString(Convert.FromBase64String(zsxx["data"].ToString()));
                        JObject r = JObject.Parse(result);
                        if (r["code"].ToString() == "200")
                        {
                            rt1.data.qymc = r["data"]["qymc"].ToString();
                            rt1.data.qysh = r["data"]["qysh"].ToString();
                            rt1.data.sbbh = r["data"]["sbbh"].ToString();
                            rt1.data.dqbm = r["data"]["dqbm"].ToString();
                            rt1.data.swjgdm = r["data"]["swjgdm"].ToString();
                            // swjg is filled from the reply's swjgmc key.
                            rt1.data.swjg = r["data"]["swjgmc"].ToString();

                            ProgressSocket.SendAll("SBXXCX", JsonConvert.SerializeObject(rt1));
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return sblx;
        }

       /// <summary>
        /// USB插入移除事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private static void USBEventHandler(object sender, EventArrivedEventArgs e)
        {

            // 防抖动处理
            // 因为发现出现一个事件会被执行两遍或更多遍，所以设计该处理方式
            ManagementEventWatcher watcher = null;
            if (e.NewEvent.ClassPath.ClassName == "__InstanceCreationEvent")
            {
                // Both watchers share this handler, so the event's class name picks the watcher to
                // pause while SBXXCX runs. That watcher is restarted even if SBXXCX throws.
                watcher = insertWatcher;
            }
            else if (e.NewEvent.ClassPath.ClassName == "__InstanceDeletionEvent")
            {
                watcher = removeWatcher;
            }

            if (watcher != null)
            {
                watcher.Stop();
            }

            try
            {
                SBXXCX();
            }
            finally
            {
                if (watcher != null && (watcher == insertWatcher || watcher == removeWatcher))
                {
                    watcher.Start();
                }
            }
        }
        /// <summary>
        /// 为USB插入移除事件插入监听器
        /// </summary>
        /// <param name="withinInterval">轮询时间</param>
        /// <returns>插入是否成功</returns>
        public static Boolean AddUSBEventWatcher(TimeSpan withinInterval)
        {
            try
            {
                ManagementScope managementScope = new ManagementScope("root\\CIMV2");
                managementScope.Options.EnablePrivileges = true;
                WqlEventQuery insertQuery = new WqlEventQuery("__InstanceCreationEvent", withinInterval, "TargetInstance isa 'Win32_USBControllerDevice'");
                insertWatcher = new ManagementEventWatcher(managementScope, insertQuery);
                insertWatcher.EventArrived += new EventArrivedEventHandler(USBEventHandler);
                insertWatcher.Start();

                WqlEventQuery removeQuery = new WqlEventQuery("__InstanceDeletionEvent", withinInterval, "TargetInstance isa 'Win32_USBControllerDevice'");
                removeWatcher = new ManagementEventWatcher(managementScope, removeQuery);
                removeWatcher.EventArrived += new EventArrivedEventHandler(USBEventHandler);
                removeWatcher.Start();

                return true;
            }
            catch (Exception e)
            {
                // A failure after the insert watcher has started returns false, and that watcher
                // keeps running.
                return false;
            }

        }

        /// <summary>
        /// 移除USB插入移除事件的监听器
        /// </summary>
        public static void RemoveUSBEventWatcher()
        {
            // Skips a watcher that is already null, so this can run before AddUSBEventWatcher or
            // more than once.
            if (insertWatcher != null)
            {
                insertWatcher.Stop();
                insertWatcher = null;
            }
            if (removeWatcher != null)
            {
                removeWatcher.Stop();
                removeWatcher = null;
            }
        }
    }
}
