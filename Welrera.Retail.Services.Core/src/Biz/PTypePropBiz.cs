/*
 * Fetches product property records changed since the last sync from the remote API and upserts
 * them into BF_PTypeProp for the current company. QueryNeedSyncData sends a request stamped with
 * the stored last sync time and the user token. SaveData maps the returned list into entities
 * tagged with companyId and passes them to Save. Save loads the company's stored rows, matches
 * each incoming record by TypeID, gives unmatched records a new Cuid and matched ones the stored
 * ID, then writes updates and inserts in one transaction.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 商品属性同步
    /// </summary>
    public class PTypePropBiz : CommonEntitySyncBiz<PtypePropResponse>
    {
        public PTypePropBiz(string companyId, string userToken)
            : base(companyId, userToken)
        {
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.PTypeProp; }
        }

        public override WelreraResult<PtypePropResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {

            var request = new PtypePropRequest();
            // Only records changed after the stored last sync time are requested;
            // ToGmtTimestampDelay decides the exact value sent.
            request.LastSyncTime = syncStatusEntity.LastSyncTime.ToGmtTimestampDelay();

            var result = ClientExcute(request, userToken);

            return result;
        }



        public override bool SaveData(PtypePropResponse result, bool isFullSync)
        {
            // A null response writes nothing and returns false before any connection is opened.
            if (result == null)
            {
                return false;
            }

            // An empty or missing list also returns false, so the caller can tell nothing was
            // saved.
            if (result.ptypePropList == null || result.ptypePropList.Count == 0)
            {
                return false;
            }

            var propEntitys = new List<PTypePropEntity>();
            result.ptypePropList.ToList().ForEach((prop) =>
            {
                propEntitys.Add(new PTypePropEntity()
                                  {
                                      Enabled = prop.Enabled,
                                      ModifiedTime = prop.ModifiedTime ?? DateTime.MinValue,
                                      CompanyID = companyId,
                                      Remark = prop.Remark,
                                      Title = prop.Title,
                                      TypeID = prop.TypeID
                                  });
            });

            Save(propEntitys, isFullSync);
            return true;
        }


        public void Save(List<PTypePropEntity> remoteEntitys, bool isFullSync)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {

                var updateList = new List<PTypePropEntity>();
                var insertList = new List<PTypePropEntity>();
                // Loads every stored row of this company, reading only Id, TypeID and
                // ModifiedTime, into a list so the per-record Find below does not query again.
                var existsList = GetExistsList(conn).ToList();

                remoteEntitys.ForEach(remoteEntity =>
                {
                    // Records are matched on TypeID because incoming entities carry no ID yet;
                    // Find is a linear scan, so cost grows with stored rows times incoming
                    // records.
                    var exitsEntity = existsList.Find(item => item.TypeID == remoteEntity.TypeID);

                    if (exitsEntity == null)
                    {
                        remoteEntity.ID = Cuid.NewCuid();

                        insertList.Add(remoteEntity);
                    }
                    else
                    {
                        // Example: stored 10:00 and remote 10:05 gives an update; remote 10:00 is
                        // skipped unless isFullSync is true.
                        if (isFullSync || remoteEntity.ModifiedTime > exitsEntity.ModifiedTime)
                        {
                            // Reusing the stored ID makes the update address the existing row
                            // instead of a new one.
                            remoteEntity.ID = exitsEntity.ID;
                            updateList.Add(remoteEntity);

                        }
                    }
                });


                // Updates run before inserts in one transaction; any failure rolls back both and
                // the exception is rethrown to the caller.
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


        private IEnumerable<PTypePropEntity> GetExistsList(IDbConnection conn)
        {
            // Only the three columns used for matching are read; other properties of these
            // entities stay at their defaults.
            string sql = "select Id,TypeID,ModifiedTime from BF_PTypeProp where companyid=@companyid";

            return conn.Query<PTypePropEntity>(sql, new
            {
                companyid = companyId
            }, buffered: true);
        }



    }
}
