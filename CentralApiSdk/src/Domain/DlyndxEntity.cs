using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 单据主表
    /// </summary>
    public class DlyndxEntity : WelreraObject
    {
        /// <summary>
        ///下载时用于负责标识的字段
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// vchcode
        /// </summary>
        public UInt64 Vchcode { get; set; }

        /// <summary>
        /// Profile (account set) the bill belongs to; the same id also appears on each detail line.
        /// </summary>
        public UInt64 ProfileId { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public int VchType { get; set; }

        /// <summary>
        ///仓库  StockID
        /// </summary>
        public UInt64 StoreId { get; set; }

        ///// <summary>
        ///// 仓库名称
        ///// </summary>
        public String OutStoreName { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        public UInt64 EtypeId { get; set; }

        ///// <summary>
        ///// 客户ID
        ///// </summary>
        public String ETypeFullName { get; set; }

        /// <summary>
        /// 审核状态
        /// </summary>
        public bool Auditstate { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 调入仓
        /// </summary>
        public UInt64 InStoreId { get; set; }


        ///// <summary>
        ///// 单据行项目
        ///// </summary>
        public List<DlyTransEntity> lstDetailPTypes { get; set; }


        /// <summary>
        /// 摘要
        /// </summary>
        public string Summary { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 是否是新建单据
        /// </summary>
        public bool IsNewItem { get; set; }

        /// <summary>
        /// 调入仓名称
        /// </summary>
        public String InStoreName { get; set; }
    }
    /// <summary>
    /// 单据明细表
    /// </summary>
    public class DlyTransEntity : WelreraObject
    {
        /// <summary>
        ///下载时用于负责标识的字段
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        ///VchCode
        /// </summary>
        public UInt64 VchCode { get; set; }
        /// <summary>
        /// DlyOrder
        /// </summary>
        public UInt64 DlyOrder { get; set; }

        /// <summary>
        /// ProfileId
        /// </summary>
        public UInt64 ProfileId { get; set; }

        /// <summary>
        /// 商品PTypeID
        /// </summary>
        public UInt64 PtypeId { get; set; }

        /// <summary>
        /// 商品名称 
        /// </summary>
        public String PFullName { get; set; }
        /// <summary>
        /// 商品编码 PTypeCode
        /// </summary>
        public String PTypeCode { get; set; }

        /// <summary>
        /// 商品条码FullBarCode
        /// </summary>
        public String FullBarCode { get; set; }


        ///<summary>
        /// 主单位名称
        ///</summary>
        public String unit1 { get; set; }

        /// <summary>
        /// 属性1值
        /// </summary>
        public String Prop1Value { get; set; }

        /// <summary>
        /// 属性2值
        /// </summary>
        public String Prop2Value { get; set; }

        /// <summary>
        /// 属性3值
        /// </summary>
        public String Prop3Value { get; set; }

        /// <summary>
        /// Prop1ID
        /// </summary>
        public String Prop1ID { get; set; }

        /// <summary>
        /// Prop2ID
        /// </summary>
        public String Prop2ID { get; set; }

        /// <summary>
        /// Prop3ID
        /// </summary>
        public String Prop3ID { get; set; }

        /// <summary>
        /// 商品单位汉字描述
        /// </summary>
        public String PtypeUnit { get; set; }

        /// <summary>
        /// SkuId  DB.MISVipCard.Dlytrans.PtypeId
        /// </summary>
        public UInt64 SkuId { set; get; }

        /// <summary>
        /// 销售数量
        /// </summary>
        public Decimal OutQty { get; set; }

        /// <summary>
        /// 换算数量  
        /// </summary>
        public Decimal OutAssQty { get; set; }

        /// <summary>
        /// 入库数量
        /// </summary>
        public Decimal InQty { get; set; }

        /// <summary>
        /// 换算入库数量
        /// </summary>
        public Decimal InAssQty { get; set; }

        /// <summary>
        /// 主单位 单位设置UnitId
        /// </summary>
        public Int32 Unit { get; set; }

        /// <summary>
        /// 换算率 主单位与零售单位的换算率  URate
        /// </summary>
        public Decimal UnitRate { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public String Comment { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 换算单价
        /// </summary>
        public Decimal AssPrice { get; set; }

        /// <summary>
        /// Bill date repeated on the detail line so a line can be handled without its header.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        ///  单据类型
        /// </summary>
        public int VchType { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public UInt64 StoreId { get; set; }

        /// <summary>
        /// 调入仓
        /// </summary>
        public UInt64 InStoreId { get; set; }

        /// <summary>
        /// 标记是否新建单据
        /// </summary>
        public bool IsNewItem { get; set; }

        /// <summary>
        /// 变动数量  入库
        /// </summary>
        public Decimal InChangeQty { get; set; }

        /// <summary>
        /// 变动数量 出库
        /// </summary>
        public Decimal OutChangeQty { get; set; }

        #region 新商品转换相关
        /// <summary>
        /// 中央库入库数量
        /// </summary>
        public decimal ActualInQty { get; set; }

        /// <summary>
        /// 中央库扣库存数量
        /// </summary>
        public decimal ActualOutQty { get; set; }

        #endregion
    }

    /// <summary>
    /// 商品价格实体，用于云商品与中央商品之间的价格转换
    /// </summary>
    public class PTypePrice : WelreraObject
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public UInt64 ptypeid { get; set; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal retailPrice { get; set; }

        /// <summary>
        /// 优惠价
        /// </summary>
        public decimal bargainPrice { get; set; }

        /// <summary>
        /// 最低价
        /// </summary>
        public decimal minprice { get; set; }
    }
}
