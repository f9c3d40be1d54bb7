/*
 * Row type for BF_OrderDetail, holding one order line: product, SKU, quantity, price, discount and
 * totals, unit data, combo link, gift flag, serial and batch data, stock type and comment.
 * Properties marked Write(false) carry display values only and are skipped by Dapper.Contrib's
 * Insert and Update.
 */
using System;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    [Table("BF_OrderDetail")]
    public class OrderDetailEntity
    {
        /// <summary>
        /// Seven id and batch strings start as empty, not null; Snno, the Prop values, KTypeId,
        /// Comment, PTypeName and PromoDlyOrder still start as null.
        /// </summary>
        public OrderDetailEntity()
        {
            ID = string.Empty;
            CompanyID = string.Empty;
            OrderID = string.Empty;
            PTypeID = string.Empty;
            SkuID = string.Empty;
            OrderComboID = string.Empty;
            Batchno = string.Empty;
        }

        [ExplicitKey]
        public string ID { get; set; }

        public string CompanyID { get; set; }

        public string OrderID { get; set; }

        public string PTypeID { get; set; }

        /// <summary>
        /// UserCode, Type and Standard are Write(false), so they are shown but never stored with
        /// the line.
        /// </summary>
        [Write(false)]
        public string UserCode { get; set; }

        [Write(false)]
        public string Type { get; set; }

        [Write(false)]
        public string Standard { get; set; }

        public string SkuID { get; set; }

        public decimal Qty { get; set; }

        public decimal Price { get; set; }

        public decimal Discount { get; set; }

        public decimal DpTotal { get; set; }

        public decimal Total { get; set; }

        public int Unit { get; set; }

        public decimal UnitRate { get; set; }

        public decimal AssQty { get; set; }

        public decimal AssPrice { get; set; }

        /// <summary>
        /// 组合编号
        /// </summary>
        public string OrderComboID { get; set; }


        /// <summary>
        /// IsCombo sits beside OrderComboID, which starts as an empty string; each is set on its
        /// own.
        /// </summary>
        public bool IsCombo { get; set; }

        public bool IsGift { get; set; }

        public int SnEnabled { get; set; }

        public string Snno { get; set; }

        public string Batchno { get; set; }

        /// <summary>
        /// Produce and expiration dates are nullable, so a line without batch dates stores nulls.
        /// </summary>
        public DateTime? Producedate { get; set; }

        public DateTime? Expirationdate { get; set; }

        public string Prop3 { get; set; }

        public string Prop2 { get; set; }

        public string Prop1 { get; set; }

        public string KTypeId { get; set; }


        /// <summary>
        /// SalePrice is not written to the table, while DisPrice below it is.
        /// </summary>
        [Write(false)]
        public decimal SalePrice { get; set; }

        public decimal DisPrice { get; set; }

        public string Comment { get; set; }


        /// <summary>
        /// PTypeName is stored with the line, unlike the Prop1Name to Prop3Name display names after
        /// it.
        /// </summary>
        public string PTypeName { get; set; }

        [Write(false)]
        public string Prop1Name { get; set; }

        [Write(false)]
        public string Prop2Name { get; set; }

        [Write(false)]
        public string Prop3Name { get; set; }

        /// <summary>
        /// IsBack is excluded from Insert and Update and only holds an in-memory value.
        /// </summary>
        [Write(false)]
        public bool IsBack { get; set; }

        public string PromoDlyOrder { get; set; }

        public bool IsBarcodeScale { get; set; }
    }
}
