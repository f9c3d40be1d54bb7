using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品实体
    /// </summary>
    public class PType : WelreraObject
    {
        /// <summary>
        /// id
        /// </summary>
        public ulong id { set; get; }

        /// <summary>
        /// 父id
        /// </summary>
        public ulong parid { set; get; }

        /// <summary>
        /// 类型分组
        /// </summary>
        public string typeId { set; get; }

        /// <summary>
        /// 父类分组
        /// </summary>
        public string parTypeId { set; get; }

        /// <summary>
        /// 等级
        /// </summary>
        public int leveal { set; get; }

        /// <summary>
        /// 是否有下级
        /// </summary>
        public int sonnum { set; get; }

        /// <summary>
        /// 所有明晰dezifenlei 个数
        /// </summary>
        public int soncount { set; get; }

        /// <summary>
        /// 是否是分类
        /// </summary>
        public bool isclass { set; get; }

        /// <summary>
        /// 描述
        /// </summary>
        public string usercode { set; get; }

        /// <summary>
        /// 全称
        /// </summary>
        public string fullname { set; get; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { set; get; }

        /// <summary>
        /// 名称首拼
        /// </summary>
        public string namePy { set; get; }

        /// <summary>
        /// 规格
        /// </summary>
        public string standard { set; get; }

        /// <summary>
        /// 类别
        /// </summary>
        public string type { set; get; }
        /// <summary>
        /// 产地
        /// </summary>
        public string area { set; get; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string brand { set; get; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string supplyInfo { set; get; }

        /// <summary>
        /// 单位
        /// </summary>
        public string unit1 { set; get; }

        /// <summary>
        /// 商品条码
        /// </summary>
        public string barcode { set; get; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal retailPrice { set; get; }

        /// <summary>
        /// 优惠价
        /// </summary>
        public decimal bargainPrice { set; get; }

        /// <summary>
        /// 最低售价
        /// </summary>
        public decimal minPrice { set; get; }
        /// <summary>
        /// 邮品优惠价(线上售价)
        /// </summary>
        public decimal mailbargainprice { get; set; }
        /// <summary>
        /// 保税优惠价
        /// </summary>
        public decimal bondedbargainprice { get; set; }
        /// <summary>
        /// 商品金额1
        /// </summary>
        public decimal preprice { get; set; }
        /// <summary>
        /// 商品金额2
        /// </summary>
        public decimal preprice2 { get; set; }
        /// <summary>
        /// 商品金额3
        /// </summary>
        public decimal preprice3 { get; set; }
        /// <summary>
        /// 商品金额4
        /// </summary>
        public decimal preprice4 { get; set; }
        /// <summary>
        /// 商品金额5
        /// </summary>
        public decimal preprice5 { get; set; }
        /// <summary>
        /// 商品金额6
        /// </summary>
        public decimal preprice6 { get; set; }

        /// <summary>
        /// A second run of price slots with underscored names; preprice_6 is a different field from
        /// preprice6 above.
        /// </summary>
        public decimal preprice_6 { get; set; }
        public decimal preprice_7 { get; set; }
        public decimal preprice_8 { get; set; }
        public decimal preprice_9 { get; set; }
        public decimal preprice_10 { get; set; }
        /// <summary>
        /// 启用属性1
        /// </summary>
        public bool prop1_enabled { set; get; }

        /// <summary>
        /// 启用属性2
        /// </summary>
        public bool prop2_enabled { set; get; }

        /// <summary>
        /// 启用属性3
        /// </summary>
        public bool prop3_enabled { set; get; }

        /// <summary>
        /// 款式扩展属性1
        /// </summary>
        public string feature1 { set; get; }

        /// <summary>
        /// 款式扩展属性2
        /// </summary>
        public string feature2 { set; get; }

        /// <summary>
        /// 款式扩展属性3
        /// </summary>
        public string feature3 { set; get; }

        /// <summary>
        /// 款式 图片地址列表,用;隔开
        /// </summary>
        public string pic_url { set; get; }

        /// <summary>
        /// 备注
        /// </summary>
        public string comment { set; get; }

        /// <summary>
        /// 排序索引
        /// </summary>
        public int rowIndex { set; get; }

        /// <summary>
        /// 是否禁用
        /// </summary>
        public bool isstop { set; get; }

        /// <summary>
        /// 删除
        /// </summary>
        public bool deleted { set; get; }

        /// <summary>
        /// 最新编辑时间
        /// </summary>
        public DateTime modifiedTime { set; get; }

        /// <summary>
        /// 款式条码
        /// </summary>
        public string p_barcode { set; get; }

        /// <summary>
        /// 款式条码类型 0-汉王  1-条码
        /// </summary>
        public string p_bartype { set; get; }

        /// <summary>
        /// 创建类型 0-云商城标准商品 1-中台商品 2-波方商品 3-拉手商品 4-打印标签 5-云加盟商店云加盟商品 6-市场POI 7-微店 8-淘宝商品
        /// </summary>
        public int createtype { set; get; }

        /// <summary>
        /// 规格参数
        /// </summary>
        public PTypeVolume volumn { get; set; }

        /// <summary>
        /// Auxiliary product info carried as a separate object.
        /// </summary>
        public PTypeAssInfo AssInfo { get; set; }

        /// <summary>
        /// 品牌id
        /// </summary>
        public ulong BrandId { get; set; }

        /// <summary>
        /// 品牌名称
        /// </summary>
        public string BrandName { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public PTypePics Pics { get; set; }

        /// <summary>
        /// Unitskus
        /// </summary>
        public List<UnitSkuInfo> UnitSkuInfos { get; set; }

        /// <summary>
        /// 多单位价格
        /// </summary>
        public List<UnitPrice> UnitPrice { get; set; }

        /// <summary>
        /// Sku
        /// </summary>
        public List<PTypeSku> Skus { get; set; }

        /// <summary>
        /// Skus的Unit
        /// </summary>
        public List<PTypeUnitSku> UnitSkus { get; set; }

        /// <summary>
        /// 是否是称重商品
        /// </summary>
        public bool isweight { get; set; }
        /// <summary>
        /// 发布到的账套ID
        /// </summary>
        public UInt64 profileid { get; set; }

        /// <summary>
        /// 商品SKU
        /// </summary>
        public IList<PTypeSku> ptypeSkus { get; set; }

        /// <summary>
        /// 商品单位
        /// </summary>
        public IList<PTypeUnit> ptypeUnits { get; set; }

        /// <summary>
        /// 商品单位和Sku的关系
        /// </summary>
        public IList<CentralPTypeUnitSku> ptypeUnitSkus { get; set; }

        /// <summary>
        /// 初始化信息
        /// </summary>
        public List<GoodsStocks> iniGoodsStocksList { get; set; }

        /// <summary>
        /// 淘宝类目
        /// </summary>
        public PTypeTaobaoClass TaobaoClass { get; set; }
        /// <summary>
        /// 价格标准
        /// </summary>
        public decimal recPriceBase { get; set; }
    }

    /// <summary>
    /// 商品SKU
    /// </summary>
    public class PTypeSku : WelreraObject
    {
        /// <summary>
        /// id
        /// </summary>
        public ulong id { set; get; }

        /// <summary>
        /// 商品id
        /// </summary>
        public ulong PtypeId { set; get; }

        /// <summary>
        /// 属性1  颜色
        /// </summary>
        public ulong prop1 { get; set; }

        /// <summary>
        /// 属性2 型号
        /// </summary>
        public ulong prop2 { get; set; }

        /// <summary>
        /// 属性3 尺寸
        /// </summary>
        public ulong prop3 { get; set; }

        /// <summary>
        /// 是否禁用
        /// </summary>
        public bool isstop { get; set; }

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool deleted { get; set; }
        /// <summary>
        /// 账套Id
        /// </summary>
        public ulong profileid { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public bool StockQtyChanged { get; set; }
    }

    /// <summary>
    /// 商品单位(和云商品那边不太一样,把单位抽出来当作一个类)
    /// </summary>
    public class PTypeUnit : WelreraObject
    {
        /// <summary>
        /// Unit id; ucode below is the key that CentralPTypeUnitSku.unit refers to.
        /// </summary>
        public ulong unitid { get; set; }

        /// <summary>
        /// 单位唯一键值

        /// </summary>
        public int ucode { get; set; }

        /// <summary>
        /// 单位名称

        /// </summary>
        public string uname { get; set; }

        /// <summary>
        /// 单位换算率
        /// </summary>
        public decimal urate { get; set; }

        /// <summary>
        /// Barcode for this unit.
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// 优惠价
        /// </summary>
        public decimal bargainPrice { get; set; }

        /// <summary>

        /// 零售价

        /// </summary>

        public decimal retailPrice { get; set; }


        /// <summary>

        /// 最低零售价

        /// </summary>

        public decimal minPrice { get; set; }

        /// <summary>
        /// 账套Id
        /// </summary>
        public ulong profileid { get; set; }

    }

    /// <summary>
    /// 云商品单位和Sku的关系
    /// </summary>
    public class CentralPTypeUnitSku : WelreraObject
    {
        /// <summary>
        /// Id
        /// </summary>
        public ulong id { get; set; }

        /// <summary>
        /// skuId
        /// </summary>
        public ulong skuid { get; set; }

        /// <summary>
        /// 对应的unit唯一键值
        /// </summary>
        public int unit { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string fullbarcode { get; set; }
    }
}
