namespace FaPiaoService.PellaTix.ExternalUse.YSPGJ
{
    class XFPXXSelectBackList
    {
        private string bmb_bbh1;
        private string bszt1;
        private string bz1;
        private string ddh1;
        private string dybz1;
        private string dzsyh1;
        private string fhr1;
        private string fjh1;
        private string fp_dm1;
        private string fp_hm1;
        private string fp_mw1;
        private string fpslv1;
        private string fpzl_dm1;
        private string ghf_dzdh1;
        private string ghf_nsrsbh1;
        private string ghf_yhzh1;
        private string ghfmc1;
        private string hjje1;
        private string hjse1;
        private string jym1;
        private string kpsj1;
        private string kpsxh1;
        private string kpy1;
        private XFPXXSelectBackItemMxs mxs1;
        private string qd_bz1;
        private XFPXXSelectBackItemQds qds1;
        private string qpmqm1;
        private string sky1;
        private string xfbz1;
        private string xhf_dzdh1;
        private string xhf_nsrsbh1;
        private string xhf_yhzh1;
        private string xhfmc1;
        private string yysbz1;
        private string zfsj1;
        private string zfzt1;
        private string zyfplx1;
        private string zyspmc1;
        private string cd1;
        private string cllx1;
        private string clsbdh1;
        private string cpxh1;
        private string dw1;
        private string fdjhm1;
        private string hgzh1;
        private string jkzmsh1;
        private string lslbs1;
        private string qyzbm1;
        private string sccjmc1;
        private string sfzhm1;
        private string sjdh1;
        private string skm1;
        private string spbm1;
        private string swjg_dm1;
        private string swjgmc1;
        private string xcrs1;
        private string xfdh1;
        private string xfdz1;
        private string xfyh1;
        private string xfzh1;
        private string yhzcbs1;
        private string zzstsgl1;
        private string gfdz1;
        private string gfdh1;
        private string cpzh1;
        private string djzh1;
        private string cgsmc1;
        private string jypmmc1;
        private string jypmdz1;
        private string jypmsh1;
        private string jypmyhzh1;
        private string jypmdh1;
        private string scmc1;
        private string scsh1;
        private string scdz1;
        private string scyhzh1;
        private string scdh1;
        private string zzsbz1;
        private string ykfpdm1;
        private string ykfphm1;
        private string ykpxse1;
        private string ykpsl1;
        private string ykpse1;

