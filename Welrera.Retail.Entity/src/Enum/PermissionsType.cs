using System;

namespace Welrera.Retail.Entity.Enum
{
	/// <summary>
	/// 权限编号定义
	/// </summary>
    public enum PermissionsType
    {
        /// <summary>
        /// 最高权限
        /// </summary>
        Root = 2101,
        /// <summary>
        /// 商品档案管理 商品管理，商品别名，套餐，组装，档案导入等业务操作权限
        /// </summary>
        GoodsStocksManage = 2103,
        /// <summary>
        /// Codes 2104 to 2110 cover user administration and goods status, with no captions here.
        /// The numeric values are what gets stored and checked, so renaming a member is harmless
        /// but changing a number breaks every stored grant that uses it.
        /// </summary>
        UserManageView = 2104,
        /// <summary>
        /// Adding a user is its own grant, separate from viewing the user list under 2104. A role
        /// can see accounts without being able to create them.
        /// </summary>
        UserAdd = 2105,
        /// <summary>
        /// Editing an existing user is granted separately from adding one. Changing a user's
        /// permissions is a different code again, 2123.
        /// </summary>
        UserModify = 2106,
        /// <summary>
        /// Stopping a user is its own grant, distinct from deleting one, which is 2125.
        /// </summary>
        UserStop = 2107,
        /// <summary>
        /// Printing the user list is granted separately from viewing it, so a view-only role cannot
        /// print unless this code is also given.
        /// </summary>
        UserManagePrint = 2108,
        /// <summary>
        /// Changing a user's password is a separate grant. The store password change under 2152 has
        /// its own code as well.
        /// </summary>
        UserPasswordModify = 2109,
        /// <summary>
        /// 2111 is skipped, as are 2113, 2114 and 2116 to 2121 apart from the POS posting codes.
        /// New members must not reuse a value already taken anywhere in this enum, because a
        /// duplicate value makes two names equal and any check on one passes for the other.
        /// </summary>
        GoodsStocksStatus = 2110,
        /// <summary>
        /// 查看同类商品的销售库存
        /// </summary>
        GoodsStocksSaleStockView = 2112,
        /// <summary>
        /// 库存调整-新增
        /// </summary>
        StockAdjustBillCreate = 2115,
        /// <summary>
        /// 设置测试员账号
        /// </summary>
        SetAsLoginUser = 2122,
        /// <summary>
        /// 用户管理-修改权限
        /// </summary>
        UserPermissionModify = 2123,
        /// <summary>
        /// 单据审核
        /// </summary>
        BusinessDraftAuding = 2124,
        /// <summary>
        /// 用户管理-删除
        /// </summary>
        UserDelete = 2125,
        /// <summary> 
        /// 系统消息
        /// </summary>
        SystemMessage = 2126,
        /// <summary>
        /// 入库单-查看
        /// </summary>
        StockInView = 2127,
        /// <summary>
        /// 入库单-增加
        /// </summary>
        StockInCreate = 2128,
        /// <summary>
        /// 入库单-保存
        /// </summary>
        StockInSave = 2129,
        /// <summary>
        /// 出库单-查看
        /// </summary>
        StockOutView = 2130,
        /// <summary>
        /// 出库单-增加
        /// </summary>
        StockOutCreate = 2131,
        /// <summary>
        /// 出库单-保存 
        /// </summary>
        StockOutSave = 2132,
        /// <summary>
        /// 销售单-查看
        /// </summary>
        SaleBillView = 2133,
        /// <summary>
        /// 销售单-增加
        /// </summary>
        SaleBillCreate = 2134,
        /// <summary>
        /// 销售单-保存
        /// </summary>
        SaleBillSave = 2135,
        /// <summary>
        /// 销售退货单-查看
        /// </summary>
        SaleBackView = 2136,
        /// <summary>
        /// 销售退货单-增加
        /// </summary>
        SaleBackCreate = 2137,
        /// <summary>
        /// 销售退货单—保存
        /// </summary>
        SaleBackSave = 2138,
        /// <summary>
        /// 修改单价限价
        /// </summary>
        PriceModify = 2139,
        /// <summary>
        /// 查看单价限价
        /// </summary>
        PriceView = 2140,
        /// <summary>
        /// 门店列表
        /// </summary>
        StoreListView = 2142,
        /// <summary>
        /// 门店店铺
        /// </summary>
        StoreShopView = 2143,
        /// <summary>
        /// 增加门店或修改门店
        /// </summary>
        StoreAddOrEdit = 2144,
        /// <summary>
        /// 修改系统配置
        /// </summary>
        SystemConfigModify = 2145,
        /// <summary>
        /// 查看系统配置
        /// </summary>
        SystemConfigView = 2146,
        /// <summary>
        /// 设置为默认收银员
        /// </summary>
        SetRetailCashier = 2147,
        /// <summary>
        /// 查看订单列表
        /// </summary>
        SaleOrderListView = 2148,
        /// <summary>
        /// 打印订单详情单
        /// </summary>
        PrintSaleOrderDetails = 2149,
        /// <summary>
        /// 修改业务历史单据
        /// </summary>
        BusinessHistoryModifyDetail = 2151,
        /// <summary>
        /// 密码修改
        /// </summary>
        StorePasswordChange = 2152,
        /// <summary>
        /// 交接班报表查看
        /// </summary>
        WorkShiftQueryView = 2153,
        /// <summary>
        /// 业务历史单查看
        /// </summary>
        BusinessHistoryDetailView = 2154,
        /// <summary>
        /// 零售商品查询
        /// </summary>
        RetailPtypeQueryView = 2156,
        /// <summary>
        /// 零售改价统计报表
        /// </summary>
        RetailPriceStatisticsView = 2157,
        /// <summary>
        /// 零售销售统计报表
        /// </summary>
        StoreRetailStatisticView = 2158,
        /// <summary>
        /// 是否接受默认首页
        /// </summary>
        DefaultPageView = 2169,
        /// <summary>
        /// 零售系统价格设置
        /// </summary>
        PriceConfig = 2170,
        /// <summary>
        /// 促销单编辑
        /// </summary>
        RetailPromotionEdit = 2171,
        /// <summary>
        /// 促销单查看
        /// </summary>
        RetailPromotionView = 2172,
        /// <summary>
        /// 零售活动单删除
        /// </summary>
        RetailPromotionDelete = 2173,
        /// <summary>
        /// 电子秤配置修改
        /// </summary>
        barcodeScaleConfig = 2174,
        /// <summary>
        /// 零售活动保存审核
        /// </summary>
        RetailPromotionAudit = 2175,
        /// <summary>
        /// 零售组合查看
        /// </summary>
        ComboView = 2176,
        /// <summary>
        /// 零售组合增加
        /// </summary>
        ComboAdd = 2177,
        /// <summary>
        /// 零售组合修改
        /// </summary>
        ComboModify = 2178,
        /// <summary>
        /// 零售组合删除
        /// </summary>
        ComboDelete = 2179,
        /// <summary>
        /// 零售组合保存审核
        /// </summary>
        ComboAudit = 2180,
        /// <summary>
        /// 电子秤配置修改 
        /// </summary>
        BarcodeScaleSave = 2181,
        /// <summary>
        /// 零售单据修改数量
        /// </summary>
        BusinessDraftModifyQty = 2186,
        /// <summary>
        /// 零售组合报表
        /// </summary>
        ComboReportView = 2192,
        /// <summary>
        /// 零售组合配置
        /// </summary>
        ComboPrintConfig = 2193,
        /// <summary>
        /// 配货单查询
        /// </summary>
        NeedGoodsListView = 2194,
        /// <summary>
        ///调拨查询
        /// </summary>
        GoodsTransBillListView = 2195,
        /// <summary>
        /// 添加调拨单
        /// </summary>
        GoodsTransBillAdd = 2196,
        /// <summary>
        /// 修改调案单
        /// </summary>
        GoodsTransBillModify = 2197,
        /// <summary>
        /// 门店商品销售分布
        /// </summary>
        StoreSaleDistView = 2198,
        /// <summary>
        /// 门店商品库存分布
        /// </summary>
        StoreGoodsDisView =2199,
        /// <summary>
        /// 客户端-商品调拨单查看
        /// </summary>
        ClientGoodsTransBillView = 2200,
        /// <summary>
        /// 客户端-商品调拨单新增
        /// </summary>
        ClientGoodsTransBillAdd = 2201,
        /// <summary>
        /// 客户端-商品调拨单修改
        /// </summary>
        ClientGoodsTransBillModify = 2202,
        /// <summary>
        /// 客户端-业务草稿单查看 
        /// </summary>
        ClientBusinessDraftView = 2203,
        /// <summary>
        /// 客户端-业务草稿单修改
        /// </summary>
        ClientBusinessDraftModify = 2204,
        /// <summary> 
        /// 综合支付统计查询
        /// </summary>
        StorePolyPayList = 2207,
        /// <summary>
        /// 配货单查看
        /// </summary>
        RequireGoodsListView = 2208,
        /// <summary>
        /// 配货单新增
        /// </summary>
        RequireGoodsAdd = 2209,
        /// <summary>
        /// 配货单修改
        /// </summary>
        RequireGoodsModify = 2210,
        /// <summary>
        /// 配货单审核
        /// </summary>
        RequireGoodsCheck = 2211,
        /// <summary>
        /// 流水查询
        /// </summary>
        CashFlowQueryView = 2212,
        /// <summary>
        /// 零售排行榜
        /// </summary>
        RetailRankingView = 2213,
        /// <summary>
        /// 账号授权
        /// </summary>
        AccountEmpower = 2214,
        /// <summary>
        /// 配货单删除
        /// </summary>
        RequireGoodsDel = 2215,
        /// <summary>
        /// 商品排行
        /// </summary>
        GoodsRankingView=2216,
        /// <summary>
        /// 营业员排行
        /// </summary>
        OfficeWorkerRankingView=2217 ,
        /// <summary>
        /// 门店排行
        /// </summary>
        StoreRankingView=2218,
        /// <summary>
        /// 零售POS过账查看
        /// </summary>
        RetailPostView =2119 ,
        /// <summary>
        /// 零售POS过账批处理 
        /// </summary>
        RetailPostBatch=2120,
        /// <summary>
        /// 单据过账时改变营业员权限
        /// </summary>
        RetailPostChangeEtype=2221 , 
        /// <summary>
        /// 过账时修改SN码权限
        /// </summary>
        RetailPostChangeSnno=2222,
        /// <summary>
        /// 批次过账权限
        /// </summary>
        RetailPostChangeBatch=2223,
        /// <summary>
        /// 配货单上传 
        /// </summary>
        RequireGoodsUpload = 2224,
        /// <summary>
        /// 配货单计算 
        /// </summary>
        RequireGoodsCal = 2225 ,
        /// <summary>
        /// 门店增加
        /// </summary>
        StoreAdd=2226 ,
        /// <summary>
        /// 门店删除
        /// </summary>
        StoreDel=2227,
        /// <summary>
        /// 设置账户权限
        /// </summary>
        SetAccountAuthority=2228,
        /// <summary>
        /// 重启门店
        /// </summary>
        StoreStart=2229,
        /// <summary>
        /// 禁用门店 
        /// </summary>
        StoreStop=2230,
        /// <summary>
        /// 新增促销单
        /// </summary>
        RetailPromotionAdd=2231,
        /// <summary>
        /// 下载促销单
        /// </summary>
        RetailPromotionDowload=2232,
        /// <summary>
        /// 下载组合
        /// </summary>
        ComboDownload=2235 ,
        /// <summary>
        /// 下载业务员档案 
        /// </summary>
        BtypeDownLoad=2236 ,
        /// <summary>
        /// 零售商品换货操作权限
        /// </summary>
        RetailGoodsShiftManage=2237 ,
        /// <summary>
        /// 商品换货增加权限
        /// </summary>
        RetailGoodsShiftOrderAdd=2238,
        /// <summary>
        /// 商品换货修改权限  
        /// </summary>
        RetailGoodsShiftOrderEdit=2239, 
        /// <summary>
        /// 删除换货权限  
        /// </summary>
        RetailGoodsShiftOrderDel=2240, 
        /// <summary>
        /// 上传换货权限
        /// </summary>
        RetailGoodsShiftOrderUpload=2241,
        /// <summary>
        /// 零售退货查询 
        /// </summary>
        StoreReturnView=2242,
        /// <summary>
        /// 商品内配发货
        /// </summary>
        StoreGoodsStocksDistCon=2243,
        /// <summary>
        /// 商品内配发货单明显
        /// </summary>
        StoreGoodsStocksDistConDetail=2244 ,
        /// <summary>
        /// 电商退货列表
        /// </summary>
        RetailBackEshopOrderView=2245,
        /// <summary>
        /// 电商退货列表过账权限
        /// </summary>        
        RetailBackEshopOrderPosting=2246,
        /// <summary>
        /// 厂商物流发货
        /// </summary>
        VenderSendBillStore=2247,
        /// <summary>
        /// 零售销售单改价权限
        /// </summary>
        RetailSaleClientPrice=2159,
        /// <summary>
        /// 零售销售单改价密码权限
        /// </summary>
        RetailSaleClientPricePassword=2168,
        /// <summary>
        /// 零售销售单改变折扣权限
        /// </summary>
        RetailSaleClientDiscount=2167,
        /// <summary>
        /// 零售销售单改变折扣密码权限
        /// </summary>
        RetailSaleClientDiscountPassword=2166,
        /// <summary>
        /// 零售销售单改变整单让利率权限
        /// </summary>
        RetailSaleClientBenefit=2165,
        /// <summary>
        /// 零售销售单改变整单让利率密码权限
        /// </summary>
        RetailSaleClientBenefitPassword=2164,
        /// <summary>
        /// 修改赠品数量
        /// </summary>
        GiveawayPtypeModify=2233 ,
        /// <summary>
        /// 修改赠品数量密码
        /// </summary> 
        GiveawayPtypePassword=2234 ,
        /// <summary>
        /// 零售销售退货金额修改(修改退货商品的单价)
        /// </summary>
        RetailBackPriceClient=2189,
        /// <summary>
        /// 零售销售退货金额修改密码 
        /// </summary>
        RetailBackPriceClientPassword=2190,
        /// <summary>
        /// 零售销售退货折扣金额修改(修改整单的折扣)
        /// </summary>
        RetailBackClientDiscountPrice=2162,
        /// <summary>
        /// 零售销售退货折扣金额修改密码 
        /// </summary>
        RetailBackClientDiscountPricePassword=2163 ,
        /// <summary>
        /// 零售销售退货让利金额修改(修改整单退货让利金额)
        /// </summary>
        RetailBackBenefitClient=2188,
        /// <summary>
        /// 零售销售退货让利金额 修改密码
        /// </summary>
        RetailBackClientBenefitPassword=2191,
        /// <summary>
        /// 零售换货修改成交价权限
        /// </summary>
        RetailChangeSaleClientPrice=2248,
        /// <summary>
        /// 零售换货修改成交价 密码权限
        /// </summary>
        RetailChangeSaleClientPricePassword=2249,
        /// <summary>
        /// 零售换货修改折扣权限
        /// </summary>
        RetailChangeSaleClientDiscount=2250,
        /// <summary>
        /// 零售换货修改折扣密码权限
        /// </summary>
        RetailChangeSaleClientDiscountPassword=2251,
        /// <summary>
        /// 零售换货修改整单让利率权限
        /// </summary>
        RetailChangeSaleClientBenefit=2252,
        /// <summary>
        /// 零售换货修改整单让利率权限 密码权限
        /// </summary>
        RetailChangeSaleClientBenefitPassword=2253,
        /// <summary>
        /// 零售换货修改赠品数量权限
        /// </summary>
        RetailChangeGiveawayPtypeModify=2254 ,
        /// <summary>
        ///零售换货修改赠品数量密码权限
        /// </summary> 
        RetailChangeGiveawayPtypePassword=2255 ,
        /// <summary>
        /// 客户端商品库存查询
        /// </summary>
        ClientGoodsStocksView = 2205,
        /// <summary>
        /// 客户端 门店销售查询
        /// </summary>
        ClientSaleBillView=2206 ,
        /// <summary>
        /// 修改会员、
        /// </summary>
        RetailClientVIPModify=2160 ,
        /// <summary>
        /// 增加会员
        /// </summary>
        RetailClientVIPAdd = 2161,
        /// <summary>
        /// 快捷键配置
        /// </summary>
        ShortcutConfig=2182,
        /// <summary>
        /// 副屏配置
        /// </summary>
        ScreenConfig=2183,
        /// <summary>
        /// 打印配置
        /// </summary>
        PrintConfig=2184,
        /// <summary>
        /// 换店配置
        /// </summary>
        StoreChangeConfig=2185,
        /// <summary>
        /// 重建数据库
        /// </summary>
        ClientSystemRebuild=2187 ,
        /// <summary>
        /// 手机客户端新建订货单查看
        /// </summary>
        PosNewRequireOrderView=2269,
        /// <summary>
        /// 手机客户端新建订货单新增
        /// </summary>
        PosNewRequireOrderAdd=2270,
        /// <summary>
        /// 手机客户端新建订货单修改
        /// </summary>
        PosNewRequireOrderModify=2271,
        /// <summary>
        /// 手机客户端新建订货单删除
        /// </summary>
        PosNewRequireOrderDelete=2272,


