using FaPiaoService.PellaTix.InternalInterface.ProgressAdmin;

namespace FaPiaoService.PellaTix.StrategyFunction.OldFunction.Common
{
    public class Progress_Old
    {

        #region 进度操作


        public static errorCode changeError(string error = "")
        {
            errorCode errorCode = new errorCode();
            return errorCode;
        }

        /// <summary>
        /// 改变错误信息
        /// </summary>
        /// <param name="error">输出的错误信息</param>
        /// <param name="ErrorCode">错误类型</param>
        public static errorcode changeErrorCode(ref string error, errorCode ErrorCode)
        {
            errorcode errorcode = new errorcode();
            return errorcode;
        }

        /// <summary>
        /// 添加进度
        /// </summary>
        /// <param name="filename">文件路径</param>
        /// <param name="qysh">企业税号</param>
        /// <param name="type">进度类型  1代表登录；2代表首次上传；3代表全量；4代表增量；5代表发票下载；6查询抵扣； 7统计报表生成；8跳转界面；</param>
        /// <param name="step">步骤</param>
        /// <param name="remark">备注</param>
        /// <param name="sum">总数</param>
        /// <param name="error">错误备注</param>
        public static bool addProgress(string filename, string qysh, int type, int step, string remark,int sum=0,string error = "")
        {
            progress progress = progressAdmin.get(filename);
            float fstep = progress.proNow + step;
            float fsum = progress.proSum + sum;
            return progressAdmin.set(progress, "" , "", "", error);
        }

        /// <summary>
        /// 跟新进度
        /// </summary>
        /// <param name="filename">文件路径</param>
        /// <param name="qysh">企业税号</param>
        /// <param name="type">进度类型  1代表登录；2代表首次上传；3代表全量；4代表增量；5代表发票下载；6查询抵扣； 7统计报表生成； 8跳转界面；</param>
        /// <param name="remark">备注</param>
        /// <param name="error">错误备注</param>
        public static bool endProgress(string filename,string qysh,int type,string error="",string remark="结束")
        {
            progress progress = progressAdmin.get(filename);
            float fstep = progress.proSum;
            float fsum = progress.proSum;
            return progressAdmin.set(progress, "", "", "", error);
        }

        #endregion
    }
}
