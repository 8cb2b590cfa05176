/*
 * Keeps per-taxpayer login data in a static dictionary keyed by nsrsbh and uses it to get a Fpdk
 * token. AddTaxDevice and AddHeBeiEtax register credentials and create the Qyxx entry on demand.
 * LoginAndGetFpdkToken then runs Qyxx.FpdkLogin, which tries the stored HeBei e-tax accounts
 * before the tax device and caches the token it obtains. GetFpdkToken only reads that cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FaPiaoService.PellaTix.ExternalInterface.HuBei;
using FaPiaoService.PellaTix.ExternalInterface.HeBei;

namespace FaPiaoService.PellaTix.InternalInterface
{
    class QyxxManager
    {
        /// <summary>
        /// 初始化分票代开登录信息
        /// </summary>
        public static void AddTaxDevice(string nsrsbh, string dqbm, string zskl, string token)
        {


            // Makes sure the entry exists before any indexing below. A blank token leaves the
            // cached token as it is, and each call overwrites dqbm and zskl and marks the device
            // inserted.
            CreateQyxx(nsrsbh);

            if (!string.IsNullOrWhiteSpace(token))
            {


                qyxx[nsrsbh].fpdkToken = token;
            }

            if (!qyxx.ContainsKey(nsrsbh) || qyxx[nsrsbh].taxDevice == null)
            {
                // The device object is created under the Qyxx entry's lock with a second null
                // check, so concurrent registrations share one TaxDeviceInfo.
                lock (qyxx[nsrsbh])
                {
                    if (qyxx[nsrsbh].taxDevice == null)
                    {
                        qyxx[nsrsbh].taxDevice = new TaxDeviceInfo(nsrsbh);
                    }
                }
            }

            lock (qyxx[nsrsbh].taxDevice)
            {
                qyxx[nsrsbh].taxDevice.dqbm = dqbm;
                qyxx[nsrsbh].taxDevice.zskl = zskl;
                qyxx[nsrsbh].taxDevice.inserted = TaxDeviceInserted.Inserted;
            }


        }
        
        public static void AddHeBeiEtax(string nsrsbh, string username, string password, string token)
        {
            CreateQyxx(nsrsbh);

            if (!string.IsNullOrWhiteSpace(token))
            {


                qyxx[nsrsbh].fpdkToken = token;
            }

            // Accounts are keyed by username. A repeated username keeps its HeBeiEtaxInfo,
            // including its TGC data, and only has its password replaced.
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

        /// <summary>
        /// Returns "" for an unknown nsrsbh; otherwise it returns the last cached token, which
        /// stays null until a token is supplied or a login succeeds.
        /// </summary>
        public static string GetFpdkToken(string nsrsbh)
        {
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
            string token = "";
            string errMsg = "";
            // Any code other than "0" collapses to an empty string, and errMsg is not passed back.
            string err = qyxx[nsrsbh].FpdkLogin(out token, out errMsg);
            if (err != "0")
            {
                return "";
            }
            return token;
        }



        /// <summary>
        /// Double-checked creation: the unlocked check skips the lock once the entry exists, and
        /// the locked check stops two threads from both adding the same key.
        /// </summary>
        private static void CreateQyxx(string nsrsbh)
        {
            if (!qyxx.ContainsKey(nsrsbh))
            {
                lock (qyxx)
                {
                    if (!qyxx.ContainsKey(nsrsbh))
                    {
                        qyxx[nsrsbh] = new Qyxx(nsrsbh);
                    }
                }
            }
        }

        /// <summary>
        /// Entries are added here and never removed by this class.
        /// </summary>
        private static Dictionary<string, Qyxx> qyxx = new Dictionary<string, Qyxx>();

    }


    class Qyxx
    {
        public string nsrsbh;
        public string nsrmc;
        public string dqbm;

        public TaxDeviceInfo taxDevice;

        public Dictionary<string, HeBeiEtaxInfo> heBeiEtax = new Dictionary<string, HeBeiEtaxInfo>();

        public string fpdkToken;

        public Qyxx(string _nsrshb)
        {
            nsrsbh = _nsrshb;
        }

        /// <returns>errCode</returns>
        public string FpdkLogin(out string token, out string errMsg)
        {
            // Returns "0" on success, "92" when the device login fails, and "91" with a message
            // when no usable password or zskl exists. E-tax accounts with a password are tried
            // first, newest TGCTime first, and a failing account has its password cleared so later
            // calls skip it.
            string errCode = "";
            token = "";
            errMsg = "";
            foreach (var o in heBeiEtax.Values.Where(o => !String.IsNullOrWhiteSpace(o.password)).OrderByDescending(o => o.TGCTime))
            {
                if (o.LoginFpdk(out token, out errMsg))
                {
                    errCode = "0";
                    break;
                }
                else
                {
                    //检测所有的密码不可用性
                    o.password = "";
                }
            }

            if (errCode != "0")
            {
                // The device is tried only after every account has failed and only if zskl is set.
                // A failure clears zskl, so the next call with no other credential returns "91".
                if (taxDevice != null && !String.IsNullOrWhiteSpace(taxDevice.zskl))
                {
                    if (taxDevice.LoginFpdk(out token, out errMsg))
                    {
                        errCode = "0";
                    }
                    else
                    {
                        errCode = "92";
                        taxDevice.zskl = "";
                    }
                }
            }

            if (errCode == "0")
            {
                // This cached value is what GetFpdkToken later returns.
                fpdkToken = token;
            }
            else if (errCode == "")
            {
                errCode = "91";
                errMsg = "缺少登录信息！";
            }

            return errCode;
        }
    }

    class HeBeiEtaxInfo
    {
        public string nsrsbh;
        public string username;
        public string password;

        public string TGC;
        /// <summary>
        /// Set to the current time by a successful Login and to DateTime.MinValue by a failed one;
        /// FpdkLogin uses it to order the accounts.
        /// </summary>
        public DateTime TGCTime;



        public HeBeiEtaxInfo(string _nsrsbh, string _username)
        {
            nsrsbh = _nsrsbh;
            username = _username;
        }

        public bool Login(out string errMsg)
        {
            pelteria_etax_x86.ErrorCode code = pelteria_etax_x86.LoginEtaxHeBei(nsrsbh, username, password, out TGC, out errMsg);
            if (code == pelteria_etax_x86.ErrorCode.OK)
            {
                TGCTime = DateTime.Now;
                return true;
            }
            TGCTime = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// Fails when the call returns a non-OK ErrorCode, or when the response code is not "0", in
        /// which case errMsg is replaced by the response message.
        /// </summary>
        public bool LoginFpdk(out string token, out string errMsg)
        {
            token = "";


            FpdkLoginResp resp;
            pelteria_etax_x86.ErrorCode code = pelteria_etax_x86.LoginFpdkHeBei(nsrsbh, username, password, out resp, out errMsg);
            if (code != pelteria_etax_x86.ErrorCode.OK)
                return false;
            if (resp.code != "0")
            {
                errMsg = resp.msg;
                return false;
            }
            token = resp.token;
            return true;
        }
    }



    class TaxDeviceInfo
    {
        public string nsrsbh;
        public string dqbm;
        public string fjh;
        public string sbbh;
        public string zskl;
        public string sbkl;
        public PellaTix.ExternalInterface.HeBei.Device.DeviceType sblx = PellaTix.ExternalInterface.HeBei.Device.DeviceType.UNKNOW;
        public TaxDeviceInserted inserted = TaxDeviceInserted.Unkown;

        public TaxDeviceInfo(string _nsrshb)
        {
            nsrsbh = _nsrshb;
        }

        public bool LoginFpdk(out string token, out string errMsg)
        {
            // Passes zskl, dqbm, nsrsbh and sblx, which defaults to UNKNOW, to the device login.
            return ExternalInterface.HeBei.FPDK.deviceLogin.Login(out errMsg, out token, zskl,            dqbm,nsrsbh,sblx,"","");
        }
    }
}
