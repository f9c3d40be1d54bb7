/*
 * Syncs stores and their POS terminals from the remote API, page by page, into BF_Store and
 * BF_POS. SaveData maps each store, with BuildPoses attaching its terminals, and passes the page
 * to Save. Save splits stores into inserts and updates by ID, then the private SaveData writes
 * stores and terminals in one transaction, sending terminals of updated stores through
 * SaveDetails, which decides insert or update per terminal. SaveDetails also refreshes the
 * logged-in user's POS name and code in CurrentAuthHelper.CurrentUser when that terminal is
 * updated. After the writes, StoreDal.CheckStoreStatus is called.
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
    /// 门店pos同步
    /// </summary>
    public class StorePosBiz : CommonListPagerSyncBiz<GetStoresResponse>
    {
        public override SyncType GetSyncType
        {
            get { return SyncType.StorePOS; }
        }

        protected override int SetTotalRecords(GetStoresResponse result)
        {
            // Returns the total store count across all pages reported by the response.
            return result.TotalResults;
        }

        public StorePosBiz(string companyId, string userToken, Action<int, int> callback)
            : base(companyId, userToken, callback)
        {
        }



        public override WelreraResult<CentralApiSdk.Response.GetStoresResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {
            var request = new GetStoresRequest();
            // Each page request carries the last sync time, page size and page number.
            request.LastSyncTime = syncStatusEntity.LastSyncTime.ToGmtTimestampDelay();
            request.PageSize = pageSize;
            request.PageNo = pageIndex;

            var result = ClientExcute(request, userToken);
            return result;
        }



        public override bool SaveData(GetStoresResponse result, bool isFullSync)
        {
            if (result == null)
            {
                return false;
            }

            // A page without stores returns false and writes nothing.
            if (result.StorePoses == null || result.StorePoses.Count == 0)
            {
                return false;
            }

            var storeList = new List<StoreEntity>();
            result.StorePoses.ToList().ForEach((store) =>
            {
                storeList.Add(new StoreEntity()
                                {
                                    ID = store.StoreID.ToString(),
                                    IsDeleted = store.IsDeleted,
                                    IsStop = store.IsStop,
                                    MasterID = store.MasterID.ToString(),
                                    ModifiedTime = store.ModifiedTime,
                                    CompanyID = companyId,
                                    StoreCode = store.StoreCode,
                                    StoreName = store.StoreName,
                                    KTypeId = store.KtypeId.ToString(),
                                    StorePass = store.StorePass,
                                    POSes = BuildPoses(store.POSes, store.StoreID, store.ModifiedTime) //POS
                                });
            });



            Save(storeList, isFullSync);
            return true;
        }


        /// <summary>
        /// 构建门店pos
        /// </summary>
        /// <param name="poses"></param>
        /// <param name="storeId"></param>
        /// <param name="modifiedTime"></param>
        /// <returns></returns>
        private List<POSEntity> BuildPoses(IList<POS> poses, ulong storeId, DateTime modifiedTime)
        {
            var posList = new List<POSEntity>();

            // Null or empty input yields an empty list, so the later AddRange calls never get
            // null.
            if (poses == null || poses.Count == 0)
            {
                return posList;
            }

            poses.ToList().ForEach(pos =>
            {
                posList.Add(new POSEntity
                {
                    ID = pos.ID.ToString(),
                    IsStop = pos.IsStop,
                    IsDeleted = pos.IsDeleted,
                    ModifiedTime = modifiedTime,
                    POSCode = pos.POSCode,
                    POSName = pos.POSName,
                    CompanyID = companyId,
                    StoreID = storeId.ToString()
                });
            });

            return posList;
        }



        public void Save(List<StoreEntity> stores, bool isFullSync)
        {
            // Materialized once so the same ID list feeds the existence query.
            IList<string> ids = stores.Select(m => m.ID).ToList();


            using (IDbConnection conn = DbCreator.GetOpenConn())
            {

                var updateList = new List<StoreEntity>();
                var insertList = new List<StoreEntity>();
                // Loads id and modifiedtime of stored stores whose IDs appear in this page.
                var existsList = GetExistsList(conn, ids);

                stores.ForEach(remoteEntity =>
                {
                    // ID comes from a number's ToString, so calling Equals on it cannot hit null.
                    var exitsEntity = existsList.Find(eitem => remoteEntity.ID.Equals(eitem.ID));

                    if (exitsEntity == null)
                    {
                        insertList.Add(remoteEntity);
                    }
                    else
                    {
                        // A store that is not newer is skipped, and so are its terminals, since
                        // terminals are only written through their store's list.
                        if (isFullSync || remoteEntity.ModifiedTime > exitsEntity.ModifiedTime)
                        {
                            updateList.Add(remoteEntity);

                        }
                    }
                });

                // Stores and terminals are written together before the status check below.
                SaveData(conn, updateList, insertList);

                var storeDal = new Common.Business.StoreDal();
                // Runs after the transaction has finished and outside it.
                storeDal.CheckStoreStatus();
            }
        }

        private void SaveData(IDbConnection conn, List<StoreEntity> updateList, List<StoreEntity> insertList)
        {
            // Store and terminal writes share this transaction; any failure rolls everything back
            // and rethrows.
            IDbTransaction trans = conn.BeginTransaction();
            try
            {
                var details = new List<POSEntity>();

                #region 更新数据库

                if (updateList.Any())
                {
                    // Terminals of updated stores may already exist or be new, so they go through
                    // SaveDetails rather than a plain insert.
                    updateList.ForEach(item => details.AddRange(item.POSes));
                    conn.Update(updateList);
                    SaveDetails(conn, details);
                }
                #endregion

                #region 新增数据库
                if (insertList.Any())
                {
                    var addPoses = new List<POSEntity>();
                    // Terminals of newly inserted stores are all inserted directly without an
                    // existence check.
                    insertList.ForEach(item => addPoses.AddRange(item.POSes));

                    conn.Insert(insertList);
                    conn.Insert(addPoses);
                }
                #endregion
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                throw ex;
            }
        }



        /// <summary>
        /// 门店pos
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="details"></param>
        private void SaveDetails(IDbConnection conn, List<POSEntity> details)
        {

            // Nothing is queried or written when the updated stores carry no terminals.
            if (details.Any())
            {
                List<POSEntity> insertDetailList = new List<POSEntity>();
                List<POSEntity> updateDetailList = new List<POSEntity>();
                var ids = details.Select(m => m.ID).ToList();
                // Loads which of these terminal IDs are already stored, so each one is either
                // updated or inserted.
                List<string> existsDetailsIds = this.GetExistsDetailsList(conn, ids);

                details.ForEach(item =>
                {
                    // List.Contains is a linear scan per terminal.
                    if (existsDetailsIds.Contains(item.ID))
                    {
                        updateDetailList.Add(item);
                    }
                    else
                    {
                        insertDetailList.Add(item);
                    }
                });

                if (updateDetailList.Any())
                {
                    //判断当前pos是否 有更新
                    var deposEntity = updateDetailList.FirstOrDefault(x => x.ID == CurrentAuthHelper.CurrentUser.PosID);
                    // The session values change before the database update, so they stay changed
                    // even if the transaction later rolls back.
                    if (deposEntity != null)
                    {
                        CurrentAuthHelper.CurrentUser.PosName = deposEntity.POSName;
                        CurrentAuthHelper.CurrentUser.PosCode = deposEntity.POSCode;
                    }

                    conn.Update(updateDetailList);
                }

                if (insertDetailList.Any())
                {
                    conn.Insert(insertDetailList);
                }
            }
        }

        private List<StoreEntity> GetExistsList(IDbConnection conn, IEnumerable<string> cusids)
        {
            // Returns only id and modifiedtime, enough for matching and the time comparison.
            string sql = "select id,modifiedtime from BF_Store where id in @ids";

            return conn.Query<StoreEntity>(sql, new
            {
                companyid = companyId,
                ids = cusids
            }, buffered: true).ToList();
        }


        private List<string> GetExistsDetailsList(IDbConnection conn, IEnumerable<string> cusids)
        {
            // Only the id column is read, mapped straight to strings for the Contains check.
            string sql = "select id from BF_POS where  id in @ids";

            return conn.Query<string>(sql, new
            {
                companyid = companyId,
                ids = cusids
            }, buffered: true).ToList();
        }
    }
}
