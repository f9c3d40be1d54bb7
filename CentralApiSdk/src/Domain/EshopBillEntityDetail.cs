/*
 * Describes one line of an online-shop bill: product and SKU ids, quantities and prices, unit
 * conversion, and display fields such as names, barcode and property values.
 */
namespace CentralApiSdk.Domain
{
    public class EshopBillEntityDetail : WelreraObject
    {
        public ulong Id { get; set; }

        public ulong Vchcode { get; set; }

        public ulong PtypeId { get; set; }

        public ulong SkuId { get; set; }

        public string Xcode { get; set; }

        public ulong ComboId { get; set; }

        public decimal Qty { get; set; }

        /// <summary>
        /// Qty, Price and Total are each set on their own; nothing here computes Total from Qty
        /// times Price.
        /// </summary>
        public decimal Price { get; set; }

        public decimal Total { get; set; }

        public decimal Assqty { get; set; }

        public decimal Assprice { get; set; }

        public bool IsGift { get; set; }

        public bool IsCombo { get; set; }

        public string Pic_Url { get; set; }

        //转换
        public int Unit { get; set; }

        public decimal UnitRate { get; set; }

        public string ErpFullName { get; set; }

        public ulong DmsPtypeId { get; set; }

        public string FullBarCode { get; set; }

        /// <summary>
        /// Typed as object, so any value can be assigned and readers must cast it.
        /// </summary>
        public object UnitName { get; set; }

        /// <summary>
        /// Property ids are strings here, unlike the ulong Prop1 to Prop3 of DlyOtherShowEntity.
        /// </summary>
        public string Prop1Id { get; set; }

        public string Prop2Id { get; set; }

        public string Prop3Id { get; set; }

        public string Prop1Value { get; set; }

        public string Prop2Value { get; set; }

        public string Prop3Value { get; set; }

        public string PtypeType { get; set; }

        public string Standard { get; set; }

        public string UserCode { get; set; }

        public string FullName { get; set; }
    }
}
