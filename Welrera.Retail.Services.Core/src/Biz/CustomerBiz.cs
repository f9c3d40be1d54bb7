/*
 * Pulls VIP card records from the central API page by page and mirrors them into the local
 * BF_Customer table and its BF_VipUserCard_store store-link table, plus small queries over that
 * table. QueryNeedSyncDataByPager fetches one page of cards changed since the last sync, SaveData
 * maps them to CustomerEntity rows, and Save decides per card between insert, update or skip
 * before writing in one transaction. Store links are deleted for every card on the page and
 * rebuilt from each card's StoreIds, even when the customer row itself is skipped. The remaining
 * methods count rows still flagged for upload and read or rewrite a single customer.
 */
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Welrera.Retail.Services.Core.Biz
{
    public class CustomerBiz : CommonListPagerSyncBiz<GetVipCardsResponse>
    {
        public override SyncType GetSyncType
        {
            get { return SyncType.Customer; }
        }

        protected override int QueryPageSize
        {
            get
            {
                return 200;
            }
        }

        protected override int SetTotalRecords(GetVipCardsResponse result)
        {
            return result.TotalResults;
        }

        public CustomerBiz(string companyId, string userToken = null, Action<int, int> callback = null)
            : base(companyId, userToken, callback)
        {
        }

        public override WelreraResult<GetVipCardsResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {

            var request = new GetVipCardsRequest();
            // Only cards changed after the stored last sync time are requested; the time is
            // converted with ToGmtTimestampDelay into the request's timestamp form.
            request.LastSyncTime = syncStatusEntity.LastSyncTime.ToGmtTimestampDelay();
            request.PageSize = pageSize;

            request.PageNo = pageIndex;
            var result = ClientExcute(request, userToken);
            // Copies the response's error code onto the inherited ErrorCode property before the
            // page is returned.
            this.ErrorCode = result.Response.ErrorCode;
            return result;
        }

        public override bool SaveData(GetVipCardsResponse result, bool isFullSync)
        {
            // Returns false for a missing response or an empty page, so nothing is written; true
            // means the page was handed to Save.
            if (result == null) return false;
            if (result.VipCards == null || result.VipCards.Count == 0) return false;
            List<CustomerEntity> customerList = new List<CustomerEntity>();
            result.VipCards.ToList().ForEach(customer => {
                // Numeric server IDs become strings, and NeedUpload false with a null UploadTime
                // marks each row as already matching the server; ID stays unset here and is filled
                // in by Save.
                customerList.Add(new CustomerEntity
                {
                    Balance = customer.Balance,
                    CardNumber = customer.CardNumber,
                    CardStatus = customer.CardStatus,
                    Deleted = customer.IsDeleted,
                    CardTypeID = customer.CardTypeID.ToString(),
                    CustomerID = customer.VipCardId.ToString(),
                    CustomerName = customer.CustomerName,
                    Discount = customer.Discount,
                    HandOutDate = customer.HandOutDate,
                    HolderID = customer.HolderID,
                    ModifiedTime = customer.ModifiedTime,
                    NeedUpload = false,
                    Number = customer.Number,
                    PhoneNumber = customer.PhoneNumber,
                    Points = customer.Points,
                    CompanyID = companyId,
                    UploadTime = null,
                    ValidDate = customer.ValidDate,
                    EshopName=customer.EshopName,
                    PlatformType=customer.PlatformType,
                    VipMemberId=customer.VipMemberID.ToString(),
                    StoreIds=customer.StoreId
                });
            });
            Save(customerList, isFullSync);
            return true;
        }

        public void Save(List<CustomerEntity> customers, bool isFullSync)
        {
            // Lazy sequence of the page's card IDs, used both to look up existing rows and to
            // clear their store links; it is re-evaluated over the same list each time.
            var cusids = customers.Select(m => m.CustomerID);
            using (var conn = DbCreator.GetOpenConn())
            {
                List<CustomerEntity> updateList = new List<CustomerEntity>();
                List<CustomerEntity> insertList = new List<CustomerEntity>();
                // Only Id, CustomerID and ModifiedTime are loaded for matching rows of this
                // company, which is all the insert-or-update decision needs.
                var existsList = GetExistsList(conn, cusids);
                var vipStoreList = new List<VipCardStoreEntity>();
                customers.ForEach(remoteCustomer =>
                {
                    var localCustomer = existsList.Find(item => item.CustomerID.Equals(remoteCustomer.CustomerID));
                    // Placeholder time written to the log when no local row exists.
                    var modifyTime = "0:0:0:0:0";
                    if (localCustomer != null)
                    {
                        modifyTime = localCustomer.ModifiedTime.ToString();
                    }
                    if (!isFullSync)
                    {
                        // Incremental syncs log the local and remote modification times and the
                        // customer name for every card.
                        Loger.WriteSyncErrorLog("本机修改时间：" + modifyTime + "          远程修改时间" + remoteCustomer.ModifiedTime.ToString()+"    会员名字:"+remoteCustomer.CustomerName);
                    }
                    // A card with no local row gets a new local ID and is inserted.
                    if (localCustomer == null)
                    {
                        remoteCustomer.ID = Cuid.NewCuid();
                        remoteCustomer.NeedUpload = false;

                        insertList.Add(remoteCustomer);
                    }
                    else
                    {
                        // An existing row is overwritten on a full sync or when the remote time is
                        // strictly later; for example local 10:00 and remote 10:00 leaves the row
                        // untouched unless isFullSync is true. The local ID is reused so the
                        // update targets the same row.
                        if (isFullSync || remoteCustomer.ModifiedTime > localCustomer.ModifiedTime)
                        {
                            remoteCustomer.ID = localCustomer.ID;
                            remoteCustomer.NeedUpload = false;

                            updateList.Add(remoteCustomer);
                        }

                    }
                    // Links are built for every card with store IDs, whether its row was inserted,
                    // updated or skipped.
                    if (remoteCustomer.StoreIds !=null&&remoteCustomer.StoreIds.Any())
                    {
                        foreach (var item in remoteCustomer.StoreIds)
                        {
                            var vipStore = new VipCardStoreEntity
                            {
                                Id = Cuid.NewCuid(),
                                StoreId = item,
                                CompanyId = remoteCustomer.CompanyID,
                                VipCardId = remoteCustomer.CustomerID,
                                LocalCusId = remoteCustomer.ID,
                            
                            };
                            // For a skipped card built by SaveData, ID is still empty here, so the
                            // link points at the existing local row's ID.
                            if (string.IsNullOrEmpty(vipStore.LocalCusId))
                            {
                                vipStore.LocalCusId = localCustomer == null ? Cuid.NewCuid() : localCustomer.ID;
                            }
                            vipStoreList.Add(vipStore);
                        }
                    }
                });

                // All writes run inside the try block; on any exception the transaction is rolled
                // back and the exception is rethrown to the caller.
                var dbTransation = conn.BeginTransaction();
                try
                {
                    if (updateList.Any())
                    {
                        conn.Update<List<CustomerEntity>>(updateList);
                    }
                    if (insertList.Any())
                    {
                        conn.Insert(insertList);
                    }
                    // Old links for every card on the page are removed before the new set is
                    // inserted, so a card whose StoreIds is now empty ends up with no links.
                    DeleteVipStores(conn, cusids.ToList());

                    DbHelper.PageInsert(vipStoreList, conn);
                    dbTransation.Commit();
                }
                catch (Exception ex)
                {

                    dbTransation.Rollback();
                    throw ex;
                }

            }
        }

        public void DeleteVipStores(IDbConnection conn,IList<string> cusids)
        {
            var deletesql = @"delete from BF_VipUserCard_store where companyid=@companyid and vipcardid in @ids";
            // Removes this company's store-link rows matched by server card ID in vipcardid.
            conn.ExecuteScalar(deletesql, new { companyid = companyId, ids = cusids });
        }
        public void DeleteVipStoresByLocalIds(IDbConnection conn, IList<string> localids)
        {
            var deletesql = @"delete from BF_VipUserCard_store where companyid=@companyid and localcusid in @ids";
            // Same removal, keyed instead by the local customer ID stored in localcusid.
            conn.ExecuteScalar(deletesql, new { companyid = companyId, ids = localids });
        }

        private List<CustomerEntity> GetExistsList(IDbConnection conn, IEnumerable<string> cusids)
        {
            var existsSql = @"select Id,CustomerID,ModifiedTime from BF_Customer where companyid=@companyid and customerid in @ids";
            return conn.Query<CustomerEntity>(existsSql, new { companyid = companyId, ids = cusids }).ToList();
        }

        /// <summary>
        /// True when this company has at least one customer row flagged NeedUpload = 1.
        /// </summary>
        public bool ExistsNotUploaded()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var sql = @"select count(*) from BF_Customer where companyid=@companyid and NeedUpload=1";
                var count = conn.ExecuteScalar<int>(sql, new { companyid = companyId });
                return count > 0;
            }
        }
        public int ExistsNotUploadedCount()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var sql = @"select count(*) from BF_Customer where companyid=@companyid and NeedUpload=1";
                var count = conn.ExecuteScalar<int>(sql, new { companyid = companyId });
                return count;
            }
        }
        /// <summary>
        /// Counts flagged rows for one local ID, so the result is 0 or 1 when IDs are unique.
        /// </summary>
        public int ExistsNotUploadedCount(string ID)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var sql = @"select count(*) from BF_Customer where companyid=@companyid and NeedUpload=1 and ID=@id";
                var count = conn.ExecuteScalar<int>(sql, new { companyid = companyId,id=ID });
                return count;
            }
        }

        /// <summary>
        /// Dapper.Contrib updates the row matched by the entity's key and writes every mapped
        /// column, not only Points, so the entity should hold the full current row.
        /// </summary>
        public void UpdatePoints(CustomerEntity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Update<CustomerEntity>(entity);
            }
        }

        public CustomerEntity GetCustomerEntity(string iD)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Looks up by local ID without a company filter; properties outside this column
                // list, such as EshopName or VipMemberId, stay at their defaults, and null is
                // returned when no row matches.
                var sql = @"select        ID,CompanyID,Balance,Points,HandOutDate,ValidDate,CardStatus,Deleted,ModifiedTime,NeedUpload,UploadTime,RetryCount,CustomerID,CreatorID,Number,CustomerName,PhoneNumber,CardNumber,HolderID,CardTypeID,Discount from BF_Customer where  ID = @id";
                var customer = conn.QueryFirstOrDefault<CustomerEntity>(sql, new { id = iD });
                return customer;
            }
        }
    }
}
