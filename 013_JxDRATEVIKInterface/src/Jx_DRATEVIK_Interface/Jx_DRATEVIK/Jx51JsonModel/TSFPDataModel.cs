namespace Jx_DRATEVIK_Interface.Jx_DRATEVIK.Jx51JsonModel {
    //请求JSON
    class TSFPQueryItem {
        /// <summary>
        /// 签名
        /// </summary>
        public string qt { get; set; }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm { get; set; }
        /// <summary>
        /// 开票开始日期
        /// </summary>
        public string rqq { get; set; }
        /// <summary>
        /// 开票结束日期
        /// </summary>
        public string rqz { get; set; }
        /// <summary>
        /// 入账月份(已入账月份)
        /// </summary>
        public string tjyf { get; set; }
        /// <summary>
        /// 销方税号
        /// </summary>
        public string xfsbh { get; set; }//0020000022外地勾选
        /// <summary>
        /// 确认状态
        /// </summary>
        public string qrzt { get; set; }//1.已确认  2.不符确认  3.未进行确认
        /// <summary>
        /// 勾选状态(0.全部 1.已勾选 2.未勾选)
        /// </summary>
        public string gxzt { get; set; }//0.全部1.已勾选2.未勾选
        /// <summary>
        /// 发票状态
        /// </summary>
        public string fpzt { get; set; }
        /// <summary>
        /// 关联状态
        /// </summary>
        public string glzt { get; set; }
        /// <summary>
        /// 发票类型（0：增值税发票  2：机动车发票   不传表示全部）
        /// </summary>
        public string fplx { get; set; }

        /// <summary>
        /// 查询第几页
        /// </summary>
        public string startRow { get; set; }
        /// <summary>
        /// 每页记录数
        /// </summary>
        public string contentRows { get; set; }
    }
    //返回字符串
    class TSFPQueryBack {
        /// <summary>
        /// 企业税号
        /// </summary>
        public string nsrsbh { get; set; }
        /// <summary>
        /// 业务类型码
        /// </summary>
        public string typeOfService { get; set; }
        /// <summary>
        /// 是否最终结果
        /// </summary>
        public string isFinal { get; set; }
        /// <summary>
        /// 令牌
        /// </summary>
        public string token { get; set; }
        /// <summary>
        /// 返回发票
        /// </summary>
        public TSFPQueryBackList sendParameter { get; set; }
    }

    class TSFPQueryBackList {
        /// <summary>
        /// 总条目数
        /// </summary>
        public string totalRecords { get; set; }
        /// <summary>
        /// 返回条目数
        /// </summary>
        public string returnRecords { get; set; }
        /// <summary>
        /// 返回数据集
        /// </summary>
        public System.Collections.Generic.List<TSFPQueryBackItem> invoice { get; set; }
    }
    //返回的数据子模块
    class TSFPQueryBackItem {
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm { get; set; }
        /// <summary>
        /// 开票日期
        /// </summary>
        public string kprq { get; set; }
        /// <summary>
        /// 销方名称
        /// </summary>
        public string xfnsrmc { get; set; }
        /// <summary>
        /// 发票金额
        /// </summary>
        public string fpje { get; set; }
        /// <summary>
        /// 发票税额
        /// </summary>
        public string fpse { get; set; }
        /// <summary>
        /// 发票状态
        /// </summary>
        public string fpzt { get; set; }
        /// <summary>
        /// 认证方式
        /// </summary>
        public string rzfs { get; set; }
        /// <summary>
        /// 发票类型
        /// </summary>
        public string fplx { get; set; }
        /// <summary>
        /// 信息来源
        /// </summary>
        public string xxly { get; set; }
        /// <summary>
        /// 勾选状态
        /// </summary>
        public string gxzt { get; set; }
        /// <summary>
        /// 勾选时间
        /// </summary>
        public string gxsj { get; set; }
        /// <summary>
        /// 确认状态
        /// </summary>
        public string qrzt { get; set; }
        /// <summary>
        /// 确认时间
        /// </summary>
        public string qrsj { get; set; }
        /// <summary>
        /// 关联状态
        /// </summary>
        public string glzt { get; set; }
        /// <summary>
        /// 销方税号
        /// </summary>
        public string xfsbh { get; set; }
        /// <summary>
        /// 企业税号
        /// </summary>
        public string nsrsbh { get; set; }
    }

    class TSFPQuery {
        /// <summary>
        /// 业务类型
        /// </summary>
        public string typeOfService { get; set; }
        /// <summary>
        /// 查询条件
        /// </summary>
        public TSFPQueryItem data { get; set; }
    }

    class TSFPGX {
        /// <summary>
        /// 业务类型
        /// </summary>
        public string typeOfService { get; set; }
        /// <summary>
        /// 发票数据集
        /// </summary>
        public TSFPGXItem[] data { get; set; }
    }

    class TSFPGXItem {
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fpdm { get; set; }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fphm { get; set; }
        /// <summary>
        /// 开票日期
        /// </summary>
        public string kprq { get; set; }
        /// <summary>
        /// 勾选状态
        /// </summary>
        public string gxzt { get; set; }
    }
}
