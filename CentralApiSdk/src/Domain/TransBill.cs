using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 出入库单据
    /// </summary>
    public class TransBill : WelreraObject
    {
        /// <summary>
        /// Bill id; each TransDetail repeats it in its own vchcode.
        /// </summary>
        public ulong vchcode { set; get; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string number { set; get; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime date { set; get; }

        /// <summary>
        /// 单据类型 22-出库单  31-入库单
        /// </summary>
        public int usedtype { set; get; }

        /// <summary>
        /// Voucher type, kept separately from usedtype, which holds the outbound or inbound code.
        /// </summary>
        public int vchtype { set; get; }

        /// <summary>
        /// 店仓id
        /// </summary>
        public ulong storeid { set; get; }

        /// <summary>
        /// 摘要
        /// </summary>
        public string summary { set; get; }

        /// <summary>
        /// 备注
        /// </summary>
        public string comment { set; get; }

        /// <summary>
        /// Second timestamp kept apart from the bill date.
        /// </summary>
        public DateTime overtime { set; get; }

        /// <summary>
        /// 店仓 false 实体仓 true
        /// </summary>
        public bool IsStoreDelivery { set; get; }
        
        /// <summary>
        /// 单据商品明细
        /// </summary>
        public IList<TransDetail> Details { set; get; }
    }

    /// <summary>
    /// 出入库单据行项目
    /// </summary>
    public class TransDetail : WelreraObject
    {
        /// <summary>
        /// Bill id of the parent TransBill.
        /// </summary>
        public ulong vchcode { set; get; }

        /// <summary>
        /// Line number within the bill; together with vchcode it identifies one line.
        /// </summary>
        public ulong dlyorder { set; get; }

        /// <summary>
        /// 商品id
        /// </summary>
        public ulong ptypeid { set; get; }

        /// <summary>
        /// skuid
        /// </summary>
        public ulong skuid { set; get; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal qty { set; get; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal price { set; get; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal total { set; get; }

        /// <summary>
        /// 换算数量
        /// </summary>
        public decimal assQty { set; get; }

        /// <summary>
        /// 换算单价
        /// </summary>
        public decimal assPrice { set; get; }

        /// <summary>
        /// 单位
        /// </summary>
        public int unit { set; get; }

        /// <summary>
        /// 单位换算率
        /// </summary>
        public decimal unitRate { set; get; }

        /// <summary>
        /// Location text for the line.
        /// </summary>
        public string position { set; get; }

        /// <summary>
        /// 备注
        /// </summary>
        public string comment { set; get; }
    }
}
