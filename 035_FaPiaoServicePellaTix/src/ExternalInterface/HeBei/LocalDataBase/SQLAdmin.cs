/*
 * Gives each taxpayer identifier (qysh, uppercased) its own SQLite database file under LocalData.
 * The file is copied from a template beside the executable, opened with a password derived from
 * the identifier, and its helper is cached in a static dictionary so later instances reuse it. The
 * first time an identifier is opened in the process, the constructor creates missing tables, adds
 * columns absent from older files, and deletes rows carrying certain fpdm values. All of this runs
 * under one static lock. The static Invoke entry runs a SQL string from a JSON request against
 * that database and returns the result as a string; insert writes DataTables through batched
 * statements.
 */
using FaPiaoService.PellaTix.CommonBase;
using FaPiaoService.PellaTix.CommonBase.Crypto;
using FaPiaoService.PellaTix.CommonBase.DataBase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace FaPiaoService.PellaTix.ExternalInterface.HeBei.LocalDataBase
{
    /// <summary>
    /// Instances are cheap after the first one per qysh: every instance for the same uppercased
    /// identifier shares one SQLiteHelper from SQLlist, and only the first pays for copying,
    /// rekeying and schema setup.
    /// </summary>
    internal class SQLAdmin
    {
        /// <summary>
        /// Log name handed to LogHelper.Log when Invoke catches an exception.
        /// </summary>
        static string LogFileName = "SQLAdmin";
        /// <summary>
        /// 由门户系统管理
        /// </summary>
        public static string Invoke(string reqStr, out string respStr, out string errMsg)
        {
            // Every failure lands in the catch: malformed JSON, a missing "qysh" or "sql" key, a
            // rejected identifier in the constructor, a file or password error, or a failing SQL
            // statement.
            try
            {
                // The request is expected to be a JSON object with string-convertible "qysh" and
                // "sql" members.
                var reqJObj = JObject.Parse(reqStr);
                // Constructing the instance opens or creates the taxpayer's database, so the first
                // request for a qysh in the process also runs table_init and check before the
                // query.
                SQLAdmin sqLAdmin = new SQLAdmin(reqJObj["qysh"].ToString());
                // The SQL text is run with no bound arguments, and the resulting DataTable is
                // serialized by DataTable_JSON.DTToString into respStr.
                respStr = DataTable_JSON.DTToString(sqLAdmin.query(reqJObj["sql"].ToString()));
                errMsg = "";
                // "10000" is the success code returned alongside an empty errMsg.
                return "10000";
            }
            catch (Exception e)
            {
                // The full exception text, stack trace included, goes to the log under
                // LogFileName.
                LogHelper.Log<Service>(LogFileName, e.ToString());
                // The caller gets a fixed message in errMsg, while respStr carries the full
                // exception text and the return code is "49000".
                errMsg = "发生异常，请联系管理员";
                respStr = e.ToString();
                return "49000";
            }
        }
        /// <summary>
        /// Per-instance handle that every instance method uses; the constructor sets it to either
        /// the cached helper or a newly opened one.
        /// </summary>
        SQLiteHelper SQLite;
        /// <summary>
        /// Process-wide cache from uppercased qysh to its open helper. Entries are only added,
        /// inside the constructor's lock, and nothing shown removes them.
        /// </summary>
        static Dictionary<string, SQLiteHelper> SQLlist = new Dictionary<string, SQLiteHelper>();
        /// <summary>
        /// Both the template and each taxpayer's copy use this file name, and both are opened
        /// through SQLiteHelper.
        /// </summary>
        static string DBFilename = "Local.dll";
        /// <summary>
        /// Template database in the application base directory, copied once per new taxpayer.
        /// </summary>
        static string DatabaseSrcPath = AppDomain.CurrentDomain.BaseDirectory + "\\" + DBFilename;
        /// <summary>
        /// Serializes construction, so two threads cannot both miss the cache and create or rekey
        /// the same file. The query and insert calls made afterwards are not under this lock.
        /// </summary>
        static readonly object lock_SQLAdmin = new object();

        /// <summary>
        /// The cache lookup, file setup, schema work and cache insert all happen inside one lock,
        /// so they act as a single step per qysh.
        /// </summary>
        internal SQLAdmin(String qysh)
        {
            lock (lock_SQLAdmin)
            {
                // Uppercasing makes "abc" and "ABC" share one directory, one password and one
                // cache entry.
                qysh=qysh.ToUpper();
                // A linear scan of the dictionary; a non-empty result means this qysh was already
                // opened in this process.
                var ls=SQLlist.Where(t=>t.Key==qysh).ToList();
                if (ls.Count>0)
                {
                    SQLite= ls[0].Value;
                }
                else
                {
                    // The password is the MD5 hex digest of a fixed prefix plus the uppercased
                    // qysh, cut to the 16 characters starting at index 4 (indices 4 to 19). It is
                    // the same on every run for the same qysh, which is what lets an existing file
                    // be reopened.
                    string db_pw = MD5Helper.ComputeUTF8HashHex("盐" + qysh).Substring(4, 16);

                    // Each taxpayer gets the directory LocalData\<qysh> under the application base
                    // directory.
                    string DBroot = AppDomain.CurrentDomain.BaseDirectory + "LocalData\\";
                    string DBdir = DBroot + qysh;
                    // Both paths are resolved before comparing, so a qysh such as "..\X" resolves
                    // to the base directory's X folder. That path does not start with LocalData\,
                    // so an ArgumentException is thrown before any directory or file is created.
                    // DBroot ends with a separator, so a sibling such as LocalDataX also fails the
                    // check.
                    if (!System.IO.Path.GetFullPath(DBdir).StartsWith(System.IO.Path.GetFullPath(DBroot), StringComparison.OrdinalIgnoreCase))
                        throw new ArgumentException("qysh");
                    string DBPath = DBdir + "\\" + DBFilename;
                    // The directory must exist before File.Copy can place the template in it.
                    if (!System.IO.Directory.Exists(DBdir)) System.IO.Directory.CreateDirectory(DBdir);
                    // Only a brand-new file goes through copying and rekeying; an existing file
                    // skips straight to opening with the derived password.
                    if (!System.IO.File.Exists(DBPath))
                    {
                        // The copy starts with the template's own password, so it has to be opened
                        // with that password before it can be rekeyed.
                        System.IO.File.Copy(DatabaseSrcPath, DBPath, true);
                        // This helper exists only to change the password; it is replaced by the
                        // reopen below.
                        SQLite = new SQLiteHelper(DBPath, "<template-db-password>");
                        // After this call the file opens only with db_pw, so the template password
                        // no longer works on the copy.
                        SQLite.ChangePassword(db_pw);
                    }
                    // New and existing files are both opened here with the derived password.
                    SQLite = new SQLiteHelper(DBPath, db_pw);
                    // The helper is cached before table_init and check run. An exception from
                    // either therefore propagates out of the constructor, but later constructions
                    // for the same qysh take the cached branch and skip both.
                    SQLlist.Add(qysh, SQLite);
                    // table_init must come first, because check selects from swszzh_cx,
                    // swszzh_cx_ls, fpxz_fpcx and fpxz_fpcx_hwxxs, which it creates when the
                    // template lacks them.
                    table_init();
                    check();
                }
            }
        }

        /// <summary>
        /// Runs sql_creat only when sqlite_master lists no table with that name, so the create
        /// statement is idempotent. An existing table is never changed here, which is why
        /// table_init follows it with separate column checks. table_name is concatenated into the
        /// query; every caller in this class passes a constant.
        /// </summary>
        private void table_excis(string sql_creat, string table_name)
        {
            var dt = SQLite.ExecuteDataSet("select count(*) from sqlite_master where type='table' and name='" + table_name + "'");
            // A count query always returns exactly one row, so Rows[0][0] is the count itself, and
            // "0" means the table is absent.
            if (dt.Rows[0][0].ToString() == "0")
            {
                SQLite.ExecuteNonQuery(sql_creat);
            }
        }

        /// <summary>
        /// Runs once per qysh per process, from the constructor. For each table it queries for rows
        /// whose fpdm holds one of two fixed values and deletes them only when such rows exist.
        /// </summary>
        private void check()
        {
            string sql = "SELECT * FROM swszzh_cx where fpdm='正常'";
            var ls = query(sql);
            if (ls.Rows.Count > 0)
            {
                // Clearing these swszzh_cx rows also empties swszzh_cx_ls completely, not just
                // matching rows. That table's key is the five query parameters rq_q, fplx, fpzt,
                // fply and jxxbs.
                sql = "delete from swszzh_cx where fpdm='正常';delete from swszzh_cx_ls";
                SQLite.ExecuteNonQuery(sql);
            }
            sql = "SELECT * FROM swszzh_cx where fpdm='全电发票'";
            ls = query(sql);
            if (ls.Rows.Count > 0)
            {
                // The second fpdm value gets the same treatment, so swszzh_cx_ls can be emptied
                // twice in one call.
                sql = "delete from swszzh_cx where fpdm='全电发票';delete from swszzh_cx_ls";
                SQLite.ExecuteNonQuery(sql);
            }
            sql = "SELECT * FROM fpxz_fpcx where fpdm='全电发票'";
            ls = query(sql);
            if (ls.Rows.Count > 0)
            {
                // fpxz_fpcx and its item table below are cleaned on their own, without touching
                // any _ls table.
                sql = "delete from fpxz_fpcx where fpdm='全电发票';";
                SQLite.ExecuteNonQuery(sql);
            }
            sql = "SELECT * FROM fpxz_fpcx_hwxxs where fpdm='全电发票'";
            ls = query(sql);
            if (ls.Rows.Count > 0)
            {
                sql = "delete from fpxz_fpcx_hwxxs where fpdm='全电发票';";
                SQLite.ExecuteNonQuery(sql);
            }
        }

        /// <summary>
        /// For each table the pattern is the same: build a CREATE statement, pass it to
        /// table_excis, then read the column set and add any missing columns. Together these bring
        /// both fresh template copies and older files to the same shape. The SQL "--" comments
        /// inside the statements are stored by SQLite as part of the schema text.
        /// </summary>
        private void table_init()
        {
            String sql = "";
            DataTable dt = new DataTable();
            String table_name;


            // Like most invoice tables here, the composite key (fpdm, fphm) allows at most one row
            // per invoice code and number.
            table_name="fpdkgxcx";
            sql = "create table "+table_name+@"
(
fpdm varchar(20),--发票代码,
fphm varchar(20),--发票号码,
se_yxdk varchar(20),--有效抵扣税额
gxzt_dm varchar(20),--勾选状态代码 
kgxBz varchar(20),--可勾选标志代码
bdkyy_dm varchar(20),--不抵扣原因代码 
xxly_dm varchar(20),--信息来源代码
gxsj varchar(20),--勾选时间 yyyy-MM-dd HH:mm:ss未勾选的票没时间,
hxyt_dm varchar(20),--勾选用途代码 
color varchar(20),--颜色,
glzt_dm varchar(20),--管理状态代码 
xfsbh varchar(20),--销方识别号,
kprq varchar(20),--开票日期 yyyy-MM-dd,
xfmc varchar(50),--销方名称,
je varchar(20),--不含税金额,
se varchar(20),--税额,
fpzt_dm varchar(20),--发票状态代码,
fplx_dm varchar(20),--发票类型代码,
fpbb_dm varchar(20),--发票版本
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);
            // A SELECT with LIMIT 0 returns no rows but still carries every column, which makes it
            // a cheap schema probe. ycfpbs is not in the CREATE statement, so both new and older
            // files get it through this ALTER.
            if (!SQLite.ExecuteDataSet("SELECT * FROM " + table_name + " LIMIT 0").Columns.Contains("ycfpbs"))
            {
                SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add  ycfpbs varchar(20)");
            }

            table_name = "fpbdkgxcx";
            sql = "create table " + table_name + @"
(
fpdm varchar(20),--发票代码
fphm varchar(20),--发票号码
se_yxdk varchar(20),--有效税额
gxzt_dm varchar(20),--勾选状态代码
kgxBz varchar(20),--可勾选标志
bdkyy_dm varchar(20),--不抵扣原因代码
xxly_dm varchar(20),--信息来源代码
gxsj varchar(20),--勾选时间 yyyy-MM-dd HH:mm:ss  或 -
hxyt_dm varchar(20),--勾选用途代码
color varchar(20),--颜色
glzt_dm varchar(20),--管理状态代码
xfsbh varchar(20),--销方税号
kprq varchar(20),--开票日期yyyy-MM-dd
xfmc varchar(50),--销方名称
je varchar(20),--不含税金额
se varchar(20),--税额
fpzt_dm varchar(20),--发票状态代码
fplx_dm varchar(20),--发票类型代码
fpbb_dm varchar(20),--发票版本
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);
            if (!SQLite.ExecuteDataSet("SELECT * FROM " + table_name + " LIMIT 0").Columns.Contains("ycfpbs"))
            {
                SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add  ycfpbs varchar(20)");
            }


            // Same shape as the two tables above, plus the earlier check state (ygxzt_dm, ygxsj).
            table_name = "fptsgxcx";
            sql = "create table " + table_name + @"
(
fpdm varchar(20),--发票代码
fphm varchar(20),--发票号码
ygxzt_dm varchar(20),--原勾选状态代码
ygxsj varchar(20),--原勾选时间yyyy-MM-dd HH:mm:ss
se_yxdk varchar(20),--有效抵扣税额
gxzt_dm varchar(20),--勾选状态代码
kgxBz varchar(20),--可勾选标志
bdkyy_dm varchar(20),--不抵扣原因代码
xxly_dm varchar(20),--信息来源代码
gxsj varchar(20),--勾选时间yyyy-MM-dd HH:mm:ss
hxyt_dm varchar(20),--勾选用途代码
color varchar(20),--颜色
glzt_dm varchar(20),--管理状态代码
xfsbh varchar(20),--销方识别号
kprq varchar(20),--开票日期yyyy-MM-dd
xfmc varchar(50),--销方名称
je varchar(20),--不含税金额
se varchar(20),--税额
fpzt_dm varchar(20),--发票状态代码
fplx_dm varchar(20),--发票类型代码
fpbb_dm varchar(20),--发票版本代码
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);
            if (!SQLite.ExecuteDataSet("SELECT * FROM " + table_name + " LIMIT 0").Columns.Contains("ycfpbs"))
            {
                SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add  ycfpbs varchar(20)");
            }



            // Same columns as fpbdkgxcx, with hxyt_dm wider and a tjyf column added.
            table_name = "dkgxtj_lssq_fpqd_cx";
            sql = "create table " + table_name + @"
(
fpdm  varchar(20),--发票代码
fphm  varchar(20),--发票号码
se_yxdk  varchar(20),--有效税额
gxzt_dm  varchar(20),--勾选状态代码
kgxBz  varchar(20),--可勾选标志
bdkyy_dm  varchar(20),--不抵扣原因代码
xxly_dm  varchar(20),--信息来源代码
gxsj  varchar(20),--勾选时间 yyyy-MM-dd HH:mm:ss  或 - 未勾选的票没时间
hxyt_dm  varchar(50),--勾选用途代码
color  varchar(20),--颜色
glzt_dm  varchar(20),--管理状态代码
xfsbh  varchar(20),--销方税号
kprq  varchar(20),--开票日期yyyy-MM-dd
xfmc  varchar(50),--销方名称
je  varchar(20),--不含税金额
se  varchar(20),--税额
fpzt_dm  varchar(20),--发票状态代码
fplx_dm  varchar(20),--发票类型代码
fpbb_dm  varchar(20),--发票版本
tjyf  varchar(20),--统计月份
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);
            // The schema is read once and reused for both checks below. Each ALTER adds a
            // different column, so the snapshot taken before them still answers both checks
            // correctly.
            dt = SQLite.ExecuteDataSet("SELECT * FROM " + table_name + " LIMIT 0");
            // tjyf is already in the CREATE statement, so this ALTER only fires for files whose
            // table predates that column.
            if (!dt.Columns.Contains("tjyf")) SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add  tjyf varchar(20)");
            if (!dt.Columns.Contains("ycfpbs"))
            {
                SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add  ycfpbs varchar(20)");
            }


            // Keyed only by (tjyf, fply); one row per month and source pair.
            table_name = "dkgxtj_lssq_fpqd_cx_ls";
            sql = "create table " + table_name + @"
(
tjyf varchar(20),
fply varchar(20),
PRIMARY KEY ('tjyf' ASC, 'fply' ASC)
)";
            table_excis(sql, table_name);


            table_name = "wdgxrq_fpcx";
            sql = "create table " + table_name + @"
(
fpdm varchar(20),--发票代码
fphm varchar(20),--发票号码
fpbb_dm varchar(20),--发票版本
kprq varchar(20),--开票日期yyyy-MM-dd
xfmc varchar(50),--销方名称
je varchar(20),--不含税金额
se varchar(20),--税额
fplx_dm varchar(20),--发票类型代码
fpzt_dm varchar(20),--发票状态代码
glzt_dm varchar(20),--管理状态代码
xfsbh varchar(20),--销方识别号
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);


            // Invoice header table keyed by (fpdm, fphm), with item lines in fpxz_fpcx_hwxxs and
            // vehicle variants in the _jdc and _esc tables.
            table_name = "fpxz_fpcx";
            sql = "create table " + table_name + @"
(
fpdm varchar(20),--发票代码
fphm varchar(20),--发票号码
fhr varchar(20),--开票人
bz varchar(200),--备注
mmq varchar(200),--密码区
skr varchar(20),--收款人
fpzt varchar(50),--发票状态（文字）
glzt varchar(50),--管理状态（文字）
gfsh varchar(50),--购方税号
gfdzdh varchar(200),--购方地址电话
xfyhzh varchar(200),--销方银行账户
jym varchar(200),--校验码
kpr varchar(20),--开票人
xfsh varchar(20),--销方税号
gfmc varchar(50),--购方名称
xfdzdh varchar(200),--销方地址电话
gfyhzh varchar(200),--购方银行账户
jshj varchar(20),--价税合计
xfmc varchar(50),--销方名称
se varchar(50),--税额
je varchar(50),--不含税金额
kprq varchar(50),--开票日期yyyy-MM-dd
fpzt_dm varchar(20),--发票状态代码
glzt_dm varchar(20),--管理状态代码
sbbh varchar(20),--机打号码（卷票有）
jqbh varchar(20),--机器编号（卷票有）
jxxbs varchar(20),--进销项标识
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);
            // sbbh, jqbh and jxxbs are all in the CREATE statement; these three ALTERs only apply
            // to files created before those columns existed.
            dt = SQLite.ExecuteDataSet("SELECT * FROM " + table_name + " LIMIT 0");
            if (!dt.Columns.Contains("sbbh")) SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add  sbbh varchar(20)");
            if (!dt.Columns.Contains("jqbh")) SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add  jqbh varchar(20)");
            if (!dt.Columns.Contains("jxxbs")) SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add  jxxbs varchar(20)");


            // Item lines add mxxh to the key, so one invoice can hold many lines, but each line
            // number only once.
            table_name = "fpxz_fpcx_hwxxs";
            sql = "create table " + table_name + @"
(
fpdm varchar(20),--发票代码
fphm varchar(20),--发票号码
mc varchar(200),--商品名称
ggxh varchar(50),--规格型号
jldw varchar(20),--单位
sl varchar(20),--数量
dj varchar(20),--不含税单价
je varchar(20),--不含税金额
slv varchar(20),--税率 例0.13
se varchar(20),--税额
mxxh varchar(20),--明细序号
spbm varchar(200),--商品编码
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC, 'mxxh' ASC)
)";
            table_excis(sql, table_name);


            table_name = "fpxz_fpcx_jdc";
            sql = "create table " + table_name + @"
(
fpdm varchar(20),--发票代码
fphm varchar(20),--发票号码
cd varchar(200),--产地
cjfy varchar(20),--不含税价
cjhm varchar(50),--车架号码
cllx varchar(50),--车辆类型
cpxh varchar(50),--厂牌型号
dh varchar(20),--电话
dz varchar(200),--地址
fdjhm varchar(50),--发动机号码
fpzt varchar(20),--发票状态
gfsbh varchar(50),--购方识别号
ghdw varchar(50),--购方名称
glzt varchar(50),--管理状态
hgzs varchar(50),--合格证号
jkzmsh varchar(50),--进口证明书号
khyhzh varchar(50),--开户银行账号
kprq varchar(50),--开票日期yyyy-MM-dd
nsrsbh varchar(50),--销货单位识别号
sjdh varchar(50),--商检单号
slv varchar(20),--税率
swjg_dm varchar(20),--税务机关代码
swjg_mc varchar(200),--税务机关名称
xcrs varchar(20),--限乘人数
xhdwmc varchar(50),--销货单位名称
zh varchar(50),--账号
zzjgdm varchar(50),--身份证号/组织机构代码
zzsse varchar(20),--增值税税额
fpzt_dm varchar(20),--发票状态代码
glzt_dm varchar(20),--管理状态代码
jxxbs varchar(20),--进销项标识
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);
            // Only jxxbs is checked for this table.
            dt = SQLite.ExecuteDataSet("SELECT * FROM " + table_name + " LIMIT 0");
            if (!dt.Columns.Contains("jxxbs")) SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add  jxxbs varchar(20)");


            table_name = "fpxz_fpcx_esc";
            sql = "create table " + table_name + @"
(
fpdm varchar(20),--发票代码
fphm varchar(20),--发票号码
cjhj varchar(20),--车架合计
cllx varchar(50),--车辆类型
clsbh varchar(50),--车架号/车辆识别代码
cpxh varchar(50),--厂牌型号
cpzh varchar(20),--车牌照号
djzh varchar(50),--登记账号
escsc varchar(200),--二手车市场名称
escscdz varchar(200),--二手车市场地址
escscsh varchar(20),--二手车市场识别号
escscyhzh varchar(50),--二手车市场开户行/账号
escsdh varchar(50),--二手车市场电话
fpzt varchar(20),--发票状态
gfdh varchar(20),--购方电话
gfdz varchar(200),--购方单位
gfmc varchar(50),--购方名称
gfsh varchar(20),--购方税号
glzt varchar(20),--管理状态
kpr varchar(20),--开票人
kprq varchar(20),--开票日期yyyy-MM-dd
xfdh varchar(20),--销方电话/个人电话
xfdz varchar(200),--销方地址/个人地址
xfmc varchar(50),--销方名称/个人名称
xfsh varchar(20),--销方代码/身份证号码
zrdglsmc varchar(50),--转入地车辆管理所名称
fpzt_dm varchar(20),--发票状态代码
glzt_dm varchar(20),--管理状态代码
jxxbs varchar(20),--进销项标识
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);


            // This probe and ALTER belong to fpxz_fpcx_esc; table_name is reassigned to swszzh_cx
            // only after them.
            dt = SQLite.ExecuteDataSet("SELECT * FROM " + table_name + " LIMIT 0");
            if (!dt.Columns.Contains("jxxbs")) SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add  jxxbs varchar(20)");
            table_name = "swszzh_cx";
            sql = "create table " + table_name + @"
(
fpdm varchar(20),--发票代码
fphm varchar(20),--发票号码
kprq varchar(20),--开票日期yyyy-MM-dd
xfmc varchar(20),--销方名称
je varchar(20),--不含税金额
se varchar(20),--税额
fpzt varchar(20),--发票状态（文字）
fplx varchar(20),--发票类型（文字）
fpzt_dm varchar(20),--发票状态代码
fplx_dm varchar(20),--发票类型代码
fpbb_dm varchar(20),--发票版本
jxxbs varchar(20),--进销项标识
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);

            dt = SQLite.ExecuteDataSet("SELECT * FROM "+ table_name + " LIMIT 0");
            if (!dt.Columns.Contains("jxxbs")) SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add  jxxbs varchar(20)");

            
            // Every column of this table is part of its five-column key.
            table_name = "swszzh_cx_ls";
            sql = "create table " + table_name + @"
(
rq_q varchar(20),
fplx varchar(20),
fpzt varchar(20),
fply varchar(20),
jxxbs varchar(20),
PRIMARY KEY ('rq_q' ASC, 'fplx' ASC, 'fpzt' ASC, 'fply' ASC, 'jxxbs' ASC)
)";
            table_excis(sql, table_name);


            // The trailing comments show sample values; every column, amounts and dates included,
            // is stored as varchar.
            table_name = "dkxx_list";
            sql = "create table " + table_name + @"
(
fpdm varchar(20),--发票代码
fphm varchar(20),--发票号码
lqfs varchar(20),-- null,
sqzt varchar(20),-- 08,
blzt varchar(20),-- 21,
sqxh varchar(40),-- 89a244b9aa054db2987a74fba7ef4aee,
sqrq varchar(20),-- 2021-04-26,
kpje varchar(20),-- 392233.01,
jnfs varchar(20),-- null,
dkfplbdm varchar(20),-- 01,
dkfplbmc varchar(30),-- 代开增值税专用发票,
dzsphm varchar(30),-- 300000000000000001,
zsuuid varchar(20),-- null,
skssqq varchar(20),-- null,
skssqz varchar(20),-- null,
sjje varchar(20),-- null,
isSupportSfxy varchar(20),-- null,
sfxyh varchar(20),-- null,
isYjs varchar(20),-- null,
sfmxxxDtos varchar(20),-- null,
isExistInGt3 varchar(20),-- null,
ghfnsrsbh varchar(20),-- null,
ghfmc varchar(20),-- null,
kjbz varchar(20),-- Y,
zfbz varchar(20),-- N,
lrrdm varchar(20),-- 11300hbsw00,
hjje varchar(20),-- null,
se varchar(20),-- null,
yzpzxh varchar(20),-- null,
sjrq varchar(20),-- null,
zgswskfjdm varchar(20),-- null,
zgswskfjmc varchar(20),-- null,
fplx varchar(20),-- LP,
zjkKjbz varchar(20),-- null,
dksquuid varchar(40),-- 76B257EC6F36B13A9694BF5E3DBDB37C,
zt varchar(20),-- null,
swsxDm varchar(20),-- 200009,
sfxyxxDtos varchar(20),-- null,
djxh varchar(30),-- 10000000000000000001,
ybsfe varchar(20),-- 4190.53,
kjrq varchar(20),-- null,
sqrxm varchar(50),-- 示例销方企业,
jbrsfzjhm varchar(20),-- null,
ghfnsrmc varchar(50),-- 示例购方企业,
dkzs varchar(20),-- null,
wjkfs varchar(20),-- null,
dksqcgs varchar(20),-- null,
dksqsbs varchar(20),-- null,
xhfsfzjhm varchar(20),-- null,
xhfmc varchar(20),-- null,
sxshfsDm varchar(20),-- 01,
hlmxsl varchar(20),-- 1
xfsh varchar(20),--销方税号
tjlx varchar(20),-- null,
dkcs varchar(20),-- 0,
dkje varchar(20),-- null,
dkse varchar(20),-- null,
compareBhsJe varchar(20),-- null,
nsqxDm varchar(20),-- null,
zspmDm varchar(20),-- null,
zsl varchar(20),-- null,
dkxse varchar(20),-- null,
dayBjZzs varchar(20),-- null
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);


            // Keyed by lzfpdm and lzfphm rather than the fpdm and fphm names used by the other
            // tables.
            table_name = "dkxx_detail";
            sql = "create table " + table_name + @"
(
lzfpdm varchar(20),--发票代码
lzfphm varchar(20),--发票号码
dkfplbmc varchar(50),--自己加的，用于区分发票类别
dksquuid varchar(50),-- 76B257EC6F36B13A9694BF5E3DBDB37C,
kpje varchar(20),-- 392233.01,
sqrq varchar(20),-- 2021-04-26 00:00:00,
kjbz varchar(20),-- Y,
zfbz varchar(20),-- null,
sqzt varchar(20),-- null,
sqxh varchar(20),-- null,
xhfxxDto varchar(20),-- null,
kjrq varchar(20),-- 2021/04/26,
xhfnsrsbh varchar(20),-- 910000000000000001,
xhfnsrmc varchar(50),-- 示例销方企业,
qymc varchar(50),-- 石家庄市长安区税务局专普票代开051,
jehj varchar(20),-- 388349.51,
sehj varchar(20),-- 3883.5,
jshj varchar(20),-- 392233.01,
dklx varchar(20),-- 200009,
totalPage varchar(20),-- 1,
dkfplbdm varchar(20),-- null,
lrrDm varchar(20),-- null,
lrrMc varchar(20),-- null,
swsxDm varchar(20),-- null,
jmsbz varchar(20),-- null,
systemDate varchar(20),-- null,
pdfTemplatePath varchar(20),-- null,
bz varchar(100),-- 项目名称：示例项目    项目地址：示例地址,
sqdhm varchar(20),-- null,
swjgDm varchar(20),-- null,
swjgMc varchar(20),-- null
ghfdjxh varchar(20),-- null,
xhfdjxh varchar(20),-- null,
ghfnsrsbh varchar(20),-- 910000000000000002,
ghfnsrmc varchar(50),-- 示例购方企业,
ghfyhzh varchar(200),-- 000**************00(#)${mm(0000)},
ghfkhyhDm varchar(20),-- null,
ghfkhyhMc varchar(20),-- null,
ghfdz varchar(20),-- 示例地址,
ghfyhyywdmc varchar(20),-- 示例银行支行,
ghflxdh varchar(200),-- 150****0000(#)${mm(0000)},
ghflx varchar(20),-- null
ghfsfzjlxdm varchar(20),-- null
ghfZgswjDm varchar(20),-- null
PRIMARY KEY ('lzfpdm' ASC, 'lzfphm' ASC)
)";
            table_excis(sql, table_name);


            // Created without a primary key or an xh column. The block below adds xh and then
            // rebuilds the key.
            table_name = "dkxx_detail_mx";
            sql = "create table " + table_name + @"
(
fpdm varchar(20),--发票代码
fphm varchar(20),--发票号码
slv varchar(20),-- 0.01,
hwlwmc varchar(20),-- 代理费,
dwsldm varchar(20),-- null,
dwslmc varchar(20),-- null,
dwsldmText varchar(20),-- null,
hlsl varchar(20),-- null,
hldj varchar(20),-- null,
dj varchar(20),-- null,
je varchar(20),-- 388349.51,
xse varchar(20),-- 392233.01,
se varchar(20),-- 3883.5,
kce varchar(20),-- null,
ggxh varchar(20),-- null,
jldwmc varchar(20),-- null,
spbm varchar(20),-- null,
spmc varchar(20),-- null,
pzBz varchar(20)-- null
)";
            table_excis(sql, table_name);


            // When xh is missing, both dkxx_detail and dkxx_detail_mx are emptied before it is
            // added. No detail row is left with an empty xh, and no key conflict can arise when xh
            // later joins the primary key.
            dt = SQLite.ExecuteDataSet("SELECT * FROM dkxx_detail_mx LIMIT 0");
            if (!dt.Columns.Contains("xh"))
            {
                SQLite.ExecuteNonQuery("delete from dkxx_detail;delete from dkxx_detail_mx");
                SQLite.ExecuteNonQuery("alter table [dkxx_detail_mx]  add  xh varchar(20)");
            }
            dt = SQLite.ExecuteDataSet("PRAGMA table_info(" + table_name + ")");
            dt.PrimaryKey = new DataColumn[] { dt.Columns["name"] };
            // xh is guaranteed to exist at this point because of the ALTER above, so Find returns
            // a row. A pk value of "0" means xh is not part of the key yet.
            if (dt.Rows.Find("xh")["pk"].ToString() == "0")
            {
                // The desired key is (fpdm, fphm, xh); the list and the flag are handed to
                // SQLiteHelper.AlterTableColumnsAndPrimayKey to rebuild the table. Once xh reports
                // a non-zero pk, later runs skip this block.
                List<SQLiteHelper.Column> ls = new List<SQLiteHelper.Column>();
                ls.Add(new SQLiteHelper.Column { name = "fpdm", pk = true });
                ls.Add(new SQLiteHelper.Column { name = "fphm", pk = true });
                ls.Add(new SQLiteHelper.Column { name = "xh", pk = true });
                SQLite.AlterTableColumnsAndPrimayKey(table_name, ls,true);
            }


            table_name = "hzxx_fpxx";
            sql = "create table " + table_name + @"
(
cxtj_fplx varchar(20),--
cxtj_fplb varchar(20),--
cxtj_fply varchar(20),--
cxtj_dkbz varchar(20),--
cxtj_rzzt varchar(20),--
cxtj_fpzt varchar(20),--
bsfs varchar(20),--
bz varchar(20),--
cslxDm varchar(20),--
dkXsfmc varchar(20),-- 
dkXsfsbh varchar(20),--
dkbdbs varchar(20),-- 
fhr varchar(20),--
fpbbDm varchar(20),--
fpdm varchar(20),--
fphm varchar(20),--
fpzlmc varchar(20),-- 
fpztBz varchar(20),--
fpztDm varchar(20),--
fpztWhsj varchar(20),--
gfmc varchar(20),--
gfsbh varchar(20),--
glztDm varchar(20),--
gmfdzdh varchar(20),--
gmfyhzh varchar(20),--
gxsj varchar(20),--
hsslbz varchar(20),--
hxytDm varchar(20),--
je varchar(20),-- 
jshj varchar(20),--
jym varchar(20),-- 
kjlx varchar(20),--
kpjh varchar(20),--
kpr varchar(20),--
kprq varchar(20),--
kpyf varchar(20),-- 
mxts varchar(20),--
rksj varchar(20),--
sblxDm varchar(20),--
se varchar(20),--
sjjcsj varchar(20),--
skm varchar(20),--
skr varchar(20),--
slv varchar(20),--
syslbs varchar(20),--
tspzDm varchar(20),--
xfmc varchar(20),--
xfsbh varchar(20),--
xhqdBz varchar(20),-- 
xsfdzdh varchar(20),--
xsfyhzh varchar(20),--
yddk varchar(20),--
ydfpbz varchar(20),--
yfpdm varchar(20),--
yfphm varchar(20),--
yxdkSe varchar(20),--
zfrq varchar(20),--
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);
            dt = SQLite.ExecuteDataSet("SELECT * FROM " + table_name + " LIMIT 0");
            // fpztmc is not in this CREATE statement, so both new and older files get it through
            // the ALTER.
            if (!dt.Columns.Contains("fpztmc")) SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add fpztmc varchar(20)");


            // Line items for hzxx_fpxx, keyed by invoice plus mxxh.
            table_name = "hzxx_fpxx_mx";
            sql = "create table " + table_name + @"
(
dj varchar(20),--
fpdm varchar(20),--
fphm varchar(20),--
ggxh varchar(20),-- 
je varchar(20),--
jkshm varchar(20),-- 
jldw varchar(20),--
kprq varchar(20),--
kpyf varchar(20),--
lslbs varchar(20),--
mc varchar(20),-- 
mxxh varchar(20),--
qdbz varchar(20),--
se varchar(20),--
sjjcsj varchar(20),--
sl varchar(20),--
slv varchar(20),--
spbm varchar(20),--
wfqfbzXf varchar(20),--
ydfpbz varchar(20),--
yhzcbs varchar(20),--
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC, 'mxxh' ASC)
)";
            table_excis(sql, table_name);


            table_name = "hzxx_fpxxJdc";
            sql = "create table " + table_name + @"
(
cxtj_fplx varchar(20),--
cxtj_fplb varchar(20),--
cxtj_fply varchar(20),--
cxtj_dkbz varchar(20),--
cxtj_rzzt varchar(20),--
cxtj_fpzt varchar(20),--
bsNsrsbh varchar(20),--
bsfs varchar(20),--
bz varchar(20),--
cd varchar(20),-- 
cjfy varchar(20),--
cjhm varchar(20),-- 
cllx varchar(20),--
cpxh varchar(20),--
cslxDm varchar(20),--
dh varchar(20),--
dkXsfmc varchar(20),-- 
dkXsfsbh varchar(20),--
dkbz varchar(20),--
dkdwdm varchar(20),--
dkdwmc varchar(20),--
dw varchar(20),--
dz varchar(20),--
fdjhm varchar(20),--
fhr varchar(20),--
fpbbDm varchar(20),--
fpdm varchar(20),--
fphm varchar(20),--
fpzlmc varchar(20),-- 
fpztBz varchar(20),--
fpztDm varchar(20),-- 
fpztWhsj varchar(20),--
gfmc varchar(20),--
gfsbh varchar(20),--
ghdw varchar(20),--
glztDm varchar(20),-- 
gmfdzdh varchar(20),--
gmfyhzh varchar(20),--
gxsj varchar(20),--
hgzs varchar(20),--
hxytDm varchar(20),--
je varchar(20),--
jkzmsh varchar(20),--
jshj varchar(20),--
jym varchar(20),--
khyhzh varchar(20),--
kjlx varchar(20),--
kpjh varchar(20),--
kpr varchar(20),-- 
kprq varchar(20),--
kpyf varchar(20),--
nsrsbh varchar(20),--
sbbh varchar(20),--
sblxDm varchar(20),--
se varchar(20),--
sfzhm varchar(20),--
sjdh varchar(20),--
sjjcsj varchar(20),-- 
skm varchar(20),--
skr varchar(20),--
slv varchar(20),--
spbm varchar(20),--
tspzDm varchar(20),--
xcrs varchar(20),--
xfmc varchar(20),--
xfsbh varchar(20),--
xhdwmc varchar(20),--
xsfdzdh varchar(20),--
xsfyhzh varchar(20),--
ydfpbz varchar(20),--
yfpdm varchar(20),-- 
yfphm varchar(20),--
yhzcbs varchar(20),--
yxdkSe varchar(20),--
zfr varchar(20),--
zfrq varchar(20),--
zh varchar(20),--
zzsse varchar(20),--
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);
            dt = SQLite.ExecuteDataSet("SELECT * FROM " + table_name + " LIMIT 0");
            if (!dt.Columns.Contains("fpztmc")) SQLite.ExecuteNonQuery("alter table [" + table_name + "]  add fpztmc varchar(20)");


            // Every one of the seven query-parameter columns is part of the key.
            table_name = "hzxx_fpxx_ls";
            sql = "create table " + table_name + @"
(
rq varchar(20),
fplx varchar(20),
fplb varchar(20),
fply varchar(20),
fpzt varchar(20),
dkbz varchar(20),
rzzt varchar(20),
PRIMARY KEY ('rq' ASC, 'fplx' ASC, 'fplb' ASC, 'fply' ASC, 'fpzt' ASC, 'dkbz' ASC, 'rzzt' ASC)
)";
            table_excis(sql, table_name);


            // This table and the three that follow repeat the schemas of hzxx_fpxx, hzxx_fpxx_mx,
            // hzxx_fpxxJdc and hzxx_fpxx_ls. Where the original gets fpztmc by ALTER, the copy has
            // it in the CREATE statement, so no column checks follow.
            table_name = "hzxx_fpxx1";
            sql = "create table " + table_name + @"
(
cxtj_fplx varchar(20),--
cxtj_fplb varchar(20),--
cxtj_fply varchar(20),--
cxtj_dkbz varchar(20),--
cxtj_rzzt varchar(20),--
cxtj_fpzt varchar(20),--
bsfs varchar(20),--
bz varchar(20),--
cslxDm varchar(20),--
dkXsfmc varchar(20),-- 
dkXsfsbh varchar(20),--
dkbdbs varchar(20),-- 
fhr varchar(20),--
fpbbDm varchar(20),--
fpdm varchar(20),--
fphm varchar(20),--
fpzlmc varchar(20),-- 
fpztBz varchar(20),--
fpztDm varchar(20),--
fpztWhsj varchar(20),--
gfmc varchar(20),--
gfsbh varchar(20),--
glztDm varchar(20),--
gmfdzdh varchar(20),--
gmfyhzh varchar(20),--
gxsj varchar(20),--
hsslbz varchar(20),--
hxytDm varchar(20),--
je varchar(20),-- 
jshj varchar(20),--
jym varchar(20),-- 
kjlx varchar(20),--
kpjh varchar(20),--
kpr varchar(20),--
kprq varchar(20),--
kpyf varchar(20),-- 
mxts varchar(20),--
rksj varchar(20),--
sblxDm varchar(20),--
se varchar(20),--
sjjcsj varchar(20),--
skm varchar(20),--
skr varchar(20),--
slv varchar(20),--
syslbs varchar(20),--
tspzDm varchar(20),--
xfmc varchar(20),--
xfsbh varchar(20),--
xhqdBz varchar(20),-- 
xsfdzdh varchar(20),--
xsfyhzh varchar(20),--
yddk varchar(20),--
ydfpbz varchar(20),--
yfpdm varchar(20),--
yfphm varchar(20),--
yxdkSe varchar(20),--
zfrq varchar(20),--
fpztmc varchar(20),--
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);


            table_name = "hzxx_fpxx_mx1";
            sql = "create table " + table_name + @"
(
dj varchar(20),--
fpdm varchar(20),--
fphm varchar(20),--
ggxh varchar(20),-- 
je varchar(20),--
jkshm varchar(20),-- 
jldw varchar(20),--
kprq varchar(20),--
kpyf varchar(20),--
lslbs varchar(20),--
mc varchar(20),-- 
mxxh varchar(20),--
qdbz varchar(20),--
se varchar(20),--
sjjcsj varchar(20),--
sl varchar(20),--
slv varchar(20),--
spbm varchar(20),--
wfqfbzXf varchar(20),--
ydfpbz varchar(20),--
yhzcbs varchar(20),--
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC, 'mxxh' ASC)
)";
            table_excis(sql, table_name);


            table_name = "hzxx_fpxxJdc1";
            sql = "create table " + table_name + @"
(
cxtj_fplx varchar(20),--
cxtj_fplb varchar(20),--
cxtj_fply varchar(20),--
cxtj_dkbz varchar(20),--
cxtj_rzzt varchar(20),--
cxtj_fpzt varchar(20),--
bsNsrsbh varchar(20),--
bsfs varchar(20),--
bz varchar(20),--
cd varchar(20),-- 
cjfy varchar(20),--
cjhm varchar(20),-- 
cllx varchar(20),--
cpxh varchar(20),--
cslxDm varchar(20),--
dh varchar(20),--
dkXsfmc varchar(20),-- 
dkXsfsbh varchar(20),--
dkbz varchar(20),--
dkdwdm varchar(20),--
dkdwmc varchar(20),--
dw varchar(20),--
dz varchar(20),--
fdjhm varchar(20),--
fhr varchar(20),--
fpbbDm varchar(20),--
fpdm varchar(20),--
fphm varchar(20),--
fpzlmc varchar(20),-- 
fpztBz varchar(20),--
fpztDm varchar(20),-- 
fpztWhsj varchar(20),--
gfmc varchar(20),--
gfsbh varchar(20),--
ghdw varchar(20),--
glztDm varchar(20),-- 
gmfdzdh varchar(20),--
gmfyhzh varchar(20),--
gxsj varchar(20),--
hgzs varchar(20),--
hxytDm varchar(20),--
je varchar(20),--
jkzmsh varchar(20),--
jshj varchar(20),--
jym varchar(20),--
khyhzh varchar(20),--
kjlx varchar(20),--
kpjh varchar(20),--
kpr varchar(20),-- 
kprq varchar(20),--
kpyf varchar(20),--
nsrsbh varchar(20),--
sbbh varchar(20),--
sblxDm varchar(20),--
se varchar(20),--
sfzhm varchar(20),--
sjdh varchar(20),--
sjjcsj varchar(20),-- 
skm varchar(20),--
skr varchar(20),--
slv varchar(20),--
spbm varchar(20),--
tspzDm varchar(20),--
xcrs varchar(20),--
xfmc varchar(20),--
xfsbh varchar(20),--
xhdwmc varchar(20),--
xsfdzdh varchar(20),--
xsfyhzh varchar(20),--
ydfpbz varchar(20),--
yfpdm varchar(20),-- 
yfphm varchar(20),--
yhzcbs varchar(20),--
yxdkSe varchar(20),--
zfr varchar(20),--
zfrq varchar(20),--
zh varchar(20),--
zzsse varchar(20),--
fpztmc varchar(20),--
PRIMARY KEY ('fpdm' ASC, 'fphm' ASC)
)";
            table_excis(sql, table_name);


            table_name = "hzxx_fpxx_ls1";
            sql = "create table " + table_name + @"
(
rq varchar(20),
fplx varchar(20),
fplb varchar(20),
fply varchar(20),
fpzt varchar(20),
dkbz varchar(20),
rzzt varchar(20),
PRIMARY KEY ('rq' ASC, 'fplx' ASC, 'fplb' ASC, 'fply' ASC, 'fpzt' ASC, 'dkbz' ASC, 'rzzt' ASC)
)";
            table_excis(sql, table_name);

        }

        /// <summary>
        /// A null or empty table returns true with nothing written. An unnamed table returns false,
        /// because the generated statements need a target name. Otherwise onceRow (default 500) and
        /// the table go to SQLHelper.GetReplaceSQL, and each returned statement is executed in
        /// order.
        /// </summary>
        internal bool insert(DataTable tb,int onceRow = 500)
        {
            if (tb == null || tb.Rows.Count == 0)
                return true;
            if (String.IsNullOrEmpty(tb.TableName))
                return false;


            bool ok = true;
            var sqls = SQLHelper.GetReplaceSQL(tb, onceRow);
            foreach (string sql in sqls)
            {
                // A statement that reports zero affected rows marks the result false, but the loop
                // keeps running the rest. Statements already executed are not undone here, and an
                // exception from ExecuteNonQuery propagates out and stops the loop.
                if (!(SQLite.ExecuteNonQuery(sql) > 0))
                    ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Passes the SQL and any arguments straight to ExecuteDataSet. Invoke and check call it
        /// without arguments.
        /// </summary>
        internal DataTable query(string sql, params object[] args)
        {
            return SQLite.ExecuteDataSet(sql, args);
        }
    }
}
