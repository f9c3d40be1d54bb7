using System;

namespace CentralApiSdk.Domain
{
#region
    /// <summary>
    /// 次卡相关商品信息，以及已消费情况
    /// </summary>
    public class VipNumbersInfo : WelreraObject
    {
        /// <summary>
        /// 次卡Item的Id
        /// </summary>
        public UInt64 NumberItemId { get; set; }

        /// <summary>
        /// SkuID
        /// </summary>
        public UInt64 SkuId { get; set; }
        /// <summary>
        /// 商品PTypeID
        /// </summary>
        public UInt64 PTypeId { get; set; }

        /// <summary>
        /// Unit id of the product this entry is counted in.
        /// </summary>
        public int Unit { get; set ; }

        /// <summary>
        /// 当前商品次卡单价
        /// </summary>
        public decimal NumberPrice { get; set; }

        /// <summary>
        /// 当前消费金额
        /// </summary>
        public decimal NowTotal { get; set; }

        /// <summary>
        /// 当前消费的次数
        /// </summary>
        public int NowNumbers { get; set; }
       
    }
#endregion
      /// <summary>
    /// 次卡相关商品信息，以及已消费情况
    /// </summary>
    public class VipNumberDetail : WelreraObject
    {
        /// <summary>
        /// 商品PTypeID
        /// </summary>
        public UInt64 Ptypeid { get; set; }
        /// <summary>
        /// SkuID
        /// </summary>
        public UInt64 Skuid { get; set; }

        /// <summary>
        /// Unit id of the product this entry is counted in.
        /// </summary>
        public int Unit { get; set ; }

        /// <summary>
        /// 当前商品次卡单价
        /// </summary>
        public decimal NumberPrice { get; set; }

        /// <summary>
        /// 当前消费金额
        /// </summary>
        public decimal NowTotal { get; set; }

        /// <summary>
        /// 总消费金额
        /// </summary>
        public decimal AllTotal { get; set; }

        /// <summary>
        /// 当前消费的次数
        /// </summary>
        public int NowNumber { get; set; }
        /// <summary>
        /// 总次数
        /// </summary>
        public int AllNumber { get; set; }
       
    }

    /// <summary>
    /// 结算时商品信息
    /// </summary>
    public class SettlePtypeInfo : WelreraObject
    {
        /// <summary>
        /// 商品id
        /// </summary>
        public UInt64 PtypeId { get; set; }
        /// <summary>
        /// SKU and unit of the product being settled, with the count and amount taken from it.
        /// </summary>
        public UInt64  SkuId { get; set; }
        public Int32 Unit { get; set; }
        public Int32  UseNumbers { get; set; }
        public Decimal  UseTotal{ get; set; }
        /// <summary>
        /// Conversion rate of the unit used.
        /// </summary>
        public Decimal UnitRate{ get; set; }
        public string PFullName { get; set;}
        public String Prop1Value { get; set; }
        public String Prop2Value { get; set; }
        public String Prop3Value { get; set; }
    }
}
