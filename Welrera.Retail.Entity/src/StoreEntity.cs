using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 门店实体
    /// <para>内  容：封装了门店信息相关的属性</para>
    /// <para>修改时间：2014-12-12</para>
    /// </summary>
    [Table("BF_Store")]
    public class StoreEntity
    {
        #region
        /// <summary>
        /// ID
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }
        /// <summary>
        /// CompanyID
        /// </summary>
        public string CompanyID { get; set; }
        /// <summary>
        /// StoreName
        /// </summary>
        public string StoreName { get; set; }
        /// <summary>
        /// StoreCode
        /// </summary>
        public string StoreCode { get; set; }
        /// <summary>
        /// IsStop
        /// </summary>
        public bool IsStop { get; set; }
        /// <summary>
        /// IsDeleted
        /// </summary>
        public bool IsDeleted { get; set; }
        /// <summary>
        /// MasterID
        /// </summary>
        public string MasterID { get; set; }
        /// <summary>
        /// STOREID
        /// </summary>
        public string KTypeId { get; set; }
        /// <summary>
        /// 登录密码
        /// </summary>
        public string StorePass { get; set; }
        /// <summary>
        /// 门店助记码
        /// </summary>
        [Write(false)]
        public string ShortcutName { get; set; }
        /// <summary>
        /// 门店下的机台列表
        /// </summary>
        [Write(false)]
        public List<POSEntity> POSes { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifiedTime { get; set; }
        #endregion
    }
}
