/*
 * Declares plain data holders for the result of a tax-control device list query. Top-level objects
 * hold an array of device records (skxx), and one of them also holds concentrator records (jspxx).
 * Each device record nests an array of connection entries (pzsqxx). All values, including codes
 * and dates, are kept as strings. The properties only read or write their backing fields, with no
 * validation or conversion. Lanvirex_taxControl_QueryBack reuses the same device record type as
 * the equipment list result but has no jspxx array.
 */
using Newtonsoft.Json.Linq;
using PublicInterface.InterfaceModel;

namespace Saas_H5_Interface.H5_Saas.SaaSJsonModel
{
	//设备清单查询返回接口对象
	class Lanvirex_taxControl_QueryBack
	{
		/// <summary>
		/// This is a public field rather than a property, and it stays null until something assigns
		/// it, so readers must check it before iterating.
		/// </summary>
		public Lanvirex_EquipmentList_QueryBackSKXX[] skxx;//税控信息

	}
	class Lanvirex_EquipmentList_QueryBack
	{
		public Lanvirex_EquipmentList_QueryBackSKXX[] skxx;//税控信息
		/// <summary>
		/// These elements use their own record type with fewer members. Nothing ties this array to
		/// skxx, so the two need not have the same length or order.
		/// </summary>
		public Lanvirex_EquipmentList_QueryBackJSPXX[] jspxx;//集中器信息
	}

	#region 税控设备查询部分类

	/// <summary>
	/// Each property below passes straight through to its underscore field, so reading one through
	/// the property or the field always gives the same value, null included.
	/// </summary>
	class Lanvirex_EquipmentList_QueryBackSKXX
	{
		private string _nsrsbh;//纳税人识别号
		private string _fjh;//分机号
		/// <summary>
		/// The code is stored as text such as "05", so comparing it with the integer 5 only works
		/// after parsing.
		/// </summary>
		private string _cplx;//产品类型  MEMO:01 金税盘 02 税控金盘  03 税控服务器 04 代开金盘 05 税控盘 06 税控金盘(UKey款) 13 APP税控机 16 540金盘
		private string _jspbh;//金税盘编号
		private string _nsrmc;//纳税人名称
		private string _swjgdm;//所属税务机关代码
		private string _swjgmc;//所属税务机关名称
		private string _fxdqbh;//辅助地区编号
		private string _dqsz;//地区代码
		/// <summary>
		/// The date is kept as unparsed text, so its format is whatever the producer supplied.
		/// </summary>
		private string _qysj;//启用时间
		private string _bbh;//版本号
		private string _qylx;//启用类型  MEMO:0 正式启用 1 试用
		private string _jsprl;//金税盘容量
		private string _jsplx;//金税盘类型  MEMO:1航信3 2百旺4 3-诺讯 MEMO:政府电子发票的集合，格式：电子发票编号1|电子发票编号2|....|电子发票编号n；；电子发票编号 =机器编号+电子底账编码
		private string _sqjzrq;//授权截止日期
		/// <summary>
		/// This is held as one raw string and nothing here splits it. A reader must split on '|' to
		/// get the entries and then on ',' to get code and content, so "A,x|B,y" gives two pairs.
		/// </summary>
		private string _qtkzxx;//其他扩展信息集合，格式：数据类型代码1,具体内容1|数据类型代码2,具体内容2|...|数据类型代码n,具体内容n
		/// <summary>
		/// The array length is whatever the setter receives, and this class does no trimming to a
		/// fixed count.
		/// </summary>
		private Lanvirex_EquipmentList_QueryBackPZSQXX[] _pzsqxx;//最近5次管道连接信息

