namespace PublicInterface.InterfaceModel
{
    public class FPRedXXDownLoadInfo
	{
		public string nsrsbh     {get;set;}//纳税人识别号
		public string fjh        {get;set;}//机器码
		public string fpzl       {get;set;}//发票种类
		public string jspbh      {get;set;}//金税盘编号
		public string yqzt       {get;set;}//异常状态
		public string tkrq_q     {get;set;}//退款日期起
		public string tkrq_z     {get;set;}//退款日期止
		public string gfsh       {get;set;}//购方税号
		public string xfsh       {get;set;}//销方税号
		public string xxbbh      {get;set;}//信息表编号
		public string xxbfw      {get;set;}//信息表范围
		public string pageno     {get;set;}//第pageno页
		public string pagesize   {get;set;}//每页pagesize条
    }
}
