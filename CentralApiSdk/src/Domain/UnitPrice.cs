/*
 * Holds the pricing of one product unit: unit code, name and rate, barcode, a set of price slots,
 * weight and a spare Unit1 string. UnitSkuInfo refers to one of these as its Unit.
 */
namespace CentralApiSdk.Domain
{
    public class UnitPrice : WelreraObject
    {
        public ulong PtypeId { get; set; }

        //主计量单位编码

        public int UCode { get; set; }

        //主计量单位名称

        public string UName { get; set; }

        //计量转换比率

        public decimal URate { get; set; }

        //条码

        public string BarCode { get; set; }

        //搭配优惠价

        public decimal BargainPrice { get; set; }

        //搭配优惠价(会员)

        public decimal MailBargainPrice { get; set; }

        public decimal BondedBargainPrice { get; set; }

        //价格策略

        public decimal PrePrice { get; set; }

        //会员价(会员)

        public decimal PrePrice2 { get; set; }

        public decimal PrePrice3 { get; set; }

        public decimal PrePrice4 { get; set; }

        public decimal PrePrice5 { get; set; }

        //保留

        public decimal PrePrice6 { get; set; }

        /// <summary>
        /// PrePrice_6 is a property separate from PrePrice6 above, and the two are never linked
        /// here.
        /// </summary>
        public decimal PrePrice_6 { get; set; }

        public decimal PrePrice_7 { get; set; }

        public decimal PrePrice_8 { get; set; }

        public decimal PrePrice_9 { get; set; }

        public decimal PrePrice_10 { get; set; }

        /// <summary>
        /// RecPrice1 and RecPrice are separate fields, each set on its own.
        /// </summary>
        public decimal RecPrice1 { get; set; }//特价(前端调用批发价现在调用的就是这里，后续应该没用)

        public decimal RecPrice { get; set; }        //特价

        public decimal MinPrice { get; set; }

        //重量

        public decimal Weight { get; set; }

        //主计量单位编码(0)  (没有用到，暂时保留)

        public string Unit1 { get; set; }
    }
}
