/*
 * Gives DeviceBase access to the two native entry points of SWUkeyC.dll and exposes one public
 * method per device operation. Each method fills a request model whose business field names the
 * operation and hands it to the inherited Call. It returns Call's int result and passes the typed
 * reply back through its out parameter. A single instance, reached through Ins, serves all
 * callers. The nested classes define the fields each request sends and each reply reads back.
 */
using System;
using System.Runtime.InteropServices;
using System.Web;
using FaPiaoService.PellaTix.CommonBase;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.Device
{
    /// <summary>
    /// Declared without an access modifier, so it is internal and only code in the same assembly
    /// can use it.
    /// </summary>
    class SWUkeyC : DeviceBase
    {
        /// <summary>
        /// StdCall with ANSI strings; the reply comes back as a pointer the library sets through
        /// ref rather than in a buffer the caller supplies, which is why a matching free call is
        /// declared.
        /// </summary>
        [DllImport("SWUkeyC.dll", EntryPoint = "UK_OperateDisk", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int UK_OperateDisk(string data, ref IntPtr retdata);
        /// <summary>
        /// Takes the same pointer back by ref so the library can release memory it allocated for a
        /// reply.
        /// </summary>
        [DllImport("SWUkeyC.dll", EntryPoint = "UK_FreeMemory", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int UK_FreeMemory(ref IntPtr retdata);

        #region 单例模式
        /// <summary>
        /// Private, so Ins is the only way to obtain an instance.
        /// </summary>
        private SWUkeyC()
        {

        }
        static SWUkeyC instance = null;
        /// <summary>
        /// Used only to guard creation of instance; it does not serialize calls to the device.
        /// </summary>
        static readonly object _lock = new object();
        public static SWUkeyC Ins
        {
            get
            {
                // Checked once without the lock so later reads skip locking, and again inside it
                // so two threads racing on first access create only one instance.
                if (instance == null)
                {
                    lock (_lock)
                    {
                        if (instance == null)
                            instance = new SWUkeyC();
                    }
                }
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Both overrides forward unchanged to the native library; refMw receives the pointer it
        /// sets.
        /// </summary>
        protected override int OperateDisk(string mw, ref IntPtr refMw)
        {
            return UK_OperateDisk(mw, ref refMw);
        }
        protected override int FreeMemory(ref IntPtr refMw)
        {
            return UK_FreeMemory(ref refMw);
        }
        /// <summary>
        /// Overload without sbkl: the request is a bare RequestModel carrying only business, so no
        /// sbkl field is sent.
        /// </summary>
        public int SKSBXXCX(out SKSBXX sksbxx)
        {
            int ret = Call(new RequestModel 
            { 
                business = "SKSBXXCX" 
            }, out sksbxx);
            return ret;
        }
        /// <summary>
        /// Same operation, but SBKLModel adds sbkl to the request.
        /// </summary>
        public int SKSBXXCX(string sbkl, out SKSBXX sksbxx)
        {
            int ret = Call(new SBKLModel
            {
                business = "SKSBXXCX",
                sbkl = sbkl
            }, out sksbxx);
            return ret;
        }
        /// <summary>
        /// 设备口令校验
        /// </summary>
        /// <param name="sbkl">设备口令</param>
        public int SBKLJY(string sbkl, out ResponseModel response)
        {
            int ret = Call(new SBKLModel
            {
                business = "SKSBXXCX",
                sbkl = sbkl
            }, out response);
            return ret;
        }
        /// <summary>
        /// 修改设备口令
        /// </summary>
        public int SBKLBG(string ysbkl, string xsbkl, out ResponseModel response)
        {
            int ret = Call(new SBKLBGModel
            {
                business = "SBKLBG",
                ysbkl = ysbkl,
                xsbkl = xsbkl
            }, out response);
            return ret;
        }
        /// <summary>
        /// 证书口令校验
        /// </summary>
        public int ZSKLYZ(string zskl, out ResponseModel response)
        {
            int ret = Call(new ZSKLModel
            {
                business = "ZSKLYZ",
                zskl = zskl
            }, out response);
            return ret;
        }
        public int ZSKLXG(string yzskl, string xzskl, out ResponseModel response)
        {
            int ret = Call(new ZSKLXGModel
            {
                business = "ZSKLXG",
                yzskl = yzskl,
                xzskl=xzskl
            }, out response);
            return ret;
        }

        /// <summary>
        /// FPLXDModel carries both sbkl and fplxdm, so this method and HDSLCX send the same fields
        /// and differ only in business and reply type.
        /// </summary>
        public int JKSJCX(string sbkl, string fplxdm,out JKSJ response)
        {
            int ret = Call(new FPLXDModel
            {
                business = "JKSJCX",
                sbkl = sbkl,
                fplxdm = fplxdm
            }, out response);
            return ret;
        }

        public int HDSLCX(string sbkl, string fplxdm, out HDSL response)
        {            
            int ret = Call(new FPLXDModel
            {
                business = "HDSLCX",
                sbkl = sbkl,
                fplxdm = fplxdm
            }, out response);
            return ret;
        }

        /// <summary>
        /// ZSSERVERModel is the only request here with an int field, serverport; the string fields
        /// are passed exactly as given.
        /// </summary>
        public int CXNSRXX(string nsrsbh,string sbbh,string zskl,string serverip,int serverport, out HDSL response)
        {
            int ret = Call(new ZSSERVERModel
            {
                business = "CXNSRXX",
                nsrsbh=nsrsbh,
                sbbh=sbbh,
                zskl=zskl,
                serverip=serverip,
                serverport=serverport
            }, out response);
            return ret;
        }

        /// <summary>
        /// The sql text goes into the request unchanged, and the reply is taken as a plain string
        /// rather than a model.
        /// </summary>
        public int SBSJKCX(string nsrsbh, string sbbh, string sql, out string response)
        {
            int ret = Call(new SBSJKCXModel
            {
                business = "SBSJKCX",
                nsrsbh = nsrsbh,
                sbbh = sbbh,
                sql = sql
            }, out response);
            return ret;
        }

        #region Model

        public class SBKLModel : RequestModel
        {
            public string sbkl;
        }
        /// <summary>
        /// Derives from SBKLModel, so a request of this type carries business, sbkl and fplxdm.
        /// </summary>
        public class FPLXDModel : SBKLModel
        {
            public string fplxdm;
        }
        /// <summary>
        /// 证书口令
        /// </summary>
        public class ZSKLModel : RequestModel
        {
            public string zskl;
        }
        public class ZSSERVERModel : RequestModel
        {
            public string nsrsbh;
            public string sbbh;
            public string zskl;
            public string serverip;
            public int serverport;
        }
        /// <summary>
        /// Reply of SKSBXXCX; fplxdm is an array, so one reply can list several values.
        /// </summary>
        public class SKSBXX : ResponseModel
        {
            public string djsj;
            public string qylx;
            public string kpjh;
            public string djxh;
            public string kpbz;
            public string swjgdm;
            public string nsrsbh;
            public string swjgmc;
            public string nsrmc;
            public string tdqy;
            public string ncpqy;
            public string dxqy;
            public string xgmkjzpbs;
            public string esjdcbz;
            public string cpybs;
            public string cpybsyxq;
            public string cpybmdbs;
            public string cpybmdbsyxq;
            public string xtqy;
            public string jxsqbz;
            public string jyqybs;
            public string jyqyyxq;
            public string dqsz;
            public string sbbh;
            public string bbh;
            public string[] fplxdm;
        }
        public class SBKLBGModel : RequestModel
        {
            public string ysbkl;
            public string xsbkl;
        }
        public class ZSKLXGModel : RequestModel
        {
            public string yzskl;
            public string xzskl;
        }
        public class JKSJ: ResponseModel
        {
            public string kpqysj;
            public string kpjzsj;
            public string bsqsrq;
            public string bszzrq;
            public string dzkpxe;
            public string zsljxe;
            public string fsljxe;
            public string fpljzsxz;
            public string zsfpljzsxz;
            public string fsfpljzsxz;
            public string scjzrq;
            public string lxkpsc;
            public string lxkpzs;
            public string lxzsljje;
            public string lxfsljje;
            public string zxbsrq;
            public string zxbssj;
            public string zxhssj;
            public string ptlx;
            public string ptxh;
        }
        /// <summary>
        /// hdslxx holds one HDSLXX per entry; each is a struct of three strings, so copies are
        /// taken by value.
        /// </summary>
        public class HDSL : ResponseModel
        {
            public HDSLXX[] hdslxx;
        }
        public class SBSJKCXModel : RequestModel
        {
            public string nsrsbh;
            public string sbbh;
            public string sql;
        }
        public struct HDSLXX
        {
            public string sl;
            public string hsbz;
            public string slmc;
        }
        #endregion
    }
}
