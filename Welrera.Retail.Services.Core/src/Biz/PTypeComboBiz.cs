/*
 * Pulls pages of combo records changed since the last sync from the central API and stores them,
 * with their detail lines, in BF_PTypeCombo and BF_PTypeComboDetail. QueryNeedSyncDataByPager
 * fetches one page, and SetTotalRecords reports the server's total count. SaveData maps a page
 * into PTypeComboEntity objects that carry their detail entities. Save splits them into new and
 * changed combos by looking up existing IDs. The private SaveData overload then writes the page in
 * one transaction. For changed combos it deletes the old detail rows and inserts them again rather
 * than comparing lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Dapper.Contrib.Extensions;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using CentralApiSdk.Domain;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System.Data;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Common.Helper;
namespace Welrera.Retail.Services.Core.Biz
{
    public class PTypeComboBiz : CommonListPagerSyncBiz<GetCombosResponse>
    {
        public override SyncType GetSyncType
        {
            get { return SyncType.PTypeCombos; }
        }

        protected override int SetTotalRecords(GetCombosResponse result)
        {
            // Reads TotalResults straight from the response, so the response must not be null
            // here.
            return result.TotalResults;
        }

        public PTypeComboBiz(string companyId, string userToken, Action<int, int> callback)
            : base(companyId, userToken, callback)
        {
        }

        public override CentralApiSdk.WelreraResult<GetCombosResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {
            //获取sku信息
            GetCombosRequest request = new GetCombosRequest();
            // The page index and size are passed through unchanged, so the caller's numbering base
            // is what the API receives.
            request.LastSyncTime = TimeHelper.ToGmtTimestampDelay(syncStatusEntity.LastSyncTime);
            request.PageSize = pageSize;
            request.PageNo = pageIndex;
            var result = ClientExcute(request, userToken);
            return result;
        }

        public override bool SaveData(GetCombosResponse result, bool isFullSync)
        {
            if (result == null)
            {
                return false;
            }
            // An empty page is treated like a null response: it returns false and touches no
            // tables.
            if (result.Combos == null || result.Combos.Count == 0)
            {
                return false;
            }
            var ptypeCombos = new List<PTypeComboEntity>();
            result.Combos.ToList().ForEach(combo =>
            {
                ptypeCombos.Add(new PTypeComboEntity
                {
                    //这里是主表数据
                    ComboCode = combo.ComboCode,
                    ComboName = combo.ComboName,
                    ComboType = combo.ComboType,
                    Comment = combo.Comment,
                    Deleted = combo.Deleted,
                    ID = combo.ID.ToString(),
                    IsPrintName = combo.IsPrintName,
                    ModifiedTime = combo.ModifiedTime,
                    CompanyID = companyId.ToString(),
                    Stoped = combo.Stoped,
                    TotalPrice = combo.TotalPrice,
                    Volume = combo.Volume,
                    Weight = combo.Weight,
                    Details = BuildComboDetials(combo.ComboDetails) //这里是组装详细表数据
                });
            }
           );
            Save(ptypeCombos, isFullSync);
            return true;
        }

        //组装详细表数据
        private List<PTypeComboDetailEntity> BuildComboDetials(List<ComboDetail> comboDetails)
        {
            var detailList = new List<PTypeComboDetailEntity>();

            //这里组装详细表数据
            comboDetails.ForEach(detail =>
            {
                detailList.Add(new PTypeComboDetailEntity
                {
                    ID = detail.ID.ToString(),
                    ComboID = detail.ComboID.ToString(),
                    IsGift = detail.IsGift,
                    Price = detail.Price,
                    CompanyID = companyId,
                    PTypeID = detail.PTypeID.ToString(),
                    Qty = detail.Qty,
                    SkuID = detail.SkuID.ToString(),
                    Stoped = detail.Stoped,
                    Total = detail.Total,
                    Unit = detail.Unit,
                    UnitRate = detail.UnitRate
                 });
            });
            return detailList;
        }

        #region  保存数据
        public void Save(List<PTypeComboEntity> ptypeCombos, bool isFullSync)
        {
            // localIDs is a deferred Select. It is enumerated when Dapper expands it into the IN
            // list of GetExistsList.
            var localIDs = ptypeCombos.Select(m => m.ID);
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                var updateList = new List<PTypeComboEntity>();
                var insertList = new List<PTypeComboEntity>();
                // One query fetches every already stored combo of this page. Each remote combo is
                // then matched against that list with a linear Find.
                var existsList = GetExistsList(conn, localIDs);

                ptypeCombos.ForEach(remoteEntity =>
                {
                    var item = existsList.Find(eitem => remoteEntity.ID.Equals(eitem.ID));
                    if (item == null)
                    {
                        // New combos that arrive without a ModifiedTime get the local current time
                        // before insert.
                        if (remoteEntity.ModifiedTime == null)
                        {
                            remoteEntity.ModifiedTime = DateTime.Now;
                        }
                        insertList.Add(remoteEntity);
                    }
                    else
                    {
                        // A stored combo is rewritten only on a full sync or when the remote time
                        // is strictly newer. For example, stored 10:00 against remote 10:00 is
                        // skipped unless isFullSync is true.
                        if (isFullSync || (remoteEntity.ModifiedTime > item.ModifiedTime))
                        {
                            updateList.Add(remoteEntity);
                        }
                    }
                });
                //保存
                SaveData(conn, updateList, insertList);
            }
        }

        private void SaveData(IDbConnection conn, List<PTypeComboEntity> updateList, List<PTypeComboEntity> insertList)
        {
            //需要启用事务
            var tran = conn.BeginTransaction();
            try
            {
                var detailList = new List<PTypeComboDetailEntity>();
                var comdoIdList = new List<string>();
                var addDetails = new List<PTypeComboDetailEntity>();
                if (updateList.Any())
                {
                    // Collects the detail lines and IDs of all updated combos, so the delete and
                    // the re-insert each run once for the whole list.
                    updateList.ForEach(combo =>
                    {
                        //添加组合品明细集合
                        detailList.AddRange(combo.Details);

                        //添加组合品编码集合
                        comdoIdList.Add(combo.ID);
                    });

                    //先更新组合品主表数据
                    conn.Update(updateList, tran);

                    //先删除组合品详细表数据
                    DeleteDetailsList(conn, comdoIdList, tran);
                    conn.Insert(detailList, tran);
                }

                if (insertList.Any())
                {
                    // New combos are inserted before their detail lines.
                    insertList.ForEach(item => addDetails.AddRange(item.Details));

                    conn.Insert(insertList, tran);
                    //插入组合品数据
                    conn.Insert(addDetails, tran);
                }
                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                // After the rollback the exception is rethrown, so the caller sees the failure.
                throw ex;
            }
        }

        private List<PTypeComboEntity> GetExistsList(IDbConnection conn, IEnumerable<string> cusids)
        {
            // Only id and modifiedtime are needed for the insert-or-update decision.
            var sql = "select id,modifiedtime from BF_PTypeCombo where companyid=@companyid and id in @ids";
            List<PTypeComboEntity> res = conn.Query<PTypeComboEntity>(sql, new { companyid = companyId, ids = cusids }).ToList();
            return res;
        }

        private List<string> DeleteDetailsList(IDbConnection conn, IList<string> cusids, IDbTransaction tran)
        {
            var sql = "delete from BF_PTypeComboDetail where companyid=@companyid and comboid in @ids";
            // The delete is issued through Query<string>. SaveData ignores the returned list.
            List<string> res = conn.Query<string>(sql, new { companyid = companyId, ids = cusids }, tran).ToList();
            return res;
        }
        #endregion
    }
}
