namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 批量草稿单——结算
    /// </summary>
    public class DraftBillEntity : WelreraObject
    {
        /// <summary>
        /// 单据编号。对应SaleOrder的Vchcode
        /// </summary>
        public ulong VchCode { get; set; }
        /// <summary>
        /// 来往单位编号。客户结算更改对应的来往单位时，需传入此值。否则传入来往单位实体
        /// </summary>
        public ulong CusID { get; set; }
    }
}
