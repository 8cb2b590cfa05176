/*
 * Holds login material per tax number in a static dictionary and turns it into an fpdk token.
 * AddTaxDevice and AddHeBeiEtax create the Taxpayer entry on demand and fill in device or web tax
 * bureau credentials, plus an optional ready-made token. LoginAndGetFpdkToken calls
 * Taxpayer.FpdkLogin, which tries each web account before falling back to the tax device, caches
 * the token on success and blanks credentials that failed. GetFpdkToken only returns the cached
 * token and never logs in.
 */
using FaPiaoService.PellaTix.ExternalInterface.HeBei;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using FaPiaoService.PellaTix.CommonBase;
using System.Windows.Forms;
using Microsoft.Win32;
using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using System.Management;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO.Pipes;
using WebSocketSharp;
using RenleDex;
using FaPiaoService.PellaTix.InternalInterface.QyxxAdmin;
using FaPiaoService.PellaTix.InternalInterface.FPDK;

namespace FaPiaoService.PellaTix.InternalInterface
{
    /// <summary>
    /// 内网login接口传入参数 {"nsrsbh":"","username":"","password":"","custom_token":""}
    /// </summary>
    internal class QyxxManager
    {
        /// <summary>
        /// Keyed by tax number; entries are created by CreateQyxx and never removed here, and the
        /// dictionary object itself is the lock used when creating them.
        /// </summary>
        static Dictionary<string, Taxpayer> qyxx = new Dictionary<string, Taxpayer>();

        public static string GetFpdkToken(string nsrsbh)
        {
            // An unknown tax number gives an empty string rather than an exception; a known one
            // can still give null if no token has been set yet.
            if (!qyxx.ContainsKey(nsrsbh) || qyxx[nsrsbh] == null)
            {
                return "";
            }
            return qyxx[nsrsbh].fpdkToken;
        }

        public static string LoginAndGetFpdkToken(string nsrsbh)
        {
            if (!qyxx.ContainsKey(nsrsbh) || qyxx[nsrsbh] == null)
            {
                return "";
            }
            string token, errMsg;
            var result = qyxx[nsrsbh].FpdkLogin(out token, out errMsg);
            // Any code other than "0", such as "91" or "92" from FpdkLogin, is reported as an
            // empty token and errMsg is dropped.
            if (result != "0")
            {
                return "";
            }

            return token;
        }

