/*
 * Downloads promotion rules for one store, page by page, and mirrors them into local tables. The
 * paging base calls QueryNeedSyncDataByPager for each page and takes the record count from
 * SetTotalRecords. SaveData maps each returned promotion and its product, store and discount-way
 * children to local entities stamped with the company id. Save then decides, rule by rule, whether
 * to insert, replace or skip it. Replacing a rule deletes its children by rule id and inserts the
 * new ones within one transaction. GetDlyListByVchcodes separately reads a promotion header and
 * its detail lines by voucher code.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.ErpPromo;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Welrera.Retail.Services.Core.Biz
{
    public class ErpPromotionBiz : CommonListPagerSyncBiz<ErpPromosResponse>
    {
        private string StoreID { get; set; }

        public override SyncType GetSyncType
        {
            get { return SyncType.Promotion; }
        }

        /// <summary>
        /// Gives the paging base the total record count reported in the response.
        /// </summary>
        protected override int SetTotalRecords(ErpPromosResponse result)
        {
            return result.TotalResults;
        }

        public ErpPromotionBiz(string companyId, string userToken, string storeId, Action<int, int> callback = null)
            : base(companyId, userToken, callback)
        {
            // The store id is kept as text and only parsed when a request is built.
            StoreID = storeId;
        }

        /// <summary>
        /// 执行请求.
        /// </summary>
        public override WelreraResult<ErpPromosResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity,
            int pageIndex, int pageSize)
        {
            ErpPromosRequest syncRequest = new ErpPromosRequest();
            // Only changes after the stored last sync time are requested, converted by
            // TimeHelper.ToGmtTimestampDelay.
            syncRequest.LastSyncTime = TimeHelper.ToGmtTimestampDelay(syncStatusEntity.LastSyncTime);
            syncRequest.PageSize = pageSize;
            syncRequest.PageNo = pageIndex;
            // StoreID must be numeric: Convert.ToUInt64 throws on other text, and a null id
            // converts to 0.
            syncRequest.StoreId = Convert.ToUInt64(StoreID);
            syncRequest.LocalVersion = Convert.ToUInt64(Assembly.GetExecutingAssembly().GetName().Version.ToString().Replace(".",""));
            var result = ClientExcute(syncRequest, this.userToken);
            return result;
        }
        /// <summary>
        /// 将接口回调数据保存到实体列表中
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public override bool SaveData(ErpPromosResponse result, bool isFullSync)
        {
            List<RetailPromotionRule> promos;
            // A null response, or one with no promotions, returns false and writes nothing.
            if (result == null)
                return false;
            if (result.Promos == null || result.Promos.Count == 0)
                return false;
            promos = new List<RetailPromotionRule>();
            result.Promos.ToList().ForEach(promo =>
            {
                // Every rule and child gets this instance's company id parsed as UInt64, so a
                // non-numeric company id throws here before anything is saved.
                promos.Add(new RetailPromotionRule()
                {
                    CanVipDiscount = promo.CanVipDiscount,
                    CompanyId = Convert.ToUInt64(this.companyId),
                    CreateTime = promo.CreateTime,
                    EndTime = promo.EndTime,
                    Id = promo.Id,
                    InputNo = promo.InputNo,
                    IsAllPtype = promo.IsAllPtype,
                    IsStop = promo.IsStop,
                    IsVipMember = promo.IsVipMember,
                    ModifyTime = promo.ModifyTime,
                    RuleName = promo.RuleName,
                    RuleType = promo.RuleType,
                    StartTime = promo.StartTime,
                    UserCode = promo.UserCode,
                    WayType = promo.WayType,
                    Promodays = promo.PromoDays,
                    RuleBusiness = promo.RuleBusiness,
                    Rulesort = promo.RuleSort,
                    LimitPtypeCount = promo.LimitPtypeCount,
                    PromotionPtypes = this.BuildPromoPtypeList(promo.PromotionPtypes),
                    PromotionStores = this.BuildStoreList(promo.PromotionStores),
                    PromotionWay = this.BuildWayList(promo.PromotionWay)
                });
            });

            Save(promos, isFullSync);
            return true;
        }

        /// <summary>
        /// Each builder returns an empty list for null or empty input, so the AddRange calls in the
        /// transactional save never receive null.
        /// </summary>
        private List<RetailPromotionPtype> BuildPromoPtypeList(List<CentralApiSdk.Domain.RetailPromotionPtype> ptypeList)
        {
            List<RetailPromotionPtype> result = new List<RetailPromotionPtype>();
            if (ptypeList != null && ptypeList.Any())
            {
                ptypeList.ForEach(dly =>
                {
                    result.Add(new RetailPromotionPtype
                    {
                        CompanyId = Convert.ToUInt64(this.companyId),
                        Id = dly.Id,
                        OptimalPrice = dly.OptimalPrice,
                        PtypeId = dly.PtypeId,
                        RuleId = dly.RuleId
                    });
                });
            }
            return result;
        }

        private List<RetailPromotionWay> BuildWayList(List<CentralApiSdk.Domain.RetailPromotionWay> ways)
        {
            List<RetailPromotionWay> result = new List<RetailPromotionWay>();
            if (ways != null && ways.Any())
            {
                ways.ForEach(way =>
                {
                    result.Add(new RetailPromotionWay
                    {
                        CompanyId =Convert.ToUInt64( this.companyId),
                        Id = way.Id,
                        Discount = way.Discount,
                        LimitTotalNum = way.LimitTotalNum,
                        LimitTotalPrice = way.LimitTotalPrice,
                        Message = way.Message,
                        Preference = way.Preference,
                        Ruleid = way.Ruleid
                    });
                });
            }
            return result;
        }

        private List<RetailPromotionStores> BuildStoreList(List<CentralApiSdk.Domain.RetailPromotionStores> spStoreList)
        {
            List<RetailPromotionStores> result = new List<RetailPromotionStores>();
            if (spStoreList != null && spStoreList.Any())
            {
                spStoreList.ForEach(store =>
                {
                    result.Add(new RetailPromotionStores
                    {
                        CompanyId = Convert.ToUInt64(this.companyId),
                        Id = store.Id,
                        Ruleid = store.Ruleid,
                        Storeid = store.Storeid
                    });
                });
            }
            return result;
        }
        /// <summary>
        /// 保存到实体列表和本地数据库中.
        /// </summary>
        /// <param name="promos"></param>
        /// <param name="isFullSync"></param>
        public void Save(List<RetailPromotionRule> promos, bool isFullSync)
        {
            // idList is a deferred query; it is enumerated only when GetExistsList passes it as
            // the IN parameter.
            var idList = promos.Select(m => m.Id.ToString());
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                List<RetailPromotionRule> updateList = new List<RetailPromotionRule>();
                List<RetailPromotionRule> insertList = new List<RetailPromotionRule>();
                List<RetailPromotionRuleShowEntity> existsList = GetExistsList(conn, idList);
                promos.ForEach(remoteEntity =>
                {
                    RetailPromotionRuleShowEntity existEntity = existsList.Find(eitem => remoteEntity.Id.Equals(eitem.Id));
                    if (existEntity == null)
                    {
                        // A new rule without a modify time gets the local time, so later syncs
                        // have a value to compare against.
                        if (!remoteEntity.ModifyTime.HasValue)
                        {
                            remoteEntity.ModifyTime = DateTime.Now;
                        }
                        insertList.Add(remoteEntity);
                    }
                    else if (isFullSync || (existEntity.ModifyTime.HasValue && remoteEntity.ModifyTime.HasValue && remoteEntity.ModifyTime > existEntity.ModifyTime))
                    {
                        // An existing rule is replaced on full sync, or when both times are set
                        // and the remote one is later; e.g. local 10:00 and remote 10:05 updates,
                        // while equal times or a missing time skip the rule.
                        updateList.Add(remoteEntity);
                    }
                });
                //保存数据
                SaveData(conn, updateList, insertList);
            }
        }

        private void SaveData(IDbConnection conn, List<RetailPromotionRule> updateList, List<RetailPromotionRule> insertList)
        {
            // Updates and inserts share one transaction that is committed only after both are
            // done; any exception rolls it back and is rethrown.
            IDbTransaction transaction = conn.BeginTransaction();
            try
            {
                List<RetailPromotionPtype> ptypes = new List<RetailPromotionPtype>();
                List<RetailPromotionWay> ways = new List<RetailPromotionWay>();
                List<RetailPromotionStores> store = new List<RetailPromotionStores>();
                List<string> Ids = new List<string>();
                // Children of all updated rules are gathered first, so each delete and insert runs
                // once over the whole batch.
                if (updateList.Any())
                {
                    foreach (var item in updateList)
                    {
                        ptypes.AddRange(item.PromotionPtypes);
                        store.AddRange(item.PromotionStores);
                        ways.AddRange(item.PromotionWay);
                        Ids.Add(item.Id.ToString());
                    }
                    // Updated rules lose all their stored products, ways and stores by rule id and
                    // then get the remote ones inserted, so a child removed on the server also
                    // disappears locally.
                    conn.Update<List<RetailPromotionRule>>(updateList);
                    DeletePromoPtypesList(conn, Ids);
                    DeleteWaysList(conn, Ids);
                    DeletePromoStoreList(conn, Ids);
                    DbHelper.PageInsert<RetailPromotionPtype>(ptypes, conn);
                    DbHelper.PageInsert<RetailPromotionWay>(ways, conn);
                    conn.Insert<List<RetailPromotionStores>>(store);
                }
                if (insertList.Any())
                {
                    List<RetailPromotionPtype> addPtypes = new List<RetailPromotionPtype>();
                    insertList.ForEach(item => addPtypes.AddRange(item.PromotionPtypes));
                    List<RetailPromotionWay> addWays = new List<RetailPromotionWay>();
                    insertList.ForEach(item => addWays.AddRange(item.PromotionWay));
                    List<RetailPromotionStores> stores = new List<RetailPromotionStores>();
                    insertList.ForEach(item => stores.AddRange(item.PromotionStores));
                    conn.Insert<List<RetailPromotionRule>>(insertList);
                    DbHelper.PageInsert<RetailPromotionPtype>(addPtypes, conn);
                    DbHelper.PageInsert<RetailPromotionWay>(addWays, conn);
                    conn.Insert<List<RetailPromotionStores>>(stores);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw ex;
            }
        }

        private List<RetailPromotionRuleShowEntity> GetExistsList(IDbConnection conn, IEnumerable<string> ruleIds)
        {
            // Only id and modify time are read, which is all Save needs to match rules and compare
            // times.
            string sql = @"select id,modifytime from BF_RetailPromotionRule where  id in @vchs";
            return conn.Query<RetailPromotionRuleShowEntity>(sql, new { companyid = this.companyId, vchs = ruleIds }).ToList();
        }

        private List<string> DeletePromoPtypesList(IDbConnection conn, IList<string> vchs)
        {
            string sql = @"delete from BF_RetailPromotionPtype where  ruleid in @vchs";
            return DbHelper.PageDeleteWithTwoParam<string>(vchs.ToList(), conn, sql, this.companyId);
        }

        private List<string> DeleteWaysList(IDbConnection conn, IList<string> vchs)
        {
            string sql = @"delete from BF_RetailPromotionWay where companyid=@companyid and ruleid in @vchs";
            return DbHelper.PageDeleteWithTwoParam<string>(vchs.ToList(), conn, sql, this.companyId);
        }
        private List<string> DeletePromoStoreList(IDbConnection conn, IList<string> vchs)
        {
            string sql = @"delete from BF_RetailPromotionStore  where companyid=@companyid and ruleid in @vchs";
            return conn.Query<string>(sql, new { companyid = this.companyId, vchs = vchs }).ToList();
        }
        /// <summary>
        /// 通过单据编号获取该条促销活动
        /// </summary>
        /// <param name="vch"></param>
        /// <returns></returns>
        public PromotionShowEntity GetDlyListByVchcodes(string vch)
        {
            PromotionShowEntity promoEntity = null;
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                string promoSql = @"select * from BF_Promotionndx where companyId=@companyid and vchcode = @vch";
                promoEntity = conn.QueryFirstOrDefault<PromotionShowEntity>(promoSql, new { companyid = this.companyId, vch = vch });
                // Detail lines are read only when a header exists, filtered by the same company
                // and voucher code.
                if (promoEntity != null)
                {
                    string dlySql = @"select pd.*  from Bf_PromotionDly  pd where companyId=@companyid and vchcode = @vch";
                    promoEntity.PromoShowDlyList = conn.Query<PromotionDlyShowEntity>(dlySql, new { companyid = this.companyId, vch = vch }).ToList();
                }
                else
                {
                    // When no header matches, an empty entity is returned instead of null, with no
                    // detail lines loaded.
                    return new PromotionShowEntity();
                }
                return promoEntity;
            }
        }
    }
}
