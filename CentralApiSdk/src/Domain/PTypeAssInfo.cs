/*
 * Groups extra product settings: shop listing data, serial and protect-day numbers, and fields for
 * product editing such as warning levels, upload flags, weight, tax rate and English name.
 */
using System;

namespace CentralApiSdk.Domain
{
    public class PTypeAssInfo : WelreraObject
    {
        public decimal difficultylevel { get; set; }

        public ulong ptypeid { get; set; }

        public string eshoppfullname { get; set; }

        public DateTime createtime { get; set; }

        public int downcount { get; set; }

        public bool handled { get; set; }

        public ulong src_eshopid { get; set; }

        public string numiid { get; set; }

        public string properties { get; set; }

        public bool ispublish { get; set; }

        public int SnEnabled { get; set; }

        public int protectdatewarndays { get; set; }

        public int protectdays { get; set; }

        #region 商品编辑处新增字段

        /// <summary>
        /// warnup and warndown are independent decimals; nothing checks their order.
        /// </summary>
        public decimal warnup { get; set; }

        public decimal warndown { get; set; }

        public bool isupload { get; set; }

        public bool isfx { get; set; }

        public bool qtyautoupload { get; set; }

        /// <summary>
        /// A property separate from ptypeid above, since C# names are case-sensitive; nothing keeps
        /// the two values equal.
        /// </summary>
        public ulong PTypeId { get; set; }

        public decimal Weight { get; set; }

        public bool IsWeight { get; set; }

        /// <summary>
        /// 跨境电商商品税率
        /// </summary>
        public decimal CrossBorderTax { get; set; }

        public string EnName { get; set; }

        #endregion

    }
}
