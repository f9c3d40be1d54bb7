/*
 * Maps a row of BF_VipUserCard_store that pairs a VIP card with a store through Dapper.Contrib.
 * StoreName is Write(false) and is skipped on writes, but LocalCusId is persisted.
 */
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 卡门店表
    /// </summary>
    [Table("BF_VipUserCard_store")]
    public class VipCardStoreEntity
    {
        #region Model
        [ExplicitKey]
        public string Id
        { get; set; }
        public string CompanyId
        { get; set; }
        /// <summary>
        /// StoreId is a ulong, while the other keys here are strings.
        /// </summary>
        public ulong StoreId
        { get; set; }
        public string VipCardId
        { get; set; }

        #endregion Model

        #region Extend

        /// <summary>
        /// 门店名称
        /// </summary>
        [Write(false)]
        public string StoreName { get; set; }

        /// <summary>
        /// 本地客户ID
        /// </summary>
        public string LocalCusId { get; set; }

        #endregion

    }
}
