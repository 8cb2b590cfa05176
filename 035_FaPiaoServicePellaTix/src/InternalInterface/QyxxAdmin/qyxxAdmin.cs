/*
 * Keeps an in-process list of TaxpayerRecord objects, guarded by a lock and looked up by tax
 * number. SetTaxpayer adds a record only when none with that TaxpayerNo exists, so the first
 * record stored for a number is the one GetTaxpayer returns from then on. getDevPwd reads a record
 * through GetTaxpayer and picks a device password from its device list, returning an empty string
 * whenever nothing matches.
 */
using FaPiaoService.PellaTix.CommonBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FaPiaoService.PellaTix.InternalInterface.QyxxAdmin
{
    public static class qyxxAdmin
    {
        private static string LogPath { get { return AppDomain.CurrentDomain.BaseDirectory + "Log\\qyxxAdmin\\\\" + DateTime.Now.ToString("yyyyMMdd") + ".log"; } }
        /// <summary>
        /// Shared by every caller in the process; read and added to only while qyxxLock is held.
        /// </summary>
        static List<TaxpayerRecord> qyxxList = new List<TaxpayerRecord>();
        private static readonly object qyxxLock = new object();
        /// <summary>
        /// 获取企业的完整信息
        /// </summary>
        /// <param name="qysh"></param>
        /// <returns></returns>
        public static TaxpayerRecord GetTaxpayer(string qysh)
        {
            lock (qyxxLock)
            {
                try
                {
                    // Returns the stored object itself, so the caller sees and can change the
                    // shared record; SetTaxpayer never adds a second record with the same number,
                    // so at most one entry matches.
                    var ListqyxxList = qyxxList.Where(t => t.TaxpayerNo == qysh).ToList();

                    if (ListqyxxList.Count > 0)
                        return ListqyxxList[0];
                    else
                        return null;
                }
                catch (Exception ex)
                {
                    LogHelper.Log(LogPath, "getQyxx" + ex.ToString());

                    return null;
                    
                }
            }
        }

        /// <summary>
        /// Takes no lock of its own; the caller must already hold qyxxLock, as SetTaxpayer does.
        /// </summary>
        private static bool haveQyxx(string qysh)
        {
            var ListqyxxList = qyxxList.Where(t => t.TaxpayerNo == qysh).ToList();

            return ListqyxxList.Count > 0 ? true : false;

        }

        /// <summary>
        /// 设置企业信息，企业信息会集成了所有设备的信息
        /// </summary>
        /// <param name="qyxx"></param>
        public static void SetTaxpayer(TaxpayerRecord qyxx)
        {
            // A record whose TaxpayerNo is null or empty is not stored.
            if (!string.IsNullOrEmpty(qyxx.TaxpayerNo))
            {
                lock (qyxxLock)
                {
                    
                    try
                    {
                        // An existing record wins: a later call for the same tax number neither
                        // replaces nor merges the stored one.
                        if (!haveQyxx(qyxx.TaxpayerNo))
                            qyxxList.Add(qyxx);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Log(LogPath, "setQyxx" + ex.ToString());

                        
                    }
                }
            }
        }

        /// <summary>
        /// 获取设备密码，根据设备编号获取设备密码，
        /// 如果没有设备编号，则根据设备类型和分机号获取设备密码
        /// </summary>
        /// <param name="qysh"></param>
        /// <param name="sbbh"></param>
        /// <param name="sblx"></param>
        /// <param name="fjh"></param>
        /// <returns></returns>
        public static string getDevPwd(string qysh, string sbbh, string sblx, string fjh)
        {
            TaxpayerRecord qyxx = GetTaxpayer(qysh);
            if (qyxx == null)
                return "";
            else
            {
                List<device> devices = new List<device>();
                // A non-empty device number takes priority, and only without one are type and
                // extension compared; e.g. sbbh empty, sblx "2", fjh "0" picks the first device
                // that has both of those values.
                if (!string.IsNullOrEmpty(sbbh))
                {
                    devices = qyxx.devices.Where(p => p.sbbh == sbbh).ToList();

                }
                else
                {
                    devices = qyxx.devices.Where(p => p.sblx == sblx && p.fjh == fjh).ToList();
                }

                if(devices.Count > 0)
                {
                    return devices[0].pwd;
                }    
                else
                    return "";
            }
        }
    }
}