        /// <summary>
        /// 编码表版本号
        /// </summary>
        public string bmb_bbh { get => bmb_bbh1; set => bmb_bbh1 = value; }
        /// <summary>
        /// 标识作废发票是否能被红冲。字段内容为“1”：能被红冲；字段内容为“0”：不能被红冲。
        /// </summary>
        public string bszt { get => bszt1; set => bszt1 = value; }
        /// <summary>
        /// 备注
        /// </summary>
        public string bz { get => bz1; set => bz1 = value; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string ddh { get => ddh1; set => ddh1 = value; }
        /// <summary>
        /// 打印标志。独立自助开票传“0”
        /// </summary>
        public string dybz { get => dybz1; set => dybz1 = value; }
        /// <summary>
        /// 对方索引号
        /// </summary>
        public string dzsyh { get => dzsyh1; set => dzsyh1 = value; }
        /// <summary>
        /// 复核人
        /// </summary>
        public string fhr { get => fhr1; set => fhr1 = value; }
        /// <summary>
        /// 分机号
        /// </summary>
        public string fjh { get => fjh1; set => fjh1 = value; }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string fp_dm { get => fp_dm1; set => fp_dm1 = value; }
        /// <summary>
        /// 发票号码
        /// </summary>
        public string fp_hm { get => fp_hm1; set => fp_hm1 = value; }
        /// <summary>
        /// 发票密文
        /// </summary>
        public string fp_mw { get => fp_mw1; set => fp_mw1 = value; }
        /// <summary>
        /// 发票税率
        /// </summary>
        public string fpslv { get => fpslv1; set => fpslv1 = value; }
        /// <summary>
        /// 发票种类代码.0：增值税专用发票；20：增值税电子普通发票；25：增值税电子专用发票；23：增值税纸质发票；11：增值税卷票；2：增值税普通发票（折叠票）；状态为01、02、03、04的原分票类型为6，纳税类别为所关联的发票代码的税控系统类型；
        /// </summary>
        public string fpzl_dm { get => fpzl_dm1; set => fpzl_dm1 = value; }
        /// <summary>
        /// 购货方地址电话
        /// </summary>
        public string ghf_dzdh { get => ghf_dzdh1; set => ghf_dzdh1 = value; }
        /// <summary>
        /// 购货方纳税人识别号
        /// </summary>
        public string ghf_nsrsbh { get => ghf_nsrsbh1; set => ghf_nsrsbh1 = value; }
        /// <summary>
        /// 购货方银行账号
        /// </summary>
        public string ghf_yhzh { get => ghf_yhzh1; set => ghf_yhzh1 = value; }
        /// <summary>
        /// 购货方名称
        /// </summary>
        public string ghfmc { get => ghfmc1; set => ghfmc1 = value; }
        /// <summary>
        /// 合计金额
        /// </summary>
        public string hjje { get => hjje1; set => hjje1 = value; }
        /// <summary>
        /// 合计税额
        /// </summary>
        public string hjse { get => hjse1; set => hjse1 = value; }
        /// <summary>
        /// 机器校验码
        /// </summary>
        public string jym { get => jym1; set => jym1 = value; }
        /// <summary>
        /// 开票时间
        /// </summary>
        public string kpsj { get => kpsj1; set => kpsj1 = value; }
        /// <summary>
        /// 开票顺序号
        /// </summary>
        public string kpsxh { get => kpsxh1; set => kpsxh1 = value; }
        /// <summary>
        /// 开票员
        /// </summary>
        public string kpy { get => kpy1; set => kpy1 = value; }
        /// <summary>
        /// 明细
        /// </summary>
        public XFPXXSelectBackItemMxs mxs { get => mxs1; set => mxs1 = value; }
        /// <summary>
        /// 备注
        /// </summary>
        public string qd_bz { get => qd_bz1; set => qd_bz1 = value; }
        /// <summary>
        /// 清单
        /// </summary>
        public XFPXXSelectBackItemQds qds { get => qds1; set => qds1 = value; }
        /// <summary>
        /// 千位码密文
        /// </summary>
        public string qpmqm { get => qpmqm1; set => qpmqm1 = value; }
        /// <summary>
        /// 收款员
        /// </summary>
        public string sky { get => sky1; set => sky1 = value; }
        /// <summary>
        /// 销方备注
        /// </summary>
        public string xfbz { get => xfbz1; set => xfbz1 = value; }
        /// <summary>
        /// 销货方地址电话
        /// </summary>
        public string xhf_dzdh { get => xhf_dzdh1; set => xhf_dzdh1 = value; }
        /// <summary>
        /// 销货方纳税人识别号
        /// </summary>
        public string xhf_nsrsbh { get => xhf_nsrsbh1; set => xhf_nsrsbh1 = value; }
        /// <summary>
        /// 销货方银行账号
        /// </summary>
        public string xhf_yhzh { get => xhf_yhzh1; set => xhf_yhzh1 = value; }
        /// <summary>
        /// 销货方名称
        /// </summary>
        public string xhfmc { get => xhfmc1; set => xhfmc1 = value; }
        /// <summary>
        /// 用印所标志
        /// </summary>
        public string yysbz { get => yysbz1; set => yysbz1 = value; }
        /// <summary>
        /// 作废时间
        /// </summary>
        public string zfsj { get => zfsj1; set => zfsj1 = value; }
        /// <summary>
        /// 作废状态
        /// </summary>
        public string zfzt { get => zfzt1; set => zfzt1 = value; }
        /// <summary>
        /// 折叠发票类型
        /// </summary>
        public string zyfplx { get => zyfplx1; set => zyfplx1 = value; }
        /// <summary>
        /// 折叠商品名称
        /// </summary>
        public string zyspmc { get => zyspmc1; set => zyspmc1 = value; }

        public string cd { get => cd1; set => cd1 = value; }

        public string cllx { get => cllx1; set => cllx1 = value; }

        public string clsbdh { get => clsbdh1; set => clsbdh1 = value; }

        public string cpxh { get => cpxh1; set => cpxh1 = value; }

        public string dw { get => dw1; set => dw1 = value; }

        public string fdjhm { get => fdjhm1; set => fdjhm1 = value; }

        public string hgzh { get => hgzh1; set => hgzh1 = value; }

        public string jkzmsh { get => jkzmsh1; set => jkzmsh1 = value; }

        public string lslbs { get => lslbs1; set => lslbs1 = value; }

        public string qyzbm { get => qyzbm1; set => qyzbm1 = value; }

        public string sccjmc { get => sccjmc1; set => sccjmc1 = value; }

        public string sfzhm { get => sfzhm1; set => sfzhm1 = value; }

        public string sjdh { get => sjdh1; set => sjdh1 = value; }

        public string skm { get => skm1; set => skm1 = value; }

        public string spbm { get => spbm1; set => spbm1 = value; }

        public string swjg_dm { get => swjg_dm1; set => swjg_dm1 = value; }

        public string swjgmc { get => swjgmc1; set => swjgmc1 = value; }

        public string xcrs { get => xcrs1; set => xcrs1 = value; }

        public string xfdh { get => xfdh1; set => xfdh1 = value; }

        public string xfdz { get => xfdz1; set => xfdz1 = value; }

        public string xfyh { get => xfyh1; set => xfyh1 = value; }

        public string xfzh { get => xfzh1; set => xfzh1 = value; }

        public string yhzcbs { get => yhzcbs1; set => yhzcbs1 = value; }

        public string zzstsgl { get => zzstsgl1; set => zzstsgl1 = value; }

        public string gfdz { get => gfdz1; set => gfdz1 = value; }

        public string gfdh { get => gfdh1; set => gfdh1 = value; }

        public string cpzh { get => cpzh1; set => cpzh1 = value; }

        public string djzh { get => djzh1; set => djzh1 = value; }

        public string cgsmc { get => cgsmc1; set => cgsmc1 = value; }

        public string jypmmc { get => jypmmc1; set => jypmmc1 = value; }

        public string jypmdz { get => jypmdz1; set => jypmdz1 = value; }

        public string jypmsh { get => jypmsh1; set => jypmsh1 = value; }

        public string jypmyhzh { get => jypmyhzh1; set => jypmyhzh1 = value; }

        public string jypmdh { get => jypmdh1; set => jypmdh1 = value; }

        public string scmc { get => scmc1; set => scmc1 = value; }

        public string scsh { get => scsh1; set => scsh1 = value; }

        public string scdz { get => scdz1; set => scdz1 = value; }

        public string scyhzh { get => scyhzh1; set => scyhzh1 = value; }

        public string scdh { get => scdh1; set => scdh1 = value; }

        public string zzsbz { get => zzsbz1; set => zzsbz1 = value; }
        /// <summary>
        /// 第二层开具的原发票代码
        /// </summary>
        public string ykfpdm { get => ykfpdm1; set => ykfpdm1 = value; }
        /// <summary>
        /// 第二层开具的原发票号码
        /// </summary>
        public string ykfphm { get => ykfphm1; set => ykfphm1 = value; }
        /// <summary>
        /// 第二层开具的原金额
        /// </summary>
        public string ykpxse { get => ykpxse1; set => ykpxse1 = value; }
        /// <summary>
        /// 第二层开具的原税率
        /// </summary>
        public string ykpsl { get => ykpsl1; set => ykpsl1 = value; }
        /// <summary>
        /// 第二层开具的原税额
        /// </summary>
        public string ykpse { get => ykpse1; set => ykpse1 = value; }
    }