        /// <summary>
        /// Double-checked: the unlocked ContainsKey skips the lock in the common case, and the
        /// second check under the lock stops two callers from both creating the entry.
        /// </summary>
        private static void CreateQyxx(string nsrsbh)
        {
            if (!qyxx.ContainsKey(nsrsbh))
            {
                lock (qyxx)
                {
                    if (!qyxx.ContainsKey(nsrsbh))
                    {
                        qyxx[nsrsbh] = new Taxpayer(nsrsbh);
                    }
                }
            }
        }
        /// <summary>
        /// 添加税控设备
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="dqbm"></param>
        /// <param name="zskl"></param>
        /// <param name="token"></param>
        public static void AddTaxDevice(string nsrsbh, string dqbm, string zskl, string token)
        {
            CreateQyxx(nsrsbh);
            if (!string.IsNullOrWhiteSpace(token))
            {
                qyxx[nsrsbh].fpdkToken = token;
            }
            // Same double-checked pattern, this time locking on the Taxpayer to create its single
            // TaxDeviceInfo.
            if (!qyxx.ContainsKey(nsrsbh) || qyxx[nsrsbh].taxDevice == null)
            {
                lock (qyxx[nsrsbh])
                {
                    if (qyxx[nsrsbh].taxDevice == null)
                    {
                        qyxx[nsrsbh].taxDevice = new TaxDeviceInfo(nsrsbh);
                    }
                }
            }
            // Each call overwrites dqbm and zskl and marks the device inserted, so the last call
            // wins.
            lock (qyxx[nsrsbh].taxDevice)
            {
                qyxx[nsrsbh].taxDevice.dqbm = dqbm;
                qyxx[nsrsbh].taxDevice.zskl = zskl;
                qyxx[nsrsbh].taxDevice.inserted = TaxDeviceInserted.Inserted;
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="nsrsbh"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="token"></param>
        public static void AddHeBeiEtax(string nsrsbh, string username, string password, string token = "")
        {
            CreateQyxx(nsrsbh);
            if (!string.IsNullOrWhiteSpace(token))
            {
                qyxx[nsrsbh].fpdkToken = token;
            }

            // One HeBeiEtaxInfo per username; a repeated username keeps its object, along with any
            // TGC and TGCTime, and only the password below is replaced.
            if (!qyxx[nsrsbh].heBeiEtax.ContainsKey(username))
            {
                lock (qyxx[nsrsbh].heBeiEtax)
                {
                    if (!qyxx[nsrsbh].heBeiEtax.ContainsKey(username))
                    {
                        qyxx[nsrsbh].heBeiEtax[username] = new HeBeiEtaxInfo(nsrsbh, username);
                    }
                }
            }
            qyxx[nsrsbh].heBeiEtax[username].password = password;
        }
    }

    /// <summary>
    /// 企业信息
    /// </summary>
    internal class Taxpayer
    {
        public string TaxpayerId;
        public string TaxpayerName;
        public string RegionCode;
        public TaxDeviceInfo taxDevice;
        public Dictionary<string, HeBeiEtaxInfo> heBeiEtax = new Dictionary<string, HeBeiEtaxInfo>();
        public string fpdkToken;

        public Taxpayer(string _nsrshb)
        {
            TaxpayerId = _nsrshb;
        }

        /// <summary>
        /// Returns "0" with a token when any route succeeds, "92" when device login was tried and
        /// failed, and "91" when no route produced a result code.
        /// </summary>
        public string FpdkLogin(out string token, out string errMsg)
        {
            string responseStr = "", errorMsg = "", content = "", postStr = "";
            string code = "";
            token = "";
            errMsg = "";

            // Only accounts with a non-blank password are tried, newest TGCTime first; a failed
            // web login below blanks the password, so that account is skipped on later calls until
            // AddHeBeiEtax sets it again.
            foreach (var item in heBeiEtax.Values.Where(o => !string.IsNullOrWhiteSpace(o.password)).OrderByDescending(o => o.TGCTime))
            {
                // The password goes through JsonConvert so that quotes or backslashes in it stay
                // valid JSON; the other values are inserted as they are.
                postStr = "{\"nsrsbh\":\"" + item.nsrsbh + "\",\"username\":\"" + item.username + "\"," + "\"password\":" + JsonConvert.SerializeObject(item.password) + "}";
                // First try the jump with whatever session already exists; on "10000" the token is
                // read from the JSON response.
                if (HeBeiETaxExt.goto_fpdk(postStr, out responseStr, out errorMsg) == "10000")
                {
                    code = "0";
                    token = JObject.Parse(responseStr)["token"].ToString();
                    break;
                }

                // Otherwise log in again, storing the new TGC on the account, then retry the jump
                // up to three times one second apart, which adds about three seconds of waiting
                // per account when every retry fails.
                if (HeBeiETaxExt.login_etax(item.nsrsbh, item.username, item.password, out item.TGC, out errorMsg, out content, out responseStr, false))
                {
                    for (int i = 0; i < 3; i++)
                    {
                        Thread.Sleep(1000);
                        if (HeBeiETaxExt.goto_fpdk(postStr, out responseStr, out errorMsg) == "10000")
                        {
                            code = "0";
                            token = JObject.Parse(responseStr)["token"].ToString();
                            break;
                        }
                    }
                }
                else
                {
                    item.password = "";
                }
                // The inner break only leaves the retry loop, so this check is what ends the
                // account loop.
                if (code == "0")
                {
                    break;
                }
            }

            if (code != "0")
            {
                //代码执行至此，将会尝试使用税控设备登录
                if (taxDevice != null && !string.IsNullOrWhiteSpace(taxDevice.zskl))
                {
                    // Reached only when no web account produced a token and a non-blank zskl is
                    // stored.
                    if (taxDevice.LoginFpdk(out token, out errMsg))
                    {
                        code = "0";
                    }
                    else
                    {
                        code = "92";
                        // A failed device login blanks zskl, so later calls skip the device until
                        // AddTaxDevice supplies it again; errMsg keeps the device login's message.
                        taxDevice.zskl = "";
                    }
                }
            }
            if (code == "0")
            {
                fpdkToken = token; 
            } else if (code == "")
            {
                // code is still empty when nothing produced a result, e.g. no account has a
                // password and there is no usable device, or every account's jumps failed and
                // there is no device.
                code = "91";
                errMsg = "缺少登录信息！";
            }

            return code;
        }
    }
    /// <summary>
    /// 河北网上税务局
    /// </summary>
    internal class HeBeiEtaxInfo
    {
        public string nsrsbh;
        public string username;
        public string password;
        public string TGC;
        public DateTime TGCTime;

        public HeBeiEtaxInfo(string _nsrsbh, string _username)
        {
            nsrsbh = _nsrsbh;
            username = _username;
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="token"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool LoginFpdk(out string token, out string errMsg)
        {
            string responseStr;
            //前置机登录网上税务局，并获取token
            pelteria_etax_x86.ErrorCode result = pelteria_etax_x86.LoginFpdkHeBei(nsrsbh, username, password, out token, out responseStr, out errMsg);
            // Success needs all three: no library error, a response string of "0", and a non-blank
            // token.
            if (result != pelteria_etax_x86.ErrorCode.None || responseStr != "0" || string.IsNullOrWhiteSpace(token))
            {
                return false;
            }
            return true;
        }
    }
    internal class TaxDeviceInfo
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="_nsrshb"></param>
        public TaxDeviceInfo(string _nsrshb)
        {
            nsrsbh = _nsrshb;
        }
        public string nsrsbh;
        public string dqbm;
        public string fjh;
        public string sbbh;
        public string zskl;
        public string sbkl;
        /// <summary>
        /// Defaults to UNKNOW and is passed as it stands to the device login in LoginFpdk.
        /// </summary>
        public ExternalInterface.HeBei.Device.DeviceType sblx = ExternalInterface.HeBei.Device.DeviceType.UNKNOW;
        public TaxDeviceInserted inserted = TaxDeviceInserted.Unkown;

        /// <summary>
        /// 登录河北fpdk
        /// </summary>
        /// <param name="token"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool LoginFpdk(out string token, out string errMsg)
        {
            bool b = FaPiaoService.PellaTix.ExternalInterface.HeBei.FPDK.deviceLogin.Login(out errMsg, out token, this.zskl, this.dqbm, this.nsrsbh, this.sblx, "", "");
            return b;
        }
    }
}
