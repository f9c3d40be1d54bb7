using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Common.Business.Entity
{
    /// <summary>
    /// 门店实体
    /// </summary>
    [Table("BF_Store")]
    public class StorePassEntity
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public string CompanyID { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string StoreName { get; set; }

        /// <summary>
        /// 启用期初
        /// </summary>
        public string StorePass { get; set; }

    }


}
