/*
 * Exposes invoicing operations by forwarding most calls unchanged to static helpers.
 * Token_Interface handles registration and login, and Tax_Control handles device status, summaries
 * and operation polling. H5_Invoice_Operate handles stock, upload, offline, signature and print
 * queries, H5_Invoice handles issuing, voiding and order status, and H5_Invoice_Red handles red
 * invoice requests. The class holds no fields, so it keeps no shared state and imposes no call
 * order of its own. Results, messages and out values come from whichever helper a method calls.
 */
using System;
using System.Collections.Generic;
using PublicInterface;
using PublicInterface.InterfaceModel;
using Saas_H5_Interface.H5_Saas;
using Saas_H5_Interface.H5_Saas.SaaSJsonModel;

namespace Saas_H5_Interface
{
	public class SaasClass : PublicInterfaceClass
	{
		//----------------------------------------------------------------------
		/// <summary>
		/// 初始化方法，开票系统开始调用时会先调用该方法
		/// </summary>
		public void InitProgram()
		{

		}
		/// <summary>
		/// 判断指定纳税人税号是否认证注册，如果已注册返回ture，反之反之
		/// 接口类型：HTTP通讯，SaaS版-认证注册
		/// </summary>
		/// <param name="nsrsbh">纳税人识别号</param>
		/// <param name="type">设备类别：0默认，1高清版，2标准版，3基础版

		///未认证默认识别类型填0
		///corp专票识别类型填2</param>
		/// <param name="Dqbm">机构代码</param>
		public bool IsRegister(string nsrsbh, string type, string Dqbm, out string errorMsg)
		{
			// Arguments pass through unchanged, and errorMsg is whatever the helper sets.
			return Token_Interface.IsRegister(nsrsbh, type, Dqbm, out errorMsg);
		}
		/// <summary>
		/// 是否连接增值税发票开票系统
		/// </summary>
		/// <param name="nsrsbh">纳税人识别号</param>
		/// <param name="fjh">分机号</param>
		/// <param name="msg">提示信息</param>
		/// <returns></returns>
		public bool SBConnectStatic(string nsrsbh, string fjh,out string msg)
		{
			// Connection status is answered by the device online query, keyed by taxpayer number
			// and extension number.
			return Tax_Control.DeviceOnlineStatus_Query( nsrsbh, fjh, out msg);
		}

		public bool Register(string Customerid, string CustomerToken, string Dqbm, string nsrsbh, string nsrmc, string LXR, string phone, string email, out string errorMsg)
		{
			// Only seven of the eight inputs are forwarded: LXR does not reach the helper, so
			// phone follows nsrmc in the call.
			return Token_Interface.Register(Customerid, CustomerToken, Dqbm, nsrsbh, nsrmc, phone, email, out errorMsg);
		}
		/// <summary>
		/// 获取设备基本信息
		/// </summary>
		/// <param name="nsrsbh"></param>
		/// <param name="tax"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public bool Tax_ControlInfo(string nsrsbh, out TaxControlInfo tax, out string error)
		{	
			// Only the taxpayer number is sent, and tax and error are filled by the helper.
			return Tax_Control.Tax_ControlInfo(nsrsbh,out tax,out error);
		}
		/// <summary>
		/// 请求登录
		/// </summary>
		/// <param name="nsrsbh">纳税人识别号</param>
		/// <param name="fjh">分机号</param>
		/// <param name="pwd">密码</param>
		/// <returns></returns>
		public bool Login(string nsrsbh, string fjh, string pwd, out string error)
		{
			return Token_Interface.Login(nsrsbh, fjh, pwd, out error);
		}

