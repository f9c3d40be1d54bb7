using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品
    /// </summary>
    public class WxPTypeEntity : WelreraObject
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 路径码
        /// </summary>
        public string TypeID { get; set; }

        /// <summary>
        /// 父编号
        /// </summary>
        public string ParID { get; set; }

        /// <summary>
        /// 父路径码
        /// </summary>
        public string ParTypeId { get; set; }

        /// <summary>
        /// 层级
        /// </summary>
        public int Leveal { get; set; }

        /// <summary>
        /// 当前层序号
        /// </summary>
        public int SonNum { get; set; }

        /// <summary>
        /// 子节点数量
        /// </summary>
        public int SonCount { get; set; }

        /// <summary>
        /// 是否分类
        /// </summary>
        public bool IsClass { get; set; }

        /// <summary>
        /// 全称
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string Standard { get; set; }

        /// <summary>
        /// 型号
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 产地
        /// </summary>
        public string Area { get; set; }

        /// <summary>
        /// 供应信息
        /// </summary>
        public string SupplyInfo { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public string Unit1 { get; set; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal SalePrice { get; set; }

        /// <summary>
        /// 成交价
        /// </summary>
        public decimal BargainPrice { get; set; }

        /// <summary>
        /// 低售价
        /// </summary>
        public decimal MinPrice { get; set; }

        /// <summary>
        /// 毛重
        /// </summary>
        public decimal Weight { get; set; }

        /// <summary>
        /// 独立显示颜色
        /// </summary>
        public bool Prop1_enabled { get; set; }

        /// <summary>
        /// 独立显示尺码
        /// </summary>
        public bool Prop2_enabled { get; set; }

        /// <summary>
        /// 独立显示杯型
        /// </summary>
        public bool Prop3_enabled { get; set; }

        /// <summary>
        /// 属性设置
        /// </summary>
        public string PropFullName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 图片连接
        /// </summary>
        public string Pic_url { get; set; }

        /// <summary>
        /// 停用
        /// </summary>
        public bool IsStop { get; set; }

        /// <summary>
        /// 删除
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// 当前层序号
        /// </summary>
        public int Rowindex { get; set; }

        /// <summary>
        /// 商品条形码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 打包条形码
        /// </summary>
        public string P_Barcode { get; set; }

        /// <summary>
        /// 打包条形码类型
        /// </summary>
        public string P_Bartype { get; set; }

        /// <summary>
        /// 拼音码
        /// </summary>
        public string NamePy { get; set; }

        /// <summary>
        /// 核算实体
        /// </summary>
        public ulong Profileid { get; set; }

        /// <summary>
        /// 多规格
        /// </summary>
        public List<PTypeSkuEntity> PTypeSKUS { get; set; }

        /// <summary>
        /// 商品多单位
        /// </summary>
        public List<PTypeUnitSku> PTypeUnitSKUS { get; set; }

        /// <summary>
        /// 商品多单位
        /// </summary>
        public List<PTypeWxUnitSku> PTypeWxUnitSKUS { get; set; }

        /// <summary>
        /// 编辑时间
        /// </summary>
        public DateTime ModifiedTime { get; set; }

        /// <summary>
        /// 屏蔽单品序列号
        /// </summary>
        public int SnEnabled { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get; set; }

        /// <summary>
        /// 称重商品
        /// </summary>
        public bool IsWeight { get; set; }

        /// <summary>
        /// 序列号类型
        /// </summary>
        public SnnoTypeEnum SnnoType { get; set; }

        /// <summary>
        /// 序列号值
        /// </summary>
        public string Snno { get; set; }

        /// <summary>
        /// 日期序列号开始值
        /// </summary>
        public string Sn1 { get; set; }

        /// <summary>
        /// 数字序列号及增量
        /// </summary>
        public string Sn2 { get; set; }
    }
}
