using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using System;
using System.Collections.Generic;

namespace Welrera.Retail.BillPlugin.Model
{
    public class ComboBiz
    {
        private string companyId;

        public ComboBiz(string companyid)
        {
            companyId = companyid;
        }

        public IList<ComboShowEntity> GetComboModels(string filter)
        {
            ComboDAL dal = new ComboDAL(companyId);

            // The filter is trimmed before the query, so a null filter throws
            // NullReferenceException here rather than reaching the DAL.
            IList<ComboShowEntity> items = dal.GetComboModels(filter.Trim());

            return items;

        }
        /// <summary>
        /// 通过comboId查询
        /// </summary>
        /// <param name="comboId"></param>
        /// <returns></returns>
        public PTypeComboEntity GetComboShowEntity(ulong comboId)
        {
            ComboDAL dal = new ComboDAL(companyId);
            // This is the ulong overload of GetComboModels, and it returns a single combo entity
            // rather than a list.
            PTypeComboEntity item = dal.GetComboModels(comboId);
            return item;
        }
    }
}
