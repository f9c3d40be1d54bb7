/*
 * Pulls VIP card types from the central API one page at a time and writes each page into
 * BF_CardType for the current company. The overrides serve the CommonListPagerSyncBiz base.
 * QueryNeedSyncDataByPager fetches a page, and SetTotalRecords reports the server's total.
 * SaveData maps the page into entities, which DoSaveData splits into rows to insert and rows to
 * replace. Each call to DoSaveData opens its own connection and transaction, so every page commits
 * on its own. GetCardTypeEntity is a separate read of one row's deposit and points flags, outside
 * this sync flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Services.Core.Entity;
using System.Data;
using Dapper;
using Dapper.Contrib.Extensions;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// Card types are matched on the server's card type ID, while the local ID is a fresh Cuid made
    /// for each row.
    /// </summary>
    public class CardTypeBiz : CommonListPagerSyncBiz<GetVipCardTypesResponse>
    {
        /// <summary>
        /// All three arguments go to the base; companyId scopes every query and delete below and is
        /// stamped on each saved row.
        /// </summary>
        public CardTypeBiz
        (string companyId, string userToken, Action<int, int> callback)
            : base(companyId, userToken, callback)
        {

        }
        public override SyncType GetSyncType
        {
            get { return SyncType.CardType; }
        }


        public override CentralApiSdk.WelreraResult<GetVipCardTypesResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {
            GetVipCardTypesRequest request = new GetVipCardTypesRequest();
            request.LastSyncTime = TimeHelper.ToGmtTimestampDelay(syncStatusEntity.LastSyncTime);
            // Page size and number come straight from the caller; no bounds are checked here.
            request.PageSize = pageSize;
            request.PageNo = pageIndex;
            var result = ClientExcute(request, userToken);
            return result;
        }

        public override bool SaveData(GetVipCardTypesResponse Result, bool isFullSync)
        {
            // A null response writes nothing and reports false.
            if (Result == null)
            {
                return false;
            }
            // An empty page is also treated as nothing to save, so the caller sees false rather
            // than an empty success.
            if (Result.CardTypes == null || Result.CardTypes.Count == 0)
            {
                return false;
            }
            List<CardTypeEntity> cardTypes = new List<CardTypeEntity>();

            // Every server item gets a new Cuid here, even one already stored locally, which is
            // why later steps cannot use the local ID.
            Result.CardTypes.ToList().ForEach(item =>
            { 
                cardTypes.Add(new CardTypeEntity
                {
                    ID = Cuid.NewCuid(),
                    CardTypeID=item.ID.ToString(),
                    CardName = item.CardName,
                    Comment = item.Comment,                    
                    Discount = item.Discount,
                    ModifiedTime = item.ModifiedTime,
                    Deleted = item.IsDeleted,
                    CompanyID= companyId,
                    //积分折现金优化
                    CanDeposit = item.CanDeposit,
                    CanIntegral = item.CanIntegral,
                    // 卡类型增加卡天数、卡天数启用时间、卡天数停用时间、是否启用、适用平台（1-微信，2-支付宝，3-APP，4-POS）、备注、开卡折扣方式（折扣优先还是会员优先）、会员价种类(1-标准价、2-折扣价)
                    CardDays = item.CardDays,
                    CardEndTime = item.CardEndTime,
                    CardStartTime = item.CardStartTime,
                    IsEnabled = item.IsEnabled,
                    PlatformType = item.PlatformType,
                    Remark = item.Remark,
                    PreferenceWay = item.PreferenceWay,
                    VipPriceType = item.VipPriceType,
                    CanUserRule = item.CanUserRule
                });
            });

            // Database errors raised in DoSaveData propagate to the caller instead of turning into
            // false.
            DoSaveData(cardTypes, isFullSync);
            return true;

        }

        protected override int SetTotalRecords(GetVipCardTypesResponse result)
        {
            // Reports the server's overall count from the response, not the number of items on
            // this page.
            return result.TotalResults;
        }

        private void DoSaveData(List<CardTypeEntity> cardTypes, bool isFullSync)
        {


            // Only the card type IDs are carried over, to serve as keys for the existence query.
            var cusids = cardTypes.Select(m => new CardTypeEntity { CardTypeID = m.CardTypeID }).ToList(); //本次服务器返回的卡ID
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                var updateList = new List<CardTypeEntity>();
                var insertList = new List<CardTypeEntity>();
                // One query fetches every stored row whose card type ID appears on this page,
                // rather than one query per item.
                var existsList = GetExistsList(conn, cusids); //服务器返回的命名在本地存在的
                cardTypes.ForEach(remoteCardType =>{
                    // Matching is on CardTypeID, not on the local ID, because the local ID changes
                    // each time.
                    var item = existsList.Find(eitem => remoteCardType.CardTypeID == eitem.CardTypeID);
                    if (item == null){
                        // Only new rows get the local clock as a fallback; replaced rows keep
                        // whatever modified time the server sent, null included.
                        if (remoteCardType.ModifiedTime == null){
                            remoteCardType.ModifiedTime = DateTime.Now;
                        }
                        insertList.Add(remoteCardType);
                    }
                    else{
                        // Unlike bundles, an existing card type is always replaced, with no
                        // modified-time check and whether or not this is a full sync.
                        updateList.Add(remoteCardType);                       
                    }
                });

                // The lookup above runs outside the transaction; only the deletes and inserts are
                // atomic.
                var tran = conn.BeginTransaction();
                try
                {
                    if (updateList.Any())
                    {
                        List<string> CardId1 = updateList.Select(x => x.CardTypeID).ToList();

                        foreach (CardTypeEntity cardTypeEntity in updateList)
                        {
                            // Replacing means delete and then insert, because the new row's ID
                            // differs from the stored one and a key-based update could not find
                            // it.
                            DeleteByTypeId(conn, cardTypeEntity.CardTypeID, tran);
                        }
                        // The replacement rows are inserted only after every matching old row is
                        // deleted, so the table never holds old and new rows for one card type at
                        // once.
                        conn.Insert(updateList, tran);
                    }
                    if (insertList.Any())
                    {
                        conn.Insert(insertList, tran);
                    }
                    // Updates and inserts become visible together only at this commit.
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    // Rolling back restores the deleted rows, so a failed page leaves the old card
                    // types in place.
                    tran.Rollback();
                    throw ex;
                }
            }
        }

        #region 操作数据库

        private List<CardTypeEntity> GetExistsList(IDbConnection conn, List<CardTypeEntity> cusids)
        {
            // Dapper expands the list parameter into one placeholder per element; for IDs "7" and
            // "9" the clause becomes cardtypeid in (@ids1,@ids2). Only the columns needed for
            // matching are read.
            var sql = "select id,modifiedtime,CardName,cardtypeid from BF_CardType where companyid=@companyid and cardtypeid in @ids";
            List<CardTypeEntity> res = conn.Query<CardTypeEntity>(sql, new { companyid = companyId, ids = cusids.Select(x => x.CardTypeID).ToList() }).ToList();
            return res;
        }



        /// <summary>
        /// 根据Id获取卡类型实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CardTypeEntity GetCardTypeEntity(string id)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {              
                // Looked up by the server's card type ID, not by the local ID.
                var sql = "select id,CanDeposit,CanIntegral ,cardtypeid from BF_CardType where companyid=@companyid and cardtypeid = @id";
                // Returns null when the company has no such card type; only the four selected
                // columns are filled and every other property keeps its default.
                CardTypeEntity res = conn.QueryFirstOrDefault<CardTypeEntity>(sql, new { companyid = companyId,id=id });
                return res;
            }
        }

        private void DeleteByTypeIds(IDbConnection conn, List<string> ids)
        {
            // Runs without a transaction, so its delete commits on its own.
            var sql = "delete from BF_CardType where cardtypeid in (@ids) and companyid=@companyid";
            conn.Execute(sql, new { companyid = companyId, ids = ids });
        }

        private void DeleteByTypeId(IDbConnection conn, string id, IDbTransaction tran)
        {
            // Removes every row with this card type ID for the company, so duplicate rows left
            // from earlier syncs go as well. It runs inside the caller's transaction.
            var sql = "delete from BF_CardType where cardtypeid=@id and companyid=@companyid";
            conn.Execute(sql, new { companyid = companyId, id = id }, tran);
        }
        /// <summary>
        /// 更改ID
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="CardName"></param>
        /// <param name="id"></param>
        private void UpdateIDByName(IDbConnection conn, string CardName, string id)
        {
            // Matching is by name, so every card type of the company with this name receives the
            // same id.
            var sql = "update  BF_CardType set id=@id where CardName=@CardName and companyid=@companyid ";
            conn.Execute(sql, new { companyid = companyId,  CardName= CardName, id = id });
        }

        #endregion
    }
}
