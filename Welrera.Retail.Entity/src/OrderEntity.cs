/*
 * Row type for the BF_Orders table, holding an order's header: creator, employee, customer,
 * totals, change, preferences, discount, type, return link, upload and card upload state, points
 * and card amounts, and comment. Write(false) members carry display values only and are skipped by
 * Dapper.Contrib's Insert and Update.
 */
using System;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    [Table("BF_Orders")]
    public class OrderEntity
    {
        /// <summary>
        /// Eight string ids start as empty, so a new order has no null ids; VchCode, LocalNumber,
        /// WxOrderCode and Comment still start as null.
        /// </summary>
        public OrderEntity()
        {
            ID = string.Empty;
            CompanyID = string.Empty;
            WorkID = string.Empty;
            CreatorId = string.Empty;
            CustomerId = string.Empty;
            ETypeId = string.Empty;
            OriginalOrderID = string.Empty;
            OldOrderId = string.Empty;
        }

        /// <summary>
        /// The string key is set by the caller and inserted as given because of ExplicitKey.
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }

        public bool IsLocalSaving { get; set; }

        public string VchCode { get; set; }

        public string LocalNumber { get; set; }

        public string CompanyID { get; set; }

        public string WorkID { get; set; }

        public string CreatorId { get; set; }

        public string ETypeId { get; set; }
        [Write(false)]
        public string ETypeName { get; set; }
        /// <summary>
        /// Dapper.Contrib maps the CustomerId property, not this private backing field, so the
        /// column keeps the property's name.
        /// </summary>
        private string customerId;
        public string CustomerId 
        {
            get { return customerId; }
            set { customerId = value; }
        }

        /// <summary>
        /// OrginalTotal is spelled as shown, and the column name follows that spelling.
        /// </summary>
        public decimal OrginalTotal { get; set; }

        public decimal Total { get; set; }

        public decimal SettleTotal { get; set; }

        public decimal ChangeMoney { get; set; }

        public DateTime CreateTime { get; set; }

        public bool IsDraft { get; set; }

        public int PrintTimes { get; set; }

        public decimal Preference { get; set; }

        public decimal InputPreference { get; set; }

        public decimal Discount { get; set; }

        public int OrderType { get; set; }

        public int ReturnType { get; set; }

        public string OriginalOrderID { get; set; }

        /// <summary>
        /// UploadStatus is a plain int, while UploadTime is nullable and stays null until it is
        /// set.
        /// </summary>
        public int UploadStatus { get; set; }

        public DateTime? UploadTime { get; set; }

        public decimal IntegralExchange { get; set; }

        public decimal IntegralAmount { get; set; }

        public decimal BonusPoints { get; set; }

        public decimal VipcardAmount { get; set; }
        /// <summary>
        /// CashTotal is not stored with the order and holds only an in-memory value.
        /// </summary>
        [Write(false)]
        public decimal CashTotal { get; set; }
        /// <summary>
        /// OldOrderId is also not stored, even though the constructor sets it to an empty string.
        /// </summary>
        [Write(false)]
        public string OldOrderId { get; set; }

        /// <summary>
        /// 0未处理 1上传成功
        /// </summary>
        public int VipCardUploadStatus { get; set; }

        /// <summary>
        /// 账号号开单
        /// </summary>
        public bool IsNumberCard { get; set; }

        /// <summary>
        /// WxOrderCode and Comment start as null, because the constructor does not set them.
        /// </summary>
        public string WxOrderCode { get; set; }

        /// <summary>
        /// 销售备注
        /// </summary>
        public string Comment { get; set; }
    }
}
