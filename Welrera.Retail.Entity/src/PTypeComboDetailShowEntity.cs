/*
 * Display type for one combo detail line, adding product name and codes, three property id and
 * name pairs, discount, price, unit, reminder total, serial number data, protect days, batch
 * number and dates to the members it inherits from PTypeComboDetailEntity. It has no
 * Dapper.Contrib attributes of its own.
 */
using System;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 组合详情展示实体
    /// </summary>
    public class PTypeComboDetailShowEntity : PTypeComboDetailEntity
    {
        public string PTypeName { get; set; }
        public string UserCode { get; set; }
        public string P_BarCode { get; set; }

        /// <summary>
        /// Each property is kept as an id string with its name string, so both must be filled to
        /// show a property.
        /// </summary>
        public string Prop1Id { get; set; }
        public string Prop1Name { get; set; }
        public string Prop2Id { get; set; }
        public string Prop2Name { get; set; }
        public string Prop3Id { get; set; }
        public string Prop3Name { get; set; }

        /// <summary>
        /// Discount and JPrice are plain decimals that default to 0 when a query leaves them unset.
        /// </summary>
        public decimal Discount { get; set; }
        public decimal JPrice { get; set; }
        public string Unit1 { get; set; }

        /// <summary>
        /// 轻提醒总量
        /// </summary>
        public decimal LightTotal { get; set; }
        /// <summary>
        /// 是否启用SN码
        /// </summary>
        public int SnEnabled { get; set; }
        /// <summary>
        /// SN码
        /// </summary>
        public string Snno { get; set; }
        /// <summary>
        /// ProtectDays and both dates are nullable, so products without these values keep nulls
        /// rather than 0 or DateTime.MinValue.
        /// </summary>
        public int? ProtectDays { get; set; }
        public DateTime? ProduceDate { get; set; }
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        public string BatchNo { get; set; }
    }
}
