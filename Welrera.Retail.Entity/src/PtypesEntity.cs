using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 货品实体类
    /// <para>内  容：封装了零售系统基础货品信息的属性</para>
    /// <para>修改时间：2014-08-14 19:10:36</para>
    /// </summary>
    [Serializable]
    [Table("BF_PTypes")]
    public class PtypesEntity
    {
        /// <summary>
        /// Each string key is set to empty rather than left null, so a new instance can be written
        /// or compared before its identifiers are assigned.
        /// </summary>
        public PtypesEntity()
        {
            // Id is an explicit key, so Dapper.Contrib inserts whatever value it holds here; it
            // never generates one.
            this.Id = string.Empty;
            this.CompanyID = string.Empty;
            this.TypeID = string.Empty;
            this.ParID = string.Empty;
        }

        /// <summary>
        /// 主键
        /// </summary>
        [ExplicitKey]
        public string Id { get; set; }
        /// <summary>
        /// 公司编号
        /// </summary>
        public string CompanyID { get; set; }
        /// <summary>
        /// 分类编号
        /// </summary>
        public string TypeID { get; set; }
        /// <summary>
        /// 品牌编号
        /// </summary>
        public string ParID { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        /// 简称
        /// </summary>
        public string ShortName { get; set; }
        /// <summary>
        /// 规则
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
        /// 基本单位
        /// </summary>
        public string Unit1 { get; set; }
        /// <summary>
        /// 零售价
        /// </summary>
        public decimal SalePrice { get; set; }
        /// <summary>
        /// 优惠价
        /// </summary>
        public decimal BargainPrice { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// 是否已停用
        /// </summary>
        public bool IsStop { get; set; }
        /// <summary>
        /// 是否已删除
        /// </summary>
        public bool IsDeleted { get; set; }
        /// <summary>
        /// 货品助记码
        /// </summary>
        public string UserCode { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string P_BarCode { get; set; }
        /// <summary>
        /// 同步时间
        /// </summary>
        public DateTime ModifiedTime { get; set; }
        /// <summary>
        /// 是否启用串号
        /// </summary>
        public int SnEnabled { get; set; }
        /// <summary>
        /// 串号保修期
        /// </summary>
        public int ProtectDays { get; set; }
        /// <summary>
        /// 最低售价
        /// </summary>
        public decimal MinPrice { get; set; }
        /// <summary>
        /// 名称拼音头
        /// </summary>
        public string NamePy { get; set; }
        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand { get; set; }
        /// <summary>
        /// 是否称重
        /// </summary>
        public bool IsWeight { get; set; }
        /// <summary>
        /// 图片地址
        /// </summary>
        public string Pic_url { get; set; }


        /// <summary>
        /// The three child lists are marked Write(false), so inserts and updates on BF_PTypes
        /// ignore them; they stay null until filled by the caller and must be saved through their
        /// own tables.
        /// </summary>
        [Write(false)]
        public List<PTypeUnitSkuEntity> PTypeUnitSkuList { get; set; }
        [Write(false)]
        public List<PtypeSkuEntity> PTypeSkuList { get; set; }

        [Write(false)]
        public List<PtypeUnitSkuBarcodesEntity> PTypeUnitSkuBarcodeList { get; set; }
    }
}
