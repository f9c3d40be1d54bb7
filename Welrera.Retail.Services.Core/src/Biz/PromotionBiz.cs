/*
 * Pulls promotions for one store from the central API page by page and mirrors them, with their
 * detail, plan and store child rows, into local tables. The overrides supply the paged sync base
 * class with the request for a page (QueryNeedSyncDataByPager), the total count (SetTotalRecords)
 * and the persist step (SaveData). SaveData maps API objects into entities and hands them to Save.
 * Save splits them into new and changed promotions by vchcode and modify time. The private
 * SaveData writes both groups on one connection inside a transaction. GetDlyListByVchcodes reads
 * one stored promotion back with its detail rows.
 */
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Welrera.Retail.Common.Utils;


/// <summary>
/// 促销活动同步
/// </summary>
namespace Welrera.Retail.Services.Core.Biz
{
    public class PromotionBiz : CommonListPagerSyncBiz<GetPromosResponse>
    {
        /// <summary>
        /// Kept as text and converted with Convert.ToUInt64 each time a request is built, so a
        /// non-numeric store id throws there.
        /// </summary>
        private string StoreID { get; set; }
        public override SyncType GetSyncType
        {
            get
            {
                // Tags this sync as the promotion header sync.
                return SyncType.PromotionNdx;
            }
        }

        protected override int SetTotalRecords(GetPromosResponse result)
        {
            // The API's overall result count, not the size of this page, is what paging is based
            // on.
            return result.TotalResults;
        }

        public PromotionBiz(string companyId, string userToken, string storeId, Action<int, int> callback)
            : base(companyId, userToken, callback)
        {
            this.StoreID = storeId;
        }

