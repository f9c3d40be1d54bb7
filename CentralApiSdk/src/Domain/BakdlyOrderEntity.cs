/*
 * Plain property bag for one order line: unsigned 64-bit ids, decimal quantity, price and total, a
 * date and unit data; it holds no logic.
 */
using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 批发退货对象
    /// </summary>
    public class BakdlyOrderEntity : WelreraObject
    {

        public ulong DlyOrder { get; set; }

        public ulong Vchcode { get; set; }

        public ulong PtypeId { get; set; }

        public ulong Skuid { get; set; }

        public decimal Qty { get; set; }

        public decimal Price { get; set; }

        /// <summary>
        /// Nothing here keeps Total equal to Qty times Price; each is stored as set.
        /// </summary>
        public decimal Total { get; set; }

        public string Comment { get; set; }

        public ulong Btypeid { get; set; }

        public ulong Ktypeid { get; set; }

        public DateTime Date { get; set; }

        public int Vchtype { get; set; }


        public ulong Etypeid { get; set; }

        public ulong profileid { get; set; }

        public int Unit { get; set; }

        /// <summary>
        /// 单位系数
        /// </summary>
        public int unitRate { get; set; }

        public decimal assQty { get; set; }

        public decimal assPrice { get; set; }

    }
}