		public string nsrsbh//纳税人识别号
		{
			get
			{
				return this._nsrsbh;
			}
			set
			{
				this._nsrsbh = value;
			}
		}
		public string fjh//分机号
		{
			get
			{
				return this._fjh;
			}
			set
			{
				this._fjh = value;
			}
		}
		public string cplx//产品类型  MEMO:01 金税盘 02 税控金盘  03 税控服务器 04 代开金盘 05 税控盘 06 税控金盘(UKey款) 13 APP税控机 16 540金盘
		{
			get
			{
				return this._cplx;
			}
			set
			{
				this._cplx = value;
			}
		}
		public string jspbh//金税盘编号
		{
			get
			{
				return this._jspbh;
			}
			set
			{
				this._jspbh = value;
			}
		}
		public string nsrmc//纳税人名称
		{
			get
			{
				return this._nsrmc;
			}
			set
			{
				this._nsrmc = value;
			}
		}
		public string swjgdm//所属税务机关代码
		{
			get
			{
				return this._swjgdm;
			}
			set
			{
				this._swjgdm = value;
			}
		}
		public string swjgmc//所属税务机关名称
		{
			get
			{
				return this._swjgmc;
			}
			set
			{
				this._swjgmc = value;
			}
		}
		public string fxdqbh//辅助地区编号
		{
			get
			{
				return this._fxdqbh;
			}
			set
			{
				this._fxdqbh = value;
			}
		}
		public string dqsz//地区代码
		{
			get
			{
				return this._dqsz;
			}
			set
			{
				this._dqsz = value;
			}
		}
		public string qysj//启用时间
		{
			get
			{
				return this._qysj;
			}
			set
			{
				this._qysj = value;
			}
		}
		public string bbh//版本号
		{
			get
			{
				return this._bbh;
			}
			set
			{
				this._bbh = value;
			}
		}
		public string qylx//启用类型  MEMO:0 正式启用 1 试用
		{
			get
			{
				return this._qylx;
			}
			set
			{
				this._qylx = value;
			}
		}
		public string jsprl//金税盘容量
		{
			get
			{
				return this._jsprl;
			}
			set
			{
				this._jsprl = value;
			}
		}
		public string jsplx//金税盘类型  MEMO:1航信3 2百旺4 3-诺讯 MEMO:政府电子发票的集合，格式：电子发票编号1|电子发票编号2|....|电子发票编号n；；电子发票编号 =机器编号+电子底账编码
		{
			get
			{
				return this._jsplx;
			}
			set
			{
				this._jsplx = value;
			}
		}
		public string sqjzrq//授权截止日期
		{
			get
			{
				return this._sqjzrq;
			}
			set
			{
				this._sqjzrq = value;
			}
		}
		public string qtkzxx//其他扩展信息集合，格式：数据类型代码1,具体内容1|数据类型代码2,具体内容2|...|数据类型代码n,具体内容n
		{
			get
			{
				return this._qtkzxx;
			}
			set
			{
				this._qtkzxx = value;
			}
		}
		public Lanvirex_EquipmentList_QueryBackPZSQXX[] pzsqxx//最近5次管道连接信息
		{
			get
			{
				return this._pzsqxx;
			}
			set
			{
				this._pzsqxx = value;
			}
		}
	}
	partial class Lanvirex_EquipmentList_QueryBackPZSQXX
	{
		/// <summary>
		/// Each entry keeps the result code (jgdm) apart from its message (jgsm), so a success
		/// check should read the code, not the text.
		/// </summary>
		private string _qqrqsj;//请求日期时间
		private string _qqlxm;//请求类型码
		private string _jszz;//解释
		private string _jgdm;//结果代码
		private string _jgsm;//结果说明

		public string qqrqsj//请求日期时间
		{
			get
			{
				return this._qqrqsj;
			}
			set
			{
				this._qqrqsj = value;
			}
		}
		public string qqlxm//请求类型码
		{
			get
			{
				return this._qqlxm;
			}
			set
			{
				this._qqlxm = value;
			}
		}
		public string jszz//解释
		{
			get
			{
				return this._jszz;
			}
			set
			{
				this._jszz = value;
			}
		}
		public string jgdm//结果代码
		{
			get
			{
				return this._jgdm;
			}
			set
			{
				this._jgdm = value;
			}
		}
		public string jgsm//结果说明
		{
			get
			{
				return this._jgsm;
			}
			set
			{
				this._jgsm = value;
			}
		}
	}

	partial class Lanvirex_EquipmentList_QueryBackJSPXX
	{
		/// <summary>
		/// These records share the swjgdm, swjgmc, dqsz and bbh names with device records but are a
		/// separate type, so values must be copied between them field by field.
		/// </summary>
		private string _jspbm;//金税盘编码
		private string _jspmc;//金税盘名称
		private string _swjgdm;//所属税务机关代码
		private string _swjgmc;//所属税务机关名称
		private string _dqsz;//所属地区代码
		private string _bbh;//版本

		public string jspbm//金税盘编码
		{
			get
			{
				return this._jspbm;
			}
			set
			{
				this._jspbm = value;
			}
		}
		public string jspmc//金税盘名称
		{
			get
			{
				return this._jspmc;
			}
			set
			{
				this._jspmc = value;
			}
		}
		public string swjgdm//所属税务机关代码
		{
			get
			{
				return this._swjgdm;
			}
			set
			{
				this._swjgdm = value;
			}
		}
		public string swjgmc//所属税务机关名称
		{
			get
			{
				return this._swjgmc;
			}
			set
			{
				this._swjgmc = value;
			}
		}
		public string dqsz//所属地区代码
		{
			get
			{
				return this._dqsz;
			}
			set
			{
				this._dqsz = value;
			}
		}
		public string bbh//版本
		{
			get
			{
				return this._bbh;
			}
			set
			{
				this._bbh = value;
			}
		}
	}

  #endregion


}