        /// <summary>
        /// The point-editing codes come in pairs: an even value grants the edit itself, and the
        /// next odd value is its password variant. The pairs cover sale, sale return and exchange,
        /// running from 2273 to 2278 in that order.
        /// </summary>
        RetailSalePointModify = 2273,//零售开单修改商品积分权限
        /// <summary>
        /// This is the password-controlled variant of 2273. Like the other Password members it is a
        /// separate code, so granting one does not imply the other.
        /// </summary>
        RetailSalePointModifyPassword = 2274,//零售开单修改商品积分密码权限
        /// <summary>
        /// This pair, 2275 and 2276, is the sale-return equivalent of the sale pair above.
        /// </summary>
        RetailSaleBackPointModify = 2275,//零售销售退货修改商品积分权限
        /// <summary>
        /// This is the password variant for editing points on a sale return.
        /// </summary>
        RetailSaleBackPointModifyPassword = 2276,//零售销售退货修改商品积分密码权限
        /// <summary>
        /// This pair, 2277 and 2278, is the exchange equivalent. It follows the same order as the
        /// exchange price, discount and benefit codes 2248 to 2255.
        /// </summary>
        RetailChangePointModify = 2277,//零售换货修改商品积分权限
        /// <summary>
        /// This is the password variant for editing points on an exchange. It is the last of the
        /// sequential 22xx codes.
        /// </summary>
        RetailChangePointModifyPassword = 2278,//零售换货修改商品积分密码权限 
        /// <summary>
        /// This value sits far outside the 21xx and 22xx block. Range-based checks over the
        /// permission numbers would miss it, so it has to be tested by its exact value.
        /// </summary>
        VipMemberCardAllStore=4554,   //门店管理 -开通享惠生活-是否允许全店使用
    } 

}