		/// <summary>
		/// 库存余量查询
		/// </summary>
		/// <param name="nsrsbh"></param>
		/// <param name="fjh"></param>
		/// <param name="systockInfo"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public bool SurplusStockQuery(string nsrsbh, string fjh,string fpzl_dm, out List<SurplusStockInvoiceInfo> systockInfo, out string error)
		{
			// fpzl_dm is passed along with the number and extension, so the helper can narrow the
			// stock count by invoice type code.
			return H5_Invoice_Operate.SurplusStockQuery(nsrsbh, fjh, fpzl_dm, out systockInfo, out error);
		}
		/// <summary>
		/// 库存明细查询
		/// </summary>
		/// <param name="nsrsbh"></param>
		/// <param name="fjh"></param>
		/// <param name="stockInvoice"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public bool DetailStockQuery(string nsrsbh, string fjh,string fpzl_dm, out List<StockInvoiceInfo> stockInvoice, out string error)
		{
			// This wrapper's name differs from the helper it calls, StockDetails_Query, so a
			// search for one name will not find the other.
			return H5_Invoice_Operate.StockDetails_Query(nsrsbh, fjh, fpzl_dm,out stockInvoice, out error);
		}
		/// <summary>
		/// 清卡查询
		/// </summary>
		/// <param name="nsrsbh"></param>
		/// <param name="fjh"></param>
		/// <param name="fpzl_dm"></param>
		/// <param name="startyf"></param>
		/// <param name="endyf"></param>
		/// <param name="sumPeport"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public bool SummaryReport_Query(string nsrsbh, string fjh, string fpzl_dm, DateTime startyf, DateTime endyf, out List<SummaryReport> sumPeport, out string error)
		{
			// The month range is passed as DateTime values, and any conversion to the helper's
			// format happens there.
			return Tax_Control.SummaryReport_Query(nsrsbh, fjh, fpzl_dm, startyf, endyf, out sumPeport, out error);
		}
		public bool TaxSummaryDeviceClear_Submit(string nsrsbh, string fjh, out List<CBQKInfo> taxResult, out string error)
		{
			// The device-clear operation maps onto the helper's TaxSummary_Submit, and the
			// per-item results come back in taxResult.
			return  Tax_Control.TaxSummary_Submit(nsrsbh, fjh,out taxResult, out error);
		}

		public bool InvoiceInventoryDownload_Submit(string nsrsbh, string fjh, string pzlx, out TaxControlOperation taxResult, out string error)
		{
			// pzlx is forwarded as given, so the helper decides which document type to download.
			return H5_Invoice_Operate.InvoiceInventoryDownload_Submit(nsrsbh, fjh, pzlx, out taxResult, out error);
		}

		public bool InvoiceUpload_Submit(string nsrsbh, string fjh, out TaxControlOperation taxResult, out string error)
		{
			return H5_Invoice_Operate.InvoiceUpload_Submit(nsrsbh, fjh, out taxResult, out error);
		}

		/// <summary>
		/// 本地已开发票监控
		/// </summary>
		/// <param name="nsrsbh"></param>
		/// <param name="fjh"></param>
		/// <param name="kprqq"></param>
		/// <param name="kprqz"></param>
		/// <param name="fpdm"></param>
		/// <param name="fpqh"></param>
		/// <param name="fpzh"></param>
		/// <param name="func"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public bool InvoiceRecovery_Submit(string nsrsbh, string fjh, DateTime kprqq, DateTime kprqz, string fpdm, string fpqh, string fpzh, Func<int, int, List<FPKJXX>, int> func, out string error)
		{
			error = "";
			return false;
		}


		/// <summary>
		/// 离线发票查询
		/// </summary>
		/// <param name="nsrsbh"></param>
		/// <param name="fjh"></param>
		/// <param name="taxResult"></param>
		/// <param name="failInvoiceList"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public bool SingleOfflineInvoice_query(string nsrsbh, string fjh, out TaxControlOperation taxResult, out List<OffLineInvoiceInfo> failInvoiceList, out string error)
		{
			// Both the operation result and the list of offline invoices come from one helper
			// call.
			return H5_Invoice_Operate.SingleOfflineInvoice_query(nsrsbh,fjh,out taxResult, out failInvoiceList, out error);
		}

