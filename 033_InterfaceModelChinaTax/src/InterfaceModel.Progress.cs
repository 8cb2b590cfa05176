/*
 * Progress of a long job, kept in this process per progress id (the id the request carried) and per
 * type (1 input invoices, 2 output invoices): steps done against steps expected, the last remark,
 * error and error code, and whether it has ended. A later request for the same job is joined to the
 * running one by addSameXXProgress and then shares its entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace InterfaceModel
{
    public class Progress
    {
        public string qysh = "";
        public int type;
        public int now;
        public int sum;
        public string remark = "";
        public string error = "";
        public errorcode errorcode;
        public bool end;

        static readonly Dictionary<string, Dictionary<int, Progress>> progresses = new Dictionary<string, Dictionary<int, Progress>>();
        static readonly object progressLock = new object();

        static Progress get(string filename, string qysh, int type)
        {
            if (!progresses.TryGetValue(filename, out Dictionary<int, Progress> types))
                progresses[filename] = types = new Dictionary<int, Progress>();
            if (!types.TryGetValue(type, out Progress p))
                types[type] = p = new Progress { qysh = qysh, type = type };
            return p;
        }

        /// <summary>
        /// 添加进度：step 已完成步数，sum 新增的总步数
        /// </summary>
        public static bool addProgress(string filename, string qysh, int type, int step, string remark, int sum = 0, string error = "", errorcode errorcode = null)
        {
            if (string.IsNullOrEmpty(filename)) return false;
            lock (progressLock)
            {
                Progress p = get(filename, qysh, type);
                p.now += step;
                p.sum += sum;
                if (!string.IsNullOrEmpty(remark)) p.remark = remark;
                if (!string.IsNullOrEmpty(error)) p.error = error;
                if (errorcode != null) p.errorcode = errorcode;
            }
            return true;
        }

        /// <summary>
        /// 结束进度
        /// </summary>
        public static bool endProgress(string filename, string qysh, int type, string error = "", string remark = "结束")
        {
            if (string.IsNullOrEmpty(filename)) return false;
            lock (progressLock)
            {
                Progress p = get(filename, qysh, type);
                p.now = Math.Max(p.now, p.sum);
                p.remark = remark;
                if (!string.IsNullOrEmpty(error)) p.error = error;
                p.end = true;
            }
            return true;
        }

        /// <summary>
        /// 同一采集任务的新进度 same 跟随已有进度 src
        /// </summary>
        public static void addSameXXProgress(string src, string same)
        {
            if (string.IsNullOrEmpty(src) || string.IsNullOrEmpty(same)) return;
            lock (progressLock)
            {
                if (!progresses.TryGetValue(src, out Dictionary<int, Progress> types))
                    progresses[src] = types = new Dictionary<int, Progress>();
                progresses[same] = types;
            }
        }

        /// <summary>
        /// 进度 filename 的各类进度
        /// </summary>
        public static List<Progress> find(string filename)
        {
            lock (progressLock)
            {
                return !string.IsNullOrEmpty(filename) && progresses.TryGetValue(filename, out Dictionary<int, Progress> types) ? types.Values.ToList() : new List<Progress>();
            }
        }

        /// <summary>
        /// 进度 src 是否还在进行
        /// </summary>
        public static bool sameProgressHave(string src)
        {
            lock (progressLock)
            {
                return !string.IsNullOrEmpty(src) && progresses.TryGetValue(src, out Dictionary<int, Progress> types) && types.Values.Any(p => !p.end);
            }
        }
    }
}
