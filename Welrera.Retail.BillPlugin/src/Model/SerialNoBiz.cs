/*
 * Resolves serial numbers for retail sales and returns. It asks the central service through
 * SerialnoBiz and, for a single serial, then loads the matching product locally via PtypeDAL.
 * Remote requests are scoped by store ID only, while the constructor's company ID is used for the
 * local product lookup. Each method returns null, not an empty list, when the service reports an
 * error or finds nothing, so callers must check for null.
 */
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core;
using Welrera.Retail.Services.Core.Biz;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.BillPlugin.Model
{
    public class SerialNoBiz
    {
        string companyId;
        public SerialNoBiz(string companyId)
        {
            this.companyId = companyId;
        }

        public PtypeShowEntity GetPtypeBySnno(ulong storeId, string snno, VchTypes orderType)
        {
            ulong ptypeId = 0;
            SnnoTypeEnum snnoType = SnnoTypeEnum.Unknow;
            string mainSnno = string.Empty;
            string sn1 = string.Empty;
            string sn2 = string.Empty;
            // The order type picks the endpoint: RetailBill uses the sale lookup and
            // RetailBackBill the refund lookup. Any other type makes no remote call, so ptypeId
            // stays 0 and the serial fields stay empty when the local lookup runs.
            if (orderType == VchTypes.RetailBill)
            {
                GetPtypeBySnnoRequest request = new GetPtypeBySnnoRequest()
                {
                    StoreId = storeId,
                    Snno = snno
                };
                SerialnoBiz snoBiz = new SerialnoBiz();
                var result = snoBiz.GetPtypeBySnno(request);
                // An error, a missing product or a product ID of 0 ends the method with null
                // before any local query.
                if (result.IsError || result.Response.Ptype == null || result.Response.Ptype.ID == 0)
                    return null;
                ptypeId = result.Response.Ptype.ID;
                snnoType = (SnnoTypeEnum)result.Response.Ptype.SnnoType;
                mainSnno = result.Response.Ptype.Snno;
                sn1 = result.Response.Ptype.Sn1;
                sn2 = result.Response.Ptype.Sn2;
            }
            else if (orderType == VchTypes.RetailBackBill)
            {
                GetRefundPtypeBySnnoRequest request = new GetRefundPtypeBySnnoRequest()
                {
                    StoreId = storeId,
                    Snno = snno
                };
                SerialnoBiz snoBiz = new SerialnoBiz();
                var result = snoBiz.GetRefundPtypeBySnno(request);
                if (result.IsError || result.Response.Ptype == null || result.Response.Ptype.ID == 0)
                    return null;
                ptypeId = result.Response.Ptype.ID;
                snnoType = (SnnoTypeEnum)result.Response.Ptype.SnnoType;
                mainSnno = result.Response.Ptype.Snno;
                sn1 = result.Response.Ptype.Sn1;
                sn2 = result.Response.Ptype.Sn2;
            }
            PtypeDAL ptypeDa = new PtypeDAL(companyId);
            // The service supplies only the product ID and serial details; the full product comes
            // from local data, and null is returned if it is not found there.
            var entity = ptypeDa.GetPTypeByIdWithLimit(ptypeId);
            if (entity != null)
            {
                // Snno keeps the scanned input as entered, while MainSnno holds the serial the
                // service returned, so the two may differ. SnnoType is the service's integer cast
                // to SnnoTypeEnum.
                entity.Snno = snno;
                entity.SnnoType = snnoType;
                entity.MainSnno = mainSnno;
                entity.Sn1 = sn1;
                entity.Sn2 = sn2;
            }

            return entity;
        }

        public IList<string> GetInStockSnnos(ulong storeId, IList<string> snnos)
        {
            CheckSnnoUsedTypeRequest request = new CheckSnnoUsedTypeRequest()
            {
                StoreId = storeId,
                Snnos = snnos
            };
            SerialnoBiz snoBiz = new SerialnoBiz();
            var result = snoBiz.GetInStockSnnos(request);
            // Only serials the service lists as in stock come back; an empty answer is reported as
            // null, the same as an error.
            if (result.IsError || result.Response.InStockSnnos == null || !result.Response.InStockSnnos.Any())
                return null;
            return result.Response.InStockSnnos;
        }

        public IList<SerialnoStockEntity> GetSnnoList(VchTypes vchTypes, ulong storeId, IList<string> snnos)
        {
            GetSnnosRequest request = new GetSnnosRequest()
            {
                VchType = (CentralApiSdk.Domain.ApiVchTypes)vchTypes,
                StoreId = storeId,
                Snnos = snnos
            };
            SerialnoBiz snoBiz = new SerialnoBiz();
            var result = snoBiz.GetSnnoList(request);
            if (result.IsError || result.Response.SnnoList == null || !result.Response.SnnoList.Any())
                return null;

            IList<SerialnoStockEntity> snoStockList = new List<SerialnoStockEntity>();
            foreach (var sno in result.Response.SnnoList)
            {
                // Numeric IDs from the service are stored as strings in the local entity.
                snoStockList.Add(new SerialnoStockEntity()
                {
                    Id = sno.Id.ToString(),
                    PTypeId = sno.PTypeId.ToString(),
                    KTypeId = sno.KTypeId.ToString(),
                    SnNo = sno.SnNo,
                    SnRemark = sno.SnRemark,
                    UsedType = sno.UsedType,
                    Sn1 = sno.Sn1,
                    Sn2 = sno.Sn2
                });
            }

            return snoStockList;
        }
    }
}