    class XFPXXSelectBackItemMxs
    {
        private System.Collections.Generic.List<XFPXXSelectBackItemMx> mx2;

        /// <summary>
        /// 根节点
        /// </summary>
        public System.Collections.Generic.List<XFPXXSelectBackItemMx> mxList { get => mx2; set => mx2 = value; }
    }
    class XFPXXSelectBackItemMx
    {
        private string fphxz1;
        private string fpmxxh1;
        private string ggxh1;
        private string hsbz1;
        private string lslbs1;
        private string se1;
        private string slv1;
        private string spbh1;
        private string spbm1;
        private string xmdj1;
        private string xmdw1;
        private string xmje1;
        private string xmmc1;
        private string xmsl1;
        private string yhzcbs1;
        private string zzstsgl1;

        /// <summary>
        /// 发票行性质
        /// </summary>
        public string fphxz { get => fphxz1; set => fphxz1 = value; }
        /// <summary>
        /// 发票明细序号
        /// </summary>
        public string fpmxxh { get => fpmxxh1; set => fpmxxh1 = value; }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ggxh { get => ggxh1; set => ggxh1 = value; }
        /// <summary>
        /// 含税标志
        /// </summary>
        public string hsbz { get => hsbz1; set => hsbz1 = value; }
        /// <summary>
        /// 零税率标识
        /// </summary>
        public string lslbs { get => lslbs1; set => lslbs1 = value; }
        /// <summary>
        /// 税额
        /// </summary>
        public string se { get => se1; set => se1 = value; }
        /// <summary>
        /// 税率
        /// </summary>
        public string slv { get => slv1; set => slv1 = value; }
        /// <summary>
        /// 商品编号
        /// </summary>
        public string spbh { get => spbh1; set => spbh1 = value; }
        /// <summary>
        /// 商品编码
        /// </summary>
        public string spbm { get => spbm1; set => spbm1 = value; }
        /// <summary>
        /// 项目单价
        /// </summary>
        public string xmdj { get => xmdj1; set => xmdj1 = value; }
        /// <summary>
        /// 项目单位
        /// </summary>
        public string xmdw { get => xmdw1; set => xmdw1 = value; }
        /// <summary>
        /// 项目金额
        /// </summary>
        public string xmje { get => xmje1; set => xmje1 = value; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string xmmc { get => xmmc1; set => xmmc1 = value; }
        /// <summary>
        /// 项目数量
        /// </summary>
        public string xmsl { get => xmsl1; set => xmsl1 = value; }
        /// <summary>
        /// 优惠政策标识
        /// </summary>
        public string yhzcbs { get => yhzcbs1; set => yhzcbs1 = value; }
        /// <summary>
        /// 增值税特殊管理
        /// </summary>
        public string zzstsgl { get => zzstsgl1; set => zzstsgl1 = value; }
    }

    class XFPXXSelectBackItemQds
    {
        private System.Collections.Generic.List<XFPXXSelectBackItemQd> qd;

        public System.Collections.Generic.List<XFPXXSelectBackItemQd> qdList { get => qd; set => qd = value; }
    }
}
