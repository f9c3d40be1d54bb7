/*
 * Wraps PromoDAL and ComboDAL lookups for promotions and combo products, scoped to the company ID
 * given at construction. Each method builds a new DAL with that ID, runs one query and returns its
 * result unchanged. The class itself holds no other state, so the methods can be called in any
 * order. Text filters are trimmed before they are passed on, while IDs and lists are passed as
 * given.
 */
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.ErpPromo;
using System;
using System.Collections.Generic;

namespace Welrera.Retail.BillPlugin.Model
{
    public class PromoBiz
    {
        private string companyId;

        public PromoBiz(string companyid)
        {
            companyId = companyid;
        }

        /// <summary>
        /// 通过条码获取促销单
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public PromotionShowEntity GetPromoModelByMcode(string filter)
        {
            PromoDAL dal = new PromoDAL(companyId);

            // Trimming happens before the barcode lookup, so a code with stray spaces still
            // matches, and a null filter throws here.
            PromotionShowEntity item = dal.GetPromoByMcode(filter.Trim());

            return item;

        }

        /// <summary>
        /// 查询出所有半开单的促销单
        /// </summary>
        /// <returns></returns>
        public IList<PromotionShowEntity> GetAllPromoModels()
        {
            PromoDAL dal = new PromoDAL(companyId);

            IList<PromotionShowEntity> items = dal.GetAllPromoModels();

            return items;

        }
        /// <summary>
        /// 带条件查询
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public IList<PromotionShowEntity> GetPromoModels(string filter)
        {
            PromoDAL dal = new PromoDAL(companyId);

            // Only the trimmed filter reaches the DAL, so leading and trailing spaces never affect
            // the match.
            IList<PromotionShowEntity> items = dal.GetPromoModels(filter.Trim());

            return items;

        }

        /// <summary>
        /// 不是通过条码查询促销单
        /// </summary>
        /// <param name="vchcode"></param>
        /// <returns></returns>
        public PromotionShowEntity GetPromoShowEntity(string vchcode)
        {
            PromoDAL dal = new PromoDAL(companyId);
            // The vchcode is passed untrimmed, unlike the filter-based lookups above.
            PromotionShowEntity item = dal.GetPromoShowEntityByVchcode(vchcode);
            return item;
        }

        /// <summary>
        /// 通过vchcode查询满赠满减条件
        /// </summary>
        /// <param name="vchs"></param>
        /// <returns></returns>
        public List<ComboShowEntity> GetComboShowEntity(List<string> vchs)
        {
            PromoDAL dal = new PromoDAL(companyId);
            // The whole list of vchcodes goes to the DAL in one call, and the resulting combo
            // conditions come back as a single list.
            List<ComboShowEntity> items = dal.GetPromoShowEntitieByVchcodes(vchs);
            return items;
        }
        /// <summary>
        /// 根据Ids批量查询组合商品
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public IList<PTypeComboEntity> GetPtypeComboEntitieByIds(List<ulong> ids)
        {
            // This batch lookup uses ComboDAL rather than PromoDAL, scoped to the same company ID.
            ComboDAL comboDal = new ComboDAL(companyId);
            IList<PTypeComboEntity> items = comboDal.GetComboShowEntitieByIds(ids);
            return items;
        }

        #region 2.0促销

        /// <summary>
        /// 获取所有2.0的促销
        /// </summary>
        /// <returns></returns>
        public IList<RetailPromotionRuleShowEntity> GetAllErpPromoModels()
        {
            // It takes no filter and returns whatever the DAL reports for the 2.0 promotion rules
            // of this company.
            PromoDAL dal = new PromoDAL(companyId);

            IList<RetailPromotionRuleShowEntity> items = dal.GetAllErpPromoModels();

            return items;
        }

        #endregion
    }
}
