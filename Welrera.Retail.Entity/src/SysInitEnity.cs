using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 系统初始化表
    /// </summary>
    [Table("BF_SysInit")]
    public class SysInitEnity
    {
        #region Model

        /// <summary>
        /// ID
        /// </summary>
        [ExplicitKey]
        public string ID
        { get; set; }

        /// <summary>
        /// ProfileId
        /// </summary>
        public string ProfileId
        { get; set; }

        /// <summary>
        /// CompanyName
        /// </summary>
        public string CompanyName
        { get; set; }

        /// <summary>
        /// CompanyId
        /// </summary>
        public string CompanyId
        { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public string StoreId
        { get; set; }

        /// <summary>
        /// PosId
        /// </summary>
        public string POSId
        { get; set; }

        /// <summary>
        /// ModifiedTime
        /// </summary>
        public DateTime ModifiedTime
        { get; set; }
        /// <summary>
        /// 初始化状态(数据同步的处理进度0,1,2,-1)
        /// </summary>
        public int InitStatus
        { get; set; }

        /// <summary>
        /// 产品类型
        /// </summary>
        public int ProductType
        { get; set; }

        /// <summary>
        /// 门店编码
        /// </summary>
        [Write(false)]
        public string StoreCode { set; get; }
        /// <summary>
        /// 机台编码
        /// </summary>
        [Write(false)]
        public string POSCode { set; get; }

        /// <summary>
        /// 设备是否删除
        /// </summary>
        [Write(false)]
        public bool PosIsDeleted { set; get; }

        /// <summary>
        /// 设备是否停用
        /// </summary>
        [Write(false)]
        public bool PosIsStop { set; get; }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Write(false)]
        public string PosName { set; get; }
        /// <summary>
        /// 门店名称
        /// </summary>
        [Write(false)]
        public string StoreName { set; get; }

        #endregion Model
    }
}
