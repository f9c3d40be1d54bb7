using System.Runtime.Serialization;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 三级分类数据枚举
    /// </summary>
    public enum ApiVchTypes
    {
        /// <summary>
        /// 供应商订货
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI - 7 - 供应商订货 - StockOrderBill")]
        StockOrderBill = 7,
        /// <summary>
        /// 采购收货 - 零售单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI - 12 - 零售单 - RetailSaleBill")]
        RetailSaleBill = 12,
        /// <summary>
        /// 采购收货 - 零售退货
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI - 13 - 零售退货 - RetailSaleBill")]
        RetailBack = 13,
        /// <summary>
        /// 采购收货 - 采购收货
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-34 - 采购收货 - StockBill")]
        StockBill = 34,
        /// <summary>
        /// 采购收货 - 采购改单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-143 - 采购改单 - StockChangeBill")]
        StockChangeBill = 143,
        /// <summary>
        /// 采购收货 - 采购退货
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-6 - 采购退货 - StockBackBill")]
        StockBackBill = 6,
        /// <summary>
        /// 销售发货 - 客户订货
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-8 - 客户订货 - SaleOrderBill")]
        SaleOrderBill = 8,
        /// <summary>
        /// 销售发货 - 线上订单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-144 - 线上订单 - EShopOrderBill")]
        EShopOrderBill = 144,
        /// <summary>
        /// 销售发货 - 销售发货
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-11 - 销售发货 - SaleBill")]
        SaleBill = 11,
        /// <summary>
        /// 销售发货 - 销售改单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-142 - 销售改单 - SaleChangeBill")]
        SaleChangeBill = 142,
        /// <summary>
        /// 销售发货 - 销售退货
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-45 - 销售退货 - SaleBackBill")]
        SaleBackBill = 45,
        /// <summary>
        /// 销售发货 - 退款单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-149 - 退款单 - RefundOrder")]
        RefundOrder = 149,
        /// <summary>
        /// 收银业务 - 收款单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-4 - 收款单 - GatheringBill")]
        GatheringBill = 4,
        /// <summary>
        /// 代理业务 - 佣金结算
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-28 - 佣金结算- CommissionBalance")]
        CommissionBalance = 28,
        /// <summary>
        /// 收银业务 - 付款单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-66 - 付款单 - PaymentBill")]
        PaymentBill = 66,
        /// <summary>
        /// 收银业务 - 零售收款单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-199 - 零售收款单 - RetailCollectBill")]
        RetailCollectBill = 199,
        /// <summary>
        /// 费用处理 - 日常费用
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-35 - 日常费用 - ExpenseCashBill")]
        ExpenseCashBill = 35,
        /// <summary>
        /// 代理业务 - 委托代销
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-26 - 委托代销 - ConsignBalanceBill")]
        ConsignBalanceBill = 26,
        /// <summary>
        /// 费用处理 - 营业外收入
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-93 - 营业外收入 - OtherIncomeBill")]
        OtherIncomeBill = 93,
        /// <summary>
        /// 费用处理 - 营业外支出
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-36 - 营业外支出 - ExpenseBill")]
        ExpenseBill = 36,
        /// <summary>
        /// 固定资产 - 购置单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-84 - 购置单 - FixedAssets_Buy_Bill")]
        FixedAssets_Buy_Bill = 84,
        /// <summary>
        /// 固定资产 - 处置单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-85 - 处置单 - FixedAssets_Sale_Bill")]
        FixedAssets_Sale_Bill = 85,
        /// <summary>
        /// 固定资产 - 折旧单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-78 - 折旧单 - FixedAssets_Depreciation_Bill")]
        FixedAssets_Depreciation_Bill = 78,
        /// <summary>
        /// 现金银行 - 存款单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-131 - 存款单 - Bankroll_Addition_Bill")]
        Bankroll_Addition_Bill = 131,
        /// <summary>
        /// 现金银行 - 取款单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-130 - 取款单 - Bankroll_Decrease_Bill")]
        Bankroll_Decrease_Bill = 130,
        /// <summary>
        /// 现金银行 - 转账单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-77 - 转账单 - TurnAccountBill")]
        TurnAccountBill = 77,
        /// <summary>
        /// 应付款帐簿 - 应付增加单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-128 - 应付增加单 - AccountPayable_Addition_Bill")]
        AccountPayable_Addition_Bill = 128,
        /// <summary>
        /// 应付款帐簿 - 应付减少单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-129 - 应付减少单 - AccountPayable_Decrease_Bill")]
        AccountPayable_Decrease_Bill = 129,
        /// <summary>
        /// 应收款帐簿 - 应收增加单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-116 - 应收增加单 - AccountReceivable_Addition_Bill")]
        AccountReceivable_Addition_Bill = 116,
        /// <summary>
        /// 应收款帐簿 - 应收减少单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-115 - 应收减少单 - AccountReceivable_Decrease_Bill")]
        AccountReceivable_Decrease_Bill = 115,
        /// <summary>
        /// 商品调整 - 报损单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-9 - 报损单 - LossBill")]
        LossBill = 9,
        /// <summary>
        /// 商品调整 - 报溢单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-14 - 报溢单 - OverFlowBill")]
        OverFlowBill = 14,
        /// <summary>
        /// 商品调整 - 其它入库单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-126 - 其它入库单 - OtherInStockBill")]
        OtherInStockBill = 126,
        /// <summary>
        /// 商品调整 - 其它出库单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-139 - 其它出库单 - OtherOutStockBill")]
        OtherOutStockBill = 139,
        /// <summary>
        /// 商品调整 - 调价单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-57 - 调价单 - AdjustPriceBill")]
        AdjustPriceBill = 57,
        /// <summary>
        /// 商品调整 - 调拨单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-21 - 调拨单 - GoodsTransBill")]
        GoodsTransBill = 21,
        /// <summary>
        /// 商品调整 - 仓库间调整单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-125 - 仓库间调整单 - AdjustingBill")]
        AdjustingBill = 125,
        /// <summary>
        /// 商品调整 - 组合拆分单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-16 - 组合拆分单 - AssemblyBill")]
        AssemblyBill = 16,
        /// <summary>
        /// 商品调整 - 采购调整单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-58 - 采购调整单 - StockAdjustBill")]
        StockAdjustBill = 150,
        /// <summary>
        /// 销售发货调整 - 销售发货报价成本调整单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-151 - 销售发货报价成本调整单 - SaleCostAdjustBill")]
        SaleCostAdjustBill = 151,

        /// <summary>
        /// 配货管理 - 门店配货单
        /// </summary>
        [EnumMember(Value = "中台 - CentreAPI-62 - 门店配货单 - NeedGoodsBill")]
        NeedGoodsBill = 62,
    }
}
