/*
 * Carries one card consumption request: member, card, store, operator and order identifiers,
 * discount, balance, points, totals, payment password and consume detail lines. It has no Table
 * attribute, so Dapper.Contrib does not map it to a table, and the detail lines use
 * VipMemberConsumeDetail from CentralApiSdk.Domain.
 */
using CentralApiSdk.Domain;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;

namespace Welrera.Retail.Entity
{
    public class CustomerConsumeEntity
    {
        /// <summary>
        /// 会员ID
        /// </summary>
        public string VipMemberId { get; set; }
        /// <summary>
        /// 会员卡ID
        /// </summary>
        public string VipCardId { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// PosId, StoreId, OperatorId, OrderId and CreatorId are UInt64, while CustomerID and
        /// EtypeId are strings, so values taken from string-keyed entities need converting before
        /// they are assigned here.
        /// </summary>
        public UInt64 PosId { get; set; }
        public UInt64 StoreId { get; set; }
        public decimal Discount { get; set; }
        public decimal Balance { get; set; }
        public decimal Points { get; set; }
        public decimal PointsExChange { get; set; }
        public DateTime Date { get; set; }
        public string Opname { get; set; }
        public UInt64 OperatorId { get; set; }
        public decimal PointsExTotal { get; set; }
        public decimal Total { get; set; }
        public UInt64 OrderId { get; set; }
        public string CustomerID { get; set; }
        /// <summary>
        /// 销售开单人员ID
        /// </summary>
        public UInt64 CreatorId { get; set; }
        public int OrderType { get; set; }
        public string PayPassWord { get; set; }
        /// <summary>
        /// No constructor creates this list, so it stays null until a caller assigns it.
        /// </summary>
        public List<VipMemberConsumeDetail> details { get; set; }
        public string ETypeName { get; set; }
        /// <summary>
        /// 录卡人
        /// </summary>
        public string InputPeople { get; set; }
        /// <summary>
        /// 录卡优惠
        /// </summary>
        public decimal InputPreference { get; set; }

        /// <summary>
        /// EtypeId is a string beside the numeric OperatorId, so both must be filled separately
        /// when needed.
        /// </summary>
        public string EtypeId { get; set; }
    }
}
