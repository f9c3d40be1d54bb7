/*
 * Row type for the BF_CardType table that holds a company's card settings, such as discount,
 * deposit and points flags, validity window and price rule, for Dapper.Contrib reads and writes.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    [Table("BF_CardType")]
    public class CardTypeEntity
    {
        /// <summary>
        /// The key is a string assigned by the caller, because ExplicitKey tells Dapper.Contrib to
        /// insert it as given.
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }

        public string CardTypeID { get; set; }

        public string CompanyID { get; set; }

        public string CardName { get; set; }

        public decimal Discount { get; set; }

        public string Comment { get; set; }

        public bool Deleted { get; set; }

        public DateTime ModifiedTime { get; set; }

        public bool CanDeposit { get; set; }

        public bool CanIntegral { get; set; }

        public int PlatformType { get; set; }

        /// <summary>
        /// Start and end times are nullable, so a card type may have no fixed window; CardDays is a
        /// plain int and defaults to 0 when not set.
        /// </summary>
        public DateTime? CardStartTime { get; set; }

        public DateTime? CardEndTime { get; set; }

        public int CardDays { get; set; }

        public string Remark { get; set; }

        public bool IsEnabled { get; set; }

        public int PreferenceWay { get; set; }

        /// <summary>
        /// 默认会员价类型（0-使用会员原价，1-使用会员折扣价）
        /// </summary>
        public int VipPriceType { get; set; }
        /// <summary>
        /// 按规则积分
        /// </summary>
        public bool CanUserRule { get; set; }
       
    }
}
