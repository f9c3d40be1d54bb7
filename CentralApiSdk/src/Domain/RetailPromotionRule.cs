/*
 * Describes one retail promotion rule: its name, time window, flags and type codes, plus child
 * lists of products, ways and stores. Each child carries its own rule id, and nothing here checks
 * that id against Id.
 */
using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    public class RetailPromotionRule : WelreraObject
    {
        public ulong Id { get; set; }

        public string RuleName { get; set; }

        public string UserCode { get; set; }

        public bool IsVipMember { get; set; }

        /// <summary>
        /// StartTime and EndTime are non-nullable, while ModifyTime and CreateTime may be null.
        /// </summary>
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public bool IsStop { get; set; }

        public int RuleType { get; set; }

        public int WayType { get; set; }

        public bool IsAllPtype { get; set; }

        public ulong InputNo { get; set; }

        public ulong Profileid { get; set; }

        public DateTime? ModifyTime { get; set; }

        public DateTime? CreateTime { get; set; }

        public bool CanVipDiscount { get; set; }

        public int RuleBusiness { get; set; }

        /// <summary>
        /// Held as a string; nothing here parses it.
        /// </summary>
        public string PromoDays { get; set; }

        public int RuleSort { get; set; }

        public int LimitPtypeCount { get; set; }

        public List<RetailPromotionPtype> PromotionPtypes { get; set; }

        public List<RetailPromotionWay> PromotionWay { get; set; }

        //参与门店
        public List<RetailPromotionStores> PromotionStores { get; set; }
    }
}
