using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Transfer document head with its lines in DlyOthers.
    /// </summary>
    public class TransBillEntity : WelreraObject
    {
        /// <summary>
        /// 数据库流水号，服务器端生成
        /// </summary>
        public ulong vchcode { get; set; }

        /// <summary>
        /// 租户编码
        /// </summary>
        public ulong profileid { get; set; }

        /// <summary>
        /// Document number shown to users; vchcode holds the database key.
        /// </summary>
        public string number { get; set; }

        public DateTime date { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public int vchtype { get; set; }

        public ulong storeid { get; set; }

        public ulong etypeid { get; set; }

        public decimal total { get; set; }

        public string summary { get; set; }

        public string comment { get; set; }

        /// <summary>
        /// 录入员流水号，年度开单根据这个字段过滤单据
        /// </summary>
        public ulong inputNo { get; set; }

        /// <summary>
        /// 记账人的流水号
        /// </summary>
        public ulong postNo { get; set; }

        public int billtype { get; set; }

        public DateTime createTime { get; set; }

        /// <summary>
        /// How the document was created, held as a number.
        /// </summary>
        public int createType { get; set; }

        /// <summary>
        /// True while the document is a draft.
        /// </summary>
        public bool draft { get; set; }

        public DateTime overtime { get; set; }

        /// <summary>
        /// 红冲标志
        /// </summary>
        public bool redword { get; set; }

        /// <summary>
        /// 原来被红冲过
        /// </summary>
        public bool redold { get; set; }

        /// <summary>
        /// 原单流水号：销售退货、客户退入、退库
        /// </summary>
        public ulong redoldcode { get; set; }

        /// <summary>
        /// 会员流水号
        /// </summary>
        public ulong vipcardid { get; set; }

        /// <summary>
        /// 会员折扣  
        /// </summary>
        public decimal vipdiscount { get; set; }

        /// <summary>
        /// 优免金额
        /// </summary>
        public decimal preference { get; set; }

        /// <summary>
        /// 会员积分抵现比例
        /// </summary>
        public decimal integralExchange { get; set; }

        /// <summary>
        /// 会员使用积分抵现积分
        /// </summary>
        public decimal integralAmount { get; set; }

        /// <summary>
        /// 会员使用积分抵现金额
        /// </summary>
        public decimal vipcardAmount { get; set; }

        /// <summary>
        /// 会员此次交易积分
        /// </summary>
        public decimal bonusPoints { get; set; }

        /// <summary>
        /// 打印次数  
        /// </summary>
        public int printtimes { get; set; }

        /// <summary>
        /// 上次建单引用的流水号，除分货调拨单、商品拆分单、商品组合单外都在此字段填入
        /// </summary>
        public ulong sourceVchcode { get; set; }

        /// <summary>
        /// 出库单>0表示被要货出库单、其它出库单、要货入库单分入等引用
        /// 1=被要货出库单引用
        /// 2=被其它出库引用
        /// 3=被调拨入库单引用
        /// 要货出库单>0表示被调拨出库单等引用 
        /// 1=被调拨出库引用
        /// </summary>
        public int usedtype { get; set; }

        /// <summary>
        /// Lines of the document; each line carries this document's vchcode.
        /// </summary>
        public IList<DlyOtherShowEntity> DlyOthers { get; set; }

        /// <summary>
        /// 商品总数量
        /// </summary>
        public int Qty { get; set; }

        /// <summary>
        /// 用于上传APP时 标记数据的秩序
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Audit state held as a number.
        /// </summary>
        public int auditstate { get; set; }

        public string InputFullName { get; set; }

        public string StoreName { get; set; }

    }
}
