/*
 * Wraps the exports of pelteria_fpdk_x86.dll behind a C# facade that can be called by name. It
 * turns the DLL's raw string replies into error codes, JSON and DataTables. Each export has a
 * typed overload and a string overload: the typed one validates the request with Check, calls the
 * import and hands the returned pointer to ParseData, and the string one first deserializes JSON
 * into the request type, which is the shape DynamicInvoke looks up. A single instance, created
 * through GetIns, runs fpdk_init once before any call. For the names listed in get_jie_xi, static
 * parsers flatten the reply into DataTables, which jiexi stores through SQLAdmin and merges back
 * into the reply JSON.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.DataBase;
using FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web;

namespace FaPiaoService.PellaTix.ExternalInterface.HuBei.DeductionQuery
{
    class pelteria_fpdk_x86
    {
        /// <summary>
        /// Its returned pointer is passed straight into the imports that declare IntPtr parameters:
        /// the question and answer of szqrmm and the dir of tsgxtj_fpqd_cxxz and dkgxtj_cxmxxz.
        /// Those arguments reach the DLL through this native call instead of the plain ANSI string
        /// marshalling used for every other string parameter in the class.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr AnsiToUtf8Charp(string ansi_str);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr Utf8ToAnsiCharp(IntPtr utf8_str);
        /// <summary>
        /// Takes only a certificate string, with no dqbm, Token or Cert triple. The wrapper at
        /// getDq_byCert(getDq_byCert_req ...) forwards req.Cert with no Check step.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr getDq_byCert([MarshalAs(UnmanagedType.LPStr)]string Cert);
        /// <summary>
        /// Returns nothing, so no status is read from it. Only the private constructor calls it, so
        /// it runs once for the single instance created by GetIns.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern void fpdk_init([MarshalAs(UnmanagedType.LPStr)]string dqbm, [MarshalAs(UnmanagedType.LPStr)]string csr_ymbb, [MarshalAs(UnmanagedType.LPStr)] string cstr_cookie_url);




        /// <summary>
        /// Generic pass-through: the caller supplies the url, the HTTP method, the body and the jm
        /// value itself. Like every other pointer-returning import here, its reply text is
        /// classified by ParseData.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpdk_api([MarshalAs(UnmanagedType.LPStr)] string dqbm, [MarshalAs(UnmanagedType.LPStr)] string url,
            [MarshalAs(UnmanagedType.LPStr)] string method, [MarshalAs(UnmanagedType.LPStr)] string body, [MarshalAs(UnmanagedType.LPStr)] string jm);
       
        /// <summary>
        /// Takes sqm, dqbm and password, but no Token or Cert. Its typed reply form is
        /// LoginResponse, built by the third get_login overload.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr get_login([MarshalAs(UnmanagedType.LPStr)] string sqm,
            [MarshalAs(UnmanagedType.LPStr)] string dqbm, [MarshalAs(UnmanagedType.LPStr)] string password);
        /// <summary>
        /// The triple (dqbm, Token, Cert) leads most imports below. The typed wrappers take it
        /// either from a RequestToken or from the first fields of a richer request type, always in
        /// that order.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr get_index_msg([MarshalAs(UnmanagedType.LPStr)] string dqbm, 
            [MarshalAs(UnmanagedType.LPStr)] string Token, [MarshalAs(UnmanagedType.LPStr)] string Cert);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr get_index_fps([MarshalAs(UnmanagedType.LPStr)] string dqbm, 
            [MarshalAs(UnmanagedType.LPStr)] string Token, [MarshalAs(UnmanagedType.LPStr)] string Cert);
        /// <summary>
        /// A paged query in which page is marshalled as a string while pagNums is a 32-bit integer,
        /// so the request type's pagNums must be numeric. A successful reply can be flattened by
        /// the static fpdkgxcx parser, which get_jie_xi registers under this name.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpdkgxcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            Int32 pagNums,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string rq_q,
            [MarshalAs(UnmanagedType.LPStr)] string rq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string rzzt,
            [MarshalAs(UnmanagedType.LPStr)] string fplx,
            [MarshalAs(UnmanagedType.LPStr)] string glzt,
            [MarshalAs(UnmanagedType.LPStr)] string fpzt,
            [MarshalAs(UnmanagedType.LPStr)] string sjly,
            [MarshalAs(UnmanagedType.LPStr)] string fply,
            [MarshalAs(UnmanagedType.LPStr)] string ycfpbs);
        /// <summary>
        /// Single-record submission keyed by fpdm, fphm and kprq, with zt and yxse values and no
        /// paging arguments. The reply is only classified by ParseData; no parser is registered for
        /// it.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpdkgxtj(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string kprq,
            [MarshalAs(UnmanagedType.LPStr)] string zt,
            [MarshalAs(UnmanagedType.LPStr)] string yxse);
        /// <summary>
        /// Its twelve-argument list is shared by fppldkgx_qbgx, and fppldkgxxz adds a trailing dir
        /// to it. Both the fppldkgxcx and fppldkgx_qbgx wrappers take an fppldkgxcx_req.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fppldkgxcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string kprq_q,
            [MarshalAs(UnmanagedType.LPStr)] string kprq_z,
            [MarshalAs(UnmanagedType.LPStr)] string hxrq_q,
            [MarshalAs(UnmanagedType.LPStr)] string hxrq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string hxzt,
            [MarshalAs(UnmanagedType.LPStr)] string gxrq_q,
            [MarshalAs(UnmanagedType.LPStr)] string gxrq_z,
            [MarshalAs(UnmanagedType.LPStr)] string fply);
        /// <summary>
        /// Here dir is an ordinary ANSI string taken from the request. The dir of tsgxtj_fpqd_cxxz
        /// and dkgxtj_cxmxxz, by contrast, is converted through AnsiToUtf8Charp before the call.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fppldkgxxz(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string kprq_q,
            [MarshalAs(UnmanagedType.LPStr)] string kprq_z,
            [MarshalAs(UnmanagedType.LPStr)] string hxrq_q,
            [MarshalAs(UnmanagedType.LPStr)] string hxrq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string hxzt,
            [MarshalAs(UnmanagedType.LPStr)] string gxrq_q,
            [MarshalAs(UnmanagedType.LPStr)] string gxrq_z,
            [MarshalAs(UnmanagedType.LPStr)] string fply,
            [MarshalAs(UnmanagedType.LPStr)] string dir
            );
        /// <summary>
        /// Needs only the (dqbm, Token, Cert) triple, so its wrapper validates a plain
        /// RequestToken.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fppldkgxsc(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fppldkgx_qbgx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm, 
            [MarshalAs(UnmanagedType.LPStr)] string Token, 
            [MarshalAs(UnmanagedType.LPStr)] string Cert, 
            [MarshalAs(UnmanagedType.LPStr)] string kprq_q, 
            [MarshalAs(UnmanagedType.LPStr)] string kprq_z, 
            [MarshalAs(UnmanagedType.LPStr)] string hxrq_q,
            [MarshalAs(UnmanagedType.LPStr)] string hxrq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string hxzt,
            [MarshalAs(UnmanagedType.LPStr)] string gxrq_q,
            [MarshalAs(UnmanagedType.LPStr)] string gxrq_z,
            [MarshalAs(UnmanagedType.LPStr)] string fply);
        /// <summary>
        /// Has the same argument list as fpdkgxcx minus fpzt. A request copied from one query to
        /// the other must match its own request type, since the wrappers bind arguments by
        /// position.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpbdkgxcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            Int32 pagNums,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string rq_q,
            [MarshalAs(UnmanagedType.LPStr)] string rq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string rzzt,
            [MarshalAs(UnmanagedType.LPStr)] string fplx,
            [MarshalAs(UnmanagedType.LPStr)] string glzt,
            [MarshalAs(UnmanagedType.LPStr)] string sjly,
        [MarshalAs(UnmanagedType.LPStr)] string fply,
            [MarshalAs(UnmanagedType.LPStr)] string ycfpbs);
        /// <summary>
        /// Mirrors fpdkgxtj, but takes se and bdkyy in place of yxse.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpbdkgxtj(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string kprq,
            [MarshalAs(UnmanagedType.LPStr)] string zt,
            [MarshalAs(UnmanagedType.LPStr)] string se,
            [MarshalAs(UnmanagedType.LPStr)] string bdkyy);
        /// <summary>
        /// A paged query with a shorter filter set: code, number, the kprq range and fply. Its
        /// reply is read with key2 and key3 swapped by the static wdgxrq_fpcx parser, and jiexi
        /// writes the rows back under key2 for this name.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr wdgxrq_fpcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            Int32 pagNums,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string kprq_q,
            [MarshalAs(UnmanagedType.LPStr)] string kprq_z,
        [MarshalAs(UnmanagedType.LPStr)] string fply);
        /// <summary>
        /// Unlike fpdkgxcx and its relatives, this and the yqdkgx_cx and ckznx queries take page
        /// only, with no pagNums argument.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr yqdksq_cx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string lrrq_q,
            [MarshalAs(UnmanagedType.LPStr)] string lrrq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string sqzt,
            [MarshalAs(UnmanagedType.LPStr)] string fplx);
        /// <summary>
        /// Manual entry of a single record: fpdm, fphm, kprq, je, se and xfsh are all passed as
        /// ANSI strings.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr yqdksq_sglr(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string kprq,
            [MarshalAs(UnmanagedType.LPStr)] string je,
            [MarshalAs(UnmanagedType.LPStr)] string se,
            [MarshalAs(UnmanagedType.LPStr)] string xfsh);
        /// <summary>
        /// Besides the session triple, takes just Nsrmc.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr yqdksq_pldr(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string Nsrmc);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr yqdkgx_cx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm, 
            [MarshalAs(UnmanagedType.LPStr)] string Token, 
            [MarshalAs(UnmanagedType.LPStr)] string Cert, 
            [MarshalAs(UnmanagedType.LPStr)] string page, 
            [MarshalAs(UnmanagedType.LPStr)] string fpdm, 
            [MarshalAs(UnmanagedType.LPStr)] string fphm, 
            [MarshalAs(UnmanagedType.LPStr)] string rqq, 
            [MarshalAs(UnmanagedType.LPStr)] string rqz, 
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh, 
            [MarshalAs(UnmanagedType.LPStr)] string gxzt, 
            [MarshalAs(UnmanagedType.LPStr)] string fplx, 
            [MarshalAs(UnmanagedType.LPStr)] string glzt);
        /// <summary>
        /// Takes ycfpbs as its last filter. The sibling ckznx_bdkgxcx stops at fpzt.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr ckznx_dkgxcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string rq_q,
            [MarshalAs(UnmanagedType.LPStr)] string rq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string rzzt,
            [MarshalAs(UnmanagedType.LPStr)] string znxbh,
            [MarshalAs(UnmanagedType.LPStr)] string glzt,
            [MarshalAs(UnmanagedType.LPStr)] string fpzt,
        [MarshalAs(UnmanagedType.LPStr)] string ycfpbs);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr ckznx_bdkgxcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string rq_q,
            [MarshalAs(UnmanagedType.LPStr)] string rq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string rzzt,
            [MarshalAs(UnmanagedType.LPStr)] string znxbh,
            [MarshalAs(UnmanagedType.LPStr)] string glzt,
            [MarshalAs(UnmanagedType.LPStr)] string fpzt);
        /// <summary>
        /// One of several imports that take only the session triple. Its raw reply is what jiexi
        /// wraps into the dkgxtj_dq_cx summary object.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_dq_cx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dq_sqtj(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr qydaxx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert);

        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr czqrmm(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert);
        /// <summary>
        /// The four password strings travel as ANSI. question and answer arrive as native pointers
        /// created by AnsiToUtf8Charp in the wrapper.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr szqrmm(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string ypassword,
            [MarshalAs(UnmanagedType.LPStr)] string xpassword,
            [MarshalAs(UnmanagedType.LPStr)] string qrpassword,
            [MarshalAs(UnmanagedType.LPStr)] string confirpassword,
            IntPtr question,
            IntPtr answer);
        /// <summary>
        /// Carries a single Password beyond the session triple. Its JSON request holds a field
        /// whose name contains "passw", so DynamicInvoke does not log it.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr qrqm_no_ukey([MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string Password);

        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dq_cxtj(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert);

        /// <summary>
        /// Takes the tjyf value only. The paged list for the same tjyf comes from
        /// dkgxtj_lssq_fpqd_cx.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_lssq_tjcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string tjyf
            );
        /// <summary>
        /// Ends with fly, a separate argument from fply; the wrapper fills both from the request
        /// object.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_lssq_fpqd_cx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            Int32 pagNums,
            [MarshalAs(UnmanagedType.LPStr)] string tjyf,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string qrrzrq_q,
            [MarshalAs(UnmanagedType.LPStr)] string qrrzrq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string fply,
            [MarshalAs(UnmanagedType.LPStr)] string qt,
            [MarshalAs(UnmanagedType.LPStr)] string fplb,
            [MarshalAs(UnmanagedType.LPStr)] string fly);
        /// <summary>
        /// Takes xfsh as its only filter.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpmxcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string xfsh);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_lssq_yc_tjcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string tjyf
            );
        /// <summary>
        /// Paged like dkgxtj_lssq_fpqd_cx, but filters by a kprq range instead of qrrzrq, and it
        /// has no xfsbh or fly argument.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_lssq_fpqd_yc_cx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            Int32 pagNums,
            [MarshalAs(UnmanagedType.LPStr)] string tjyf,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string kprq_q,
            [MarshalAs(UnmanagedType.LPStr)] string kprq_z,
            [MarshalAs(UnmanagedType.LPStr)] string qt,
            [MarshalAs(UnmanagedType.LPStr)] string fplb,
            [MarshalAs(UnmanagedType.LPStr)] string fply);
        /// <summary>
        /// Looks up by fpdm and fphm plus fply, with no paging.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dpcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string fply);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr ckznx_fpcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            [MarshalAs(UnmanagedType.LPStr)] string znxbh,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm);
        /// <summary>
        /// Its page size is spelled pageNums, and the wrapper reads req.pageNums to match.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpxz_cx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            Int32 pageNums,
            [MarshalAs(UnmanagedType.LPStr)] string sqrqq,
            [MarshalAs(UnmanagedType.LPStr)] string sqrqz,
            [MarshalAs(UnmanagedType.LPStr)] string fplx,
            [MarshalAs(UnmanagedType.LPStr)] string sjlx);
        /// <summary>
        /// jymm is passed as a plain ANSI string together with the type lists and the kprq range.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpxz_sq(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string sjlxs,
            [MarshalAs(UnmanagedType.LPStr)] string fplxs,
            [MarshalAs(UnmanagedType.LPStr)] string kprqq,
            [MarshalAs(UnmanagedType.LPStr)] string kprqz,
            [MarshalAs(UnmanagedType.LPStr)] string jymm);
        /// <summary>
        /// Its reply is handled differently from the others in three places: ParseData skips
        /// URL-decoding it, jiexi reads its status under fpxx, and the static fpxz_fpcx parser
        /// reshapes it into an invoice object.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fpxz_fpcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string fply,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string kprq,
            [MarshalAs(UnmanagedType.LPStr)] string sjlx,
            [MarshalAs(UnmanagedType.LPStr)] string fplx);
        /// <summary>
        /// Carries two integer arguments, pagNums and isdb. The wrapper passes req.isdb through as
        /// a number.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fptsgxcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            Int32 pagNums,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string rq_q,
            [MarshalAs(UnmanagedType.LPStr)] string rq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string gxzt,
            [MarshalAs(UnmanagedType.LPStr)] string fplx,
            [MarshalAs(UnmanagedType.LPStr)] string glzt,
            [MarshalAs(UnmanagedType.LPStr)] string fpzt,
            [MarshalAs(UnmanagedType.LPStr)] string fply,
            [MarshalAs(UnmanagedType.LPStr)] string xxly,
            Int32 isdb,
            [MarshalAs(UnmanagedType.LPStr)] string Fxzt);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr fptsgxtj(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string kprq,
            [MarshalAs(UnmanagedType.LPStr)] string zt);
        /// <summary>
        /// isdb appears here too, as do tsqrgxqr, tsgxtj_cx, tsgxtj_fpqd_cx and tsgxtj_fpqd_cxxz.
        /// Each wrapper copies it from its own request type.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr tsqrgxcx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            Int32 pagNums,
            [MarshalAs(UnmanagedType.LPStr)] string qrzt,
            [MarshalAs(UnmanagedType.LPStr)] string fply,
            Int32 isdb);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr tsqrgxqr(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            Int32 isdb);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr tsgxtj_cx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string tjyf,
            Int32 isdb);
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr tsgxtj_fpqd_cx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            int pagNums,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string qrrzrq_q,
            [MarshalAs(UnmanagedType.LPStr)] string qrrzrq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string tjyf,
            [MarshalAs(UnmanagedType.LPStr)] string fply,
            int isdb);
        /// <summary>
        /// dir is an IntPtr, so the wrapper converts the request's dir through AnsiToUtf8Charp at
        /// call time.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr tsgxtj_fpqd_cxxz(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            int pagNums,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string qrrzrq_q,
            [MarshalAs(UnmanagedType.LPStr)] string qrrzrq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string tjyf,
            IntPtr dir,
            [MarshalAs(UnmanagedType.LPStr)] string fply,
            int isdb);
        /// <summary>
        /// dir is an IntPtr. The string wrapper sets it to a fresh temporary directory and, on
        /// success, reads the file the DLL names in its reply from that directory.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_cxmxxz(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string qrrzrq_q,
            [MarshalAs(UnmanagedType.LPStr)] string qrrzrq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string tjyf,
            [MarshalAs(UnmanagedType.LPStr)] string fply,
            [MarshalAs(UnmanagedType.LPStr)] string qt,
            IntPtr dir,
            [MarshalAs(UnmanagedType.LPStr)] string fly);
        #region 2020.10.16新增接口
     
        /// <summary>
        /// Takes no arguments. Both managed get_cert overloads forward to it without any
        /// validation.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr get_cert();
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr get_index_alert(
           [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
           [MarshalAs(UnmanagedType.LPStr)] string Cert);
        /// <summary>
        /// Has no MarshalAs attribute, but CharSet.Ansi on the import still marshals the string as
        /// ANSI.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr checkPassword(string passwrod);
        /// <summary>
        /// Paged query filtering by nsrsbhs, zzhlx, fplxs, fpzt and fply. The static swszzh_cx
        /// parser derives jxxbs from zzhlx and may fill fpbb_dm from fply.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr swszzh_cx(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string page,
            Int32 pagNums,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string rq_q,
            [MarshalAs(UnmanagedType.LPStr)] string rq_z,
            [MarshalAs(UnmanagedType.LPStr)] string nsrsbhs,
            [MarshalAs(UnmanagedType.LPStr)] string zzhlx,
            [MarshalAs(UnmanagedType.LPStr)] string fplxs,
            [MarshalAs(UnmanagedType.LPStr)] string fpzt,
        [MarshalAs(UnmanagedType.LPStr)] string fply);
        /// <summary>
        /// Takes the swszzh_cx filters minus paging, plus a file_path. Its reply is expected to be
        /// JSON with either a dlUrl or a key1 status.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr swszzh_dc(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string rq_q,
            [MarshalAs(UnmanagedType.LPStr)] string rq_z,
            [MarshalAs(UnmanagedType.LPStr)] string nsrsbhs,
            [MarshalAs(UnmanagedType.LPStr)] string zzhlx,
            [MarshalAs(UnmanagedType.LPStr)] string fplxs,
            [MarshalAs(UnmanagedType.LPStr)] string fpzt,
            [MarshalAs(UnmanagedType.LPStr)] string fply,
            [MarshalAs(UnmanagedType.LPStr)] string file_path);

        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr getDllVersion();


        /// <summary>
        /// Takes dqbm, a dl_url, webforms text and a filepath. It is the only other import besides
        /// fpdk_api that takes a URL from the caller.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr pelteria_post_dl(
          [MarshalAs(UnmanagedType.LPStr)] string dqbm,
         [MarshalAs(UnmanagedType.LPStr)] string dl_url, 
         [MarshalAs(UnmanagedType.LPStr)] string webforms,
         [MarshalAs(UnmanagedType.LPStr)] string filepath);




        /// <summary>
        /// Same filters as dkgxtj_lssq_fpqd_cx without page, pagNums, fplb or fly.
        /// </summary>
        [DllImport("pelteria_fpdk_x86.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr dkgxtj_lssq_fpqd_cx_all(
            [MarshalAs(UnmanagedType.LPStr)] string dqbm,
            [MarshalAs(UnmanagedType.LPStr)] string Token,
            [MarshalAs(UnmanagedType.LPStr)] string Cert,
            [MarshalAs(UnmanagedType.LPStr)] string tjyf,
            [MarshalAs(UnmanagedType.LPStr)] string fpdm,
            [MarshalAs(UnmanagedType.LPStr)] string fphm,
            [MarshalAs(UnmanagedType.LPStr)] string qrrzrq_q,
            [MarshalAs(UnmanagedType.LPStr)] string qrrzrq_z,
            [MarshalAs(UnmanagedType.LPStr)] string xfsbh,
            [MarshalAs(UnmanagedType.LPStr)] string fply,
            [MarshalAs(UnmanagedType.LPStr)] string qt
            );
        #endregion
        #region



        /// <summary>
        /// The log name passed to every LogHelper call in this class.
        /// </summary>
        private static string LogFileName = "pelteria_fpdk_x86";
        /// <summary>
        /// Guards only the creation of ins in GetIns. Calls into the DLL through the instance are
        /// not made under this lock.
        /// </summary>
        static private object _lock = new object();
        /// <summary>
        /// Holds the single instance. It is set once inside the lock and read without it
        /// afterwards.
        /// </summary>
        static private pelteria_fpdk_x86 ins = null;
        /// <summary>
        /// Values 0 to 10 and the negative values are the numeric replies that ParseData maps from
        /// the DLL. The values 81, 91, 95 and 96 are produced by the managed layer, and 999 marks
        /// an HTML reply. ParseData casts whatever number it reads, so a reply such as 9 or 120
        /// comes back as an ErrorCode with no name.
        /// </summary>
        public enum ErrorCode
        {
            OK = 0,
            InnerError1 = 1,//"平台127服务未开启，请检查服务"
            InnerError2 = 2,//"获取CA信息失败，请检查ukey是否插上"
            InnerError3 = 3,//"访问平台失败，请检查网络或者重试"
            InnerError4 = 4,//"未能成功获取平台正确信息，请重试"
            InnerError5 = 5,//"Token获取失败，身份认证失败，身份解析不一致"
            InnerError6 = 6,//"登录超时，token失效"
            InnerError7 = 7,//"其它错误具体信息"
            InnerError8 = 8,//"查询失败"
            InnerError10 = 10,//Ukey密码错误,还剩X次重试机会
            InnerError_1 = -1,//"密码格式错误"
            InnerError_2 = -2,//"无网络连接"
            InnerError_5 = -5,//"未插入设备"
            InnerError_13 = -13,//"证书应用客户端未安装"
            InnerError_14 = -14,//"证书应用已安装但服务未启动或启动异常!"
            InnerError_30 = -30,//"授权码不等于ukey的税号"
            InnerError_31 = -31,//"授权码在授权服务器数据库中不存在或者使用期限到期"
            InnerError_32 = -32,//"本地sqm_service.ini文件配置错误或者授权码服务被关闭"

            
            /// <summary>
            /// Returned by the typed wrappers when req.Check fails. The DLL is not called in that
            /// case, and respStr is empty.
            /// </summary>
            IncorrectArgument = 81,
            /// <summary>
            /// Returned by DeserializeObject when Json.NET throws; errMsg then holds the exception
            /// message, a line break and the raw input.
            /// </summary>
            DeserializeException = 91,
            /// <summary>
            /// Set by DynamicInvoke when no method with the string signature exists, and by jiexi
            /// for a name that has neither a parser nor a summary type.
            /// </summary>
            NoFindFunction = 95,
            /// <summary>
            /// Returned by DynamicInvoke when lookup, invocation or post-processing throws. jiexi
            /// returns it on any exception, and swszzh_dc returns it when key1 is not "200".
            /// </summary>
            DynamicInvokeException = 96,
            /// <summary>
            /// Set by ParseData for a reply containing both uppercase HTML tags, and by
            /// DynamicInvoke for a reply that begins with the lowercase 502 gateway page.
            /// </summary>
            ErrorHTML = 999
        }
         









        /// <summary>
        /// No Check step: req.Cert goes to the DLL as it is.
        /// </summary>
        public ErrorCode getDq_byCert(getDq_byCert_req req, out string respStr, out string errMsg)
        {
            var dllRetPtr = getDq_byCert(req.Cert);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        /// <summary>
        /// The string-to-typed adapter that DynamicInvoke finds by name. If the JSON fails to
        /// parse, respStr is set to empty and the DeserializeException code and message pass
        /// through. Otherwise the typed overload produces the code, the reply and the message. The
        /// other string overloads below follow the same pattern.
        /// </summary>
        public ErrorCode getDq_byCert(string reqStr, out string respStr, out string errMsg)
        {
            getDq_byCert_req req;
            var retCode = DeserializeObject<getDq_byCert_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = getDq_byCert(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }








        /// <summary>
        /// Runs fpdk_init with a fixed dqbm code, the caller's csr_ymbb and a fixed local service
        /// address. csr_ymbb is not stored, so nothing else in the class reads it later.
        /// </summary>
        private pelteria_fpdk_x86(string csr_ymbb)
        {
            fpdk_init("1300", csr_ymbb, "http://127.0.0.1:9001");

        }
        /// <summary>
        /// Double-checked creation. The unlocked test keeps later calls from taking the lock. The
        /// second test under the lock stops two threads that both saw null from each building an
        /// instance and calling fpdk_init twice. The first csr_ymbb wins: GetIns("a") followed by
        /// GetIns("b") returns the instance initialised with "a".
        /// </summary>
        public static pelteria_fpdk_x86 GetIns(string csr_ymbb)
        {
            if (ins == null)
            {
                lock (_lock)
                {
                    if (ins == null)
                    {
                        ins = new pelteria_fpdk_x86(csr_ymbb);
                    }
                }
            }
            return ins;
        }

        /// <summary>
        /// Converts the DLL's returned pointer to text and classifies it. A bare integer is an
        /// error code, text containing both &lt;HTML&gt; and &lt;/HTML&gt; is an error page, and
        /// anything else is a payload returned with OK and an empty errMsg. The name argument only
        /// selects the decoding, and the full reply is logged in every case.
        /// </summary>
        private static ErrorCode ParseData(IntPtr dllRetPtr, out string resp, out string errMsg, string name = "")
        {
            // fpxz_fpcx replies are kept exactly as UTF-8 text. All other replies are URL-decoded,
            // so a '+' becomes a space and a %xx sequence becomes the character it encodes.
            if (name == "fpxz_fpcx")
                resp = MarshalExtension.PtrToStringUtf8(dllRetPtr);
            else
                resp = HttpUtility.UrlDecode(MarshalExtension.PtrToStringUtf8(dllRetPtr));
            LogHelper.Log(LogFileName, "接口返回=>" + resp);
            int Status;
            // int.TryParse accepts a leading sign and surrounding whitespace, so " -5 " also
            // counts as a code. A reply of "0" reaches the default branch and returns OK, but with
            // the unknown-code message in errMsg.
            if (int.TryParse(resp, out Status))
            {
                switch (Status)
                {
                    case 1: errMsg = "平台127服务未开启，请检查服务"; break;
                    case 2: errMsg = "获取CA信息失败，请检查ukey是否插上"; break;
                    case 3: errMsg = "访问平台失败，请检查网络或者重试"; break;
                    case 4: errMsg = "未能成功获取平台正确信息，请重试"; break;
                    case 5: errMsg = "Token获取失败，身份认证失败，身份解析不一致"; break;
                    case 6: errMsg = "登录超时，token失效"; break;
                    case 7: errMsg = "其它错误具体信息"; break;
                    case 8: errMsg = "查询失败"; break;

                    case -1: errMsg = "密码格式错误"; break;
                    case -2: errMsg = "无网络连接"; break;
                    case -5: errMsg = "未插入设备"; break;
                    case -13: errMsg = "证书应用客户端未安装"; break;
                    case -14: errMsg = "证书应用已安装但服务未启动或启动异常!"; break;

                    case -32: errMsg = "本地sqm_service.ini文件配置错误或者授权码服务被关闭"; break;
                    case -31: errMsg = "授权码在授权服务器数据库中不存在或者使用期限到期"; break;
                    case -30: errMsg = "授权码不等于ukey的税号"; break;
                    default:
                        // Codes 100 to 110 report a wrong UKey password and carry the remaining
                        // retries as the offset from 100. For example, 103 yields the message with
                        // 3 retries left and is returned as InnerError10, so callers see one code
                        // for all eleven values.
                        if (Status >= 100 && Status <= 110)
                        {
                            errMsg = "Ukey密码错误,还剩" + (Status - 100) + "次重试机会";
                            Status = 10;
                        }
                        else
                        {
                            // Any other number keeps its own value, and the cast on return turns
                            // it into an ErrorCode unchanged.
                            errMsg = "未知的错误代码" + Status;
                        }
                        break;
                }
            }
            else
            {
                // The test is case-sensitive and needs both tags, so a lowercase <html> page
                // passes here as success. DynamicInvoke checks separately for the lowercase 502
                // page.
                if (resp.Contains("<HTML>") && resp.Contains("</HTML>"))
                {
                    Status = 999;
                    errMsg = "返回错误界面";
                }
                else
                {
                    // Every reply that is neither numeric nor uppercase HTML, including an empty
                    // string, is reported as success.
                    Status = 0;
                    errMsg = "";
                }
            }



            return (ErrorCode)Status;
        }




        /// <summary>
        /// Catches every exception from Json.NET and reports it as DeserializeException, with the
        /// message followed by the offending input. On failure resp is default(T), which is null
        /// for the reference types used here.
        /// </summary>
        private static ErrorCode DeserializeObject<T>(string data, out T resp, out string errMsg)
        {
            ErrorCode ret;
            try
            {
                resp = JsonConvert.DeserializeObject<T>(data);
                ret = ErrorCode.OK;
                errMsg = "";
            }
            catch (Exception ex)
            {
                resp = default(T);
                ret = ErrorCode.DeserializeException;
                errMsg = ex.Message + "\r\n" + data;
            }
            return ret;
        }
        /// <summary>
        /// Reflection entry point. It looks up the public method named funName whose parameters are
        /// exactly (string, out string, out string), so only the string overloads are reachable.
        /// The typed wrappers and the static parsers never match. After Invoke, the out values are
        /// read back from the parameters array. Any exception, including one thrown inside the
        /// invoked method (which reflection wraps), becomes DynamicInvokeException with an empty
        /// respStr.
        /// </summary>
        public ErrorCode DynamicInvoke(string funName, string reqStr, out string respStr, out string errMsg)
        {
            ErrorCode ret;
            try
            {
                LogHelper.Debug(LogFileName, "funName=>" + funName);
                // The request is logged only when it does not contain "passw" in any letter case.
                // This keeps requests with password or passwrod fields out of the debug log.
                if (reqStr.IndexOf("passw", StringComparison.OrdinalIgnoreCase) < 0)
                    LogHelper.Debug(LogFileName, "reqStr=>" + reqStr);
                // Type.GetType("System.String&") is the by-reference string type, which matches
                // both out and ref string parameters.
                var method = this.GetType().GetMethod(funName, new Type[] { reqStr.GetType(), Type.GetType("System.String&"), Type.GetType("System.String&") });
                if (method == null)
                {
                    ret = ErrorCode.NoFindFunction;
                    errMsg = "未找到方法：" + funName;
                    respStr = "";
                }
                else
                {
                    // Slots 1 and 2 start as null and are filled by the invoked method's out
                    // parameters. dt records the start time for the upload record.
                    object[] parameters = new object[] { reqStr, null, null };
                    DateTime dt = DateTime.Now;
                    ret = (ErrorCode)method.Invoke(this, parameters);
                    respStr = (string)parameters[1];
                    errMsg = (string)parameters[2];
                    // A gateway page that arrives as ordinary text has already passed ParseData as
                    // success, so it is re-marked here before the call is recorded.
                    if (respStr.StartsWith("<html>\r\n<head><title>502 Bad Gateway"))
                        ret = ErrorCode.ErrorHTML;
                    // The upload receives the raw request and response, the start and end times,
                    // whether the code is OK, and the message before jing_hua is applied.
                    upLoadInfo.upload(1, funName, dt, ret == ErrorCode.OK, errMsg, DateTime.Now, ((int)ret).ToString(), reqStr, respStr);
                    // jing_hua always runs on errMsg. It runs on respStr only when respStr parses
                    // as JSON with a key1 other than "200". A reply with key1 "200", a reply
                    // without key1 (the null ToString throws) or a reply that is not JSON keeps
                    // its text, because the empty catch swallows the failure.
                    errMsg = errMsg.jing_hua();
                    try
                    {
                        JObject return_json = JObject.Parse(respStr);
                        if (return_json["key1"].ToString() != "200")
                        {
                            respStr = respStr.jing_hua();
                        }
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                ret = ErrorCode.DynamicInvokeException;
                errMsg = ex.Message;
                respStr = "";
            }
            return ret;
        }

        /// <summary>
        /// Maps a function name to its static DataTable parser and sets table_name to that same
        /// name. For each name, the assignment picks the one static overload whose signature fits
        /// the jie_xi delegate. Unknown names return null and leave table_name unchanged, and both
        /// callers check for null. Adding a parser takes a case here and a static overload with the
        /// jie_xi signature.
        /// </summary>
        private static jie_xi get_jie_xi(string funName, ref string table_name)
        {
            jie_xi jiexi;
            switch (funName)
            {
                case "fpdkgxcx":
                    jiexi = fpdkgxcx;
                    table_name = "fpdkgxcx";
                    break;
                case "fpbdkgxcx":
                    jiexi = fpbdkgxcx;
                    table_name = "fpbdkgxcx";
                    break;
                case "wdgxrq_fpcx":
                    jiexi = wdgxrq_fpcx;
                    table_name = "wdgxrq_fpcx";
                    break;
                case "fptsgxcx":
                    jiexi = fptsgxcx;
                    table_name = "fptsgxcx";
                    break;
                case "fpxz_fpcx":
                    jiexi = fpxz_fpcx;
                    table_name = "fpxz_fpcx";
                    break;
                case "swszzh_cx":
                    jiexi = swszzh_cx;
                    table_name = "swszzh_cx";
                    break;
                case "dkgxtj_lssq_fpqd_cx":
                    jiexi = dkgxtj_lssq_fpqd_cx;
                    table_name = "dkgxtj_lssq_fpqd_cx";
                    break;
                default:
                    return null;
            }
            return jiexi;
        }
        /// <summary>
        /// Runs only the parser, without storing or merging anything. respStr is replaced by
        /// whatever the parser writes, and dts receives its tables. It returns false for an
        /// unsupported name (with an error message) and when the parser reports a non-OK code.
        /// Exceptions thrown by a parser are not caught here.
        /// </summary>
        public static bool getDataTables(string funName, string reqStr, ref string respStr, ref string errMsg, ref List<DataTable> dts)
        {
            string table_name = "";
            var jiexi = get_jie_xi(funName, ref table_name);
            if (jiexi == null)
            {
                errMsg = "不持支" + funName + "解析";
                return false;
            }
            var retCode = jiexi(table_name, reqStr, ref respStr, out dts, out errMsg);
            return retCode == ErrorCode.OK;
        }

        /// <summary>
        /// Post-processes a reply for storage. It checks the platform status, runs the matching
        /// parser, inserts each resulting table into the SQLAdmin opened for qysh, and writes the
        /// flattened rows back into the reply JSON. A reply whose status is not "200" is returned
        /// untouched with OK, so nothing is stored for it. Any exception, including a missing
        /// status key or a reply that is not JSON, yields DynamicInvokeException with respStr
        /// cleared.
        /// </summary>
        public static ErrorCode jiexi(string qysh, string funName, string reqStr, ref string respStr, ref string errMsg)
        {
            string table_name = "";
            List<DataTable> dts;
            var jiexi = get_jie_xi(funName, ref table_name);
            ErrorCode ret;
            try
            {
                var return_json = JObject.Parse(respStr);
                // fpxz_fpcx carries its status one level down, under fpxx, while the other replies
                // carry key1 at the top level.
                if (funName == "fpxz_fpcx")
                {
                    if (return_json["fpxx"]["key1"].ToString() != "200")
                    {
                        return ErrorCode.OK;
                    }
                }
                else
                {
                    if (return_json["key1"].ToString() != "200")
                    {
                        return ErrorCode.OK;
                    }
                }
                LogHelper.Debug(LogFileName, "funName=>" + funName);
                LogHelper.Debug(LogFileName, "respStr=>" + respStr);
                // Two names without a parser get a summary instead. The reply text is wrapped in
                // get_index_msg_res or dkgxtj_dq_cx, serialized and attached under a new jiexi
                // property, and nothing is stored. Any other name without a parser is rejected.
                if (jiexi == null)
                {
                    switch (funName)
                    {
                        case "get_index_msg":
                            return_json["jiexi"] = JObject.Parse(JsonConvert.SerializeObject(new get_index_msg_res(respStr)));
                            break;
                        case "dkgxtj_dq_cx":
                            return_json["jiexi"] = JObject.Parse(JsonConvert.SerializeObject(new dkgxtj_dq_cx(respStr)));
                            break;
                        default:
                            ret = ErrorCode.NoFindFunction;
                            errMsg = "未找到方法：" + funName;
                            return ret;
                    }
                    respStr = JsonConvert.SerializeObject(return_json);
                    return ErrorCode.OK;
                }
                // Storage runs whatever code the parser returns, and that code is returned at the
                // end. A parser that fails before building a table leaves dts empty, so the loop
                // below inserts nothing.
                ret = jiexi(table_name, reqStr, ref respStr, out dts, out errMsg);
                SQLAdmin s = new SQLAdmin(qysh);
                foreach (var dt in dts)
                {
                    s.insert(dt, 500);
                }
                // The flattened rows go back under key3, or under key2 for wdgxrq_fpcx, where that
                // reply keeps its rows. If the chosen key is absent, the reply JSON is left as the
                // platform sent it.
                string key = "key3";
                if (funName == "wdgxrq_fpcx")
                {
                    key = "key2";
                }
                if (return_json[key] != null)
                {
                    // When the key holds an object with aaData, only that list is replaced and its
                    // sibling properties stay. Otherwise the whole key is replaced. Wrapping
                    // respStr as an object property lets JObject.Parse accept the JSON array the
                    // parser produced, because JObject.Parse rejects a bare array.
                    if (return_json[key]["aaData"] != null)
                        return_json[key]["aaData"] = JObject.Parse("{\"aaData\":" + respStr + "}")["aaData"];
                    else
                        return_json[key] = JObject.Parse("{\"" + key + "\":" + respStr + "}")[key];
                }
                // For fpxz_fpcx, the parser's reshaped invoice object stays as respStr instead of
                // the reserialized reply.
                if (funName != "fpxz_fpcx")
                    respStr = JsonConvert.SerializeObject(return_json);
                return ret;
            }
            catch (Exception e)
            {
                LogHelper.Debug(LogFileName, "ex=>" + e.ToString());
                ret = ErrorCode.DynamicInvokeException;
                errMsg = e.Message;
                respStr = "";
                return ret;
            }
        }
        #region 方法调用
        /// <summary>
        /// Logs only the call name, not the body. It then forwards the request's fields in the
        /// import's order.
        /// </summary>
        public ErrorCode fpdk_api(FpdkApi_req req,
 out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            LogHelper.Log(LogFileName, "接口调用fpdk_api");
            var dllRetPtr = fpdk_api(req.dqbm, req.url, req.method, req.body, req.jm);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fpdk_api(string reqStr, out string respStr, out string errMsg)
        {
            FpdkApi_req req;
            var retCode = DeserializeObject<FpdkApi_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fpdk_api(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }










        /// <summary>
        /// Validates with LoginRequest.Check, then passes sqm, dqbm and password in the order the
        /// import declares them.
        /// </summary>
        public ErrorCode get_login(LoginRequest req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = get_login(req.sqm, req.dqbm, req.password);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode get_login(string reqStr, out string respStr, out string errMsg)
        {
            LoginRequest req;
            var retCode = DeserializeObject<LoginRequest>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = get_login(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }
        /// <summary>
        /// Chains the typed string call with a second deserialization into LoginResponse. resp is
        /// null whenever validation or the DLL call fails. A reply that does not parse becomes
        /// DeserializeException even though the DLL call succeeded. DynamicInvoke cannot reach this
        /// overload, because its second parameter is not a string.
        /// </summary>
        public ErrorCode get_login(LoginRequest req, out LoginResponse resp, out string errMsg)
        {
            string respStr;
            var retCode = get_login(req, out respStr, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = DeserializeObject<LoginResponse>(respStr, out resp, out errMsg);
            }
            else
            {
                resp = null;
            }
            return retCode;
        }







        /// <summary>
        /// Its successful reply is what jiexi wraps in get_index_msg_res under the jiexi property.
        /// </summary>
        public ErrorCode get_index_msg(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = get_index_msg(req.dqbm, req.Token, req.Cert);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode get_index_msg(string reqStr, out string respStr, out string errMsg)
        {
            RequestToken req;
            var retCode = DeserializeObject<RequestToken>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = get_index_msg(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }
        /// <summary>
        /// Uses the same RequestToken triple as get_index_msg. No parser or summary is registered
        /// for this name, so jiexi rejects it.
        /// </summary>
        public ErrorCode get_index_fps(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = get_index_fps(req.dqbm, req.Token, req.Cert);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode get_index_fps(string reqStr, out string respStr, out string errMsg)
        {
            RequestToken req;
            var retCode = DeserializeObject<RequestToken>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = get_index_fps(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }



        /// <summary>
        /// Passes all seventeen arguments in the import's order. The DLL binds them by position, so
        /// reordering them here would swap filters without any error.
        /// </summary>
        public ErrorCode fpdkgxcx(fpdkgxcx_req req,
 out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fpdkgxcx(req.dqbm, req.Token, req.Cert, req.page, req.pagNums, req.fpdm, req.fphm, req.rq_q, req.rq_z, req.xfsbh, req.rzzt, req.fplx, req.glzt, req.fpzt, req.sjly, req.fply, req.ycfpbs);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        /// <summary>
        /// Reached by DynamicInvoke as "fpdkgxcx". Its respStr is later the input that jiexi hands
        /// to the static parser of the same name.
        /// </summary>
        public ErrorCode fpdkgxcx(string reqStr, out string respStr, out string errMsg)
        {
            fpdkgxcx_req req;
            var retCode = DeserializeObject<fpdkgxcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fpdkgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }
        /// <summary>
        /// Typed-result variant: the reply is deserialized into
        /// gxqueryResponse&lt;DeductionConfirmQueryInvoice&gt;, and resp is null when validation or
        /// the DLL call fails.
        /// </summary>
        public ErrorCode fpdkgxcx(fpdkgxcx_req req, out gxqueryResponse<DeductionConfirmQueryInvoice> resp, out string errMsg)
        {
            string respStr;
            var retCode = fpdkgxcx(req, out respStr, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = DeserializeObject<gxqueryResponse<DeductionConfirmQueryInvoice>>(respStr, out resp, out errMsg);
            }
            else
            {
                resp = null;
            }
            return retCode;
        }
        #region 2020.12.11发票标准接口
        /// <summary>
        /// Flattens Page.fpxxList of the reply into one DataTable and rewrites fplx_dm using
        /// fpbb_dm. A row with fplx_dm "08" becomes "31" when fpbb_dm is "1" and "008" when it is
        /// "2"; any other fpbb_dm keeps "08". A row with "08xdpzz" becomes "008" whatever its
        /// fpbb_dm. A table lacking either column makes the DataRow indexer throw, and that is not
        /// caught here.
        /// </summary>
        public static ErrorCode fpdkgxcx(string table_name, string reqStr, ref string respStr, out List<DataTable> dts, out string errMsg)
        {
            string resp = respStr;
            dts = new List<DataTable>();
            gxqueryResponse<DeductionConfirmQueryInvoice> resp_msg;
            ErrorCode retValue = DeserializeObject<gxqueryResponse<DeductionConfirmQueryInvoice>>(resp, out resp_msg, out errMsg);
            if (retValue == ErrorCode.OK)
            {
                // respStr is replaced by the bare list, which jiexi later splices back into the
                // reply JSON.
                respStr = JsonConvert.SerializeObject(resp_msg.Page.fpxxList);
                DataTable dt = DataTable_JSON.JsonToDT(table_name, respStr);
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["fplx_dm"].ToString() == "08")
                    {
                        switch (dr["fpbb_dm"].ToString())
                        {
                            case "1":
                                dr["fplx_dm"] = "31";
                                break;
                            case "2":
                                dr["fplx_dm"] = "008";
                                break;
                        }
                    }
                    else if (dr["fplx_dm"].ToString() == "08xdpzz")
                        dr["fplx_dm"] = "008";
                }
                dts.Add(dt);
            }
            return retValue;
        }
        #endregion




        /// <summary>
        /// Forwards fpdm, fphm, kprq, zt and yxse after the session triple.
        /// </summary>
        public ErrorCode fpdkgxtj(fpdkgxtj_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fpdkgxtj(req.dqbm, req.Token, req.Cert, req.fpdm, req.fphm, req.kprq, req.zt, req.yxse);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fpdkgxtj(string reqStr, out string respStr, out string errMsg)
        {
            fpdkgxtj_req req;
            var retCode = DeserializeObject<fpdkgxtj_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fpdkgxtj(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }


        /// <summary>
        /// Forwards the twelve fields of fppldkgxcx_req. fppldkgx_qbgx sends the same request
        /// object to a different export.
        /// </summary>
        public ErrorCode fppldkgxcx(
            fppldkgxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fppldkgxcx(req.dqbm, req.Token, req.Cert, req.kprq_q, req.kprq_z, req.hxrq_q, req.hxrq_z, req.xfsbh, req.hxzt, req.gxrq_q, req.gxrq_z, req.fply);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fppldkgxcx(string reqStr, out string respStr, out string errMsg)
        {
            fppldkgxcx_req req;
            var retCode = DeserializeObject<fppldkgxcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fppldkgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }


        /// <summary>
        /// Sends the request's dir as a plain string. Unlike dkgxtj_cxmxxz, no temporary directory
        /// is created or read here.
        /// </summary>
        public ErrorCode fppldkgxxz(fppldkgxxz_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fppldkgxxz(req.dqbm, req.Token, req.Cert, req.kprq_q, req.kprq_z, req.hxrq_q, req.hxrq_z, req.xfsbh, req.hxzt, req.gxrq_q, req.gxrq_z, req.fply, req.dir);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fppldkgxxz(string reqStr, out string respStr, out string errMsg)
        {
            fppldkgxxz_req req;
            var retCode = DeserializeObject<fppldkgxxz_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fppldkgxxz(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }

        /// <summary>
        /// Needs only the RequestToken triple.
        /// </summary>
        public ErrorCode fppldkgxsc(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fppldkgxsc(req.dqbm, req.Token, req.Cert);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fppldkgxsc(string reqStr, out string respStr, out string errMsg)
        {
            RequestToken req;
            var retCode = DeserializeObject<RequestToken>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fppldkgxsc(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }

        /// <summary>
        /// Reuses fppldkgxcx_req and its Check, so its JSON request has the same shape as the one
        /// for fppldkgxcx.
        /// </summary>
        public ErrorCode fppldkgx_qbgx(fppldkgxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fppldkgx_qbgx(req.dqbm, req.Token, req.Cert, req.kprq_q, req.kprq_z, req.hxrq_q, req.hxrq_z, req.xfsbh, req.hxzt, req.gxrq_q, req.gxrq_z, req.fply);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fppldkgx_qbgx(string reqStr, out string respStr, out string errMsg)
        {
            fppldkgxcx_req req;
            var retCode = DeserializeObject<fppldkgxcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fppldkgx_qbgx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }




        /// <summary>
        /// Passes sixteen arguments, the fpdkgxcx list without fpzt, in the import's order.
        /// </summary>
        public ErrorCode fpbdkgxcx(fpbdkgxcx_req req,
 out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fpbdkgxcx(req.dqbm, req.Token, req.Cert, req.page, req.pagNums, req.fpdm, req.fphm, req.rq_q, req.rq_z, req.xfsbh, req.rzzt, req.fplx, req.glzt, req.sjly, req.fply, req.ycfpbs);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fpbdkgxcx(string reqStr, out string respStr, out string errMsg)
        {
            fpbdkgxcx_req req;
            var retCode = DeserializeObject<fpbdkgxcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fpbdkgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }
        #region 2020.12.11发票标准接口
        /// <summary>
        /// Flattens Page.fpxxList in the same way as the fpdkgxcx parser, but reads the rows as
        /// DeductionConfirmQueryBase and rewrites no fplx_dm, so rows keep the codes the platform
        /// sent.
        /// </summary>
        public static ErrorCode fpbdkgxcx(string table_name, string reqStr, ref string respStr, out List<DataTable> dts, out string errMsg)
        {
            string resp = respStr;
            dts = new List<DataTable>();

            gxqueryResponse<DeductionConfirmQueryBase> resp_msg;
            ErrorCode retValue = DeserializeObject<gxqueryResponse<DeductionConfirmQueryBase>>(resp, out resp_msg, out errMsg);
            if (retValue == ErrorCode.OK)
            {
                respStr = JsonConvert.SerializeObject(resp_msg.Page.fpxxList);
                DataTable dt = DataTable_JSON.JsonToDT(table_name, respStr);
                dts.Add(dt);
            }
            return retValue;
        }
        #endregion

        /// <summary>
        /// Forwards se and bdkyy after the keying fields fpdm, fphm, kprq and zt.
        /// </summary>
        public ErrorCode fpbdkgxtj(fpbdkgxtj_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fpbdkgxtj(req.dqbm, req.Token, req.Cert, req.fpdm, req.fphm, req.kprq, req.zt, req.se, req.bdkyy);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fpbdkgxtj(string reqStr, out string respStr, out string errMsg)
        {
            fpbdkgxtj_req req;
            var retCode = DeserializeObject<fpbdkgxtj_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fpbdkgxtj(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }




        /// <summary>
        /// Forwards ten arguments, including the integer pagNums.
        /// </summary>
        public ErrorCode wdgxrq_fpcx(wdgxrq_fpcx_req req,
 out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = wdgxrq_fpcx(req.dqbm, req.Token, req.Cert, req.page, req.pagNums, req.fpdm, req.fphm, req.kprq_q, req.kprq_z, req.fply);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode wdgxrq_fpcx(string reqStr, out string respStr, out string errMsg)
        {
            wdgxrq_fpcx_req req;
            var retCode = DeserializeObject<wdgxrq_fpcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = wdgxrq_fpcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }
        #region 2020.12.11发票标准接口
        /// <summary>
        /// Swaps key2 and key3 through a temporary key99 before deserializing, so gxqueryResponse
        /// reads this reply's rows from the position it uses for the other queries. jiexi later
        /// writes the flattened rows back under key2. Any key99 already present in the reply is
        /// overwritten and then removed. The parse is outside any try, so a reply that is not JSON
        /// throws to the caller.
        /// </summary>
        public static ErrorCode wdgxrq_fpcx(string table_name, string reqStr, ref string respStr, out List<DataTable> dts, out string errMsg)
        {
            string resp = respStr;

            dts = new List<DataTable>();
            var json = JObject.Parse(resp);
            json["key99"] = json["key3"];
            json["key3"] = json["key2"];
            json["key2"] = json["key99"];
            json.Remove("key99");
            resp = json.ToString();
            gxqueryResponse<fpwdqcxFpxx> resp_msg;
            ErrorCode retValue = DeserializeObject<gxqueryResponse<fpwdqcxFpxx>>(resp, out resp_msg, out errMsg);
            if (retValue == ErrorCode.OK)
            {
                respStr = JsonConvert.SerializeObject(resp_msg.Page.fpxxList);
                DataTable dt = DataTable_JSON.JsonToDT(table_name, respStr);
                dts.Add(dt);
            }
            return retValue;
        }
        #endregion

        /// <summary>
        /// Forwards page as a string with no page size, followed by the lrrq range, xfsbh, sqzt and
        /// fplx.
        /// </summary>
        public ErrorCode yqdksq_cx(yqdksq_cx_req req,
 out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = yqdksq_cx(req.dqbm, req.Token, req.Cert, req.page, req.fpdm, req.fphm, req.lrrq_q, req.lrrq_z, req.xfsbh, req.sqzt, req.fplx);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode yqdksq_cx(string reqStr, out string respStr, out string errMsg)
        {
            yqdksq_cx_req req;
            var retCode = DeserializeObject<yqdksq_cx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = yqdksq_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }


        /// <summary>
        /// Forwards one record's fields: fpdm, fphm, kprq, je, se and xfsh.
        /// </summary>
        public ErrorCode yqdksq_sglr(yqdksq_sglr_req req,
 out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = yqdksq_sglr(req.dqbm, req.Token, req.Cert, req.fpdm, req.fphm, req.kprq, req.je, req.se, req.xfsh);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode yqdksq_sglr(string reqStr, out string respStr, out string errMsg)
        {
            yqdksq_sglr_req req;
            var retCode = DeserializeObject<yqdksq_sglr_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = yqdksq_sglr(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }


        /// <summary>
        /// Validates, then passes only Nsrmc besides the triple.
        /// </summary>
        public ErrorCode yqdksq_pldr(yqdksq_pldr_req req,
 out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = yqdksq_pldr(req.dqbm, req.Token, req.Cert, req.Nsrmc);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode yqdksq_pldr(string reqStr, out string respStr, out string errMsg)
        {
            yqdksq_pldr_req req;
            var retCode = DeserializeObject<yqdksq_pldr_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = yqdksq_pldr(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }






        /// <summary>
        /// Forwards twelve arguments. rqq and rqz are the date range names here, unlike rq_q and
        /// rq_z in the ckznx queries.
        /// </summary>
        public ErrorCode yqdkgx_cx(yqdkgx_cx_req req,
 out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = yqdkgx_cx(req.dqbm, req.Token, req.Cert, req.page, req.fpdm, req.fphm, req.rqq, req.rqz, req.xfsbh, req.gxzt, req.fplx, req.glzt);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode yqdkgx_cx(string reqStr, out string respStr, out string errMsg)
        {
            yqdkgx_cx_req req;
            var retCode = DeserializeObject<yqdkgx_cx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = yqdkgx_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }


        /// <summary>
        /// Forwards fourteen arguments ending in fpzt and ycfpbs.
        /// </summary>
        public ErrorCode ckznx_dkgxcx(ckznx_dkgxcx_req req,
 out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = ckznx_dkgxcx(req.dqbm, req.Token, req.Cert, req.page, req.fpdm, req.fphm, req.rq_q, req.rq_z, req.xfsbh, req.rzzt, req.znxbh, req.glzt, req.fpzt, req.ycfpbs);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode ckznx_dkgxcx(string reqStr, out string respStr, out string errMsg)
        {
            ckznx_dkgxcx_req req;
            var retCode = DeserializeObject<ckznx_dkgxcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = ckznx_dkgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }


        /// <summary>
        /// Forwards the ckznx_dkgxcx arguments without ycfpbs.
        /// </summary>
        public ErrorCode ckznx_bdkgxcx(ckznx_bdkgxcx_req req,
 out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = ckznx_bdkgxcx(req.dqbm, req.Token, req.Cert, req.page, req.fpdm, req.fphm, req.rq_q, req.rq_z, req.xfsbh, req.rzzt, req.znxbh, req.glzt, req.fpzt);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode ckznx_bdkgxcx(string reqStr, out string respStr, out string errMsg)
        {
            ckznx_bdkgxcx_req req;
            var retCode = DeserializeObject<ckznx_bdkgxcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = ckznx_bdkgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }





        /// <summary>
        /// Its successful reply is the one that jiexi wraps into the dkgxtj_dq_cx summary type.
        /// </summary>
        public ErrorCode dkgxtj_dq_cx(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = dkgxtj_dq_cx(req.dqbm, req.Token, req.Cert);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode dkgxtj_dq_cx(string reqStr, out string respStr, out string errMsg)
        {
            RequestToken req;
            var retCode = DeserializeObject<RequestToken>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = dkgxtj_dq_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }



        /// <summary>
        /// Triple-only call; the string overload deserializes a RequestToken.
        /// </summary>
        public ErrorCode dq_sqtj(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = dq_sqtj(req.dqbm, req.Token, req.Cert);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode dq_sqtj(string reqStr, out string respStr, out string errMsg)
        {
            RequestToken req;
            var retCode = DeserializeObject<RequestToken>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = dq_sqtj(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }




        /// <summary>
        /// Triple-only call validated through RequestToken.Check.
        /// </summary>
        public ErrorCode qydaxx(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = qydaxx(req.dqbm, req.Token, req.Cert);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode qydaxx(string reqStr, out string respStr, out string errMsg)
        {
            RequestToken req;
            var retCode = DeserializeObject<RequestToken>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = qydaxx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }




        /// <summary>
        /// Triple-only call. Compare szqrmm, which takes password fields as well.
        /// </summary>
        public ErrorCode czqrmm(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = czqrmm(req.dqbm, req.Token, req.Cert);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode czqrmm(string reqStr, out string respStr, out string errMsg)
        {
            RequestToken req;
            var retCode = DeserializeObject<RequestToken>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = czqrmm(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }


        /// <summary>
        /// question and answer are converted through AnsiToUtf8Charp while the arguments are
        /// evaluated. The returned pointers are handed to the DLL and not kept by this class.
        /// </summary>
        public ErrorCode szqrmm(szqrmm_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = szqrmm(req.dqbm, req.Token, req.Cert, req.ypassword, req.xpassword, req.qrpassword, req.confirpassword, AnsiToUtf8Charp(req.question), AnsiToUtf8Charp(req.answer));
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode szqrmm(string reqStr, out string respStr, out string errMsg)
        {
            szqrmm_req req;
            var retCode = DeserializeObject<szqrmm_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = szqrmm(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }



        /// <summary>
        /// Forwards the request's Password unchanged as an ANSI string.
        /// </summary>
        public ErrorCode qrqm_no_ukey(qrqm_no_ukey_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = qrqm_no_ukey(req.dqbm, req.Token, req.Cert, req.Password);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode qrqm_no_ukey(string reqStr, out string respStr, out string errMsg)
        {
            qrqm_no_ukey_req req;
            var retCode = DeserializeObject<qrqm_no_ukey_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = qrqm_no_ukey(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }





        /// <summary>
        /// Triple-only call.
        /// </summary>
        public ErrorCode dq_cxtj(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = dq_cxtj(req.dqbm, req.Token, req.Cert);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode dq_cxtj(string reqStr, out string respStr, out string errMsg)
        {
            RequestToken req;
            var retCode = DeserializeObject<RequestToken>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = dq_cxtj(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }


        /// <summary>
        /// Forwards tjyf only.
        /// </summary>
        public ErrorCode dkgxtj_lssq_tjcx(dkgxtj_lssq_tjcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = dkgxtj_lssq_tjcx(req.dqbm, req.Token, req.Cert, req.tjyf);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode dkgxtj_lssq_tjcx(string reqStr, out string respStr, out string errMsg)
        {
            dkgxtj_lssq_tjcx_req req;
            var retCode = DeserializeObject<dkgxtj_lssq_tjcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = dkgxtj_lssq_tjcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }




        /// <summary>
        /// Forwards the request directly to the DLL with no Check step. Every field, including both
        /// fply and fly, is passed as given.
        /// </summary>
        public ErrorCode dkgxtj_lssq_fpqd_cx(dkgxtj_lssq_fpqd_cx_req req, out string resp, out string errMsg)
        {
            var dllRetPtr = dkgxtj_lssq_fpqd_cx(req.dqbm, req.Token, req.Cert, req.page, req.pagNums, req.tjyf, req.fpdm, req.fphm, req.qrrzrq_q, req.qrrzrq_z, req.xfsbh, req.fply, req.qt, req.fplb,req.fly);
            return ParseData(dllRetPtr, out resp, out errMsg);
        }
        /// <summary>
        /// Its JSON request is read twice: once here for the call, and again by the static parser,
        /// which needs tjyf.
        /// </summary>
        public ErrorCode dkgxtj_lssq_fpqd_cx(string reqStr, out string respStr, out string errMsg)
        {
            dkgxtj_lssq_fpqd_cx_req req;
            var retCode = DeserializeObject<dkgxtj_lssq_fpqd_cx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = dkgxtj_lssq_fpqd_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }
        #region 2020.12.11发票标准接口
        /// <summary>
        /// Needs both strings: the reply supplies the rows, and the request supplies tjyf. tjyf is
        /// added as a new column holding the request's value verbatim on every row. If the parsed
        /// table already had a tjyf column, Columns.Add would throw. A request that fails to
        /// deserialize returns DeserializeException and leaves respStr as the raw reply.
        /// </summary>
        public static ErrorCode dkgxtj_lssq_fpqd_cx(string table_name, string reqStr, ref string respStr, out List<DataTable> dts, out string errMsg)
        {
            string resp = respStr;
            dts = new List<DataTable>();
            gxqueryResponse<HistoricalDeclarationInvoiceList> resp_msg;
            ErrorCode retValue = DeserializeObject<gxqueryResponse<HistoricalDeclarationInvoiceList>>(resp, out resp_msg, out errMsg);
            if (retValue == ErrorCode.OK)
            {
                dkgxtj_lssq_fpqd_cx_req req;
                retValue = DeserializeObject<dkgxtj_lssq_fpqd_cx_req>(reqStr, out req, out errMsg);
                if (retValue == ErrorCode.OK)
                {
                    respStr = JsonConvert.SerializeObject(resp_msg.Page.fpxxList);
                    DataTable dt = DataTable_JSON.JsonToDT(table_name, respStr);

                    dt.Columns.Add("tjyf");
                    foreach (DataRow dr in dt.Rows)
                    {
                        dr["tjyf"] = req.tjyf;
                    }

                    dts.Add(dt);
                }
            }
            return retValue;
        }
        #endregion



        /// <summary>
        /// Forwards xfsh after the triple.
        /// </summary>
        public ErrorCode fpmxcx(fpmxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fpmxcx(req.dqbm, req.Token, req.Cert, req.xfsh);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fpmxcx(string reqStr, out string respStr, out string errMsg)
        {
            fpmxcx_req req;
            var retCode = DeserializeObject<fpmxcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fpmxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }





        /// <summary>
        /// Forwards tjyf only, as dkgxtj_lssq_tjcx does.
        /// </summary>
        public ErrorCode dkgxtj_lssq_yc_tjcx(dkgxtj_lssq_yc_tjcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = dkgxtj_lssq_yc_tjcx(req.dqbm, req.Token, req.Cert, req.tjyf);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode dkgxtj_lssq_yc_tjcx(string reqStr, out string respStr, out string errMsg)
        {
            dkgxtj_lssq_yc_tjcx_req req;
            var retCode = DeserializeObject<dkgxtj_lssq_yc_tjcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = dkgxtj_lssq_yc_tjcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }


        /// <summary>
        /// Forwards thirteen arguments, including the integer pagNums.
        /// </summary>
        public ErrorCode dkgxtj_lssq_fpqd_yc_cx(dkgxtj_lssq_fpqd_yc_cx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = dkgxtj_lssq_fpqd_yc_cx(req.dqbm, req.Token, req.Cert, req.page, req.pagNums, req.tjyf, req.fpdm, req.fphm, req.kprq_q, req.kprq_z, req.qt, req.fplb, req.fply);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode dkgxtj_lssq_fpqd_yc_cx(string reqStr, out string respStr, out string errMsg)
        {
            dkgxtj_lssq_fpqd_yc_cx_req req;
            var retCode = DeserializeObject<dkgxtj_lssq_fpqd_yc_cx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = dkgxtj_lssq_fpqd_yc_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }




        /// <summary>
        /// Forwards fpdm, fphm and fply.
        /// </summary>
        public ErrorCode dpcx(dpcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = dpcx(req.dqbm, req.Token, req.Cert, req.fpdm, req.fphm, req.fply);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode dpcx(string reqStr, out string respStr, out string errMsg)
        {
            dpcx_req req;
            var retCode = DeserializeObject<dpcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = dpcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }



        /// <summary>
        /// Forwards page, znxbh, fpdm and fphm after the triple.
        /// </summary>
        public ErrorCode ckznx_fpcx(ckznx_fpcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = ckznx_fpcx(req.dqbm, req.Token, req.Cert, req.page, req.znxbh, req.fpdm, req.fphm);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode ckznx_fpcx(string reqStr, out string respStr, out string errMsg)
        {
            ckznx_fpcx_req req;
            var retCode = DeserializeObject<ckznx_fpcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = ckznx_fpcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }


        /// <summary>
        /// Reads req.pageNums, matching the import's spelling.
        /// </summary>
        public ErrorCode fpxz_cx(fpxz_cx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fpxz_cx(req.dqbm, req.Token, req.Cert, req.page, req.pageNums, req.sqrqq, req.sqrqz, req.fplx, req.sjlx);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fpxz_cx(string reqStr, out string respStr, out string errMsg)
        {
            fpxz_cx_req req;
            var retCode = DeserializeObject<fpxz_cx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fpxz_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }



        /// <summary>
        /// Forwards sjlxs, fplxs, the kprq range and jymm.
        /// </summary>
        public ErrorCode fpxz_sq(fpxz_sq_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fpxz_sq(req.dqbm, req.Token, req.Cert, req.sjlxs, req.fplxs, req.kprqq, req.kprqz, req.jymm);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fpxz_sq(string reqStr, out string respStr, out string errMsg)
        {
            fpxz_sq_req req;
            var retCode = DeserializeObject<fpxz_sq_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fpxz_sq(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }



        /// <summary>
        /// Passes its own name to ParseData, so the reply keeps its raw UTF-8 text without
        /// URL-decoding.
        /// </summary>
        public ErrorCode fpxz_fpcx(fpxz_fpcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fpxz_fpcx(req.dqbm, req.Token, req.Cert, req.fply, req.fpdm, req.fphm, req.kprq, req.sjlx, req.fplx);
            return ParseData(dllRetPtr, out respStr, out errMsg, "fpxz_fpcx");
        }
        public ErrorCode fpxz_fpcx(string reqStr, out string respStr, out string errMsg)
        {
            fpxz_fpcx_req req;
            var retCode = DeserializeObject<fpxz_fpcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fpxz_fpcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }
        #region 2020.12.11发票标准接口
        /// <summary>
        /// Reshapes a single-invoice reply into an invoice object and up to two tables: the
        /// invoice, and its goods lines when there are any. The request decides the record type and
        /// supplies jxxbs. respStr ends as the invoice object, with the goods lines attached when
        /// present.
        /// </summary>
        public static ErrorCode fpxz_fpcx(string table_name, string reqStr, ref string respStr, out List<DataTable> dts, out string errMsg)
        {
            string resp = respStr;

            LogHelper.Log(LogFileName, resp);
            //处理发票状态和抵扣状态的转换
            dts = new List<DataTable>();
            fpxz_fpcx_req reqMsg;
            ErrorCode retValue = DeserializeObject<fpxz_fpcx_req>(reqStr, out reqMsg, out errMsg);
            // Any exception inside is swallowed, and the request's deserialization code is still
            // returned. A reply that cannot be reshaped can therefore report OK with whatever
            // respStr and dts held at that moment.
            try
            {
                if (retValue == ErrorCode.OK)
                {

                    JObject req_json = JObject.Parse(reqStr);
                    JObject resp_json = JObject.Parse(resp);
                    JObject resp_res = JObject.Parse(resp_json["fpxx"].ToString());
                    // The request's fplx picks the target: "2" appends _jdc, "6" appends _esc, and
                    // any other value keeps the base name. The choice decides both the record type
                    // below and the names of the stored tables.
                    if (req_json["fplx"].ToString() == "2")
                    {
                        table_name += "_jdc";
                    }
                    if (req_json["fplx"].ToString() == "6")
                    {
                        table_name += "_esc";
                    }
                    // A reply whose fpxx lacks fpzt ends here with OK, an unchanged respStr and no
                    // tables.
                    if (resp_res["fpzt"] == null)
                        return retValue;
                    // fpzt and glzt are both turned into codes through the same get_fpzt_dm
                    // lookup, and jxxbs is copied from the request's sjlx.
                    resp_res["fpzt_dm"] = InvoiceQueryBase.get_fpzt_dm(resp_res["fpzt"].ToString());
                    resp_res["glzt_dm"] = InvoiceQueryBase.get_fpzt_dm(resp_res["glzt"].ToString());
                    resp_res["jxxbs"] = reqMsg.sjlx;
                    // Round-tripping through the record type keeps only the members that type
                    // maps, under its names. get_jie_xi always supplies the base name fpxz_fpcx,
                    // so one of the three cases always matches.
                    switch (table_name)
                    {
                        case "fpxz_fpcx":
                            var fp = JsonConvert.DeserializeObject<VatInvoiceRecord>(JsonConvert.SerializeObject(resp_res));
                            respStr = JsonConvert.SerializeObject(fp);
                            break;
                        case "fpxz_fpcx_jdc":
                            var jdc = JsonConvert.DeserializeObject<VehicleInvoiceRecord>(JsonConvert.SerializeObject(resp_res));
                            respStr = JsonConvert.SerializeObject(jdc);
                            break;
                        case "fpxz_fpcx_esc":
                            var esc = JsonConvert.DeserializeObject<SecondHandVehicleInvoiceRecord>(JsonConvert.SerializeObject(resp_res));
                            respStr = JsonConvert.SerializeObject(esc);
                            break;
                    }
                    // JsonToDT is given a one-element array because it takes a list, the same form
                    // the other parsers pass.
                    DataTable dt = DataTable_JSON.JsonToDT(table_name, "[" + respStr + "]");
                    dts.Add(dt);


                    // Goods lines come from hwxx.key3.aaData, where each row is a string array.
                    // Each line is tagged with fpdm and fphm from the first row of the invoice
                    // table, so that table needs those columns and at least one row.
                    List<InvoiceGoodsLine> hwxxs = new List<InvoiceGoodsLine>();
                    if (resp_json["hwxx"] != null)
                    {
                        foreach (var row in resp_json["hwxx"]["key3"]["aaData"])
                        {
                            InvoiceGoodsLine hwxx = new InvoiceGoodsLine(JsonConvert.DeserializeObject<string[]>(row.ToString()), dt.Rows[0]["fpdm"].ToString(), dt.Rows[0]["fphm"].ToString());
                            hwxxs.Add(hwxx);
                        }
                    }
                    // Only when goods lines exist is a second table, named with an _hwxxs suffix,
                    // stored and the list attached to the invoice object as hwxxs.
                    if (hwxxs.Count > 0)
                    {
                        respStr = JsonConvert.SerializeObject(hwxxs);
                        dt = DataTable_JSON.JsonToDT(table_name + "_hwxxs", respStr);
                        dts.Add(dt);

                        resp_res["hwxxs"] = JObject.Parse("{\"hwxxs\":" + respStr + "}")["hwxxs"];
                    }
                    respStr = JsonConvert.SerializeObject(resp_res);
                }
            }
            catch (Exception)
            {
            }
            return retValue;
        }   
        #endregion



        /// <summary>
        /// Forwards eighteen arguments, including the integers pagNums and isdb, and ends with
        /// Fxzt.
        /// </summary>
        public ErrorCode fptsgxcx(fptsgxcx_req req,
 out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fptsgxcx(req.dqbm, req.Token, req.Cert, req.page, req.pagNums, req.fpdm, req.fphm, req.rq_q, req.rq_z, req.xfsbh, req.gxzt, req.fplx, req.glzt, req.fpzt, req.fply, req.xxly, req.isdb, req.Fxzt);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fptsgxcx(string reqStr, out string respStr, out string errMsg)
        {
            fptsgxcx_req req;
            var retCode = DeserializeObject<fptsgxcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fptsgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }
        #region 2020.12.11发票标准接口
        /// <summary>
        /// Flattens Page.fpxxList, read as ConfirmStatusInvoice, into one table with no row
        /// rewriting.
        /// </summary>
        public static ErrorCode fptsgxcx(string table_name, string reqStr, ref string respStr, out List<DataTable> dts, out string errMsg)
        {
            string resp = respStr;
            dts = new List<DataTable>();
            gxqueryResponse<ConfirmStatusInvoice> resp_msg;
            ErrorCode retValue = DeserializeObject<gxqueryResponse<ConfirmStatusInvoice>>(resp, out resp_msg, out errMsg);
            if (retValue == ErrorCode.OK)
            {
                respStr = JsonConvert.SerializeObject(resp_msg.Page.fpxxList);
                DataTable dt = DataTable_JSON.JsonToDT(table_name, respStr);
                dts.Add(dt);
            }
            return retValue;
        }
        #endregion




        /// <summary>
        /// Forwards fpdm, fphm, kprq and zt after the triple.
        /// </summary>
        public ErrorCode fptsgxtj(fptsgxtj_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = fptsgxtj(req.dqbm, req.Token, req.Cert, req.fpdm, req.fphm, req.kprq, req.zt);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode fptsgxtj(string reqStr, out string respStr, out string errMsg)
        {
            fptsgxtj_req req;
            var retCode = DeserializeObject<fptsgxtj_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = fptsgxtj(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }



        /// <summary>
        /// Forwards page, pagNums, qrzt, fply and isdb.
        /// </summary>
        public ErrorCode tsqrgxcx(tsqrgxcx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = tsqrgxcx(req.dqbm, req.Token, req.Cert, req.page, req.pagNums, req.qrzt, req.fply, req.isdb);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode tsqrgxcx(string reqStr, out string respStr, out string errMsg)
        {
            tsqrgxcx_req req;
            var retCode = DeserializeObject<tsqrgxcx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = tsqrgxcx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }



        /// <summary>
        /// Forwards only the integer isdb after the triple.
        /// </summary>
        public ErrorCode tsqrgxqr(tsqrgxqr_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = tsqrgxqr(req.dqbm, req.Token, req.Cert, req.isdb);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode tsqrgxqr(string reqStr, out string respStr, out string errMsg)
        {
            tsqrgxqr_req req;
            var retCode = DeserializeObject<tsqrgxqr_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = tsqrgxqr(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }



        /// <summary>
        /// Forwards tjyf and isdb.
        /// </summary>
        public ErrorCode tsgxtj_cx(tsgxtj_cx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = tsgxtj_cx(req.dqbm, req.Token, req.Cert, req.tjyf, req.isdb);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode tsgxtj_cx(string reqStr, out string respStr, out string errMsg)
        {
            tsgxtj_cx_req req;
            var retCode = DeserializeObject<tsgxtj_cx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = tsgxtj_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }


        /// <summary>
        /// Forwards thirteen arguments, including the integers pagNums and isdb.
        /// </summary>
        public ErrorCode tsgxtj_fpqd_cx(tsgxtj_fpqd_cx_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = tsgxtj_fpqd_cx(req.dqbm, req.Token, req.Cert, req.page, req.pagNums, req.fpdm, req.fphm, req.qrrzrq_q, req.qrrzrq_z, req.xfsbh, req.tjyf, req.fply, req.isdb);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode tsgxtj_fpqd_cx(string reqStr, out string respStr, out string errMsg)
        {
            tsgxtj_fpqd_cx_req req;
            var retCode = DeserializeObject<tsgxtj_fpqd_cx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = tsgxtj_fpqd_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }



        /// <summary>
        /// dir is converted through AnsiToUtf8Charp. Unlike dkgxtj_cxmxxz, the string overload here
        /// creates no directory, so the request's dir value is used as sent.
        /// </summary>
        public ErrorCode tsgxtj_fpqd_cxxz(tsgxtj_fpqd_cxxz_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = tsgxtj_fpqd_cxxz(req.dqbm, req.Token, req.Cert, req.page, req.pagNums, req.fpdm, req.fphm, req.qrrzrq_q, req.qrrzrq_z, req.xfsbh, req.tjyf, AnsiToUtf8Charp(req.dir), req.fply, req.isdb);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode tsgxtj_fpqd_cxxz(string reqStr, out string respStr, out string errMsg)
        {
            tsgxtj_fpqd_cxxz_req req;
            var retCode = DeserializeObject<tsgxtj_fpqd_cxxz_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = tsgxtj_fpqd_cxxz(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }

        /// <summary>
        /// Logs the call, then forwards the request with dir converted through AnsiToUtf8Charp.
        /// </summary>
        public ErrorCode dkgxtj_cxmxxz(dkgxtj_cxmxxz_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            LogHelper.Log(LogFileName, "接口调用dkgxtj_cxmxxz");
            var dllRetPtr = dkgxtj_cxmxxz(req.dqbm, req.Token, req.Cert, req.fpdm, req.fphm, req.qrrzrq_q, req.qrrzrq_z, req.xfsbh, req.tjyf, req.fply, req.qt, AnsiToUtf8Charp(req.dir), req.fly);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        /// <summary>
        /// Turns an export into returned bytes. It creates a private temporary directory, lets the
        /// DLL write into it, returns the named file as Base64, and removes the directory
        /// afterwards.
        /// </summary>
        public ErrorCode dkgxtj_cxmxxz(string reqStr, out string respStr, out string errMsg)
        {
            dkgxtj_cxmxxz_req req;
            var retCode = DeserializeObject<dkgxtj_cxmxxz_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                // Each call gets its own GUID-named directory under the application base
                // directory, replacing any dir in the request, so two calls never share a
                // directory.
                req.dir = AppDomain.CurrentDomain.BaseDirectory + Guid.NewGuid().ToString() + "\\";
                if (!Directory.Exists(req.dir))
                    Directory.CreateDirectory(req.dir);
                retCode = dkgxtj_cxmxxz(req, out respStr, out errMsg);
                // On success, the DLL's reply is taken as a file name inside that directory. For a
                // reply of x.xls, the file dir + x.xls is read and its contents returned as
                // Base64. If no such file exists, respStr keeps the DLL's reply.
                if (retCode == ErrorCode.OK)
                {
                    if (File.Exists(req.dir + respStr))
                    {
                        string file_path = req.dir + respStr;
                        try
                        {
                            // If opening or reading fails, the exception is logged and respStr
                            // keeps the file name the DLL returned.
                            FileStream fs = new FileStream(file_path, FileMode.Open);
                            byte[] bt = new byte[fs.Length];
                            fs.Read(bt, 0, bt.Length);
                            respStr = Convert.ToBase64String(bt);
                            fs.Close();
                        }
                        catch (Exception e)
                        {
                            LogHelper.Log(LogFileName, e.ToString());
                        }
                        finally
                        {
                            // The file and its directory are deleted whether or not the read
                            // succeeded.
                            File.Delete(file_path);
                            Directory.Delete(req.dir, true);
                        }
                    }
                }
                // Also removes the directory when the call failed or the reply named no existing
                // file, so a GUID directory does not remain after the call.
                if (Directory.Exists(req.dir))
                    Directory.Delete(req.dir, true);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }

        #region 2020.12.11发票标准接口



        /// <summary>
        /// Flattens Page.fpxxList, read as DeductionDetailInvoice, into one table with no row
        /// rewriting.
        /// </summary>
        public static ErrorCode dkgxtj_cxmxxz(string table_name, string reqStr, ref string respStr, out List<DataTable> dts, out string errMsg)
        {
            string resp = respStr;
            dts = new List<DataTable>();
            gxqueryResponse<DeductionDetailInvoice> resp_msg;
            ErrorCode retValue = DeserializeObject<gxqueryResponse<DeductionDetailInvoice>>(resp, out resp_msg, out errMsg);
            if (retValue == ErrorCode.OK)
            {
                respStr = JsonConvert.SerializeObject(resp_msg.Page.fpxxList);
                DataTable dt = DataTable_JSON.JsonToDT(table_name, respStr);
                dts.Add(dt);
            }
            return retValue;
        }
        #endregion

        /// <summary>
        /// Takes no request. The string overload ignores reqStr, so DynamicInvoke can still reach
        /// the call by name.
        /// </summary>
        public ErrorCode get_cert(out string respStr, out string errMsg)
        {
            var dllRetPtr = get_cert();
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode get_cert(string reqStr, out string respStr, out string errMsg)
        {
            return get_cert(out respStr, out errMsg);
        }
        /// <summary>
        /// Triple-only call validated through RequestToken.Check.
        /// </summary>
        public ErrorCode get_index_alert(RequestToken req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = get_index_alert(req.dqbm, req.Token, req.Cert);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode get_index_alert(string reqStr, out string respStr, out string errMsg)
        {
            RequestToken req;
            var retCode = DeserializeObject<RequestToken>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = get_index_alert(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }
        /// <summary>
        /// Sends req.passwrod straight to the DLL with no Check step. DynamicInvoke keeps this
        /// request out of the log because its JSON contains "passw".
        /// </summary>
        public ErrorCode checkPassword(checkPassword_req req,
 out string respStr, out string errMsg)
        {
            var dllRetPtr = checkPassword(req.passwrod);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode checkPassword(string reqStr, out string respStr, out string errMsg)
        {
            checkPassword_req req;
            var retCode = DeserializeObject<checkPassword_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = checkPassword(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }


        /// <summary>
        /// Forwards fourteen arguments, including the integer pagNums.
        /// </summary>
        public ErrorCode swszzh_cx(swszzh_cx_req req,
 out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = swszzh_cx(req.dqbm, req.Token, req.Cert, req.page, req.pagNums, req.fpdm, req.fphm, req.rq_q, req.rq_z, req.nsrsbhs, req.zzhlx, req.fplxs, req.fpzt, req.fply);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode swszzh_cx(string reqStr, out string respStr, out string errMsg)
        {
            swszzh_cx_req req;
            var retCode = DeserializeObject<swszzh_cx_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = swszzh_cx(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }
        #region 2020.12.11发票标准接口
        /// <summary>
        /// Flattens Page.fpxxList, read as TaxBureauInvoiceQuery, and fills two columns from the
        /// request. The request is deserialized first, so a bad request skips the reply entirely.
        /// </summary>
        public static ErrorCode swszzh_cx(string table_name, string reqStr, ref string respStr, out List<DataTable> dts, out string errMsg)
        {
            string resp = respStr;

            dts = new List<DataTable>();
            swszzh_cx_req req_msg;
            gxqueryResponse<TaxBureauInvoiceQuery> resp_msg;

            ErrorCode retValue = DeserializeObject<swszzh_cx_req>(reqStr, out req_msg, out errMsg);
            if (retValue == ErrorCode.OK)
            {
                retValue = DeserializeObject<gxqueryResponse<TaxBureauInvoiceQuery>>(resp, out resp_msg, out errMsg);
                if (retValue == ErrorCode.OK)
                {
                    respStr = JsonConvert.SerializeObject(resp_msg.Page.fpxxList);
                    DataTable dt = DataTable_JSON.JsonToDT(table_name, respStr);
                    // zzhlx "0" maps to jxxbs "1", and every other value, including null, maps to
                    // "2".
                    string jxxbs = req_msg.zzhlx == "0" ? "1" : "2";
                    if (dt != null)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            dr["jxxbs"] = jxxbs;
                            // Unless fply is "-1", rows whose fpbb_dm is empty or DBNull get the
                            // request's fply. With fply "1", a blank fpbb_dm becomes "1" while a
                            // filled one is kept.
                            if (req_msg.fply != "-1")
                            {
                                if (dr["fpbb_dm"].ToString() == "")
                                    dr["fpbb_dm"] = req_msg.fply;
                            }
                        }
                    }
                    dts.Add(dt);
                }
            }
            return retValue;
        }
        #endregion

        /// <summary>
        /// Logs the call, then forwards the filters and the request's file_path to the DLL.
        /// </summary>
        public ErrorCode swszzh_dc(swszzh_dc_req req,
out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            LogHelper.Log(LogFileName, "接口调用swszzh_dc");
            var dllRetPtr = swszzh_dc(req.dqbm, req.Token, req.Cert, req.fpdm, req.fphm, req.rq_q, req.rq_z, req.nsrsbhs, req.zzhlx, req.fplxs, req.fpzt, req.fply, req.file_path);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }



        /// <summary>
        /// Turns an export request into either a download URL or, when download is "1", the
        /// downloaded file as Base64. The DLL reply must be JSON here, because JObject.Parse runs
        /// outside any try. A reply that is not JSON therefore throws to DynamicInvoke.
        /// </summary>
        public ErrorCode swszzh_dc(string reqStr, out string respStr, out string errMsg)
        {
            swszzh_dc_req req;
            var retCode = DeserializeObject<swszzh_dc_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                string dlUrl = "";
                retCode = swszzh_dc(req, out respStr, out errMsg);
                if (retCode == ErrorCode.OK)
                {
                    // With a dlUrl, that URL is kept. Without one, a key1 other than "200" turns
                    // the call into DynamicInvokeException with key2 as the message, while a "200"
                    // reply leaves the URL empty.
                    if (JObject.Parse(respStr)["dlUrl"] != null)
                        dlUrl = JObject.Parse(respStr)["dlUrl"].ToString();
                    else
                    {
                        if (JObject.Parse(respStr)["key1"].ToString() != "200")
                        {
                            retCode = ErrorCode.DynamicInvokeException;
                            errMsg = JObject.Parse(respStr)["key2"].ToString();
                        }
                    }
                }
                if (retCode == ErrorCode.OK)
                {
                    // Without download set to "1", the caller receives the URL itself as respStr.
                    respStr = dlUrl;
                    //下载
                    if (req.download == "1")
                    {
                        // A GUID-named directory under the application base directory holds the
                        // downloaded file for this call only.
                        string fileDir = AppDomain.CurrentDomain.BaseDirectory + Guid.NewGuid().ToString() + "\\";
                        if (!Directory.Exists(fileDir))
                            Directory.CreateDirectory(fileDir);

                        HttpWebRequest request = null;
                        HttpWebResponse response = null;
                        try
                        {
                            // Path.GetFileName keeps only the last path segment of Cert plus .zip
                            // as the file name inside fileDir.
                            req.file_path = fileDir + Path.GetFileName(req.Cert + ".zip");
                            request = (HttpWebRequest)WebRequest.Create(respStr);
                            request.Method = "GET";
                            response = (HttpWebResponse)request.GetResponseSwitch_qdpt();
                            // download returns the path actually written, which replaces
                            // req.file_path. The loop then polls getprogress every 500 ms until it
                            // reports 1 or more, and waits as long as that takes.
                            req.file_path = response.download(req.file_path);
                            double flag = response.getprogress();
                            while (flag < 1)
                            {
                                Thread.Sleep(500);
                                flag = response.getprogress();
                            }

                            // If the file exists, its bytes become the Base64 respStr. A failed
                            // read is logged and leaves the URL in respStr, and the file is
                            // deleted either way.
                            if (File.Exists(req.file_path))
                            {
                                string file_path = req.file_path;
                                try
                                {
                                    FileStream fs = new FileStream(file_path, FileMode.Open);
                                    byte[] bt = new byte[fs.Length];
                                    fs.Read(bt, 0, bt.Length);
                                    respStr = Convert.ToBase64String(bt);
                                    fs.Close();
                                }
                                catch (Exception e)
                                {
                                    LogHelper.Log(LogFileName, e.ToString());
                                }
                                File.Delete(file_path);
                            }
                        }
                        finally
                        {
                            // Runs even when the request or the download throws: the directory and
                            // its contents are removed, the request is aborted and the response is
                            // closed. Any exception still propagates to DynamicInvoke.
                            Directory.Delete(fileDir, true);
                            if (request != null)
                                request.Abort();
                            if (response != null)
                                response.Close();
                        }
                    }
                }
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }

        #region 2020.10.16新增接口

        /// <summary>
        /// Takes no request; the string overload ignores reqStr so that the name can be called
        /// through DynamicInvoke.
        /// </summary>
        public ErrorCode getDllVersion(out string respStr, out string errMsg)
        {
            var dllRetPtr = getDllVersion();
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode getDllVersion(string reqStr, out string respStr, out string errMsg)
        {
            return getDllVersion(out respStr, out errMsg);
        }

        #endregion






        /// <summary>
        /// Forwards dqbm, dl_url, webforms and filepath unchanged after req.Check passes.
        /// </summary>
        public ErrorCode pelteria_post_dl(pelteria_post_dl_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = pelteria_post_dl(req.dqbm, req.dl_url, req.webforms, req.filepath);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode pelteria_post_dl(string reqStr, out string respStr, out string errMsg)
        {
            pelteria_post_dl_req req;
            var retCode = DeserializeObject<pelteria_post_dl_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = pelteria_post_dl(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }
        /// <summary>
        /// Forwards eleven arguments with no paging. The static list parser is registered only for
        /// dkgxtj_lssq_fpqd_cx, not for this name.
        /// </summary>
        public ErrorCode dkgxtj_lssq_fpqd_cx_all(dkgxtj_lssq_fpqd_cx_all_req req, out string respStr, out string errMsg)
        {
            if (!req.Check(out errMsg))
            {
                respStr = "";
                return ErrorCode.IncorrectArgument;
            }
            var dllRetPtr = dkgxtj_lssq_fpqd_cx_all(req.dqbm, req.Token, req.Cert, req.tjyf, req.fpdm, req.fphm, req.qrrzrq_q, req.qrrzrq_z, req.xfsbh, req.fply, req.qt);
            return ParseData(dllRetPtr, out respStr, out errMsg);
        }
        public ErrorCode dkgxtj_lssq_fpqd_cx_all(string reqStr, out string respStr, out string errMsg)
        {
            dkgxtj_lssq_fpqd_cx_all_req req;
            var retCode = DeserializeObject<dkgxtj_lssq_fpqd_cx_all_req>(reqStr, out req, out errMsg);
            if (retCode == ErrorCode.OK)
            {
                retCode = dkgxtj_lssq_fpqd_cx_all(req, out respStr, out errMsg);
            }
            else
            {
                respStr = "";
            }
            return retCode;
        }

        #endregion


        /// <summary>
        /// The signature every static parser must match: table_name and the original request go in.
        /// The reply is replaced through ref respStr by the flattened rows, and the tables produced
        /// come back through dts.
        /// </summary>
        delegate ErrorCode jie_xi(string table_name, string reqStr, ref string respStr, out List<DataTable> dts, out string errMsg);
        #endregion
    }
}
