/*
 * Represents one node in a tree of progress steps: proId picks a display name, proSum and proNow
 * hold the total and current count, pros holds child nodes, and the error members hold failure
 * state. Changing proNow or adding a child looks up the root registered under this node's Sendid
 * in progressAdmin and pushes that whole tree as JSON through putout. Every update therefore
 * reports the full tree, not just the node that changed. Nodes are expected to carry an id that
 * progressAdmin.new_progress registered, and children can share that id with their root.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System;

namespace FaPiaoService.PellaTix.InternalInterface.ProgressAdmin
{
    public class progress
    {

        #region 字段
        //进度条你的id
        string Sendid = "";

        //该进度的父id
        string proid = "";
        /// <summary>
        /// Set as a side effect of proId; it keeps its last value when a proId has no mapping.
        /// </summary>
        public string proName = "";
        //主进度数量
        int pronow = 0;

        /// <summary>
        /// 获取发送的进度条的id值
        /// </summary>
        /// <returns></returns>
        public string getSendid()
        {
            return Sendid;
        }

        /// <summary>
        /// 单个进程的总数
        /// </summary>
        public int proSum = 0;


        //子进度条
        public List<progress> pros = new List<progress>();
        /// <summary>
        /// Free-form JSON captured for this step, sent along with the tree on every push.
        /// </summary>
        public JToken data;//抓取到的信息
        /// <summary>
        /// Set once at construction and never changed, so usingtime counts seconds from creation,
        /// not from the previous update.
        /// </summary>
        DateTime changeTime = DateTime.Now;
        #endregion

        /// <summary>
        /// Holds only this node's own flag; the error property also checks the children.
        /// </summary>
        bool Error = false;

        #region 构造函数
        /// <summary>
        /// Only stores the id; it does not register the node or push anything.
        /// </summary>
        public progress(string id)
        {
            Sendid = id;
        }
        #endregion

        #region 进度条id
        /// <summary>
        /// The id is a dotted step path: top-level steps such as "5", their list and detail stages
        /// "5.1" and "5.2", and under those the fetch and store parts "5.1.1" and "5.1.2".
        /// </summary>
        public string proId
        {
            get { return proid; }
            set
            {
                proid = value;
                // Setting proId pushes no update; the new name reaches the listener only with the
                // next proNow change or Add.
                switch (proid)
                {
                    case "1":
                        proName = "主进程";
                        break;
                    case "2":
                        proName = "申报登录";
                        break;
                    case "3":
                        proName = "登录进项";
                        break;
                    case "4.1":
                        proName = "获取代开发票列表";
                        break;
                    case "4.1.1":
                        proName = "接口获取代开发票列表";
                        break;
                    case "4.1.2":
                        proName = "存储代开发票列表";
                        break;
                    case "4.2":
                        proName = "获取代开发票明细";
                        break;
                    case "4.2.1":
                        proName = "接口获取代开发票明细";
                        break;
                    case "4.2.2":
                        proName = "存储代开发票明细";
                        break;
                    case "5":
                        proName = "获取进项发票";
                        break;
                    case "5.1":
                        proName = "获取进项发票列表";
                        break;
                    case "5.1.1":
                        proName = "接口获取进项发票列表";
                        break;
                    case "5.1.2":
                        proName = "存储进项发票列表";
                        break;
                    case "5.2":
                        proName = "获取进项发票明细";
                        break;
                    case "5.2.1":
                        proName = "接口获取进项发票明细";
                        break;
                    case "5.2.2":
                        proName = "存储进项发票明细";
                        break;
                    case "6":
                        proName = "获取销项发票";
                        break;
                    case "6.1":
                        proName = "获取销项发票列表";
                        break;
                    case "6.1.1":
                        proName = "接口获取销项发票列表";
                        break;
                    case "6.1.2":
                        proName = "存储销项发票列表";
                        break;
                    case "6.2":
                        proName = "获取销项发票明细";
                        break;
                    case "6.2.1":
                        proName = "接口获取销项发票明细";
                        break;
                    case "6.2.2":
                        proName = "存储销项发票明细";
                        break;
                    case "7":
                        proName = "发票抵扣勾选查询-未勾选";
                        break;
                    case "7.1":
                        proName = "获取抵扣勾选查询-未勾选-列表";
                        break;
                    case "7.1.1":
                        proName = "接口获取抵扣勾选查询-未勾选-列表";
                        break;
                    case "7.1.2":
                        proName = "存储获取抵扣勾选查询-未勾选-列表";
                        break;
                    case "7.2":
                        proName = "获取抵扣勾选查询-未勾选-明细";
                        break;
                    case "7.2.1":
                        proName = "接口获取抵扣勾选查询-未勾选-明细";
                        break;
                    case "7.2.2":
                        proName = "存储获取抵扣勾选查询-未勾选-明细";
                        break;
                    case "8":
                        proName = "发票抵扣勾选查询-已勾选";
                        break;
                    case "8.1":
                        proName = "获取抵扣勾选查询-已勾选-列表";
                        break;
                    case "8.1.1":
                        proName = "接口获取抵扣勾选查询-已勾选-列表";
                        break;
                    case "8.1.2":
                        proName = "存储获取抵扣勾选查询-已勾选-列表";
                        break;
                    case "8.2":
                        proName = "发票抵扣勾选查询-已勾选-明细";
                        break;
                    case "8.2.1":
                        proName = "接口获取发票抵扣勾选查询-已勾选-明细";
                        break;
                    case "8.2.2":
                        proName = "存储发票抵扣勾选查询-已勾选-明细";
                        break;
                    case "9":
                        proName = "发票不抵扣勾选查询-已勾选";
                        break;
                    case "9.1":
                        proName = "获取不抵扣勾选查询-已勾选-列表";
                        break;
                    case "9.1.1":
                        proName = "接口获取不抵扣勾选查询-已勾选-列表";
                        break;
                    case "9.1.2":
                        proName = "存储不抵扣勾选查询-已勾选-列表";
                        break;
                    case "9.2":
                        proName = "发票不抵扣勾选查询-已勾选-明细";
                        break;
                    case "9.2.1":
                        proName = "接口获取发票不抵扣勾选查询-已勾选-明细";
                        break;
                    case "9.2.2":
                        proName = "存储发票不抵扣勾选查询-已勾选-明细";
                        break;
                    case "10":
                        proName = "发票退税抵扣勾选查询-已勾选";
                        break;
                    case "10.1":
                        proName = "获取退税抵扣勾选查询-已勾选-列表";
                        break;
                    case "10.1.1":
                        proName = "接口获取退税抵扣勾选查询-已勾选-列表";
                        break;
                    case "10.1.2":
                        proName = "存储退税抵扣勾选查询-已勾选-列表";
                        break;
                    case "10.2":
                        proName = "发票退税抵扣勾选查询-已勾选-明细";
                        break;
                    case "10.2.1":
                        proName = "接口获取发票退税抵扣勾选查询-已勾选-明细";
                        break;
                    case "10.2.2":
                        proName = "存储发票退税抵扣勾选查询-已勾选-明细";
                        break;
                    case "11":
                        proName = "发票抵扣勾选查询-往期";
                        break;
                    case "11.1":
                        proName = "发票抵扣勾选查询-往期-列表";
                        break;
                    case "11.1.1":
                        proName = "接口获取发票抵扣勾选查询-往期-列表";
                        break;
                    case "11.1.2":
                        proName = "存储发票抵扣勾选查询-往期-列表";
                        break;
                    case "11.2":
                        proName = "发票抵扣勾选查询-往期-明细";
                        break;
                    case "11.2.1":
                        proName = "接口获取发票抵扣勾选查询-往期-明细";
                        break;
                    case "11.2.2":
                        proName = "存储发票抵扣勾选查询-往期-明细";
                        break;
                    case "12":
                        proName = "打开浏览器";
                        break;
                    case "12.1":
                        proName = "检测是否安装";
                        break;
                    case "12.1.1":
                        proName = "下载";
                        break;
                    case "12.1.2":
                        proName = "安装";
                        break;
                    case "12.2":
                        proName = "打开浏览器";
                        break;
                    case "12.2.1":
                        proName = "运行";
                        break;
                    case "12.2.2":
                        proName = "检测界面是否展示";
                        break;
                    default:
                        // A fourth level under the input ("5.1.1.") and output ("6.1.1.") invoice
                        // list fetch steps carries an invoice type code in its fourth segment.
                        if (proid.StartsWith("5.1.1.") || proid.StartsWith("6.1.1."))
                        {
                            string fp = proid.Split('.')[3];
                            // A code not listed here leaves proName unchanged.
                            switch (fp)
                            {
                                case "31":
                                    proName = "获取电子发票（增值税专用发票）";
                                    break;
                                case "32":
                                    proName = "获取电子发票（普通发票）";
                                    break;
                                case "01":
                                    proName = "获取增值税专用发票";
                                    break;
                                case "08":
                                    proName = "获取增值税专用发票（电子）";
                                    break;
                                case "03":
                                    proName = "获取机动车销售统一发票";
                                    break;
                                case "04":
                                    proName = "获取增值税普通发票";
                                    break;
                                case "10":
                                    proName = "获取增值税普通发票（电子）";
                                    break;
                                case "11":
                                    proName = "获取增值税普通发票（卷式）";
                                    break;
                                case "14":
                                    proName = "获取道路通行费电子普通发票";
                                    break;
                                case "15":
                                    proName = "获取二手车销售统一发票";
                                    break;
                            }
                        }
                        break;
                }
            }
        }
        #endregion

        #region 进度数据
        /// <summary>
        /// 进度条缓冲区
        /// </summary>
        public int proNow
        {
            get { return pronow; }
            set
            {
                // Every assignment, even of the same value, recomputes usingtime and pushes the
                // whole tree, so one message goes out per assignment. Example: for a node created
                // 12.7 s earlier, usingtime becomes 12 because the cast truncates.
                pronow = value;
                //计算使用时间
                usingtime = (int)DateTime.Now.Subtract(changeTime).TotalSeconds;
                //发送进度条数据
                progressAdmin.putout(progressAdmin.FindProgress(Sendid));
            }
        }

        /// <summary>
        /// 使用的时间
        /// </summary>
        public int usingtime = 0;

        /// <summary>
        /// 添加子项目
        /// </summary>
        /// <param name="pro"></param>
        public void Add(progress pro)
        {
            // Stores the child as given; the child's own later updates reach the listener only if
            // its Sendid is also registered, as when it shares the root's id.
            pros.Add(pro);
            //发送进度条数据
            progressAdmin.putout(progressAdmin.FindProgress(Sendid));
        }

        /// <summary>
        /// 本进度组中是否出现错误
        /// </summary>
        public bool error
        {
            get
            {
                // Recursive: a flag set on any descendant at any depth makes every ancestor report
                // true, even when their own Error is false. Example: in a chain root, "5", "5.1"
                // with only "5.1" flagged, all three return true.
                foreach (var item in pros)
                {
                    if (item.error)
                        return true;
                }
                return Error;
            }
            set
            {
                // Sets only this node's flag; clearing it leaves the children's flags as they are,
                // and it pushes no update.
                Error = value;
            }
        }

        /// <summary>
        /// 错误代码
        /// </summary>
        public string errorcode = "";

        /// <summary>
        /// 错误信息
        /// </summary>
        public string errormsg = "";

        public void over()
        {
            // Marks the step complete by copying the total into the current count; this goes
            // through the proNow setter, so it also times and pushes. If proSum was never set,
            // proNow becomes 0.
            proNow = proSum;
        }

        #endregion
    }
}