        public override CentralApiSdk.WelreraResult<CentralApiSdk.Response.GetPromosResponse> QueryNeedSyncDataByPager(Entity.SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {
            var request = new GetPromosRequest
            {
                LastSyncTime = syncStatusEntity.LastSyncTime.ToGmtTimestampDelay(),
                PageSize = pageSize,
                PageNo = pageIndex,
                StoreId = Convert.ToUInt64(StoreID),
                LocalVersion=Convert.ToUInt64(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Replace(".",""))
            };
            // The call is made with the user token from the base class, and the response is
            // returned unchanged.
            var result= ClientExcute(request, userToken);
            return result;
        }

        public override bool SaveData(CentralApiSdk.Response.GetPromosResponse result, bool isFullSync)
        {
            // A null response or an empty promo list returns false without touching the database.
            if (result == null)
            {
                return false;
            }
            if (result.Promos==null||result.Promos.Count == 0)
            {
                return false;
            }
            var promos = new List<PromotionNdxEntity>();
            // Each API promo becomes one entity stamped with this company id, with child lists
            // built by the Build helpers; Vchcode is turned into a string so it compares with the
            // string keys read back in Save.
            result.Promos.ToList().ForEach((promo) =>
            {
                promos.Add(new PromotionNdxEntity()
                {
                    AllPos = promo.AllPos,
                    AllPtype = promo.AllPtype,
                    CompanyID = companyId,
                    CreateTime = promo.CreateTime,
                    IsStop = promo.IsStop,
                    MCode = promo.MCode,
                    ModifyTime = promo.ModifiedTime,
                    Number = promo.Number,
                    PromoDays = promo.PromoDays,
                    PromdlyList = BuildDlyList(promo.PromdlyList),
                    PromoDayType = promo.PromoDayType,
                    PromoEndDate = promo.PromoEndDate,
                    PromoEndTIme = promo.PromoEndTIme,
                    PromoStartDate = promo.PromoStartDate,
                    PromoStartTime = promo.PromoStartTime,
                    PromPlanList = BuildPlanList(promo.PromPlanList),
                    PromoStoreList = BuildStoreList(promo.StoreList),
                    ResultType = promo.ResultType,
                    Stores = promo.Stores,
                    Type = promo.Type,
                    UseDate = promo.UseDate,
                    UseTime = promo.UserTime,
                    VipuseType = promo.VipuseType,
                    Vchcode = promo.Vchcode.ToString(),
                    Name = promo.Name,
                    Deleted = promo.Deleted,
                    Limitptypecount = promo.Limitptypecount
                });
            });
            // True is returned only after Save finishes; any database exception from Save
            // propagates to the caller.
            Save(promos, isFullSync);
            return true;
        }

        /// <summary>
        /// Null or empty input yields an empty list, never null, so the AddRange calls in the
        /// private SaveData always receive a list; numeric ids and order values are stored as
        /// strings.
        /// </summary>
        private List<PromotiondlyEntity> BuildDlyList(List<CentralApiSdk.Domain.PromotiondlyEntity> dlyList)
        {
            var result = new List<PromotiondlyEntity>();
            if (dlyList!=null&&dlyList.Any())
            {
                dlyList.ForEach(dly =>
                {
                    result.Add(new PromotiondlyEntity()
                    {
                        CompanyID = companyId,
                        Discount = dly.Discount,
                        Dlyorder = dly.Dlyorder.ToString(),
                        Num = dly.Num,
                        GiveawayId = dly.GiveawayId.ToString(),
                        GiveawayNum = dly.GiveawayNum,
                        GiveawayPrice = dly.GiveAwayPrice,
                        Summary = dly.Summary,
                        Preference = dly.Preference,
                        Total = dly.Total,
                        Vchcode = dly.Vchcode.ToString()

                    });
                });
            }
            return result;

        }

        private List<PromotionPlanEntity> BuildPlanList(List<CentralApiSdk.Domain.PromotionPlanEntity> planList)
        {
            var result = new List<PromotionPlanEntity>();
            if (planList != null && planList.Any())
            {
                planList.ForEach(plan =>
                {
                    // A Unit of 0 from the API is stored as 1, e.g. Unit 0 gives 1 and Unit 3
                    // stays 3; Comment is always empty.
                    result.Add(new PromotionPlanEntity()
                    {
                        CompanyID = companyId,
                        PlanId = plan.PlanId.ToString(),
                        Comment = string.Empty,
                        Num = plan.Num,
                        Price = plan.Price,
                        PtypeId = plan.PtypeId.ToString(),
                        Total = plan.Total,
                        Vchcode = plan.Vchcode.ToString(),
                        Unit=plan.Unit==0?1:plan.Unit

                    });
                });
            }
            return result;

        }

        /// <summary>
        /// Same pattern as the other builders: one row per API store entry, ids converted to
        /// strings, empty list on null input.
        /// </summary>
        private List<PromotionStoresEntity> BuildStoreList(List<CentralApiSdk.Domain.PromotionStoresEntity> spStoreList)
        {
            var result = new List<PromotionStoresEntity>();
            if (spStoreList != null && spStoreList.Any())
            {
                spStoreList.ForEach(plan =>
                {
                    result.Add(new PromotionStoresEntity()
                    {
                        CompanyID = companyId,
                        Id = plan.Id.ToString(),
                        StoreId = plan.StoreId.ToString(),
                        Vchcode = plan.Vchcode.ToString()
                    });
                });
            }
            return result;

        }
        public void Save(List<PromotionNdxEntity> promos, bool isFullSync)
        {
            // Evaluated lazily, so the vchcode list is built when GetExistsList runs its query.
            var remoteVchs= promos.Select(m => m.Vchcode.ToString());
            using (var conn = DbCreator.GetOpenConn())
            {
                //查询现有表
                var updateList = new List<PromotionNdxEntity>();
                var insertList = new List<PromotionNdxEntity>();

                // Only vchcode and modify time are read, which is all the insert-or-update
                // decision needs.
                var existsList = GetExistsList(conn, remoteVchs);
                promos.ForEach(remoteEntity =>
                {
                    // Each incoming promo is matched by a linear search over the rows already
                    // stored for this page.
                    var findItem = existsList.Find(eitem => remoteEntity.Vchcode.Equals(eitem.Vchcode));
                    // A promo with no stored row goes to the insert list.
                    if (findItem == null)
                    {
                        insertList.Add(remoteEntity);
                    }
                    else if (isFullSync || remoteEntity.ModifyTime > findItem.ModifyTime)
                    {
                        updateList.Add(remoteEntity);
                    }
                });

                // Both lists are written on the same open connection that was used for the lookup.
                SaveData(conn, updateList, insertList);
            }


        }


        /// <summary>
        /// Updated promotions keep their header row but have all detail, plan and store rows
        /// deleted and reinserted, so child rows dropped remotely disappear locally; the deletes
        /// run before the reinserts so the new rows are not removed.
        /// </summary>
        private void SaveData(IDbConnection conn, List<PromotionNdxEntity> updateList, List<PromotionNdxEntity> insertList)
        {
            // Every write below sits between this transaction's start and its Commit; any
            // exception rolls back and is rethrown to Save's caller.
            var tran = conn.BeginTransaction();
            try
            {
                var needUpdateDlys = new List<PromotiondlyEntity>();
                var needUpdatePlans = new List<PromotionPlanEntity>();
                var needUpdateStores = new List<PromotionStoresEntity>();
                var updateVchs = new List<string>();
                if (updateList.Any())
                {
                    // Children are gathered from each promo before the header update so they can
                    // be rewritten in bulk afterwards.
                    foreach (var item in updateList)
                    {
                        needUpdateDlys.AddRange(item.PromdlyList);
                        needUpdateStores.AddRange(item.PromoStoreList);
                        needUpdatePlans.AddRange(item.PromPlanList);
                        updateVchs.Add(item.Vchcode);
                    }
                    // Dapper.Contrib updates each header row by the entity's key.
                    conn.Update(updateList);
                    //删除dly表记录
                    DeleteDlysList(conn, updateVchs);
                    //删除plan表记录
                    DeletePlansList(conn, updateVchs);
                    //删除PromoStores表记录
                    DeletePromoStoreList(conn, updateVchs);
                    // Detail and plan rows go through the paged insert helper, while store rows
                    // use a single Contrib Insert call.
                    DbHelper.PageInsert(needUpdateDlys, conn);
                    DbHelper.PageInsert(needUpdatePlans, conn);
                    conn.Insert(needUpdateStores);

                }

                if (insertList.Any())
                {
                    var addDlys = new List<PromotiondlyEntity>();
                    // Children of new promotions are collected first and inserted after their
                    // headers.
                    insertList.ForEach(item => addDlys.AddRange(item.PromdlyList));
                    var addPlans = new List<PromotionPlanEntity>();
                    insertList.ForEach(item => addPlans.AddRange(item.PromPlanList));
                    var stores = new List<PromotionStoresEntity>();
                    insertList.ForEach(item => stores.AddRange(item.PromoStoreList));
                    conn.Insert(insertList);

                    DbHelper.PageInsert(addDlys, conn);
                    DbHelper.PageInsert(addPlans, conn);
                    conn.Insert(stores);
                }
                tran.Commit();
            }
            catch (Exception e)
            {
                tran.Rollback();
                throw e;
            }
        }

        /// <summary>
        /// Dapper expands the vchs sequence into one parameter per value for the IN clause.
        /// </summary>
        private List<PromotionShowEntity> GetExistsList(IDbConnection conn, IEnumerable<string> vchs)
        {

            var sql = "select vchcode,modifytime from BF_Promotionndx where  vchcode in @vchs";
            return conn.Query<PromotionShowEntity>(sql, new { companyId, vchs }).ToList();
        }

        /// <summary>
        /// Removes detail rows for the given vchcodes through the paged delete helper, passing the
        /// company id alongside.
        /// </summary>
        private List<string> DeleteDlysList(IDbConnection conn, IList<string> vchs)
        {
            var sql = "delete from Bf_PromotionDly where  vchcode in @vchs";
            return DbHelper.PageDeleteWithTwoParam(vchs.ToList(), conn, sql,companyId);
        }

        /// <summary>
        /// Removes plan rows for the given vchcodes in this company through the paged delete
        /// helper.
        /// </summary>
        private List<string> DeletePlansList(IDbConnection conn, IList<string> vchs)
        {
            var sql = "delete from BF_PromotionPlan where companyid=@companyid and vchcode in @vchs";
            return DbHelper.PageDeleteWithTwoParam(vchs.ToList(), conn, sql, companyId);
        }

        /// <summary>
        /// Removes store rows for the given vchcodes in this company in one statement.
        /// </summary>
        private List<string> DeletePromoStoreList(IDbConnection conn, IList<string> vchs)
        {
            var sql = "delete from BF_PromotionStores where companyid=@companyid and vchcode in @vchs";
            return conn.Query<string>(sql, new { companyid = companyId, vchs }).ToList();
        }
        /// <summary>
        /// 根据促销vchcode查询促销
        /// </summary>
        public PromotionShowEntity GetDlyListByVchcodes(string vch)
        {
            // Returns the header of one promotion in this company with its detail rows attached;
            // when no header exists an empty new entity is returned instead of null.
            PromotionShowEntity result = null;
            using (var conn = DbCreator.GetOpenConn())
            {
                var sql = "select * from BF_Promotionndx where companyId=@companyid and vchcode = @vch";
                result= conn.QueryFirstOrDefault<PromotionShowEntity>(sql, new { companyid = companyId, vch });
                if (result != null)
                {
                    // Detail rows are loaded only after a header is found, using the same company
                    // and vchcode filter.
                    var sqlDly = "select pd.*  from Bf_PromotionDly  pd where companyId=@companyid and vchcode = @vch";
                    result.PromoShowDlyList = conn.Query<PromotionDlyShowEntity>(sqlDly, new { companyid = companyId, vch }).ToList();
                }
                else
                {
                    return new PromotionShowEntity();
                }
                return result;
            }
        }
      
    }
}
