/*
 * Describes one detail line of a bill, keyed by vchcode and dlyorder, with product, SKU, store,
 * quantities, prices, unit conversion and a red-word flag.
 */
using System;

namespace CentralApiSdk.Domain
{
    public class TransDetailEntity : WelreraObject
    {
        /// <summary>
        /// 数据库流水号，服务器端生成
        /// </summary>
        public ulong vchcode { get; set; }

        public ulong dlyorder { get; set; }

        /// <summary>
        /// 租户编码
        /// </summary>
        public ulong profileid { get; set; }

        public DateTime date { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public int vchtype { get; set; }

        public ulong storeid { get; set; }

        public ulong ptypeid { get; set; }

        public ulong skuid { get; set; }

        public decimal qty { get; set; }

        public decimal price { get; set; }

        /// <summary>
        /// Stored as given, not derived from qty and price.
        /// </summary>
        public decimal total { get; set; }

        public decimal assQty { get; set; }

        public decimal assPrice { get; set; }

        public int unit { get; set; }

        /// <summary>
        /// Kept with unit and the ass fields, but no conversion between them happens here.
        /// </summary>
        public decimal unitRate { get; set; }

        public string comment { get; set; }

        /// <summary>
        /// 红冲标志
        /// </summary>
        public bool redword { get; set; }
    }
}