		public bool SignatureVerifyFailureInvoice_Query(string nsrsbh, string fjh, out TaxControlOperation taxResult, out List<PublicInterface.InterfaceModel.FailInvoiceInfo> failInvoiceList, out string error)
		{
			// The list type is written fully qualified to pick the InterfaceModel version of
			// FailInvoiceInfo.
			return H5_Invoice_Operate.SignatureVerifyFailureInvoice_Query(nsrsbh,fjh,out taxResult,out failInvoiceList,out error);
		}
		public bool FPZF_Submit(FPZFXX fpzf, out string kplx, out string zfsj, out string ddztCode, out string ddztMsg)
		{
			// The void request returns four out values: issue type, void time, and order status
			// code and message.
			return H5_Invoice.FPZF_Submit(fpzf, out kplx, out zfsj, out ddztCode, out ddztMsg);
		}
		public bool TaxControlOperation_Query(ref TaxControlOperation taxResult, int n, out string error)
		{
			// Because taxResult is passed by ref, the helper can update or replace the caller's
			// object. n goes through untouched.
			return Tax_Control.TaxControlOperation_Query(ref taxResult, n, out error);
		}


		public bool InvoiceRed_Submit(FPRedXX redXX, out TaxControlOperation taxResult, out string error)
		{
			return H5_Invoice_Red.InvoiceRed_Submit(redXX, out taxResult, out error);
		}

		public bool InvoiceRed_Cancel(string nsrsbh, string fjh, string xxblsh, string xxbbh, out string ywlsh, out string error)
		{
			// Besides the error text, cancelling returns a business serial number in ywlsh.
			return H5_Invoice_Red.InvoiceRed_Cancel(nsrsbh, fjh, xxblsh, xxbbh, out ywlsh, out error);
		}

		public bool InvoiceRed_DownLoad(FPRedXXDownLoadInfo downReq, out TaxControlOperation taxResult, out string error)
		{
			return H5_Invoice_Red.InvoiceRed_DownLoad(downReq, out taxResult, out error);
		}

		public bool InvoicePrintData_Query(string nsrsbh, string fjh, string fp_dm, string fp_hm, string kprq, string hjbhsje,
			string kphjse, string fpzl_dm, string jym, out string sjlx, out string fpdysj, out string error)
		{
			// All nine inputs are forwarded in the same order, so a parameter added here must be
			// added at the same position in the helper call.
			return H5_Invoice_Operate.InvoicePrintData_Query(nsrsbh, fjh, fp_dm, fp_hm, kprq, hjbhsje, kphjse, fpzl_dm, jym, out sjlx, out fpdysj, out error);
		}
		public bool OrderStatus_Query(ref FPKJXXBack fpkjBack, int n, out string error)
		{
			// The three lookup keys are read from fpkjBack before the call runs. The helper then
			// overwrites the caller's fpkjBack with a new result through the out parameter, so the
			// object passed in may be replaced.
			return H5_Invoice.OrderStatus_Query(fpkjBack.fpqqlsh,fpkjBack.nsrsbh,fpkjBack.fjh, n, out fpkjBack, out error);
		}

		public bool FPKJ_Submit(ref FPKJXX fpjk, out string error)
		{
			// In this overload the helper works on the caller's FPKJXX by ref and can change it.
			return H5_Invoice.FPKJ_Submit(ref fpjk, out error);
		}

		public bool FPKJ_Submit(FPKJXX fpjk, out FPKJXXBack fpkjBack, out string error)
		{
			// This overload returns a separate result object and does not give the helper ref
			// access to the input.
			return H5_Invoice.FPKJ_Submit(fpjk, out fpkjBack, out error);
		}

		public bool InvoiceData_Query(string nsrsbh, string fjh, string fp_dm, string fp_hm, string fpzl_dm,
			DateTime kprqq, DateTime kprqz, Func<int, int, bool> func, out List<FPKJXX> fpxx, out string error)
		{
			// The func callback is passed along untouched, and any calls to it come from the
			// helper.
			return H5_Invoice.InvoiceData_Query(nsrsbh, fjh, fp_dm, fp_hm, fpzl_dm, kprqq, kprqz,func, out fpxx, out error);
		}

		public void BackState_Query(string nsrsbh, string fjh, BackStateInput backInput = null, Action<BackStateTaxOutput> ActionMethod = null)
		{
			// Both optional arguments default to null and are forwarded as given. Any result
			// reaches the caller only through ActionMethod.
			H5_Invoice.BackState_Query( nsrsbh,  fjh, backInput, ActionMethod);
		}
		public bool IsLocal()
		{
			return false;
		}
	}
}
