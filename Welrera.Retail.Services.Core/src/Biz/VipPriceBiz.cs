/*
 * Merges paged VIP prices for the current store from the central API into the local BF_VipPrice
 * table. QueryNeedSyncDataByPager fetches one page of 100 items changed since the last sync, and
 * SetTotalRecords passes the response's TotalResults to the pager base. SaveData maps each page to
 * local entities. DoSave then matches them against rows that already exist locally, inserts the
 * new ones, and updates the rest either unconditionally on a full sync or only when the remote
 * copy is newer.
 */
namespace Welrera.Retail.Services.Core.Biz
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CentralApiSdk;
    using CentralApiSdk.Domain;
    using CentralApiSdk.Request;
    using CentralApiSdk.Response;
    using Welrera.Retail.Common;
    using Welrera.Retail.Common.Business;
    using Welrera.Retail.Common.Utils;
    using Welrera.Retail.Services.Core.Utils;
    using Dapper;
    using Dapper.Contrib.Extensions;
    using Entity;
    using Welrera.Retail.Common.Helper;
    using System.Data;
    using Welrera.Retail.Entity;

    public class VipPriceBiz : CommonListPagerSyncBiz<GetVipPriceResponse>
    {
        public override SyncType GetSyncType
        {
            get { return SyncType.VipPrice; }
        }

        protected override int QueryPageSize
        {
            // Each page request asks for at most 100 price rows.
            get { return 100; }
        }

        protected override int SetTotalRecords(GetVipPriceResponse result)
        {
            return result.TotalResults;
        }

        /// <summary>
        /// The callback is handed straight to the pager base. This class never calls it.
        /// </summary>
        public VipPriceBiz(string companyid, string userToken, Action<int, int> callback)
            : base(companyid, userToken, callback)
        { }
   
        public override WelreraResult<GetVipPriceResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {
            var request = new GetVipPriceRequest();
            request.LastSyncTime = TimeHelper.ToGmtTimestampDelay(syncStatusEntity.LastSyncTime);
            request.PageSize = pageSize;
            request.PageNo = pageIndex;
            // The store comes from the logged-in user, so only that store's prices are requested.
            request.StoreId = CurrentAuthHelper.CurrentUser.StoreID;
         
            var result = ClientExcute(request, userToken);
          
            return result;
        }

        /// <summary>
        /// 本地保存
        /// </summary>
        /// <param name="result"></param>
        /// <param name="isFullSync"></param>
        /// <returns></returns>
        public override bool SaveData(GetVipPriceResponse result, bool isFullSync)
        {
            try
            {
                if (result == null)
                {
                    return false;
                }
                // An empty page is treated like a null response: it returns false and writes
                // nothing. As a result, DoSave never receives an empty list from here.
                if (result.list == null || result.list.Count() == 0)
                {
                    return false;
                }

                var entityList = BuilderEntity(result.list);

                //保存
                DoSave(entityList, isFullSync);
                return true;
            }
            catch (Exception ex)
            {
                // The error is logged with its message and then rethrown, so the sync caller still
                // sees the failure.
                Loger.WriteSyncErrorLog("商品会员价保存本地数据(SaveData)异常：" + ex.Message);
                throw ex;
            }
        }
        
        /// <summary>
        /// 构造实体
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public List<BFVipPriceEntity> BuilderEntity(List<VipPriceEntity> list)
        {
            List<BFVipPriceEntity> entityList = new List<BFVipPriceEntity>();
           
            foreach (var e in list)
            {
                BFVipPriceEntity entity = new BFVipPriceEntity();
                // The company comes from this instance, not from the server data.
                entity.CompanyId = companyId;
                // Server ids are stored as strings, and GetExistsList matches on this string form.
                entity.Id = e.Id.ToString();
                entity.PtypeId = e.PtypeId.ToString();
                entity.Unit = e.Unit;
                entity.ModifiedTime = e.ModifiedTime;
                entity.FirstVipPrice = e.FirstVipPrice;
                entity.SecondVipPrice = e.SecondVipPrice;
                entity.ThirdVipPrice = e.ThirdVipPrice;
                entity.FourthVipPrice = e.FourthVipPrice;
                entity.FifthVipPrice = e.FifthVipPrice;
                entity.StoreId = e.StoreId.ToString();
                entityList.Add(entity);
            }
            return entityList;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="vipPriceList"></param>
        /// <param name="isFullSync"></param>
        public void DoSave(List<BFVipPriceEntity> vipPriceList, bool isFullSync)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                //当初采集数据的id集合
                List<string> ids = vipPriceList.Select(p => p.Id).ToList();
                List<BFVipPriceEntity> insertList = new List<BFVipPriceEntity>();
                List<BFVipPriceEntity> updateList = new List<BFVipPriceEntity>();

                //从服务器端采集回来的id在本地已经存在的
                List<BFVipPriceEntity> exLocalList = GetExistsList(ids);
                foreach (var item in vipPriceList)
                {
                    // A local match needs the same Id, PtypeId and Unit. A row with the same Id
                    // but a different unit counts as missing and goes to the insert list.
                    var localEntity = exLocalList.Find(x => x.Id == item.Id && x.PtypeId == item.PtypeId && x.Unit == item.Unit);
                    // This placeholder is only used in the log line when no local row exists.
                    string lmt = "0:0:0:0:0";
                    if (localEntity != null)
                    {
                        lmt = localEntity.ModifiedTime.ToString();
                    }
                    if (!isFullSync)
                    {
                        // On incremental syncs, every item is logged with the local and remote
                        // modified times.
                        Loger.WriteSyncErrorLog("本机修改时间：" + lmt + "          远程修改时间" + item.ModifiedTime.ToString() + "    商品:" + item.PtypeId + "      单位：" + item.Unit.ToString());
                    }
                    if (localEntity == null)
                    {
                        insertList.Add(item);
                    }
                    else
                    {
                        // A full sync updates every matched row. An incremental sync updates only
                        // when the remote time is later. For example, local 10:00 and remote 10:05
                        // means update, while equal times are skipped. A null remote time never
                        // updates.
                        if ((isFullSync) || (item.ModifiedTime != null && item.ModifiedTime > localEntity.ModifiedTime))
                        {
                            updateList.Add(item);
                        }
                    }
                }


                // The transaction starts only after every item has been classified. It covers the
                // updates first and then the inserts, and any failure rolls back both and
                // rethrows.
                IDbTransaction transaction = conn.BeginTransaction();

                try
                {
                    if (updateList.Any())
                    {
                        conn.Update(updateList);
                    }

                    if (insertList.Any())
                    {
                        conn.Insert(insertList);
                    }
                    

                    //提交事务
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    Loger.WriteSyncErrorLog("保存本地商品会员价(DoSave)异常：" + ex.Message);
                    transaction.Rollback();
                    throw ex;
                }
            }
        }
        
        /// <summary>
        /// 通过多个id查询本地数据库，获取的列表
        /// </summary>
        public List<BFVipPriceEntity> GetExistsList(List<string> ids)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Dapper expands the id list into an IN list, and the company filter keeps other
                // companies' rows out.
                string sql = "select * from BF_VipPrice where companyid=@companyId and id in @id";

                return conn.Query<BFVipPriceEntity>(sql, new { companyId = this.companyId, id = ids }).ToList();
            }
        }
    }
}
