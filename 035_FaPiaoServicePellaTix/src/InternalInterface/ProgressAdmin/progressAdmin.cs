/*
 * Keeps a registry of root progress objects keyed by a fresh UUID string, hands them out through
 * new_progress and FindProgress, and pushes a JSON snapshot of a root to the Send callback when
 * putout is called. progress objects call putout on every change, so Send must be assigned before
 * work starts or those updates reach no listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FaPiaoService.PellaTix.CommonBase;
using Newtonsoft.Json;

namespace FaPiaoService.PellaTix.InternalInterface.ProgressAdmin
{
    public static class progressAdmin
    {
        //父项目列表
        static Dictionary<string, progress> progressList = new Dictionary<string, progress>();
        //锁
        static readonly object proLock = new object();

        static string SendLogPath = AppDomain.CurrentDomain.BaseDirectory + @"Log\ProgressAdmin\" + DateTime.Now.ToString("yyyyMMdd") + ".log";
        public delegate void SendMsg(string progressId, string data);//申明回调类型；
        /// <summary>
        /// Receives the root's id and the JSON of its whole tree; while it is null, putout sends
        /// nothing but still returns "200".
        /// </summary>
        public static SendMsg Send = null;

        /// <summary>
        /// 开启一个父进度条
        /// </summary>
        /// <returns></returns>
        public static progress new_progress(out string id_)
        {
            //为当前进程创建一个唯一id
            string id = UuidHelper.NewUuid().ToString();
            progress pro;
            lock (proLock)
            {
                // Draws again until the id is not already a key, so the Add below cannot throw on a
                // duplicate key.
                while (progressList.Where(t => t.Key == id).ToList().Count > 0)
                {
                    id = UuidHelper.NewUuid().ToString();
                }
                pro = new progress(id);
                //把该进程增加在进度条的父集合里
                progressList.Add(id, pro);
            }
            id_ = id;
            return pro;
        }

        /// <summary>
        /// 根据ID获得对应进度条对象
        /// </summary>
        /// <param name="id">该进度条的id</param>
        /// <returns></returns>
        public static progress FindProgress(string id)
        {
            progress pro = null;
            // Scans all entries one by one; an unknown id yields null.
            List<KeyValuePair<string, progress>> test;
            lock (proLock)
            {
                test = progressList.Where(t => t.Key == id).ToList();
            }
            if (test.Count > 0)
                pro = test[0].Value;
            else
                return pro;
            return pro;
        }

        #region 加工数据模块

        /// <summary>
        /// 进度数据输出
        /// </summary>
        /// <returns>返回发送状态，200成功，500发送失败</returns>
        public static string putout(progress progress)
        {
            if (Send != null)
            {
                // Newtonsoft serializes public fields and properties, so the JSON holds proName,
                // proSum, the nested pros, data, usingtime, errorcode, errormsg, proId, proNow and
                // the computed error flag, but not the private Sendid.
                Send(progress.getSendid(), JsonConvert.SerializeObject(progress));
            }
            return "200";
        }

        #endregion
    }
}
