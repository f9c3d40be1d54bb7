/*
 * Records a stored-value fee amount for the current company and work shift: the entity is built
 * here and passed to PreStoreFeeDB for insertion.
 */
using System;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.BillPlugin.DB;

namespace Welrera.Retail.BillPlugin.Model
{
    public class PreStoreFeeBiz
    {
        string companyId = string.Empty;
        public PreStoreFeeBiz()
        {
            // The company id is captured once at construction, so CurrentUser must already be set;
            // the work id is read again at each insert.
            companyId =CurrentAuthHelper.CurrentUser.CompanyID;
        }

        /// <summary>
        /// 插入储值的收费金额
        /// </summary>
        /// <param name="total"></param>
        public void InsertStoreFee(decimal total)
        {
            PreStoreFeeEntity entity = new PreStoreFeeEntity();
            entity.ID = Cuid.NewCuid();
            entity.CompanyID = companyId;
            
            entity.WorkID = CurrentAuthHelper.CurrentUser.WorkId;
            entity.Total = total;
            entity.CreateTime = DateTime.Now;
            new PreStoreFeeDB().InsertStoreFee(entity);
        }
    }
}
