/*
 * Pulls product property values from the remote API in pages of 30 and upserts them into
 * BF_PTypePropValue for the current company. QueryNeedSyncDataByPager builds each page request
 * from the last sync time, page number and size, and SetTotalRecords reports the response's total
 * count to the paging base class. SaveData turns one page into entities keyed by the remote id and
 * passes them to Save. Save loads only the stored rows whose IDs are in that page, splits the page
 * into updates and inserts, and writes both in one transaction.
 */
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 商品属性值同步
    /// </summary>
    public class PTypePropValueBiz : CommonListPagerSyncBiz<GetPTypePropValuesResponse>
    {
        public override SyncType GetSyncType
        {
            get { return SyncType.PTypePropValue; }
        }

        protected override int QueryPageSize
        {
            // Each page request asks for 30 values, which also bounds the ID list sent to the
            // existence query.
            get { return 30; }
        }

        /// <summary>
        /// The callback is passed unchanged to the base class; this class never calls it.
        /// </summary>
        public PTypePropValueBiz(string companyId, string userToken, Action<int, int> callback)
            : base(companyId, userToken, callback)
        {
        }



        public override WelreraResult<GetPTypePropValuesResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {

            var request = new GetPTypePropValuesRequest();
            request.LastSyncTime = syncStatusEntity.LastSyncTime.ToGmtTimestampDelay();
            request.PageSize = pageSize;
            // pageIndex is sent as-is, so page numbering follows whatever the caller uses.
            request.PageNo = pageIndex;

            var result = ClientExcute(request, userToken);

            return result;
        }



        public override bool SaveData(GetPTypePropValuesResponse result, bool isFullSync)
        {
            if (result == null)
            {
                return false;
            }

            // A page with no values returns false and writes nothing.
            if (result.PTypePropValues == null || result.PTypePropValues.Count == 0)
            {
                return false;
            }

            var propList = new List<PTypePropValueEntity>();
            result.PTypePropValues.ToList().ForEach((propItem) =>
                         {
                             propList.Add(new PTypePropValueEntity()
                             {
                                 FullName = propItem.name,
                                 ID = propItem.id.ToString(),
                                 ModifiedTime = propItem.modifiedTime,
                                 CompanyID = companyId,
                                 Deleted = propItem.deleted,
                                 PropID = Convert.ToInt32(propItem.propid)
                             });
                         });



            Save(propList, isFullSync);
            return true;
        }



        protected override int SetTotalRecords(GetPTypePropValuesResponse result)
        {
            // This is the total across all pages, not the count in this page.
            return result.TotalResults;
        }


        public void Save(List<PTypePropValueEntity> remoteEntitys, bool isFullSync)
        {
            // Collects the IDs of this page so only those rows are looked up.
            IEnumerable<string> ids = remoteEntitys.Select(m => m.ID);

            using (IDbConnection conn = DbCreator.GetOpenConn())
            {

                var updateList = new List<PTypePropValueEntity>();
                var insertList = new List<PTypePropValueEntity>();
                // Existing rows are limited to this company and this page's IDs, reading only Id
                // and ModifiedTime.
                var existsList = GetExistsList(conn, ids).ToList();

                remoteEntitys.ForEach(remoteEntity =>
                {
                    // Matching is by ID; because the ID comes from the remote side, inserts need
                    // no new key.
                    var exitsEntity = existsList.Find(item => item.ID == remoteEntity.ID);

                    if (exitsEntity == null)
                    {
                        insertList.Add(remoteEntity);
                    }
                    else
                    {
                        // Existing rows are overwritten only on a full sync or when the remote
                        // time is strictly later; equal times are skipped.
                        if (isFullSync || remoteEntity.ModifiedTime > exitsEntity.ModifiedTime)
                        {
                            updateList.Add(remoteEntity);

                        }
                    }
                });


                // Updates and inserts share one transaction; a failure rolls back both and
                // rethrows.
                IDbTransaction trans = conn.BeginTransaction();
                try
                {
                    if (updateList.Any())
                    {
                        conn.Update(updateList, trans);
                    }

                    if (insertList.Any())
                    {
                        conn.Insert(insertList, trans);
                    }
                    trans.Commit();

                }
                catch (Exception ex)
                {
                    trans.Rollback();
                    throw ex;
                }


            }
        }


        private IEnumerable<PTypePropValueEntity> GetExistsList(IDbConnection conn, IEnumerable<string> cusids)
        {
            // Dapper expands @ids into one parameter per ID, so the list size sets the parameter
            // count.
            string sql = "select Id,ModifiedTime from BF_PTypePropValue where companyid=@companyid and id in @ids";

            return conn.Query<PTypePropValueEntity>(sql, new
            {
                companyid = companyId,
                ids = cusids
            }, buffered: true);
        }



    }
}
